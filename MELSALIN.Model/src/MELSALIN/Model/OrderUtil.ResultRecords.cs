/*
 * Defines record types for order results and the JSON helpers for closing positions. ORErrorValue
 * holds a result text, a message and an unauthorized flag. OResMsgsVal holds a message list and a
 * done flag, and ORSuccessValue wraps one OResMsgsVal. SelectCancel holds a cancel request. Each
 * record sets its fields in the constructor, exposes them through get-only properties, and tests
 * equality field by field in declaration order. ORSuccessValue hands ordering, hashing and
 * equality to its OResMsgsVal. SelectCancel hands ordering to OrderUtil.CompareSelectCancel.
 * ClosePositionsMapper calls ClosePosEntryToJson once per pair to build a JSON array.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace MELSALIN.Model
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class OrderUtil
  {
    /// <summary>
    /// Error outcome of an order request: a result text, a message text and a flag for an
    /// authorization failure. Equality, ordering and hashing all use these three fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ORErrorValue : IEquatable<ORErrorValue>, IStructuralEquatable, IComparable<ORErrorValue>, IComparable, IStructuralComparable
    {

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string resultText;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string messageText;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool unAuthError;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string Result
      {
        get
        {
          return this.resultText;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string Message
      {
        get
        {
          return this.messageText;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public bool UnAuthErr
      {
        get
        {
          return this.unAuthError;
        }
      }
      /// <summary>
      /// Stores the arguments as given. Null strings are accepted, and the comparison, hashing and
      /// equality methods below treat them consistently.
      /// </summary>
      public ORErrorValue(string result, string message, bool unAuthErr)
      {
        this.resultText = result;
        this.messageText = message;
        this.unAuthError = unAuthErr;
      }
      /// <summary>
      /// Formats with the F# "%+A" pattern, which prints the record with its field names and
      /// values.
      /// </summary>
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ORErrorValue, string>>(new PrintfFormat<FSharpFunc<ORErrorValue, string>, Unit, string, string, ORErrorValue>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by Result, then Message, then UnAuthErr, and stops at the first field that differs.
      /// A null instance sorts before any non-null one.
      /// </summary>
      public int CompareTo(ORErrorValue obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            // CompareOrdinal compares character codes, not culture rules, and may return any
            // signed difference rather than just -1 or 1, so callers should test only the sign. A
            // null string sorts before any non-null string.
            num = string.CompareOrdinal(this.resultText, obj.resultText);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            int num2 = string.CompareOrdinal(this.messageText, obj.messageText);
            if (num2 < 0)
            {
              return num2;
            }
            if (num2 > 0)
            {
              return num2;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            bool flag = this.unAuthError;
            bool flag2 = obj.unAuthError;
            // Booleans are ranked as 0 and 1, so false sorts before true. For example, two errors
            // with equal texts but flags false and true compare as -1.
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
              return -1;
            }
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
          }
          // A non-null instance against a null argument ranks higher.
          return 1;
        }
        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// The cast throws InvalidCastException when obj is not an ORErrorValue. A null obj casts to
      /// null and therefore yields 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((ORErrorValue)obj);
      }

      /// <summary>
      /// Same ordering as the typed CompareTo. The comparer argument is not consulted because every
      /// field is a string or a bool.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        ORErrorValue tmpObj1 = (ORErrorValue)obj;
        if (this != null)
        {
          if ((ORErrorValue)obj != null)
          {
            int num;
            num = string.CompareOrdinal(this.resultText, tmpObj1.resultText);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            int num2 = string.CompareOrdinal(this.messageText, tmpObj1.messageText);
            if (num2 < 0)
            {
              return num2;
            }
            if (num2 > 0)
            {
              return num2;
            }
            bool flag = this.unAuthError;
            bool flag2 = tmpObj1.unAuthError;
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
              return -1;
            }
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
          }
          return 1;
        }
        if ((ORErrorValue)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Folds the fields in reverse declaration order: UnAuthErr, then Message, then Result. Each
      /// step shifts the running value left by 6 and right by 2 and adds the field hash plus a
      /// fixed constant. Null strings contribute 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          // With the running value starting at 0, this step reduces to the flag as 0 or 1 plus the
          // constant. For a true flag that is 1 plus the constant.
          num = (this.unAuthError ? 1 : 0) + ((num << 6) + (num >> 2)) + -1640531527;
          int num2 = -1640531527;
          string obj = this.messageText;
          int num3;
          if (obj != null)
          {
            num3 = obj.GetHashCode();
          }
          else
          {
            num3 = 0;
          }
          // Mixes the message hash into the value left by the flag step, so messages that are
          // equal but paired with different flags still hash apart.
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          int num4 = -1640531527;
          obj = this.resultText;
          int num5;
          if (obj != null)
          {
            num5 = obj.GetHashCode();
          }
          else
          {
            num5 = 0;
          }
          num = num4 + (num5 + ((num << 6) + (num >> 2)));
          return num;
        }
        return 0;
      }

      /// <summary>
      /// Uses the F# generic equality comparer, which produces the same value as calling
      /// GetHashCode(IEqualityComparer) with that comparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Returns false for null or for any object that is not an ORErrorValue. Otherwise it matches
      /// the typed Equals, ignoring comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          ORErrorValue oRErrorValue = obj as OrderUtil.ORErrorValue;
          if (oRErrorValue != null)
          {
            // string.Equals is an ordinal, case-sensitive comparison, and two null strings count
            // as equal.
            bool flag = string.Equals(this.resultText, oRErrorValue.resultText);
            if (flag)
            {
              bool flag2 = string.Equals(this.messageText, oRErrorValue.messageText);
              if (flag2)
              {
                return this.unAuthError == oRErrorValue.unAuthError;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        // Reached only when this is null: equal exactly when obj is also null.
        return !(obj != null);
      }
      /// <summary>
      /// True only when Result, Message and UnAuthErr all match, checked in that order, and it
      /// stops at the first mismatch.
      /// </summary>
      public bool Equals(ORErrorValue obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            bool flag = string.Equals(this.resultText, obj.resultText);
            if (flag)
            {
              bool flag2 = string.Equals(this.messageText, obj.messageText);
              if (flag2)
              {
                return this.unAuthError == obj.unAuthError;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Casts with "as", so an object of another type gives false instead of throwing.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        ORErrorValue oRErrorValue = obj as OrderUtil.ORErrorValue;
        if (oRErrorValue != null)
        {
          return this.Equals(oRErrorValue);
        }
        return false;
      }
    }

    /// <summary>
    /// Outcome message list of an order, paired with a flag exposed as IfDoneUTurn. Its comparison
    /// and equality go through F# structural rules for lists, tuples and options.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class OResMsgsVal : IEquatable<OResMsgsVal>, IStructuralEquatable, IComparable<OResMsgsVal>, IComparable, IStructuralComparable
    {

      /// <summary>
      /// Each entry pairs a string with an optional string. Methods call into this list directly,
      /// so it must be non-null; the empty list is the intended empty value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<Tuple<string, FSharpOption<string>>> msgList;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool ifDoneFlag;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpList<Tuple<string, FSharpOption<string>>> Msgs
      {
        get
        {
          return this.msgList;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public bool IfDoneUTurn
      {
        get
        {
          return this.ifDoneFlag;
        }
      }

      /// <summary>
      /// Stores the list and the flag as given, without copying or validating them.
      /// </summary>
      public OResMsgsVal(FSharpList<Tuple<string, FSharpOption<string>>> msgs, bool ifDoneUTurn)
      {
        this.msgList = msgs;
        this.ifDoneFlag = ifDoneUTurn;
      }
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OResMsgsVal, string>>(new PrintfFormat<FSharpFunc<OResMsgsVal, string>, Unit, string, string, OResMsgsVal>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Compares the lists first, element by element, with a shorter matching prefix ranking
      /// lower. The flag is compared only when the lists tie, with false below true.
      /// </summary>
      public int CompareTo(OResMsgsVal obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            // F# structural comparison ranks tuples by their string first, then by the option,
            // where None sorts before Some.
            num = this.msgList.CompareTo((object)obj.msgList, genericComparer);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            bool flag = this.ifDoneFlag;
            bool flag2 = obj.ifDoneFlag;
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
              return -1;
            }
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
          }
          return 1;
        }
        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((OResMsgsVal)obj);
      }

      /// <summary>
      /// Same order as the typed CompareTo, but passes the supplied comparer down to the list
      /// comparison, so a custom comparer affects element ordering.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        OResMsgsVal tmpObj1 = (OResMsgsVal)obj;
        if (this != null)
        {
          if ((OResMsgsVal)obj != null)
          {
            int num;
            num = this.msgList.CompareTo((object)tmpObj1.msgList, comp);
            if (num < 0)
            {
              return num;
            }
            if (num > 0)
            {
              return num;
            }
            bool flag = this.ifDoneFlag;
            bool flag2 = tmpObj1.ifDoneFlag;
            if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
            {
              return -1;
            }
            return (flag ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
          }
          return 1;
        }
        if ((OResMsgsVal)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Combines the flag first, then the list hash. The same shift-and-add step with the fixed
      /// constant is used as in the other records.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          num = (this.ifDoneFlag ? 1 : 0) + ((num << 6) + (num >> 2)) + -1640531527;
          // The list hash uses the supplied comparer, so equal lists give equal hashes under that
          // comparer.
          num = this.msgList.GetHashCode(comp) + ((num << 6) + (num >> 2)) + -1640531527;
          return num;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality that passes comp to the list check. The flag is compared only when the
      /// lists are equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          OResMsgsVal oResMsgsVal = obj as OrderUtil.OResMsgsVal;
          if (oResMsgsVal != null)
          {
            FSharpList<Tuple<string, FSharpOption<string>>> fSharpList = this.msgList;
            FSharpList<Tuple<string, FSharpOption<string>>> oResMsgsVal2 = oResMsgsVal.msgList;
            bool flag = fSharpList.Equals((object)oResMsgsVal2, comp);
            if (flag)
            {
              return this.ifDoneFlag == oResMsgsVal.ifDoneFlag;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Builds a new instance on each call, with an empty message list and the flag false. It
      /// compares equal to any other empty value.
      /// </summary>
      public static OResMsgsVal Empty
      {
        get
        {
          return new OResMsgsVal(FSharpList<Tuple<string, FSharpOption<string>>>.Empty, false);
        }
      }
      /// <summary>
      /// Uses F# generic equality with ER semantics on the lists, comparing each tuple's string and
      /// option in turn.
      /// </summary>
      public bool Equals(OResMsgsVal obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // Two lists are equal only when they have the same length and pairwise equal entries
            // in the same order.
            bool flag = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<string, FSharpOption<string>>>>(this.msgList, obj.msgList);
            if (flag)
            {
              return this.ifDoneFlag == obj.ifDoneFlag;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      public sealed override bool Equals(object obj)
      {
        OResMsgsVal oResMsgsVal = obj as OrderUtil.OResMsgsVal;
        if (oResMsgsVal != null)
        {
          return this.Equals(oResMsgsVal);
        }
        return false;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class ORSuccessValue : IEquatable<ORSuccessValue>, IStructuralEquatable, IComparable<ORSuccessValue>, IComparable, IStructuralComparable
    {

      /// <summary>
      /// The single field of the success record. Every comparison, hash and equality call forwards
      /// to it, so it must be non-null.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal OResMsgsVal Messages;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public OResMsgsVal OResMsgs
      {
        get
        {
          return this.Messages;
        }
      }

      /// <summary>
      /// Wraps the given message value without copying it.
      /// </summary>
      public ORSuccessValue(OResMsgsVal oResMsgs)
      {
        this.Messages = oResMsgs;
      }
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ORSuccessValue, string>>(new PrintfFormat<FSharpFunc<ORSuccessValue, string>, Unit, string, string, ORSuccessValue>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Both instances non-null: the result is exactly the OResMsgsVal ordering under the F#
      /// generic comparer.
      /// </summary>
      public int CompareTo(ORSuccessValue obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            OResMsgsVal oResMsgsVal = this.Messages;
            OResMsgsVal oResMsgsVal3 = obj.Messages;
            // Forwarding here makes success values sort by message list, then by the flag inside
            // OResMsgsVal.
            return oResMsgsVal.CompareTo((object)oResMsgsVal3, genericComparer);
          }
          return 1;
        }
        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((ORSuccessValue)obj);
      }

      /// <summary>
      /// Forwards the caller's comparer instead of the generic one, so custom element ordering
      /// reaches the message list.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        ORSuccessValue tmpObj1 = (ORSuccessValue)obj;
        if (this != null)
        {
          if ((ORSuccessValue)obj != null)
          {
            OResMsgsVal oResMsgsVal = this.Messages;
            OResMsgsVal oResMsgsVal3 = tmpObj1.Messages;
            return oResMsgsVal.CompareTo((object)oResMsgsVal3, comp);
          }
          return 1;
        }
        if ((ORSuccessValue)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// One round of the shared mixing step applied to the wrapped value's hash. Equal message
      /// values give equal success hashes.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          OResMsgsVal oResMsgsVal = this.Messages;
          num = oResMsgsVal.GetHashCode(comp) + ((num << 6) + (num >> 2)) + -1640531527;
          return num;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Returns false for non-matching types. Otherwise equality is decided entirely by the
      /// wrapped OResMsgsVal under comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          ORSuccessValue oRSuccessValue = obj as OrderUtil.ORSuccessValue;
          if (oRSuccessValue != null)
          {
            OResMsgsVal oResMsgsVal = this.Messages;
            OResMsgsVal oResMsgsVal3 = oRSuccessValue.Messages;
            return oResMsgsVal.Equals((object)oResMsgsVal3, comp);
          }
          return false;
        }
        return !(obj != null);
      }
    }

    /// <summary>
    /// Request to cancel a set of orders. It carries the order ids, a pass string, an ExecM mode
    /// and an OrdRoute.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SelectCancel : IEquatable<SelectCancel>, IStructuralEquatable, IComparable<SelectCancel>, IComparable, IStructuralComparable
    {

      /// <summary>
      /// Order ids in the given order. Equality and hashing depend on this order, so the same ids
      /// in another sequence form a different request.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<string> ordIdList;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string passName;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BaseDef.ExecM execMode;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BaseDef.OrdRoute routeKind;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpList<string> OrdIds
      {
        get
        {
          return this.ordIdList;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string Pass
      {
        get
        {
          return this.passName;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public BaseDef.ExecM ExecM
      {
        get
        {
          return this.execMode;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public BaseDef.OrdRoute OrdRoute
      {
        get
        {
          return this.routeKind;
        }
      }

      /// <summary>
      /// Stores all four values as passed, without checks.
      /// </summary>
      public SelectCancel(FSharpList<string> ordIds, string pass, BaseDef.ExecM execM, BaseDef.OrdRoute ordRoute)
      {
        this.ordIdList = ordIds;
        this.passName = pass;
        this.execMode = execM;
        this.routeKind = ordRoute;
      }
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SelectCancel, string>>(new PrintfFormat<FSharpFunc<SelectCancel, string>, Unit, string, string, SelectCancel>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Non-null pairs are ordered by OrderUtil.CompareSelectCancel. Null instances rank the same
      /// way as in the other records.
      /// </summary>
      public int CompareTo(SelectCancel obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // The third argument is passed as null.
            return OrderUtil.CompareSelectCancel(this, obj, null);
          }
          return 1;
        }
        if (obj != null)
        {
          return -1;
        }
        return 0;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((SelectCancel)obj);
      }

      /// <summary>
      /// The cast throws InvalidCastException for a foreign type. Non-null pairs go to
      /// CompareSelectCancelWithComparer with the caller's comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        SelectCancel tmpObj1 = (SelectCancel)obj;
        if (this != null)
        {
          if ((SelectCancel)obj != null)
          {
            // The comparer is passed first here, unlike the typed overload above.
            return OrderUtil.CompareSelectCancelWithComparer(comp, this, tmpObj1, null);
          }
          return 1;
        }
        if ((SelectCancel)obj != null)
        {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Folds the fields in reverse order: OrdRoute, ExecM, Pass, then OrdIds. Each step shifts
      /// the running value and adds the field hash plus the fixed constant.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          // The route and the mode enter the hash as their integer values. For example, a route
          // value of 0 makes this step equal to just the constant.
          num = (int)this.routeKind + ((num << 6) + (num >> 2)) + -1640531527;
          num = (int)this.execMode + ((num << 6) + (num >> 2)) + -1640531527;
          int num2 = -1640531527;
          string obj = this.passName;
          int num3;
          if (obj != null)
          {
            num3 = obj.GetHashCode();
          }
          else
          {
            num3 = 0;
          }
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          num = this.ordIdList.GetHashCode(comp) + ((num << 6) + (num >> 2)) + -1640531527;
          return num;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Checks OrdIds under comp, then Pass ordinally, then ExecM, then OrdRoute, and stops at the
      /// first mismatch.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          SelectCancel selectCancel = obj as OrderUtil.SelectCancel;
          if (selectCancel != null)
          {
            FSharpList<string> fSharpList = this.ordIdList;
            FSharpList<string> selectCancel2 = selectCancel.ordIdList;
            bool flag = fSharpList.Equals((object)selectCancel2, comp);
            if (flag)
            {
              bool flag2 = string.Equals(this.passName, selectCancel.passName);
              if (flag2)
              {
                bool execM_ = this.execMode == selectCancel.execMode;
                if (execM_)
                {
                  return this.routeKind == selectCancel.routeKind;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// A new placeholder request on every call: no ids, an empty pass, ExecM.Check and
      /// OrdRoute.General.
      /// </summary>
      public static SelectCancel Empty
      {
        get
        {
          return new SelectCancel(FSharpList<string>.Empty, "", BaseDef.ExecM.Check, BaseDef.OrdRoute.General);
        }
      }
      /// <summary>
      /// Compares the id lists with F# ER equality, then Pass with ordinal string equality, then
      /// the two enum fields.
      /// </summary>
      public bool Equals(SelectCancel obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            bool flag = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.ordIdList, obj.ordIdList);
            if (flag)
            {
              bool flag2 = string.Equals(this.passName, obj.passName);
              if (flag2)
              {
                bool execM_ = this.execMode == obj.execMode;
                if (execM_)
                {
                  return this.routeKind == obj.routeKind;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Casts with "as", so a non-SelectCancel object gives false rather than an exception.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        SelectCancel selectCancel = obj as OrderUtil.SelectCancel;
        if (selectCancel != null)
        {
          return this.Equals(selectCancel);
        }
        return false;
      }
    }

    /// <summary>
    /// F# function object that renders a ClosePosT as a JSON integer.
    /// </summary>
    [Serializable]
    internal sealed class ClosePosToJson : FSharpFunc<BaseDef.ClosePosT, JsonRenderUtil.JRVal>
    {
      [DebuggerNonUserCode]
      internal ClosePosToJson()
      {
      }

      /// <summary>
      /// Casts the value to int and wraps it as a JRInt, so the JSON carries the number, not a
      /// name.
      /// </summary>
      public override JsonRenderUtil.JRVal Invoke(BaseDef.ClosePosT x)
      {
        return JsonRenderUtil.JRVal.NewJRInt((int)x);
      }
    }

    /// <summary>
    /// One position to close: its id and the quantity taken from it.
    /// </summary>
    internal static JsonRenderUtil.JRVal ClosePosEntryToJson(string holdId, int qty)
    {
      // The keys are HoldID and Qty, passed in that order to the object.
      return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] { Tuple.Create("HoldID", JsonRenderUtil.JRVal.NewJRStr(holdId)), Tuple.Create("Qty", JsonRenderUtil.JRVal.NewJRInt(qty)) }));
    }

    /// <summary>
    /// F# function object that turns an array of (hold id, quantity) pairs into a JSON array.
    /// </summary>
    [Serializable]
    internal sealed class ClosePositionsMapper : FSharpFunc<Tuple<string, int>[], JsonRenderUtil.JRVal>
    {
      [DebuggerNonUserCode]
      internal ClosePositionsMapper()
      {
      }

      /// <summary>
      /// Output keeps the input order and has one entry per pair. For example, [("H1", 3)] gives a
      /// JRArr holding one JRObj with HoldID "H1" and Qty 3.
      /// </summary>
      public override JsonRenderUtil.JRVal Invoke(Tuple<string, int>[] ids)
      {
        // A null input throws ArgumentNullException with the parameter name "array". An empty
        // array gives an empty JSON array.
        if (ids == null)
        {
          throw new ArgumentNullException("array");
        }
        JsonRenderUtil.JRVal[] items = new JsonRenderUtil.JRVal[ids.Length];
        for (int i = 0; i < items.Length; i++)
        {
          Tuple<string, int> id = ids[i];
          // Each pair is passed on as-is, so a null hold id reaches ClosePosEntryToJson unchanged.
          items[i] = OrderUtil.ClosePosEntryToJson(id.Item1, id.Item2);
        }
        // Turns the filled array into an F# list because JRArr holds a list.
        return JsonRenderUtil.JRVal.NewJRArr(ListModule.OfArray<JsonRenderUtil.JRVal>(items));
      }
    }
  }
}
