/*
 * Turns a series of closing prices into point-and-figure columns and draws them. ToPointFigure
 * seeds a first column from the first two closes, then folds the remaining data through
 * PFStepFactory and PFReversalStep, which either extend the current column or close it and open
 * one in the other direction. Each column is a tuple of direction, start time, base price, box
 * size and box count, and pfToMinMax turns one into a price range. PFDataRenderer supplies those
 * ranges for chart scaling and, through PFRenderClosure and renderPF, draws each column as X or O
 * marks at its array index.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Trading.Chart {
  public static partial class PFViewLib{
    public static DateTime dateTimeMinValue => App.Charting.PFViewHelpers.UnixEpoch;
    /// <summary>
    /// Reads data[0] and data[1] without a length check, so callers must pass at least two points;
    /// ToPointFigure ensures this.
    /// </summary>
    internal static Tuple<bool, DateTime, decimal, decimal, int>[] BuildPointFigure(SeriesData.ChDatum[] data, decimal box, decimal compRNum, Unit unitVar) {
      // Equal first and second closes start a rising column.
      var trend = System.Convert.ToDecimal(data[0].close) <= System.Convert.ToDecimal(data[1].close);
      var tupledArg = Utils.toMinMax<decimal>(System.Convert.ToDecimal(data[0].close), System.Convert.ToDecimal(data[1].close));
      var x1 = tupledArg.Item1;
      var x2 = tupledArg.Item2;
      // Widens the two closes outward to whole boxes; with box 1, x1 10.3 and x2 12.6 become 10
      // and 13, giving 3 boxes.
      var tupledArg1 = new Tuple<decimal, decimal>(box * System.Math.Floor(x1 / box), box * System.Math.Ceiling(x2 / box));
      var x1n = tupledArg1.Item1;
      var x2n = tupledArg1.Item2;
      // The box count is the same either way; only the base differs, being the low end for a
      // rising column and the high end for a falling one.
      var tupledArg2 = trend ? (new Tuple<decimal, int>(x1n, (int)((x2n - x1n) / box))) : (new Tuple<decimal, int>(x2n, (int)((x2n - x1n) / box)));
      var baseV = tupledArg2.Item1;
      var baseI = tupledArg2.Item2;
      // Folds over indices 2 to Length-1 inclusive, so for exactly two points the range is empty
      // and the seed column is returned alone. The state pairs the open column with the closed
      // columns, newest first.
      var tupledArg3 = ListModule.Fold<SeriesData.ChDatum, Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>>(new PFStepFactory(box, compRNum), new Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>(new Tuple<bool, DateTime, decimal, decimal, int>(trend, data[0].datumTime, baseV, box, baseI), FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>.Empty), ListModule.Map<int, SeriesData.ChDatum>(new DatumLookup(data), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(2, 1, data.Length - 1)))));
      var pfList = tupledArg3.Item2;
      var last = tupledArg3.Item1;
      // The open column is put back at the head before reversing, so the array runs oldest first
      // and ends with the still-open column.
      return ArrayModule.OfList<Tuple<bool, DateTime, decimal, decimal, int>>(ListModule.Reverse<Tuple<bool, DateTime, decimal, decimal, int>>(FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>.Cons(last, pfList)));
    }
    public static Tuple<bool, DateTime, decimal, decimal, int>[] ToPointFigure(SeriesData.ChDatum[] data, decimal reverseNum, decimal box) {
      // The reversal threshold adds one box to reverseNum; with reverseNum 3 a reversal needs the
      // price beyond four boxes from the column's extreme.
      var comprnum = reverseNum + System.Convert.ToDecimal(1);
      return (data.Length >= 2) ? (BuildPointFigure(data, box, comprnum, null)) : (new Tuple<bool, DateTime, decimal, decimal, int>[0]);
    }
    internal class FunctionComposer : FSharpFunc<double, double> {
      public FSharpFunc<double, double> First;
      public FSharpFunc<double, double> Second;
      internal FunctionComposer(FSharpFunc<double, double> first, FSharpFunc<double, double> second) {
        this.First = first;
        this.Second = second;
      }
      /// <summary>
      /// Applies First, then Second; renderPF uses this to map a price to an intermediate value and
      /// then to a UI y.
      /// </summary>
      public override double Invoke(double x) {
        return this.Second.Invoke(this.First.Invoke(x));
      }
    }
    internal partial class PFColumnDrawer : OptimizedClosures.FSharpFunc<int, Tuple<bool, DateTime, decimal, decimal, int>, Unit> {
      public MisaNo.UI.IGraphics Graphics;
      public BaseTypes.XYTransform trans;
      public FSharpFunc<double, double> ToUiY;
      public double ColumnWidth;
      public MisaNo.UI.Pen UpPen;
      public MisaNo.UI.Pen downPen;
      internal PFColumnDrawer(MisaNo.UI.IGraphics graphics, BaseTypes.XYTransform trans, FSharpFunc<double, double> toUiY, double columnWidth, MisaNo.UI.Pen upPen, MisaNo.UI.Pen downPen) {
        this.Graphics = graphics;
        this.trans = trans;
        this.ToUiY = toUiY;
        this.ColumnWidth = columnWidth;
        this.UpPen = upPen;
        this.downPen = downPen;
      }
      /// <summary>
      /// Column i: a rising column is a stack of X marks, a falling one a stack of O marks, one
      /// per box from its low to its high.
      /// </summary>
      public override Unit Invoke(int i, Tuple<bool, DateTime, decimal, decimal, int> col) {
        // Columns are placed by their index in the array, not by their start time.
        double x = this.trans.XInterToUI.Invoke((double)i);
        Tuple<double, double> mm = PFViewLib.pfToMinMax<DateTime>(col.Item1, col.Item2, col.Item3, col.Item4, col.Item5);
        double box = (double)col.Item4;
        double half = this.ColumnWidth * 0.4;
        // The half-box margin keeps rounding in the decimal-to-double values from adding an extra
        // mark, so count marks are drawn; base 10, box 1, count 3 draws at 10, 11 and 12.
        for (double lo = mm.Item1; lo < mm.Item2 - box / 2.0; lo += box) {
          double y1 = this.ToUiY.Invoke(lo), y2 = this.ToUiY.Invoke(lo + box);
          // Min and Abs make each box's rectangle correct whichever way the UI y axis runs.
          double top = Math.Min(y1, y2), h = Math.Abs(y1 - y2);
          if (col.Item1) {
            // Two crossing diagonals form the X, spanning 0.8 of the column width.
            this.Graphics.DrawLine(this.UpPen, x - half, top, x + half, top + h);
            this.Graphics.DrawLine(this.UpPen, x - half, top + h, x + half, top);
          } else {
            this.Graphics.DrawEllipse(this.downPen, x - half, top, half * 2.0, h);
          }
        }
        // Returning null stands for F# unit.
        return null;
      }
    }

    /// <summary>A column's value range: from its base up (rising) or down (falling) by its boxes.</summary>
    internal static Tuple<double, double> pfToMinMax<a>(bool isUp, a dt, decimal baseV, decimal box, int cnt) {
      // A falling column with base 12, box 1 and count 3 spans 9 to 12; a rising one with the same
      // values spans 12 to 15.
      double b = (double)baseV, span = (double)(box * cnt);
      return isUp ? new Tuple<double, double>(b, b + span) : new Tuple<double, double>(b - span, b);
    }

    /// <summary>Draws every column with the plot's up and down colours and width.</summary>
    internal static void renderPF(MisaNo.UI.IGraphics g, Tuple<bool, DateTime, decimal, decimal, int>[] cols, PFPlot plot, BaseTypes.XYTransform trans) {
      MisaNo.UI.IUIContext ui = Environment._uiContext.contents;
      // Pens are created anew on each render from the plot's current colours and width.
      MisaNo.UI.Pen up = ui.CreatePen(plot.upColorSource.Invoke(null), plot.plotWidth);
      MisaNo.UI.Pen down = ui.CreatePen(plot.downColorSource.Invoke(null), plot.plotWidth);
      FSharpFunc<double, double> toUiY = new FunctionComposer(trans.ValToInter, trans.YInterToUI);
      // The column width is the UI width of one index unit, so adjacent columns sit one width
      // apart.
      OptimizedClosures.FSharpFunc<int, Tuple<bool, DateTime, decimal, decimal, int>, Unit> draw = new PFColumnDrawer(g, trans, toUiY, trans.XInterRangeToUIRange.Invoke(1.0), up, down);
      for (int i = 0; i < cols.Length; i++) draw.Invoke(i, cols[i]);
    }
    internal class DatumLookup : FSharpFunc<int, SeriesData.ChDatum> {
      public SeriesData.ChDatum[] data;
      internal DatumLookup(SeriesData.ChDatum[] data) {
        this.data = data;
      }
      public override SeriesData.ChDatum Invoke(int i) {
        return this.data[i];
      }
    }
    internal class PFReversalStep : FSharpFunc<SeriesData.ChDatum, Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>> {
      public decimal box;
      public decimal compRNum;
      public Tuple<bool, DateTime, decimal, decimal, int> last;
      public FSharpList<Tuple<bool, DateTime, decimal, decimal, int>> pfList;
      internal PFReversalStep(decimal box, decimal compRNum, Tuple<bool, DateTime, decimal, decimal, int> last, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>> pfList) {
        this.box = box;
        this.compRNum = compRNum;
        this.last = last;
        this.pfList = pfList;
      }
      /// <summary>
      /// Extends the open column in its own direction or, on a large enough move against it, closes
      /// it and starts the opposite column; otherwise the state passes through unchanged.
      /// </summary>
      public override Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>> Invoke(SeriesData.ChDatum datum) {
        var baseV = this.last.Item3;
        var count = this.last.Item5;
        var rising = this.last.Item1;
        var startTime = this.last.Item2;
        var price = System.Convert.ToDecimal(datum.close);
        if (rising) {
          var top = baseV + this.box * System.Convert.ToDecimal(count);
          // Extension needs the close strictly above one box past the top; with base 10, count 3,
          // box 1, top is 13, and a close of 14.7 floors to 14, giving count 4.
          if (top + this.box < price) {
            var newTop = this.box * System.Math.Floor(price / this.box);
            return Tuple.Create(Tuple.Create(true, startTime, baseV, this.box, (int)(System.Math.Abs(baseV - newTop) / this.box)), this.pfList);
          }
          // With top 13, box 1 and compRNum 4, a close of 8.2 is below 9, so a falling column
          // starts one box under the old top at 12, down to ceil(8.2) = 9, count 3, and the old
          // column is pushed onto the list.
          if (top - this.box * this.compRNum > price) {
            var newBase = top - this.box;
            var newBottom = this.box * System.Math.Ceiling(price / this.box);
            return Tuple.Create(Tuple.Create(false, datum.datumTime, newBase, this.box, (int)(System.Math.Abs(newBase - newBottom) / this.box)), FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>.Cons(this.last, this.pfList));
          }
          // Moves too small for either rule leave the column and list untouched.
          return Tuple.Create(this.last, this.pfList);
        }
        var bottom = baseV - this.box * System.Convert.ToDecimal(count);
        // Mirror of the rising case: extension floors the count by rounding the price up to a box,
        // so partial boxes never count.
        if (bottom - this.box > price) {
          var newBottom = this.box * System.Math.Ceiling(price / this.box);
          return Tuple.Create(Tuple.Create(false, startTime, baseV, this.box, (int)(System.Math.Abs(baseV - newBottom) / this.box)), this.pfList);
        }
        // Reversal up starts one box above the bottom and stamps the column with this datum's
        // time.
        if (bottom + this.box * this.compRNum < price) {
          var newBase = bottom + this.box;
          var newTop = this.box * System.Math.Floor(price / this.box);
          return Tuple.Create(Tuple.Create(true, datum.datumTime, newBase, this.box, (int)(System.Math.Abs(newBase - newTop) / this.box)), FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>.Cons(this.last, this.pfList));
        }
        return Tuple.Create(this.last, this.pfList);
      }
    }
    /// <summary>
    /// Given the fold state, returns a step function for the next datum, so the fold applies it to
    /// the state and then to the datum.
    /// </summary>
    internal class PFStepFactory : FSharpFunc<Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>, FSharpFunc<SeriesData.ChDatum, Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>>> {
      public decimal box;
      public decimal compRNum;
      internal PFStepFactory(decimal box, decimal compRNum) {
        this.box = box;
        this.compRNum = compRNum;
      }
      public override FSharpFunc<SeriesData.ChDatum, Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>>> Invoke(Tuple<Tuple<bool, DateTime, decimal, decimal, int>, FSharpList<Tuple<bool, DateTime, decimal, decimal, int>>> tupledArg) {
        return new PFReversalStep(this.box, this.compRNum, tupledArg.Item1, tupledArg.Item2);
      }
    }
    public class PFDataRenderer : BaseTypes.INodeRenderer {
      internal FSharpFunc<Unit, PFPlot> plotF;
      internal FSharpFunc<Unit, Tuple<bool, DateTime, decimal, decimal, int>[]> dataF;
      internal PFDataRenderer(FSharpFunc<Unit, PFPlot> plotF, FSharpFunc<Unit, Tuple<bool, DateTime, decimal, decimal, int>[]> dataF)
      {
          this.plotF = plotF;
          this.dataF = dataF;
      }
      /// <summary>
      /// Asks Utils.indCalcMinMax for the value range over fromTo, using PFRangeMapper to turn each
      /// column into its low and high prices.
      /// </summary>
      Tuple<double, double> BaseTypes.INodeRenderer.CalcMinMax(Tuple<double, double> fromTo) {
        var datD = this.dataF.Invoke(null);
        return Utils.indCalcMinMax<Tuple<bool, DateTime, decimal, decimal, int>>(this.dataF.Invoke(null), fromTo.Item1, fromTo.Item2, new PFRangeMapper());
      }
      FSharpFunc<MisaNo.UI.IGraphics, Unit> BaseTypes.INodeRenderer.ToRender(BaseTypes.XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF) {
        // The returned closure fetches data and plot only when it is invoked, not when it is
        // created.
        return new PFRenderClosure(this, trans);
      }
    }
    internal class PFRangeMapper : FSharpFunc<Tuple<bool, DateTime, decimal, decimal, int>, Tuple<double, double>> {
      internal PFRangeMapper() {
      }
      public override Tuple<double, double> Invoke(Tuple<bool, DateTime, decimal, decimal, int> tupledArg) {
        // Adapts pfToMinMax to take a whole column tuple, as indCalcMinMax needs.
        return PFViewLib.pfToMinMax<DateTime>(tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4, tupledArg.Item5);
      }
    }
    internal partial class PFRenderClosure : FSharpFunc<MisaNo.UI.IGraphics, Unit> {
      public PFDataRenderer @this;
      public BaseTypes.XYTransform trans;
      internal PFRenderClosure(PFDataRenderer @this, BaseTypes.XYTransform trans)
      {
          this.@this = @this;
          this.trans = trans;
      }
      public override Unit Invoke(MisaNo.UI.IGraphics g) {
        // Re-invokes dataF and plotF on every draw, so changes in data or plot settings show on
        // the next render.
        PFViewLib.renderPF(g, this.@this.dataF.Invoke(null), this.@this.plotF.Invoke(null), this.trans);
        return null;
      }
    }
  }
}
