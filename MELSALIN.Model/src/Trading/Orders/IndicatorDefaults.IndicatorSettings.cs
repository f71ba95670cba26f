/*
 * Holds shared chart-indicator defaults and the small function objects that the indicator-setting
 * view models use as callbacks. The static fields fall into four groups: mutable display settings,
 * spacing constants scaled from ChartUtil weights, and JSON parsers, each built by joining a
 * property reader to a second parser with jparser.Bind. The rest is indicator metadata: the
 * overlay and oscillator name lists and a table of each indicator's lines, label templates and
 * parameter keys. The nested FSharpFunc subclasses act as closures over ChartSeleIndSettingVM,
 * ChPrmVM or ChartIndSettingVM, reading and writing their fields and posting ViewMessages. Most of
 * them get their target through a public field rather than a constructor, so that field must be
 * assigned before Invoke or the call throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.ChartUtil;
using static MELSALIN.Model.JsonParseUtil;

#region ||||| 定数 |||||

namespace Trading.Orders
{
    static partial class IndicatorDefaults
    {
        /// <summary>
        /// These settings are mutable statics with no readonly, so a change made by any caller is
        /// seen by every later reader. IsSeriesHidden has no initializer and so starts as false.
        /// </summary>
        internal static bool IsSeriesHidden;
        internal static string PrimaryFontName = "Futura";
        internal static string JapaneseFontName = "Hiragino Kaku Gothic ProN";
        internal static bool IsCompactLayout = false;
        internal static double MinAdjustValue = 0;
        internal static double DefaultLineWidth = 2.0;
        internal static bool IsAutoAdjust = false;

        /// <summary>
        /// Each spacing is 100 times the matching per-unit weight from ChartUtil, computed once
        /// when the type initializes. For example, MinutesSpacing is 100M * MinuteWeight, with
        /// decimal arithmetic and no rounding to double.
        /// </summary>
        internal static readonly decimal SecondsSpacing = 100M * ChartUtil.ss;
        internal static readonly decimal MinutesSpacing = 100M * ChartUtil.MinuteWeight;
        internal static readonly decimal HoursSpacing = 100M * ChartUtil.HourWeight;
        internal static readonly decimal DaysSpacing = 100M * ChartUtil.DayWeight;
        internal static readonly decimal MonthsSpacing = 100M * ChartUtil.MonthWeight;

        /// <summary>
        /// Reads the "Columns" property as a sequence of strings through JTokenStringValues, then
        /// hands it to LegListParser through jparser.Bind to yield a ChDatum array.
        /// </summary>
        internal static readonly JsonParser<ChDatum[]> ColumnDatumParser
            = jparser.Bind(atAs<IEnumerable<string>>("Columns", new ChartUtil.JTokenStringValues()),
                           new ChartUtil.LegListParser());

        /// <summary>
        /// Unlike the other parsers, this one starts from the shared symbolInfoParser instead of a
        /// single property reader, then binds SecurityTypeParser to yield ChartInfo.
        /// </summary>
        internal static readonly JsonParser<ChartInfo> ChartInfoParser
            = jparser.Bind(ModelCommonUtil.symbolInfoParser,
                           new ChartUtil.SecurityTypeParser());

        /// <summary>
        /// Both this parser and ParamValueParser start from "PrmKey" but use different token
        /// converters and second stages. This one yields a ChPrmProp, the next a (name, value)
        /// pair.
        /// </summary>
        internal static readonly JsonParser<ChPrmProp> ParamPropParser
            = jparser.Bind(atAs<string>("PrmKey", new ChartUtil.TokenToStringFormatter()),
                           new ChartUtil.PrmPropNameParser());

        internal static readonly JsonParser<Tuple<string, double>> ParamValueParser
            = jparser.Bind(atAs<string>("PrmKey", new ChartUtil.JTokenInvariantStringConverter()),
                           new ChartUtil.NamedValueParser());

        /// <summary>
        /// Reads "DType" and binds PrmValsParser, yielding a DataType paired with its array of
        /// (parameter key, value) pairs.
        /// </summary>
        internal static readonly JsonParser<Tuple<DataType, Tuple<string, double>[]>> DataTypeParamsParser
            = jparser.Bind(atAs<string>("DType", new ChartUtil.JTokenDisplayStringConverter()),
                           new ChartUtil.PrmValsParser());

        /// <summary>
        /// IndicatorPropParser and IndicatorDataParser both key on "IndKey". The second yields the
        /// indicator key with a DataType-to-parameter-values array, the same element shape that
        /// ChartRequestParser nests.
        /// </summary>
        internal static readonly JsonParser<ChIndProp> IndicatorPropParser
            = jparser.Bind(atAs<string>("IndKey", new ChartUtil.JTokenCultureStringConverter()),
                           new ChartUtil.IndicatorNameParser());

        internal static readonly JsonParser<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>> IndicatorDataParser
            = jparser.Bind(atAs<string>("IndKey", new ChartUtil.JTokenTextConverter()),
                           new ChartUtil.DTypeToPrmValsParser());

        /// <summary>
        /// Starts from an optional "Main" string and finishes with SubKeyBinder, yielding a
        /// six-part tuple. It holds two optional strings, an array of indicator data entries shaped
        /// like IndicatorDataParser results, a DataType, a ReqType and a flag.
        /// </summary>
        internal static readonly
        JsonParser<Tuple<FSharpOption<string>,
                         FSharpOption<string>,
                         Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[],
                         DataType,
                         ReqType,
                         bool>> ChartRequestParser
            = jparser.Bind(atAs<FSharpOption<string>>("Main", new ChartUtil.OptionalStringParser(new ChartUtil.JTokenPropNameConverter())),
                           new ChartUtil.SubKeyBinder());

        /// <summary>
        /// Cons keeps the written order, so Average3 is the head. The five overlay names plus the
        /// eight oscillator names below are exactly the 13 keys of IndicatorDefinitionsByName, each
        /// appearing once.
        /// </summary>
        internal static readonly FSharpList<string>
            OverlayIndicatorNames = FSharpList<string>.Cons("Average3",
                  FSharpList<string>.Cons("KSBolinger",
                  FSharpList<string>.Cons("Ichimoku",
                  FSharpList<string>.Cons("Vwap",
                  FSharpList<string>.Cons("Envelope",
                  FSharpList<string>.Empty)))));

        /// <summary>
        /// Eight oscillator names, listed from Volume through PsyCologic; none of them is also in
        /// the overlay list.
        /// </summary>
        internal static readonly FSharpList<string>
            OscillatorIndicatorNames = FSharpList<string>.Cons("Volume",
                  FSharpList<string>.Cons("MACD",
                  FSharpList<string>.Cons("Stocast",
                  FSharpList<string>.Cons("Momentum",
                  FSharpList<string>.Cons("RSI",
                  FSharpList<string>.Cons("DMI",
                  FSharpList<string>.Cons("HisVol",
                  FSharpList<string>.Cons("PsyCologic",
                  FSharpList<string>.Empty))))))));

        /// <summary>
        /// Wraps IndPropsLoader in a Lazy, so the indicator properties load on the first access to
        /// Value and that result is reused afterwards.
        /// </summary>
        internal static readonly Lazy<ChIndProp[]>
            IndicatorPropsLazy = LazyExtensions.Create<ChIndProp[]>(new ChartUtil.IndPropsLoader());

        /// <summary>
        /// Mutable default that any caller may overwrite.
        /// </summary>
        internal static int DefaultCandleCount = 100;

        /// <summary>
        /// Maps each indicator key to its lines as (line key, label template, parameters), with
        /// each parameter given as (key, number). In every line the count of #N placeholders equals
        /// the count of parameters, in order; for example, "ADXR(#N0,#N1)" has ADXKikan and
        /// ADXRKikan. Lines with no parameters, such as OSCI, Volume's first line and VWAP, carry
        /// no placeholder. The parameter number is 1 only for the Sigma keys of KSBolinger and
        /// Envelope. Line keys repeat inside those two indicators, so the + and - bands for one
        /// Sigma share a key and differ only by label and position.
        /// </summary>
        internal static readonly
        FSharpMap<string, FSharpList<Tuple<string, string, FSharpList<Tuple<string, int>>>>>
                     IndicatorDefinitionsByName = MapModule.OfList(ListOf(
                         Ind("Ichimoku",
                             Line("TenkanLine",  "転換線(#N0)",              Prm("TenkanKikan", 0)),
                             Line("KijunLine",   "基準線(#N0)",              Prm("KijunKikan", 0)),
                             Line("PrecedLine1", "先行スパン1(#N0,#N1)",     Prm("TenkanKikan", 0), Prm("KijunKikan", 0)),
                             Line("PrecedLine2", "先行スパン2(#N0,#N1,#N2)", Prm("TenkanKikan", 0), Prm("KijunKikan", 0), Prm("SpanKikan", 0)),
                             Line("DelayLine",   "遅行線(#N0)",              Prm("SpanKikan", 0))),
                         Ind("DMI",
                             Line("+DI",  "+DI(#N0)",      Prm("DMIKikan", 0)),
                             Line("-DI",  "-DI(#N0)",      Prm("DMIKikan", 0)),
                             Line("ADX",  "ADX(#N0)",      Prm("ADXKikan", 0)),
                             Line("ADXR", "ADXR(#N0,#N1)", Prm("ADXKikan", 0), Prm("ADXRKikan", 0))),
                         Ind("RSI",
                             Line("RSI", "RSI(#N0)", Prm("Kikan", 0))),
                         Ind("HisVol",
                             Line("HisVol", "ヒストリカル・ボラティリティ(#N0)", Prm("Kikan", 0))),
                         Ind("Momentum",
                             Line("Momentum", "モメンタム(#N0)", Prm("Kikan", 0))),
                         Ind("PsyCologic",
                             Line("PsyCologic", "サイコロジカル(#N0)", Prm("Kikan", 0))),
                         Ind("Stocast",
                             Line("PercentK",  "%K(#N0)",  Prm("KKikan", 0)),
                             Line("PercentD",  "%D(#N0)",  Prm("DKikan", 0)),
                             Line("SPercentD", "S%D(#N0)", Prm("SDKikan", 0))),
                         Ind("MACD",
                             Line("MACD",   "MACD(#N0,#N1)", Prm("MacdShort", 0), Prm("MacdLong", 0)),
                             Line("Signal", "Signal(#N0)",   Prm("SignalKikan", 0)),
                             Line("OSCI",   "OSCI")),
                         Ind("Volume",
                             Line("Volume", "出来高"),
                             Line("Short",  "出来高MA1(#N0)", Prm("Short", 0)),
                             Line("Middle", "出来高MA2(#N0)", Prm("Middle", 0)),
                             Line("Long",   "出来高MA3(#N0)", Prm("Long", 0))),
                         Ind("Average3",
                             Line("Short",  "MA(#N0)", Prm("Short", 0)),
                             Line("Middle", "MA(#N0)", Prm("Middle", 0)),
                             Line("Long",   "MA(#N0)", Prm("Long", 0))),
                         Ind("KSBolinger",
                             Line("BolSigma3", "+#N0σ",   Prm("Sigma3", 1)),
                             Line("BolSigma2", "+#N0σ",   Prm("Sigma2", 1)),
                             Line("BolSigma1", "+#N0σ",   Prm("Sigma1", 1)),
                             Line("Sma",       "MA(#N0)", Prm("Kikan", 0)),
                             Line("BolSigma1", "-#N0σ",   Prm("Sigma1", 1)),
                             Line("BolSigma2", "-#N0σ",   Prm("Sigma2", 1)),
                             Line("BolSigma3", "-#N0σ",   Prm("Sigma3", 1))),
                         Ind("Envelope",
                             Line("EnvSigma3", "+#N0%",   Prm("Sigma3", 1)),
                             Line("EnvSigma2", "+#N0%",   Prm("Sigma2", 1)),
                             Line("EnvSigma1", "+#N0%",   Prm("Sigma1", 1)),
                             Line("Sma",       "MA(#N0)", Prm("Kikan", 0)),
                             Line("EnvSigma1", "-#N0%",   Prm("Sigma1", 1)),
                             Line("EnvSigma2", "-#N0%",   Prm("Sigma2", 1)),
                             Line("EnvSigma3", "-#N0%",   Prm("Sigma3", 1))),
                         Ind("Vwap",
                             Line("Vwap", "VWAP"))));

        /// <summary>
        /// Starts empty and is not readonly, so it holds content only after some caller assigns a
        /// new map.
        /// </summary>
        internal static FSharpMap<string, FSharpList<Tuple<string, string>>> IndicatorLabelMap
            = MapModule.Empty<string, FSharpList<Tuple<string, string>>>();

        /// <summary>
        /// Also starts empty and is reassignable, like IndicatorLabelMap.
        /// </summary>
        internal static FSharpMap<string, FSharpList<Tuple<FSharpList<string>, string>>> IndicatorArgumentMap
            = MapModule.Empty<string, FSharpList<Tuple<FSharpList<string>, string>>>();

        /// <summary>
        /// Mutable default that starts at zero.
        /// </summary>
        internal static int DefaultPeriodCount = 0;

        /// <summary>
        /// Turns a params array into an F# list with the same order, so the table above keeps the
        /// order it is written in.
        /// </summary>
        private static FSharpList<T> ListOf<T>(params T[] items)
        {
            return ListModule.OfArray(items);
        }

        /// <summary>
        /// Pairs an indicator key with its lines as one map entry for MapModule.OfList.
        /// </summary>
        private static Tuple<string, FSharpList<Tuple<string, string, FSharpList<Tuple<string, int>>>>>
            Ind(string indKey, params Tuple<string, string, FSharpList<Tuple<string, int>>>[] lines)
        {
            return new Tuple<string, FSharpList<Tuple<string, string, FSharpList<Tuple<string, int>>>>>(indKey, ListModule.OfArray(lines));
        }

        /// <summary>
        /// Builds one line entry; omitting prms gives an empty parameter list, as for OSCI or VWAP.
        /// </summary>
        private static Tuple<string, string, FSharpList<Tuple<string, int>>>
            Line(string lineKey, string label, params Tuple<string, int>[] prms)
        {
            return new Tuple<string, string, FSharpList<Tuple<string, int>>>(lineKey, label, ListModule.OfArray(prms));
        }

        /// <summary>
        /// Pairs a parameter key with the number that marks its kind in the table.
        /// </summary>
        private static Tuple<string, int> Prm(string prmKey, int prmKind)
        {
            return new Tuple<string, int>(prmKey, prmKind);
        }

        /*===================================================================================================*/
        internal static Tuple<string, Tuple<double, double>> ToParamTuple(ChPrmVM vm)
        {
            // Pairs the view model's current AdjustV with its PrmInfo initialValue. For example, a
            // period adjusted to 14 with an initial value of 9 gives (key, (14, 9)).
            return new Tuple<string,Tuple<double,double>>(vm.PrmKey, new Tuple<double,double>(vm.AdjustV, vm.PrmInfo.initialValue));
        }

        /// <summary>
        /// Closure that forwards each ViewMessage to GlobalDef.postVMsg with the captured setting
        /// view model as sender. Returning null is how F# unit is represented in .NET.
        /// </summary>
        internal sealed class SeleIndPostMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            public ChartSeleIndSettingVM sender;

            internal SeleIndPostMessageHandler(ChartSeleIndSettingVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<ChartSeleIndSettingVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Command callback that ignores its parameter and opens the settings by calling
        /// showSetting(true).
        /// </summary>
        internal sealed class ShowSettingTrueHandler : FSharpFunc<object, Unit>
        {
            public ChartSeleIndSettingVM @this;

            public override Unit Invoke(object parameter)
            {
                this.@this.showSetting(true);
                return null;
            }
        }

        /// <summary>
        /// Counterpart of ShowSettingTrueHandler that calls showSetting(false).
        /// </summary>
        internal sealed class ShowSettingFalseHandler : FSharpFunc<object, Unit>
        {
            public ChartSeleIndSettingVM @this;

            public override Unit Invoke(object parameter)
            {
                this.@this.showSetting(false);
                return null;
            }
        }

        /// <summary>
        /// Sends VMCloseOverwrapFromContent through the view model's own postVMsg and returns that
        /// call's result.
        /// </summary>
        internal sealed class CloseOverwrapHandler : FSharpFunc<object, Unit>
        {
            public ChartSeleIndSettingVM @this;

            public override Unit Invoke(object parameter)
            {
                return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Pushes adjust(v) into _adjustVSub only when no setting pass is active and _canVToAdjust
        /// is true. SettingValChangedHandler uses the opposite test on _settingAdjustV, so for any
        /// one flag state at most one of the two writes.
        /// </summary>
        internal sealed class AdjustVChangedHandler : FSharpFunc<double, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(double v)
            {
                if (!this.@this._settingAdjustV && this.@this._canVToAdjust)
                {
                    this.@this._adjustVSub.Value = this.@this.adjust(v);
                }
                return null;
            }
        }

        /// <summary>
        /// Copies v into _valSub only while _settingAdjustV is true; at all other times the value
        /// is dropped.
        /// </summary>
        internal sealed class SettingValChangedHandler : FSharpFunc<double, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(double v)
            {
                if (this.@this._settingAdjustV)
                {
                    this.@this._valSub.Value = v;
                }
                return null;
            }
        }

        /// <summary>
        /// double.ToString() follows the current culture, so 2.5 can become "2,5" where the comma
        /// is the decimal separator.
        /// </summary>
        internal sealed class DoubleToStringConverter : FSharpFunc<double, string>
        {
            internal DoubleToStringConverter()
            {
            }

            public override string Invoke(double v)
            {
                return v.ToString();
            }
        }

        internal sealed partial class IncreaseAdjustVAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Target view model; the constructor sets it, unlike most handlers here.
            /// </summary>
            public ChPrmVM @this;

            internal IncreaseAdjustVAction(ChPrmVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unit)
            {
                // Adds one stepValue to the current value and passes the sum through adjust before
                // storing it. For example, 9 with a step of 1 stores adjust(10).
                this.@this._adjustVSub.Value = this.@this.adjust(this.@this._adjustVSub.Value + this.@this.pInfo.stepValue);
                return null;
            }
        }

        /// <summary>
        /// Command entry point that runs a fresh IncreaseAdjustVAction inside the view model's
        /// doAsSetting on each call.
        /// </summary>
        internal sealed class IncreaseAdjustVCommand : FSharpFunc<object, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(object parameter)
            {
                return this.@this.doAsSetting<Unit>(new IncreaseAdjustVAction(this.@this));
            }
        }

        internal sealed partial class DecreaseAdjustVAction : FSharpFunc<Unit, Unit>
        {
            public ChPrmVM @this;

            internal DecreaseAdjustVAction(ChPrmVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unit)
            {
                // Mirror of the increase step: it subtracts stepValue, then applies adjust, so for
                // example 9 with a step of 1 stores adjust(8).
                this.@this._adjustVSub.Value = this.@this.adjust(this.@this._adjustVSub.Value - this.@this.pInfo.stepValue);
                return null;
            }
        }

        /// <summary>
        /// Runs a fresh DecreaseAdjustVAction through doAsSetting, just as the increase command
        /// does.
        /// </summary>
        internal sealed class DecreaseAdjustVCommand : FSharpFunc<object, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(object parameter)
            {
                return this.@this.doAsSetting<Unit>(new DecreaseAdjustVAction(this.@this));
            }
        }

        internal sealed class ResetAdjustVAction : FSharpFunc<Unit, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(Unit unit)
            {
                // Sets the flag before assigning the value, so anything reacting to the new
                // _adjustVSub already sees _canVToAdjust as true.
                this.@this._canVToAdjust = true;
                // Restores currentValue directly, without passing it through adjust.
                this.@this._adjustVSub.Value = this.@this.pInfo.currentValue;
                return null;
            }
        }

        internal sealed class SetAdjustVToDefaultAction : FSharpFunc<Unit, Unit>
        {
            public ChPrmVM @this;

            public override Unit Invoke(Unit unit)
            {
                // Sets initialValue directly without adjust and leaves _canVToAdjust as it was,
                // unlike ResetAdjustVAction.
                this.@this._adjustVSub.Value = this.@this.pInfo.initialValue;
                return null;
            }
        }

        /// <summary>
        /// Same forwarding as SeleIndPostMessageHandler, but for ChartIndSettingVM senders.
        /// </summary>
        internal sealed class ChartIndPostHandler : FSharpFunc<ViewMessage, Unit>
        {
            public ChartIndSettingVM sender;

            internal ChartIndPostHandler(ChartIndSettingVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<ChartIndSettingVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Builds one ChPrmVM from a (parameter key, ChPrmInfo) pair. The display name comes from
        /// ChartUtil.toPrmName using the captured indicator key.
        /// </summary>
        internal sealed class PrmVMFactory : FSharpFunc<Tuple<string, ChPrmInfo>, ChPrmVM>
        {
            public string indKey;

            internal PrmVMFactory(string indKey)
            {
                this.indKey = indKey;
            }

            public override ChPrmVM Invoke(Tuple<string, ChPrmInfo> prm)
            {
                string prmKey = prm.Item1;
                return new ChPrmVM(prmKey, ChartUtil.toPrmName(indKey, prmKey), prm.Item2);
            }
        }

        /// <summary>
        /// Turns (indicator key, parameter list) into (indicator key, view model array); the array
        /// keeps the list order.
        /// </summary>
        internal sealed class PrmVMGroupMapper : FSharpFunc<Tuple<string, FSharpList<Tuple<string, ChPrmInfo>>>, Tuple<string, ChPrmVM[]>>
        {
            internal PrmVMGroupMapper()
            {
            }

            public override Tuple<string, ChPrmVM[]> Invoke(Tuple<string, FSharpList<Tuple<string, ChPrmInfo>>> group)
            {
                string indKey = group.Item1;
                return new Tuple<string, ChPrmVM[]>(indKey, ArrayModule.OfList(ListModule.Map(new PrmVMFactory(indKey), group.Item2)));
            }
        }

        /// <summary>
        /// Passes the optional indicator key straight to the view model's toName.
        /// </summary>
        internal sealed class IndNameConverter : FSharpFunc<FSharpOption<string>, string>
        {
            public ChartIndSettingVM @this;

            public override string Invoke(FSharpOption<string> indOpt)
            {
                return this.@this.toName(indOpt);
            }
        }

        /// <summary>
        /// Rebuilds the parameter view models for a new selection. It first replaces _prms._items
        /// and fires _itemsChgdEvt, then calls resetPrmV, so anything that call reads from _prms is
        /// already the new set.
        /// </summary>
        internal sealed class SeleIndOptSubHandler : FSharpFunc<FSharpOption<string>, Unit>
        {
            public ChartIndSettingVM @this;

            public override Unit Invoke(FSharpOption<string> v)
            {
                FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTDEBUG, "--- seleInfOptSub");
                var prmVMs = this.@this.toPrms(v);
                var prms = this.@this._prms;
                prms._items = prmVMs;
                prms._itemsChgdEvt.Trigger(null);
                this.@this.resetPrmV();
                // An F# None arrives as null. So the parameter area shows only for Some with at
                // least one parameter: None gives false, and Some with zero parameters also gives
                // false.
                this.@this._initPrmsVisSub.Value = v != null && this.@this._prms._items.Length > 0;
                FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTDEBUG, "--- end seleInfOptSub");
                return null;
            }
        }

        /// <summary>
        /// Closure that runs the view model's pickInd and returns unit.
        /// </summary>
        internal sealed class PickIndAction : FSharpFunc<Unit, Unit>
        {
            public ChartIndSettingVM @this;

            public override Unit Invoke(Unit unit)
            {
                this.@this.pickInd();
                return null;
            }
        }

        /// <summary>
        /// Converts every view model of one indicator with ToParamTuple, keeping the indicator key
        /// and the array order.
        /// </summary>
        internal sealed class PrmInfoTupleMapper : FSharpFunc<Tuple<string, ChPrmVM[]>, Tuple<string, Tuple<string, Tuple<double, double>>[]>>
        {
            internal PrmInfoTupleMapper()
            {
            }

            public override Tuple<string, Tuple<string, Tuple<double, double>>[]> Invoke(Tuple<string, ChPrmVM[]> indPrmVMs)
            {
                string indKey = indPrmVMs.Item1;
                return new Tuple<string, Tuple<string, Tuple<double, double>>[]>(indKey, Array.ConvertAll(indPrmVMs.Item2, ToParamTuple));
            }
        }

        /// <summary>
        /// Applies the curried setF in one InvokeFast call to isMain, the current selection and the
        /// parameter tuples of every indicator in _indPrmVMsList, not only the selected one. It
        /// then posts VMClosePopup, so if setF throws, the popup message is never posted.
        /// </summary>
        internal sealed class IndSetFunctionInvoker : FSharpFunc<object, Unit>
        {
            public ChartIndSettingVM @this;
            public FSharpFunc<bool, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>>, Unit>>> setF;

            public override Unit Invoke(object parameter)
            {
                var prmsList = ListModule.Map(new PrmInfoTupleMapper(), this.@this._indPrmVMsList);
                FSharpFunc<bool, FSharpOption<string>>.InvokeFast(setF, this.@this.isMain, this.@this._seleIndOptSub.Value, prmsList);
                return this.@this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        /// <summary>
        /// string.Equals is ordinal and accepts null on either side, so a null key matches only a
        /// null entry key.
        /// </summary>
        internal sealed class IndKeyMatcher : FSharpFunc<Tuple<string, ChPrmVM[]>, bool>
        {
            public string iKey;

            internal IndKeyMatcher(string iKey)
            {
                this.iKey = iKey;
            }

            public override bool Invoke(Tuple<string, ChPrmVM[]> x)
            {
                return string.Equals(iKey, x.Item1);
            }
        }

        internal sealed partial class InitVSetter : FSharpFunc<string, Unit>
        {
            public ChartIndSettingVM @this;

            internal InitVSetter(ChartIndSettingVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// TryFind takes the first entry whose key matches. When there is no match it returns
            /// None, which is null, and nothing changes; otherwise SetInitV runs on every parameter
            /// view model of that indicator.
            /// </summary>
            public override Unit Invoke(string iKey)
            {
                var found = ListModule.TryFind(new IndKeyMatcher(iKey), this.@this._indPrmVMsList);
                if (found != null)
                {
                    Array.ForEach(found.Value.Item2, vm => vm.SetInitV());
                }
                return null;
            }
        }

        /// <summary>
        /// OptionModule.Iterate calls InitVSetter only when the current selection is Some, so with
        /// no indicator selected the command does nothing.
        /// </summary>
        internal sealed class SeleIndIterateAction : FSharpFunc<object, Unit>
        {
            public ChartIndSettingVM @this;

            public override Unit Invoke(object parameter)
            {
                OptionModule.Iterate(new InitVSetter(this.@this), this.@this._seleIndOptSub.Value);
                return null;
            }
        }

        /// <summary>
        /// Posts VMClosePopup without applying anything, unlike IndSetFunctionInvoker.
        /// </summary>
        internal sealed class ClosePopupHandler : FSharpFunc<object, Unit>
        {
            public ChartIndSettingVM @this;

            public override Unit Invoke(object parameter)
            {
                return this.@this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        /// <summary>
        /// Always wraps the array in Some. Inside PrmArrayFinder's Bind, the result is therefore
        /// None only when no entry matched.
        /// </summary>
        internal sealed class PrmArraySomeSelector : FSharpFunc<Tuple<string, ChPrmVM[]>, FSharpOption<ChPrmVM[]>>
        {
            internal PrmArraySomeSelector()
            {
            }

            public override FSharpOption<ChPrmVM[]> Invoke(Tuple<string, ChPrmVM[]> indPrmVMs)
            {
                return FSharpOption<ChPrmVM[]>.Some(indPrmVMs.Item2);
            }
        }

        /// <summary>
        /// Same ordinal, null-accepting key test as IndKeyMatcher, used by PrmArrayFinder.
        /// </summary>
        internal sealed class PrmKeyMatcher : FSharpFunc<Tuple<string, ChPrmVM[]>, bool>
        {
            public string indKey;

            internal PrmKeyMatcher(string indKey)
            {
                this.indKey = indKey;
            }

            public override bool Invoke(Tuple<string, ChPrmVM[]> x)
            {
                return string.Equals(indKey, x.Item1);
            }
        }

        /// <summary>
        /// Returns the parameter view models of the first entry keyed indKey, or None when that key
        /// is absent. For example, asking for a key not in _indPrmVMsList gives None.
        /// </summary>
        internal sealed class PrmArrayFinder : FSharpFunc<string, FSharpOption<ChPrmVM[]>>
        {
            public ChartIndSettingVM @this;

            public override FSharpOption<ChPrmVM[]> Invoke(string indKey)
            {
                return OptionModule.Bind(new PrmArraySomeSelector(),
                                         ListModule.TryFind(new PrmKeyMatcher(indKey), this.@this._indPrmVMsList));
            }
        }

        /// <summary>
        /// Yields (display name from ChartUtil.toIndName, Some key) pairs, the same shape as the
        /// indPairs list passed to the picker.
        /// </summary>
        internal sealed class IndNameOptionMapper : FSharpFunc<Tuple<string, ChPrmVM[]>, Tuple<string, FSharpOption<string>>>
        {
            internal IndNameOptionMapper()
            {
            }

            public override Tuple<string, FSharpOption<string>> Invoke(Tuple<string, ChPrmVM[]> indPrmVMs)
            {
                string indKey = indPrmVMs.Item1;
                return new Tuple<string, FSharpOption<string>>(ChartUtil.toIndName(indKey), FSharpOption<string>.Some(indKey));
            }
        }

        /// <summary>
        /// F# structural equality: None equals None, and two Some values are equal when their
        /// strings are equal.
        /// </summary>
        internal sealed class OptionEqualityPredicate : FSharpFunc<FSharpOption<string>, bool>
        {
            public FSharpOption<string> expected;

            internal OptionEqualityPredicate(FSharpOption<string> expected)
            {
                this.expected = expected;
            }

            public override bool Invoke(FSharpOption<string> y)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(expected, y);
            }
        }

        /// <summary>
        /// Lifts an option predicate to a (label, option) pair by testing only the option, so
        /// labels never affect the match.
        /// </summary>
        internal sealed class PairOptionPredicate : FSharpFunc<Tuple<string, FSharpOption<string>>, bool>
        {
            public FSharpFunc<FSharpOption<string>, bool> predicate;

            internal PairOptionPredicate(FSharpFunc<FSharpOption<string>, bool> predicate)
            {
                this.predicate = predicate;
            }

            public override bool Invoke(Tuple<string, FSharpOption<string>> x)
            {
                return predicate.Invoke(x.Item2);
            }
        }

        /// <summary>
        /// Wraps each PickSet in VMSelect and sends it through the captured post function.
        /// </summary>
        internal sealed class PickSetToSelectMessage : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> post;

            internal PickSetToSelectMessage(FSharpFunc<ViewMessage, Unit> post)
            {
                this.post = post;
            }

            public override Unit Invoke(PickSet x)
            {
                return post.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        internal sealed partial class SeleIndOptSetter : FSharpFunc<Tuple<string, FSharpOption<string>>, Unit>
        {
            /// <summary>
            /// Target view model, set through the constructor.
            /// </summary>
            public ChartIndSettingVM @this;

            internal SeleIndOptSetter(ChartIndSettingVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Stores only the option half of the picked pair; the display label is discarded.
            /// </summary>
            public override Unit Invoke(Tuple<string, FSharpOption<string>> v)
            {
                this.@this._seleIndOptSub.Value = v.Item2;
                return null;
            }
        }

        internal sealed partial class SeleIndAsyncBinder : FSharpFunc<FSharpOption<Tuple<string, FSharpOption<string>>>, FSharpAsync<Unit>>
        {
            public ChartIndSettingVM @this;

            internal SeleIndAsyncBinder(ChartIndSettingVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// When picked is None, the selection stays as it was. Zero gives an async that
            /// completes with unit and nothing more.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpOption<Tuple<string, FSharpOption<string>>> picked)
            {
                OptionModule.Iterate(new SeleIndOptSetter(this.@this), picked);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Opens the indicator picker at the current selection and stores the user's choice as the
        /// new selection.
        /// </summary>
        internal sealed class IndPickAsyncComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ChartIndSettingVM @this;
            public FSharpList<Tuple<string, FSharpOption<string>>> indPairs;

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                var selected = this.@this._seleIndOptSub.Value;
                // Looks for the pair whose option equals the current selection, so the picker
                // opens on that entry.
                var found = ListModule.TryFindIndex(new PairOptionPredicate(new OptionEqualityPredicate(selected)), indPairs);
                // If the selection is not among the pairs, including when it is None and no pair
                // holds None, the picker starts at index 0.
                int index = found != null ? found.Value : 0;
                // The title "テクニカル" means "Technical". Picker updates reach the view as VMSelect
                // messages through postVMsg.
                var picking = ModelCommonUtil.pick<FSharpOption<string>>("テクニカル", indPairs, index, new PickSetToSelectMessage(this.@this.postVMsg));
                // Chains the pick result into SeleIndAsyncBinder, which writes the chosen option
                // to _seleIndOptSub.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(picking, new SeleIndAsyncBinder(this.@this));
            }
        }
    }
}

#endregion // <<< IndicatorDefaults ||||||||||||||||||||||||||||||||||||||||||||||||||||||||||||||||||
