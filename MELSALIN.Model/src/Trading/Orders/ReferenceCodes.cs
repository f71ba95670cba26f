/*
 * Holds fixed code-to-label reference tables for order and account fields, and small F# function
 * objects that wrap, forward or filter string-keyed values. The tables are built once, in the
 * static constructor, as an F# list of pairs: a table name and that table's rows, with each row a
 * (code, label) string pair. The Table and Row helpers only package arguments into tuples, so
 * table and row order in the list match the order they are written in. The curried adapters and
 * forwarders take two arguments one at a time: they apply the outer function to the first string
 * and wrap the returned function in a one-argument adapter that then receives the second string.
 * KvLookupFunc turns an IKVOwner into a function from key to value, and DecimalScaleFilter keeps
 * only pairs whose key contains "DecimalScale".
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

#pragma warning disable 1591

namespace Trading.Orders
{
  /// <summary>
  /// Static container; every member is either built by the static constructor or is a nested
  /// function class, so no instance of it exists.
  /// </summary>
  static class ReferenceCodes
  {
    /// <summary>
    /// Each element is (table name, rows), and each row is (code, label) with both as strings, so
    /// numeric and boolean fields are matched by their text form, e.g. "10" or "True".
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, FSharpList<Tuple<string, string>>>> Tables;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int Revision;

    /// <summary>
    /// The runtime runs this once, before the first access to any static member, so Tables is
    /// filled before any reader sees it.
    /// </summary>
    static ReferenceCodes()
    {
      // Several tables list both "" and "0" as codes, so a blank or zeroed field still resolves to
      // a label, often "-" or an empty string; flag fields such as ReadStatus use "True"/"False"
      // as codes.
      Tables = ListModule.OfArray(new[]
      {
        Table("OrderState",
          Row("1", "エラー"),
          Row("2", "予約中"),
          Row("3", "注文依頼中"),
          Row("4", "訂正依頼中"),
          Row("5", "訂正後依頼中"),
          Row("6", "取消依頼中"),
          Row("7", "取消済"),
          Row("8", "失効"),
          Row("9", "一部約定"),
          Row("10", "全約定"),
          Row("11", "変更依頼中")),
        Table("Side",
          Row("", ""),
          Row("0", ""),
          Row("1", "売"),
          Row("2", "買")),
        Table("CashMargin",
          Row("", "-"),
          Row("0", "-"),
          Row("1", "現物"),
          Row("2", "新規"),
          Row("3", "返済"),
          Row("4", "品受"),
          Row("5", "品渡")),
        Table("OrdType",
          Row("1", "通常"),
          Row("2", "ザラ場"),
          Row("3", "寄り"),
          Row("4", "引け"),
          Row("5", "不成"),
          Row("6", "最良指値"),
          Row("7", "IOC"),
          Row("8", "FOK"),
          Row("9", "FAS"),
          Row("10", "LimitedMarket"),
          Row("11", "Stop"),
          Row("12", "StopLimit")),
        Table("AccountType",
          Row("", "-"),
          Row("0", "-"),
          Row("2", "一般"),
          Row("4", "特定"),
          Row("5", "NISA"),
          Row("12", "-")),
        Table("AccountType_ForStockMargin",
          Row("", ""),
          Row("0", ""),
          Row("1", ""),
          Row("2", "一般"),
          Row("3", ""),
          Row("4", "特定"),
          Row("5", "旧NISA"),
          Row("6", ""),
          Row("7", "NISA"),
          Row("8", ""),
          Row("9", ""),
          Row("10", ""),
          Row("11", ""),
          Row("12", "")),
        Table("AccountType_PositionGenbutsuSinyou",
          Row("", "-"),
          Row("0", ""),
          Row("2", "一般"),
          Row("4", "特定"),
          Row("5", "旧NISA"),
          Row("7", "NISA"),
          Row("12", "-")),
        Table("Commodity",
          Row("1", "現物"),
          Row("2", "信用"),
          Row("3", "先物"),
          Row("4", "OP")),
        Table("MarginTradeType",
          Row("", "-"),
          Row("0", "-"),
          Row("1", "制度"),
          Row("2", "一般")),
        Table("MarginTradeType_ForMargin",
          Row("", ""),
          Row("0", ""),
          Row("1", "制度"),
          Row("2", "一般")),
        Table("MarginNewSell",
          Row("True", "一般信用売建可能"),
          Row("False", "")),
        Table("AccountingMethod",
          Row("1", "前金制"),
          Row("2", "後金制")),
        Table("DelivType",
          Row("0", "なし"),
          Row("1", "預り金"),
          Row("2", "自動引落")),
        Table("DelivTypeForOrderDetail",
          Row("0", ""),
          Row("1", ""),
          Row("2", "自動引落"),
          Row("3", "お預り金")),
        Table("FundType",
          Row("1", "なし"),
          Row("2", "自己融資新規"),
          Row("3", "自己融資返済"),
          Row("4", "証拠金代用"),
          Row("5", "信用取引"),
          Row("6", "保証金代用(信用)"),
          Row("7", "保護預かり"),
          Row("8", "FX代用預り(店頭FX)"),
          Row("9", "貸借取引代用預り(大証FX)"),
          Row("10 ", "株券貸借(貸出)"),
          Row("11 ", "選択権付債券売買取引代用預り(新店頭FX)"),
          Row("12 ", "TOB"),
          Row("99 ", "その他")),
        Table("ReadStatus",
          Row("True", "既読"),
          Row("False", "未読")),
        Table("ImportantFlg",
          Row("True", "重要"),
          Row("False", "")),
        Table("SpecialBenfitMonth",
          Row("", ""),
          Row("1", "1月"),
          Row("2", "2月"),
          Row("3", "3月"),
          Row("4", "4月"),
          Row("5", "5月"),
          Row("6", "6月"),
          Row("7", "7月"),
          Row("8", "8月"),
          Row("9", "9月"),
          Row("10", "10月"),
          Row("11", "11月"),
          Row("12", "12月"),
          Row("13", "随時"),
          Row("14", "その他")),
        Table("Exchange",
          Row("T", "東証"),
          Row("O", "大阪"),
          Row("M", "名証"),
          Row("F", "福証"),
          Row("S", "札証"),
          Row("OD", "大阪(日中)"),
          Row("OE", "大阪(夜間)")),
        Table("JsecCode",
          Row("", ""),
          Row("0050", "水産・農林業"),
          Row("1050", "鉱業"),
          Row("2050", "建設業"),
          Row("3050", "食料品"),
          Row("3100", "繊維製品"),
          Row("3150", "パルプ・紙"),
          Row("3200", "化学"),
          Row("3250", "医薬品"),
          Row("3300", "石油・石炭製品"),
          Row("3350", "ゴム製品"),
          Row("3400", "ガラス・土石製品"),
          Row("3450", "鉄鋼"),
          Row("3500", "非鉄金属"),
          Row("3550", "金属製品"),
          Row("3600", "機械"),
          Row("3650", "電気機器"),
          Row("3700", "輸送用機器"),
          Row("3750", "精密機器"),
          Row("3800", "その他製品"),
          Row("4050", "電気・ガス業"),
          Row("5050", "陸運業"),
          Row("5100", "海運業"),
          Row("5150", "空運業"),
          Row("5200", "倉庫・運輸関連業"),
          Row("5250", "情報・通信業"),
          Row("6050", "卸売業"),
          Row("6100", "小売業"),
          Row("7050", "銀行業"),
          Row("7100", "証券、商品先物取引業"),
          Row("7150", "保険業"),
          Row("7200", "その他金融業"),
          Row("8050", "不動産業"),
          Row("9050", "サービス業"),
          Row("9999", "その他"))
      });
    }

    /// <summary>
    /// Builds one named table; params lets each Row call be passed inline, e.g. Table("Side",
    /// Row("1", ...), Row("2", ...)) gives ("Side", [("1", ...); ("2", ...)]).
    /// </summary>
    private static Tuple<string, FSharpList<Tuple<string, string>>> Table(string name, params Tuple<string, string>[] rows)
    {
      // Converting the array to an F# list keeps the rows in the order they were passed.
      return new Tuple<string, FSharpList<Tuple<string, string>>>(name, ListModule.OfArray(rows));
    }

    /// <summary>
    /// Pairs a code with its display label; neither string is trimmed or checked here, so codes are
    /// stored exactly as written.
    /// </summary>
    private static Tuple<string, string> Row(string code, string label)
    {
      return new Tuple<string, string>(code, label);
    }

    /// <summary>
    /// Wraps a string-to-object F# function; calling Invoke just passes the argument to Inner and
    /// returns its result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ObjectFuncAdapter : FSharpFunc<string, object>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, object> Inner;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ObjectFuncAdapter(FSharpFunc<string, object> inner)
        : base()
      {
        this.Inner = inner;
      }

      public override object Invoke(string arg20)
      {
        return this.Inner.Invoke(arg20);
      }
    }

    /// <summary>
    /// Applies a two-argument curried function one step at a time: the outer function gets the
    /// first string, and its result is wrapped in an ObjectFuncAdapter that takes the second.
    /// </summary>
    [Serializable]
    internal sealed class CurriedObjectFuncAdapter : FSharpFunc<string, FSharpFunc<string, object>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, object>> Outer;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CurriedObjectFuncAdapter(FSharpFunc<string, FSharpFunc<string, object>> outer)
        : base()
      {
        this.Outer = outer;
      }

      public override FSharpFunc<string, object> Invoke(string arg10)
      {
        // Invoking Outer here can run work inside the wrapped function for the first argument
        // before the second is supplied.
        FSharpFunc<string, object> argFunction = this.Outer.Invoke(arg10);
        return new ReferenceCodes.ObjectFuncAdapter(argFunction);
      }
    }

    /// <summary>
    /// Two-argument filter over key/value pairs, usable as a choose-style function: it yields
    /// Some(value) for keys naming a decimal scale and None otherwise.
    /// </summary>
    [Serializable]
    internal sealed class DecimalScaleFilter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string, string, FSharpOption<string>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal DecimalScaleFilter()
        : base()
      {
      }

      public override FSharpOption<string> Invoke(string k, string v)
      {
        // IndexOf(string) does a case-sensitive, culture-aware substring search, so
        // "PriceDecimalScale" with value "2" returns Some("2"), while "Price" or "decimalscale" is
        // dropped.
        if (k.IndexOf("DecimalScale") != -1)
          return FSharpOption<string>.Some(v);
        // F# represents None as null for option types, so this null is read as None by F# callers.
        return null;
      }
    }

    /// <summary>
    /// Same shape as ObjectFuncAdapter but for string results; Invoke forwards the argument to
    /// Inner.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncAdapter : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringFuncAdapter(FSharpFunc<string, string> inner)
        : base()
      {
        this.Inner = inner;
      }

      public override string Invoke(string arg20)
      {
        return this.Inner.Invoke(arg20);
      }
    }

    /// <summary>
    /// String-result counterpart of CurriedObjectFuncAdapter: the first argument goes to Outer and
    /// the returned function is wrapped in a StringFuncAdapter.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFuncAdapter : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Outer;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CurriedStringFuncAdapter(FSharpFunc<string, FSharpFunc<string, string>> outer)
        : base()
      {
        this.Outer = outer;
      }

      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> argFunction = this.Outer.Invoke(arg10);
        return new ReferenceCodes.StringFuncAdapter(argFunction);
      }
    }

    /// <summary>
    /// Behaves the same as StringFuncAdapter; it is kept as its own type so
    /// CurriedStringFuncForwarder can produce it.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncForwarder : FSharpFunc<string, string>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StringFuncForwarder(FSharpFunc<string, string> inner)
        : base()
      {
        this.Inner = inner;
      }

      public override string Invoke(string arg20)
      {
        return this.Inner.Invoke(arg20);
      }
    }

    /// <summary>
    /// Same two-step call pattern as CurriedStringFuncAdapter, but the inner function is wrapped in
    /// a StringFuncForwarder.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFuncForwarder : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Outer;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CurriedStringFuncForwarder(FSharpFunc<string, FSharpFunc<string, string>> outer)
        : base()
      {
        this.Outer = outer;
      }

      public override FSharpFunc<string, string> Invoke(string arg10)
      {
        FSharpFunc<string, string> argFunction = this.Outer.Invoke(arg10);
        return new ReferenceCodes.StringFuncForwarder(argFunction);
      }
    }

    /// <summary>
    /// Turns an IKVOwner into a key-to-value function; the owner is held by reference, not copied.
    /// </summary>
    [Serializable]
    internal sealed class KvLookupFunc : FSharpFunc<string, object>
    {
      public MELSALIN.Model.IKVOwner kvOwner;

      [System.Diagnostics.DebuggerNonUserCode]
      internal KvLookupFunc(MELSALIN.Model.IKVOwner kvOwner)
        : base()
      {
        this.kvOwner = kvOwner;
      }

      /// <summary>
      /// KeyValues is read on every call rather than captured at construction, so each lookup sees
      /// whatever that property returns at the time of the call.
      /// </summary>
      public override object Invoke(string x)
      {
        return this.kvOwner.KeyValues[x];
      }
    }
  }
}
