/*
 * Builds curried F# function objects that draw tenkan values for a series of ChDatum or of
 * TickDatum. Each first stage keeps the series, the mapping and selector functions, the TenkanProc
 * and the drawing callback, and takes the AreaInfo and XYTransform as one tuple. It returns a
 * second stage that waits for an IGraphics and then hands everything to tenkanRenderer. Calls must
 * come in that order: area and transform first, graphics second. Two small helpers cover matching
 * an order's price and reading a tick's time, and ReqType lists three request kinds.
 */
using System;
using MisaNo.SeriesData;
using MisaNo.UI;
using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using static Trading.Chart.Tenkan;

namespace MELSALIN.Model
{
     public static partial class ChartUtil
    {

        #region Tenkan

        /// <summary>
        /// First curried stage for ChDatum series. Each call to Invoke passes the current values of
        /// these public fields into a new second stage, so changing a field later affects only
        /// renderers made after the change.
        /// </summary>
        internal sealed class ChDatumTenkanRenderer : FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>>
        {
            public FSharpFunc<int, double> indToInter;
            /// <summary>
            /// Drawing callback, curried as graphics, then a TenkanVal, then two doubles. It is not
            /// called here; tenkanRenderer supplies those arguments.
            /// </summary>
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public Series<ChDatum> DataSeries;
            /// <summary>
            /// Curried predicate over a datum and a double price. Its whole function type is used
            /// as the second type argument of tenkanRenderer.
            /// </summary>
            public FSharpFunc<ChDatum, FSharpFunc<double, bool>> isSamePriceF;
            public FSharpFunc<ChDatum, DateTime> timeF;
            /// <summary>
            /// Passed on unchanged with the other fields, both to the second stage and from there
            /// to tenkanRenderer.
            /// </summary>
            public TenkanProc<ChDatum> tenkanProc;

            internal ChDatumTenkanRenderer(
                FSharpFunc<int, double> indToInter,
                FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF,
                Series<ChDatum> dataSeries,
                FSharpFunc<ChDatum, FSharpFunc<double, bool>> isSamePriceF,
                FSharpFunc<ChDatum, DateTime> timeF,
                TenkanProc<ChDatum> tenkanProc)
            {
                this.indToInter = indToInter;
                this.renderF = renderF;
                this.DataSeries = dataSeries;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
                this.tenkanProc = tenkanProc;
            }

            /// <summary>
            /// First stage of a curried renderer: it fixes the area and transform and returns a
            /// function that still waits for the graphics context, a TenkanSeriesRenderer.
            /// </summary>
            public override FSharpFunc<IGraphics, Unit> Invoke(Tuple<AreaInfo, XYTransform> tupledArg)
            {
                // F# passes a tupled parameter list as one System.Tuple, so the area and the
                // transform arrive together and are split here.
                var aInfo = tupledArg.Item1;
                var trans = tupledArg.Item2;
                // A new object is made for every area and transform pair, so each returned
                // renderer draws with the pair it was built with, no matter how often it is
                // invoked.
                return new TenkanSeriesRenderer(indToInter, renderF, DataSeries, isSamePriceF, timeF, tenkanProc, aInfo, trans);
            }
        }

        /// <summary>
        /// The second curried stage for candle series, with the area and transform already fixed.
        /// </summary>
        internal sealed class TenkanSeriesRenderer : FSharpFunc<IGraphics, Unit>
        {
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public Series<ChDatum> DataSeries;
            public FSharpFunc<ChDatum, FSharpFunc<double, bool>> isSamePriceF;
            public FSharpFunc<ChDatum, DateTime> timeF;
            public TenkanProc<ChDatum> tenkanProc;
            public AreaInfo aInfo;
            public XYTransform trans;

            internal TenkanSeriesRenderer(
                FSharpFunc<int, double> indToInter,
                FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF,
                Series<ChDatum> dataSeries,
                FSharpFunc<ChDatum, FSharpFunc<double, bool>> isSamePriceF,
                FSharpFunc<ChDatum, DateTime> timeF,
                TenkanProc<ChDatum> tenkanProc,
                AreaInfo aInfo,
                XYTransform trans)
            {
                this.indToInter = indToInter;
                this.renderF = renderF;
                this.DataSeries = dataSeries;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
                this.tenkanProc = tenkanProc;
                this.aInfo = aInfo;
                this.trans = trans;
            }

            public override Unit Invoke(IGraphics g)
            {
                // Does all the drawing in one call. The type arguments are the datum type and the
                // type of the price predicate, matching the isSamePriceF field.
                tenkanRenderer<ChDatum, FSharpFunc<ChDatum, FSharpFunc<double, bool>>>(
                    DataSeries, indToInter, isSamePriceF, timeF, tenkanProc, renderF, aInfo, trans, g);
                // F# represents unit as null on the C# side, so returning null completes the call
                // as a unit result.
                return null;
            }
        }

