/*
 * Supplies value equality, hashing and ordering for two immutable models: AttrStr, a string paired
 * with a list of (attr, offset, length) triples, and SymbolHistory, a five-field symbol record. A
 * group of F# closures turns (text, attr) pairs into those triples and plain text, or wraps
 * string-to-string functions. NeedLoginDelay keeps a "login needed" flag up to date from the login
 * manager's user stream, writing it on the main thread. A chain of JSON parser steps reads the
 * properties "Name", "SecT" and "Ex" in that order, each step capturing the values read so far,
 * and ends by building a SymbolHistory.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;

namespace MELSALIN.Model
{
  public static partial class ModelCommonUtil
  {
    #region AttrStr
    public sealed partial class AttrStr: IEquatable<AttrStr>, System.Collections.IStructuralEquatable, IComparable<AttrStr>, IComparable, System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Mixes the two fields into one int. num starts at 0, and each step sets num to the constant
      /// -1640531527 plus the field's hash plus (num &lt;&lt; 6) + (num &gt;&gt; 2). Earlier fields
      /// are therefore shifted into later ones, so swapping the two hashes changes the result.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        else
        {
          int num = 0;
          // On this first step num is still 0, so both shift terms vanish and num becomes the
          // constant plus the hash of attrList taken through comp.
          num = -1640531527 + (this.attrList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          int num2 = -1640531527;
          string item = this.strValue;
          int num3;
          // A null strValue contributes 0 instead of throwing, so an AttrStr holding a null string
          // can still be hashed.
          if (item == null)
            num3 = 0;
          else
            num3 = item.GetHashCode();
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          return num;
        }
      }

      public override int GetHashCode()
      {
        // Routes through F#'s generic equality comparer, so the hash of attrList follows the same
        // structural rules as equality on it.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only when strValue matches under ordinal string.Equals and attrList is equal under
      /// comp. Any obj that is not an AttrStr, including null, gives false.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          AttrStr attrStr = obj as AttrStr;
          if (attrStr != null)
          {
            if (string.Equals(this.strValue, attrStr.strValue))
              return this.attrList.Equals(attrStr.attrList, comp);
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Each read builds a new instance with an empty string and no triples, so callers must
      /// compare it by value, not by reference.
      /// </summary>
      public static AttrStr Empty => new AttrStr("", FSharpList<Tuple<string, int, int>>.Empty);

      /// <summary>
      /// Compares strValue first, case-sensitively and ordinally. Only on a match does it compare
      /// the attribute lists with F#'s generic structural equality, which checks the triples
      /// element by element and in order.
      /// </summary>
      public bool Equals(AttrStr obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (string.Equals(this.strValue, obj.strValue))
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.attrList, obj.attrList);
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// A null argument or one of another type gives false before the typed Equals is reached.
      /// </summary>
      public override bool Equals(object obj)
      {
        var attrStr = obj as AttrStr;
        if (attrStr != null)
          return this.Equals(attrStr);
        else
          return false;
      }
    }
    #endregion

    /// <summary>
    /// A two-argument closure taking a builder and a (text, attr) pair. It appends only the text
    /// and drops the attribute, so applying it to each pair in turn rebuilds the plain text.
    /// </summary>
    [Serializable]
    internal sealed class AppendAttrPair: OptimizedClosures.FSharpFunc<System.Text.StringBuilder, Tuple<string, string>, System.Text.StringBuilder>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal AppendAttrPair()
      {
      }
      /// <summary>
      /// Returns the builder that Append returns, so successive calls keep writing to the same
      /// StringBuilder.
      /// </summary>
      public override System.Text.StringBuilder Invoke(System.Text.StringBuilder sb, Tuple<string, string> pair)
      {
        return sb.Append(pair.Item1);
      }
    }

    /// <summary>
    /// Inner half of a curried step. It holds the running offset and the triples built so far, and
    /// for one (text, attr) pair it yields the next (offset, triples) state.
    /// </summary>
    [Serializable]
    internal sealed class SegmentAccumulator: FSharpFunc<Tuple<string, string>, Tuple<int, FSharpList<Tuple<string, int, int>>>>
    {
      /// <summary>
      /// Character position in the plain text where the next pair's text begins.
      /// </summary>
      public int offset;
      /// <summary>
      /// Triples built so far, newest first, each holding (attr, start offset, length).
      /// </summary>
      public FSharpList<Tuple<string, int, int>> accumulator;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SegmentAccumulator(int offset, FSharpList<Tuple<string, int, int>> accumulator)
      {
        this.offset = offset;
        this.accumulator = accumulator;
      }
      public override Tuple<int, FSharpList<Tuple<string, int, int>>> Invoke(Tuple<string, string> pair)
      {
        // Length of this pair's text. It is both the length of the new segment and the amount the
        // offset moves forward.
        var pos = pair.Item1.Length;
        // Example: offset 0, an empty list and the pair ("ab","bold") give (2, [("bold",0,2)]).
        // Then the pair ("cde","x") gives (5, [("x",2,3); ("bold",0,2)]). Cons prepends, so the
        // list ends in reverse text order.
        return new Tuple<int, FSharpList<Tuple<string, int, int>>>(this.offset + pos, FSharpList<Tuple<string, int, int>>.Cons(new Tuple<string, int, int>(pair.Item2, this.offset, pos), this.accumulator));
      }
    }

    /// <summary>
    /// Curried step that takes the (offset, triples) state first and the pair second, the argument
    /// order an F# fold folder uses. Given the state, it returns a SegmentAccumulator that waits
    /// for the pair.
    /// </summary>
    [Serializable]
    internal sealed class AccumulateAttrPair: FSharpFunc<Tuple<int, FSharpList<Tuple<string, int, int>>>, FSharpFunc<Tuple<string, string>, Tuple<int, FSharpList<Tuple<string, int, int>>>>>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal AccumulateAttrPair()
      {
      }
      public override FSharpFunc<Tuple<string, string>, Tuple<int, FSharpList<Tuple<string, int, int>>>> Invoke(Tuple<int, FSharpList<Tuple<string, int, int>>> tupledArg)
      {
        var t = tupledArg.Item1;
        var acc = tupledArg.Item2;
        // The state is captured in a fresh closure rather than written into shared fields, so each
        // step keeps its own offset and list.
        return new ModelCommonUtil.SegmentAccumulator(t, acc);
      }
    }

    /// <summary>
    /// Forwards each call unchanged to the wrapped string-to-string function.
    /// </summary>
    [Serializable]
    internal sealed class StringMapper: FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal StringMapper(FSharpFunc<string, string> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override string Invoke(string value)
      {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// Two-argument string function. The first string goes to innerFunc, and the function that
    /// comes back is wrapped in a StringMapper, which then takes the second string.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringMapper: FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal CurriedStringMapper(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override FSharpFunc<string, string> Invoke(string value)
      {
        var clo2 = this.innerFunc.Invoke(value);
        return new ModelCommonUtil.StringMapper(clo2);
      }
    }

    /// <summary>
    /// Plain forwarding wrapper; it is what ChainedStringMapperFactory returns after the first
    /// argument has been applied.
    /// </summary>
    [Serializable]
    internal sealed class ChainedStringMapper: FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ChainedStringMapper(FSharpFunc<string, string> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override string Invoke(string value)
      {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// Same two-step shape as CurriedStringMapper, but the partly applied result is wrapped in a
    /// ChainedStringMapper.
    /// </summary>
    [Serializable]
    internal sealed class ChainedStringMapperFactory: FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ChainedStringMapperFactory(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override FSharpFunc<string, string> Invoke(string value)
      {
        var clo2 = this.innerFunc.Invoke(value);
        return new ModelCommonUtil.ChainedStringMapper(clo2);
      }
    }

    /// <summary>
    /// Forwarding wrapper returned by CommodityErrorFormatter once the first string has been
    /// applied.
    /// </summary>
    [Serializable]
    internal sealed class ComposedStringMapper: FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ComposedStringMapper(FSharpFunc<string, string> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override string Invoke(string value)
      {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// Applies innerFunc to the first string and wraps the result in a ComposedStringMapper, so a
    /// full call yields innerFunc(first)(second).
    /// </summary>
    [Serializable]
    internal sealed class CommodityErrorFormatter: FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> innerFunc;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal CommodityErrorFormatter(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
      {
        this.innerFunc = innerFunc;
      }
      public override FSharpFunc<string, string> Invoke(string value)
      {
        var clo2 = this.innerFunc.Invoke(value);
        return new ModelCommonUtil.ComposedStringMapper(clo2);
      }
    }

    #region NeedLoginDelay

    /// <summary>
    /// Holds two observable flags. NeedLoginSub is recomputed from the login manager's user stream,
    /// and AsDelaySub changes only through SetAsDelay. Disposing ends the user-stream subscription.
    /// </summary>
    [Serializable]
    public class NeedLoginDelay: System.IDisposable
    {
      /// <summary>
      /// Current "must log in" flag, replaced whenever the user stream emits.
      /// </summary>
      internal MELSALIN.Common.CommonUtil.Subject<bool> _needLoginSub;
      /// <summary>
      /// Subscription to CurrentUserOb; it is released only by Dispose.
      /// </summary>
      internal System.IDisposable _disposable;
      /// <summary>
      /// Flag written by SetAsDelay and exposed through AsDelaySub.
      /// </summary>
      internal MELSALIN.Common.CommonUtil.Subject<bool> _asDelaySub;

      /// <summary>
      /// NeedLoginSub tells whether the current user must log in first (not an account user) and
      /// follows later logins and logouts on the main thread; AsDelaySub starts false.
      /// </summary>
      public NeedLoginDelay() : this(null) { }

      /// <summary>
      /// Resolves ILoginMgr from the service locator by type. It seeds NeedLoginSub from the user
      /// present at construction, then subscribes so that every later user is checked the same way.
      /// </summary>
      public NeedLoginDelay(Core.ViewModelBase vm)
      {
        var lMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
        FSharpFunc<User, bool> needLogin = new IsNotAccUser();
        FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new MainThreadInvoker();
        // The first value is computed at once on the calling thread, so the flag is already
        // meaningful before the stream emits anything.
        this._needLoginSub = new MELSALIN.Common.CommonUtil.Subject<bool>(needLogin.Invoke(lMgr.CurrentUser));
        this._asDelaySub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
        // Each emitted user is handed to the main thread, and only there is NeedLoginSub written.
        // Its subscribers therefore see updates on the main thread and not on the thread the
        // stream emits on.
        this._disposable = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<User>(lMgr.CurrentUserOb, FuncConvert.FromAction<User>(u =>
          onMain.Invoke(FuncConvert.FromAction<Unit>(_ => this._needLoginSub.Value = needLogin.Invoke(u)))));
      }

      public MELSALIN.Common.CommonUtil.Subject<bool> NeedLoginSub => this._needLoginSub;

      public MELSALIN.Common.CommonUtil.Subject<bool> AsDelaySub => this._asDelaySub;
      /// <summary>
      /// Writes v on the caller's thread. Unlike stream-driven updates of NeedLoginSub, this write
      /// is not moved to the main thread.
      /// </summary>
      public void SetAsDelay(bool v)
      {
        this._asDelaySub.Value = v;
      }
      /// <summary>
      /// Explicit interface implementation, so it is reached only through IDisposable. It releases
      /// the user subscription and leaves both Subjects as they are.
      /// </summary>
      void System.IDisposable.Dispose()
      {
        this._disposable.Dispose();
      }
    }

    #endregion

    /// <summary>
    /// Adapts GlobalDef.beginInvokeOnMainThread to an F# function value, so NeedLoginDelay can pass
    /// it around as onMain.
    /// </summary>
    [Serializable]
    internal sealed class MainThreadInvoker: FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal MainThreadInvoker()
      {
      }
      public override Unit Invoke(FSharpFunc<Unit, Unit> f)
      {
        GlobalDef.beginInvokeOnMainThread(f);
        // Returning null gives F#'s unit value.
        return null;
      }
    }

    /// <summary>
    /// Predicate behind NeedLoginSub: it returns true for every User case except AccUser.
    /// </summary>
    [Serializable]
    internal sealed class IsNotAccUser: FSharpFunc<User, bool>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal IsNotAccUser()
      {
      }
      public override bool Invoke(User x)
      {
        // A null user is not an AccUser, so it also yields true, meaning a login is needed.
        return !(x is User.AccUser);
      }
    }

    /// <summary>
    /// Reads a token as bool through Newtonsoft's explicit conversion. There is no fallback, so a
    /// failed conversion throws to the caller.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToBool: FSharpFunc<JToken, bool>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToBool()
      {
      }
      public override bool Invoke(JToken jt)
      {
        return (bool)jt;
      }
    }

    #region SymbolHistory

    /// <summary>
    /// Immutable record of one symbol entry. Its five fields are set only in the constructor,
    /// equality covers all five, and ordering starts from an ordinal comparison of Symbol.
    /// </summary>
    [Serializable]
    public sealed class SymbolHistory: IEquatable<SymbolHistory>, System.Collections.IStructuralEquatable, IComparable<SymbolHistory>, IComparable, System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Backing field for Symbol. It is compared first in CompareTo and in both Equals overloads.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string symbolText;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string symbolCodeText;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string nameText;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BaseDef.SecT secTKind;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal BaseDef.ExchangeCode exKind;

      public string Symbol => this.symbolText;

      public string SymbolCode => this.symbolCodeText;

      public string Name => this.nameText;

      public BaseDef.SecT SecT => this.secTKind;

      public BaseDef.ExchangeCode Ex => this.exKind;

      /// <summary>
      /// Stores the arguments as given, with no null or range checks. Null strings are allowed, and
      /// both Equals and the hash handle them.
      /// </summary>
      public SymbolHistory(string symbol, string symbolCode, string name, BaseDef.SecT secT, BaseDef.ExchangeCode ex)
      {
        this.symbolText = symbol;
        this.symbolCodeText = symbolCode;
        this.nameText = name;
        this.secTKind = secT;
        this.exKind = ex;
      }

      public override string ToString()
      {
        // Formats the record with F#'s "%+A" pattern, which prints its structured contents.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SymbolHistory, string>>(new PrintfFormat<FSharpFunc<SymbolHistory, string>, Unit, string, string, SymbolHistory>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Null sorts before any instance, and two nulls compare as 0. A negative ordinal comparison
      /// of Symbol decides at once; for example "AAA" against "BBB" returns that negative number. A
      /// zero or positive result is passed, together with num, to CompareSymbolHistory, which gives
      /// the final answer.
      /// </summary>
      public int CompareTo(SymbolHistory obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num;
            num = string.CompareOrdinal(this.symbolText, obj.symbolText);
            if (num < 0)
              return num;
            else
              return ModelCommonUtil.CompareSymbolHistory(this, obj, num, null);
          }
          else
            return 1;
        }
        else
          if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj)
      {
        // A null obj casts to a null SymbolHistory and yields 1. An object of another type makes
        // the cast throw InvalidCastException.
        return CompareTo((SymbolHistory)obj);
      }

      /// <summary>
      /// Same flow as the typed CompareTo, except that a non-negative ordinal result goes to
      /// CompareSymbolHistoryFast. An obj of another type throws at the cast on the first line.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp)
      {
        var unknownm = (SymbolHistory)obj;
        if (this != null)
        {
          if (((SymbolHistory)obj) != null)
          {
            int num = string.CompareOrdinal(this.symbolText, unknownm.symbolText);
            if (num < 0)
              return num;
            else
              return ModelCommonUtil.CompareSymbolHistoryFast(this, unknownm, num, null);
          }
          else
            return 1;
        }
        else
          if (((SymbolHistory)obj) != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// Mixes the fields in the order exKind, secTKind, nameText, symbolCodeText, symbolText,
      /// using the same step as AttrStr: num = -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num
      /// &gt;&gt; 2)). Enums contribute their int value and null strings contribute 0. All five
      /// fields that Equals compares feed the hash, so records that are equal hash equally.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          // Example: num starts at 0, so an exKind with int value 2 gives num = -1640531527 + 2.
          // The shifts begin to matter only from secTKind onward.
          num = -1640531527 + ((int)this.exKind + ((num << 6) + (num >> 2)));
          num = -1640531527 + ((int)this.secTKind + ((num << 6) + (num >> 2)));
          int num2 = -1640531527;
          string item = this.nameText;
          int num3;
          if (item == null)
            num3 = 0;
          else
            num3 = item.GetHashCode();
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          int num4 = -1640531527;
          item = this.symbolCodeText;
          int num5;
          if (item == null)
            num5 = 0;
          else
            num5 = item.GetHashCode();
          num = num4 + (num5 + ((num << 6) + (num >> 2)));
          int num6 = -1640531527;
          item = this.symbolText;
          int num7;
          if (item == null)
            num7 = 0;
          else
            num7 = item.GetHashCode();
          num = num6 + (num7 + ((num << 6) + (num >> 2)));
          return num;
        }
        else
          return 0;
      }

      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only when all three strings match ordinally and both enums match. Because every
      /// field is a string or an enum, comp takes no part in the comparison.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          SymbolHistory symbolHistory = obj as SymbolHistory;
          if (symbolHistory != null)
          {
            if (string.Equals(this.symbolText, symbolHistory.symbolText))
            {
              if (string.Equals(this.symbolCodeText, symbolHistory.symbolCodeText))
              {
                if (string.Equals(this.nameText, symbolHistory.nameText))
                {
                  if (this.secTKind == symbolHistory.secTKind)
                    return this.exKind == symbolHistory.exKind;
                  else
                    return false;
                }
                else
                  return false;
              }
              else
                return false;
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Checks the fields in the order Symbol, SymbolCode, Name, SecT, Ex and returns false at the
      /// first one that differs.
      /// </summary>
      public bool Equals(SymbolHistory obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (string.Equals(this.symbolText, obj.symbolText))
            {
              if (string.Equals(this.symbolCodeText, obj.symbolCodeText))
              {
                if (string.Equals(this.nameText, obj.nameText))
                {
                  if (this.secTKind == obj.secTKind)
                    return this.exKind == obj.exKind;
                  else
                    return false;
                }
                else
                  return false;
              }
              else
                return false;
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// A null argument or one of another type gives false before the typed Equals runs.
      /// </summary>
      public override bool Equals(object obj)
      {
        var symbolHistory = obj as SymbolHistory;
        if (symbolHistory != null)
          return this.Equals(symbolHistory);
        else
          return false;
      }
    }

    #endregion

    /// <summary>
    /// Turns a token into text. Null gives "". Tokens that implement IFormattable, such as
    /// Newtonsoft's JValue, are formatted with the invariant culture, so 1.5 stays "1.5" even under
    /// a comma-decimal culture. Any other token falls back to its ToString.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToText: FSharpFunc<JToken, string>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToText()
      {
      }
      public override string Invoke(JToken value)
      {
        var j = (object)value;
        if (j != null)
        {
          var jfv = j as System.IFormattable;
          System.IFormattable lib;
          if (jfv != null)
          {
            lib = jfv;
            return lib.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            object svs = j;
            return svs.ToString();
          }

        }
        else
          return "";
      }
    }

    /// <summary>
    /// Follows the same three cases as JTokenToText: null, IFormattable with the invariant culture,
    /// and ToString.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToStringValue: FSharpFunc<JToken, string>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToStringValue()
      {
      }
      public override string Invoke(JToken value)
      {
        var j = (object)value;
        if (j != null)
        {
          var jfv = j as System.IFormattable;
          System.IFormattable lib;
          if (jfv != null)
          {
            lib = jfv;
            return lib.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            object svs = j;
            return svs.ToString();
          }

        }
        else
          return "";
      }
    }

    /// <summary>
    /// Follows the same conversion steps as JTokenToText. This is the converter that NameParserStep
    /// uses to read "Name".
    /// </summary>
    [Serializable]
    internal sealed class JTokenToInvariantString2: FSharpFunc<JToken, string>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToInvariantString2()
      {
      }
      public override string Invoke(JToken value)
      {
        var j = (object)value;
        if (j != null)
        {
          var jfv = j as System.IFormattable;
          System.IFormattable lib;
          if (jfv != null)
          {
            lib = jfv;
            return lib.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            object svs = j;
            return svs.ToString();
          }

        }
        else
          return "";
      }
    }

    /// <summary>
    /// Reads the token as an int and casts it to SecT. The enum cast does not check that the number
    /// is a defined SecT member, so an unknown number passes through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToSecT2: FSharpFunc<JToken, BaseDef.SecT>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToSecT2()
      {
      }
      public override BaseDef.SecT Invoke(JToken x)
      {
        return (BaseDef.SecT)(int)x;
      }
    }

    /// <summary>
    /// Does the same int-to-enum cast for ExchangeCode, with the same lack of a defined-member
    /// check. ExParserStep uses it to read "Ex".
    /// </summary>
    [Serializable]
    internal sealed class JTokenToEx2: FSharpFunc<JToken, BaseDef.ExchangeCode>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal JTokenToEx2()
      {
      }
      public override BaseDef.ExchangeCode Invoke(JToken x)
      {
        return (BaseDef.ExchangeCode)(int)x;
      }
    }

    /// <summary>
    /// Final step of the parser chain. It holds the symbol, symbolCode, name and secT gathered so
    /// far and, given ex, yields a parser for the finished SymbolHistory.
    /// </summary>
    [Serializable]
    internal sealed class SymbolHistoryFromEx: FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<SymbolHistory>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbol;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbolCode;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string name;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public BaseDef.SecT secT;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SymbolHistoryFromEx(string symbol, string symbolCode, string name, BaseDef.SecT secT)
      {
        this.symbol = symbol;
        this.symbolCode = symbolCode;
        this.name = name;
        this.secT = secT;
      }
      public override JsonParseUtil.JsonParser<SymbolHistory> Invoke(BaseDef.ExchangeCode ex)
      {
        // jparser.Return wraps the new record as a parser result without reading any further JSON
        // property.
        return JsonParseUtil.jparser.Return<SymbolHistory>(new SymbolHistory(this.symbol, this.symbolCode, this.name, this.secT, ex));
      }
    }

    /// <summary>
    /// Third step: with secT now known, it reads "Ex" through JTokenToEx2 and binds the result into
    /// SymbolHistoryFromEx.
    /// </summary>
    [Serializable]
    internal sealed class ExParserStep: FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<SymbolHistory>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbol;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbolCode;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string name;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal ExParserStep(string symbol, string symbolCode, string name)
      {
        this.symbol = symbol;
        this.symbolCode = symbolCode;
        this.name = name;
      }
      public override JsonParseUtil.JsonParser<SymbolHistory> Invoke(BaseDef.SecT secT)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.ExchangeCode, SymbolHistory>(JsonParseUtil.atAs<BaseDef.ExchangeCode>("Ex", new ModelCommonUtil.JTokenToEx2()), new ModelCommonUtil.SymbolHistoryFromEx(this.symbol, this.symbolCode, this.name, secT));
      }
    }

    /// <summary>
    /// Second step: with name now known, it reads "SecT" through JTokenToSecT2 and continues with
    /// ExParserStep.
    /// </summary>
    [Serializable]
    internal sealed class SecTParserStep: FSharpFunc<string, JsonParseUtil.JsonParser<SymbolHistory>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbol;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbolCode;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SecTParserStep(string symbol, string symbolCode)
      {
        this.symbol = symbol;
        this.symbolCode = symbolCode;
      }
      public override JsonParseUtil.JsonParser<SymbolHistory> Invoke(string name)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.SecT, SymbolHistory>(JsonParseUtil.atAs<BaseDef.SecT>("SecT", new ModelCommonUtil.JTokenToSecT2()), new ModelCommonUtil.ExParserStep(this.symbol, this.symbolCode, name));
      }
    }

    /// <summary>
    /// Runs after symbolCode is known. It reads "Name" and continues with SecTParserStep. Each Bind
    /// builds a new closure carrying every value read so far, which fixes the read order as Name,
    /// SecT, Ex.
    /// </summary>
    [Serializable]
    internal sealed class NameParserStep: FSharpFunc<string, JsonParseUtil.JsonParser<SymbolHistory>>
    {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public string symbol;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal NameParserStep(string symbol)
      {
        this.symbol = symbol;
      }
      public override JsonParseUtil.JsonParser<SymbolHistory> Invoke(string symbolCode)
      {
        return JsonParseUtil.jparser.Bind<string, SymbolHistory>(JsonParseUtil.atAs<string>("Name", new ModelCommonUtil.JTokenToInvariantString2()), new ModelCommonUtil.SecTParserStep(this.symbol, symbolCode));
      }
    }

    [Serializable]
    internal sealed partial class EmptyParserStep: FSharpFunc<string, JsonParseUtil.JsonParser<SymbolHistory>>
    {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal EmptyParserStep()
      {
      }
    }
  }
}
