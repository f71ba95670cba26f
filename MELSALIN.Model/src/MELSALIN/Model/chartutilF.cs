/*
 * Builds the title row drawn across the top of a chart's main area, and wraps several renderers as
 * curried F# functions. For each indicator calculated on the area, toTitleStr looks up the plot
 * colour bound to the title's series key. It may swap the title format through
 * titleRDefFmtReplaceMap, then fills in parameter values with fmtToS. titleRender collects these
 * (text, colour) pairs plus the symbol title and folds titleRenderLooperF over them, threading the
 * pen position through titleRenderLoop, which wraps to a new row when a title would pass the
 * area's right edge. A missing option is returned as null, which is F#'s None, and failed lookups
 * are logged as errors and the title skipped.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;
using MELSALIN.Common;
using MisaNo.SeriesData;
using static MELSALIN.Common.Log;

namespace MELSALIN.Model
{
	  public static partial class ChartUtil
	  {
		    /// <summary>
		    /// Returns the colour function of a line or bar plot; any other plot kind yields null,
		    /// so callers see None.
		    /// </summary>
		    public static FSharpOption<FSharpFunc<Unit,Color>> ind_color(SeriesPlotInfo serP) {
		      if (serP.Plot.IsLinePlot) {
		        return FSharpOption<FSharpFunc<Unit,Color>>.Some(((SeriesPlot.LinePlot)serP.Plot).colorF);
		      } else if (serP.Plot.IsBarPlot) {
		        return FSharpOption<FSharpFunc<Unit,Color>>.Some(((SeriesPlot.BarPlot)serP.Plot).colorF);
		      } else {
		        return null;
		      }
		    }
		      
		    /// <summary>
		    /// Finds the plot bound to exactly the one series key serKey and returns its colour
		    /// function. A missing plot is logged, while a found plot of another kind returns None
		    /// without a log entry.
		    /// </summary>
		    public static FSharpOption<FSharpFunc<Unit,Color>> toColorOpt(
		      FSharpList<SeriesPlotInfo> spInfos, string serKey
		      ) {
		      // GenericEqualityComparer compares the lists structurally, so a plot whose
		      // BindSeriesKeys is ["a";"b"] never matches serKey "a".
		      var serP = ListModule.TryFind(FSharpFunc<SeriesPlotInfo,bool>.FromConverter(x => x.BindSeriesKeys.Equals(
		        FSharpList<string>.Cons(serKey,FSharpList<string>.Empty),
		        LanguagePrimitives.GenericEqualityComparer)),
		        spInfos);
		      if (serP != null) {
		        var opt = ind_color(serP.Value);
		        return opt;
		      };
		      Log.errorF("failed to find serKey=%s", serKey);
		      return null;
		    }       
		    /// <summary>
		    /// titleI holds the series key, the default title format and the (parameter key, index)
		    /// pairs to substitute. Returns Some(formatted title, colour function), or None when no
		    /// colour is found, in which case the title is not drawn at all.
		    /// </summary>
		    public static FSharpOption<Tuple<string,FSharpFunc<Unit,Color>>> toTitleStr(
		      IndicatorInfo iInfo,Tuple<string,string,FSharpList<Tuple<string,int>>> titleI) {
		      var serKey = titleI.Item1;
		      var opt = toColorOpt(iInfo.SeriesPlots, serKey);
		      if (opt != null) {
		        var oldTitle = titleI.Item2;
		        var colorF = opt.Value;
		        
		        // A calculation may have a replacement map from series key to title format; when
		        // it has none, or no entry for this key, the default format from titleI is kept.
		        var titR = MapModule.TryFind(iInfo.CalcKey, titleRDefFmtReplaceMap);
		        string title;
		        if (titR != null) {
		          /* FSharpList<Tuple<string,string>> titleRmap */
		          var titleRmap = titR.Value;
		          var mayTitle = ListModule.TryFind(FSharpFunc<Tuple<string,string>,bool>.FromConverter(x => String.Equals(serKey,x.Item1)), titleRmap);
		          if (mayTitle != null) {
		            /* lookup new title */
		            title = mayTitle.Value.Item2;
		          }else {
		            title = oldTitle;
		          }
		        } else {
		          title = oldTitle;
		        }

		        // Formatting comes after the choice of format, so a replacement format is filled
		        // from the same parameter pairs and the same iInfo.Params as the default one.
		        var fTitle = fmtToS(title, titleI.Item3, iInfo.Params);
		        return FSharpOption<Tuple<string,FSharpFunc<Unit,Color>>>.Some(
		          new Tuple<string,FSharpFunc<Unit,Color>>(fTitle,colorF));
		      }
		      var msg = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string,string>,Unit,string,string,string>("toTitleS:failed to find serKey=%s")).Invoke(serKey);
		      Log.logF.Invoke(LogType.LTERR).Invoke(msg);
		      return null;
		    }

		    /// <summary>
		    /// Applies each (parameter key, index) pair of calcInds to the string in turn, starting
		    /// from fmt. Each pair is tagged with its list position, so for [("len",0);("src",2)]
		    /// the fold sees (0,("len",0)) then (1,("src",2)), and FormatPlaceholderValue always
		    /// receives the string produced by the previous step.
		    /// </summary>
		    public static string fmtToS(
		      string fmt, FSharpList<Tuple<string,int>> calcInds, FSharpList<Tuple<string,Tuple<object,TypeOfValue>>> prms) {
		      var replaceF = FSharpFunc<string,FSharpFunc<Tuple<int,Tuple<string,int>>,string>>.FromConverter(
		        curFmt => FSharpFunc<Tuple<int,Tuple<string,int>>,string>.FromConverter(
		        tupledArg => {
		          var i = tupledArg.Item1;
		          var p = tupledArg.Item2;
		          var prmKey = p.Item1;
		          var prmI = p.Item2;
		          var mayPrm = ListModule.TryFind(FSharpFunc<Tuple<string,Tuple<object,TypeOfValue>>,bool>.FromConverter(x => String.Equals(prmKey,x.Item1)),prms);
		          // A key absent from prms is logged and leaves the string unchanged, so later
		          // pairs still apply; an empty calcInds returns fmt as given.
		          if (mayPrm != null) {
		            return FormatPlaceholderValue(curFmt, i, prmI, mayPrm, null);
		          } else {
		            var title = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string,string>,Unit,string,string,string>("fmtToS:failed to find prm=%s")).Invoke(prmKey);
		            Log.logF.Invoke(LogType.LTERR).Invoke(title);
		            return curFmt;
		          }
		        }));
		      return ListModule.Fold(replaceF,  fmt, ListModule.MapIndexed(
		          FSharpFunc<int,FSharpFunc<Tuple<string,int>,Tuple<int,Tuple<string,int>>>>.FromConverter(
		            i => FSharpFunc<Tuple<string,int>,Tuple<int,Tuple<string,int>>>.FromConverter(
		              p => {return new Tuple<int,Tuple<string,int>>(i,p);})), calcInds));
		    }         

		    /// <summary>
		    /// Draws one title on a filled background at the pen position (x, y), or at the start
		    /// of the next row, and returns the pen position for the next title.
		    /// </summary>
		    public static Tuple<double,double> titleRenderLoop(
		      Font font,
		      Brush backBrush,
		      ChartUIInteraction uiIntera,
		      AreaInfo aInfo,
		      IGraphics g,
		      IUIContext uiC,
		      double startX,
		      double x,
		      double y,
		      String text,
		      Color c) {
		        var sMargin = _tilteRenderSMargin;
		        var sz = uiIntera.StrToSize.Invoke(new Tuple<string,Font>(text,font));
		        // If the text would end past the area's right edge it moves to startX, one text
		        // height lower. For example, Left 0, Width 200, x 150 and text width 80 give 230,
		        // so the title goes to (startX, y + height). Only one row is advanced per title,
		        // so a title wider than the area still runs past the edge.
		        var newX = x + sz.Width;
		        var pair = 
		          newX <= aInfo.Rectangle.Left + aInfo.Rectangle.Width 
		            ? new Tuple<double,double>(x,y)
		            : new Tuple<double,double>(startX,y + sz.Height);
		        var yy = pair.Item2;
		        var xx = pair.Item1;
		        // The background starts sMargin left of the text and ends at its right edge, and
		        // the returned x adds the margin again, so the next background begins exactly
		        // where this one ends and the texts are sMargin apart.
		        g.FillRectangle(backBrush,xx - sMargin, yy, sz.Width + sMargin, sz.Height);
		        g.DrawString(text,font, 
		          (Brush)uiC.CreateSolidBrush(c),
		          xx,yy);
		        return new Tuple<double,double>(xx + sz.Width + sMargin,yy);
		    }

		    /// <summary>
		    /// Curries titleRenderLoop into the folder shape ListModule.Fold needs: the state is
		    /// the pen position and each element is a (text, colour function) pair. The fixed
		    /// drawing arguments, including startX for wrapping, are captured once per render.
		    /// </summary>
		    public static FSharpFunc<
		      Tuple<double,double>,
		      FSharpFunc<Tuple<string,FSharpFunc<Unit,Color>>,Tuple<double,double>>> titleRenderLooperF(
		      Font font,
		      Brush backBrush,
		      ChartUIInteraction uiIntera,
		      AreaInfo aInfo,
		      IGraphics g,
		      IUIContext uiC,
		      double startX
		      ) {
		      return FSharpFunc<Tuple<double,double>,FSharpFunc<Tuple<string,FSharpFunc<Unit,Color>>,Tuple<double,double>>>.FromConverter(
		        tupledArg => 
		        {
		          var x = tupledArg.Item1;
		          var y = tupledArg.Item2;
		          return FSharpFunc<Tuple<string,FSharpFunc<Unit,Color>>,Tuple<double,double>>.FromConverter(
		            tupledArg2 =>
		          {
		            var text = tupledArg2.Item1;
		            var cF = tupledArg2.Item2;
		            // The colour function is invoked with null, F#'s unit value, so the colour is
		            // read at draw time on every render.
		            return titleRenderLoop(font,backBrush,uiIntera,aInfo,g,uiC,startX,x,y,text,cF.Invoke(null));
		          });
		        });
		    }
		    
		    /// <summary>
		    /// Draws the symbol title and the indicator titles for one area; for an area that is
		    /// not a main area only the single symbol entry with the fixed fallback text is drawn.
		    /// </summary>
		    public static void titleRender(
		      Font font, SolidBrush titleBackBrush,
		      ChartUIInteraction uiIntera, AreaInfo aInfo, XYTransform trans,
		      IGraphics g) {
		      // Titles are drawn for the main area: its symbol and the indicators calculated on it.
		      var siOpt = aInfo.AreaProperty as AreaProperty.MainAProp;
		      var tOptL = siOpt == null
		        ? FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>.Empty
		        : SeqModule.Fold(FSharpFunc<FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>,FSharpFunc<FSharpOption<IndicatorInfo>,FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>>>.FromConverter(
		            list => FSharpFunc<FSharpOption<IndicatorInfo>,FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>>.FromConverter(
		        tOpt =>
		        {
		          if (tOpt != null) {
		            var iInfo = tOpt.Value;
		            // An indicator is titled by the first title definition of its calculation.
		            var titleIs = MapModule.TryFind(iInfo.CalcKey, titleRDefMap);
		            // An indicator with no title definition, an empty definition list, or no
		            // matching plot colour is left out of the title row instead of being drawn.
		            var opt = titleIs != null && !titleIs.Value.IsEmpty ? toTitleStr(iInfo, titleIs.Value.Head) : null;
		            if (opt != null) {
		              var news = FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>.Cons(opt.Value,list);
		              return news;
		            } else {
		              return list;
		            }
		          }else {
		            return list;
		          }
		        })),
		        FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>.Empty,ListModule.Map(FSharpFunc<CalcNode,FSharpOption<IndicatorInfo>>.FromConverter(n => FSharpOption<IndicatorInfo>.Some(n.IndicatorInfo)), siOpt.Item2));

		     // The chart code title is put at the head of the list, and the list is reversed
		     // before drawing, so indicator titles are drawn in the order of the area's indicators and
		     // the code title comes last.
		     var l = FSharpList<Tuple<string,FSharpFunc<Unit,Color>>>.Cons(
		      new Tuple<string,FSharpFunc<Unit,Color>>(siOpt != null ? siOpt.Item1.SymbolInfo.SymbolKey : "hoge",
		      FSharpFunc<Unit,Color>.FromConverter(_ => Color.FromArgb(208,103,252,175))), tOptL);
		     
		     var t = new Tuple<double,double>(aInfo.Rectangle.Left+3.0,aInfo.Rectangle.Top+1.0);
		     // The fold threads the (x, y) pen position from one title to the next, starting at
		     // the area's top-left corner, 3 in and 1 down as in ChartUtil's titleRender; the final position is not used
		     // further.
		     var tt = ListModule.Fold(titleRenderLooperF(font,
		       (Brush)titleBackBrush,uiIntera,aInfo,g,Trading.Chart.Environment._uiContext.contents,t.Item1),t, ListModule.Reverse(l));
		    }

		    /// <summary>
		    /// Curries titleRender so the area and transform are supplied first and the graphics
		    /// object last; the drawing action returns null as the unit value.
		    /// </summary>
		    public static FSharpFunc<Tuple<AreaInfo,XYTransform>,FSharpFunc<IGraphics,Unit>> titleRenderF(
		      ChartUIInteraction uiIntera, Font font, SolidBrush titleBackBrush) {
		      return FSharpFunc<Tuple<AreaInfo,XYTransform>,FSharpFunc<IGraphics,Unit>>.FromConverter(
		        tupledArg => {
		          var aInfo = tupledArg.Item1;
		          var trans = tupledArg.Item2;
		          return FSharpFunc<IGraphics,Unit>.FromConverter(
		            g => {
		              titleRender(font, titleBackBrush, uiIntera, aInfo, trans, g);
		              return null;
		            });
		        });
		    }

		    /// <summary>
		    /// Returns a curried graphics, value, x, y renderer; each full application builds a new
		    /// TenkanDrawer from the captured brushes, font and symbol info and invokes it with
		    /// those four arguments.
		    /// </summary>
		    public static FSharpFunc<IGraphics,
		      FSharpFunc<Trading.Chart.Tenkan.TenkanVal,
		      FSharpFunc<double,
		      FSharpFunc<double,Unit>>>> tenkanValRenderF(
		      ChartUIInteraction uiIntera,
		      SolidBrush backTranspBrush,
		      SolidBrush txtB,
		      Font font,
		      SolidBrush accentBrush,
		      SymbolInfo sInfo) {
		      return FSharpFunc<IGraphics,
		          FSharpFunc<Trading.Chart.Tenkan.TenkanVal,
		          FSharpFunc<double,
		          FSharpFunc<double,Unit>>>>.FromConverter(
		              g => FSharpFunc<Trading.Chart.Tenkan.TenkanVal,
		             FSharpFunc<double,
		             FSharpFunc<double,Unit>>>.FromConverter(
		                 t => FSharpFunc<double,
		                 FSharpFunc<double,Unit>>.FromConverter(
		                   x => FSharpFunc<double,Unit>.FromConverter(
		                     y => {
		                       new TenkanDrawer(uiIntera, backTranspBrush, txtB,
		                       font, accentBrush, sInfo).Invoke(g).Invoke(t).Invoke(x).Invoke(y);
		                       return null;
		                     }))));
		    }

		    /// <summary>
		    /// Binds a series, its tenkan processor, area and transform into a drawing action on a
		    /// graphics object; the price test and time selector are built once and reused on every
		    /// call.
		    /// </summary>
		    public static FSharpFunc<IGraphics,Unit> tenkanSeriesRenderF(
		      FSharpFunc<int,double> indToInter,
		      FSharpFunc<IGraphics,
		        FSharpFunc<Trading.Chart.Tenkan.TenkanVal,
		        FSharpFunc<double,
		        FSharpFunc<double,Unit>>>> renderF,
		      MisaNo.SeriesData.Series<ChDatum> ser,
		      Trading.Chart.Tenkan.TenkanProc<ChDatum> tenkanProc,
		      AreaInfo aInfo,
		      XYTransform trans) {
		     // A price matches a datum only when it equals its High or Low exactly, using double
		     // equality with no tolerance.
		     var isSamePriceF = 
                FSharpFunc<ChDatum,
                  FSharpFunc<double,bool>>.FromConverter(
                  d => 
                  FSharpFunc<double,bool>.FromConverter(
                    p => d.High == p || d.Low == p));
		     var timeF = FSharpFunc<ChDatum,DateTime>.FromConverter(d => d.DatumTime);

		     return FSharpFunc<IGraphics,Unit>.FromConverter(
                   g => {
                     // renderF is the per-value renderer, such as the one tenkanValRenderF
                     // returns, and indToInter maps a series index to a double for tenkanRenderer.
                     Trading.Chart.Tenkan.tenkanRenderer<ChDatum,FSharpFunc<ChDatum,FSharpFunc<double,bool>>>(ser, indToInter, isSamePriceF, timeF, tenkanProc, renderF, aInfo, trans, g);
                   return null;
                 });
		    }
	 }
}
