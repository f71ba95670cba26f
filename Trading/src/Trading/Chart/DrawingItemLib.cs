/*
 * Static helpers for chart drawing items created and moved by drag and drop: trend lines and
 * Fibonacci/Gann tools. New items start at the mouse point snapped to a nearby candle price by
 * getNearCandlePoint. That point is converted back to absolute coordinates and given an id taken
 * from the shared Util.CurrentId counter. Each item kind gets a DItemHandler built from an update
 * part and a drawing part that share one FSharpRef to the item. The id generator, item store and
 * snapping margin are read through App.Charting.PositionComparers, so they are shared state rather
 * than per-chart values.
 */
using System;
using System.Collections.Concurrent;
using MisaNo;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using Trading.SeriesData;
using PointF = MisaNo.UI.Primitive.PointF;
using RectangleF = MisaNo.UI.Primitive.RectangleF;

namespace Trading.Chart
{
  /// <summary>
  /// D&amp;D によって生成・移動されるチャートに表示する図形
  /// </summary>
  public static partial class DrawingItemLib
  {
    public static void dumpAbX(BaseTypes.AbsoluteX abX)
    {
      if (abX is BaseTypes.AbsoluteX.IndexAbsoluteX)
      {
        return;
      }
    }

    /// <summary>
    /// Returns the generator held in App.Charting.PositionComparers on every access, so replacing
    /// it there is seen here at once.
    /// </summary>
    public static MisaNo.Util.Util.IdGen _dItemIdGen
    {
      get { return App.Charting.PositionComparers.SharedIdGenerator; }
    }

    /// <summary>
    /// Reads the shared default store on every access; it is not cached in this class.
    /// </summary>
    public static ItemStore store
    {
      get { return App.Charting.PositionComparers.DefaultItemStore; }
    }

    /// <summary>
    /// Converts the mouse position to an absolute point with the reverse transform and has the
    /// handler build a new item there. The move handle passed to setDIHandle pairs that new item
    /// with the original item and its handler.
    /// </summary>
    internal static void SetMoveHandleFromMouse(DIOpMovMHandler @this, MouseEvent me, BaseTypes.IDrawingItem orgItem, BaseTypes.DItemHandler h, BaseTypes.AbXYRevTransform revTrans)
    {
      BaseTypes.AbsolutePoint abP = BaseTypes.AbsolutePoint.FromPointF(revTrans, new PointF(me.X, me.Y));
      @this.setDIHandle.Invoke(DItemHandle.NewDIHMove(h.createItem.Invoke(abP), orgItem, h));
    }

    /// <summary>
    /// Copies when Control is held or the operation's asCopy flag is set; otherwise the given item
    /// and handler are returned unchanged. For a copy, the clone gets its own handler built at loc,
    /// so the drag acts on the clone and the original item is left in place.
    /// </summary>
    internal static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> ResolveCopyOrMoveTarget(DIOpMovMHandler @this, IUIContext uiC, BaseTypes.IDrawingItem item, BaseTypes.DItemHandler h, BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, PointF loc)
    {
      bool asCopy = (uiC.ModifierKeys & Keys.Control) == Keys.Control || @this.asCopy;
      if (asCopy)
      {
        BaseTypes.IDrawingItem dItem = item.Clone();
        FSharpOption<BaseTypes.DItemHandler> handler = dItem.ToHandler(trans, revTrans, false, loc);
        // ToHandler returns an F# option, and None is represented as null. A clone that yields no
        // handler therefore ends the copy with an exception instead of returning a half-built
        // pair.
        if (handler == null)
        {
          throw new Exception("failed to get handler");
        }
        return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(dItem, handler.Value);
      }
      return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(item, h);
    }

    /// <summary>
    /// Wraps the draw call in a DrawItemAction and runs it through Utils.try_log_exceptOF instead
    /// of invoking the drawer directly.
    /// </summary>
    internal static void DrawItemSafely(BaseTypes.AreaInfo aInfo, IGraphics g, BaseTypes.AbXYTransform trans, BaseTypes.DItemHandler h)
    {
      Utils.try_log_exceptOF(new DrawItemAction(aInfo, g, trans, h));
    }

