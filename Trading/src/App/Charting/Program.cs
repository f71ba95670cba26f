/*
 * Supplies the F# function objects and helpers that a ChartWrap hands to the chart library, and
 * most of them are closures over a ChartWrap, a key or a few drawing settings. Colors are resolved
 * late: the color thunks keep the ChartWrap and read its _colorF, _indColorF or _mdnIndColorF only
 * when invoked, so a lookup installed later is picked up by thunks built earlier.
 * MakeIndicatorPlot and ColorOverrideFunc choose a bar, circle or line plot from an indicator key
 * and a series key. The drawing-item factories turn a clicked AbsolutePoint into an item and its
 * handler. Render handlers attach to a Chart's RenderEvt, and DrawLoopAsync with DrawRequestCheck
 * paces redraws through the shared drawReq and drawing flags.
 */
using System;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;
using MisaNo.UI;
using MisaNo.Util;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Trading.Chart;
using ChartWrap = Trading.Chart.Proto.ChartWrap;
using Id = MisaNo.Util.Util.Id;

namespace App.Charting
{
  static partial class ChartFunctions
  {   
    /// <summary>
    /// Squares the close of bar i, so a close of 12.5 gives 156.25. i must be a valid index of ser,
    /// and the indexer is read twice.
    /// </summary>
    internal static double CloseSquared(Series<ChDatum> ser, int i)
    {
        return ser[i].Close * ser[i].Close;
    }

    /// <summary>
    /// Chooses the plot style for one series of an indicator, where key names the indicator and
    /// skey the series. Only Plot is replaced; BindSeriesKeys, Enable and Name are copied from
    /// sPlot. string.Equals is case-sensitive, and a null key or skey fails to match. For example,
    /// key "Parabolic" with skey "Parabolic" gives a circle plot of size 5.0, while the same key
    /// with any other skey falls through to the line plot at the end.
    /// </summary>
    internal static SeriesPlotInfo MakeIndicatorPlot(string skey, double ltype, string key, SeriesPlotInfo sPlot, Unit unitVar)
    {
      // flag is true only when the volume-average key is paired with the "Volume" series.
      bool flag;
      if (string.Equals(key, "VolumeMa3"))
        flag = string.Equals(skey, "Volume");
      else
        flag = false;
      // ltype goes into the last argument of the bar plot, as it does for the line plot below; the
      // circle plots use a fixed 5.0 in that place.
      if (flag)
        return new SeriesPlotInfo(sPlot.BindSeriesKeys, SeriesPlot.NewBarPlot(CalcIndInfo.nullV, new ChartFunctions.TransparentColorFuncA(), ltype), sPlot.Enable, sPlot.Name);
      bool flag1;
      if (string.Equals(key, "Parabolic"))
        flag1 = string.Equals(skey, "Parabolic");
      else
        flag1 = false;
      if (flag1)
        return new SeriesPlotInfo(sPlot.BindSeriesKeys, SeriesPlot.NewCirclePlot(CalcIndInfo.nullV, new ChartFunctions.TransparentColorFuncB(), 5.0), sPlot.Enable, sPlot.Name);
      bool flag2;
      // For "ParabolicDiv", either the "CircleBuy" or the "CircleSell" series qualifies. Any other
      // series of that indicator falls through to the line plot.
      if (string.Equals(key, "ParabolicDiv"))
      {
        if (!string.Equals(skey, "CircleBuy"))
          flag2 = string.Equals(skey, "CircleSell");
        else
          flag2 = true;
      }
      else
        flag2 = false;
      if (flag2)
        return new SeriesPlotInfo(sPlot.BindSeriesKeys, SeriesPlot.NewCirclePlot(CalcIndInfo.nullV, new ChartFunctions.TransparentColorFuncC(), 5.0), sPlot.Enable, sPlot.Name);
      // Covers every other key and series pair, including null keys.
      return new SeriesPlotInfo(sPlot.BindSeriesKeys, SeriesPlot.NewLinePlot(CalcIndInfo.nullV, new ChartFunctions.TransparentColorFuncD(), ltype), sPlot.Enable, sPlot.Name);
    }
  
    /// <summary>
    /// Packs a date into an int whose digits read year, then month, then day. Month and day are
    /// each padded to two digits: month 3 and day 12 contribute "03" and "12", so a four-digit year
    /// gives an eight-digit value. Comparing two such values orders them the way the dates are
    /// ordered. The time of day is dropped, so any two DateTime values on the same day map to the
    /// same int.
    /// </summary>
    internal static int DateToInt(DateTime tm)
    {
      // The padding matters. Without it, month 1 day 12 and month 11 day 2 would both put "112"
      // after the year.
      return LanguagePrimitives.ParseInt32(tm.Year.ToString() + (tm.Month >= 10 ? tm.Month.ToString() : "0" + tm.Month.ToString()) + (tm.Day >= 10 ? tm.Day.ToString() : "0" + tm.Day.ToString()));
    }

