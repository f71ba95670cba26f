/*
 * Closures behind the chart's Gann fan, Gann grid and Fibonacci drawing tools. For a Gann grid,
 * ToHandler checks where the pointer lands: the start point first, then the end point, then the
 * body. It picks a pairer or a move mapper that turns later pointer positions into a new start and
 * end pair. A shared FSharpRef holds the current item. The move handler replaces it, and the point
 * getters and mark drawers read it when they are called, so marks follow the newest points. Each
 * Fibonacci creator snaps the second pointer position to a nearby candle and builds a fresh item
 * from a fixed first point.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MisaNo.Util;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using MerlynUI = MisaNo.UI;
using MerlynUIPrimitive = MisaNo.UI.Primitive;
using Id = MisaNo.Util.Util.Id;
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
namespace Trading.Chart
{
 public static partial class DrawingItemLib
 {
  /// <summary>
  /// Draws the fan's selection mark between the endpoints currently held in hItem, then runs
  /// GannFanPtMarkDrawer over each (point getter, flag) pair in ptList in list order. It reads
  /// hItem.contents at draw time, so a fan replaced by a move is drawn at its new points.
  /// </summary>
  internal class GannFanMarkDrawer : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public FSharpRef<GannFan> hItem;

   public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;
   internal GannFanMarkDrawer(FSharpRef<GannFan> hItem, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
   {
    this.hItem = hItem;
    this.ptList = ptList;
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    drawItemMark(g, trans, hItem.contents._pt1, hItem.contents._pt2);
    ListModule.Iterate<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>((new DrawingItemLib.GannFanPtMarkDrawer(trans, g)), ptList);
    return null;
   }
  }

  /// <summary>
  /// Used while the start point is dragged: the pointer position becomes the new first point and
  /// the second stays at _pt2. That second point is read from the GannFan given to the constructor,
  /// not from any shared ref.
  /// </summary>
  internal class GannFanEndPairer : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
      internal GannFanEndPairer(GannFan @this)
      {
          this.@this = @this;
      }

   public GannFan @this;
   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, @this._pt2);
   }
  }

  /// <summary>
  /// Mirror of GannFanEndPairer for dragging the end point: _pt1 of the captured fan stays first
  /// and the pointer position becomes the second point.
  /// </summary>
  internal class GannFanStartPairer : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
      internal GannFanStartPairer(GannFan @this)
      {
          this.@this = @this;
      }

   public GannFan @this;
   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    return new Tuple<AbsolutePoint, AbsolutePoint>(@this._pt1, abPt);
   }
  }

  /// <summary>
  /// Used when the whole item is grabbed: pt1 and pt2 are the endpoints and pt is the grab
  /// position, all as (x, y) pairs in the intermediate space from ToHandler.
  /// </summary>
  internal class ItemMoveMapper : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
   public AbXYTransform trans;

   public AbXYRevTransform revTrans;

   public Tuple<double, double> pt;

   public Tuple<double, double> pt1;

   public Tuple<double, double> pt2;
   internal ItemMoveMapper(AbXYTransform trans, AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
   {
    this.trans = trans;
    this.revTrans = revTrans;
    this.pt = pt;
    this.pt1 = pt1;
    this.pt2 = pt2;
   }

   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    // Arguments go to moveItem as x1, y1, x2, y2, grab x, grab y, then the current pointer
    // position, and its pair is returned unchanged.
    return moveItem(trans, revTrans, pt1.Item1, pt1.Item2, pt2.Item1, pt2.Item2, pt.Item1, pt.Item2, abPt);
   }
  }

  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class GannGrid : IDrawingItem
  {
   internal DashStyle lineType;
   internal Color _lineColor;
   internal double width;
   internal IView view;
   internal Id dItemId;
   /// <summary>
   /// _pt1 and _pt2 are the endpoints that hit testing, the point getters and the pairers read.
   /// </summary>
   internal AbsolutePoint _pt1;
   internal AbsolutePoint _pt2;
   /// <summary>
   /// pt1 and pt2 are the endpoints that ToString prints.
   /// </summary>
   internal AbsolutePoint pt1;
   internal AbsolutePoint pt2;
   internal double _width;
   internal DashStyle _lineType;
   internal IView _view;
   public override string ToString()
   {
    // X values use their own ToString while Y values go through JsOverride.strN with Some(1),
    // giving text shaped like gann-grid:(x1,y1)-(x2,y2).
    return "gann-grid:(" + this.pt1.X.ToString() + "," + JsOverride.strN(FSharpOption<int>.Some(1), this.pt1.Y) + ")-(" + this.pt2.X.ToString() + "," + JsOverride.strN(FSharpOption<int>.Some(1), this.pt2.Y) + ")";
   }

   [CompilationArgumentCounts(new int[]
   {
    1,
    1,
    1,
    1
   })]
   FSharpOption<DItemHandler> BaseTypes.IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, MerlynUIPrimitive.PointF pt)
   {
    // The pointer goes through revTrans and both endpoints through trans, so all three points are
    // compared in the same intermediate space.
    Tuple<double, double> uipoint = uiPtToI(revTrans, pt);
    Tuple<double, double> abpoint = abPtToI(trans, this._pt1);
    Tuple<double, double> abpoint2 = abPtToI(trans, this._pt2);
    // margin is a UI distance turned into an intermediate range per axis. Math.Abs keeps dx and dy
    // non-negative whatever sign the range conversion gives.
    double dx = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
    double dy = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
    // One mutable cell shared by both point getters, the move handler and the mark drawer. It
    // starts as this grid, and each move stores the replacement in it.
    var hItem = new FSharpRef<GannGrid>(this) { };
    FSharpFunc<Unit, AbsolutePoint> method = new DrawingItemLib.GannGridStartPointGetter(hItem);
    FSharpFunc<Unit, AbsolutePoint> method2 = new DrawingItemLib.GannGridEndPointGetter(hItem);
    // The start point is tested before the end point, so when both lie within the margin the start
    // wins. With asItem set, both endpoint tests are skipped and only a body hit can yield a
    // handler. An endpoint handler lists only the grabbed point, flagged true.
    if (!asItem && nearPt(dx, dy, uipoint.Item1, uipoint.Item2, abpoint.Item1, abpoint.Item2))
    {
     return CreateGannGridHandler(this, hItem, new DrawingItemLib.GannGridEndPairer(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(method, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
    }
    if (!asItem && nearPt(dx, dy, uipoint.Item1, uipoint.Item2, abpoint2.Item1, abpoint2.Item2))
    {
     return CreateGannGridHandler(this, hItem, new DrawingItemLib.GannGridStartPairer(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(method2, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
    }
    // On a body hit, both endpoint getters are listed with the flag false and the move mapper is
    // used. If nothing is hit, null is returned, which is F#'s representation of None.
    if (isOnItem(dx, dy, abpoint.Item1, abpoint.Item2, abpoint2.Item1, abpoint2.Item2, uipoint.Item1, uipoint.Item2))
    {
     return CreateGannGridHandler(this, hItem, new DrawingItemLib.GannGridMoveMapper(trans, revTrans, uipoint, abpoint, abpoint2), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(method, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(method2, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)));
    }
    return null;
   }
  }

  /// <summary>
  /// Reads _pt1 from the shared cell on each call rather than caching it, so after a move it
  /// returns the new start point.
  /// </summary>
  internal class GannGridStartPointGetter : FSharpFunc<Unit, AbsolutePoint>
  {
   public FSharpRef<GannGrid> hItem;
   internal GannGridStartPointGetter(FSharpRef<GannGrid> hItem)
   {
    this.hItem = hItem;
   }

   public override AbsolutePoint Invoke(Unit unitVar0)
   {
    return this.hItem.contents._pt1;
   }
  }

  /// <summary>
  /// Same as the start getter but for _pt2.
  /// </summary>
  internal class GannGridEndPointGetter : FSharpFunc<Unit, AbsolutePoint>
  {
   public FSharpRef<GannGrid> hItem;
   internal GannGridEndPointGetter(FSharpRef<GannGrid> hItem)
   {
    this.hItem = hItem;
   }

   public override AbsolutePoint Invoke(Unit unitVar0)
   {
    return this.hItem.contents._pt2;
   }
  }

  /// <summary>
  /// Turns each pointer position into a replacement grid. newPTF yields the new start and end, and
  /// the grid is rebuilt with the same dItemId and styling. The result is stored in hItem before it
  /// is returned, so getters and drawers sharing the cell see it.
  /// </summary>
  internal class GannGridMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
      internal GannGridMoveHandler(GannGrid @this, FSharpRef<GannGrid> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
      {
          this.@this = @this;
          this.hItem = hItem;
          this.newPTF = newPTF;
      }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public GannGrid @this;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public FSharpRef<GannGrid> hItem;

   public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;
   public override IDrawingItem Invoke(AbsolutePoint abPt)
   {
    Tuple<AbsolutePoint, AbsolutePoint> tuple = newPTF.Invoke(abPt);
    // The pair is ordered (start, end). item holds the end and item2 the start, and the
    // constructor takes the start first.
    AbsolutePoint item = tuple.Item2;
    AbsolutePoint item2 = tuple.Item1;
    // Id, line type, colour, width and view come from @this, the grid that made the handler, not
    // from hItem.contents. So every replacement keeps the styling the drag began with.
    hItem.contents = new DrawingItemLib.GannGrid(this.@this.dItemId, item2, item, this.@this.lineType, this.@this._lineColor, this.@this.width, this.@this._view);
    return (IDrawingItem)hItem.contents;
   }
  }

  /// <summary>
  /// Calls the point getter when drawing, not when built, and passes the tuple's flag to drawPtMark
  /// as withMark. Grabbed endpoints are flagged true and endpoints of a moved body false.
  /// </summary>
  internal class PointMarkDrawer3 : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
  {
   public AbXYTransform trans;

   public IGraphics g;
   internal PointMarkDrawer3(AbXYTransform trans, IGraphics g)
   {
    this.trans = trans;
    this.g = g;
   }

   public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> tupledArg)
   {
    FSharpFunc<Unit, AbsolutePoint> pointf = tupledArg.Item1;
    bool withMark = tupledArg.Item2;
    drawPtMark(g, trans, withMark, pointf.Invoke(null));
    return null;
   }
  }

  /// <summary>
  /// Grid version of the mark drawer: draws the item mark between the cell's current _pt1 and _pt2,
  /// then one point mark per ptList entry.
  /// </summary>
  internal class GannGridMarkDrawer : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public FSharpRef<GannGrid> hItem;

   public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;
   internal GannGridMarkDrawer(FSharpRef<GannGrid> hItem, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
   {
    this.hItem = hItem;
    this.ptList = ptList;
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    drawItemMark(g, trans, hItem.contents._pt1, hItem.contents._pt2);
    ListModule.Iterate<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>((new DrawingItemLib.PointMarkDrawer3(trans, g)), ptList);
    return null;
   }
  }

  /// <summary>
  /// While the start is dragged, the pointer position becomes the first point and _pt2 of the grid
  /// given to the constructor stays fixed.
  /// </summary>
  internal class GannGridEndPairer : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
      internal GannGridEndPairer(GannGrid @this)
      {
          this.@this = @this;
      }

   public GannGrid @this;
   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, this.@this._pt2);
   }
  }

  /// <summary>
  /// While the end is dragged, _pt1 of the captured grid stays first and the pointer position
  /// becomes the second point.
  /// </summary>
  internal class GannGridStartPairer : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
      internal GannGridStartPairer(GannGrid @this)
      {
          this.@this = @this;
      }

   public GannGrid @this;
   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    return new Tuple<AbsolutePoint, AbsolutePoint>(this.@this._pt1, abPt);
   }
  }

  /// <summary>
  /// Grid counterpart of ItemMoveMapper. The three pairs are fixed when the handler is made, so
  /// each move is worked out from the grab-time positions, not from the previous step.
  /// </summary>
  internal class GannGridMoveMapper : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
  {
   public AbXYTransform trans;

   public AbXYRevTransform revTrans;

   public Tuple<double, double> pt;

   public Tuple<double, double> pt1;

   public Tuple<double, double> pt2;
   internal GannGridMoveMapper(AbXYTransform trans, AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
   {
    this.trans = trans;
    this.revTrans = revTrans;
    this.pt = pt;
    this.pt1 = pt1;
    this.pt2 = pt2;
   }

   public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
   {
    return moveItem(trans, revTrans, pt1.Item1, pt1.Item2, pt2.Item1, pt2.Item2, pt.Item1, pt.Item2, abPt);
   }
  }

  /// <summary>
  /// Builds a retracement from the fixed first point revp to a snapped second point, reusing newId
  /// on every call. Each pointer update therefore yields a fresh item with the same id.
  /// </summary>
  internal class FiboReTracementCreator : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
   public DashStyle lType;

   public Color col;

   public double width;

   public FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF;

   /// <summary>
   /// Passed through to the item unchanged.
   /// </summary>
   public double[] lines;

   /// <summary>
   /// Passed to getNearCandlePoint to pick which candles the second point may snap to.
   /// </summary>
   public bool[] sticks;

   public IView view;

   public AbXYTransform xyTrans;

   public AbXYRevTransform revTrans;

   public AbsolutePoint revp;

   public Id newId;
   internal FiboReTracementCreator(DashStyle lType, Color col, double width, FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF, double[] lines, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, Id newId)
   {
    this.lType = lType;
    this.col = col;
    this.width = width;
    this.fontF = fontF;
    this.lines = lines;
    this.sticks = sticks;
    this.view = view;
    this.xyTrans = xyTrans;
    this.revTrans = revTrans;
    this.revp = revp;
    this.newId = newId;
   }

   public override IDrawingItem Invoke(AbsolutePoint pt2)
   {
    // The pointer position is snapped to a nearby candle point in UI coordinates. Because the
    // result is a UI point, it has to be converted back before building the item.
    MerlynUIPrimitive.PointF pointf = getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
    // X goes from UI to intermediate to AbsoluteX, and Y from UI to intermediate to a price value.
    // Together they form the snapped absolute point.
    AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke((double)pointf.X));
    double num = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke((double)pointf.Y));
    AbsolutePoint abPt = new AbsolutePoint(absoluteX, num);
    return (IDrawingItem)(new DrawingItemLib.FiboReTracement(this.newId, this.revp, abPt, this.lType, this.col, this.width, this.fontF, this.lines, this.view));
   }
  }

  /// <summary>
  /// Invoke ignores its arguments and returns unit, so this drawer draws nothing.
  /// </summary>
  internal class FiboReTracementStickPointsGetter : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   internal FiboReTracementStickPointsGetter()
   {
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    return null;
   }
  }

  /// <summary>
  /// Same snap-and-build pipeline as the retracement creator, producing a FiboTimeZone between revp
  /// and the snapped point under newId.
  /// </summary>
  internal class FiboTimeZoneCreator : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
   public DashStyle lType;

   public Color col;

   public double width;

   public FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF;

   public double[] lines;

   public bool[] sticks;

   public IView view;

   public AbXYTransform xyTrans;

   public AbXYRevTransform revTrans;

   public AbsolutePoint revp;

   public Id newId;
   internal FiboTimeZoneCreator(DashStyle lType, Color col, double width, FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF, double[] lines, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, Id newId)
   {
    this.lType = lType;
    this.col = col;
    this.width = width;
    this.fontF = fontF;
    this.lines = lines;
    this.sticks = sticks;
    this.view = view;
    this.xyTrans = xyTrans;
    this.revTrans = revTrans;
    this.revp = revp;
    this.newId = newId;
   }

   public override IDrawingItem Invoke(AbsolutePoint pt2)
   {
    // Snapping happens on every call, so the second point always sits on a candle point chosen
    // from sticks, whatever the raw pointer position.
    MerlynUIPrimitive.PointF pointf = getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
    // The reverse transforms run UI to intermediate to absolute on each axis, the opposite of the
    // trans direction used for drawing.
    AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke((double)pointf.X));
    double num = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke((double)pointf.Y));
    AbsolutePoint abPt = new AbsolutePoint(absoluteX, num);
    return (IDrawingItem)(new DrawingItemLib.FiboTimeZone(this.newId, this.revp, abPt, this.lType, this.col, this.width, this.fontF, this.lines, this.view));
   }
  }

  /// <summary>
  /// Draws nothing: Invoke returns unit without touching the graphics.
  /// </summary>
  internal class FiboTimeZoneStickPointsGetter : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   internal FiboTimeZoneStickPointsGetter()
   {
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    return null;
   }
  }

  /// <summary>
  /// Snaps the second point to a candle and builds a FiboExpansion from revp with the captured
  /// style, font getter and lines array.
  /// </summary>
  internal class FiboExpansionCreator : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
   public DashStyle lType;

   public Color col;

   public double width;

   public FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF;

   public double[] lines;

   public bool[] sticks;

   public IView view;

   public AbXYTransform xyTrans;

   public AbXYRevTransform revTrans;

   public AbsolutePoint revp;

   public Id newId;
   internal FiboExpansionCreator(DashStyle lType, Color col, double width, FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF, double[] lines, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, Id newId)
   {
    this.lType = lType;
    this.col = col;
    this.width = width;
    this.fontF = fontF;
    this.lines = lines;
    this.sticks = sticks;
    this.view = view;
    this.xyTrans = xyTrans;
    this.revTrans = revTrans;
    this.revp = revp;
    this.newId = newId;
   }

   public override IDrawingItem Invoke(AbsolutePoint pt2)
   {
    // The false argument to getNearCandlePoint is the same in all the Fibonacci creators here.
    MerlynUIPrimitive.PointF pointf = getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
    AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke((double)pointf.X));
    double num = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke((double)pointf.Y));
    AbsolutePoint abPt = new AbsolutePoint(absoluteX, num);
    return (IDrawingItem)(new DrawingItemLib.FiboExpansion(this.newId, this.revp, abPt, this.lType, this.col, this.width, this.fontF, this.lines, this.view));
   }
  }

  /// <summary>
  /// Invoke returns unit at once, so this drawer draws nothing.
  /// </summary>
  internal class FiboExpansionStickPointsGetter : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   internal FiboExpansionStickPointsGetter()
   {
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    return null;
   }
  }

  /// <summary>
  /// Like the other creators, but a FiboFan takes no lines array, so none is captured.
  /// </summary>
  internal class FiboFanCreator : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
   public DashStyle lType;

   public Color col;

   public double width;

   public FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF;

   public bool[] sticks;

   public IView view;

   public AbXYTransform xyTrans;

   public AbXYRevTransform revTrans;

   public AbsolutePoint revp;

   public Id newId;
   internal FiboFanCreator(DashStyle lType, Color col, double width, FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, Id newId)
   {
    this.lType = lType;
    this.col = col;
    this.width = width;
    this.fontF = fontF;
    this.sticks = sticks;
    this.view = view;
    this.xyTrans = xyTrans;
    this.revTrans = revTrans;
    this.revp = revp;
    this.newId = newId;
   }

   public override IDrawingItem Invoke(AbsolutePoint pt2)
   {
    // The snapped UI point is converted back to an absolute point the same way as in the other
    // creators.
    MerlynUIPrimitive.PointF pointf = getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
    AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke((double)pointf.X));
    double num = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke((double)pointf.Y));
    AbsolutePoint abPt = new AbsolutePoint(absoluteX, num);
    return (IDrawingItem)(new DrawingItemLib.FiboFan(this.newId, this.revp, abPt, this.lType, this.col, this.width, this.fontF, this.view));
   }
  }

  /// <summary>
  /// Invoke returns unit without drawing anything.
  /// </summary>
  internal class FiboFanEventSink : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   internal FiboFanEventSink()
   {
   }

   public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
   {
    return null;
   }
  }

  /// <summary>
  /// Snaps the second point to a candle and builds a FiboArc from revp, keeping newId across calls.
  /// Like the fan creator, it captures no lines array.
  /// </summary>
  internal class FiboArcCreator : FSharpFunc<AbsolutePoint, IDrawingItem>
  {
   public DashStyle lType;

   public Color col;

   public double width;

   public FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF;

   public bool[] sticks;

   public IView view;

   public AbXYTransform xyTrans;

   public AbXYRevTransform revTrans;

   public AbsolutePoint revp;

   public Id newId;
   internal FiboArcCreator(DashStyle lType, Color col, double width, FSharpFunc<Unit, MerlynUIPrimitive.Font> fontF, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, Id newId)
   {
    this.lType = lType;
    this.col = col;
    this.width = width;
    this.fontF = fontF;
    this.sticks = sticks;
    this.view = view;
    this.xyTrans = xyTrans;
    this.revTrans = revTrans;
    this.revp = revp;
    this.newId = newId;
   }

   public override IDrawingItem Invoke(AbsolutePoint pt2)
   {
    // Snapping uses xyTrans, while the conversion back uses revTrans. Both must describe the same
    // chart area for the snapped point to land where it is drawn.
    MerlynUIPrimitive.PointF pointf = getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
    AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke((double)pointf.X));
    double num = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke((double)pointf.Y));
    AbsolutePoint abPt = new AbsolutePoint(absoluteX, num);
    return (IDrawingItem)(new DrawingItemLib.FiboArc(this.newId, this.revp, abPt, this.lType, this.col, this.width, this.fontF, this.view));
   }
  }

  internal partial class FiboArcEventSink : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
  {
   internal FiboArcEventSink()
   {
   }
  }
 }
}
