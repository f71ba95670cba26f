/*
 * Holds the chart's visible range (a Viewport with from/to inside data min/max, margins and a
 * datum width) and moves it when data is first loaded, appended or shrunk, or when the pixel width
 * changes. Every change goes through updVPort, which runs the proposed viewport through the
 * ScrollUtil steps and, on request in datum-width mode, the datum-width updater. The ChartScroll
 * built in the constructor reads and writes the range through closures over this instance. Mouse
 * events reach it only when the scroll bar is enabled, and ScrollChanged fires only from
 * SetViewportWithEvent outside show-all mode.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MisaNo;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using App.Charting;
using Viewport = Trading.Chart.BaseTypes.Viewport;
using ChartSetting = Trading.Chart.BaseTypes.ChartSetting;

namespace Trading.Chart
{
    public class ViewportSet : MisaNo.UI.Primitive.IMouseHandlerSource
    {
        internal Viewport _vPort;
        internal ViewportMode _vPMode;
        internal ChartSetting _setting;
        internal ViewportAttr _attr;
        /// <summary>
        /// Pixel width from the last SetWidth, at least 1. It is None until then, which turns off
        /// the datum-width paths in SetOnInitial, SetWidth and updVPort.
        /// </summary>
        internal FSharpOption<double> _widthOpt;
        /// <summary>
        /// Under KeepDatumWidth, SetWidth rescales the span only when the previous pixel width
        /// exceeds this value.
        /// </summary>
        internal double _keepDatumWidthMinViewWidth;
        internal FSharpEvent<Unit> _changed;
        internal ChartScroll chartScroll;
        internal IMouseHandler _emptyMHandler;

        /// <summary>
        /// Starts at vPort with no pixel width yet, in VPMNone mode (views switch modes through
        /// ViewportMode). The scroll bar drives this set through its getters and setter.
        /// </summary>
        public ViewportSet(Viewport vPort, ViewportAttr attr, ChartSetting setting, double keepDatumWidthMinViewWidth)
        {
            _vPort = vPort; _vPMode = ViewportMode.VPMNone; _setting = setting; _attr = attr; _widthOpt = null;
            _keepDatumWidthMinViewWidth = keepDatumWidthMinViewWidth; _changed = new FSharpEvent<Unit>();
            chartScroll = _scroll(); _emptyMHandler = new EmptyMouseHandler();
        }

        /// <summary>Handler used while the scroll bar is off: handles nothing.</summary>
        internal sealed class EmptyMouseHandler : IMouseHandler
        {
            MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me, MouseHandleContext ctx) { return MouseHandleResult.MHRNotHandled; }
        }

        public void SetViewportWithEvent(bool updDatumWidthIfNeedBe, Viewport vp)
        {
            ViewportSet _this = this;
            _this.setViewportWithEvent(updDatumWidthIfNeedBe, vp);
        }

        public IEvent<FSharpHandler<Unit>, Unit> ScrollChanged { get { return _changed.Publish; } }
        /// <summary>
        /// The setter updates without the datum-width step and without raising ScrollChanged.
        /// </summary>
        public Viewport Viewport { get { return _vPort; } set { ViewportSet _this = this; _this.updVPort(false, value); } }
        public ViewportAttr Attribute { get { return _attr; } set { _attr = value; } }
        public Viewport CurrentViewport { get { ViewportSet _this = this; return _this.curViewport(); } }

        public void SetOnInitial(double dMin, double dMax)
        {
            double max = dMax + this._vPort.viewMargin;
            double width;
            var widthOpt = this._widthOpt;
            // Width in data units is the pixel width divided by the datum width in datum-width
            // mode with a known pixel width and a positive datum width, and otherwise the current
            // span.
            if (widthOpt != null && this._vPMode.IsVPMUseDatumWidth && this._vPort.viewDatumWidth > 0.0)
                width = widthOpt.Value / this._vPort.viewDatumWidth;
            else
                width = this._vPort.viewTo - this._vPort.viewFrom;
            // Sets the right edge at dMax plus margin. shift works out to 3w/4 minus margin, so
            // when the margin exceeds three quarters of the window, the window slides left to keep
            // dMax a quarter window inside. With dMax 100, margin 5 and w 40 the range is 65..105,
            // while w 4 gives shift -2 and 99..103.
            double w = width; double min = max - w; Tuple<double, double> range; double shift = dMax - w / 4.0 - min; if (shift < 0.0) { range = Tuple.Create(min + shift, max + shift); } else { range = Tuple.Create(min, max); }
            double to_ = range.Item2; double from = range.Item1; ViewportSet _this = this; bool fo_ = false; Viewport current = this._vPort; _this.updVPort(fo_, new Viewport(from, to_, dMin, dMax, current.viewMargin, current.viewLeftMargin, current.viewDatumWidth));
        }
        
        public void SetOnAppend(double min, double max)
        {
            ViewportSet self = this;
            // The view follows new data only when AutoScroll is on and its right edge is at or
            // past the old viewMax.
            Tuple<double, double> range; bool follow; if (this._attr.AutoScrollValue) { follow = this._vPort.viewTo >= this._vPort.viewMax; } else { follow = false; }
            if (follow) { range = self.maxToNewFromTo(max, this._vPort); } else { range = Tuple.Create(this._vPort.viewFrom, this._vPort.viewTo); }
            Tuple<double,double> coords = range;
            double to_ = coords.Item2; double from = coords.Item1; ViewportSet _this = this; bool fo_ = false; Viewport current = this._vPort; _this.updVPort(fo_, new Viewport(from, to_, min, max, current.viewMargin, current.viewLeftMargin, current.viewDatumWidth));
        }

        public void SetOnShrink(double min, double max, double shCnt)
        {
            ViewportSet self = this;
            Tuple<double, double> range; bool follow; if (this._attr.AutoScrollValue) { follow = this._vPort.viewTo >= this._vPort.viewMax; } else { follow = false; }
            // When not following, the window moves left by shCnt to stay on the same data, so
            // 65..105 with shCnt 10 becomes 55..95.
            if (follow) { range = self.maxToNewFromTo(max, this._vPort); } else { range = Tuple.Create(this._vPort.viewFrom - shCnt, this._vPort.viewTo - shCnt); }
            Tuple<double, double> coords = range;
            double to_ = coords.Item2; double from = coords.Item1; ViewportSet _this = this; bool fo_ = false; Viewport current = this._vPort; _this.updVPort(fo_, new Viewport(from, to_, min, max, current.viewMargin, current.viewLeftMargin, current.viewDatumWidth));
        }

        public void SetWidth(double w)
        {
            ViewportSet self = this;
            double wD;
            if (this._vPMode.IsVPMUseDatumWidth)
            {
                // In datum-width mode the span is the pixel width over the datum width, requested
                // to end at the current viewTo. A zero datum width skips the update.
                if (this._vPort.viewDatumWidth != 0.0) { wD = w / this._vPort.viewDatumWidth; self.updVPort(false, Viewport.AdjustByFrom(this._vPort, this._vPort.viewTo - wD, wD)); }
            }
            else if (this._attr.KeepDatumWidthValue)
            {
                var widthOpt = this._widthOpt;
                if (widthOpt != null && widthOpt.Value > this._keepDatumWidthMinViewWidth)
                {
                    // Scales the span with the pixel width, so a 40-unit span at 400 px becomes 60
                    // units at 600 px.
                    wD = (this._vPort.viewTo - this._vPort.viewFrom) / widthOpt.Value * w;
                    self.updVPort(false, Viewport.AdjustByFrom(this._vPort, this._vPort.viewTo - wD, wD));
                }
            }
            // Stored last, after both branches have used the previous width.
            this._widthOpt = FSharpOption<double>.Some(Math.Max(1.0, w));
        }

        public RectangleF ScrollRect { get { return this.chartScroll._rect; } set { this.chartScroll._rect = value; } }
        public FSharpFunc<IGraphics, Unit> ScrollRenderer(FSharpFunc<string, Color> toC) { return new ViewportClosures.GraphicsRenderer(this, toC); }

        public FSharpFunc<Unit, System.Tuple<double, double>[]> MainDataPtsF { set { this.chartScroll._mainDataPtsF = value; } }
        public ChartSetting Setting { set { this._setting = value; } }
        public ViewportMode ViewportMode { set { this._vPMode = value; } }

        IMouseHandler IMouseHandlerSource.Handler(MisaNo.UI.Primitive.MouseEvent me)
        {
            if (this._setting.enableScrollBar)
                return this.chartScroll;
            else
                return this._emptyMHandler;
        }

        void IMouseHandlerSource.ClearMatchState(MisaNo.UI.Primitive.MouseHandleContext ctx) { }

        MisaNo.UI.Primitive.MouseHandleResult IMouseHandlerSource.Match(MisaNo.UI.Primitive.MouseEvent me, MisaNo.UI.Primitive.MouseHandleContext ctx)
        {
            // Show-all mode and points outside the scroll rectangle are not handled. Inside the
            // rectangle, handling also needs enableScrollBar, and the scroll bar turns the x
            // coordinate into the result.
            bool inRect; if (!this._attr.ShowAllValue) { inRect = this.chartScroll._rect.Contains(new MisaNo.UI.Primitive.PointF(me.X, me.Y)); } else { inRect = false; }
            bool handle; if (inRect) { handle = this._setting.enableScrollBar; } else { handle = false; }
            if (handle)
            {
                return this.chartScroll.ToMHResult.Invoke(new MisaNo.UI.Primitive.PointF(me.X, me.Y).X);
            }
            else
            {
                return MouseHandleResult.MHRNotHandled;
            }
        }

        internal void updVPort(bool updDatumWidthIfNeedBe, Viewport vp)
        {
            ViewportSet _this = this;
            // The proposed viewport passes through adjustFromToMinMax, chkMargin, chkFromTo,
            // adjustLeft and adjustRight in that order, and the first step also receives the pixel
            // width.
            Viewport adjusted = ScrollUtil.adjustRight(ScrollUtil.adjustLeft(ScrollUtil.chkFromTo(ScrollUtil.chkMargin(ScrollUtil.adjustFromToMinMax(this._widthOpt, vp)))));
            FSharpOption<double> widthOpt = this._widthOpt;
            FSharpFunc<Viewport, Viewport> update;
            // Datum width is recomputed only when the caller asks, the mode is datum-width and a
            // nonzero pixel width is known. Otherwise the adjusted viewport is stored as it is.
            if (updDatumWidthIfNeedBe && this._vPMode.IsVPMUseDatumWidth && widthOpt != null && widthOpt.Value != 0.0)
                update = new ViewportClosures.DatumWidthUpdater(widthOpt.Value);
            else
                update = new ViewportClosures.ViewportIdentity();
            _this._vPort = update.Invoke(adjusted);
        }

        /// <summary>
        /// In show-all mode this returns a new viewport spanning viewMin minus 2 to viewMax plus
        /// margin with left margin 2, so min 0, max 100 and margin 5 give -2..105. The stored
        /// viewport stays unchanged.
        /// </summary>
        internal Viewport curViewport()
        { if (this._attr.ShowAllValue) { Viewport current = this._vPort; return new Viewport(this._vPort.viewMin - 2.0, this._vPort.viewMax + this._vPort.viewMargin, current.viewMin, current.viewMax, current.viewMargin, 2.0, current.viewDatumWidth); } else { return this._vPort; } }

        internal void setViewportWithEvent(bool updDatumWidthIfNeedBe, Viewport vp)
        {
            ViewportSet _this = this;
            _this.updVPort(updDatumWidthIfNeedBe, vp);
            // Scroll listeners are not notified in show-all mode, though the viewport is still
            // updated.
            if (!this._attr.ShowAllValue)
            {
                this._changed.Trigger(null);
            }
        }

        /// <summary>
        /// The three closures give ChartScroll the show-all-aware viewport, the stored viewport and
        /// a way to set it, all bound to this instance.
        /// </summary>
        internal ChartScroll _scroll()
        { return new ChartScroll(new ViewportClosures.CurrentViewportGetter(this), new ViewportClosures.ViewportGetter(this), new ViewportClosures.ViewportSetter(this)); }

        /// <summary>
        /// Keeps the span and the gap between viewTo and the padded old max, using newTo = max +
        /// margin - (oldMax + margin - oldTo). With from 65, to 105, old max 100, margin 5 and new
        /// max 101, the result is 66..106.
        /// </summary>
        internal Tuple<double, double> maxToNewFromTo(double max, Viewport vp)
        { double newTo = max + vp.viewMargin - (vp.viewMax + vp.viewMargin - vp.viewTo); return Tuple.Create(newTo + (vp.viewFrom - vp.viewTo), newTo); }

    }
}
