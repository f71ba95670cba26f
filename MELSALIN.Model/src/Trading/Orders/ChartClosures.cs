/*
 * Wraps the chart view model's behaviour in small F# function objects so it can be handed to
 * observers, commands, event wrappers, async pickers and chart-set factories. Most classes hold a
 * ChartVM in an @this field, set either by constructor or by object initializer, and their Invoke
 * forwards to one view model member or subject. The factories build the main chart set and the
 * four mini sets and wire their subscriptions. The two-argument (asUni, chSet) closures are given
 * to applyToCurChSet, which decides which sets they touch. The two pickers chain a pick dialog to
 * a setter through AsyncPrimitives.Bind, and every unit-returning Invoke returns null as the F#
 * unit value.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using MELSALIN.Common;
using MELSALIN.Model;
using CommonServices = MELSALIN.Model.CommonServices;
using SymbolInfo = MELSALIN.Model.CommonType.SymbolInfo;
using SymbolInfoPriceOHLC = MELSALIN.Model.CommonType.SymbolInfoPriceOHLC;
using Ticket = MELSALIN.Model.BaseDef.Ticket;
using SecT = MELSALIN.Model.BaseDef.SecT;
using ViewModelBase = MELSALIN.Model.Core.ViewModelBase;


namespace Trading.Orders
{
    /// <summary>
    /// Closure types for the chart screen view model. Each holds the captured ChartVM or subject in
    /// a field and forwards Invoke to one member, so the view model can pass plain F# functions to
    /// observers, commands and chart sets.
    /// </summary>
    internal static class ChartClosures
    {
        /// <summary>
        /// Disposes the lazy value only if something has already forced it. A value that was never
        /// created is left uncreated, so disposal never builds a chart set just to tear it down.
        /// </summary>
        internal static void DisposeIfCreated<T>(Lazy<T> v) where T : IDisposable
        {
            if (v.IsValueCreated)
            {
                // Value is read only after IsValueCreated is true, so this read returns the
                // instance already built and never runs the factory.
                var v_ = v.Value;
                ((IDisposable)v_).Dispose();
                return;
            }
        }
        /// <summary>
        /// The sender is fixed at construction, so every message posted through one instance
        /// carries the same view model, however many times Invoke is called.
        /// </summary>
        [Serializable()]
        internal sealed class ChartPostMessageFunc : FSharpFunc<ViewMessage, Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM sender;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ChartPostMessageFunc(ChartVM sender)
            {
                this.sender = sender;
            }
            /// <summary>
            /// Routes a view message through GlobalDef.postVMsg with this view model as the sender.
            /// Returning null is the Unit value F# expects from a unit-returning function.
            /// </summary>
            public override Unit Invoke(ViewMessage vMsg)
            {
                // The type arguments fix the sender type to ChartVM and the message type to
                // ViewMessage, matching the captured field and this closure's input.
                GlobalDef.postVMsg<ChartVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Has no fields, so one instance can serve any number of callers; each call turns a bar
        /// interval into its display text through ChartUtil3.dtToName.
        /// </summary>
        [Serializable()]
        internal sealed class DataTypeNameFunc : FSharpFunc<DataType, string>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DataTypeNameFunc()
            {
            }
            public override string Invoke(DataType dt)
            {
                return ChartUtil3.dtToName(dt);
            }
        }
        /// <summary>
        /// Stateless like DataTypeNameFunc; the request type's display text comes from
        /// ChartUtil3.reqTToName with nothing added here.
        /// </summary>
        [Serializable()]
        internal sealed class ReqTypeNameFunc : FSharpFunc<ChartUtil.ReqType, string>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReqTypeNameFunc()
            {
            }
            public override string Invoke(ChartUtil.ReqType reqType)
            {
                return ChartUtil3.reqTToName(reqType);
            }
        }
        /// <summary>
        /// Has no fields, so instances are interchangeable and the result depends on the option
        /// alone.
        /// </summary>
        [Serializable()]
        internal sealed class OptionToIndicatorStringFunc : FSharpFunc<FSharpOption<string>, string>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal OptionToIndicatorStringFunc()
            {
            }
            /// <summary>
            /// Both indicator-name closures pass an empty prefix, so the result is only what
            /// AppendIndicatorName adds for the option. A None key yields whatever that helper
            /// returns for no indicator.
            /// </summary>
            public override string Invoke(FSharpOption<string> indKeyOpt)
            {
                return ChartUtil3.AppendIndicatorName("", indKeyOpt);
            }
        }
        /// <summary>
        /// Has the same body as OptionToIndicatorStringFunc, so either class gives the same string
        /// for the same option, and a caller can use either.
        /// </summary>
        [Serializable()]
        internal sealed class OptionToIndicatorStringAltFunc : FSharpFunc<FSharpOption<string>, string>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal OptionToIndicatorStringAltFunc()
            {
            }
            public override string Invoke(FSharpOption<string> indKeyOpt)
            {
                return ChartUtil3.AppendIndicatorName("", indKeyOpt);
            }
        }
        /// <summary>
        /// Same body as LoginDelaySetterFunc: it writes the flag into the NeedLoginDelay subject.
        /// The main chart factory uses this one and the mini chart factory uses the other.
        /// </summary>
        [Serializable()]
        internal sealed class NeedLoginDelaySetterFunc : FSharpFunc<bool, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NeedLoginDelay objectArg;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal NeedLoginDelaySetterFunc(ModelCommonUtil.NeedLoginDelay objectArg)
            {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(bool value)
            {
                // The flag is written into the shared NeedLoginDelay subject rather than stored
                // here. The closure is given to the ChartSet constructor, and that set decides
                // when to call it and with which value.
                objectArg._asDelaySub.Value = value;
                return null;
            }
        }
        /// <summary>
        /// Holds the chart set itself rather than the view model, so each instance is bound to
        /// exactly one set; MainChartSetFactory makes a new one for every set it builds.
        /// </summary>
        [Serializable()]
        internal sealed class ChartSettingsRefreshFunc : FSharpFunc<bool, Unit>
        {
            public MELSALIN.Model.Chart.ChartSet chSet;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ChartSettingsRefreshFunc(MELSALIN.Model.Chart.ChartSet chSet)
            {
                this.chSet = chSet;
            }
            /// <summary>
            /// One flag drives both the read-value display and the cross cursor, so they are always
            /// on or off together. RequestRender is called after both keys are set, so one redraw
            /// shows the pair.
            /// </summary>
            public override Unit Invoke(bool b)
            {
                // The key names go straight to the chart wrapper's key-value settings, so they
                // must match the names the wrapper reads, or the flag has no visible effect.
                chSet._chartWrap.SetKV("useReadValue", b);
                chSet._chartWrap.SetKV("useCrossCursor", b);
                chSet._chartWrap.RequestRender();
                return null;
            }
        }
        [Serializable()]
        internal sealed class ClearPullRefreshingFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Ends the pull-to-refresh spinner that RefreshChartFunc turned on. It is hooked to
            /// the chart set's receive event, so any data arrival clears the spinner.
            /// </summary>
            public override Unit Invoke(Unit unitVar)
            {
                this.@this._pullRefreshingSub.Value = false;
                return null;
            }
        }
        /// <summary>
        /// Does not derive from FSharpFunc; it is called through its parameterless Invoke rather
        /// than applied as an F# function value.
        /// </summary>
        [Serializable()]
        internal sealed class MainChartSetFactory
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Builds the main (uni) chart set from the view model's current settings. The order
            /// matters: the style is set and the observers are subscribed before attachEvt hands
            /// the set back to the view model.
            /// </summary>
            internal MELSALIN.Model.Chart.ChartSet Invoke()
            {
                // Passing the view model's preloaded bars lets the new set start from data it
                // already holds; when _uniDataOpt is None the set starts with no bars.
                FSharpOption<ChDatum[]> dataOpt = this.@this._uniDataOpt;
                DataType dType = this.@this._dTypeSub.Value;
                ChartUtil.ReqType reqType = this.@this._reqTypeSub.Value;
                FSharpOption<string> mainOpt = this.@this._mainOptSub.Value;
                // The sub indicator comes from subOptVal() rather than from _subOptSub directly.
                // ApplyChartSetSettingsFunc uses the same call for the uni set, so building and
                // re-applying settings derive the sub indicator the same way.
                FSharpOption<string> subOpt = this.@this.subOptVal();
                // Controls are on when the global switch allows them or when the layout is the
                // full-screen chart layout (CLFull).
                bool enableCtrls = ChartUtil._enableUniChCtrls || this.@this.layout.IsCLFull;
                // The argument order is data, interval, request type, main indicator, sub
                // indicator, controls flag. MiniChartSetFactory uses the same order with None in
                // the data and sub slots and false for controls.
                MELSALIN.Model.Chart.ChartSetPrm prm = new MELSALIN.Model.Chart.ChartSetPrm(dataOpt, dType, reqType, mainOpt, subOpt, enableCtrls);
                // ticket is an F# reference cell, so the chart set receives the shared cell and
                // not a copy of its contents; a later change to ticket.contents is seen through
                // it.
                FSharpRef<Ticket> _ticket = this.@this.ticket;
                MELSALIN.Model.Chart.ChartSetPrm _prm = prm;
                // Each chart set gets its own setter closure, but every one of them writes into
                // the same NeedLoginDelay object held by the view model.
                ChartClosures.NeedLoginDelaySetterFunc _needLoginDelay = new ChartClosures.NeedLoginDelaySetterFunc(this.@this._needLoginDelay);
                // Both flags are true here. The mini charts pass (true, false), so the second flag
                // is what sets the main chart apart from the mini charts.
                Tuple<bool, bool> isEx = new Tuple<bool, bool>(true, true);
                MELSALIN.Model.Chart.ChartSet chSet = new MELSALIN.Model.Chart.ChartSet(_ticket, _prm, _needLoginDelay, isEx);
                // The main set takes ChartUtil.defStyle(), while each mini set takes
                // ChartUtil.miniStyle() instead.
                chSet._chartWrap.SetStyle(ChartUtil.defStyle());
                // This subscription is stored but never disposed here, so it lives as long as the
                // subject and chart set keep each other referenced.
                IDisposable readVHSubscription = (Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<bool>(this.@this._readVHSub.AsObservable(), new ChartClosures.ChartSettingsRefreshFunc(chSet)));
                IEvent<FSharpHandler<Unit>, Unit> source = chSet._recvEvt.Publish;
                // A new closure bound to the same view model; it touches only _pullRefreshingSub,
                // so it needs no reference to the chart set.
                FSharpFunc<Unit, Unit> callback = new ChartClosures.ClearPullRefreshingFunc { @this = this.@this };
                // The subscription result is dropped. The handler stays attached for the lifetime
                // of the receive event.
                Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<Microsoft.FSharp.Core.Unit>(source, callback);
                // attachEvt receives the finished set with both subscriptions above already in
                // place; the mini factory makes the same call for every mini set.
                this.@this.attachEvt(chSet);
                return chSet;
            }
        }
        [Serializable()]
        internal sealed class LoginDelaySetterFunc : FSharpFunc<bool, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ModelCommonUtil.NeedLoginDelay objectArg;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal LoginDelaySetterFunc(ModelCommonUtil.NeedLoginDelay objectArg)
            {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(bool value)
            {
                objectArg._asDelaySub.Value = value;
                return null;
            }
        }
        /// <summary>
        /// Derives from FSharpFunc so that DefaultChartSetsFactory can map it over a list of
        /// intervals; each call builds a new, independent chart set.
        /// </summary>
        [Serializable()]
        internal sealed class MiniChartSetFactory : FSharpFunc<DataType, MELSALIN.Model.Chart.ChartSet>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Builds one mini chart for the given bar interval. It has no preloaded data and no
            /// sub indicator, and its controls are off; it shares the current bid/ask/last mode and
            /// main indicator.
            /// </summary>
            public override MELSALIN.Model.Chart.ChartSet Invoke(DataType dType)
            {
                // The interval comes from the argument, not from _dTypeSub, so each mini set keeps
                // the interval it was built for. The request type and main indicator are read at
                // build time; later changes reach the mini sets through ApplyChartSetSettingsFunc
                // with asUni false.
                MELSALIN.Model.Chart.ChartSetPrm prm = new MELSALIN.Model.Chart.ChartSetPrm(null, dType, @this._reqTypeSub.Value, @this._mainOptSub.Value, null, false);
                FSharpRef<Ticket> _ticket = this.@this.ticket;
                MELSALIN.Model.Chart.ChartSetPrm _prm = prm;
                ChartClosures.LoginDelaySetterFunc _needLoginDelay = new ChartClosures.LoginDelaySetterFunc(this.@this._needLoginDelay);
                Tuple<bool, bool> isEx = new Tuple<bool, bool>(true, false);
                MELSALIN.Model.Chart.ChartSet chSet1 = new MELSALIN.Model.Chart.ChartSet(_ticket, _prm, _needLoginDelay, isEx);
                // Here attachEvt runs before the mini style is applied, which is the reverse of
                // the main factory's order.
                this.@this.attachEvt(chSet1);
                chSet1._chartWrap.SetStyle(ChartUtil.miniStyle());
                return chSet1;
            }
        }
        /// <summary>
        /// Like MainChartSetFactory, a plain class with a parameterless Invoke; it builds all the
        /// mini sets in one call.
        /// </summary>
        [Serializable()]
        internal sealed class DefaultChartSetsFactory
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Builds one mini chart per interval in a fixed order: 1-minute, 30-minute, daily and
            /// monthly bars. The array index follows this list, so anything indexing the result
            /// depends on that order.
            /// </summary>
            internal MELSALIN.Model.Chart.ChartSet[] Invoke()
            {
                // The list is built from nested Cons calls ending in Empty, mapped in order
                // through MiniChartSetFactory, then copied into an array. With the four intervals
                // listed, the result always has length 4, index 0 is the 1-minute chart and index
                // 3 is the monthly chart.
                return Microsoft.FSharp.Collections.ArrayModule.OfList<MELSALIN.Model.Chart.ChartSet>(Microsoft.FSharp.Collections.ListModule.Map<DataType, MELSALIN.Model.Chart.ChartSet>(new ChartClosures.MiniChartSetFactory { @this = this.@this }, FSharpList<DataType>.Cons(DataType.NewBarMin(1), FSharpList<DataType>.Cons(DataType.NewBarMin(30), FSharpList<DataType>.Cons(DataType.NewBarDay(1), FSharpList<DataType>.Cons(DataType.NewBarMonth(1), FSharpList<DataType>.Empty))))));
            }
        }
        /// <summary>
        /// Tests the union case alone; it neither reads nor forces the lazy set inside, so it costs
        /// nothing even when the uni chart was never built.
        /// </summary>
        [Serializable()]
        internal sealed class UniChartSetTestFunc : FSharpFunc<ChartSetVal, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UniChartSetTestFunc()
            {
            }
            public override bool Invoke(ChartSetVal chartSetVal)
            {
                return chartSetVal is ChartSetVal.UniChartSet;
            }
        }
        [Serializable()]
        internal sealed class ReadVHToggleFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Toggles the read-value and cross-cursor mode only while the single-chart view is
            /// shown and its chart set has already been created. In every other state it does
            /// nothing, so the toggle never forces the lazy chart into existence.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                // The current selection is read once, so both checks below see the same value even
                // if the subject changes during the call.
                ChartSetVal chSet = this.@this._curChSetSub.Value;
                if (chSet is ChartSetVal.UniChartSet)
                {
                    ChartSetVal.UniChartSet ux = (ChartSetVal.UniChartSet)chSet;
                    if (ux.SingleChartSet.IsValueCreated)
                    {
                        // Flipping _readVHSub notifies the ChartSettingsRefreshFunc that
                        // MainChartSetFactory subscribed to this subject, which writes the new
                        // flag into that chart set's wrapper and redraws it.
                        this.@this._readVHSub.Value = !this.@this._readVHSub.Value;
                        return null;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        [Serializable()]
        internal sealed class PickDTypeFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.pickDType();
                return null;
            }
        }
        /// <summary>
        /// Mirrors a bool stream into the interval button's Enable property, so the button follows
        /// whatever source this closure is subscribed to.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeButtonEnableFunc : FSharpFunc<bool, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(bool b)
            {
                this.@this._dTypeBtnVM.Enable = b;
                return null;
            }
        }
        /// <summary>
        /// Reaches the same setDType as SetDTypeFromPairFunc, but takes the interval directly
        /// instead of a label and interval pair.
        /// </summary>
        [Serializable()]
        internal sealed class SetDTypeFunc : FSharpFunc<DataType, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(DataType v)
            {
                this.@this.setDType(v);
                return null;
            }
        }
        /// <summary>
        /// Together with DTypeChoiceRemoveHandler and DTypeHandlerFactory it forms the add, remove
        /// and create-handler triple that an F# event wrapper over the Changed event of
        /// _dTypeChoiceSub takes.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeChoiceAddHandler : FSharpFunc<FSharpHandler<DataType>, Unit>
        {
            public CommonUtil.Subject<DataType> _dTypeChoiceSub;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeChoiceAddHandler(CommonUtil.Subject<DataType> _dTypeChoiceSub)
            {
                this._dTypeChoiceSub = _dTypeChoiceSub;
            }
            public override Unit Invoke(FSharpHandler<DataType> eventDelegate)
            {
                _dTypeChoiceSub.Changed += eventDelegate;
                return null;
            }
        }
        [Serializable()]
        internal sealed class DTypeChoiceRemoveHandler : FSharpFunc<FSharpHandler<DataType>, Unit>
        {
            public CommonUtil.Subject<DataType> _dTypeChoiceSub;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeChoiceRemoveHandler(CommonUtil.Subject<DataType> _dTypeChoiceSub)
            {
                this._dTypeChoiceSub = _dTypeChoiceSub;
            }
            public override Unit Invoke(FSharpHandler<DataType> eventDelegate)
            {
                // Counterpart of the add closure on the same subject; the delegate given here
                // should be the one that was added, or nothing is detached.
                _dTypeChoiceSub.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Does not derive from FSharpFunc; it holds the curried callback so that its two-argument
        /// Invoke can be bound as the FSharpHandler's target method.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeDelegateInvoker
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<DataType, Unit>> callback;
            public DTypeDelegateInvoker(FSharpFunc<object, FSharpFunc<DataType, Unit>> callback)
            {
                this.callback = callback;
            }
            /// <summary>
            /// Adapts the curried F# callback (sender, then value) to the two-argument delegate
            /// shape that FSharpHandler needs.
            /// </summary>
            internal void Invoke(object delegateArg0, DataType delegateArg1)
            {
                // InvokeFast applies both arguments in one call; when the callback is an optimized
                // two-argument closure this skips building the intermediate one-argument function.
                FSharpFunc<object, DataType>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Each call wraps the callback in a new invoker, so two calls with the same callback give
        /// two separate delegates.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DataType, Unit>>, FSharpHandler<DataType>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeHandlerFactory()
            {
            }
            public override FSharpHandler<DataType> Invoke(FSharpFunc<object, FSharpFunc<DataType, Unit>> callback)
            {
                return new FSharpHandler<DataType>(new ChartClosures.DTypeDelegateInvoker(callback).Invoke);
            }
        }
        [Serializable()]
        internal sealed class DTypeChoiceSetterFunc : FSharpFunc<DataType, Unit>
        {
            public CommonUtil.Subject<DataType> _dTypeChoiceSub;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeChoiceSetterFunc(CommonUtil.Subject<DataType> _dTypeChoiceSub)
            {
                this._dTypeChoiceSub = _dTypeChoiceSub;
            }
            /// <summary>
            /// Writes the subject only when the value actually differs. This skips a Changed
            /// notification on re-selecting the same interval, which keeps the update from looping
            /// back through the handlers.
            /// </summary>
            public override Unit Invoke(DataType v)
            {
                DataType _v = _dTypeChoiceSub.Value;
                // GenericEqualityComparer gives F# structural equality, so two DataType values
                // built separately, such as two BarMin(30), compare equal and no write takes
                // place.
                if (!v.Equals((object)_v, LanguagePrimitives.GenericEqualityComparer))
                {
                    _dTypeChoiceSub.Value = v;
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Same add, remove and create pattern as the DTypeChoice closures, but for whichever
        /// Subject&lt;DataType&gt; is passed in as eventTarget.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeChangedAddFunc : FSharpFunc<FSharpHandler<DataType>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<DataType> eventTarget;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeChangedAddFunc(CommonUtil.Subject<DataType> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<DataType> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Detaches from the same eventTarget that DTypeChangedAddFunc attaches to.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeChangedRemoveFunc : FSharpFunc<FSharpHandler<DataType>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<DataType> eventTarget;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeChangedRemoveFunc(CommonUtil.Subject<DataType> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<DataType> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Has the same body as DTypeDelegateInvoker; it is created by DTypeHandlerFactoryAlt,
        /// which pairs it with the DTypeChanged add and remove closures.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeDelegateInvokerAlt
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<DataType, Unit>> callback;
            public DTypeDelegateInvokerAlt(FSharpFunc<object, FSharpFunc<DataType, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, DataType delegateArg1)
            {
                FSharpFunc<object, DataType>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        [Serializable()]
        internal sealed class DTypeHandlerFactoryAlt : FSharpFunc<FSharpFunc<object, FSharpFunc<DataType, Unit>>, FSharpHandler<DataType>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeHandlerFactoryAlt()
            {
            }
            public override FSharpHandler<DataType> Invoke(FSharpFunc<object, FSharpFunc<DataType, Unit>> callback)
            {
                return new FSharpHandler<DataType>(new ChartClosures.DTypeDelegateInvokerAlt(callback).Invoke);
            }
        }
        [Serializable()]
        internal sealed class PickReqTypeFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.pickReqType();
                return null;
            }
        }
        /// <summary>
        /// Forwards to showSeleIndSetting. Whether the indicator-settings button is enabled is
        /// decided by UserLoginChangedFunc, not here.
        /// </summary>
        [Serializable()]
        internal sealed class ShowSeleIndSettingFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.showSeleIndSetting();
                return null;
            }
        }
        /// <summary>
        /// Holds the login manager rather than a user, so CurrentUser is read at each call and the
        /// result follows logins and logouts without rebuilding the predicate.
        /// </summary>
        [Serializable()]
        internal sealed class IsAccUserPredicate : FSharpFunc<object, bool>
        {
            public CommonServices.ILoginMgr logMgr;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IsAccUserPredicate(CommonServices.ILoginMgr logMgr)
            {
                this.logMgr = logMgr;
            }
            /// <summary>
            /// The command can run only while an account user is logged in. Any other user kind
            /// disables it.
            /// </summary>
            public override bool Invoke(object parameter)
            {
                return logMgr.CurrentUser is User.AccUser;
            }
        }
        [Serializable()]
        internal sealed class EnableTLineCreateFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Turns on trend-line drawing in create mode. The mode subject is written before the
            /// on-flag, so observers of the flag see the create mode already in place.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.@this._tLineModeSub.Value = MELSALIN.Model.Chart.TLineMode.TLCreate;
                this.@this._isTLineModeSub.Value = true;
                return null;
            }
        }
        [Serializable()]
        internal sealed class DisableTLineFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Turns drawing off by clearing the mode to none and then lowering the flag, the
            /// reverse of the enable step.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.@this._tLineModeSub.Value = MELSALIN.Model.Chart.TLineMode.TLNone;
                this.@this._isTLineModeSub.Value = false;
                return null;
            }
        }
        /// <summary>
        /// Each of the three setTL closures fixes one mode. Switching between create, move and
        /// delete goes through setTL rather than through a direct write to the mode subject.
        /// </summary>
        [Serializable()]
        internal sealed class SetTLCreateFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.setTL(MELSALIN.Model.Chart.TLineMode.TLCreate);
                return null;
            }
        }
        /// <summary>
        /// Fixes TLMove; otherwise identical to SetTLCreateFunc.
        /// </summary>
        [Serializable()]
        internal sealed class SetTLMoveFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.setTL(MELSALIN.Model.Chart.TLineMode.TLMove);
                return null;
            }
        }
        /// <summary>
        /// Fixes TLDelete; otherwise identical to SetTLCreateFunc.
        /// </summary>
        [Serializable()]
        internal sealed class SetTLDeleteFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.setTL(MELSALIN.Model.Chart.TLineMode.TLDelete);
                return null;
            }
        }
        /// <summary>
        /// Derives from the optimized two-argument closure, so applyToCurChSet can pass asUni and
        /// the set in one call; the mode is fixed when the closure is built.
        /// </summary>
        [Serializable()]
        internal sealed class ApplyTLineModeToChartSet : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            public MELSALIN.Model.Chart.TLineMode tLineMode;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ApplyTLineModeToChartSet(MELSALIN.Model.Chart.TLineMode tLineMode)
            {
                this.tLineMode = tLineMode;
            }
            /// <summary>
            /// Applies the same trend-line mode to every chart set it is given. The uni/multi flag
            /// is ignored.
            /// </summary>
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                // SetTLineMode is itself an F# function on the chart set; its Unit result becomes
                // this closure's result.
                return chSet.SetTLineMode.Invoke(tLineMode);
            }
        }
        [Serializable()]
        internal sealed class TLineModeChangedFunc : FSharpFunc<MELSALIN.Model.Chart.TLineMode, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Pushes the new trend-line mode to the current chart sets, then lights exactly the
            /// one button that matches the mode. For TLNone all three buttons go off.
            /// </summary>
            public override Unit Invoke(MELSALIN.Model.Chart.TLineMode v)
            {
                // The flags given to applyToCurChSet here are (true, false), the same pair
                // RefreshChartFunc uses, while ApplyStartReqFunc passes (true, true).
                this.@this.applyToCurChSet(true, false, new ChartClosures.ApplyTLineModeToChartSet(v));
                // Each button compares its own mode with v by structural equality; for example, v
                // = TLMove gives false, true, false for the create, move and delete buttons.
                this.@this._tLineBtnVM.OnSub.Value = MELSALIN.Model.Chart.TLineMode.TLCreate.Equals((object)v, LanguagePrimitives.GenericEqualityComparer);
                this.@this._tLineMoveBtnVM.OnSub.Value = MELSALIN.Model.Chart.TLineMode.TLMove.Equals((object)v, LanguagePrimitives.GenericEqualityComparer);
                this.@this._tLineDeleteBtnVM.OnSub.Value = MELSALIN.Model.Chart.TLineMode.TLDelete.Equals((object)v, LanguagePrimitives.GenericEqualityComparer);
                return null;
            }
        }
        /// <summary>
        /// Add closure for the Changed event of the trend-line mode subject, with the same shape as
        /// the DataType add closures.
        /// </summary>
        [Serializable()]
        internal sealed class TLineModeAddHandlerFunc : FSharpFunc<FSharpHandler<MELSALIN.Model.Chart.TLineMode>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<MELSALIN.Model.Chart.TLineMode> eventTarget;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TLineModeAddHandlerFunc(CommonUtil.Subject<MELSALIN.Model.Chart.TLineMode> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<MELSALIN.Model.Chart.TLineMode> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Detaches from the same trend-line mode subject that TLineModeAddHandlerFunc attaches to.
        /// </summary>
        [Serializable()]
        internal sealed class TLineModeRemoveHandlerFunc : FSharpFunc<FSharpHandler<MELSALIN.Model.Chart.TLineMode>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<MELSALIN.Model.Chart.TLineMode> eventTarget;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TLineModeRemoveHandlerFunc(CommonUtil.Subject<MELSALIN.Model.Chart.TLineMode> eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<MELSALIN.Model.Chart.TLineMode> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Adapts a curried callback taking a sender and a TLineMode to the two-argument delegate
        /// form, as DTypeDelegateInvoker does for DataType.
        /// </summary>
        [Serializable()]
        internal sealed class TLineModeDelegateInvoker
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MELSALIN.Model.Chart.TLineMode, Unit>> callback;
            public TLineModeDelegateInvoker(FSharpFunc<object, FSharpFunc<MELSALIN.Model.Chart.TLineMode, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, MELSALIN.Model.Chart.TLineMode delegateArg1)
            {
                FSharpFunc<object, MELSALIN.Model.Chart.TLineMode>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Builds a fresh invoker and handler per callback, so each call yields a distinct
        /// delegate.
        /// </summary>
        [Serializable()]
        internal sealed class TLineModeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MELSALIN.Model.Chart.TLineMode, Unit>>, FSharpHandler<MELSALIN.Model.Chart.TLineMode>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TLineModeHandlerFactory()
            {
            }
            public override FSharpHandler<MELSALIN.Model.Chart.TLineMode> Invoke(FSharpFunc<object, FSharpFunc<MELSALIN.Model.Chart.TLineMode, Unit>> callback)
            {
                return new FSharpHandler<MELSALIN.Model.Chart.TLineMode>(new ChartClosures.TLineModeDelegateInvoker(callback).Invoke);
            }
        }
        [Serializable()]
        internal sealed class UserLoginChangedFunc : FSharpFunc<User, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public CommonServices.ILoginMgr logMgr;
            /// <summary>
            /// Supplied by the creator; it runs first on every login change, before the settings
            /// button is updated.
            /// </summary>
            public FSharpFunc<Unit, Unit> _toLineModeCanE;
            /// <summary>
            /// On any login change, first runs the trend-line enable refresh. Then the indicator
            /// settings button is enabled only for account users; the user argument is not used,
            /// and the current user is read from the login manager instead.
            /// </summary>
            public override Unit Invoke(User user)
            {
                _toLineModeCanE.Invoke((Unit)null);
                this.@this._showSeleIndSetBtnVM.EnableSub.Value = logMgr.CurrentUser is User.AccUser;
                return null;
            }
        }
        /// <summary>
        /// Lets F# code pass main-thread scheduling around as a function value. It returns when
        /// GlobalDef.beginInvokeOnMainThread returns, and when f actually runs is up to that
        /// method.
        /// </summary>
        [Serializable()]
        internal sealed class BeginInvokeOnMainThreadFunc : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BeginInvokeOnMainThreadFunc()
            {
            }
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }
        [Serializable()]
        internal sealed class SetUniChartSetFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(object parameter)
            {
                // The lazy _uniChSet is wrapped as it is; building the union case does not force
                // the chart set into existence.
                this.@this.setChSet(ChartSetVal.NewUniChartSet(this.@this._uniChSet));
                return null;
            }
        }
        [Serializable()]
        internal sealed class SetMultiChartSetFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(object parameter)
            {
                // Passes the view model's _multiChSets unchanged; setChSet decides what to do with
                // the multi-chart value.
                this.@this.setChSet(ChartSetVal.NewMultiChartSet(this.@this._multiChSets));
                return null;
            }
        }
        [Serializable()]
        internal sealed class OrderRegisterCommandFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Acts only in the full-screen chart layout (CLFull); in the in-tab layout it does
            /// nothing. For an index
            /// it opens watchlist registration as a popup. An OX ticket is only logged as an error.
            /// Every other security type opens order-type selection, using the current two-way
            /// flag.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                ChartUtil.ChartLayout layout = this.@this.layout;
                // The security type is read before the layout check, so the switch uses the ticket
                // held at the moment the command runs.
                SecT securityType = this.@this.ticket.contents.securityType;
                if (layout.IsCLFull)
                {
                    switch (securityType)
                    {
                        case SecT.Index:
                        {
                            // The ticket and false go to getSymbolListRegisterVMForTicket, and the
                            // resulting view model is shown as a popup rather than as a bottom
                            // overlay.
                            ViewMessage vm = ViewMessage.NewVMShowAsPopup(navUtil.getSymbolListRegisterVMForTicket.Invoke(this.@this.ticket.contents, false));
                            return this.@this.postVMsg.Invoke(vm);
                        }
                        case SecT.OX:
                            // Returns without posting any message, so nothing opens for an OX
                            // ticket; only the log entry records the call.
                            Log.logF.Invoke(Log.LogType.LTERR, "ordRegCmd shouldn't be executed for OX");
                            return null;
                        default:
                        {
                            // toOrdTypeSeleVM gets the ticket and enable2WaySub's current value in
                            // one call, and the result is shown as an overlay together with a new
                            // BottomOverwrapVM.
                            ViewMessage vm = ViewMessage.NewVMOverwrap(FSharpFunc<Ticket, bool>.InvokeFast<ViewModelBase>(OrderUtil.toOrdTypeSeleVM, this.@this.ticket.contents, this.@this.enable2WaySub.Value), new BottomOverwrapVM());
                            return this.@this.postVMsg.Invoke(vm);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Ignores asUni and starts the request on every chart set that applyToCurChSet hands it.
        /// </summary>
        [Serializable()]
        internal sealed class StartReqFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartReqFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.startReq();
                return null;
            }
        }
        [Serializable()]
        internal sealed class ApplyStartReqFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(object parameter)
            {
                // Passes (true, true), which differs from RefreshChartFunc's (true, false) in the
                // second flag; what the flags select is decided inside applyToCurChSet.
                this.@this.applyToCurChSet(true, true, new ChartClosures.StartReqFunc());
                return null;
            }
        }
        /// <summary>
        /// Same body as StartReqFunc and StartReqAltFunc: it starts the request on each set given
        /// and ignores asUni.
        /// </summary>
        [Serializable()]
        internal sealed class StartReqFlagFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartReqFlagFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.startReq();
                return null;
            }
        }
        [Serializable()]
        internal sealed class RefreshChartFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// Raises the refresh flag before requesting, so the spinner is up before any reply can
            /// clear it through ClearPullRefreshingFunc.
            /// </summary>
            public override Unit Invoke(object parameter)
            {
                this.@this._pullRefreshingSub.Value = true;
                this.@this.applyToCurChSet(true, false, new ChartClosures.StartReqFlagFunc());
                return null;
            }
        }
        /// <summary>
        /// Forwards to showFullChart; the command parameter is not used.
        /// </summary>
        [Serializable()]
        internal sealed class ShowFullChartFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(object parameter)
            {
                this.@this.showFullChart();
                return null;
            }
        }
        [Serializable()]
        internal sealed class ClosePopupFunc : FSharpFunc<object, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(object parameter)
            {
                // Sends VMClosePopup through the view model's postVMsg, the same route the order
                // command uses for its popups.
                return this.@this.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }
        /// <summary>
        /// Runs a unit function at once on the calling thread; BeginInvokeOnMainThreadFunc instead
        /// hands the function to GlobalDef for scheduling.
        /// </summary>
        [Serializable()]
        internal sealed class UnitFuncInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UnitFuncInvoker()
            {
            }
            public override Unit Invoke(FSharpFunc<Unit, Unit> func)
            {
                return func.Invoke((Unit)null);
            }
        }
        [Serializable()]
        internal sealed class ApplySymbolInfoFunc : FSharpFunc<ChartUtil.ChartInfo, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal ApplySymbolInfoFunc(ChartVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Takes the symbol info from the new chart data, but keeps the compliance flag from
            /// the info already shown. Every other field comes from the new data. When nothing is
            /// shown yet, the new info is used as it is.
            /// </summary>
            public override Unit Invoke(ChartUtil.ChartInfo info)
            {
                SymbolInfo sInfo2;
                // SInfoOpt is an F# option, where null means None, so this branch runs when some
                // symbol info is already shown.
                if (this.@this.sInfoVM.SInfoOpt != null)
                {
                    SymbolInfo _info = info.symbolInfo;
                    // The constructor takes every field by position and the eighth argument is the
                    // one replaced, so any new SymbolInfo field must also be added to this call.
                    sInfo2 = new SymbolInfo(_info.securityKind, _info.symbolText, _info.displayName, _info.exchangeKind, _info.exchangeLabel, _info.decimals, _info.orderDecimals, this.@this.sInfoVM.SInfoOpt.Value.isCompliant, _info.shortSellFlag, _info.temporaryPostValue, _info.exdvText, _info.symbolCodeText, _info.loansMarker, _info.marginTermPair);
                }
                else
                {
                    sInfo2 = info.symbolInfo;
                }
                SymbolInfo sInfo = sInfo2;
                // exInfos always comes from the new data; the (true, false) flags are the same
                // ones UpdSInfoFunc passes to UpdSInfo.
                this.@this.sInfoVM.UpdSInfoExs(true, false, sInfo, info.exInfos);
                return null;
            }
        }
        [Serializable()]
        internal sealed class ApplyEnable2WayFunc : FSharpFunc<JToken, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal ApplyEnable2WayFunc(ChartVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Reads both the two-way flag and the OHLC price from the "Symbol" node of the same
            /// response. If parsing fails for a missing node, it fails before any state is written.
            /// </summary>
            public override Unit Invoke(JToken jObj)
            {
                // parseAt builds a parser that reads under the Symbol key; jObj itself is read
                // when parse runs on the next line.
                JsonParseUtil.JsonParser<bool> enable2WayParser = JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser);
                // The two-way flag is stored before the OHLC parse runs, so a failure in that
                // second parse leaves the new flag in place with the old price shown.
                this.@this.enable2WaySub.Value = JsonParseUtil.parse<bool>(enable2WayParser, jObj);
                JsonParseUtil.JsonParser<SymbolInfoPriceOHLC> ohlcParser = JsonParseUtil.parseAt<SymbolInfoPriceOHLC>("Symbol", ModelCommonUtil.sInfoOHLCPriceParser);
                SymbolInfoPriceOHLC ohlcPrice = JsonParseUtil.parse<SymbolInfoPriceOHLC>(ohlcParser, jObj);
                this.@this.sInfoVM.UpdOHLCPrice(ohlcPrice);
                return null;
            }
        }
        [Serializable()]
        internal sealed class ShowErrorAlertFunc : FSharpFunc<string, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal ShowErrorAlertFunc(ChartVM @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(string err)
            {
                // Starts the alert on the current thread and does not wait. The alert closes the
                // screen through postVMsg after OK is pressed.
                FSharpAsync<Unit> alert = ViewInteraction.showOKAlertThenClose(err, this.@this.postVMsg);
                // The null option means None, so the alert runs with the default cancellation
                // token and cannot be cancelled from here.
                FSharpAsync.StartImmediate(alert, (FSharpOption<System.Threading.CancellationToken>)null);
                return null;
            }
        }
        /// <summary>
        /// Carries the slot (main or sub) and the key; asUni is ignored, so every chart set it is
        /// applied to gets the same indicator.
        /// </summary>
        [Serializable()]
        internal sealed class SetIndicatorFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            public bool isMain;
            public FSharpOption<string> indKeyOpt;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SetIndicatorFunc(bool isMain, FSharpOption<string> indKeyOpt)
            {
                this.isMain = isMain;
                this.indKeyOpt = indKeyOpt;
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.setIndicator(isMain, indKeyOpt);
                return null;
            }
        }
        /// <summary>
        /// Three-argument closure handed to ChartIndSettingVM. It forwards the main flag, the key
        /// and the parameter list to setIndSetting; each list item pairs a string with an array of
        /// string and two-double pairs.
        /// </summary>
        [Serializable()]
        internal sealed class SetIndSettingFunc : OptimizedClosures.FSharpFunc<bool, FSharpOption<string>, FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(bool isMain, FSharpOption<string> indKeyOpt, FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>> indPrmsList)
            {
                this.@this.setIndSetting(isMain, indKeyOpt, indPrmsList);
                return null;
            }
        }
        [Serializable()]
        internal sealed class IndSettingVMFactory : FSharpFunc<bool, ViewModelBase>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal IndSettingVMFactory(ChartVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Opens the settings for the main or the sub indicator with its current key. The
            /// parameter list is built for the current bar interval, so the offered settings depend
            /// on the interval.
            /// </summary>
            public override ViewModelBase Invoke(bool isMain)
            {
                // true reads _mainOptSub and false reads _subOptSub directly, not through
                // subOptVal() as the chart-set paths do.
                FSharpOption<string> indKeyOpt = isMain ? this.@this._mainOptSub.Value : this.@this._subOptSub.Value;
                return new ChartIndSettingVM(isMain, indKeyOpt, ChartUtil.toSettingIndPrmsList(isMain, this.@this._dTypeSub.Value), new ChartClosures.SetIndSettingFunc { @this = this.@this });
            }
        }
        /// <summary>
        /// Rebuilds the request from the set's current fields without changing any of them; every
        /// createReqSet call in these closures passes true.
        /// </summary>
        [Serializable()]
        internal sealed class CreateReqSetFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CreateReqSetFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.createReqSet(true);
                return null;
            }
        }
        /// <summary>
        /// Writes _dType alone and does not call createReqSet; ApplyChartSetSettingsFunc shows the
        /// write-then-rebuild pattern that makes a field change reach the request.
        /// </summary>
        [Serializable()]
        internal sealed class SetDataTypeFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            public DataType dataType;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SetDataTypeFunc(DataType dataType)
            {
                this.dataType = dataType;
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet._dType = dataType;
                return null;
            }
        }
        /// <summary>
        /// Writes _reqType alone, without rebuilding the request, just as SetDataTypeFunc does for
        /// the interval.
        /// </summary>
        [Serializable()]
        internal sealed class SetReqTypeFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            public ChartUtil.ReqType reqType;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SetReqTypeFunc(ChartUtil.ReqType reqType)
            {
                this.reqType = reqType;
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet._reqType = reqType;
                return null;
            }
        }
        /// <summary>
        /// Fixes one target interval and compares each candidate with it by F# structural equality.
        /// </summary>
        [Serializable()]
        internal sealed class DTypeEqualsPredicate : FSharpFunc<DataType, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public DataType target;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypeEqualsPredicate(DataType target)
            {
                this.target = target;
            }
            public override bool Invoke(DataType y)
            {
                return target.Equals((object)y, LanguagePrimitives.GenericEqualityComparer);
            }
        }
        /// <summary>
        /// Ignores the label and tests the DataType in the pair, so two entries with different
        /// labels but the same interval both match, and FindIndex returns the first of them.
        /// </summary>
        [Serializable()]
        internal sealed class DTypePairPredicate : FSharpFunc<Tuple<string, DataType>, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<DataType, bool> func2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal DTypePairPredicate(FSharpFunc<DataType, bool> func2)
            {
                this.func2 = func2;
            }
            public override bool Invoke(Tuple<string, DataType> x)
            {
                return func2.Invoke(x.Item2);
            }
        }
        /// <summary>
        /// Wraps a PickSet in a VMSelect message and posts it through the captured function; pick
        /// receives this closure as its way to show the selection view.
        /// </summary>
        [Serializable()]
        internal sealed class PickSetToSelectMessageFunc : FSharpFunc<PickSet, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PickSetToSelectMessageFunc(FSharpFunc<ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }
            public override Unit Invoke(PickSet x)
            {
                return func2.Invoke(ViewMessage.NewVMSelect(x));
            }
        }
        /// <summary>
        /// Drops the label and applies the interval in the chosen pair through setDType.
        /// </summary>
        [Serializable()]
        internal sealed class SetDTypeFromPairFunc : FSharpFunc<Tuple<string, DataType>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Tuple<string, DataType> x)
            {
                this.@this.setDType(x.Item2);
                return null;
            }
        }
        [Serializable()]
        internal sealed class PickDTypeAsyncFunc : FSharpFunc<FSharpOption<Tuple<string, DataType>>, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            /// <summary>
            /// If the user cancels, the choice is None and nothing changes. Otherwise the chosen
            /// interval is applied.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpOption<Tuple<string, DataType>> choice)
            {
                OptionModule.Iterate<Tuple<string, DataType>>(new ChartClosures.SetDTypeFromPairFunc { @this = this.@this }, choice);
                // Zero is an async that does nothing, so the bound computation finishes right
                // after setDType returns, or right away when nothing was chosen.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Hand-built equivalent of binding the picker result with let!: Bind runs computation and
        /// passes its result to binder within the same async context.
        /// </summary>
        [Serializable()]
        internal sealed class PickDTypeAsyncBindFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<Tuple<string, DataType>>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<Tuple<string, DataType>>, FSharpAsync<Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PickDTypeAsyncBindFunc(FSharpAsync<FSharpOption<Tuple<string, DataType>>> computation, FSharpFunc<FSharpOption<Tuple<string, DataType>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpOption<Tuple<string, DataType>>>(ctxt, computation, binder);
            }
        }
        [Serializable()]
        internal sealed class PickDTypeComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public Tuple<string, DataType>[] dtPairs;
            [DebuggerNonUserCode]
            internal PickDTypeComputation(ChartVM @this, Tuple<string, DataType>[] dtPairs)
            {
                this.@this = @this; this.dtPairs = dtPairs;
            }
            /// <summary>
            /// Offers the interval picker with the current interval preselected. FindIndex throws
            /// if the current interval is not in dtPairs, so the list must contain every interval
            /// that can be set.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                string f = "足種類";
                Tuple<string, DataType>[] _pairs = dtPairs;
                // FindIndex runs when this Invoke runs, not when the async starts, so a missing
                // interval throws before any picker is posted. For example, with dtPairs listing
                // 1-minute, 5-minute and daily and the current interval 5-minute, the preselected
                // index is 1.
                FSharpAsync<FSharpOption<Tuple<string, DataType>>> pickAsync = 
                  ModelCommonUtil.pick<DataType>(f, _pairs, ArrayModule.FindIndex<Tuple<string, DataType>>(new ChartClosures.DTypePairPredicate(new ChartClosures.DTypeEqualsPredicate(this.@this._dTypeSub.Value)), dtPairs), new ChartClosures.PickSetToSelectMessageFunc(this.@this.postVMsg));
                FSharpFunc<FSharpOption<Tuple<string, DataType>>, FSharpAsync<Unit>> binder = new ChartClosures.PickDTypeAsyncFunc { @this = this.@this };
                // MakeAsync wraps the bind closure, so nothing is posted until the returned async
                // is started.
                return AsyncPrimitives.MakeAsync<Unit>(new ChartClosures.PickDTypeAsyncBindFunc(pickAsync, binder));
            }
        }
        [Serializable()]
        internal sealed class ReqTypeEqualsPredicate : FSharpFunc<ChartUtil.ReqType, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartUtil.ReqType target;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReqTypeEqualsPredicate(ChartUtil.ReqType target)
            {
                this.target = target;
            }
            public override bool Invoke(ChartUtil.ReqType y)
            {
                // Compared with ==, while DataType above goes through GenericEqualityComparer.
                return target == y;
            }
        }
        /// <summary>
        /// Tests the request type in the pair and ignores the label, as DTypePairPredicate does for
        /// intervals.
        /// </summary>
        [Serializable()]
        internal sealed class ReqTypePairPredicate : FSharpFunc<Tuple<string, ChartUtil.ReqType>, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ChartUtil.ReqType, bool> func2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReqTypePairPredicate(FSharpFunc<ChartUtil.ReqType, bool> func2)
            {
                this.func2 = func2;
            }
            public override bool Invoke(Tuple<string, ChartUtil.ReqType> x)
            {
                return func2.Invoke(x.Item2);
            }
        }
        /// <summary>
        /// Same body as PickSetToSelectMessageFunc, used by the request-type picker.
        /// </summary>
        [Serializable()]
        internal sealed class PickSetSelectMessageFunc : FSharpFunc<PickSet, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PickSetSelectMessageFunc(FSharpFunc<ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }
            public override Unit Invoke(PickSet x)
            {
                return func2.Invoke(ViewMessage.NewVMSelect(x));
            }
        }
        /// <summary>
        /// Drops the label and applies the chosen request type through setReqType.
        /// </summary>
        [Serializable()]
        internal sealed class SetReqTypeFromPairFunc : FSharpFunc<Tuple<string, ChartUtil.ReqType>, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override Unit Invoke(Tuple<string, ChartUtil.ReqType> x)
            {
                this.@this.setReqType(x.Item2);
                return null;
            }
        }
        [Serializable()]
        internal sealed class PickReqTypeAsyncFunc : FSharpFunc<FSharpOption<Tuple<string, ChartUtil.ReqType>>, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public override FSharpAsync<Unit> Invoke(FSharpOption<Tuple<string, ChartUtil.ReqType>> choice)
            {
                // A None choice skips setReqType, so cancelling leaves the request type unchanged.
                OptionModule.Iterate<Tuple<string, ChartUtil.ReqType>>(new ChartClosures.SetReqTypeFromPairFunc { @this = this.@this }, choice);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Same bind shape as PickDTypeAsyncBindFunc, for the request-type result.
        /// </summary>
        [Serializable()]
        internal sealed class ReqTypeAsyncBindFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<Tuple<string, ChartUtil.ReqType>>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<Tuple<string, ChartUtil.ReqType>>, FSharpAsync<Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReqTypeAsyncBindFunc(FSharpAsync<FSharpOption<Tuple<string, ChartUtil.ReqType>>> computation, FSharpFunc<FSharpOption<Tuple<string, ChartUtil.ReqType>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpOption<Tuple<string, ChartUtil.ReqType>>>(ctxt, computation, binder);
            }
        }
        [Serializable()]
        internal sealed class PickReqTypeComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public Tuple<string, ChartUtil.ReqType>[] pairs;
            [DebuggerNonUserCode]
            internal PickReqTypeComputation(ChartVM @this, Tuple<string, ChartUtil.ReqType>[] pairs)
            {
                this.@this = @this; this.pairs = pairs;
            }
            /// <summary>
            /// Same flow as the interval picker, but for bid/ask/last. The current mode must be in
            /// pairs, or FindIndex throws.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                string f = "Bid/Ask/現値";
                Tuple<string, ChartUtil.ReqType>[] _pairs = pairs;
                // As with the interval picker, the index is found before the async is built; with
                // pairs listed as Bid, Ask, Last and the current mode Last, the preselected index
                // is 2.
                FSharpAsync<FSharpOption<Tuple<string, ChartUtil.ReqType>>> pickAsync = 
                  ModelCommonUtil.pick<ChartUtil.ReqType>(f, _pairs, ArrayModule.FindIndex<Tuple<string, ChartUtil.ReqType>>(new ChartClosures.ReqTypePairPredicate(new ChartClosures.ReqTypeEqualsPredicate(this.@this._reqTypeSub.Value)), pairs), new ChartClosures.PickSetSelectMessageFunc(this.@this.postVMsg));
                FSharpFunc<FSharpOption<Tuple<string, ChartUtil.ReqType>>, FSharpAsync<Unit>> binder = new ChartClosures.PickReqTypeAsyncFunc { @this = this.@this };
                return AsyncPrimitives.MakeAsync<Unit>(new ChartClosures.ReqTypeAsyncBindFunc(pickAsync, binder));
            }
        }
        [Serializable()]
        internal sealed class ApplyChartSetSettingsFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal ApplyChartSetSettingsFunc(ChartVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Copies the view model's settings into a chart set and rebuilds its request. Only the
            /// uni chart takes the bar interval and the sub indicator, because each mini chart
            /// keeps its own fixed interval and has no sub indicator. Clearing the preloaded data
            /// forces a fresh fetch.
            /// </summary>
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                if (asUni)
                {
                    chSet._dType = this.@this._dTypeSub.Value;
                }
                // The request type and main indicator go to every set, uni and mini alike.
                chSet._reqType = this.@this._reqTypeSub.Value;
                // Dropping the data makes createReqSet request from the server instead of reusing
                // old bars.
                chSet._dataOpt = null;
                chSet._mainOpt = this.@this._mainOptSub.Value;
                MELSALIN.Model.Chart.ChartSet _chSet = chSet;
                FSharpOption<string> subOpt;
                // asUni is checked again here, so a mini set ends with _subOpt set to None even if
                // it held a sub indicator before.
                if (asUni)
                {
                    subOpt = this.@this.subOptVal();
                }
                else
                {
                    subOpt = null;
                }
                _chSet._subOpt = subOpt;
                // Called after every field is written, so the rebuilt request uses all of the new
                // values together.
                chSet.createReqSet(true);
                return null;
            }
        }
        /// <summary>
        /// Same body as CreateReqSetFunc; the set's fields are left as they are.
        /// </summary>
        [Serializable()]
        internal sealed class CreateReqSetAltFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CreateReqSetAltFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.createReqSet(true);
                return null;
            }
        }
        [Serializable()]
        internal sealed class RestartReqFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            [DebuggerNonUserCode]
            internal RestartReqFunc(ChartVM @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(Unit unitVar)
            {
                this.@this.restartReq();
                return null;
            }
        }
        /// <summary>
        /// Same body as StartReqFunc: it starts the request on each set given and ignores asUni.
        /// </summary>
        [Serializable()]
        internal sealed class StartReqAltFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartReqAltFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.startReq();
                return null;
            }
        }
        /// <summary>
        /// Ignores asUni and calls stopCurReqOpt on every chart set it is given.
        /// </summary>
        [Serializable()]
        internal sealed class StopCurReqFunc : OptimizedClosures.FSharpFunc<bool, MELSALIN.Model.Chart.ChartSet, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StopCurReqFunc()
            {
            }
            public override Unit Invoke(bool asUni, MELSALIN.Model.Chart.ChartSet chSet)
            {
                chSet.stopCurReqOpt();
                return null;
            }
        }
        /// <summary>
        /// Holds a SymbolInfoExVM rather than the view model. Unlike ApplySymbolInfoFunc, it passes
        /// the info through without keeping the old compliance flag.
        /// </summary>
        [Serializable()]
        internal sealed class UpdSInfoFunc : FSharpFunc<SymbolInfo, Unit>
        {
            public SymbolInfoExVM sInfoVM2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UpdSInfoFunc(SymbolInfoExVM sInfoVM2)
            {
                this.sInfoVM2 = sInfoVM2;
            }
            public override Unit Invoke(SymbolInfo symbolInfo)
            {
                sInfoVM2.UpdSInfo(true, false, symbolInfo);
                return null;
            }
        }
        /// <summary>
        /// Performs the same OHLC update that ApplyEnable2WayFunc does, without touching the
        /// two-way flag.
        /// </summary>
        [Serializable()]
        internal sealed class UpdOHLCPriceFunc : FSharpFunc<SymbolInfoPriceOHLC, Unit>
        {
            public SymbolInfoExVM sInfoVM2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UpdOHLCPriceFunc(SymbolInfoExVM sInfoVM2)
            {
                this.sInfoVM2 = sInfoVM2;
            }
            public override Unit Invoke(SymbolInfoPriceOHLC ohlcPrice)
            {
                sInfoVM2.UpdOHLCPrice(ohlcPrice);
                return null;
            }
        }
        [Serializable()]
        internal sealed class ApplyChPrmFunc : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ChartVM @this;
            public ChartVM sourceVM;
            [DebuggerNonUserCode]
            internal ApplyChPrmFunc(ChartVM @this, ChartVM sourceVM)
            {
                this.@this = @this; this.sourceVM = sourceVM;
            }
            /// <summary>
            /// Copies another chart view model's parameters into this one, including its data. The
            /// sub indicator subject is written only when this view uses one, but the uni chart set
            /// always takes the source's sub option. The request is rebuilt last, so it sees all
            /// the new fields.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                // ChPrm is read once, so all five values come from one tuple: interval, request
                // type, data, main indicator and sub indicator, in that order.
                Tuple<DataType, ChartUtil.ReqType, FSharpOption<ChDatum[]>, FSharpOption<string>, FSharpOption<string>> chPrm = sourceVM.ChPrm;
                FSharpOption<string> subOpt = chPrm.Item5;
                ChartUtil.ReqType reqType = chPrm.Item2;
                FSharpOption<string> mainOpt = chPrm.Item4;
                FSharpOption<ChDatum[]> dataOpt = chPrm.Item3;
                DataType dType = chPrm.Item1;
                // The subjects are written before the chart set, so observers of these subjects
                // run while the uni set still holds its old fields.
                this.@this._dTypeSub.Value = dType;
                this.@this._reqTypeSub.Value = reqType;
                this.@this._mainOptSub.Value = mainOpt;
                if (this.@this.useSubInd)
                    this.@this._subOptSub.Value = subOpt;
                // Forcing Value here creates the uni chart set if it does not exist yet.
                MELSALIN.Model.Chart.ChartSet _uniChSet = this.@this._uniChSet.Value;
                _uniChSet._dType = dType;
                // Unlike ApplyChartSetSettingsFunc, which clears _dataOpt, this copies the
                // source's data, so the rebuilt request can reuse bars the source already holds.
                _uniChSet._dataOpt = dataOpt;
                _uniChSet._reqType = reqType;
                _uniChSet._mainOpt = mainOpt;
                _uniChSet._subOpt = subOpt;
                _uniChSet.createReqSet(true);
                return null;
            }
        }
    }
}