        /// <summary>
        /// Two-argument closure: OptimizedClosures lets F# call it with both arguments at once,
        /// while curried use still works through the base class.
        /// </summary>
        internal sealed class OrderPriceMatcher : OptimizedClosures.FSharpFunc<OrderUtil.Order, decimal, bool>
        {
            internal OrderPriceMatcher()
            {
            }

            public override bool Invoke(OrderUtil.Order datum, decimal p)
            {
                // Decimal equality ignores scale, so a price2 of 1.50m matches 1.5m. Values that
                // differ in any digit do not match, as no tolerance is applied.
                return datum.price2 == p;
            }
        }

        internal sealed class TickDatumTimeSelector : FSharpFunc<TickDatum, DateTime>
        {
            internal TickDatumTimeSelector()
            {
            }

            /// <summary>
            /// Used as the time selector for tick series and passed as timeF to the tick renderers.
            /// </summary>
            public override DateTime Invoke(TickDatum datum)
            {
                return datum.DatumTime;
            }
        }

        /// <summary>
        /// Tick counterpart of TenkanSeriesRenderer. Unlike the candle version, its price predicate
        /// is typed over OrderUtil.Order and decimal rather than over the datum type and double.
        /// </summary>
        internal sealed class TickTenkanRenderer : FSharpFunc<IGraphics, Unit>
        {
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public Series<TickDatum> DataSeries;
            public FSharpFunc<OrderUtil.Order, FSharpFunc<decimal, bool>> isSamePriceF;
            public FSharpFunc<TickDatum, DateTime> timeF;
            public TenkanProc<TickDatum> tenkanProc;
            public AreaInfo aInfo;
            public XYTransform trans;

            internal TickTenkanRenderer(
                FSharpFunc<int, double> indToInter,
                FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF,
                Series<TickDatum> dataSeries,
                FSharpFunc<OrderUtil.Order, FSharpFunc<decimal, bool>> isSamePriceF,
                FSharpFunc<TickDatum, DateTime> timeF,
                TenkanProc<TickDatum> tenkanProc,
                AreaInfo aInfo,
                XYTransform trans)
            {
                this.indToInter = indToInter;
                this.renderF = renderF;
                this.DataSeries = dataSeries;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
                this.tenkanProc = tenkanProc;
                this.aInfo = aInfo;
                this.trans = trans;
            }

            public override Unit Invoke(IGraphics g)
            {
                // The second type argument is the predicate's full function type, so it must stay
                // the same as the isSamePriceF field type.
                tenkanRenderer<TickDatum, FSharpFunc<OrderUtil.Order, FSharpFunc<decimal, bool>>>(
                    DataSeries, indToInter, isSamePriceF, timeF, tenkanProc, renderF, aInfo, trans, g);
                return null;
            }
        }

        /// <summary>
        /// First curried stage for tick series. It works like ChDatumTenkanRenderer, but it
        /// produces a TickTenkanRenderer and carries the order-based price predicate.
        /// </summary>
        internal sealed class TickDatumTenkanRenderer : FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>>
        {
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF;
            public Series<TickDatum> DataSeries;
            public FSharpFunc<OrderUtil.Order, FSharpFunc<decimal, bool>> isSamePriceF;
            public FSharpFunc<TickDatum, DateTime> timeF;
            public TenkanProc<TickDatum> tenkanProc;

            internal TickDatumTenkanRenderer(
                FSharpFunc<int, double> indToInter,
                FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> renderF,
                Series<TickDatum> dataSeries,
                FSharpFunc<OrderUtil.Order, FSharpFunc<decimal, bool>> isSamePriceF,
                FSharpFunc<TickDatum, DateTime> timeF,
                TenkanProc<TickDatum> tenkanProc)
            {
                this.indToInter = indToInter;
                this.renderF = renderF;
                this.DataSeries = dataSeries;
                this.isSamePriceF = isSamePriceF;
                this.timeF = timeF;
                this.tenkanProc = tenkanProc;
            }

            public override FSharpFunc<IGraphics, Unit> Invoke(Tuple<AreaInfo, XYTransform> tupledArg)
            {
                var aInfo = tupledArg.Item1;
                var trans = tupledArg.Item2;
                // Builds a new second stage with the fixed area and transform. The graphics
                // context is supplied only when that stage is invoked.
                return new TickTenkanRenderer(indToInter, renderF, DataSeries, isSamePriceF, timeF, tenkanProc, aInfo, trans);
            }
        }

        [Serializable]
        public enum ReqType 
        {
            Normal, Bid, Ask
        }

        #endregion Tenkan

    }
}
