/*
 * Builds indicator titles, draws them at the top of chart areas, and assembles the renderers and
 * data processors a chart view uses. modifyIndInfoOnCreation rewrites an indicator's series plot
 * names from serPlotNameReplaceMap. toTitleSs turns the title definitions in titleRDefMap into
 * (text, colour) pairs. titleRender lays those pairs out left to right through the TitleItemDrawer
 * fold. viewPropF wraps titleRender in an AreaFillRenderer, adds a tenkan price-label renderer
 * when the "useTenkan" flag is set and a symbol node is found, and resets the view's processor
 * list to match before returning the new ViewProperty.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Linq;
using MisaNo.UI.Primitive;
using MisaNo.SeriesData;
using MisaNo.UI;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using System.IO;
using MELSALIN.Common;
using static Trading.Chart.ProcessorBase;
using static Trading.Chart.Tenkan;

using ChDatum = Trading.SeriesData.ChDatum;
using TickDatum = Trading.SeriesData.TickDatum;
using FSharpKv = System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>;
using ProtoUtil = Trading.Chart.Proto.Util;
using Environment = Trading.Chart.Environment;
using RenderF = Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Trading.Chart.BaseTypes.AreaInfo, Trading.Chart.BaseTypes.XYTransform>, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>>;


namespace MELSALIN.Model
{
  public static partial class ChartUtil
  {
    /// <summary>
    /// Copies every field of indInfo into a new IndicatorInfo and replaces only SeriesPlots. The
    /// replacement list is looked up by Key, not CalcKey, and each plot goes through
    /// SeriesPlotInfoUpdater; with no entry, the original list is reused as is.
    /// </summary>
    public static IndicatorInfo modifyIndInfoOnCreation( IndicatorInfo indInfo ) {
      var key = indInfo.Key;
      var calcFuncName = indInfo.CalcKey;
      var disName = indInfo.DisplayName;
      TypeOfValue typeOfValue = indInfo.SourceType;
      var prms = indInfo.Params;
      var prmInfo = indInfo.ParamInfos;
      FSharpOption<FSharpList<Tuple<FSharpList<string>, string>>>  serPlotRepO = serPlotNameReplaceMap.TryFind(indInfo.Key);
      FSharpList<SeriesPlotInfo> modSerPlots;
      // An F# option of None is null on the C# side, so a null here means the key has no
      // replacement entry.
      if (serPlotRepO != null ) {
        FSharpOption<FSharpList<Tuple<FSharpList<string>, string>>> optVal_ = serPlotRepO;
        FSharpList<Tuple<FSharpList<string>, string>> repMap = optVal_.Value;
        modSerPlots = ListModule.Map<SeriesPlotInfo, SeriesPlotInfo>(new SeriesPlotInfoUpdater(repMap), indInfo.SeriesPlots);
      }
      else {
        modSerPlots = indInfo.SeriesPlots;
      }
      return new IndicatorInfo(
                                  key,
                                  calcFuncName,
                                  disName,
                                  typeOfValue,
                                  prms,
                                  prmInfo,
                                  modSerPlots,
                                  indInfo.ScaleLines,
                                  indInfo.Area,
                                  indInfo.AxisPolicy,
                                  indInfo.DecimalNum);
    }

    /// <summary>
    /// Replaces the token "#N" followed by i in fmt with the parameter value, shown with decScale
    /// decimals. matchValue must be Some, because reading Value through a null option throws a
    /// NullReferenceException. For example, fmt "MA(#N0)", i 0, decScale 2 and an INT value 25 give
    /// "MA(25.00)".
    /// </summary>
    internal static string FormatPlaceholderValue( string fmt, int i, int decScale, FSharpOption<FSharpKv> matchValue, Unit unitVar)  {
        FSharpOption<FSharpKv> optVal_ = matchValue;
        TypeOfValue tt = optVal_.Value.Item2.Item2;
        var prmVal = optVal_.Value.Item2.Item1;
        // The "N" format applies group separators and the current culture, because ToString below
        // is given no provider. Only the decimal count comes from the invariant culture, so 1234.5
        // with scale 2 can read "1,234.50".
        var fullFF = "N" + decScale.ToString(CultureInfo.InvariantCulture);
        string resS;
        switch (tt.Tag) {
          case TypeOfValue.Tags.INT:
            // An INT-tagged parameter is held boxed as an int, so it is unboxed as int before
            // widening to double; unboxing it straight to double would throw an
            // InvalidCastException.
            resS = ((double) (int) prmVal).ToString(fullFF);
            break;
          case TypeOfValue.Tags.DOUBLE:
            resS = ((double) prmVal).ToString(fullFF);
            break;
          // Any other value type is logged as an error and becomes an empty string, so the
          // placeholder is removed from the text instead of being left in it.
          default:
            var msg = PrintfModule.PrintFormatToStringThen(
                        new PrintfFormat<FSharpFunc<TypeOfValue, string>, Unit, string, string, TypeOfValue>("fmtToS:unexpected type=%A")).Invoke(tt);
            Log.logF.Invoke(Log.LogType.LTERR, msg );
            resS = "";
            break;
        }
      return fmt.Replace("#N" + i.ToString(CultureInfo.InvariantCulture), resS); 
    }

    /// <summary>
    /// Title definitions are keyed by CalcKey. Each (string, string, list) definition goes to
    /// toTitleStr through IndicatorTitleBuilder, and Choose drops the definitions that give None.
    /// An indicator with no entry gets an empty list, so no titles are drawn.
    /// </summary>
    public static FSharpList<Tuple<string, FSharpFunc<Unit, Color>>> toTitleSs( IndicatorInfo iInfo)  {
      var repListO = MapModule.TryFind(iInfo.CalcKey, titleRDefMap);
      if (repListO != null) {
        return ListModule.Choose<Tuple<string, string, FSharpList<Tuple<string, int>>>, Tuple<string, FSharpFunc<Unit, Color>>>(
                 new IndicatorTitleBuilder(iInfo),
                 repListO.Value);
      }
      else
        return FSharpList<Tuple<string, FSharpFunc<Unit,Color>>>.Empty;
    }

    /// <summary>
    /// Matches the RenderF shape once curried by AreaFillRenderer: the area and transform come
    /// first, then the graphics. trans is passed along, but positions come from the area's
    /// rectangle.
    /// </summary>
    public static void titleRender( 
                                   Font font, 
                                   Brush backBrush, 
                                   ChartUIInteraction uiIntera, 
                                   AreaInfo aInfo, 
                                   XYTransform trans, 
                                   IGraphics g) {
      // Graphics in simple-draw mode get no titles at all.
      if (! g.AsSimpleDraw) {
        IUIContext uICon =  Trading.Chart.Environment._uiContext.contents;
        FSharpOption<IndicatorInfo> iInfoO;

        var areaPro = aInfo.AreaProperty;
        // A sub area shows the titles of the single indicator node it holds.
        if (areaPro is AreaProperty.SubAProp subAP) {
          var cNode = subAP.Item;
          iInfoO = FSharpOption<IndicatorInfo>.Some( cNode.IndicatorInfo);
        }
        else if (areaPro is AreaProperty.MainAProp mAP) {
          // TailOrNull is null only for the empty F# list, so this checks that the main area has
          // nodes. Only the first node's indicator is titled.
          if (mAP.Item2.TailOrNull != null) {
            var cNode = mAP.Item2.HeadOrDefault;
            iInfoO = FSharpOption<IndicatorInfo>.Some(cNode.IndicatorInfo);
          }
          else 
            iInfoO = null;
        }
        else 
          iInfoO = null;

        if (iInfoO != null) {
          IndicatorInfo indInfo = iInfoO.Value;
          FSharpList<Tuple<string, FSharpFunc<Unit, Color>>> titlings = toTitleSs(indInfo);
          // The margin is added after each title and also widens its back fill to the left.
          var tRendWMargin = _tilteRenderSMargin;
          RectangleF rectangle = aInfo.Rectangle;
          // Titles start 3 units in from the area's left edge and 1 below its top. The same x is
          // handed to the drawer as the column to wrap back to.
          double x = rectangle.Left + 3.0;
          double y = rectangle.Top + 1.0;
          // The fold carries the next (x, y) from one title to the next, so the titles are drawn
          // in list order.
          var finalTp = ListModule.Fold<Tuple<string, FSharpFunc<Unit, Color>>, Tuple<double, double>>(
                          new TitleItemDrawer(font, backBrush, uiIntera, aInfo, g, uICon, tRendWMargin, x),
                          new Tuple<double, double>(x, y), 
                          titlings);
          return;
        }
      }
    }

    /// <summary>
    /// Builds a fresh ViewProperty and, as a side effect, replaces the chart view's processor list.
    /// tProc is installed only when tenkan labels are drawn. readVHOpt, when Some, adds its Render
    /// to the third renderer list.
    /// </summary>
    public static ViewProperty viewPropF(
                                        FSharpOption<ProtoUtil.ReadVHandler> readVHOpt,
                                        IDataEventProc tProc,
                                        Trading.Chart.Chart chart,
                                        FSharpMap<string, bool> kvMap,
                                        ChartUIInteraction uiIntera,
                                        FSharpFunc<string, Color> colorF
                                        ) {
      var fontI = new Font( _titleFont, 10.0, FontType.FTBold);
      // This brush, the AreaFill colour with alpha 100, becomes the tenkan label back fill. The
      // alpha-160 brush below is the title back fill.
      SolidBrush borderSolidBrush =  Trading.Chart.Environment._uiContext.contents.CreateSolidBrush(
                                     Color.FromArgb( 
                                                    (byte) 100,
                                                    colorF.Invoke("AreaFill")));
      SolidBrush fodSolidBrush = Trading.Chart.Environment._uiContext.contents.CreateSolidBrush(
                                  Color.FromArgb(
                                                (byte) 160,
                                                colorF.Invoke("AreaFill"))); 
      // The title renderer is placed in two lists: it follows the tenkan renderer in the first
      // list and is the only entry of the second, both with PostNode priority.
      var tRSideDef =  Renderer.NewXYTransRenderer(
                         new AreaFillRenderer(uiIntera, fontI, fodSolidBrush));
      FSharpList<Tuple<Renderer, bool, RendererPriority>> wrk3 = ListModule.Singleton(new Tuple<Renderer, bool, RendererPriority>(tRSideDef, false, RendererPriority.PostNode));
      FSharpList<Tuple<Renderer, bool, RendererPriority>> wrk2 = ListModule.Singleton(new Tuple<Renderer, bool, RendererPriority>(
                                                                tRSideDef, false, RendererPriority.PostNode));
      FSharpList<Tuple<Renderer, bool, RendererPriority>> fitThkan;
      bool useTenkan = ProtoUtil.asBool<string>(kvMap, "useTenkan");
      IView view = chart.View;
      var mainData = chart.View.MainData;
      // Tenkan needs the flag and a symbol node found in the main data. Every other path clears
      // the processor list, which removes any tProc installed by an earlier call.
      if (useTenkan) {
        var tnkVal = ProtoUtil.FindNodeIndexFunc( view, mainData);
        if (tnkVal != null) {
          var ccc = tnkVal.Value.Item1;
          SymbolDataNode symbDatNode = tnkVal.Value.Item2;
          // The processor list holds exactly tProc, so the tenkan processor receives the view's
          // data events.
          chart.View.UpdateProcList( FSharpList<IDataEventProc>.Cons( tProc, FSharpList<IDataEventProc>.Empty));
          SolidBrush areaDivSkin = Trading.Chart.Environment._uiContext.contents.CreateSolidBrush(colorF.Invoke("TenkanTxt"));
          Font fontTB = new Font(_numFont, 10.0, FontType.FTRegular);
          SolidBrush solidBrush_fodColor = Trading.Chart.Environment._uiContext.contents.CreateSolidBrush(colorF.Invoke("TenkanBorder"));
          var symbInfo = symbDatNode.SymbolInfo;
          var tenkanDrawer = new TenkanDrawer(uiIntera, borderSolidBrush, areaDivSkin, fontTB, solidBrush_fodColor, symbInfo);

          RenderF renderDef;
          // The series type picks the renderer. tProc is cast to the TenkanProc of the same datum
          // type, so passing a processor of another type throws an InvalidCastException.
          switch (symbDatNode.VSeries) {
            // Candle series locate a tenkan level by exact high or low equality and take time from
            // DatumTime.
            case TypedSeriesPair.ChDatumSerPair chSerDat : {
                    var chdSeries = chSerDat.Item.Series;
                    var tenProcCh = (TenkanProc<ChDatum>) tProc;
                    renderDef = new ChDatumTenkanRenderer(
                                  ccc,
                                  tenkanDrawer,
                                  chdSeries,
                                  new ChDatumLevelTest(),
                                  new ChDatumTimeSelector(),
                                  tenProcCh);
                    break; }
            // Tick series use OrderPriceMatcher and TickDatumTimeSelector in place of the candle
            // tests.
            case TypedSeriesPair.TickDatumSerPair chSerTick : {
                    var chdSeries = chSerTick.Item.Series;
                    var tenProcTick = (TenkanProc<TickDatum>) tProc;
                    renderDef = new TickDatumTenkanRenderer(
                                  ccc,
                                  tenkanDrawer,
                                  chdSeries,
                                  new OrderPriceMatcher(),
                                  new TickDatumTimeSelector(),
                                  tenProcTick);
                    break; }
            // PrintFormatToStringThenFail throws once its %A argument is applied, so an unknown
            // series type raises an exception here. The AreaRenderBinder is never built.
            default:
                var failF = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<TypedSeriesPair, RenderF>, RenderF>(
                              new PrintfFormat<FSharpFunc<TypedSeriesPair, RenderF>, Unit, string, RenderF, TypedSeriesPair>("applyViewPropF:unknown dNode.VSerires=%A"));
                renderDef = new AreaRenderBinder(failF.Invoke(symbDatNode.VSeries));
                break; 
          }
          // The tenkan renderer runs through the XY transform at PostNode priority, with false for
          // the flag, like the title renderer.
          fitThkan = ListModule.Singleton(
                      Tuple.Create(
                            Renderer.NewXYTransRenderer(renderDef), false, RendererPriority.PostNode));
        }
        else {
          chart.View.UpdateProcList(FSharpList<IDataEventProc>.Empty);
          fitThkan = FSharpList<Tuple<Renderer, bool, RendererPriority>>.Empty;
        }
      }
      else {
        chart.View.UpdateProcList(FSharpList<IDataEventProc>.Empty);
        fitThkan = FSharpList<Tuple<Renderer, bool, RendererPriority>>.Empty;
      }
      var cuanFin = fitThkan;
      FSharpList<FSharpFunc<IGraphics, Unit>> tFinBack;
      // A non-null option means Some. Its Render is the only entry of the third list.
      if (null != readVHOpt) {
        ProtoUtil.ReadVHandler readVH = readVHOpt.Value;
        tFinBack = FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(readVH.Render, FSharpList<FSharpFunc<IGraphics, Unit>>.Empty);
      }
      else
        tFinBack = FSharpList<FSharpFunc<IGraphics, Unit>>.Empty;
      // Side areas, mouse handlers, log scale and the T-plus flag are copied from
      // ViewProperty.Empty.
      ViewProperty emptyVP = ViewProperty.Empty;
      // Appending cuanFin first puts the tenkan renderer ahead of the title renderer in the first
      // list.
      return new ViewProperty(
                   ListModule.Append(cuanFin, wrk2),
                   wrk3,
                   tFinBack,
                   emptyVP.SideAreaDefs,
                   emptyVP.MouseHandlerSources,
                   emptyVP.UseLog,
                   emptyVP.ShowTPlus);
    }

    /// <summary>Chooser for toTitleSs: one title entry of the indicator, or None.</summary>
    [Serializable]
    internal sealed class IndicatorTitleBuilder : FSharpFunc<Tuple<string, string, FSharpList<Tuple<string, int>>>, FSharpOption<Tuple<string, FSharpFunc<Unit, Color>>>> {
      public IndicatorInfo iInfo;
      internal IndicatorTitleBuilder(IndicatorInfo iInfo) { this.iInfo = iInfo; }
      public override FSharpOption<Tuple<string, FSharpFunc<Unit, Color>>> Invoke(Tuple<string, string, FSharpList<Tuple<string, int>>> titleI) {
        return toTitleStr(iInfo, titleI);
      }
    }

    /// <summary>
    /// Fold step of titleRender: draws one title on a back fill at the carried (x, y), moving to
    /// startX one line lower when the text would pass the area's right edge, and returns the
    /// position after it plus the margin.
    /// </summary>
    [Serializable]
    internal sealed class TitleItemDrawer : OptimizedClosures.FSharpFunc<Tuple<double, double>, Tuple<string, FSharpFunc<Unit, Color>>, Tuple<double, double>> {
      public Font font;
      public Brush backBrush;
      public ChartUIInteraction uiIntera;
      public AreaInfo aInfo;
      public IGraphics g;
      public IUIContext uICon;
      public double sMargin;
      public double startX;
      internal TitleItemDrawer(Font font, Brush backBrush, ChartUIInteraction uiIntera, AreaInfo aInfo, IGraphics g, IUIContext uICon, double sMargin, double startX) {
        this.font = font; this.backBrush = backBrush; this.uiIntera = uiIntera; this.aInfo = aInfo;
        this.g = g; this.uICon = uICon; this.sMargin = sMargin; this.startX = startX;
      }
      /// <summary>
      /// Example: with an area Left 0 and Width 200, a carried x of 150 and a text width of 60, 210
      /// &gt; 200, so the title moves to startX and one text height lower. The next x is then
      /// startX + 60 + sMargin. Only one wrap is done, so text wider than the area still overflows.
      /// </summary>
      public override Tuple<double, double> Invoke(Tuple<double, double> pos, Tuple<string, FSharpFunc<Unit, Color>> title) {
        string text = title.Item1;
        SizeF sz = uiIntera.StrToSize.Invoke(new Tuple<string, Font>(text, font));
        double x = pos.Item1;
        double y = pos.Item2;
        if (x + sz.Width > aInfo.Rectangle.Left + aInfo.Rectangle.Width) {
          x = startX;
          y = y + sz.Height;
        }
        // The fill starts sMargin left of the text and is sMargin wider than it, covering the gap
        // left after the previous title.
        g.FillRectangle(backBrush, x - sMargin, y, sz.Width + sMargin, sz.Height);
        // The colour function is called with null, F#'s unit, at draw time, and a new solid brush
        // is made for each title.
        g.DrawString(text, font, uICon.CreateSolidBrush(title.Item2.Invoke(null)), x, y);
        return new Tuple<double, double>(x + sz.Width + sMargin, y);
      }
    }

    /// <summary>The area title renderer: titleRender with the area and transform given first.</summary>
    [Serializable]
    internal sealed class AreaFillRenderer : FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>> {
      public ChartUIInteraction uiIntera;
      public Font font;
      public SolidBrush backBrush;
      internal AreaFillRenderer(ChartUIInteraction uiIntera, Font font, SolidBrush backBrush) {
        this.uiIntera = uiIntera; this.font = font; this.backBrush = backBrush;
      }
      /// <summary>
      /// Captures the area and transform and returns the per-graphics step that calls titleRender
      /// with the stored font, brush and interaction.
      /// </summary>
      public override FSharpFunc<IGraphics, Unit> Invoke(Tuple<AreaInfo, XYTransform> tupledArg) {
        AreaInfo aInfo = tupledArg.Item1;
        XYTransform trans = tupledArg.Item2;
        // Returning null gives F# unit.
        return FSharpFunc<IGraphics, Unit>.FromConverter(g => { titleRender(font, (Brush)backBrush, uiIntera, aInfo, trans, g); return null; });
      }
    }

    /// <summary>
    /// Draws one tenkan value at (x, y): its price, with the symbol's decimals, on a back fill
    /// with an accent border; above the point for a high (IsTen), below it for a low.
    /// </summary>
    [Serializable]
    internal sealed class TenkanDrawer : FSharpFunc<IGraphics, FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>> {
      public ChartUIInteraction uiIntera;
      public SolidBrush backTranspBrush;
      public SolidBrush txtB;
      public Font font;
      public SolidBrush accentBrush;
      public SymbolInfo sInfo;
      internal TenkanDrawer(ChartUIInteraction uiIntera, SolidBrush backTranspBrush, SolidBrush txtB, Font font, SolidBrush accentBrush, SymbolInfo sInfo) {
        this.uiIntera = uiIntera; this.backTranspBrush = backTranspBrush; this.txtB = txtB;
        this.font = font; this.accentBrush = accentBrush; this.sInfo = sInfo;
      }
      /// <summary>
      /// Curried as graphics, then tenkan value, then x, then y. The label is drawn only once all
      /// four are applied.
      /// </summary>
      public override FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>> Invoke(IGraphics g) {
        return FSharpFunc<TenkanVal, FSharpFunc<double, FSharpFunc<double, Unit>>>.FromConverter(t =>
          FSharpFunc<double, FSharpFunc<double, Unit>>.FromConverter(x =>
            FSharpFunc<double, Unit>.FromConverter(y => {
              FSharpOption<int> decOpt = sInfo.DecimalOpt;
              // With DecimalOpt Some 2, the price 1234.5 formats as "1,234.50" under the current
              // culture. With None, it uses the invariant culture's default text.
              string text = decOpt != null
                ? t.TenkanPrice.ToString("N" + decOpt.Value.ToString(CultureInfo.InvariantCulture))
                : t.TenkanPrice.ToString(CultureInfo.InvariantCulture);
              SizeF sz = uiIntera.StrToSize.Invoke(new Tuple<string, Font>(text, font));
              // The label is centred horizontally on x.
              double left = x - sz.Width / 2.0;
              // Example: a text of 40 by 12 at x 100, y 50 with IsTen gives left 80 and top 36,
              // leaving a 2-unit gap above the point. A low gives top 52.
              double top = t.IsTen ? y - sz.Height - 2.0 : y + 2.0;
              // Continuing the example, the accent rectangle (78, 35, 44, 14) sits 1 unit outside
              // the back fill (79, 36, 42, 12). Drawing the accent first leaves only that 1-unit
              // edge visible as the border.
              g.FillRectangle(accentBrush, left - 2.0, top - 1.0, sz.Width + 4.0, sz.Height + 2.0);
              g.FillRectangle(backTranspBrush, left - 1.0, top, sz.Width + 2.0, sz.Height);
              g.DrawString(text, font, txtB, left, top);
              return null;
            })));
      }
    }

    /// <summary>A candle matches a price only when its high or low equals it exactly.</summary>
    [Serializable]
    internal sealed class ChDatumLevelTest : FSharpFunc<ChDatum, FSharpFunc<double, bool>> {
      public override FSharpFunc<double, bool> Invoke(ChDatum d) {
        // The comparison is exact double equality, so a price that differs only by rounding does
        // not match.
        return FSharpFunc<double, bool>.FromConverter(p => d.High == p || d.Low == p);
      }
    }

    /// <summary>
    /// Supplies each candle's DatumTime as its time for the candle tenkan renderer.
    /// </summary>
    [Serializable]
    internal sealed class ChDatumTimeSelector : FSharpFunc<ChDatum, DateTime> {
      public override DateTime Invoke(ChDatum d) { return d.DatumTime; }
    }

    /// <summary>Passes the area and transform on to the renderer it holds.</summary>
    [Serializable]
    internal sealed class AreaRenderBinder : FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>> {
      public RenderF inner;
      internal AreaRenderBinder(RenderF inner) { this.inner = inner; }
      public override FSharpFunc<IGraphics, Unit> Invoke(Tuple<AreaInfo, XYTransform> tupledArg) { return inner.Invoke(tupledArg); }
    }

    /// <summary>
    /// Forwards each call unchanged to the wrapped string function.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncWrapper : FSharpFunc<string, string> {
      public FSharpFunc<string, string> InnerFunction;

      internal StringFuncWrapper(FSharpFunc<string, string> innerFunction) {
        InnerFunction = innerFunction;
      }

      public override string Invoke(string arg) {
        return InnerFunction.Invoke(arg);
      }
    }

    /// <summary>
    /// Applies the wrapped function to the int and wraps the resulting string function in a new
    /// StringFuncWrapper on every call.
    /// </summary>
    [Serializable]
    internal sealed class IntToStringFuncWrapper : FSharpFunc<int, FSharpFunc<string, string>> {
      public FSharpFunc<int, FSharpFunc<string, string>> InnerFunction;

      internal IntToStringFuncWrapper(FSharpFunc<int, FSharpFunc<string, string>> innerFunction) {
        InnerFunction = innerFunction;
      }

      public override FSharpFunc<string, string> Invoke(int arg) {
        FSharpFunc<string, string> inner = InnerFunction.Invoke(arg);
        return new StringFuncWrapper(inner);
      }
    }
  }
}
