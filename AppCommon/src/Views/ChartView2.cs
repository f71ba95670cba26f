/*
 * Xamarin.Forms view that hosts a chart wrapper from the chart library and passes on its render
 * requests. Bind attaches the wrapper and touch manager, gives the wrapper a graphics object from
 * the static GraphicsF factory, and sizes the wrapper to the view. After that, resizes and the
 * wrapper's NeedRender events raise Invalidated so that subscribers can redraw. Bind has to be
 * called before Dispose or SetColorPattern, which both use the wrapper.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Trading.Chart;
using static Trading.Chart.Proto.Controller;
using Xamarin.Forms;

namespace AppCommon.Views
{
    public class ChartView2 : View, IDisposable
    {
        protected Trading.Chart.Proto.ChartWrap _chartWrap;
        TouchMgr _tMgr;
        MisaNo.UI.IGraphics _graphics;

        /// <summary>
        /// Context that render requests are posted to; it must be set before any NeedRender event
        /// fires.
        /// </summary>
        public static System.Threading.SynchronizationContext Ctx { get; set; }

        public event Action Tapped;
        public event Action Binded;
        public event Action Invalidated;

        /// <summary>
        /// Builds a color pattern from its name; SetColorPattern calls it only when the cache has
        /// no entry for that name.
        /// </summary>
        public static Func<string, Trading.Chart.ColorDef.ColorPattern> ToColorPatternF { get; set; }
        public static Func<MisaNo.UI.IGraphics> GraphicsF { get; set; }

        public MisaNo.UI.IGraphics Graphics { get { return _graphics; } }

        public TouchMgr TouchMgr { get { return _tMgr; } }
        bool _asFull = false;
        public bool AsFull
        {
            get { return _asFull; }
            set { _asFull = value; }
        }

        public ChartView2() : this(true) { }
        public ChartView2(bool asFull)
        {
            _asFull = asFull;
            this.SizeChanged += (sender, e) => SetSize();
        }

        public virtual void Dispose()
        {
            // Unhooks the render handler so the wrapper no longer calls into this view.
            _chartWrap.NeedRender -= _chartWrap_NeedRender;
            _chartWrap = null;
        }

        public void DrawChart()
        {
            if (_chartWrap != null)
                _chartWrap.Draw();
        }


        private void SetSize()
        {
            if (_chartWrap != null)
                _chartWrap.Size = new MisaNo.UI.Primitive.SizeF(this.Width, this.Height);
            // Raised even before Bind, so listeners can redraw after each resize.
            Invalidated?.Invoke();
        }

        public void Bind(Trading.Chart.Proto.ChartWrap chartWrap, Trading.Chart.Proto.Controller.TouchMgr touchMgr)
        {
            _chartWrap = chartWrap;

            _graphics = GraphicsF.Invoke();
            _chartWrap.Graphics = _graphics;

            // Raised after the graphics object is attached, but before render events are hooked
            // and the size is set.
            Binded?.Invoke();


            _chartWrap.NeedRender += _chartWrap_NeedRender;
            _tMgr = touchMgr;

            SetSize();

            Invalidated?.Invoke();

        }

        private void _chartWrap_NeedRender(object sender, Microsoft.FSharp.Core.Unit args)
        {
            // Raises Invalidated through Ctx rather than on the thread that raised NeedRender.
            Ctx.Post(_ =>
            {
                if (Invalidated != null)
                    Invalidated();
            }, null);
        }



        public void RaiseTapped()
        {
            Tapped?.Invoke();
        }

        public void SetColorPattern(string patternName)
        {
            Trading.Chart.ColorDef.ColorPattern colPattern = null;
            // Patterns are cached by name across all instances, so ToColorPatternF runs once per
            // name. The global pattern is set before the wrapper's own.
            if (!_patternNameToPatternDic.TryGetValue(patternName, out colPattern))
            {
                colPattern = ToColorPatternF(patternName);
                _patternNameToPatternDic[patternName] = colPattern;
            }

            Trading.Chart.Proto.Util.setColorPattern(colPattern);
            _chartWrap.SetColor(colPattern);
        }
        /// <summary>
        /// Shared by every ChartView2 and never cleared.
        /// </summary>
        static Dictionary<string, Trading.Chart.ColorDef.ColorPattern> _patternNameToPatternDic = new Dictionary<string, Trading.Chart.ColorDef.ColorPattern>();
    }
}
