/*
 * These tests drive a ChartWrap, the chart control, end to end without a real screen. A fake UI
 * context is swapped into the shared Trading.Chart.Environment slot, and a fake data provider
 * hands the chart its data handler. Bars or ticks are then pushed through that handler, and a
 * recording IGraphics captures what Draw produces. Each test saves the previous context and
 * restores it in a finally block, so the global slot is left as it was. The last test checks the
 * session table on its own, through its message actor and without a chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.Chart;
using Trading.Chart.Proto;
using Trading.SeriesData;
using Xunit;
using static Trading.Chart.BaseTypes;

namespace ElnoRex.Tests.TradingChart {
    // The chart screens' job: a ChartWrap fed with bars lays its areas out in its size and
    // draws them through IGraphics.
    public class ChartWrapTests {
        /// <summary>
        /// Keeps the colour the pen was created with; DashStyle is a plain auto-property so the
        /// chart can set and read it.
        /// </summary>
        class P : Pen { public Color C; public override DashStyle DashStyle { get; set; } }
        class B : SolidBrush { public Color C; }
        /// <summary>
        /// Arc and figure calls are no-ops, so rounded shapes build an empty path that FillPath
        /// then ignores.
        /// </summary>
        class Path : GraphicsPath { public override void AddArc(RectangleF r, double s, double d) { } public override void CloseFigure() { } }
        class Rgn : Region { }
        /// <summary>
        /// Stands in for the platform UI context: pens and brushes carry their colour, paths and
        /// regions are inert, and no modifier key is ever held.
        /// </summary>
        class UI : IUIContext {
            public GraphicsPath CreateGraphicsPath() { return new Path(); }
            public LinearGradientBrush CreateLinearGradientBrush(RectangleF r, double[] v1, Color[] colors, double angle) { return null; }
            public Pen CreatePen(Color c, double w) { return new P { C = c }; }
            public Region CreateRegion(RectangleF r) { return new Rgn(); }
            public SolidBrush CreateSolidBrush(Color c) { return new B { C = c }; }
            public Keys ModifierKeys { get { return Keys.None; } }
        }
        // Records what is drawn: rectangles filled (candle bodies among them) and strings.
        class G : IGraphics {
            /// <summary>
            /// Every FillRectangle and FillRectangleR lands here in call order, including
            /// background fills as well as candle bodies.
            /// </summary>
            public List<RectangleF> Filled = new List<RectangleF>();
            public List<string> Strings = new List<string>();
            /// <summary>
            /// Counts DrawLine, DrawLine2 and DrawLines calls together; only DrawLines also stores
            /// its points in Polylines.
            /// </summary>
            public int Lines;
            public List<PointF[]> Polylines = new List<PointF[]>();
            public bool AsSimpleDraw { get; set; }
            public void DrawLine(Pen pen, double x1, double y1, double x2, double y2) { Lines++; }
            public void DrawLine2(Pen pen, PointF pt1, PointF pt2) { Lines++; }
            public void DrawLines(Pen pen, PointF[] pts) { Lines++; Polylines.Add(pts); }
            public void DrawRectangle(Pen pen, double l, double t, double w, double h) { }
            public void DrawRectangleR(Pen pen, RectangleF rect) { }
            public void DrawEllipse(Pen value, double l, double t, double w, double h) { }
            public void DrawArc(Pen value1, double value2, double value3, double value4, double value5, double value6) { }
            public void DrawString(string value, Font font, Brush brush, double x, double y) { Strings.Add(value); }
            /// <summary>
            /// Text measures a fixed 6 units per character by 10 high, so label layout is
            /// deterministic: "155" measures 18 by 10.
            /// </summary>
            public SizeF MeasureString(string value, Font font) { return new SizeF(value.Length * 6, 10); }
            public void FillRectangle(Brush brush, double l, double t, double w, double h) { Filled.Add(new RectangleF(l, t, w, h)); }
            public void FillRectangleR(Brush brush, RectangleF rect) { Filled.Add(rect); }
            public void FillEllipse(Brush value, double l, double t, double w, double h) { }
            public void FillPath(Brush value, GraphicsPath path) { }
            public void FillPolygon(Brush b, PointF[] pts) { }
            public void BatchDraw(IEnumerable<BatchDraw> batches) { }
            public void BeginClip(Region rgn) { }
            public void EndClip() { }
        }
        /// <summary>
        /// Keeps the handlers the chart registers, so a test can push data into the chart as if
        /// from a live feed; unregistering bar data clears Handler.
        /// </summary>
        class Prov : ISeriesDataProvider<SymbolInfo> {
            public IDataHandler<ChDatum> Handler;
            public IDataHandler<TickDatum> TickHandler;
            public void RegistCh(SymbolInfo s, IDataHandler<ChDatum> h) { Handler = h; }
            public void RegistTick(SymbolInfo s, IDataHandler<TickDatum> h) { TickHandler = h; }
            public void UnRegistCh(SymbolInfo s) { Handler = null; }
            public void UnRegistTick(SymbolInfo s) { }
        }

        // A chart of 60 daily bars whose closes rise by 1 a day from 100, drawn on a 600x400 view.
        static void WithChart(Action<ChartWrap, G> body) {
            // The UI context is a shared static slot: it is saved here and put back in finally so
            // a failing test cannot leak the fake into other tests.
            var ui = Trading.Chart.Environment._uiContext.contents;
            Trading.Chart.Environment._uiContext.contents = new UI();
            try {
                var prov = new Prov();
                var cw = new ChartWrap(prov);
                var g = new G();
                // Graphics is set before any Draw, so every drawing call goes to the recorder.
                cw.Graphics = g;
                var f = new Font("", 10, FontType.FTRegular);
                // The same style is passed in every test here, including the 0.7 that the sub-area
                // test compares against.
                cw.SetStyle(new ChartWrapStyle(new Tuple<bool, bool>(true, true), true, true, true, true, 5, 0, 40, f, f, f, f, 15, 0.7, true));
                cw.Size = new SizeF(600, 400);
                // SetSymbol is what makes the chart call RegistCh on the provider; Handler stays
                // null until then, so it must come before OnInitial below.
                cw.SetSymbol("K", "name", DataType.NewBarDay(1), null, FSharpOption<int>.Some(0));
                var bars = Enumerable.Range(0, 60).Select(i => {
                    var t = new DateTime(2020, 1, 1).AddDays(i);
                    double c = 100 + i;
                    // Open is close minus 1, high close plus 2 and low close minus 2, so every bar
                    // is a rising candle; bar 55 closes at 155.
                    return new ChDatum(t, t, DatumType.Real, c - 1, c + 2, c - 2, c, 0, 0, 0, 0);
                }).ToArray();
                // The whole series arrives as one initial batch before the body runs, so every
                // test starts with all 60 bars loaded.
                prov.Handler.OnInitial(bars);
                body(cw, g);
            } finally {
                Trading.Chart.Environment._uiContext.contents = ui;
            }
        }

        [Fact]
        public void AnOscillatorGetsASubAreaBelowTheMainAreaByTheMainRatio() {
            WithChart((cw, g) => {
                // Parameters go in as a list of (name, (value, value type)) pairs; here a single
                // integer parameter of 14.
                cw.AddIndicator("RSI", ListModule.OfArray(new[] { Tuple.Create("Kikan", Tuple.Create((object)14, TypeOfValue.INT)) }), FSharpList<Tuple<string, bool>>.Empty, FSharpList<double>.Empty);
                cw.Draw();
                var areas = cw.Chart.View.AllAreaInfos;
                var main = areas.Item1.Rectangle;
                // Assert.Single also requires that exactly one sub area exists.
                var sub = Assert.Single(areas.Item2).Rectangle;
                Assert.True(sub.Top >= main.Top + main.Height);
                Assert.Equal(main.Left, sub.Left);
                Assert.Equal(main.Width, sub.Width);
                // The main area's share of the two heights must match the 0.7 in the style to
                // three decimals.
                Assert.Equal(0.7, main.Height / (main.Height + sub.Height), 3);
                Assert.True(sub.Top + sub.Height <= 400);
                // the RSI line is drawn in the sub area
                Assert.Contains(g.Polylines, pts => pts.Length > 5 && pts.All(p => p.Y >= sub.Top - 0.5 && p.Y <= sub.Top + sub.Height + 0.5));
            });
        }

        [Fact]
        public void MinuteBarsInASessionGetTimeLabels() {
            var ui = Trading.Chart.Environment._uiContext.contents;
            Trading.Chart.Environment._uiContext.contents = new UI();
            try {
                var prov = new Prov();
                var cw = new ChartWrap(prov);
                var g = new G();
                cw.Graphics = g;
                var f = new Font("", 10, FontType.FTRegular);
                cw.SetStyle(new ChartWrapStyle(new Tuple<bool, bool>(true, true), true, true, true, true, 5, 0, 40, f, f, f, f, 15, 0.7, true));
                cw.Size = new SizeF(600, 400);
                var day = new DateTime(2020, 1, 6);
                // Each Session is an hour, a minute and a length in minutes: 9:00 for 150 minutes
                // ends at 11:30, and the second runs from 12:30.
                var sess = new SessionInfo(ListModule.OfArray(new[] { Tuple.Create(day, new[] { new Session(9, 0, 150), new Session(12, 30, 150) }) }));
                cw.SetSymbol("K", "name", DataType.NewBarMin(1), sess, FSharpOption<int>.Some(0));
                var bars = Enumerable.Range(0, 120).Select(i => {
                    var t = day.AddHours(9).AddMinutes(i);
                    // Closes rise by 0.1 a minute, from 100 at 9:00 to 111.9 at the 120th bar.
                    double c = 100 + i * 0.1;
                    return new ChDatum(t, t, DatumType.Real, c - 0.1, c + 0.2, c - 0.2, c, 0, 0, 0, 0);
                }).ToArray();
                prov.Handler.OnInitial(bars);
                cw.Draw();
                // 1-minute bars 9:00-10:59 in a 9:00-11:30 session: the newest bars are shown,
                // with lines every 5 minutes labelled by time
                Assert.Contains("10:50", g.Strings);
                // The last bar is 10:59, so the last two 5-minute lines fall at 10:50 and 10:55.
                Assert.Contains("10:55", g.Strings);
            } finally {
                Trading.Chart.Environment._uiContext.contents = ui;
            }
        }

        [Fact]
        public void TheOtherViewsDrawTheirDataWithTheirAxes() {
            // Each view type gets its own context, chart and recorder; the try sits inside the
            // loop so the context is restored after every pass.
            foreach (var vt in new[] { ViewType.PFView, ViewType.TbyTView, ViewType.TickView }) {
            var ui = Trading.Chart.Environment._uiContext.contents;
            Trading.Chart.Environment._uiContext.contents = new UI();
            try {
                var prov = new Prov();
                var cw = new ChartWrap(prov);
                var g = new G();
                cw.Graphics = g;
                // The view type is set before the style, size and symbol, so the rest of the setup
                // applies to that view.
                cw.SetView(vt);
                var f = new Font("", 10, FontType.FTRegular);
                cw.SetStyle(new ChartWrapStyle(new Tuple<bool, bool>(true, true), true, true, true, true, 5, 0, 40, f, f, f, f, 15, 0.7, true));
                cw.Size = new SizeF(600, 400);
                var day = new DateTime(2020, 1, 6);
                var sess = new SessionInfo(ListModule.OfArray(new[] { Tuple.Create(day, new[] { new Session(9, 0, 150), new Session(12, 30, 150) }) }));
                bool daily = vt == ViewType.PFView;
                // Point and figure is fed daily bars; the two tick views are fed ticks, which the
                // chart registers through RegistTick instead.
                cw.SetSymbol("K", "name", daily ? DataType.NewBarDay(1) : DataType.Tick, sess, FSharpOption<int>.Some(0));
                if (daily)
                    prov.Handler.OnInitial(Enumerable.Range(0, 120).Select(i => { var t = day.AddDays(i); double c = 100 + 5 * Math.Sin(i / 5.0); return new ChDatum(t, t, DatumType.Real, c, c + 1, c - 1, c, 0, 0, 0, 0); }).ToArray());
                else
                    prov.TickHandler.OnInitial(Enumerable.Range(0, 120).Select(i => { var t = day.AddHours(9).AddSeconds(i * 30); return new TickDatum(t, t, DatumType.Real, 100 + 0.1 * (i % 7), 100, 0); }).ToArray());
                cw.Draw();
                // Each view's price axis is expected to include a label of 100, which every series
                // here reaches.
                Assert.Contains("100", g.Strings);
                // point & figure: the date of its columns; tick by tick: the newest ticks' time;
                // tick chart: the day
                Assert.Contains(daily ? "2020/4/21" : vt == ViewType.TbyTView ? "9:59" : "1/6", g.Strings);
            } finally {
                Trading.Chart.Environment._uiContext.contents = ui;
            }
            }
        }

        [Fact]
        public void EveryIndicatorTheScreensOfferIsAddedAndDrawn() {
            // the keys and parameters of the screens' indicator settings (chartIndProps.json)
            var prm = new Dictionary<string, object[]> {
                {"Average3", new object[]{"Short",5,"Middle",25,"Long",75}}, {"KSBolinger", new object[]{"Kikan",25,"Sigma1",1.0,"Sigma2",2.0,"Sigma3",3.0}},
                {"Ichimoku", new object[]{"TenkanKikan",9,"KijunKikan",26,"SpanKikan",52}}, {"Vwap", new object[0]},
                {"Envelope", new object[]{"Kikan",25,"Sigma1",1.0,"Sigma2",2.0,"Sigma3",3.0}}, {"Volume", new object[]{"Short",5,"Middle",25,"Long",75}},
                {"MACD", new object[]{"MacdShort",12,"MacdLong",26,"SignalKikan",9}}, {"Stocast", new object[]{"KKikan",9,"DKikan",3,"SDKikan",3}},
                {"Momentum", new object[]{"Kikan",10}}, {"RSI", new object[]{"Kikan",14}}, {"DMI", new object[]{"DMIKikan",14,"ADXKikan",14,"ADXRKikan",14}},
                {"HisVol", new object[]{"Kikan",20}}, {"PsyCologic", new object[]{"Kikan",12}} };
            // A fresh chart and recorder per indicator means the polylines counted belong to that
            // indicator's chart alone, and the key names the failing one.
            foreach (var kv in prm)
                WithChart((cw, g) => {
                    var p = kv.Value;
                    // The flat array alternates name and value; an int value is typed INT and
                    // anything else DOUBLE, so Sigma1 1.0 becomes DOUBLE and the empty Vwap array
                    // gives an empty list.
                    var l = Enumerable.Range(0, p.Length / 2).Select(i => Tuple.Create((string)p[2 * i], Tuple.Create(p[2 * i + 1], p[2 * i + 1] is int ? TypeOfValue.INT : TypeOfValue.DOUBLE))).ToArray();
                    cw.AddIndicator(kv.Key, ListModule.OfArray(l), FSharpList<Tuple<string, bool>>.Empty, FSharpList<double>.Empty);
                    cw.Draw();
                    Assert.True(g.Polylines.Count > 0, kv.Key);
                });
        }

        [Fact]
        public void ReadingAtAnXGivesTheBarAndItsIndicatorValues() {
            WithChart((cw, g) => {
                cw.AddIndicator("RSI", ListModule.OfArray(new[] { Tuple.Create("Kikan", Tuple.Create((object)14, TypeOfValue.INT)) }), FSharpList<Tuple<string, bool>>.Empty, FSharpList<double>.Empty);
                cw.Draw();
                var main = cw.Chart.View.AllAreaInfos.Item1;
                // XYTransform is an F# function value, called here with null to get the forward
                // converters for the main area.
                var fwd = cw.Chart.View.AreaIntoToTransferSet(main).Value.XYTransform.Invoke(null);
                // Takes an x three internal units before the right end of the shown range and
                // converts it to a screen x.
                var x = fwd.XInterToUI.Invoke(cw.Chart.View.CurrentFromTo.Item2 - 3);
                // Exactly one reading is expected at that x, and its typed value must be a bar.
                var read = Assert.Single(cw.Chart.View.ValueFromX(x).Item1);
                Assert.IsType<TypedValue.ChDatumValue>(read.TypedValueOpt.Value.Item1);
                // closes only rise, so RSI reads 100
                var rsi = Assert.Single(read.CalcNodeVs);
                Assert.Equal("RSI", rsi.Item2.Name);
                // With no falling close in the series, RSI has no losses and so sits at its 100
                // ceiling.
                Assert.Equal(100.0, rsi.Item4, 6);
            });
        }

        [Fact]
        public void TheMainAreaTransformsRoundTripAndPutHigherPricesHigher() {
            WithChart((cw, g) => {
                cw.Draw();
                var main = cw.Chart.View.AllAreaInfos.Item1;
                var ts = cw.Chart.View.AreaIntoToTransferSet(main).Value;
                var fwd = ts.XYTransform.Invoke(null);
                var rev = ts.XYRevTransform.Invoke(null);
                // A price goes to internal units and then to a screen y; the reverse chain must
                // recover 150 to six decimals.
                double y150 = fwd.YInterToUI.Invoke(fwd.ValToInter.Invoke(150.0));
                Assert.Equal(150.0, rev.InterToVal.Invoke(rev.YUIToInter.Invoke(y150)), 6);
                // GetValueOnY must agree with the reverse transforms.
                Assert.Equal(150.0, cw.GetValueOnY(y150), 6);
                // The x axis must round trip as well, here at internal position 55.
                Assert.Equal(55.0, rev.XUIToInter.Invoke(fwd.XInterToUI.Invoke(55.0)), 6);
                // Screen y grows downward, so the higher price of 155 must map above, to a smaller
                // y than 150.
                Assert.True(fwd.YInterToUI.Invoke(fwd.ValToInter.Invoke(155.0)) < y150);
                Assert.InRange(y150, main.Rectangle.Top, main.Rectangle.Top + main.Rectangle.Height);
            });
        }

        [Fact]
        public void APeriodLongerThanTheDataEndsTheChartAtTheNewestBar() {
            WithChart((cw, g) => {
                cw.Draw();
                // 100 days asked of 60 bars (2020-01-01 .. 2020-02-29): from an earlier date to the last
                var r = cw.UpdatePortKikan(100).ToArray();
                // The period runs from an earlier start to the end, so exactly two values must
                // come back in rising order.
                Assert.Equal(2, r.Length);
                Assert.True(r[0] < r[1], r[0] + " " + r[1]);
                // The end is clamped to the last of the 60 bars, 59 days after the first, rather
                // than reaching 100 days out.
                Assert.Equal(20200229, r[1]);
            });
        }

        [Fact]
        public void AOneFingerDragRightScrollsTheChartBackInTime() {
            WithChart((cw, g) => {
                cw.Draw();
                // The controller wraps the chart, and TouchMgr turns start, move and end events
                // into gestures on it.
                var controller = Controller.createController(cw);
                var touches = new Controller.TouchMgr(controller);
                // The viewport is read through IHasViewport, before and after the gesture.
                var before = ((IHasViewport)cw.Chart.View).CurrentViewport.From;
                touches.TouchStart(ListModule.OfArray(new[] { new Controller.Touch(1, 200, 150) }));
                // One finger moves 100 pixels right, which should move the left edge of the
                // viewport to earlier bars.
                touches.TouchMove(ListModule.OfArray(new[] { new Controller.Touch(1, 300, 150) }));
                touches.TouchEnd(FSharpList<Controller.Touch>.Empty);
                var after = ((IHasViewport)cw.Chart.View).CurrentViewport.From;
                Assert.True(after < before, before + " -> " + after);
            });
        }

        [Fact]
        public void TwoFingersPinchingInShowMoreBars() {
            WithChart((cw, g) => {
                cw.Draw();
                var controller = Controller.createController(cw);
                var touches = new Controller.TouchMgr(controller);
                var vp0 = ((IHasViewport)cw.Chart.View).CurrentViewport;
                touches.TouchStart(ListModule.OfArray(new[] { new Controller.Touch(1, 200, 150), new Controller.Touch(2, 400, 150) }));
                // Both fingers move 50 pixels inward, so their gap falls from 200 to 100 pixels.
                touches.TouchMove(ListModule.OfArray(new[] { new Controller.Touch(1, 250, 150), new Controller.Touch(2, 350, 150) }));
                touches.TouchEnd(FSharpList<Controller.Touch>.Empty);
                var vp1 = ((IHasViewport)cw.Chart.View).CurrentViewport;
                // the fingers close from 200 to 100 pixels apart: twice the bars are shown
                Assert.Equal(2.0, (vp1.To - vp1.From) / (vp0.To - vp0.From), 1);
            });
        }

        [Fact]
        public void FedBarsAreLaidOutAndDrawnInsideTheChartSize() {
            WithChart((cw, g) => {
                cw.Draw();
                // candle bodies (the narrow fills), left to right: the newest bars are drawn at
                // the right, and as the closes rise their tops rise on screen
                var bodies = g.Filled.Where(r => r.Width < 100).OrderBy(r => r.Left).ToList();
                Assert.True(bodies.Count >= 10, bodies.Count.ToString());
                // Each body's top sits at its close, one higher per bar, so tops must strictly
                // rise on screen from left to right.
                for (int i = 1; i < bodies.Count; i++) Assert.True(bodies[i].Top < bodies[i - 1].Top);
                Assert.True(bodies.Last().Left + bodies.Last().Width <= 600);
                // Every body must lie inside the 400-high view.
                Assert.All(bodies, r => Assert.True(r.Top >= 0 && r.Top + r.Height <= 400));
                // y labels on the price range shown, x labels on the dates shown
                Assert.Contains("155", g.Strings);
                Assert.Contains("2/18", g.Strings);
            });
        }

        [Fact]
        public void TheSessionTableAnswersASymbolWhoseKindAndExchangeItDoesNotHoldWithNoSessions() {
            // The session table answers through a mailbox actor; the private _actor field is read
            // by reflection so a reply can be posted to it directly.
            var mgr = new MELSALIN.Model.SessionMgr();
            // What GetChartSession's reply posts: stocks on the Tokyo exchange, 9:00 for 390 minutes.
            var actor = (Microsoft.FSharp.Control.FSharpMailboxProcessor<MELSALIN.Model.SessionMgrMsg<Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>>)
                typeof(MELSALIN.Model.SessionMgr).GetField("_actor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mgr);
            // A session table is posted holding one key, a kind and exchange pair whose single
            // entry is a 9:00 session of 390 minutes.
            actor.Post(MELSALIN.Model.SessionMgrMsg<Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, Tuple<DateTime, Session[]>[]>.NewSMSessions(MapModule.OfArray(new[] {
                Tuple.Create(Tuple.Create(MELSALIN.Model.BaseDef.SecT.Kabushiki, MELSALIN.Model.BaseDef.ExchangeCode.Tse), new[] { Tuple.Create(new DateTime(1970, 1, 1), new[] { new Session(9, 0, 390) }) }) })));
            // a stock on the Nagoya exchange, which the table does not hold: its chart gets no sessions
            var nagoya = Microsoft.FSharp.Control.FSharpAsync.StartAsTask(((MELSALIN.Model.ISessionMgr)mgr).ToSessionAsync(MELSALIN.Model.BaseDef.SecT.Kabushiki, MELSALIN.Model.BaseDef.ExchangeCode.Nagoya), null, null);
            // The wait is bounded at five seconds, so an actor that never replies fails the test
            // instead of hanging it.
            Assert.True(nagoya.Wait(5000));
            // An exchange code missing from the table yields an empty session array rather than an
            // error.
            Assert.Empty(nagoya.Result);
        }
    }
}