    /// <summary>
    /// On a hit test success, remembers the picked item's handler in _mOverHandler and reports the
    /// event handled with a hand cursor. On a miss it returns MHRNotHandled and leaves
    /// _mOverHandler as it was.
    /// </summary>
    internal static MouseHandleResult HoverOverHandle(DItemFacade @this, MouseEvent me, Unit unit)
    {
      // Both transforms are fetched on each event, so the pick uses the view state at the moment
      // of the mouse move.
      BaseTypes.AbXYTransform trans = @this.abUITrans.Invoke(null);
      BaseTypes.AbXYRevTransform revTrans = @this.abUIRevTrans.Invoke(null);
      FSharpOption<Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>> mp = @this.pickHandlable(trans, revTrans, false, new PointF(me.X, me.Y));
      if (mp != null)
      {
        @this._mOverHandler = FSharpOption<BaseTypes.DItemHandler>.Some(mp.Value.Item2);
        return MouseHandleResult.NewMHRHandled(Cursor.CurHand);
      }
      return MouseHandleResult.MHRNotHandled;
    }

    /// <summary>
    /// Only index-based X is shifted left by shCnt; item2 and Y are kept. For example, index 120
    /// with shCnt 20 becomes 100. Any other kind of X passes through unchanged.
    /// </summary>
    public static BaseTypes.AbsolutePoint shrinkIndex(double shCnt, BaseTypes.AbsolutePoint ab)
    {
      BaseTypes.AbsoluteX.IndexAbsoluteX indexX = ab.X as BaseTypes.AbsoluteX.IndexAbsoluteX;
      BaseTypes.AbsoluteX shrunkX = indexX != null
        ? BaseTypes.AbsoluteX.NewIndAbX(indexX.item1 - shCnt, indexX.item2)
        : ab.X;
      return new BaseTypes.AbsolutePoint(shrunkX, ab.Y);
    }

    /// <summary>
    /// Snapping tolerance in UI units used by getNearCandlePoint. It is backed by the shared
    /// DefaultLineWidth, so setting it changes that shared value for every user.
    /// </summary>
    public static double margin
    {
      get { return App.Charting.PositionComparers.DefaultLineWidth; }
      set { App.Charting.PositionComparers.DefaultLineWidth = value; }
    }

