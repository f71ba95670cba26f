/*
 * Parses an account master record from JSON as a chain of continuation objects, each reading one
 * named field and then handing control to the next. Each step's Invoke receives the value parsed
 * by the step before it and keeps it beside the values it already holds. It then combines a parser
 * for its own field with a fallback value through the <|> operator, and passes that parser and a
 * new next step to jparser.Bind. The chain runs from KaisetsuTokuteiStep at the bottom of the file
 * up to AccountFieldStep at the top, so declaration order is the reverse of execution order. The
 * number of carried values grows by one at each hop, from three to thirteen, and all of them
 * finally go to MailAddressBinder. Argument position is the only link between a value and its
 * field, so adding or reordering a field means changing every later constructor and every later
 * call that builds a step.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using static MELSALIN.Model.JsonParseUtil;

namespace MELSALIN.Model
{
  public static partial class Services
  {
    /// <summary>
    /// Last step before MailAddressBinder: it holds twelve earlier results and receives the parsed
    /// AccountProductTypes array as its Invoke argument, making thirteen values in all.
    /// </summary>
    [Serializable]
    internal sealed class AccountFieldStep : FSharpFunc<AccPrdTypes[], JsonParser<AccMaster>>
    {
      /// <summary>
      /// These fields are public but hidden from the debugger's variable view by
      /// DebuggerBrowsableState.Never. Their order mirrors the constructor: _arg5 through _arg11
      /// hold KaisetsuTokutei, KaisetsuNISA, KaisetsuJrNISA, IsJrNISAAccount, CorporationFlg,
      /// TradeCourseType and TradeCourseTypeText, and _arg12 holds DividendReceiveTypeText.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg8;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg9;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg10;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg11;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg12;

      /// <summary>
      /// Only copies its arguments into fields and checks none of them, so a null string given here
      /// is passed on as it is to MailAddressBinder.
      /// </summary>
      [DebuggerNonUserCode]
      internal AccountFieldStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9, string _arg10, string _arg11, string _arg12)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
        this._arg8 = _arg8;
        this._arg9 = _arg9;
        this._arg10 = _arg10;
        this._arg11 = _arg11;
        this._arg12 = _arg12;
      }

      /// <summary>
      /// _arg13 is whatever the AccountProductTypes parser produced, which is the empty array built
      /// in AccountProductTypesStep when the fallback is taken.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(AccPrdTypes[] _arg13)
      {
        // The Account value is read with atAs and an AccountValueReader, not with the parseAt
        // helper used for the array field.
        JsonParser<string> p = atAs<string>("Account", new AccountValueReader());
        // The empty string is the fallback paired with the Account parser. Bind then hands the
        // resulting string to MailAddressBinder, which also receives all thirteen carried values
        // and supplies the parser that yields the final AccMaster.
        return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), p, ""), new MailAddressBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13));
      }
    }

    /// <summary>
    /// Receives DividendReceiveTypeText as its Invoke argument and parses the AccountProductTypes
    /// array while carrying eleven earlier values.
    /// </summary>
    [Serializable]
    internal sealed class AccountProductTypesStep : FSharpFunc<string, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg8;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg9;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg10;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg11;

      [DebuggerNonUserCode]
      internal AccountProductTypesStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9, string _arg10, string _arg11)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
        this._arg8 = _arg8;
        this._arg9 = _arg9;
        this._arg10 = _arg10;
        this._arg11 = _arg11;
      }

      public override JsonParser<AccMaster> Invoke(string _arg12)
      {
        // parseAt finds the array under "AccountProductTypes", and arrayAs applies
        // accPrdTypeParser to each element, so one element type governs the whole list.
        JsonParser<AccPrdTypes[]> p = parseAt<AccPrdTypes[]>("AccountProductTypes", arrayAs<AccPrdTypes>(accPrdTypeParser));
        // A new zero-length array is made on every Invoke to serve as the fallback, so
        // AccountFieldStep receives an array with no elements rather than null in that case.
        AccPrdTypes[] accPrdTypesArray = new AccPrdTypes[0];
        // The incoming DividendReceiveTypeText value becomes the twelfth constructor argument of
        // AccountFieldStep, after the eleven values already held here.
        return jparser.Bind(FSharpFunc<JsonParser<AccPrdTypes[]>, AccPrdTypes[]>.InvokeFast(op_LessBarGreater<AccPrdTypes[]>(), p, accPrdTypesArray), new AccountFieldStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12));
      }
    }

    /// <summary>
    /// Receives TradeCourseTypeText as its Invoke argument and reads "DividendReceiveTypeText"
    /// through a DividendReceiveTypeTextReader, carrying ten earlier values.
    /// </summary>
    [Serializable]
    internal sealed class DividendReceiveTypeStep : FSharpFunc<string, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg8;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg9;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg10;

      [DebuggerNonUserCode]
      internal DividendReceiveTypeStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9, string _arg10)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
        this._arg8 = _arg8;
        this._arg9 = _arg9;
        this._arg10 = _arg10;
      }

      public override JsonParser<AccMaster> Invoke(string _arg11)
      {
        // InvokeFast applies the two-argument <|> function to the parser and the empty-string
        // fallback in one call rather than in two curried applications. The combined parser's
        // string is what AccountProductTypesStep later stores as _arg12.
        return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), atAs<string>("DividendReceiveTypeText", new DividendReceiveTypeTextReader()), ""), new AccountProductTypesStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11));
      }
    }

    /// <summary>
    /// Receives the TradeCourseType string as its Invoke argument and reads "TradeCourseTypeText"
    /// next, carrying nine earlier values.
    /// </summary>
    [Serializable]
    internal sealed class TradeCourseTypeTextStep : FSharpFunc<string, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg8;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg9;

      [DebuggerNonUserCode]
      internal TradeCourseTypeTextStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8, bool _arg9)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
        this._arg8 = _arg8;
        this._arg9 = _arg9;
      }

      /// <summary>
      /// _arg10 here is the TradeCourseType result and becomes the tenth value held by
      /// DividendReceiveTypeStep.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(string _arg10)
      {
        // The text field is read through InvariantTextConverter4, a different converter from the
        // InvariantTextConverter3 used for TradeCourseType, and defaults to an empty string.
        return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), atAs<string>("TradeCourseTypeText", new InvariantTextConverter4()), ""), new DividendReceiveTypeStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10));
      }
    }

    /// <summary>
    /// The chain moves from bool fields to string fields here: this step receives the
    /// CorporationFlg bool and parses the string field "TradeCourseType".
    /// </summary>
    [Serializable]
    internal sealed class TradeCourseTypeStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg8;

      [DebuggerNonUserCode]
      internal TradeCourseTypeStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7, bool _arg8)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
        this._arg8 = _arg8;
      }

      /// <summary>
      /// _arg9 is the CorporationFlg result, stored as the ninth value of TradeCourseTypeTextStep.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg9)
      {
        // TradeCourseType uses InvariantTextConverter3 and falls back to an empty string, so later
        // steps receive a string in both cases.
        return jparser.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), atAs<string>("TradeCourseType", new InvariantTextConverter3()), ""), new TradeCourseTypeTextStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9));
      }
    }

    /// <summary>
    /// Receives the IsJrNISAAccount bool and reads the "CorporationFlg" key, carrying seven earlier
    /// values.
    /// </summary>
    [Serializable]
    internal sealed class CorporationFlagStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg7;

      [DebuggerNonUserCode]
      internal CorporationFlagStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6, bool _arg7)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
        this._arg7 = _arg7;
      }

      /// <summary>
      /// _arg8 is the IsJrNISAAccount result and stays in position eight through to
      /// AccountFieldStep.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg8)
      {
        // The key is spelled "CorporationFlg" and must match the JSON property name exactly. The
        // value is read by BoolTokenConverter11, with false as its fallback.
        return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(op_LessBarGreater<bool>(), atAs<bool>("CorporationFlg", new BoolTokenConverter11()), false), new TradeCourseTypeStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8));
      }
    }

    /// <summary>
    /// Receives the KaisetsuJrNISA bool and reads "IsJrNISAAccount", carrying six earlier values.
    /// </summary>
    [Serializable]
    internal sealed class JrNisaAccountStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg6;

      [DebuggerNonUserCode]
      internal JrNisaAccountStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5, bool _arg6)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
        this._arg6 = _arg6;
      }

      /// <summary>
      /// _arg7 holds the KaisetsuJrNISA result, placed seventh among the values passed to
      /// CorporationFlagStep.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg7)
      {
        // IsJrNISAAccount goes through BoolTokenConverter10, with false as its fallback.
        return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(op_LessBarGreater<bool>(), atAs<bool>("IsJrNISAAccount", new BoolTokenConverter10()), false), new CorporationFlagStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7));
      }
    }

    /// <summary>
    /// Receives the KaisetsuNISA bool and reads "KaisetsuJrNISA", carrying five earlier values.
    /// </summary>
    [Serializable]
    internal sealed class KaisetsuJrNisaStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg5;

      [DebuggerNonUserCode]
      internal KaisetsuJrNisaStep(string _arg1, string _arg2, bool _arg3, bool _arg4, bool _arg5)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
        this._arg5 = _arg5;
      }

      /// <summary>
      /// _arg6 is the KaisetsuNISA result. The new parser reads KaisetsuJrNISA with
      /// BoolTokenConverter9 and false as its fallback.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg6)
      {
        return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(op_LessBarGreater<bool>(), atAs<bool>("KaisetsuJrNISA", new BoolTokenConverter9()), false), new JrNisaAccountStep(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6));
      }
    }

    /// <summary>
    /// Receives the KaisetsuTokutei bool and reads "KaisetsuNISA", carrying four earlier values.
    /// </summary>
    [Serializable]
    internal sealed class KaisetsuNisaStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg4;

      [DebuggerNonUserCode]
      internal KaisetsuNisaStep(string _arg1, string _arg2, bool _arg3, bool _arg4)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
        this._arg4 = _arg4;
      }

      /// <summary>
      /// _arg5 is the KaisetsuTokutei result. KaisetsuNISA is read with BoolTokenConverter8 and
      /// falls back to false.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg5)
      {
        return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(op_LessBarGreater<bool>(), atAs<bool>("KaisetsuNISA", new BoolTokenConverter8()), false), new KaisetsuJrNisaStep(_arg1, _arg2, _arg3, _arg4, _arg5));
      }
    }

    /// <summary>
    /// Entry point of the chain in this file. It is built with two strings and one bool, and its
    /// Invoke receives a fourth value, a bool, before it parses "KaisetsuTokutei".
    /// </summary>
    [Serializable]
    internal sealed class KaisetsuTokuteiStep : FSharpFunc<bool, JsonParser<AccMaster>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public bool _arg3;

      [DebuggerNonUserCode]
      internal KaisetsuTokuteiStep(string _arg1, string _arg2, bool _arg3)
      {
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
      }

      /// <summary>
      /// _arg4 keeps position four in every later step, right after the three values given to the
      /// constructor.
      /// </summary>
      public override JsonParser<AccMaster> Invoke(bool _arg4)
      {
        // Tracing one hop: if this parser yields true, KaisetsuNisaStep.Invoke receives true and
        // passes it as the fifth constructor argument to KaisetsuJrNisaStep. From there the value
        // stays as _arg5 in every later step until it reaches MailAddressBinder.
        return jparser.Bind(FSharpFunc<JsonParser<bool>, bool>.InvokeFast(op_LessBarGreater<bool>(), atAs<bool>("KaisetsuTokutei", new BoolTokenConverter7()), false), new KaisetsuNisaStep(_arg1, _arg2, _arg3, _arg4));
      }
    }
  }
}
