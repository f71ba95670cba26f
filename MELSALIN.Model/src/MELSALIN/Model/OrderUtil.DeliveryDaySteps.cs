/*
 * Parses a run of optional key/value entries from JSON, one key per step, as a chain of curried F#
 * closures that ends in an OResMsgsVal parser. Each step class carries every value parsed so far,
 * plus vUnit, KeyValues and a flag, and its Invoke receives the result of the previous key's
 * parser. Invoke builds a parser for its own key with asKVPOpt and a key mapper, then uses
 * jparser.Bind to hand that parser's result to a new instance of the next step. The keys are read
 * in this order: EstimateCommissionTotal_2, EstimateDeliveryValue_2, ExecutionDay, DelivDay,
 * TradingDay. After that, CurrencyRateBinder takes over with the full set of values.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace MELSALIN.Model
{
  public static partial class OrderUtil
  {
    internal sealed partial class ConversionParseState : FSharpFunc<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<OResMsgsVal>>
    {
      /// <summary>
      /// The constructor only copies its arguments into fields, in the same positional order the
      /// earlier step passes them. Because every slot has the same option type, the compiler cannot
      /// catch two swapped arguments, and the wrong value would reach CurrencyRateBinder.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ConversionParseState(string vUnit, FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> kvs, bool _arg2, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg12, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg13)
      {
        // vUnit and KeyValues are passed through unchanged to the next binder. No step reads or
        // changes them.
        this.vUnit = vUnit;
        this.KeyValues = kvs;
        // The bool is carried along untouched, in the second position of every step in this chain.
        this._arg2 = _arg2;
        // _arg3 through _arg13 are the optional key/value results gathered by the earlier steps,
        // in parse order. DelivDayStep's Invoke adds its own result as _arg13.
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
        this._arg13 = _arg13;
      }

      /// <summary>
      /// _arg14 is the result of the DelivDay parser, passed in by jparser.Bind from
      /// DelivDayStep.Invoke. It becomes the last option argument handed to CurrencyRateBinder.
      /// </summary>
      public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg14)
      {
        // This step reads the TradingDay key, using KndDateString as the mapper for asKVPOpt. Bind
        // then feeds the parsed option into CurrencyRateBinder, along with all fourteen earlier
        // values (vUnit, KeyValues, the flag and options _arg3 to _arg14). The returned value is a
        // parser, not a result, so nothing is read until the composed parser runs.
        return JsonParseUtil.jparser.Bind<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, OResMsgsVal>(OrderUtil.asKVPOpt<string>(new OrderUtil.KndDateString(), "TradingDay"), new OrderUtil.CurrencyRateBinder(vUnit, KeyValues, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13, _arg14));
      }
    }

    /// <summary>
    /// This closure sits between the ExecutionDay and DelivDay parses. It holds eleven options
    /// (_arg3 to _arg12), and its Invoke receives the ExecutionDay result as the twelfth.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DelivDayStep : FSharpFunc<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<OResMsgsVal>>
    {
      /// <summary>
      /// This is the string passed unchanged from the start of the chain to CurrencyRateBinder.
      /// </summary>
      public string vUnit;

      /// <summary>
      /// This list of optional key/value tuples is only forwarded, so each step in the chain refers
      /// to the same list object.
      /// </summary>
      public FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> KeyValues;

      /// <summary>
      /// The flag is forwarded unchanged through every step. It is hidden from the debugger like
      /// the positional option fields.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool _arg2;

      /// <summary>
      /// Option fields _arg3 onward keep earlier parse results in the order the keys were read. A
      /// missing entry is stored the same way as a present one, since FSharpOption None is null at
      /// runtime and is simply assigned.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg12;

      /// <summary>
      /// The constructor takes one more option than ExecutionDayStep's constructor, namely the
      /// value that ExecutionDayStep.Invoke has just received.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DelivDayStep(string vUnit, FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> kvs, bool _arg2, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg12)
      {
        // These are plain field copies with no checks, so a null KeyValues or option is stored as
        // is.
        this.vUnit = vUnit;
        this.KeyValues = kvs;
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
      /// _arg13 is the ExecutionDay parse result, which jparser.Bind delivers when it runs
      /// ExecutionDayStep's parser.
      /// </summary>
      public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg13)
      {
        // DelivDayStep reads DelivDay with DelivDayKeyMapper. Its continuation,
        // ConversionParseState, receives _arg3 to _arg12 plus _arg13, so the DelivDay result it
        // later gets in Invoke becomes _arg14.
        return JsonParseUtil.jparser.Bind<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, OResMsgsVal>(OrderUtil.asKVPOpt<string>(new OrderUtil.DelivDayKeyMapper(), "DelivDay"), new OrderUtil.ConversionParseState(vUnit, KeyValues, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12, _arg13));
      }
    }

    /// <summary>
    /// This closure runs after EstimateDeliveryValue_2 has been parsed. It holds options _arg3 to
    /// _arg11, and its Invoke gets that parse result as _arg12.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExecutionDayStep : FSharpFunc<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<OResMsgsVal>>
    {
      /// <summary>
      /// vUnit and KeyValues are kept only to be passed on to DelivDayStep, the next step.
      /// </summary>
      public string vUnit;

      public FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> KeyValues;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool _arg2;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11;

      /// <summary>
      /// The argument list is one shorter than DelivDayStep's. Each step to the right in the chain
      /// adds exactly one captured value.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ExecutionDayStep(string vUnit, FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> kvs, bool _arg2, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11)
      {
        // This stores the state that Invoke forwards. The instance is created inside
        // EstimateDeliveryValueStep.Invoke, once per bind.
        this.vUnit = vUnit;
        this.KeyValues = kvs;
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

      /// <summary>
      /// _arg12 is what the EstimateDeliveryValue_2 parser produced.
      /// </summary>
      public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg12)
      {
        // This step reads ExecutionDay with ExecutionDayKeyMapper, then continues with
        // DelivDayStep, which captures options _arg3 to _arg12.
        return JsonParseUtil.jparser.Bind<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, OResMsgsVal>(OrderUtil.asKVPOpt<string>(new OrderUtil.ExecutionDayKeyMapper(), "ExecutionDay"), new OrderUtil.DelivDayStep(vUnit, KeyValues, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11, _arg12));
      }
    }

    /// <summary>
    /// This closure comes right after EstimateCommissionTotal_2 is parsed. It holds nine option
    /// slots (_arg3 to _arg10) and receives that key's result as _arg11.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EstimateDeliveryValueStep : FSharpFunc<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<OResMsgsVal>>
    {
      public string vUnit;

      public FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> KeyValues;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool _arg2;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10;

      /// <summary>
      /// The constructor is called only from EstimateCommissionTotalStep.Invoke, with the
      /// commission parse result in the last slot.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EstimateDeliveryValueStep(string vUnit, FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> kvs, bool _arg2, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10)
      {
        // These fields are assigned once here and then read only by Invoke to build the next step.
        this.vUnit = vUnit;
        this.KeyValues = kvs;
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

      /// <summary>
      /// _arg11 is the EstimateCommissionTotal_2 result, supplied by Bind.
      /// </summary>
      public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg11)
      {
        // This step reads the EstimateDeliveryValue_2 key with EstimateDeliveryValueKeyMapper.
        // Bind passes that result to a new ExecutionDayStep, which then holds _arg3 to _arg11 plus
        // this step's argument as its _arg11 slot.
        return JsonParseUtil.jparser.Bind<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, OResMsgsVal>(OrderUtil.asKVPOpt<string>(new OrderUtil.EstimateDeliveryValueKeyMapper(), "EstimateDeliveryValue_2"), new OrderUtil.ExecutionDayStep(vUnit, KeyValues, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10, _arg11));
      }
    }

    /// <summary>
    /// This is the earliest step in this file. It holds seven options (_arg3 to _arg9), and its
    /// Invoke receives the tenth value. From here on, each hop adds one value: 10, 11, 12 and 13 at
    /// the intermediate steps, and 14 at CurrencyRateBinder.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EstimateCommissionTotalStep : FSharpFunc<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, JsonParseUtil.JsonParser<OResMsgsVal>>
    {
      public string vUnit;

      public FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> KeyValues;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool _arg2;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9;

      /// <summary>
      /// The parameters map one to one onto fields of the same name. Adding or removing a captured
      /// value means changing this step and every later constructor in the chain, including
      /// CurrencyRateBinder's.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EstimateCommissionTotalStep(string vUnit, FSharpList<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>> kvs, bool _arg2, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg3, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg4, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg5, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg6, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg7, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg8, FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg9)
      {
        // The fields are public so the closure can be read and built from elsewhere in OrderUtil.
        // They are still only set here.
        this.vUnit = vUnit;
        this.KeyValues = kvs;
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
      /// _arg10 is the result handed over by the parser that ran just before this step in the
      /// chain.
      /// </summary>
      public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(FSharpOption<global::System.Tuple<string, FSharpOption<string>>> _arg10)
      {
        // This step reads EstimateCommissionTotal_2 with EstimateCommissionTotalKeyMapper, then
        // passes the result to EstimateDeliveryValueStep. The keys are read in the order of this
        // nesting, so reordering the steps changes which key ends up in which position at
        // CurrencyRateBinder.
        return JsonParseUtil.jparser.Bind<FSharpOption<global::System.Tuple<string, FSharpOption<string>>>, OResMsgsVal>(OrderUtil.asKVPOpt<string>(new OrderUtil.EstimateCommissionTotalKeyMapper(), "EstimateCommissionTotal_2"), new OrderUtil.EstimateDeliveryValueStep(vUnit, KeyValues, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8, _arg9, _arg10));
      }
    }
  }
}