    /// <summary>
    /// Snaps a screen point to the nearest price of the first candle under its X. sticks[0] enables
    /// high/low snapping, sticks[1] open/close; with both false the unsnapped point is returned.
    /// With no candle at that X, X and Y stay as given.
    /// </summary>
    public static PointF getNearCandlePoint(bool[] sticks, BaseTypes.IView view, BaseTypes.AbXYTransform trans, BaseTypes.AbsolutePoint absP, bool isCheckX)
    {
      // sFlag is always true, so comparing a sticks entry with it is the same as testing the entry
      // directly.
      bool sFlag = true;
      PointF pt = ptFromAb(trans, absP);
      double orgX = pt.X;
      double orgY = pt.Y;
      // Only the nodes that CandleValueSelector keeps count as candles, and only the first of them
      // is used. With none, the point is returned as converted.
      FSharpList<BaseTypes.DNodeValFromX> bList = view.ValueFromX(pt.X).Item1;
      FSharpList<Tuple<BaseTypes.TypedValue, FSharpOption<int>>> candles = ListModule.Choose(new CandleValueSelector(), bList);

      if (!candles.IsEmpty)
      {
        // A first candle value of any other kind also leaves the point unchanged.
        BaseTypes.TypedValue.ChDatumValue datumValue = candles.Head.Item1 as BaseTypes.TypedValue.ChDatumValue;
        if (datumValue != null)
        {
          ChDatum fstBar = datumValue.datum;
          Tuple<double, double> fromTo = view.CurrentFromTo;
          RectangleF setRect = view.AllAreaInfos.Item1.Bounds;
          // Built from the first area's bounds and the current visible range. It is used here to
          // turn the candle's X value into a UI X that can be compared with pt.X.
          FSharpFunc<double, double> valueToX = new PixelToValueMapper(setRect, fromTo.Item1, fromTo.Item2);

          FSharpList<FSharpOption<double>> xList = ListModule.Map(new CwaSelector(), bList);
          // Takes the first node that carries a value from CwaSelector. If no node has one, tarX
          // stays pt.X and X is not moved.
          FSharpOption<double> tarOption = OptionModule.Bind(new FirstValueSelector(), ListModule.TryFind(new HasValuePredicate(), xList));
          double tarX = tarOption != null ? valueToX.Invoke(tarOption.Value) : pt.X;
          // X snaps only within margin. With margin 3 and pt.X 101, a tarX of 103 is taken, while
          // a tarX of 105 leaves X at 101.
          if (Math.Abs(tarX - pt.X) < margin)
          {
            orgX = tarX;
          }

          // orgY starts at a far-off sentinel so that, with high/low off, the nearer of open and
          // close always wins. left and right start as an inverted span, 1000000 to 0, so the
          // first min/max comparisons set them.
          orgY = 1000000.0;
          double leftOption = 1000000.0;
          double rightOption = 0.0;

          if (sticks[0] == sFlag)
          {
            // Prices map to UI Y through the same two steps as the drawn chart: value to inter,
            // then inter to UI.
            double highDev = trans.yInterToUiFn.Invoke(trans.valToInterFn.Invoke(fstBar.high));
            double lowDev = trans.yInterToUiFn.Invoke(trans.valToInterFn.Invoke(fstBar.low));
            leftOption = highDev;
            rightOption = lowDev;
            // Picks whichever of high and low is nearer to the mouse Y; on a tie, low is chosen.
            if (Math.Abs(pt.Y - highDev) < Math.Abs(pt.Y - lowDev))
            {
              orgY = highDev;
            }
            else
            {
              orgY = lowDev;
            }
          }

          if (sticks[1] == sFlag)
          {
            double openDev = trans.yInterToUiFn.Invoke(trans.valToInterFn.Invoke(fstBar.open));
            double closeDev = trans.yInterToUiFn.Invoke(trans.valToInterFn.Invoke(fstBar.close));

            // Widens the span from high/low to cover open and close, or sets it from them when
            // high/low snapping is off.
            if (openDev < leftOption)
              leftOption = openDev;
            if (closeDev < leftOption)
              leftOption = closeDev;
            if (openDev > rightOption)
              rightOption = openDev;
            if (closeDev > rightOption)
              rightOption = closeDev;

            // Only the nearer of open and close competes with the current orgY, and a tie between
            // them goes to close. With high/low on, open or close replaces the high/low pick only
            // when strictly nearer.
            if (Math.Abs(pt.Y - openDev) < Math.Abs(pt.Y - closeDev))
            {
              if (Math.Abs(pt.Y - openDev) < Math.Abs(pt.Y - orgY))
                orgY = openDev;
            }
            else if (Math.Abs(pt.Y - closeDev) < Math.Abs(pt.Y - orgY))
            {
              orgY = closeDev;
            }
          }

          // Drops the Y snap when the mouse is more than margin outside the candle's span, and the
          // X snap too if isCheckX is set. For example, with span 50 to 80 and margin 3, a pt.Y of
          // 90 exceeds 83, so Y stays 90.
          if (leftOption - margin > pt.Y || rightOption + margin < pt.Y)
          {
            orgY = pt.Y;
            if (isCheckX)
              orgX = pt.X;
          }

          // With both flags off, the span is still inverted, so the check above already resets Y.
          // This block also restores X when isCheckX is false.
          if (!sticks[0] && !sticks[1])
          {
            orgY = pt.Y;
            orgX = pt.X;
          }
        }
      }
      return new PointF(orgX, orgY);
    }

    /// <summary>
    /// Both parts receive hItem, so the move handler and the drawer work on the same mutable
    /// reference to the trend line. The result is always Some.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateTrendLineHandler(TrendLine @this, FSharpRef<TrendLine> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new TrendLineMoveHandler(@this, hItem, newPTF), new TrendLineDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Starts a trend line as a zero-length segment at the snapped point, since both ends are
    /// nAbPt. isCheckX is false, so a snapped X is kept even when Y falls outside the candle. The
    /// drawer is EmptyItemDrawer, and TrendLineCreator carries the same start point and id for the
    /// drag that follows.
    /// </summary>
    public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createTrendLineStick(MisaNo.UI.DashStyle lType, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> col, double width, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, bool asHorizontal, BaseTypes.AbsolutePoint abPt)
    {
      BaseTypes.AbXYTransform trans = absTrans.Invoke(null);
      BaseTypes.AbXYRevTransform revTransform = revTrans.Invoke(null);
      PointF nPt = getNearCandlePoint(sticks, view, trans, abPt, false);
      // Inverts the snap result along UI to inter to absolute X, and along UI to inter to value
      // for Y.
      BaseTypes.AbsolutePoint nAbPt = new BaseTypes.AbsolutePoint(
        revTransform.interToAbXFn.Invoke(revTransform.xUiToInterFn.Invoke(nPt.X)),
        revTransform.interToValFn.Invoke(revTransform.yUiToInterFn.Invoke(nPt.Y)));
      // Reads the counter and then increments it, so this item and its creator share one id and
      // the next item gets the following number.
      int idValue = MisaNo.Util.Util.CurrentId;
      MisaNo.Util.Util.CurrentId++;
      MisaNo.Util.Util.Id ident = new MisaNo.Util.Util.Id(idValue);
      TrendLine item = new TrendLine(ident, nAbPt, nAbPt, lType, col, width, asHorizontal);
      BaseTypes.DItemHandler dh = new BaseTypes.DItemHandler(
        new TrendLineCreator(lType, col, width, sticks, view, asHorizontal, trans, revTransform, nAbPt, ident),
        new EmptyItemDrawer());
      return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(item, dh);
    }

