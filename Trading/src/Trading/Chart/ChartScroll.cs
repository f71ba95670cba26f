/*
 * Drives a horizontal scroll bar whose thumb shows the viewed range of a chart. It maps viewport
 * coordinates onto the pixel track in _rect and sorts a press into a grab of the thumb's left end,
 * right end or body, or a page jump outside it. Later moves turn into new viewports passed to
 * ViewportSetter. The drag kind and its press-time anchors stay in _scType from Down until Up.
 * Viewports are read through the getter functions on each call, not cached.
 */
using System;
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using App.Charting;



namespace Trading.Chart
{
	public class ChartScroll : IMouseHandler
	{
		internal FSharpFunc<Unit, Viewport> getVPort, getCurVPort;
		public FSharpFunc<IGraphics, Unit> Renderer(FSharpFunc<string, Color> toC)
		{
			return new ChartScrollOps.ScrollRenderer(this, toC);
		}
		/// <summary>
		/// The units-per-pixel rate is taken once, from the current viewport and the track width,
		/// when the property is read. The returned function then sorts any x using that fixed rate.
		/// </summary>
		public FSharpFunc<double, MouseHandleResult> ToMHResult
		{
			get
			{
				double rate2 = ScrollUtil.uiToVPortR(_rect.Width, getCurVPort.Invoke(null));
				FSharpFunc<double, ChartScrollType> toScType = new ChartScrollOps.ScrollTypeFromXFunc(this, rate2);
				return new ChartScrollOps.ScrollHandleResultFunc(this, toScType);
			}
		}
		public FSharpFunc<Unit, Tuple<double, double>[]> MainDataPtsF {
			set { _mainDataPtsF = value; }
		}

		// コンストラクタ代わり
		internal RectangleF _rect;
		public RectangleF Rectangle
		{
			set { _rect = value; }
			get { return _rect; }
		}
		/// <summary>
		/// This is the drag state shared by Down, Move and Up: CSTNone when idle, otherwise the
		/// grabbed part with the press x, the viewport ends at the press and the rate. Down never
		/// stores a page kind, because a page jump is over at once.
		/// </summary>
		internal ChartScrollType _scType;
		internal FSharpFunc<Unit, Tuple<double, double>[]> _mainDataPtsF;
		internal double _margin;
		internal FSharpFunc<Viewport, Unit> ViewportSetter;
		internal double _barWidthMin;

		/// <summary>
		/// getCurVPort reads the viewport shown now, getVPort the stored one, and setVPort stores a
		/// new one. No drag is under way at the start and no main-data points are drawn until
		/// MainDataPtsF is set. Ends of the thumb within 5 px are grabbed; the thumb is never
		/// narrower than 10 px.
		/// </summary>
		public ChartScroll(FSharpFunc<Unit, Viewport> getCurVPort, FSharpFunc<Unit, Viewport> getVPort, FSharpFunc<Viewport, Unit> setVPort)
		{
			this.getCurVPort = getCurVPort;
			this.getVPort = getVPort;
			this.ViewportSetter = setVPort;
			this._scType = ChartScrollType.CSTNone;
			this._mainDataPtsF = FSharpFunc<Unit, Tuple<double, double>[]>.FromConverter(_ => new Tuple<double, double>[0]);
			this._margin = 5.0;
			this._barWidthMin = 10.0;
		}

		MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me, MouseHandleContext ctx)
		{
			var vp = getVPort.Invoke(null);
			switch (me.EventType)
			{
				case MouseEventType.Move:
					{
						var t = _scType;
						var tagA = ChartScrollType.CSTNone;
						if (!t.Equals(tagA, LanguagePrimitives.GenericEqualityComparer))
						{
							var dragType = _scType;
							switch (dragType.Tag)
							{
								// In a body drag the right end moves by the mouse shift times the
								// rate, capped at viewMax + viewMargin, and the left end follows
								// at the current span. E.g. a press at x 100 with viewTo 500 and
								// rate 2, mouse now at 130, gives newX 560, or 550 if that is the
								// cap; the left end is then newX - span.
								case 0:
									var whole = (ChartScrollType.CSTWhole) dragType;
									var rate = whole.item4;
									var baseX = whole.item3;
									var clickX = whole.item1;
									var span = vp.viewTo - vp.viewFrom;
									var newX = Math.Min(baseX + (me.X - clickX) * rate, vp.viewMax + vp.viewMargin);
									ViewportSetter.Invoke(new Viewport(newX - span, newX, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth));

									break;
								// In a left-end drag only viewFrom moves, and it stays at least 3
								// units before viewTo.
								case 1:
									var fromType = (ChartScrollType.CSTFrom) dragType;
									rate = fromType.item3;
									clickX = fromType.item1;
									baseX = fromType.item2;
									newX = Math.Min(baseX + (me.X - clickX) * rate, vp.viewTo - 3.0);
									ViewportSetter.Invoke(new Viewport(newX, vp.viewTo, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth));

									break;
								case 2:
									var toType = (ChartScrollType.CSTTo) dragType;
									rate = toType.item3;
									baseX = toType.item2;
									clickX = toType.item1;
									newX = Math.Min(vp.viewMax + vp.viewMargin, Math.Max(vp.viewFrom + 3.0, baseX + (me.X - clickX) * rate));
									ViewportSetter.Invoke(new Viewport(vp.viewFrom, newX, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth));

									break;
							}
							return scrollTypeToHResult(false, _scType);
						}
					}
					break;
				case MouseEventType.Down:
					// A press is acted on only while _scType has tag 4, a tag that none of the
					// drag or page cases here use, so a press during a drag is not handled.
					if (_scType.Tag == 4)
					{
						double rate2 = ScrollUtil.uiToVPortR(_rect.Width, vp);
						var st = toScrollType(rate2, new PointF(me.X, me.Y).X);
						// Outside the thumb the view jumps a whole span forward or back, and no
						// drag state is kept, so the following moves are ignored.
						if (st.Tag == 3)
						{
							var pc = (ChartScrollType.CSTPage) st;
							var forward = pc.item;
							var setter = ViewportSetter;
							double span = vp.viewTo - vp.viewFrom;
							double direction;
							if (forward)
							{
								direction = 1.0;
							}
							else
							{
								direction = -1.0;
							}
							setter.Invoke(ScrollUtil.slide(vp, span * direction));
							return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
						}
						_scType = st;
						return scrollTypeToHResult(false, _scType);
					}
					break;
				default:
					break;
			}
			switch (me.EventType)
			{
				case MouseEventType.Up:
					{
						var t = _scType;
						var tagA = ChartScrollType.CSTNone;
						if (!t.Equals(tagA, LanguagePrimitives.GenericEqualityComparer))
						{
							_scType = ChartScrollType.CSTNone;
							return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
						}
					}
					break;
				default:
					break;
			}
			return MouseHandleResult.MHRNotHandled;
		}

