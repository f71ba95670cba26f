/*
 * Builds a Util.ReadVHandler whose callbacks read live state from a ChartWrap and keeps it tied to
 * the chart's current view. toReadVHandler creates the handler and subscribes it to the view's
 * ProcessedEvt when that view is a TSView. It also hooks the wrap's _viewChanged event so the
 * subscription is repeated for each new view. The initial call and the view-change closure share
 * one ref cell holding the live subscription, and each resubscription disposes the one stored
 * there first. The nested FSharpFunc classes are closures that capture the ChartWrap and read
 * through it on every call instead of keeping a snapshot.
 */
using System;

using System.Runtime.InteropServices;

using MisaNo.UI.Primitive;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using _unit = Microsoft.FSharp.Core.Unit;

namespace Trading.Chart.Proto
{
    public static class ChartWrapUtil
    {
        /// <summary>
        /// Does nothing unless the chart's current view is a TSView, since only that type exposes
        /// ProcessedEvt here. Otherwise it swaps the subscription stored in disposeOpt for a fresh
        /// one on this view. unitVar0 is unused and callers pass null.
        /// </summary>
        private static void SubscribeProcessed(ChartWrap chartWrap, Util.ReadVHandler rVH, FSharpRef<FSharpOption<IDisposable>> disposeOpt, _unit unitVar0)
        {
            BaseTypes.IView i1;
            i1 = chartWrap._chart.View;

            var tsv = i1 as TSView;
            if (tsv != null)
            {
                // Iterate runs DisposerFunc only when contents is Some, so the first call, when
                // the cell still holds None, disposes nothing.
                OptionModule.Iterate<IDisposable>(new DisposerFunc(), disposeOpt.contents);
                var d = CommonExtensions.SubscribeToObservable<Tuple<int, Processor.ProcessType>>((IObservable<Tuple<int, Processor.ProcessType>>)tsv.ProcessedEvt, (FSharpFunc<Tuple<int, Processor.ProcessType>, _unit>)new ProcessedHandler(rVH, tsv));
                // Storing the new subscription here lets the next view change dispose it before
                // subscribing again.
                disposeOpt.contents = FSharpOption<IDisposable>.Some(d);
            }
        }

        /// <summary>
        /// sendInfoF is handed to ReadVHandler unchanged. The returned handler is wired to the
        /// current view immediately and again after every _viewChanged trigger.
        /// </summary>
        public static Util.ReadVHandler toReadVHandler(
             ChartWrap chartWrap
            , FSharpOption<FSharpFunc<FSharpList<Tuple<string, double, string, double, double, Color>>, _unit>> sendInfoF
            )
        {

            var rVH = new Util.ReadVHandler(new ViewGetter(chartWrap), new KvMapGetter(chartWrap), new ColorLookup(chartWrap), new SizeGetter(chartWrap), new LayoutGetter(chartWrap), new FromToGetter(chartWrap), sendInfoF);

            // This ref cell is shared by the initial call below and by SubscribeFunc, so both
            // replace the same stored subscription.
            var disposeOpt = new FSharpRef<FSharpOption<IDisposable>>(FSharpOption<IDisposable>.None);

            // Subscribes once now, because the view-change hook below reacts only to later
            // changes.
            SubscribeProcessed(chartWrap, rVH, disposeOpt, null);


            FSharpFunc<_unit, _unit> e;
            e = new SubscribeFunc(chartWrap, rVH, disposeOpt);

            // CreateEvent turns the add and remove closures over _viewChanged into an IObservable
            // of unit. AddToObservable attaches e, so each trigger runs SubscribeProcessed again.
            CommonExtensions.AddToObservable<_unit>((IObservable<_unit>)RuntimeHelpers.CreateEvent<FSharpHandler<_unit>, _unit>(new AddViewChangedHandler(chartWrap), new RemoveViewChangedHandler(chartWrap), new CallbackHandlerFactory()), e);
            return rVH;
        }
        /// <summary>
        /// Reads _chart.View on each call rather than caching it, so after a view change the
        /// handler sees the new view.
        /// </summary>
        sealed class ViewGetter : FSharpFunc<_unit, BaseTypes.IView>
        {
            public ChartWrap chartWrap;


            public override BaseTypes.IView Invoke(_unit unitVar0)
            {
                return chartWrap._chart.View;
            }

