/*
 * Defines the result and action values used in order handling as F# style union types, with
 * structural equality, ordering and hashing. ExecResult<a, b> holds either a success payload or an
 * error payload in one of two nested subclasses, and every comparison checks the case tags before
 * it looks at the payloads. AfterOrderAction is a three-case union with no payloads whose only
 * instances are shared statics, so all of its comparisons reduce to an integer tag. ORSuccessValue
 * and ConfirmResult are partial here: only the equality of ORSuccessValue and the tag field of
 * ConfirmResult appear. In each type the object overloads forward to the typed ones, and the
 * parameterless GetHashCode forwards to the comparer overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    public sealed partial class ORSuccessValue : IEquatable<ORSuccessValue>, IStructuralEquatable, IComparable<ORSuccessValue>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Equality depends only on Messages, using that value's own Equals; a null Messages on this
      /// instance would throw.
      /// </summary>
      public bool Equals(ORSuccessValue obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            return this.Messages.Equals(obj.Messages);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Keeps object equality in step with the typed overload, so collections that call object
      /// Equals get the same Messages-based result as direct typed calls.
      /// </summary>
      public override sealed bool Equals(object obj)
      {
        // A null or differently typed argument returns false instead of throwing.
        ORSuccessValue a = obj as ORSuccessValue;
        if (a != null)
        {
          return this.Equals(a);
        }
        return false;
      }
    }

    /// <summary>
    /// A two-case union of a success payload of type a and an error payload of type b. The base is
    /// abstract with an internal constructor, so the concrete kinds are the nested ERSuccess and
    /// ERError, and every tag test below relies on that.
    /// </summary>
    [Serializable]

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ExecResult<a, b> : IEquatable<ExecResult<a, b>>, IStructuralEquatable, IComparable<ExecResult<a, b>>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Internal, so only code in this assembly can derive from the base; the nested case classes
      /// reach it through their own constructors.
      /// </summary>
      [DebuggerNonUserCode]
      internal ExecResult() { }

      /// <summary>
      /// Factory for the success case. Its mapping index 0 matches the value Tag returns, so
      /// NewERSuccess(5) always sorts before any NewERError value.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static ExecResult<a, b> NewERSuccess(a item)
      {
        // The payload is stored as given, so a null item yields a success whose Item is null.
        return new ExecResult<a, b>.ERSuccess(item);
      }

      /// <summary>
      /// Uses a type test rather than Tag, so it is true only for an ERSuccess instance.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsERSuccess
      {
        [DebuggerNonUserCode]
        get { return this is ExecResult<a, b>.ERSuccess; }
      }

      /// <summary>
      /// Factory for the error case, mapped to tag 1, which the ordering and the hash formula both
      /// depend on.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static ExecResult<a, b> NewERError(b item)
      {
        return new ExecResult<a, b>.ERError(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsERError
      {
        [DebuggerNonUserCode]
        get { return this is ExecResult<a, b>.ERError; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        // Any instance that is not an ERError is treated as ERSuccess, so the two cases must stay
        // the only subclasses.
        [DebuggerNonUserCode]
        get { return this is ExecResult<a, b>.ERError ? 1 : 0; }
      }

      /// <summary>
      /// Called by the DebuggerDisplay attribute on the class, so debugger windows show the
      /// formatted case and payload instead of the type name.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // %+0.8A limits the printed depth, keeping debugger displays short for deeply nested
        // items.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ExecResult<a, b>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // %+A prints the case name followed by its payload in full, without the depth limit the
        // debugger display applies.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ExecResult<a, b>, string>, Unit, string, string, ExecResult<a, b>>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by case and then by payload through the F# generic comparer, so it agrees
      /// with F# compare on these values.
      /// </summary>
      public int CompareTo(ExecResult<a, b> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // Tag order decides ordering across cases: every ERSuccess sorts before every ERError,
            // since success is 0 and error is 1, so the difference is -1 or 1.
            int thisTag = (this is ExecResult<a, b>.ERError) ? 1 : 0;
            int objTag = (obj is ExecResult<a, b>.ERError) ? 1 : 0;
            // Equal tags mean both values are the same subclass, so the casts in either branch
            // cannot fail.
            if (thisTag == objTag)
            {
              if (this is ExecResult<a, b>.ERSuccess)
              {
                ExecResult<a, b>.ERSuccess es = (ExecResult<a, b>.ERSuccess)this;
                ExecResult<a, b>.ERSuccess es2 = (ExecResult<a, b>.ERSuccess)obj;
                // The default generic comparer is used here; the IStructuralComparable overload
                // below takes the caller's comparer instead, so the two may order items
                // differently.
                IComparer genericComparer = LanguagePrimitives.GenericComparer;
                a item = es.item;
                a item2 = es2.item;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, item, item2);
              }
              else
              {
                ExecResult<a, b>.ERError er = (ExecResult<a, b>.ERError)this;
                ExecResult<a, b>.ERError er2 = (ExecResult<a, b>.ERError)obj;
                IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
                b item3 = er.item;
                b item4 = er2.item;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer2, item3, item4);
              }
            }
            else
            {
              // Only reached when the tags differ, so the result is exactly -1 or 1 and cannot
              // overflow.
              return thisTag - objTag;
            }
          }
          else
          {
            // A non-null value sorts after a null argument, the same null ordering every
            // comparison in this file uses.
            return 1;
          }
        }
        else if (obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// A null argument passes through the cast unchanged and reaches the null branch of the typed
      /// overload, which returns 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        // The cast throws for an object of another type, so mixing types in one sorted collection
        // fails rather than returning a result.
        return this.CompareTo((ExecResult<a, b>)obj);
      }

      /// <summary>
      /// A non-ExecResult argument throws InvalidCastException from the cast; a null argument sorts
      /// before any non-null value.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast runs once at the start, so an argument of the wrong type throws before any tag
        // is read; a null obj casts to null and is handled below.
        ExecResult<a, b> es = (ExecResult<a, b>)obj;
        if (this != null)
        {
          // Casting obj again yields the same reference as es, so this is the same null test on
          // es.
          if ((ExecResult<a, b>)obj != null)
          {
            int thisTag = (this is ExecResult<a, b>.ERError) ? 1 : 0;
            int objTag = (es is ExecResult<a, b>.ERError) ? 1 : 0;
            if (thisTag == objTag)
            {
              if (this is ExecResult<a, b>.ERSuccess)
              {
                ExecResult<a, b>.ERSuccess es2 = (ExecResult<a, b>.ERSuccess)this;
                ExecResult<a, b>.ERSuccess es3 = (ExecResult<a, b>.ERSuccess)es;
                a item = es2.item;
                a item2 = es3.item;
                // Matching payloads are compared with the supplied comparer, which lets structural
                // comparisons of containers of ExecResult pass their own comparer down to the
                // items.
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, item, item2);
              }
              else
              {
                ExecResult<a, b>.ERError er = (ExecResult<a, b>.ERError)this;
                ExecResult<a, b>.ERError er2 = (ExecResult<a, b>.ERError)es;
                b item3 = er.item;
                b item4 = er2.item;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, item3, item4);
              }
            }
            else
            {
              // Cases that differ are ordered by tag alone, whatever the comparer does: an
              // ERSuccess compared with an ERError gives 0 - 1 = -1.
              return thisTag - objTag;
            }
          }
          else
          {
            return 1;
          }
        }
        else if ((ExecResult<a, b>)obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Hashes the case tag together with the payload hash from the supplied comparer. Equality
      /// with the same comparer applies that comparer to the payload too, so values it calls equal
      /// get equal hashes.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int tag = 0;
          if (this is ExecResult<a, b>.ERSuccess)
          {
            ExecResult<a, b>.ERSuccess es = (ExecResult<a, b>.ERSuccess)this;
            tag = 0;
            // This constant is the golden-ratio mixing value used by the F# hash combine; changing
            // it changes every hash and breaks any stored hash-based lookups.
            int hashPrime = -1640531527;
            a item = es.item;
            // With tag 0 the shift term is 0, so a success hash is the constant plus the item
            // hash; an error with an equal item hash differs by (1 << 6) + (1 >> 2) = 64.
            tag = hashPrime + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item) + ((tag << 6) + (tag >> 2)));
          }
          else
          {
            ExecResult<a, b>.ERError er = (ExecResult<a, b>.ERError)this;
            // The case tag is folded into the hash so ERSuccess(x) and ERError(x) usually land in
            // different buckets.
            tag = 1;
            int hashPrime2 = -1640531527;
            b item2 = er.item;
            // For an error whose item hashes to 10 this gives -1640531527 + (10 + (64 + 0)) =
            // -1640531453. In the default unchecked context, int overflow here wraps around
            // instead of throwing.
            tag = hashPrime2 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, item2) + ((tag << 6) + (tag >> 2)));
          }
          return tag;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Payload hashing goes through F# generic hashing, so arrays and structural payloads hash by
      /// content rather than by reference.
      /// </summary>
      public override sealed int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Returns false for any object that is not an ExecResult with the same type arguments, never
      /// throwing.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        // The comparer is passed on to payload equality, so nested structural payloads compare
        // their contents under the same rules.
        if (this != null)
        {
          ExecResult<a, b> es = obj as ExecResult<a, b>;
          if (es != null)
          {
            int thisTag = (this is ExecResult<a, b>.ERError) ? 1 : 0;
            int objTag = (es is ExecResult<a, b>.ERError) ? 1 : 0;
            if (thisTag == objTag)
            {
              if (this is ExecResult<a, b>.ERSuccess)
              {
                ExecResult<a, b>.ERSuccess es2 = (ExecResult<a, b>.ERSuccess)this;
                ExecResult<a, b>.ERSuccess es3 = (ExecResult<a, b>.ERSuccess)es;
                a item = es2.item;
                a item2 = es3.item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item, item2);
              }
              else
              {
                ExecResult<a, b>.ERError er = (ExecResult<a, b>.ERError)this;
                ExecResult<a, b>.ERError er2 = (ExecResult<a, b>.ERError)es;
                b item3 = er.item;
                b item4 = er2.item;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item3, item4);
              }
            }
            else
            {
              // Values of different cases are never equal, even with equal payloads; for example,
              // ERSuccess(1) and ERError(1) with a and b both int compare unequal.
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Typed equality used by IEquatable consumers such as Dictionary and List.Contains. It
      /// checks the tag first and then the payload.
      /// </summary>
      public bool Equals(ExecResult<a, b> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag = (this is ExecResult<a, b>.ERError) ? 1 : 0;
            int objTag = (obj is ExecResult<a, b>.ERError) ? 1 : 0;
            if (thisTag == objTag)
            {
              if (this is ExecResult<a, b>.ERSuccess)
              {
                ExecResult<a, b>.ERSuccess es = (ExecResult<a, b>.ERSuccess)this;
                ExecResult<a, b>.ERSuccess es2 = (ExecResult<a, b>.ERSuccess)obj;
                a item = es.item;
                a item2 = es2.item;
                // Uses F# equivalence semantics, so for float items NaN equals NaN here, unlike
                // the IEqualityComparer overload, which follows the passed comparer.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
              }
              else
              {
                ExecResult<a, b>.ERError er = (ExecResult<a, b>.ERError)this;
                ExecResult<a, b>.ERError er2 = (ExecResult<a, b>.ERError)obj;
                b item3 = er.item;
                b item4 = er2.item;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item3, item4);
              }
            }
            else
            {
              // Same rule as the comparer overload: a differing case gives false before any
              // payload is examined.
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Null or another type yields false before the typed Equals is called.
      /// </summary>
      public override sealed bool Equals(object obj)
      {
        ExecResult<a, b> es = obj as ExecResult<a, b>;
        if (es != null)
        {
          return this.Equals(es);
        }
        return false;
      }
      /// <summary>
      /// The success case, holding one payload of type a. Its constructor is internal, so outside
      /// code gets one only through NewERSuccess.
      /// </summary>
      [Serializable]

      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ExecResult<,>.ERSuccessDebugView))]
      [System.Runtime.CompilerServices.SpecialName]
      public class ERSuccess : ExecResult<a, b>
      {
        /// <summary>
        /// Comparison, equality and hashing read this field directly. It is hidden in the debugger
        /// because Item and the debug view already show it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly a item;

        [DebuggerNonUserCode]
        internal ERSuccess(a item)
            : base()
        {
          this.item = item;
        }

        /// <summary>
        /// A read-only accessor for the payload; the field is readonly, so the value is fixed once
        /// the case is built.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public a Item
        {
          [DebuggerNonUserCode]
          get { return this.item; }
        }
      }

      /// <summary>
      /// The error case, holding one payload of type b and built only through NewERError; its
      /// layout mirrors ERSuccess.
      /// </summary>
      [Serializable]

      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ExecResult<,>.ERErrorDebugView))]
      [System.Runtime.CompilerServices.SpecialName]
      public class ERError : ExecResult<a, b>
      {
        /// <summary>
        /// Read directly by the comparison, equality and hash code in the base class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly b item;

        [DebuggerNonUserCode]
        internal ERError(b item)
            : base()
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public b Item
        {
          [DebuggerNonUserCode]
          get { return this.item; }
        }
      }

      /// <summary>
      /// The debugger proxy named by ERSuccess's DebuggerTypeProxy attribute; it shows the payload
      /// as a single Item when the value is expanded.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class ERSuccessDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ExecResult<a, b>.ERSuccess _obj;

        [DebuggerNonUserCode]
        public ERSuccessDebugView(ERSuccess obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public a Item
        {
          [DebuggerNonUserCode]
          get { return this._obj.item; }
        }
      }

      /// <summary>
      /// The error counterpart of ERSuccessDebugView, named by ERError's DebuggerTypeProxy
      /// attribute.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class ERErrorDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ExecResult<a, b>.ERError _obj;

        [DebuggerNonUserCode]
        public ERErrorDebugView(ERError obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public b Item
        {
          [DebuggerNonUserCode]
          get { return this._obj.item; }
        }
      }
    }

    /// <summary>
    /// A three-case union with no payloads: Continue, Close and OrdExecList, with tags 0, 1 and 2.
    /// Each case has one shared instance, so for values from the static properties tag equality and
    /// reference equality agree.
    /// </summary>
    [Serializable]

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class AfterOrderAction : IEquatable<AfterOrderAction>, IStructuralEquatable, IComparable<AfterOrderAction>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The case number behind Tag, ordering, equality and hashing; it is set once in the
      /// constructor and never changes.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Created during static initialisation, so Continue returns this same instance on every
      /// call.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AfterOrderAction _unique_Continue = new AfterOrderAction(0);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AfterOrderAction Continue
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get { return _unique_Continue; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsContinue
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 0; }
      }

      /// <summary>
      /// The shared Close instance with tag 1, which IsClose and the ordering test against.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AfterOrderAction _unique_Close = new AfterOrderAction(1);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AfterOrderAction Close
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get { return _unique_Close; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsClose
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 1; }
      }

      /// <summary>
      /// The shared OrdExecList instance with tag 2, the highest value in the ordering.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly AfterOrderAction _unique_OrdExecList = new AfterOrderAction(2);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static AfterOrderAction OrdExecList
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        get { return _unique_OrdExecList; }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOrdExecList
      {
        [DebuggerNonUserCode]
        get { return this.Tag == 2; }
      }

      /// <summary>
      /// Internal so callers can only obtain the three shared instances, keeping tags within 0 to
      /// 2.
      /// </summary>
      [DebuggerNonUserCode]
      internal AfterOrderAction(int _tag)
      {
        this._tag = _tag;
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get { return this._tag; }
      }

      /// <summary>
      /// Uses the same depth-limited format as ExecResult's debugger display; since there is no
      /// payload, only the case name is printed.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AfterOrderAction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AfterOrderAction, string>, Unit, string, string, AfterOrderAction>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by tag, so Continue &lt; Close &lt; OrdExecList. For example,
      /// Close.CompareTo(OrdExecList) gives 1 - 2 = -1.
      /// </summary>
      public int CompareTo(AfterOrderAction obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int a = this._tag;
            int b = obj._tag;
            // Equal tags mean the same case, and with shared instances usually the same object.
            if (a == b)
            {
              return 0;
            }
            else
            {
              // Tags range 0 to 2, so the difference lies between -2 and 2 and carries no overflow
              // risk.
              return a - b;
            }
          }
          else
          {
            return 1;
          }
        }
        else if (obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      public int CompareTo(object obj)
      {
        // The cast throws for an argument of another type; a null argument goes to the typed
        // overload, which returns 1.
        return this.CompareTo((AfterOrderAction)obj);
      }

      /// <summary>
      /// Throws InvalidCastException for an argument of another type; the comparer is unused since
      /// only tags are compared.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast runs before any null test, so an argument of the wrong type throws even though
        // only tags would be compared afterwards.
        AfterOrderAction obj2 = (AfterOrderAction)obj;
        if (this != null)
        {
          if ((AfterOrderAction)obj != null)
          {
            int a = this._tag;
            int b = obj2._tag;
            if (a == b)
            {
              return 0;
            }
            else
            {
              return a - b;
            }
          }
          else
          {
            return 1;
          }
        }
        else if ((AfterOrderAction)obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          // The tag itself is the hash, giving 0, 1 or 2; the comparer is ignored because there is
          // no payload.
          return this._tag;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Forwarding keeps the parameterless hash equal to the tag, so Continue hashes to 0 and
      /// OrdExecList hashes to 2.
      /// </summary>
      public override sealed int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// The comparer is ignored, since there is no payload to pass it to. The result is tag
      /// equality, and false for null or any argument that is not an AfterOrderAction.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          AfterOrderAction obj2 = obj as AfterOrderAction;
          if (obj2 != null)
          {
            int a = this._tag;
            int b = obj2._tag;
            return a == b;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Compares tags rather than references, so an instance built with the internal constructor
      /// still equals the shared instance with the same tag.
      /// </summary>
      public bool Equals(AfterOrderAction obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int a = this._tag;
            int b = obj._tag;
            return a == b;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Null or an argument of another type gives false before the typed Equals is called.
      /// </summary>
      public override sealed bool Equals(object obj)
      {
        AfterOrderAction a = obj as AfterOrderAction;
        if (a != null)
        {
          return this.Equals(a);
        }
        return false;
      }
    }

    [Serializable]

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class ConfirmResult : IEquatable<ConfirmResult>, IStructuralEquatable, IComparable<ConfirmResult>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case tag that selects which ConfirmResult case this instance is; equality, ordering and
      /// hashing are expected to key on it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
    }
  }
}