    /// <summary>
    /// Keeps only the items that TrendLineValidator accepts with validPtF; the order of the list is
    /// preserved.
    /// </summary>
    public static FSharpList<BaseTypes.IDrawingItem> filterByPt(FSharpFunc<BaseTypes.AbsolutePoint, bool> validPtF, FSharpList<BaseTypes.IDrawingItem> dItemList)
    {
      return ListModule.Filter(new TrendLineValidator(validPtF), dItemList);
    }

    /// <summary>
    /// Same pairing as the trend line: FiboPointUpdater and FiboItemDrawer share hItem, and the
    /// result is always Some.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateFiboReTracementHandler(FiboReTracement @this, FSharpRef<FiboReTracement> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new FiboPointUpdater(@this, hItem, newPTF), new FiboItemDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Move handler and point getter share hItem for the time zone item.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateFiboTimeZoneHandler(FiboTimeZone @this, FSharpRef<FiboTimeZone> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new FiboTimeZoneMoveHandler(@this, hItem, newPTF), new FiboTimeZonePointsGetter(hItem, ptList)));
    }

    /// <summary>
    /// ExpansionRebuilder and ExpansionMarkRenderer share hItem for the expansion item.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateFiboExpansionHandler(FiboExpansion @this, FSharpRef<FiboExpansion> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new ExpansionRebuilder(@this, hItem, newPTF), new ExpansionMarkRenderer(hItem, ptList)));
    }

    /// <summary>
    /// Fan move handler and drawer share hItem for the fan item.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateFiboFanHandler(FiboFan @this, FSharpRef<FiboFan> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new FiboFanMoveHandler(@this, hItem, newPTF), new FiboFanDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Extends the ray from ps through pe to the area's right edge when pe lies to the right of ps,
    /// otherwise to X 0, and derives Y from the slope. For example, ps (10,100), pe (20,90) and
    /// bounds left 0, width 200 give a slope of -1, endX 200 and endY -90. When ps.X equals pe.X,
    /// the double division gives an infinite or NaN slope.
    /// </summary>
    internal static Tuple<PointF, PointF> ComputeFiboFanLine(FiboFan @this, PointF ps, PointF pe)
    {
      RectangleF setRect = @this._view.AllAreaInfos.Item1.Bounds;
      double slope = (pe.Y - ps.Y) / (pe.X - ps.X);
      double endX = ps.X < pe.X ? setRect.Left + setRect.Width : 0.0;
      double endY = slope * (endX - ps.X) + ps.Y;
      return new Tuple<PointF, PointF>(ps, new PointF(endX, endY));
    }

    /// <summary>
    /// Arc move handler and drawer share hItem for the arc item.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateFiboArcHandler(FiboArc @this, FSharpRef<FiboArc> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new FiboArcMoveHandler(@this, hItem, newPTF), new FiboArcDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Gann fan move handler and mark drawer share hItem.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateGannFanHandler(GannFan @this, FSharpRef<GannFan> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new GannFanMoveHandler(@this, hItem, newPTF), new GannFanMarkDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Gann grid move handler and mark drawer share hItem.
    /// </summary>
    internal static FSharpOption<BaseTypes.DItemHandler> CreateGannGridHandler(GannGrid @this, FSharpRef<GannGrid> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
    {
      return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new GannGridMoveHandler(@this, hItem, newPTF), new GannGridMarkDrawer(hItem, ptList)));
    }

    /// <summary>
    /// Follows the same steps as createTrendLineStick: snap, invert, take an id, then build a
    /// zero-length item. The item also receives fontF, the level list and view, and the creator
    /// receives the same values together with sticks and the start point.
    /// </summary>
    public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createFiboReTracement(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, FSharpFunc<Unit, MisaNo.UI.Primitive.Font> fontF, double[] lines, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
    {
      BaseTypes.AbXYTransform trans = absTrans.Invoke(null);
      BaseTypes.AbXYRevTransform revTransform = revTrans.Invoke(null);
      PointF nPt = getNearCandlePoint(sticks, view, trans, abPt, false);
      BaseTypes.AbsolutePoint nAbPt = new BaseTypes.AbsolutePoint(
        revTransform.interToAbXFn.Invoke(revTransform.xUiToInterFn.Invoke(nPt.X)),
        revTransform.interToValFn.Invoke(revTransform.yUiToInterFn.Invoke(nPt.Y)));
      int idValue = MisaNo.Util.Util.CurrentId;
      MisaNo.Util.Util.CurrentId++;
      MisaNo.Util.Util.Id ident = new MisaNo.Util.Util.Id(idValue);
      fontF.Invoke(null);
      FiboReTracement item = new FiboReTracement(ident, nAbPt, nAbPt, lType, col, width, fontF, lines, view);
      BaseTypes.DItemHandler dih = new BaseTypes.DItemHandler(
        new FiboReTracementCreator(lType, col, width, fontF, lines, sticks, view, trans, revTransform, nAbPt, ident),
        new FiboReTracementStickPointsGetter());
      return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(item, dih);
    }

    /// <summary>
    /// Same creation sequence for the time zone tool. Its handler pairs FiboTimeZoneCreator with a
    /// stick point getter.
    /// </summary>
    public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createFiboTimeZone(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, FSharpFunc<Unit, MisaNo.UI.Primitive.Font> fontF, double[] lines, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
    {
      BaseTypes.AbXYTransform trans = absTrans.Invoke(null);
      BaseTypes.AbXYRevTransform revTransform = revTrans.Invoke(null);
      PointF nPt = getNearCandlePoint(sticks, view, trans, abPt, false);
      BaseTypes.AbsolutePoint nAbPt = new BaseTypes.AbsolutePoint(
        revTransform.interToAbXFn.Invoke(revTransform.xUiToInterFn.Invoke(nPt.X)),
        revTransform.interToValFn.Invoke(revTransform.yUiToInterFn.Invoke(nPt.Y)));
      int idValue = MisaNo.Util.Util.CurrentId;
      MisaNo.Util.Util.CurrentId++;
      MisaNo.Util.Util.Id ident = new MisaNo.Util.Util.Id(idValue);
      FiboTimeZone item = new FiboTimeZone(ident, nAbPt, nAbPt, lType, col, width, fontF, lines, view);
      BaseTypes.DItemHandler dih = new BaseTypes.DItemHandler(
        new FiboTimeZoneCreator(lType, col, width, fontF, lines, sticks, view, trans, revTransform, nAbPt, ident),
        new FiboTimeZoneStickPointsGetter());
      return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(item, dih);
    }

    /// <summary>
    /// Same creation sequence for the expansion tool, starting with both points at the snapped
    /// location and a fresh id.
    /// </summary>
    public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createFiboExpansion(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, FSharpFunc<Unit, MisaNo.UI.Primitive.Font> fontF, double[] lines, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
    {
      BaseTypes.AbXYTransform trans = absTrans.Invoke(null);
      BaseTypes.AbXYRevTransform revTransform = revTrans.Invoke(null);
      PointF nPt = getNearCandlePoint(sticks, view, trans, abPt, false);
      BaseTypes.AbsolutePoint nAbPt = new BaseTypes.AbsolutePoint(
        revTransform.interToAbXFn.Invoke(revTransform.xUiToInterFn.Invoke(nPt.X)),
        revTransform.interToValFn.Invoke(revTransform.yUiToInterFn.Invoke(nPt.Y)));
      int idValue = MisaNo.Util.Util.CurrentId;
      MisaNo.Util.Util.CurrentId++;
      MisaNo.Util.Util.Id ident = new MisaNo.Util.Util.Id(idValue);
      FiboExpansion item = new FiboExpansion(ident, nAbPt, nAbPt, lType, col, width, fontF, lines, view);
      BaseTypes.DItemHandler dih = new BaseTypes.DItemHandler(
        new FiboExpansionCreator(lType, col, width, fontF, lines, sticks, view, trans, revTransform, nAbPt, ident),
        new FiboExpansionStickPointsGetter());
      return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>(item, dih);
    }
  }
}