            internal ViewGetter(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        sealed class ColorLookup : FSharpFunc<string, Color>
        {
            public ChartWrap chartWrap;


            public override Color Invoke(string s)
            {
                // ColorF is curried: applying the name gives a function of unit, and applying unit
                // to that yields the Color.
                return chartWrap.ColorF.Invoke(s).Invoke((_unit)null);
            }

            internal ColorLookup(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        /// <summary>
        /// Calls setValByCurrent only when all three checks pass. MainData must be non-null, the
        /// process type must be ProcData with payload Tag 0, and the event id must equal MainData's
        /// Id. For example, event (7, ProcData tag 0) with MainData Id 7 triggers a refresh, while
        /// id 8 or a different tag is ignored.
        /// </summary>
        sealed class ProcessedHandler : FSharpFunc<Tuple<int, Processor.ProcessType>, Microsoft.FSharp.Core.Unit>
        {


            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Util.ReadVHandler rVH;

            public TSView tsView;

            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<int, Processor.ProcessType> tupledArg)
            {
                var id = tupledArg.Item1;
                var pT = tupledArg.Item2;

                // Uses the TSView captured at subscription time, which is the view that raised the
                // event.
                var data1 = ((BaseTypes.IView)tsView).MainData;


                if (data1 != null)
                {
                    var data = data1;
                    if (pT is Processor.ProcessType.ProcData)
                    {
                        var pTP = (Processor.ProcessType.ProcData)pT;
                        // Tag 0 selects the first case of the union carried by ProcData; every
                        // other case falls through without action.
                        if (pTP.Item.Tag == 0)
                        {
                            if (data.Value.Id.Value == id)
                            {
                                rVH.setValByCurrent();
                            }
                        }

                    }
                }

                // Returns unit's default, as F# handlers must yield a unit value.
                return default(Microsoft.FSharp.Core.Unit);

            }

            internal ProcessedHandler(Util.ReadVHandler rVH, TSView tsView)
            {
                this.rVH = rVH;
                this.tsView = tsView;
            }

        }

        sealed class DisposerFunc : FSharpFunc<IDisposable, _unit>
        {


            /// <summary>
            /// Returns null, which stands for the F# unit value in this code.
            /// </summary>
            public override _unit Invoke(IDisposable d)
            {
                d.Dispose();
                return null;
            }

            internal DisposerFunc()
            {
            }

        }

        sealed class FromToGetter : FSharpFunc<_unit, Tuple<double, double>>
        {
            public ChartWrap chartWrap;


            /// <summary>
            /// Reads the view's current from/to pair on each call, so the range follows later view
            /// changes.
            /// </summary>
            public override Tuple<double, double> Invoke(_unit unitVar0)
            {
                return chartWrap._chart.View.CurrentFromTo;
            }

            internal FromToGetter(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        sealed class KvMapGetter : FSharpFunc<_unit, FSharpMap<string, bool>>
        {
            public ChartWrap chartWrap;


            /// <summary>
            /// Returns whatever map _kvMap holds at call time, so a later reassignment of the field
            /// is picked up.
            /// </summary>
            public override FSharpMap<string, bool> Invoke(_unit unitVar0)
            {
                return chartWrap._kvMap;
            }

            internal KvMapGetter(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        sealed class LayoutGetter : FSharpFunc<_unit, BaseTypes.LayoutBase>
        {
            public ChartWrap chartWrap;


            public override BaseTypes.LayoutBase Invoke(_unit unitVar0)
            {
                return chartWrap._chart.View.LayoutBase;
            }

            internal LayoutGetter(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        sealed class SizeGetter : FSharpFunc<_unit, SizeF>
        {
            public ChartWrap chartWrap;


            public override SizeF Invoke(_unit unitVar0)
            {
                // Reads the chart size on each call rather than at construction.
                return chartWrap._chart.Size;
            }

            internal SizeGetter(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }


        /// <summary>
        /// Closure run on each _viewChanged trigger. It shares disposeOpt with the initial
        /// subscription, so the old ProcessedEvt subscription is released before the new one is
        /// made.
        /// </summary>
        sealed class SubscribeFunc : FSharpFunc<_unit, _unit>
        {
            public ChartWrap chartWrap;

            public Util.ReadVHandler rVH; 


            public FSharpRef<FSharpOption<IDisposable>> disposeOpt; 


            public override _unit Invoke(_unit unitVar0)
            {
                SubscribeProcessed(chartWrap, rVH, disposeOpt, null);
                return null;
            }

            internal SubscribeFunc(ChartWrap chartWrap, Util.ReadVHandler rVH, FSharpRef<FSharpOption<IDisposable>> disposeOpt)
            {
                this.chartWrap = chartWrap;
                this.rVH = rVH;
                this.disposeOpt = disposeOpt;
            }

        }


        /// <summary>
        /// Adapts a curried F# callback (sender, then args) to the delegate shape FSharpHandler
        /// needs. InvokeFast applies both arguments in one call.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class CallbackInvoker
        {

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<_unit, _unit>> callback;

            internal void Invoke(object sender, _unit args)
            {
                FSharpFunc<object, _unit>.InvokeFast<_unit>(this.callback, sender, args);
            }

            public CallbackInvoker(FSharpFunc<object, FSharpFunc<_unit, _unit>> callback)
            {
                this.callback = callback;
            }
        }

        /// <summary>
        /// Third argument to CreateEvent. It turns each subscriber callback into the delegate that
        /// the add and remove closures pass to _viewChanged.
        /// </summary>
        sealed class CallbackHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<_unit, _unit>>, FSharpHandler<_unit>>
        {


            public override FSharpHandler<_unit> Invoke(FSharpFunc<object, FSharpFunc<_unit, _unit>> callback) 
            {
                return new CallbackInvoker(callback).Invoke;
            }

            internal CallbackHandlerFactory()
            {
            }

        }

        /// <summary>
        /// Attaches the delegate built by CallbackHandlerFactory to _viewChanged through its
        /// published IDelegateEvent.
        /// </summary>
        sealed class AddViewChangedHandler : FSharpFunc<FSharpHandler<_unit>, _unit>
        {
            public ChartWrap chartWrap;


            public override _unit Invoke(FSharpHandler<_unit> eventDelegate) 
            {
                ((IDelegateEvent<FSharpHandler<_unit>>)(((ChartWrap)chartWrap)._viewChanged.Publish)).AddHandler(eventDelegate);
                return null;
            }

            internal AddViewChangedHandler(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }

        /// <summary>
        /// Detaches a delegate from _viewChanged, and only removes one that was added as that same
        /// delegate instance.
        /// </summary>
        sealed class RemoveViewChangedHandler : FSharpFunc<FSharpHandler<_unit>, _unit>
        {
            public ChartWrap chartWrap;


            public override _unit Invoke(FSharpHandler<_unit> eventDelegate)
            {
                ((IDelegateEvent<FSharpHandler<_unit>>)(((ChartWrap)chartWrap)._viewChanged.Publish)).RemoveHandler(eventDelegate);
                return null;
            }

            internal RemoveViewChangedHandler(ChartWrap chartWrap)
            {
                this.chartWrap = chartWrap;
            }

        }
    }
}
