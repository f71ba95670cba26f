/*
 * Models an order price as a three-case value (OPNone, OPNari, and OPSasi carrying a decimal) with
 * structural equality, ordering and hashing, alongside small function objects used by the rest of
 * OrderUtil. Each case is recognised by a runtime type test rather than a stored tag, and every
 * comparison or equality check first turns both operands into tags 0, 1 or 2 and compares those
 * before looking at any decimal. The curried wrappers take arguments one at a time: each applies
 * its inner function to the argument it receives and wraps the partial result in the next wrapper,
 * until a final int or string is produced. The remaining closures pick a text from a flag, show an
 * alert or log a pair of flags, and push a computed reference-price string into a subject.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    /// <summary>
    /// First stage of a (string, int) to string chain: invoking it with the string yields an
    /// IntToStringFunc that later receives the int.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringIntFunc : FSharpFunc<string, FSharpFunc<int, string>>
    {
      [DebuggerNonUserCode]
      internal CurriedStringIntFunc(FSharpFunc<string, FSharpFunc<int, string>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<int, string>> Inner;

      public override FSharpFunc<int, string> Invoke(string text)
      {
        // Only the string is applied here; the int argument is applied when the returned wrapper
        // is invoked, so the inner function runs in two separate steps.
        FSharpFunc<int, string> next = Inner.Invoke(text);
        return new IntToStringFunc(next);
      }
    }

    /// <summary>
    /// Outermost stage of an (int, string, int) to string chain: int goes here, then the string to
    /// CurriedStringIntFunc, then the last int to IntToStringFunc.
    /// </summary>
    [Serializable]
    internal sealed class CurriedIntStringIntFunc : FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>
    {
      [DebuggerNonUserCode]
      internal CurriedIntStringIntFunc(FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> Inner;

      public override FSharpFunc<string, FSharpFunc<int, string>> Invoke(int value)
      {
        FSharpFunc<string, FSharpFunc<int, string>> next = Inner.Invoke(value);
        return new CurriedStringIntFunc(next);
      }
    }

    /// <summary>
    /// The cases are ordered by tag (OPNone 0, OPNari 1, OPSasi 2), and two OPSasi values are
    /// ordered by their decimal, so any OPSasi sorts after OPNari, which sorts after OPNone.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class OrdPrice : IEquatable<OrdPrice>, IStructuralEquatable, IComparable<OrdPrice>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Field-less case; its single shared instance is held in _unique_OPNone.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(NoneDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _OPNone : OrdPrice
      {
        [DebuggerNonUserCode]
        internal _OPNone()
        {
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static OrdPrice OPNone
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          // Every OPNone read returns the same instance, though Equals does not rely on reference
          // identity because it compares tags.
          return OrderUtil.OrdPrice._unique_OPNone;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOPNone
      {
        [DebuggerNonUserCode]
        get
        {
          // The case is identified by type test; no tag field is stored on the instance.
          return this is _OPNone;
        }
      }

      /// <summary>
      /// Field-less case; its single shared instance is held in _unique_OPNari.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(NariDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _OPNari : OrdPrice
      {
        [DebuggerNonUserCode]
        internal _OPNari()
        {
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static OrdPrice OPNari
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return OrderUtil.OrdPrice._unique_OPNari;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOPNari
      {
        [DebuggerNonUserCode]
        get
        {
          return this is _OPNari;
        }
      }

      /// <summary>
      /// Only case with a payload; instances come from NewOPSasi because the constructor is
      /// internal.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(SasiDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class OPSasi : OrdPrice
      {
        [DebuggerNonUserCode]
        internal OPSasi(decimal item)
        {
          this.item = item;
        }

        /// <summary>
        /// Read directly by CompareTo, Equals, GetHashCode and SasiDebugView instead of through
        /// Item.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly decimal item;
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public decimal Item
        {
          [DebuggerNonUserCode]
          get
          {
            return item;
          }
        }
      }

      /// <summary>
      /// No range check: zero, negative and any other decimal are accepted, and each call allocates
      /// a new instance.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static OrdPrice NewOPSasi(decimal item)
      {
        return new OPSasi(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsOPSasi
      {
        [DebuggerNonUserCode]
        get
        {
          return this is OPSasi;
        }
      }

      /// <summary>
      /// Tests OPSasi first, then _OPNari; anything else falls through to 0, which is OPNone.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          int tag;
          if (this is OPSasi)
          {
            tag = 2;
          }
          else
          {
            if (this is _OPNari)
            {
              tag = 1;
            }
            else
            {
              tag = 0;
            }
          }
          return tag;
        }
      }

      /// <summary>
      /// Created once when the type is initialised and handed out by the OPNone and OPNari getters.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly OrdPrice _unique_OPNone = new _OPNone();
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly OrdPrice _unique_OPNari = new _OPNari();
      [DebuggerNonUserCode]
      internal OrdPrice()
      {
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Debugger text, produced with F# structured %A formatting and the "+0.8" flags.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrdPrice, string>>(new PrintfFormat<FSharpFunc<OrderUtil.OrdPrice, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // Renders the value through F# structured %A formatting, with the same case-selection
        // rules as the debugger text.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrdPrice, string>>(new PrintfFormat<FSharpFunc<OrderUtil.OrdPrice, string>, Unit, string, string, OrderUtil.OrdPrice>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Debugger proxies wired up through DebuggerTypeProxy; only SasiDebugView shows a value,
      /// Item.
      /// </summary>
      [SpecialName]
      internal class NoneDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OrdPrice._OPNone _obj;
        [DebuggerNonUserCode]
        public NoneDebugView(_OPNone obj)
        {
          _obj = obj;
        }
      }

      [SpecialName]
      internal class NariDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OrdPrice._OPNari _obj;
        [DebuggerNonUserCode]
        public NariDebugView(_OPNari obj)
        {
          _obj = obj;
        }
      }

      [SpecialName]
      internal class SasiDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OrdPrice.OPSasi _obj;
        [DebuggerNonUserCode]
        public SasiDebugView(OPSasi obj)
        {
          _obj = obj;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public decimal Item
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item;
          }
        }
      }

      /// <summary>
      /// Compares the tags first and the decimals only when both are OPSasi. Examples: OPNari vs
      /// OPSasi 5 gives 1 - 2 = -1; OPSasi 3 vs OPSasi 5 gives decimal.Compare = -1; OPNone vs
      /// OPNone gives 0. A null argument gives 1, so null sorts before every case.
      /// </summary>
      public int CompareTo(OrdPrice obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // Tag computed inline with the same order of type tests as the Tag property.
            int thisTag;
            OrdPrice thisCase = this;
            int thisCaseTag;
            if (thisCase is OPSasi)
            {
              thisCaseTag = 2;
            }
            else
            {
              if (thisCase is _OPNari)
              {
                thisCaseTag = 1;
              }
              else
              {
                thisCaseTag = 0;
              }
            }
            thisTag = thisCaseTag;
            int objTag;
            OrdPrice objCase = obj;
            int objCaseTag;
            if (objCase is OPSasi)
            {
              objCaseTag = 2;
            }
            else
            {
              if (objCase is _OPNari)
              {
                objCaseTag = 1;
              }
              else
              {
                objCaseTag = 0;
              }
            }
            objTag = objCaseTag;
            if (thisTag == objTag)
            {
              // With equal tags, obj is the same case as this, so the OPSasi cast of obj cannot
              // fail.
              if (this is OPSasi)
              {
                OPSasi thisSasi = (OPSasi)this;
                OPSasi objSasi = (OPSasi)obj;
                // decimal.Compare orders by numeric value, so 1.0 and 1.00 compare as 0.
                return decimal.Compare(thisSasi.item, objSasi.item);
              }
              else
              {
                return 0;
              }
            }
            else
            {
              // The result lies in -2..2; callers should rely only on its sign.
              return thisTag - objTag;
            }
          }
          else
            return 1;
        }
        else
        {
          if (obj != null)
            return -1;
          else
            return 0;
        }
      }

      /// <summary>
      /// Casts the argument: a non-OrdPrice argument throws InvalidCastException, while null
      /// reaches the typed overload and gives 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((OrdPrice)obj);
      }

      /// <summary>
      /// The comparer argument is not consulted; the result is the same as CompareTo(OrdPrice),
      /// including the cast exception for a non-OrdPrice argument.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        OrdPrice y = (OrdPrice)obj;
        if (this != null)
        {
          if ((OrdPrice)obj != null)
          {
            int thisTag;
            OrdPrice thisCase = this;
            int thisCaseTag;
            if (thisCase is OPSasi)
            {
              thisCaseTag = 2;
            }
            else
            {
              if (thisCase is _OPNari)
              {
                thisCaseTag = 1;
              }
              else
              {
                thisCaseTag = 0;
              }
            }
            thisTag = thisCaseTag;
            int objTag;
            OrdPrice objCase = y;
            int objCaseTag;
            if (objCase is OPSasi)
            {
              objCaseTag = 2;
            }
            else
            {
              if (objCase is _OPNari)
              {
                objCaseTag = 1;
              }
              else
              {
                objCaseTag = 0;
              }
            }
            objTag = objCaseTag;
            if (thisTag == objTag)
            {
              if (this is OPSasi)
              {
                OPSasi thisSasi = (OPSasi)this;
                OPSasi objSasi = (OPSasi)y;
                return decimal.Compare(thisSasi.item, objSasi.item);
              }
              else
              {
                return 0;
              }
            }
            else
            {
              return thisTag - objTag;
            }
          }
          else
            return 1;
        }
        else
        {
          if ((OrdPrice)obj != null)
            return -1;
          else
            return 0;
        }
      }

      /// <summary>
      /// Hash for the field-less cases is the tag (OPNone 0, OPNari 1). For OPSasi, the decimal's
      /// hash from comp is mixed with tag 2: (2 &lt;&lt; 6) + (2 &gt;&gt; 2) = 128 + 0 = 128, so
      /// the hash is -1640531527 + H(item) + 128.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int hash = 0;
          if (this is OPSasi)
          {
            OPSasi sasi = (OPSasi)this;
            hash = 2;
            int tag = hash;
            // The additions run in C#'s default unchecked context and wrap on overflow.
            hash = ((-1640531527) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, sasi.item) + ((tag << 6) + (tag >> 2))));
            return hash;
          }
          // Reached for OPNone and OPNari, whose hash is simply their tag.
          OrdPrice thisCase = this;
          int thisCaseTag;
          if (thisCase is OPSasi)
          {
            thisCaseTag = 2;
          }
          else
          {
            if (thisCase is _OPNari)
            {
              thisCaseTag = 1;
            }
            else
            {
              thisCaseTag = 0;
            }
          }
          return thisCaseTag;
        }
        else
          return 0;
      }

      /// <summary>
      /// Uses F#'s generic equality comparer, so values that are equal under Equals get the same
      /// hash.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Uses an 'as' cast, so an argument of another type returns false instead of throwing,
      /// unlike CompareTo(object). The comparer is not used; OPSasi payloads are compared with
      /// decimal ==.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          OrdPrice other = obj as OrdPrice;
          if (other != null)
          {
            int thisTag;
            OrdPrice thisCase = this;
            int thisCaseTag;
            if (thisCase is OPSasi)
            {
              thisCaseTag = 2;
            }
            else
            {
              if (thisCase is _OPNari)
              {
                thisCaseTag = 1;
              }
              else
              {
                thisCaseTag = 0;
              }
            }
            thisTag = thisCaseTag;
            int otherTag;
            OrdPrice otherCase = other;
            int otherCaseTag;
            if (otherCase is OPSasi)
            {
              otherCaseTag = 2;
            }
            else
            {
              if (otherCase is _OPNari)
              {
                otherCaseTag = 1;
              }
              else
              {
                otherCaseTag = 0;
              }
            }
            otherTag = otherCaseTag;
            if (thisTag == otherTag)
            {
              if (this is OPSasi)
              {
                OPSasi thisSasi = (OPSasi)this;
                OPSasi otherSasi = (OPSasi)other;
                // decimal == compares numeric value and ignores scale, so OPSasi 1.0 equals OPSasi
                // 1.00.
                return thisSasi.item == otherSasi.item;
              }
              else
              {
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
            return false;
        }
        else
          return !(obj != null);
      }

      /// <summary>
      /// Same rules as the comparer overload: tags must match, and OPSasi payloads must be
      /// numerically equal.
      /// </summary>
      public bool Equals(OrdPrice obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag;
            OrdPrice thisCase = this;
            int thisCaseTag;
            if (thisCase is OPSasi)
            {
              thisCaseTag = 2;
            }
            else
            {
              if (thisCase is _OPNari)
              {
                thisCaseTag = 1;
              }
              else
              {
                thisCaseTag = 0;
              }
            }
            thisTag = thisCaseTag;
            int objTag;
            OrdPrice objCase = obj;
            int objCaseTag;
            if (objCase is OPSasi)
            {
              objCaseTag = 2;
            }
            else
            {
              if (objCase is _OPNari)
              {
                objCaseTag = 1;
              }
              else
              {
                objCaseTag = 0;
              }
            }
            objTag = objCaseTag;
            if (thisTag == objTag)
            {
              if (this is OPSasi)
              {
                OPSasi thisSasi = (OPSasi)this;
                OPSasi objSasi = (OPSasi)obj;
                return thisSasi.item == objSasi.item;
              }
              else
              {
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
            return false;
        }
        else
          return !(obj != null);
      }

      /// <summary>
      /// Null or a non-OrdPrice argument returns false; otherwise the typed Equals decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        OrdPrice other = obj as OrdPrice;
        if (other != null)
        {
          return Equals(other);
        }
        else
          return false;
      }
    }

    /// <summary>
    /// Maps a flag to text: TrueText for true, FalseText with a fixed suffix for false. The fields
    /// are public and mutable and are read each time Invoke runs.
    /// </summary>
    [Serializable]
    internal sealed class BoolChoiceText : FSharpFunc<bool, string>
    {
      [DebuggerNonUserCode]
      internal BoolChoiceText(string trueText, string falseText)
      {
        this.TrueText = trueText;
        this.FalseText = falseText;
      }
      public string TrueText;
      public string FalseText;

      public override string Invoke(bool b)
      {
        if (b)
        {
          return TrueText;
        }
        else
        {
          // C# string concatenation treats a null FalseText as empty, so the result is then just
          // the suffix.
          return FalseText + "確認";
        }
      }
    }

    /// <summary>
    /// Handles a flag pair: (false, true) may raise an alert, and every other combination is
    /// logged.
    /// </summary>
    [Serializable]
    internal sealed class AlertPairClosure : FSharpFunc<Tuple<bool, bool>, Unit>
    {
      [DebuggerNonUserCode]
      internal AlertPairClosure()
      {
      }
      public override Unit Invoke(Tuple<bool, bool> flags)
      {
        // Only the (false, true) pair reaches the alert path, and that path returns without
        // logging.
        if (!flags.Item1 && flags.Item2)
        {
          // The static _showAlertMsg is read on each call; when it is false the pair is ignored
          // silently.
          if (_showAlertMsg)
          {
            FSharpAsync<Unit> alert = ViewInteraction.showAlert(OrderUtil.sAlertOmitConfirm(), "OK");
            // StartImmediate begins the alert on the current thread and returns without waiting
            // for the OK press; null stands for no cancellation token.
            FSharpAsync.StartImmediate(alert, null);
            return null;
          }
          else
          {
            return null;
          }
        }
        // (true, true), (true, false) and (false, false) end up here and are written at info level
        // as the %A form of the pair after a fixed prefix.
        FSharpFunc<Tuple<bool, bool>, string> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<Tuple<bool, bool>, string>>(new PrintfFormat<FSharpFunc<Tuple<bool, bool>, string>, Unit, string, string, Tuple<bool, bool>>("=====%A"));
        bool first = flags.Item1;
        bool second = flags.Item2;
        // The tuple is rebuilt from flags' own items, so the logged text matches the input pair.
        string message = format.Invoke(new Tuple<bool, bool>(first, second));
        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, message);
        return null;
      }
    }

    /// <summary>
    /// Outermost stage of an (int, int, int) to string chain: the first int goes here, the second
    /// to CurriedIntIntStringFunc, and the third to IntToStringWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedIntIntIntStringFunc : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>
    {
      [DebuggerNonUserCode]
      internal CurriedIntIntIntStringFunc(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> Inner;

      public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(int value)
      {
        // Each stage applies one argument and wraps the partial function that results; the inner
        // function's own work is not changed.
        FSharpFunc<int, FSharpFunc<int, string>> next = Inner.Invoke(value);
        return new CurriedIntIntStringFunc(next);
      }
    }

    /// <summary>
    /// Last stage of the int chains: forwards the final int to the inner function unchanged.
    /// </summary>
    [Serializable]
    internal sealed class IntToStringWrapper : FSharpFunc<int, string>
    {
      [DebuggerNonUserCode]
      internal IntToStringWrapper(FSharpFunc<int, string> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, string> Inner;

      public override string Invoke(int value)
      {
        return Inner.Invoke(value);
      }
    }

    /// <summary>
    /// Middle stage: applies one int and wraps the resulting int-to-string function in
    /// IntToStringWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedIntIntStringFunc : FSharpFunc<int, FSharpFunc<int, string>>
    {
      [DebuggerNonUserCode]
      internal CurriedIntIntStringFunc(FSharpFunc<int, FSharpFunc<int, string>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<int, string>> Inner;

      public override FSharpFunc<int, string> Invoke(int value)
      {
        FSharpFunc<int, string> next = Inner.Invoke(value);
        return new IntToStringWrapper(next);
      }
    }

    /// <summary>
    /// Last stage of the string chains: forwards the final string unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringToStringWrapper : FSharpFunc<string, string>
    {
      [DebuggerNonUserCode]
      internal StringToStringWrapper(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      public override string Invoke(string text)
      {
        return Inner.Invoke(text);
      }
    }

    /// <summary>
    /// Applies the first of two strings and wraps the rest in StringToStringWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringStringStringFunc : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerNonUserCode]
      internal CurriedStringStringStringFunc(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      public override FSharpFunc<string, string> Invoke(string text)
      {
        FSharpFunc<string, string> next = Inner.Invoke(text);
        return new StringToStringWrapper(next);
      }
    }

    /// <summary>
    /// Outermost stage of a three-string chain that passes through CurriedStringStringStringFunc
    /// and then StringToStringWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringStringStringStringFunc : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
      [DebuggerNonUserCode]
      internal CurriedStringStringStringStringFunc(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
      {
        this.Inner = inner;
      }
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string text)
      {
        FSharpFunc<string, FSharpFunc<string, string>> next = Inner.Invoke(text);
        return new CurriedStringStringStringFunc(next);
      }
    }

    [Serializable]
    internal sealed partial class AlertSubjectHandler : FSharpFunc<Tuple<bool, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>>, Unit>
    {
      /// <summary>
      /// Keeps the subject that receives each computed reference-price string.
      /// </summary>
      [DebuggerNonUserCode]
      internal AlertSubjectHandler(MELSALIN.Common.CommonUtil.Subject<string> sSub)
      {
        this.sSub = sSub;
      }
      public MELSALIN.Common.CommonUtil.Subject<string> sSub;

      /// <summary>
      /// Builds the reference-price text from a five-item tuple and assigns it to sSub.Value. When
      /// Item1 is true, Item2 and Item5 are replaced by None; Item3 is always passed; Item4 is
      /// never read. Example: (true, Some 100, Some 99, Some 98, Some 101) becomes refPriceS(None,
      /// Some 99, None).
      /// </summary>
      public override Unit Invoke(Tuple<bool, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>> values)
      {
        bool isNari = values.Item1;
        // In F#'s option representation, null is None, so refPriceS receives an absent value
        // rather than the tuple's item.
        FSharpOption<decimal> iP = isNari ? null : values.Item2;
        FSharpOption<decimal> iN = isNari ? null : values.Item5;
        string refPrice = OrderUtil.refPriceS(iP, values.Item3, iN);
        // Runs on every Invoke, even when the computed string is the same as before.
        sSub.Value = refPrice;
        return null;
      }
    }
  }
}