    /// <summary>
    /// Returns true only when findSerIRange finds a range in the main area and the index span tied
    /// to startDate and endDate covers at least 25 bars. Both dates are expected in the DateToInt
    /// form.
    /// </summary>
    internal static bool HasEnoughBars(int startDate, int endDate, FSharpFunc<int, double> indToInter, Series<ChDatum> ser, AreaInfo mainAI, XYTransform trans, Unit unitVar)
    {
      FSharpOption<Tuple<int, int>> optionRV1;
      // The search runs between the left and right edges of mainAI's rectangle, over indices 0 to
      // Count - 1. It maps each index to a UI x position by applying indToInter and then
      // trans.XInterToUI.
      optionRV1 = Utils.findSerIRange<double>(mainAI.Rectangle.Left, mainAI.Rectangle.Left+mainAI.Rectangle.Width, new ChartFunctions.ComposedIndexToUiD(indToInter, trans.XInterToUI), 0, ser.Count - 1);
      // F# represents None as null, so a null result means no range was found and the method
      // returns false at the end.
      if (optionRV1 != null)
      {
        Tuple<int, int> tuple = optionRV1.Value;
        int num1 = tuple.Item1;
        int num2 = tuple.Item2;
        // Before the scan, the start index defaults to the last index of the found range and the
        // end index to the first. A date that matches no bar therefore leaves that range bound in
        // place.
        int num3 = num2;
        int num4 = num1;
        // Scans every bar of the series, not only the found range, and compares each bar's date
        // with both targets. When several bars share a date, the last one wins.
        foreach (int index in Microsoft.FSharp.Collections.SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0, 1, ser.Count - 1))))
        {
          // Each bar's DatumTime is converted to the same digit form as startDate and endDate, so
          // only the calendar day is compared.
          int num5 = ChartFunctions.DateToInt(ser[index].DatumTime);
          if (num5 == startDate)
            num3 = index;
          if (num5 == endDate)
            num4 = index;
        }
        bool flag = true;
        if (num3 < 0 || num4 < 0)
          return false;
        int num6 = num3;
        int num7 = num4;
        int num8 = num7;
        int num9 = num6;
        int num10 = num8;
        int num11 = num10;
        // The span is counted inclusively from the end index to the start index. Start 40 and end
        // 10 give 40 - 10 + 1 = 31 and pass, while start 30 and end 10 give 21 and fail. A start
        // index below the end index gives a count of zero or less and also fails.
        if (num9 - num11 + 1 < 25)
          return false;
        return flag;
      }
      return false;
    }

    /// <summary>
    /// Returns a thunk that looks up key k in the wrap's _colorF each time it runs, instead of a
    /// color fixed at this point.
    /// </summary>
    internal static FSharpFunc<Unit, Color> MakeColorGetter(ChartWrap @this, string k)
    {
      ChartWrap chartWrap = @this;
      return new ChartFunctions.ColorKeyFunc(k, chartWrap);
    }

    /// <summary>
    /// Rebuilds every plot in serPlots through the wrap's updateSerColor. Each call gets indColorF,
    /// indKey, the plot's bound keys and its current plot. List order and the other plot fields are
    /// kept.
    /// </summary>
    internal static FSharpList<SeriesPlotInfo> MapSeriesPlots(ChartWrap @this, FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>> indColorF, string indKey, FSharpList<SeriesPlotInfo> serPlots)
    {
      ChartWrap chartWrap = @this;
      return Microsoft.FSharp.Collections.ListModule.Map<SeriesPlotInfo, SeriesPlotInfo>(new ChartFunctions.UpdateSerColorFunc(indColorF, indKey, chartWrap), serPlots);
    }

    /// <summary>
    /// Builds a lookup from key pair to thunk that is bound to nIdV. Every thunk it returns passes
    /// nIdV and its key pair to _mdnIndColorF when invoked.
    /// </summary>
    internal static FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>> MakeIndColorLookup(ChartWrap @this, int nIdV)
    {
      ChartWrap chartWrap = @this;
      return new ChartFunctions.MdnColorPairFunc(nIdV, chartWrap);
    }
  
    /// <summary>
    /// Returns its IndicatorInfo unchanged, so it can be used wherever a function over
    /// IndicatorInfo is expected.
    /// </summary>
    internal class IdentityIndicatorFunc : FSharpFunc<IndicatorInfo, IndicatorInfo>
    {
      internal IdentityIndicatorFunc()
      {
      }

      public override IndicatorInfo Invoke(IndicatorInfo x)
      {
        return x;
      }
    }

    /// <summary>
    /// Single-key color function that reports an error. Each call writes a line through
    /// MisaNo.Log.logF and returns the same fixed color, whatever the key.
    /// </summary>
    internal class MissingColorFallback : FSharpFunc<string, Color>
    {
      internal MissingColorFallback()
      {
      }

      public override Color Invoke(string _arg1)
      {
        MisaNo.Log.logF.Invoke("[Error]ChartWrap:_colorF isn't set");
        return new Color((byte) 200, byte.MaxValue, (byte) 0, (byte) 0);
      }
    }

    /// <summary>
    /// Same behaviour for a lookup keyed by a string pair; the pair is ignored.
    /// </summary>
    internal class MissingIndColorFallback : FSharpFunc<Tuple<string, string>, Color>
    {
      internal MissingIndColorFallback()
      {
      }

      public override Color Invoke(Tuple<string, string> _arg2)
      {
        MisaNo.Log.logF.Invoke("[Error]ChartWrap:_infColorF isn't set");
        return new Color((byte) 200, byte.MaxValue, (byte) 0, (byte) 0);
      }
    }

    /// <summary>
    /// Same behaviour in two-argument form, taking an int and a string pair. Deriving from
    /// OptimizedClosures lets InvokeFast pass both arguments in one call, which is how
    /// MdnColorThunk calls _mdnIndColorF.
    /// </summary>
    internal class MissingMdnColorFallback : OptimizedClosures.FSharpFunc<int, Tuple<string, string>, Color>
    {
      internal MissingMdnColorFallback()
      {
      }

      public override Color Invoke(int _arg4, Tuple<string, string> _arg3)
      {
        MisaNo.Log.logF.Invoke("[Error]ChartWrap:_mdnColorF isn't set");
        return new Color((byte) 200, byte.MaxValue, (byte) 0, (byte) 0);
      }
    }

    internal class MeasureStringFunc : FSharpFunc<Tuple<string, Font>, SizeF>
    {
      public ChartWrap @this;

      public override SizeF Invoke(Tuple<string, Font> tupledArg)
      {
        string str = tupledArg.Item1;
        Font font = tupledArg.Item2;
        return this.@this.Graphics2.MeasureString(str, font);
      }
    }

    /// <summary>
    /// Accepts a calc node and rectangle and does nothing; returning null yields the F# unit value.
    /// </summary>
    internal class NullCalcNodeHandler : FSharpFunc<Tuple<CalcNode, RectangleF>, Unit>
    {
      internal NullCalcNodeHandler()
      {
      }

      public override Unit Invoke(Tuple<CalcNode, RectangleF> tupledArg)
      {
        return null;
      }
    }

    /// <summary>
    /// Unit function that does nothing; NoOpUnitFuncB below behaves the same.
    /// </summary>
    internal class NoOpUnitFuncA : FSharpFunc<Unit, Unit>
    {
      internal NoOpUnitFuncA()
      {
      }

      public override Unit Invoke(Unit unitVar0)
      {
        return null;
      }
    }

    internal class NoOpUnitFuncB : FSharpFunc<Unit, Unit>
    {
      internal NoOpUnitFuncB()
      {
      }

      public override Unit Invoke(Unit unitVar0)
      {
        return null;
      }
    }

    /// <summary>
    /// Ignores the cursor it receives.
    /// </summary>
    internal class NoOpCursorHandler : FSharpFunc<Cursor, Unit>
    {
      internal NoOpCursorHandler()
      {
      }

      public override Unit Invoke(Cursor c)
      {
        return null;
      }
    }

    internal class RenderOnChangeHandler : FSharpFunc<bool, Unit>
    {
      public ChartWrap @this;

      public override Unit Invoke(bool b)
      {
        if (this.@this.drawOnChartRender)
        {
          this.@this.reqRender();
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Subscribes a handler to the chart's RenderEvt; RemoveRenderHandler below undoes it.
    /// </summary>
    internal class AddRenderHandler : FSharpFunc<FSharpHandler<bool>, Unit>
    {
      public Chart eventTarget;

      internal AddRenderHandler(Chart eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<bool> eventDelegate)
      {
        this.eventTarget.RenderEvt += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Unsubscribes from RenderEvt. Removal only takes effect for a delegate equal to one that was
    /// added. Pass the same FSharpHandler object that was subscribed, not a new one built from the
    /// same callback.
    /// </summary>
    internal class RemoveRenderHandler : FSharpFunc<FSharpHandler<bool>, Unit>
    {
      public Chart eventTarget;

      internal RemoveRenderHandler(Chart eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(FSharpHandler<bool> eventDelegate)
      {
        this.eventTarget.RenderEvt -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a curried F# callback, which takes the sender and then the flag, to the (sender,
    /// args) method shape that an FSharpHandler&lt;bool&gt; delegate needs.
    /// </summary>
    internal sealed class CallbackHandlerAdapter
    {
      public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

      public CallbackHandlerAdapter(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, bool args)
      {
        // InvokeFast supplies both arguments at once. When callback is an optimized two-argument
        // function, this skips the intermediate closure.
        FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, sender, args);
      }
    }

    /// <summary>
    /// Wraps each callback in a new adapter. Two calls with the same callback therefore give
    /// delegates on different targets that do not compare equal, so keep the returned handler if it
    /// must be removed later.
    /// </summary>
    internal class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
    {
      internal HandlerFactory()
      {
      }

      public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
      {
        ChartFunctions.CallbackHandlerAdapter adapter = new ChartFunctions.CallbackHandlerAdapter(callback);
        return new FSharpHandler<bool>(adapter.Invoke);
      }
    }

    /// <summary>
    /// Four-argument adapter that forwards the chart, key map, UI interaction and color lookup to
    /// defaultViewProp unchanged.
    /// </summary>
    internal class DefaultViewPropFactory : OptimizedClosures.FSharpFunc<Chart, FSharpMap<string, bool>, ChartUIInteraction, FSharpFunc<string, Color>, ViewProperty>
    {
      internal DefaultViewPropFactory()
      {
      }

      public override ViewProperty Invoke(Chart chart, FSharpMap<string, bool> kvMap, ChartUIInteraction uiIntera, FSharpFunc<string, Color> colorF)
      {
        return Trading.Chart.Proto.Util.defaultViewProp<FSharpMap<string, bool>, ChartUIInteraction>(chart, kvMap, uiIntera, colorF);
      }
    }

    /// <summary>
    /// Reads the "TrendLine" color from the wrap's _colorF on every call, so the color follows
    /// whatever lookup is installed at that moment. TrendLineColorF2 to TrendLineColorF6 below do
    /// the same.
    /// </summary>
    internal class TrendLineColorF1 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF1(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg5)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    /// <summary>
    /// Creates a solid trend line at the clicked point and passes asHorizontal through. It puts 1.0
    /// in the argument that the other factories fill with fontWeight. col is a color function, not
    /// a fixed color.
    /// </summary>
    internal class TrendLineFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool asHorizontal;
      public FSharpFunc<Unit, Color> col;

      internal TrendLineFactory(bool asHorizontal, FSharpFunc<Unit, Color> col)
      {
        this.asHorizontal = asHorizontal;
        this.col = col;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createTrendLine(DashStyle.Solid, this.col, 1.0, this.asHorizontal, abPt);
      }
    }

    internal class TrendLineColorF2 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF2(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg6)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    /// <summary>
    /// Creates a solid line through createTrendLineStick and passes false as its eighth argument.
    /// TrendLineSticksEndFactory differs only in passing true there.
    /// </summary>
    internal class TrendLineSticksFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public FSharpFunc<Unit, Color> col;
      public IView view;

      internal TrendLineSticksFactory(bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, FSharpFunc<Unit, Color> col, IView view)
      {
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      /// <summary>
      /// The two transform thunks are handed over as captured and are not evaluated here.
      /// </summary>
      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createTrendLineStick(DashStyle.Solid, this.col, this.fontWeight, this.sticks, this.view, this.abxyTrans, this.revTrans, false, abPt);
      }
    }

    internal class TrendLineColorF3 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF3(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg7)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    internal class TrendLineSticksEndFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public FSharpFunc<Unit, Color> col;
      public IView view;

      internal TrendLineSticksEndFactory(bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, FSharpFunc<Unit, Color> col, IView view)
      {
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createTrendLineStick(DashStyle.Solid, this.col, this.fontWeight, this.sticks, this.view, this.abxyTrans, this.revTrans, true, abPt);
      }
    }

    /// <summary>
    /// Creates a solid Gann fan from lines and sticks. Unlike the trend line factories, col is a
    /// Color fixed when this factory is built.
    /// </summary>
    internal class GannFanFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public double[] lines;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal GannFanFactory(double[] lines, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.lines = lines;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createGannFan(DashStyle.Solid, this.col, this.fontWeight, this.lines, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Takes the same settings as GannFanFactory minus lines, again with a fixed col.
    /// </summary>
    internal class GannGridFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal GannGridFactory(bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createGannGrid(DashStyle.Solid, this.col, this.fontWeight, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Adds fontF, a font thunk passed to createFiboReTracement along with the other settings; col
    /// is fixed.
    /// </summary>
    internal class FiboRetracementFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public FSharpFunc<Unit, Font> fontF;
      public double[] lines;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal FiboRetracementFactory(FSharpFunc<Unit, Font> fontF, double[] lines, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.fontF = fontF;
        this.lines = lines;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createFiboReTracement(DashStyle.Solid, this.col, this.fontWeight, this.fontF, this.lines, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Uses the same field set as FiboRetracementFactory and passes it to createFiboExpansion in
    /// the same order.
    /// </summary>
    internal class FiboExpansionFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public FSharpFunc<Unit, Font> fontF;
      public double[] lines;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal FiboExpansionFactory(FSharpFunc<Unit, Font> fontF, double[] lines, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.fontF = fontF;
        this.lines = lines;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createFiboExpansion(DashStyle.Solid, this.col, this.fontWeight, this.fontF, this.lines, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Uses the same field set again and passes it to createFiboTimeZone.
    /// </summary>
    internal class FiboTimeZoneFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public FSharpFunc<Unit, Font> fontF;
      public double[] lines;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal FiboTimeZoneFactory(FSharpFunc<Unit, Font> fontF, double[] lines, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.fontF = fontF;
        this.lines = lines;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createFiboTimeZone(DashStyle.Solid, this.col, this.fontWeight, this.fontF, this.lines, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    internal class TrendLineColorF4 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF4(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg8)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    /// <summary>
    /// Takes the same settings as TrendLineSticksFactory but has no end flag; col is a color
    /// function.
    /// </summary>
    internal class InfiniteTrendLineFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public FSharpFunc<Unit, Color> col;
      public IView view;

      internal InfiniteTrendLineFactory(bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, FSharpFunc<Unit, Color> col, IView view)
      {
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createInfiniteTrendLine(DashStyle.Solid, this.col, this.fontWeight, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    internal class TrendLineColorF5 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF5(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg9)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    /// <summary>
    /// Uses the same settings as InfiniteTrendLineFactory and passes them to createInfiniteHLine.
    /// </summary>
    internal class InfiniteHLineFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public FSharpFunc<Unit, Color> col;
      public IView view;

      internal InfiniteHLineFactory(bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, FSharpFunc<Unit, Color> col, IView view)
      {
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createInfiniteHLine(DashStyle.Solid, this.col, this.fontWeight, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    internal class TrendLineColorF6 : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      internal TrendLineColorF6(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(Unit _arg10)
      {
        return this.@this._colorF.Invoke("TrendLine");
      }
    }

    /// <summary>
    /// Creates a solid parallel line and stores the constructor's dv as ParallelOffset, with 1.0 in
    /// the weight argument. It takes no transforms, only the view.
    /// </summary>
    internal class ParallelLineFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public double ParallelOffset;
      public FSharpFunc<Unit, Color> col;
      public IView view;

      internal ParallelLineFactory(double dv, FSharpFunc<Unit, Color> col, IView view)
      {
        this.ParallelOffset = dv;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createParallelLine(DashStyle.Solid, this.col, 1.0, this.ParallelOffset, this.view, abPt);
      }
    }

    /// <summary>
    /// Like the retracement factory, but with no lines array.
    /// </summary>
    internal class FiboFanFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public FSharpFunc<Unit, Font> fontF;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal FiboFanFactory(FSharpFunc<Unit, Font> fontF, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.fontF = fontF;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createFiboFan(DashStyle.Solid, this.col, this.fontWeight, this.fontF, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Passes the same settings as FiboFanFactory to createFiboArc.
    /// </summary>
    internal class FiboArcFactory : FSharpFunc<AbsolutePoint, Tuple<IDrawingItem, DItemHandler>>
    {
      public FSharpFunc<Unit, Font> fontF;
      public bool[] sticks;
      public double fontWeight;
      public FSharpFunc<Unit, AbXYTransform> abxyTrans;
      public FSharpFunc<Unit, AbXYRevTransform> revTrans;
      public Color col;
      public IView view;

      internal FiboArcFactory(FSharpFunc<Unit, Font> fontF, bool[] sticks, double fontWeight, FSharpFunc<Unit, AbXYTransform> abxyTrans, FSharpFunc<Unit, AbXYRevTransform> revTrans, Color col, IView view)
      {
        this.fontF = fontF;
        this.sticks = sticks;
        this.fontWeight = fontWeight;
        this.abxyTrans = abxyTrans;
        this.revTrans = revTrans;
        this.col = col;
        this.view = view;
      }

      public override Tuple<IDrawingItem, DItemHandler> Invoke(AbsolutePoint abPt)
      {
        return Trading.Chart.DrawingItemLib.createFiboArc(DashStyle.Solid, this.col, this.fontWeight, this.fontF, this.sticks, this.view, this.abxyTrans, this.revTrans, abPt);
      }
    }

    /// <summary>
    /// Composes two mappings: index to intermediate value, then OuterMapper. If indToInter maps 3
    /// to 3.5 and OuterMapper multiplies by 10, Invoke(3) returns 35. ComposedIndexToUiB to
    /// ComposedIndexToUiF below are identical, and HasEnoughBars uses the D variant.
    /// </summary>
    internal class ComposedIndexToUi : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUi(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    /// <summary>
    /// Two-argument color lookup (key, then unit) that reads _colorF when called.
    /// </summary>
    internal class ColorByKeyFunc : OptimizedClosures.FSharpFunc<string, Unit, Color>
    {
      public ChartWrap @this;
      internal ColorByKeyFunc(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(string key, Unit unitVar0)
      {
        return this.@this._colorF.Invoke(key);
      }
    }

    internal partial class SetSeriesPlotsFunc : FSharpFunc<Tuple<string, double>, Unit>
    {
      public ChartWrap @this;
      public string indK;
      internal SetSeriesPlotsFunc(ChartWrap @this, string indK)
      {
          this.@this = @this;
          this.indK = indK;
      }

      /// <summary>
      /// Applies one (series key, value) entry to the indicator indK, captured at construction,
      /// through SetSeriesPlots.
      /// </summary>
      public override Unit Invoke(Tuple<string, double> tupledArg)
      {
        string str = tupledArg.Item1;
        double num = tupledArg.Item2;
        this.@this.SetSeriesPlots(this.indK, str, num);
        return null;
      }
    }

    internal class SetSeriesPlotsListFunc : FSharpFunc<Tuple<string, FSharpList<Tuple<string, double>>>, FSharpList<Unit>>
    {
      public ChartWrap @this;
      internal SetSeriesPlotsListFunc(ChartWrap @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// For one (indicator key, entries) pair, calls SetSeriesPlots once per entry in list order.
      /// ListModule.Map runs eagerly and returns one unit per entry.
      /// </summary>
      public override FSharpList<Unit> Invoke(Tuple<string, FSharpList<Tuple<string, double>>> tupledArg)
      {
        string str = tupledArg.Item1;
        FSharpList<Tuple<string, double>> merlynListF = tupledArg.Item2;
        return Microsoft.FSharp.Collections.ListModule.Map<Tuple<string, double>, Unit>(new ChartFunctions.SetSeriesPlotsFunc(this.@this, str), merlynListF);
      }
    }

    /// <summary>
    /// Returns the all-zero color value, the same as TransparentColorFuncA to
    /// TransparentColorFuncD. ColorOverrideFunc gives it to bar plots.
    /// </summary>
    internal class BlackColorFunc : FSharpFunc<Unit, Color>
    {
      internal BlackColorFunc()
      {
      }

      public override Color Invoke(Unit a)
      {
        return new Color((byte) 0, (byte) 0, (byte) 0, (byte) 0);
      }
    }

    internal class TransparentColorFuncA : FSharpFunc<Unit, Color>
    {
      internal TransparentColorFuncA()
      {
      }

      public override Color Invoke(Unit a)
      {
        return new Color((byte) 0, (byte) 0, (byte) 0, (byte) 0);
      }
    }

    internal class TransparentColorFuncB : FSharpFunc<Unit, Color>
    {
      internal TransparentColorFuncB()
      {
      }

      public override Color Invoke(Unit a)
      {
        return new Color((byte) 0, (byte) 0, (byte) 0, (byte) 0);
      }
    }

    internal class TransparentColorFuncC : FSharpFunc<Unit, Color>
    {
      internal TransparentColorFuncC()
      {
      }

      public override Color Invoke(Unit a)
      {
        return new Color((byte) 0, (byte) 0, (byte) 0, (byte) 0);
      }
    }

    internal class TransparentColorFuncD : FSharpFunc<Unit, Color>
    {
      internal TransparentColorFuncD()
      {
      }

      public override Color Invoke(Unit a)
      {
        return new Color((byte) 0, (byte) 0, (byte) 0, (byte) 0);
      }
    }

    /// <summary>
    /// Per-plot override for one indicator key. Only plots whose first bound series key equals skey
    /// are restyled; all others are returned unchanged. The first bound key is read directly, so
    /// each plot needs at least one.
    /// </summary>
    internal class ColorOverrideFunc : FSharpFunc<SeriesPlotInfo, SeriesPlotInfo>
    {
      public string key;
      public string skey;
      public double ltype;

      internal ColorOverrideFunc(string key, string skey, double ltype)
      {
        this.key = key;
        this.skey = skey;
        this.ltype = ltype;
      }

      public override SeriesPlotInfo Invoke(SeriesPlotInfo sPlot)
      {
        if (string.Equals(sPlot.BindSeriesKeys[0], this.skey))
        {
          bool flag;
          if (string.Equals(this.key, "Volume"))
            flag = string.Equals(this.skey, "Volume");
          else
            flag = false;
          bool flag1;
          if (flag)
            flag1 = true;
          else if (string.Equals(this.key, "MACD"))
            flag1 = string.Equals(this.skey, "OSCI");
          else
            flag1 = false;
          // The Volume/Volume and MACD/OSCI pairs get a bar plot colored by BlackColorFunc; every
          // other matching plot goes through MakeIndicatorPlot.
          if (flag1)
            return new SeriesPlotInfo(sPlot.BindSeriesKeys, SeriesPlot.NewBarPlot(CalcIndInfo.nullV, new ChartFunctions.BlackColorFunc(), this.ltype), sPlot.Enable, sPlot.Name);
          return ChartFunctions.MakeIndicatorPlot(this.skey, this.ltype, this.key, sPlot, null);
        }
        else
          return sPlot;
      }
    }

    internal class ComposedIndexToUiB : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUiB(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    internal class ComposedIndexToUiC : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUiC(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    internal class ComposedIndexToUiD : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUiD(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    internal class ComposedIndexToUiE : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUiE(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    internal class ComposedIndexToUiF : FSharpFunc<int, double>
    {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<double, double> OuterMapper;

      internal ComposedIndexToUiF(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> g)
      {
        this.indToInter = indToInter;
        this.OuterMapper = g;
      }

      public override double Invoke(int x)
      {
        return this.OuterMapper.Invoke(this.indToInter.Invoke(x));
      }
    }

    /// <summary>
    /// Continuation after the draw loop's sleep: returns an async that yields unit and does nothing
    /// else.
    /// </summary>
    internal class DelayEndFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      internal DelayEndFunc()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null);
      }
    }

    internal partial class DrawRequestCheck : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public ChartWrap @this;
      internal DrawRequestCheck(ChartWrap @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Runs once per pass of the draw loop. A pending request is cleared and a need-render event
      /// is raised, which leaves drawing true. With no request pending, drawing is reset to false.
      /// Both flags are ref cells shared with the wrap.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        if (this.@this.drawReq.contents)
        {
          // The request is cleared before Trigger. A request set while the event's handlers run is
          // then kept for the next pass instead of being wiped.
          this.@this.drawReq.contents = false;
          this.@this._needREvt.Trigger(null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        this.@this.drawing.contents = false;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Builds one pass of the draw loop: an optional pause of drawInterval milliseconds, followed
    /// by DrawRequestCheck.
    /// </summary>
    internal class DrawLoopAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public ChartWrap @this;
      internal DrawLoopAsync(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsyncBuilder defaultAsyncBuilder1 = ExtraTopLevelOperators.DefaultAsyncBuilder;
        FSharpAsync<Unit> computation1;
        // With drawInterval 50, the pass sleeps 50 ms first; zero or a negative value skips the
        // pause.
        if (this.@this.drawInterval > 0)
        {
          FSharpAsyncBuilder defaultAsyncBuilder2 = ExtraTopLevelOperators.DefaultAsyncBuilder;
          FSharpAsync<Unit> computation2 = Microsoft.FSharp.Control.FSharpAsync.Sleep(this.@this.drawInterval);
          FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ChartFunctions.DelayEndFunc();
          computation1 = defaultAsyncBuilder2.Bind<Unit, Unit>(computation2, continuation);
        }
        else
          computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        FSharpAsync<Unit> computation3 = computation1;
        FSharpFunc<Unit, FSharpAsync<Unit>> generator = new ChartFunctions.DrawRequestCheck(this.@this);
        // Delay holds back DrawRequestCheck until the pause is over, so the flags are read after
        // the sleep, not when this async is built.
        return defaultAsyncBuilder1.Combine<Unit>(computation3, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(generator));
      }
    }

    /// <summary>
    /// Single-argument lookup through _colorF, read at each call.
    /// </summary>
    internal class ColorLookupFunc : FSharpFunc<string, Color>
    {
      public ChartWrap @this;
      internal ColorLookupFunc(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(string key)
      {
        return this.@this._colorF.Invoke(key);
      }
    }

    internal partial class ColorKeyFunc : FSharpFunc<Unit, Color>
    {
      /// <summary>
      /// The key whose color is looked up on each Invoke.
      /// </summary>
      public string ColorKey;
      public ChartWrap @this;
      internal ColorKeyFunc(string ColorKey, ChartWrap @this)
      {
          this.ColorKey = ColorKey;
          this.@this = @this;
      }
      public override Color Invoke(Unit unitVar0)
      {
        return this.@this._colorF.Invoke(this.ColorKey);
      }
    }

    /// <summary>
    /// Gives the same result as ColorByKeyFunc, but each call first builds a ColorKeyFunc through
    /// MakeColorGetter and then runs it.
    /// </summary>
    internal class ColorLookupFast : OptimizedClosures.FSharpFunc<string, Unit, Color>
    {
      public ChartWrap @this;
      internal ColorLookupFast(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override Color Invoke(string k, Unit unitVar0)
      {
        return ChartFunctions.MakeColorGetter(this.@this, k).Invoke(unitVar0);
      }
    }

    internal partial class IndColorThunk : FSharpFunc<Unit, Color>
    {
      public ChartWrap @this;
      public string kPair_0;
      public string kPair_1;
      internal IndColorThunk(ChartWrap @this, string kPair_0, string kPair_1)
      {
          this.@this = @this;
          this.kPair_0 = kPair_0;
          this.kPair_1 = kPair_1;
      }

      /// <summary>
      /// The pair tuple is rebuilt and _indColorF is read on every call.
      /// </summary>
      public override Color Invoke(Unit unitVar0)
      {
        Tuple<string, string> tuple2 = new Tuple<string, string>(kPair_0, kPair_1);
        return this.@this._indColorF.Invoke(tuple2);
      }
    }

    /// <summary>
    /// Turns a key pair into a deferred IndColorThunk; nothing is looked up until the thunk runs.
    /// </summary>
    internal class IndColorPairFunc : FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>>
    {
      public ChartWrap @this;
      internal IndColorPairFunc(ChartWrap @this)
      {
          this.@this = @this;
      }

      public override FSharpFunc<Unit, Color> Invoke(Tuple<string, string> tupledArg)
      {
        string str1 = tupledArg.Item1;
        string str2 = tupledArg.Item2;
        return new ChartFunctions.IndColorThunk(this.@this, str1, str2);
      }
    }

    internal partial class UpdateSerColorFunc : FSharpFunc<SeriesPlotInfo, SeriesPlotInfo>
    {
      public FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>> indColorF;
      public string indKey;
      public ChartWrap @this;
      internal UpdateSerColorFunc(FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>> indColorF, string indKey, ChartWrap @this)
      {
          this.indColorF = indColorF;
          this.indKey = indKey;
          this.@this = @this;
      }

      /// <summary>
      /// Keeps BindSeriesKeys, Enable and Name and replaces only the plot with updateSerColor's
      /// result.
      /// </summary>
      public override SeriesPlotInfo Invoke(SeriesPlotInfo serP)
      {
        return new SeriesPlotInfo(serP.BindSeriesKeys, this.@this.updateSerColor<string>(this.indColorF, this.indKey, serP.BindSeriesKeys, serP.Plot), serP.Enable, serP.Name);
      }
    }

    internal partial class MdnColorThunk : FSharpFunc<Unit, Color>
    {
      public string kPair_0;
      public string kPair_1;
      /// <summary>
      /// The int passed as the first argument to _mdnIndColorF.
      /// </summary>
      public int IdValue;
      public ChartWrap @this;
      internal MdnColorThunk(int IdValue, ChartWrap @this, string kPair_0, string kPair_1)
      {
          this.kPair_0 = kPair_0;
          this.kPair_1 = kPair_1;
          this.IdValue = IdValue;
          this.@this = @this;
      }

      /// <summary>
      /// Calls the wrap's two-argument _mdnIndColorF with IdValue and the pair through InvokeFast,
      /// reading the field at call time.
      /// </summary>
      public override Color Invoke(Unit unitVar0)
      {
        Tuple<string, string> tuple2 = new Tuple<string, string>(kPair_0, kPair_1);
        return FSharpFunc<int, Tuple<string, string>>.InvokeFast<Color>(this.@this._mdnIndColorF, this.IdValue, tuple2);
      }
    }

    internal partial class MdnColorPairFunc : FSharpFunc<Tuple<string, string>, FSharpFunc<Unit, Color>>
    {
      public int IdValue;
      public ChartWrap @this;
      internal MdnColorPairFunc(int IdValue, ChartWrap @this)
      {
          this.IdValue = IdValue;
          this.@this = @this;
      }

      /// <summary>
      /// Same shape as IndColorPairFunc, but its thunks go through _mdnIndColorF with IdValue.
      /// </summary>
      public override FSharpFunc<Unit, Color> Invoke(Tuple<string, string> tupledArg)
      {
        string str1 = tupledArg.Item1;
        string str2 = tupledArg.Item2;
        return new ChartFunctions.MdnColorThunk(this.IdValue, this.@this, str1, str2);
      }
    }

    internal partial class UpdateSerColorByIdFunc : FSharpFunc<SeriesPlotInfo, SeriesPlotInfo>
    {
      public ChartWrap @this;
      public Id nId;
      public string indKey;
      internal UpdateSerColorByIdFunc(ChartWrap @this, Id nId, string indKey)
      {
          this.@this = @this;
          this.nId = nId;
          this.indKey = indKey;
      }

      /// <summary>
      /// Builds a new lookup from nId.Value for every plot, then restyles the plot the same way
      /// UpdateSerColorFunc does.
      /// </summary>
      public override SeriesPlotInfo Invoke(SeriesPlotInfo serP)
      {
        return new SeriesPlotInfo(serP.BindSeriesKeys, this.@this.updateSerColor<string>(ChartFunctions.MakeIndColorLookup(this.@this, this.nId.Value), this.indKey, serP.BindSeriesKeys, serP.Plot), serP.Enable, serP.Name);
      }
    }

    internal class MapSerPlotsFunc : OptimizedClosures.FSharpFunc<Id, string, FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>
    {
      public ChartWrap @this;
      internal MapSerPlotsFunc(ChartWrap @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Three-argument form of the plot remapping, keyed by nId and indKey. The order and length
      /// of serPlots are preserved.
      /// </summary>
      public override FSharpList<SeriesPlotInfo> Invoke(Id nId, string indKey, FSharpList<SeriesPlotInfo> serPlots)
      {
        return Microsoft.FSharp.Collections.ListModule.Map<SeriesPlotInfo, SeriesPlotInfo>(new ChartFunctions.UpdateSerColorByIdFunc(this.@this, nId, indKey), serPlots);
      }
    }

    /// <summary>
    /// Two-argument adapter that hands its function argument and an IndicatorInfo to
    /// tView.AddMDNIndicator and returns the result. That result is itself a curried function that
    /// takes a plot remapper of MapSerPlotsFunc's type and then a read style.
    /// </summary>
    internal class AddMdnIndicatorFactory : OptimizedClosures.FSharpFunc<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries[], Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>>, IndicatorInfo, FSharpFunc<FSharpFunc<Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>>, FSharpFunc<MDNCalcReadValueStyle, MDNHandlerSrc>>>
    {
      public TSView tView;

      internal AddMdnIndicatorFactory(TSView tView)
      {
        this.tView = tView;
      }

      public override FSharpFunc<FSharpFunc<Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>>, FSharpFunc<MDNCalcReadValueStyle, MDNHandlerSrc>> Invoke(FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries[], Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>> arg00, IndicatorInfo arg10)
      {
        return this.tView.AddMDNIndicator(arg00, arg10);
      }
    }
  }
}
