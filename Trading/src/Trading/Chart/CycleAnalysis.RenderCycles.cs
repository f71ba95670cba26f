/*
 * Draws cycle-analysis bands in a chart's main area. cycleAnalysisRenderF finds the visible index
 * range and filters tenkan values to it. It then builds a cycle list bracketed by two placeholder
 * entries and hands it to renderCycles. renderCycles draws up to three rows (low, high, all), each
 * with rectangles between consecutive matching cycles, through curried F# render functions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Trading.Chart.ProcessorBase;
using MisaNo;
using static Trading.Chart.BaseTypes;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using System.Diagnostics;
using MisaNo.SeriesData;
using Trading.SeriesData;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart {
  public static partial class CycleAnalysis {
    public partial class CycleAnaProc {
      /// <summary>
      /// Needs at least one entry in cycles, since cycles[0] is read unguarded. The first and last
      /// entries act as range ends, and only the entries between them pick a row. Each row keeps
      /// its own previous cycle, so a rectangle spans from that row's last matching cycle to the
      /// current one.
      /// </summary>
      [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 1, 1 })]
      internal void renderCycles(IView view, Font font, FSharpFunc<String, Color> colorF, AreaInfo aInfo, List<CycleAnaVal> cycles, IGraphics g) {
        bool tVal = true;
        Stopwatch timer = Stopwatch.StartNew();

        // Colors come from the caller's lookup by fixed key. Fill brushes reuse the hue with alpha
        // 50, so fills are translucent while outlines and text stay opaque.
        Color highC = colorF.Invoke("CycleHigh");
        Color lowC = colorF.Invoke("CycleLow");
        Color highFC = colorF.Invoke("CycleHighFont");
        Color lowFC = colorF.Invoke("CycleLowFont");

        Pen highPen = Environment._uiContext.contents.CreatePen(highC, 2);
        Pen lowPen = Environment._uiContext.contents.CreatePen(lowC, 2);
        Color highBc = Color.FromArgb(50, highC);
        Color lowBc = Color.FromArgb(50, lowC);
        SolidBrush highBrush = Environment._uiContext.contents.CreateSolidBrush(highBc);
        SolidBrush lowBrush = Environment._uiContext.contents.CreateSolidBrush(lowBc);
        SolidBrush highFBrush = Environment._uiContext.contents.CreateSolidBrush(highFC);
        SolidBrush lowFBrush = Environment._uiContext.contents.CreateSolidBrush(lowFC);

        // These flags are F# functions over unit, which is passed here as null.
        var dispAll = dispAllF.Invoke(null);
        var dispHigh = dispHighF.Invoke(null);
        var dispLow = dispLowF.Invoke(null);
        RectangleF mf = aInfo.Bounds;
        // Row height grows with the font: size 12 gives 14, size 13 gives 15, size 16 gives 16.
        double H = 14;
        if (font.Size >= 16)
          H += 2;
        else if (font.Size >= 13)
          H += 1;

        // Each row gets its own y value, counting down from the area height. With H=14, h=100 and
        // low and high both shown: low 100, high 86, all 72. With only high shown, high is 100 and
        // all is 86.
        var h = mf.Height;
        var h2 = h - (dispLow == tVal ? (dispHigh == tVal ? H : 0) : 0);
        var h3 = h2 - ((dispHigh == tVal) ? H : (dispAll == tVal) ? H : 0);

        CycleAnaVal oneC = cycles[0];
        CycleAnaVal lastC = cycles[0];
        CycleAnaVal theLastC = cycles[0];

        // Feeds the curried render function its arguments in two InvokeFast batches: first
        // graphics, area, both cycles and y, then row height, font and the three drawing tools.
        Action<FSharpFunc<IGraphics, FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>>, CycleAnaVal, CycleAnaVal, double, SolidBrush, Pen, SolidBrush> renderRect =
          (renderF, obj1, obj2, y, brush1, pen1, brush2) =>
            FSharpFunc<double, Font>.InvokeFast(FSharpFunc<IGraphics, AreaInfo>.InvokeFast(renderF, g, aInfo, obj1, obj2, y), H, font, brush1, pen1, brush2);

        // Skips the entries at both ends; with only two entries this loop does nothing and only
        // the closing rectangles below are drawn.
        for (int i = 1; i <= cycles.Count - 2; i++) {
          Tenkan.TenkanVal link = cycles[i].TenkanLink;
          if (dispLow == tVal && !link.isTen) {
            renderRect(new GraphicsChainFactory(this), lastC, cycles[i], h, lowBrush, lowPen, lowFBrush);
            lastC = cycles[i];
          }
          if (dispHigh == tVal && link.isTen == tVal) {
            renderRect(new GraphicsStage(this), oneC, cycles[i], h2, highBrush, highPen, highFBrush);
            oneC = cycles[i];
          }
          if (dispAll == tVal) {
            var dayUp = link.isTen == tVal;
            // The all row colors each rectangle by whether the cycle ending it is a tenkan (high
            // colors) or not (low colors).
            renderRect(new CycleEndRenderer(this), theLastC, cycles[i], h3, dayUp ? highBrush : lowBrush, dayUp ? highPen : lowPen, dayUp ? highFBrush : lowFBrush);
            theLastC = cycles[i];
          }
        }

        if (dispLow == tVal) {
          renderRect(new GraphicsStepClosure(this), lastC, cycles[cycles.Count - 1], h, lowBrush, lowPen, lowFBrush);
        }
        if (dispHigh == tVal) {
          renderRect(new GraphicsClosure(this), oneC, cycles[cycles.Count - 1], h2, highBrush, highPen, highFBrush);
        }
        if (dispAll == tVal) {
          // The tail takes colors opposite to the last cycle drawn: after a tenkan cycle it uses
          // low colors, and the reverse.
          var dayUp = theLastC.TenkanLink.isTen == tVal;
          renderRect(new AllCycleTailRenderer(this), theLastC, cycles[cycles.Count - 1], h3, dayUp ? lowBrush : highBrush, dayUp ? lowPen : highPen, dayUp ? lowFBrush : highFBrush);
        }
      }

      /// <summary>
      /// Returns Some of the node's index-to-coordinate function and the node when the view is a
      /// TSView or TByTView and the option is Some. Otherwise it returns null, which is F#'s None.
      /// </summary>
      internal FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>> ResolveNodeIndexMap(IView view, FSharpOption<SymbolDataNode> dNodeOpt) {
        TSView tSView = view as TSView;
        if (tSView != null && dNodeOpt != null) {
          var some = dNodeOpt as Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode>;
          var view1 = tSView;
          return FSharpOption<Tuple<FSharpFunc<int, double>,SymbolDataNode>>.Some(new Tuple<FSharpFunc<int,double>,SymbolDataNode>(view1.NodeToIndToInter.Invoke(some.Value), some.Value));
        }
        else {
          TByTView view2 = view as TByTView;
          if (view2 != null && dNodeOpt != null) {
            var some = dNodeOpt as Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode>;
            var view1 = view2;
            return FSharpOption<Tuple<FSharpFunc<int, double>,SymbolDataNode>>.Some(new Tuple<FSharpFunc<int,double>,SymbolDataNode>(view1.NodeToIndToInter.Invoke(some.Value), some.Value));
          }
        }
        return null;
      }

      /// <summary>
      /// Draws only for a TSView whose area is the main area and whose node holds a non-empty
      /// ChDatumSerPair series; every other case returns without drawing.
      /// </summary>
      [CompilationArgumentCounts(new[] { 1, 1, 1, 1, 2, 1 })]
      internal void cycleAnalysisRenderF(IView view, Font font, FSharpFunc<String, Color> colorF, IDataEventProc tenkanProc, AreaInfo aInfo, XYTransform trans, IGraphics g) {
        var proc = this;
        TSView view1 = view as TSView;
        if (view1 != null) {
          TSView tSView = view1;
          var areaProperty = aInfo.PropertyValue;
          if (areaProperty is AreaProperty.MainAProp) {
            var mainAProp = (BaseTypes.AreaProperty.MainAProp)areaProperty;
            var item1 = mainAProp.item1;
            FSharpOption<SymbolDataNode> dNode1 = Microsoft.FSharp.Core.FSharpOption<SymbolDataNode>.Some(item1);
            FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>> firstOption = this.ResolveNodeIndexMap(view, dNode1);
            if (firstOption != null) {
              FSharpFunc<int, double> indToInter = firstOption.Value.Item1;
              var dNode = firstOption.Value.Item2;
              var item3 = dNode.seriesPair;
              if (item3.Tag == 1) {
                var chDatumSerPair = (ProcessorBase.TypedSeriesPair.ChDatumSerPair)item3;
                var item4 = chDatumSerPair.item;
                var chDatumSeries = item4.series;
                if (item4.series.count() > 0) {
                  var cst = dNode.eventProcs;
                  var fSharpList1 = FSharpList<IDataEventProc>.Empty;
                  // A node with no event processors gets tenkanProc set as the view's only
                  // processor, so the tenkan values read next have a source.
                  if ((cst.Equals(fSharpList1, LanguagePrimitives.GenericEqualityComparer))) {
                    view.UpdateProcList(FSharpList<IDataEventProc>.Cons(tenkanProc, FSharpList<IDataEventProc>.Empty));
                  }
                  var uiTenkans = ((Tenkan.TenkanProc<IComparable>)(tenkanProc))._uiTenkans;
                  var timer = Stopwatch.StartNew();
                  var left = aInfo.Bounds.Left;
                  var right = aInfo.Bounds.Left + aInfo.Bounds.Width;
                  // Finds the first and last series indices whose screen x, mapped through
                  // indToInter then trans.ctm, lies between the area's left and right edges; null
                  // means none are visible.
                  var findRange = Utils.findSerIRange<double>(left, right, new IndexToValueComposition(indToInter, trans.ctm)
                     , 0, chDatumSeries.count() - 1);
                  if (findRange != null) {
                    var iRange = findRange.Value;
                    var iS = iRange.Item1;
                    var iE = iRange.Item2;
                    var time1 = chDatumSeries.item(iS).datumTime;
                    var time2 = chDatumSeries.item(iE).datumTime;
                    // Keeps only tenkan values between the times of the first and last visible
                    // items.
                    var lineTenkans = ListModule.Filter<Tenkan.TenkanVal>((Microsoft.FSharp.Core.FSharpFunc<Tenkan.TenkanVal,bool>)new DateRangeFilter(time1, time2)
                       , uiTenkans);
                    var firstU = trans.ctm.Invoke(indToInter.Invoke(iE));
                    var cycles = new List<CycleAnalysis.CycleAnaVal>();
                    // Opening placeholder at iE, with an early date and isTen false. The closing
                    // one at iS is added only after the clipped step, so any entries
                    // CycleClipRegion appends to cycles fall between the two.
                    cycles.Add(new CycleAnalysis.CycleAnaVal(iE, new Tenkan.TenkanVal(new DateTime(1000, 1, 1), 0.0, false, 0.0), firstU));
                    // One entry per item, offset by _shiftCnt: count 5 with _shiftCnt 3 gives 3
                    // through 7.
                    var sortedChDatumIndSeq = Operators.CreateSequence(
                       Operators.OperatorIntrinsics.RangeInt32(chDatumSeries._shiftCnt, 1, chDatumSeries.count() - 1 + chDatumSeries._shiftCnt))
                       .ToArray();
                    RenderUtil.clip(g, new CycleClipRegion(trans, indToInter, chDatumSeries, lineTenkans, cycles, sortedChDatumIndSeq), aInfo.Bounds);
                    var lastU = trans.ctm.Invoke(indToInter.Invoke(iS));
                    cycles.Add(new CycleAnalysis.CycleAnaVal(iS, new Tenkan.TenkanVal(new DateTime(3000, 1, 1), 0.0, false, 0.0), lastU));
                    proc.renderCycles(view, font, colorF, aInfo, cycles, g);
                    // The timing is logged only when dumpViewCoreRenderer is set.
                    var string1 = "cycleAnalysisRenderF took" + timer.ElapsedMilliseconds;
                    if (Environment.dumpViewCoreRenderer)
                      Log.logF.Invoke(string1);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Optimized five-argument closure. Applying the area, two cycles, y and height returns a
    /// CycleRectClosure that holds them together with the graphics and the owning processor, and
    /// then takes font, brush, pen and brush.
    /// </summary>
    internal class CycleAnaContext : OptimizedClosures.FSharpFunc<AreaInfo, CycleAnaVal, CycleAnaVal, double, double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> {
        internal CycleAnaContext(IGraphics Graphics, CycleAnaProc Owner)
        {
            this.Graphics = Graphics;
            this.Owner = Owner;
        }

      public IGraphics Graphics;
      public CycleAnaProc Owner;

      public override FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Invoke(AreaInfo aInfo, CycleAnaVal obj1, CycleAnaVal obj2, double y, double h) {
        return new CycleRectClosure(Graphics, Owner, this, aInfo, obj1, obj2, y, h);
      }
    }
  }
}