		/// <summary>
		/// Fits the thumb's pixel range into the track. A thumb narrower than _barWidthMin grows
		/// leftward from toX, then the pair is shifted right to start at _rect.Left, or left to end
		/// at the right edge. E.g. on track 0..200, range 2..5 becomes -5..5 and then 0..10.
		/// </summary>
		internal Tuple<double, double> adjustFromUIX(double fromX, double toX)
		{
			var widened = toX - fromX < _barWidthMin ? new Tuple<double, double>(toX - _barWidthMin, toX) : new Tuple<double, double>(fromX, toX);
			double widenedTo = widened.Item2, widenedFrom = widened.Item1;
			double shift;
			Tuple<double, double> shifted;
			if (widenedFrom < _rect.Left)
			{
				shift = _rect.Left - widenedFrom;
				shifted = new Tuple<double, double>(widenedFrom + shift, widenedTo + shift);
			}
			else
			{
				shifted = new Tuple<double, double>(widenedFrom, widenedTo);
			}
			toX = shifted.Item2;
			fromX = shifted.Item1;
			var rect = _rect;
			if (toX > rect.Left + rect.Width)
			{
				var over = toX - (rect.Left + rect.Width);
				return new Tuple<double, double>(fromX - over, toX - over);
			}
			return new Tuple<double, double>(fromX, toX);

		}
		/// <summary>
		/// The track runs from viewMin - viewLeftMargin, or from viewFrom if that is further left,
		/// to viewMax + viewMargin. E.g. with viewMin 0, left margin 10, viewMax 90, margin 10,
		/// width 200 and Left 0, i 45 maps to 55 / 110 * 200 = 100.
		/// </summary>
		internal double toUIX(Viewport vp, double i)
		{
			var start = Math.Min(vp.viewFrom, vp.viewMin - vp.viewLeftMargin);
			return (i - start) / (vp.viewMax + vp.viewMargin - start) * _rect.Width + _rect.Left;
		}
		/// <summary>
		/// The checks run in order, so when both thumb ends are near lx the left end wins, and
		/// Whole needs lx strictly inside the fitted range. Each drag kind records lx and the
		/// press-time viewport ends that Move later uses as its base.
		/// </summary>
		internal ChartScrollType toScrollType(double rate2, double lx)
		{
			var vp = getVPort.Invoke(null);
			var fromX = toUIX(vp, vp.viewFrom);
			var toX = toUIX(vp, vp.viewTo);
			var uiRng = adjustFromUIX(fromX, toX);
			double toX2 = uiRng.Item2, fromX2 = uiRng.Item1;
			if (ChartScrollOps.IsNearX(this, lx, fromX2))
			{
				return ChartScrollType.NewCSTFrom(lx, vp.viewFrom, rate2);
			}
			if (ChartScrollOps.IsNearX(this, lx, toX2))
			{
				return ChartScrollType.NewCSTTo(lx, vp.viewTo, rate2);
			}
			if (fromX2 < lx && lx < toX2)
			{
				return ChartScrollType.NewCSTWhole(lx, vp.viewFrom, vp.viewTo, rate2);
			}
			if (lx < fromX2)
			{
				return ChartScrollType.NewCSTPage(false);
			}
			if (toX2 < lx)
			{
				return ChartScrollType.NewCSTPage(true);
			}
			return ChartScrollType.CSTNone;
		}

		/// <summary>
		/// From and To drags show the split cursor and body drags the hand. A page kind counts as
		/// handled only when includePage is set, and OnMouseEvent never sets it.
		/// </summary>
		internal MouseHandleResult scrollTypeToHResult(bool includePage, ChartScrollType sType)
		{
			switch (sType.Tag)
			{
				case 1:
				case 2:
					return MouseHandleResult.NewMHRHandled(Cursor.CurVSplit);
				case 0:
					return MouseHandleResult.NewMHRHandled(Cursor.CurHand);
				case 3:
					if (includePage)
					{
						return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
					}
					break;
				default:
					break;
			}
			return MouseHandleResult.MHRNotHandled;
		}
	}
}
