/*
 * Implements the mouse-interaction pieces of a chart as F# function objects: drag handles for the
 * right-hand viewport margin, for the two y-range lines of a sub-area, for rectangular and
 * horizontal-only loupe selections, for a splitter and for a relative base line. Query objects
 * check whether the pointer is over a handle and answer with a cursor. Start factories take the
 * drag's points or delta and build a per-move handler that recomputes state from values captured
 * at drag start. End factories build a handler that clears the moving state. The handlers reach
 * the rest of the chart only through fields and callbacks on the handler-source objects they
 * capture, such as _mOverInfo, _movingInfo and _lrtb, and most of them finish by asking the
 * context to render again.
 */
namespace App.Charting
{
	/// <summary>
	/// Holds the static helpers and the nested closure types; each closure instance carries its own
	/// captured fields, and the static methods keep no state.
	/// </summary>
	internal static class HandlerFactories
	{
		/// <summary>
		/// Chooses which y-line info the caller should treat as active. Hover info in _mOverInfo
		/// wins over drag info in _movingInfo, and None (null) comes back when neither is set. The
		/// result is a new option around a new tuple built from the same three items, so a later
		/// replacement of either field does not alter a value already returned.
		/// </summary>
		internal static global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>> GetActiveInfo<datum>(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::Microsoft.FSharp.Core.Unit unitVar0)
		{
			global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>> overInfo = @this._mOverInfo;
			// F# represents None as null, so this null check is the Some/None test.
			if ((object)overInfo != null)
			{
				return global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>>.Some(new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>(overInfo.Value.Item1, overInfo.Value.Item2, overInfo.Value.Item3));
			}
			global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>> movingInfo = @this._movingInfo;
			// Reached only when no hover info is set; drag info is the fallback.
			if ((object)movingInfo != null)
			{
				return global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>>.Some(new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>(movingInfo.Value.Item1, movingInfo.Value.Item2, movingInfo.Value.Item3));
			}
			return null;
		}
		/// <summary>
		/// Clips the rectangle spanned by the two drag points to the area from getRect and returns
		/// it as (left, right, top, bottom), where top is the smaller y. The points may come in
		/// either order because min and max sort each axis first. Example: area Left 10, Width 100,
		/// Top 0, Height 50 with fPt (120, 40) and tPt (50, -5) gives left max(10, 50) = 50, right
		/// min(110, 120) = 110, top max(0, -5) = 0, bottom min(50, 40) = 40.
		/// </summary>
		internal static global::System.Tuple<double, double, double, double> ComputeLoupeBounds(global::Trading.Chart.LoupeHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
		{
			global::MisaNo.UI.Primitive.RectangleF area;
			// getRect is called on every invocation, so the clip uses the area as it is at that
			// drag step.
			area = @this.getRect.Invoke((global::Microsoft.FSharp.Core.Unit)null);
			return new global::System.Tuple<double, double, double, double>(global::System.Math.Max(area.Left, global::System.Math.Min(fPt.X, tPt.X)), global::System.Math.Min(area.Left + area.Width, global::System.Math.Max(fPt.X, tPt.X)), global::System.Math.Max(area.Top, global::System.Math.Min(fPt.Y, tPt.Y)), global::System.Math.Min(area.Top + area.Height, global::System.Math.Max(fPt.Y, tPt.Y)));
		}
		/// <summary>
		/// Same clipping as ComputeLoupeBounds for the horizontal loupe source; it still returns
		/// all four edges, but LoupeXRectEndHandler reads only the first two.
		/// </summary>
		internal static global::System.Tuple<double, double, double, double> ComputeLoupeXBounds(global::Trading.Chart.LoupeXHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
		{
			global::MisaNo.UI.Primitive.RectangleF area;
			area = @this.getRect.Invoke((global::Microsoft.FSharp.Core.Unit)null);
			return new global::System.Tuple<double, double, double, double>(global::System.Math.Max(area.Left, global::System.Math.Min(fPt.X, tPt.X)), global::System.Math.Min(area.Left + area.Width, global::System.Math.Max(fPt.X, tPt.X)), global::System.Math.Max(area.Top, global::System.Math.Min(fPt.Y, tPt.Y)), global::System.Math.Min(area.Top + area.Height, global::System.Math.Max(fPt.Y, tPt.Y)));
		}
		/// <summary>
		/// Wraps a viewport setter so that any viewport passed through is normalised by
		/// ScrollUtil.adjustLeft and then by adjustRight before reaching setVPort.
		/// </summary>
		internal class VPortAdjuster : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.Viewport, global::Microsoft.FSharp.Core.Unit>
		{
			/// <summary>
			/// Receives the viewport only after both adjustments.
			/// </summary>
			public global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.Viewport, global::Microsoft.FSharp.Core.Unit> setVPort;
			internal VPortAdjuster(global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.Viewport, global::Microsoft.FSharp.Core.Unit> setVPort)
			{
				this.setVPort = setVPort;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::Trading.Chart.BaseTypes.Viewport vp)
			{
				// adjustRight is applied to the output of adjustLeft, not to the raw viewport, so
				// swapping the calls would change what setVPort receives.
				return setVPort.Invoke(global::Trading.Chart.ScrollUtil.adjustRight(global::Trading.Chart.ScrollUtil.adjustLeft(vp)));
			}
		}
		/// <summary>
		/// Draws the vertical marker line for the margin handle in one chart area, at the UI x that
		/// corresponds to barPos(). It is applied per (area, transfer set) pair and returns unit.
		/// </summary>
		internal class MaxLineDrawer<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			/// <summary>
			/// Drawing target and pen for the marker line.
			/// </summary>
			public global::MisaNo.UI.IGraphics Graphics;
			public global::MisaNo.UI.Pen pen;
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				global::Trading.Chart.BaseTypes.TransferSet tSet;
				areaInfo = tupledArg.Item1;
				tSet = tupledArg.Item2;
				global::MisaNo.UI.Primitive.RectangleF aR;
				aR = areaInfo.Bounds;
				double x;
				// xyTransformFactory is invoked for the area's current transform; its ctm function
				// maps barPos() to the UI x used for the line.
				x = tSet.xyTransformFactory.Invoke((global::Microsoft.FSharp.Core.Unit)null).ctm.Invoke(@this.barPos());
				double marg;
				// The line is inset by 5% of the area height at each end: for a 200-pixel area it
				// runs from Top + 10 to Top + 190.
				marg = aR.Height * 0.05;
				Graphics.DrawLine(pen, x, aR.Top + marg, x, aR.Top + aR.Height - marg);
				return null;
			}
		}
		/// <summary>
		/// Predicate for List.exists over (area, transfer set) pairs. It is true when the pointer
		/// is inside the area and Anchor, the pointer x in internal units, lies within the handler
		/// margin of barPos(). The pixel margin _handlerMargin is converted with xUIRangeToInter,
		/// so both sides of the comparison use internal x units.
		/// </summary>
		internal class MaxHitTester<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>, bool>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.MouseEvent me;
			/// <summary>
			/// Pointer x already converted to internal units by MaxCursorQuery, so it is converted
			/// once per query instead of once per area.
			/// </summary>
			public double Anchor;
			internal MaxHitTester(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.MouseEvent me, double Anchor)
			{
			    this.@this = @this;
			    this.me = me;
			    this.Anchor = Anchor;
			}
			public override bool Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				areaInfo = tupledArg.Item1;
				global::MisaNo.UI.Primitive.RectangleF bounds;
				bounds = areaInfo.Bounds;
				// The comparison is strict. Example: if _handlerMargin converts to 0.6 and
				// barPos() is 120, an Anchor of 120.4 hits, while 120.6 and 120.7 miss.
				if (bounds.Contains(new global::MisaNo.UI.Primitive.PointF(me.X, me.Y)) && @this.xUIRangeToInter.Invoke(global::Trading.Chart.Environment._handlerMargin.contents) > global::System.Math.Abs(Anchor - @this.barPos()))
				{
					// Side effect before reporting the hit: the handle is marked as hovered. A
					// miss leaves the field untouched.
					@this._mOverInfo = true;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Answers the mouse-over query for the margin handle: it converts the pointer x once,
		/// tests the areas with MaxHitTester, and claims the event with the vertical-split cursor
		/// on a hit.
		/// </summary>
		internal class MaxCursorQuery<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.MouseHandleResult>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.MouseEvent me;
			internal MaxCursorQuery(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.MouseEvent me)
			{
			    this.@this = @this;
			    this.me = me;
			}
			public override global::MisaNo.UI.Primitive.MouseHandleResult Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
			{
				double pointerInter;
				// Conversion from UI x to internal x, passed to every area test as Anchor.
				pointerInter = @this.xUIToInter.Invoke(me.X);
				global::Trading.Chart.BaseTypes.LoupeType loupe;
				loupe = @this.vCore._loupe;
				global::Trading.Chart.BaseTypes.LoupeType noLoupe;
				noLoupe = global::Trading.Chart.BaseTypes.LoupeType.LoupeNone;
				bool isHit;
				// While a loupe other than LoupeNone is set, no area is tested and the query
				// reports not handled.
				if (loupe.Equals((object)noLoupe, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
				{
					// List.exists stops at the first true, so areas after the first hit are not
					// tested and do not run the tester's side effect.
					isHit = global::Microsoft.FSharp.Collections.ListModule.Exists<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>(new HandlerFactories.MaxHitTester<datum>(@this, me, pointerInter), @this.a_TSetList());
				}
				else
				{
					isHit = false;
				}
				if (isHit)
				{
					// The handled result carries the cursor to show, here the vertical split.
					return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurVSplit);
				}
				else
				{
					return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
				}
			}
		}
		/// <summary>
		/// Per-move handler for the zoom-style margin drag. It rebuilds the viewport from the
		/// values captured at drag start and the current pointer pt, and changes only the fifth
		/// viewport argument, the one between viewMax and viewLeftMargin. Every other viewport
		/// field is copied from vPort, so repeated moves do not accumulate.
		/// </summary>
		internal class MaxZoomDrag<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			/// <summary>
			/// Viewport as it was when the drag started.
			/// </summary>
			public global::Trading.Chart.BaseTypes.Viewport vPort;
			/// <summary>
			/// Start-of-drag margin and bounds, hidden from the debugger's variable view by the
			/// attribute.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartMargin;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartBound;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double EndBound;
			public global::MisaNo.UI.Primitive.RectangleF rect;
			/// <summary>
			/// Current pointer position for this move step.
			/// </summary>
			public global::MisaNo.UI.Primitive.PointF pt;
			internal MaxZoomDrag(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.Viewport vPort, double StartMargin, double StartBound, double EndBound, global::MisaNo.UI.Primitive.RectangleF rect, global::MisaNo.UI.Primitive.PointF pt)
			{
			    this.@this = @this;
			    this.vPort = vPort;
			    this.StartMargin = StartMargin;
			    this.StartBound = StartBound;
			    this.EndBound = EndBound;
			    this.rect = rect;
			    this.pt = pt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				double newM;
				// newM is the start margin plus the span EndBound - StartBound plus 1. Example:
				// StartMargin 5, StartBound 0, EndBound 100 gives 106.
				newM = StartMargin + (EndBound - StartBound) + 1;
				// The new value is adjustMargin(newM * a / b + 1), where a is the pointer's
				// distance to the area's right edge and b its distance to the left edge, each
				// clamped to [1, rect.Width]. The lower clamp keeps b from being zero or negative
				// when the pointer is at or left of rect.Left. Continuing the example with Left 0,
				// Width 800 and pt.X 600 gives a = 200 and b = 600, so 106 * 200 / 600 + 1 ≈ 36.3
				// goes to adjustMargin.
				@this.ViewportChangedHandler.Invoke(new global::Trading.Chart.BaseTypes.Viewport(vPort.viewFrom, vPort.viewTo, vPort.viewMin, vPort.viewMax, global::Trading.Chart.ScrollUtil.adjustMargin.Invoke(newM * global::System.Math.Min(rect.Width, global::System.Math.Max(1.0, rect.Left + rect.Width - pt.X)) / global::System.Math.Min(rect.Width, global::System.Math.Max(1.0, pt.X - rect.Left)) + 1.0), vPort.viewLeftMargin, vPort.viewDatumWidth));
				// The viewport change only becomes visible after a render, so each move requests
				// one.
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory for the zoom-style margin drag. It receives the (from, to) point pair,
		/// keeps only the second point and returns a MaxZoomDrag that carries the captured start
		/// viewport and bounds.
		/// </summary>
		internal class MaxZoomStartFactory<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.Viewport vPort;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartMargin;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartBound;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double EndBound;
			public global::MisaNo.UI.Primitive.RectangleF rect;
			internal MaxZoomStartFactory(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.Viewport vPort, double StartMargin, double StartBound, double EndBound, global::MisaNo.UI.Primitive.RectangleF rect)
			{
			    this.@this = @this;
			    this.vPort = vPort;
			    this.StartMargin = StartMargin;
			    this.StartBound = StartBound;
			    this.EndBound = EndBound;
			    this.rect = rect;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF tPt;
				tPt = tupledArg.Item2;
				// A new handler for each call, bound to the latest point but to the same start
				// values.
				return new HandlerFactories.MaxZoomDrag<datum>(@this, vPort, StartMargin, StartBound, EndBound, rect, tPt);
			}
		}
		/// <summary>
		/// Handler that neither changes state nor requests a render.
		/// </summary>
		internal class NoopMouseHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			internal NoopMouseHandler()
			{
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				return null;
			}
		}
		/// <summary>
		/// Factory that ignores both points and returns a fresh NoopMouseHandler on every call.
		/// </summary>
		internal class NoopMouseFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			internal NoopMouseFactory()
			{
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				return new HandlerFactories.NoopMouseHandler();
			}
		}
		/// <summary>
		/// Cursor picker that always returns the vertical-split cursor, whatever the event.
		/// </summary>
		internal class VSplitCursorQuery : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal VSplitCursorQuery()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurVSplit;
			}
		}
		/// <summary>
		/// Per-move handler that pans with the horizontal drag delta. The delta changes the fifth
		/// viewport argument, and viewFrom and viewTo shift by exactly the amount that argument
		/// changed after adjustMargin.
		/// </summary>
		internal class MaxPanDrag<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.Viewport vPort;
			/// <summary>
			/// Start-of-drag margin and bounds, which every move step starts from.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartMargin;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartBound;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double EndBound;
			/// <summary>
			/// Horizontal offset in UI units, taken from the first item of the delta pair.
			/// </summary>
			public double DeltaX;
			internal MaxPanDrag(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.Viewport vPort, double StartMargin, double StartBound, double EndBound, double DeltaX)
			{
			    this.@this = @this;
			    this.vPort = vPort;
			    this.StartMargin = StartMargin;
			    this.StartBound = StartBound;
			    this.EndBound = EndBound;
			    this.DeltaX = DeltaX;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				double dm;
				// DeltaX is a UI distance; xUIRangeToInter turns it into internal x units so it
				// can be subtracted from the margin.
				dm = @this.xUIRangeToInter.Invoke(DeltaX);
				double newMargin;
				newMargin = global::Trading.Chart.ScrollUtil.adjustMargin.Invoke(StartMargin - dm);
				double dM;
				// dM is the change that survived adjustMargin, not the raw dm, so when
				// adjustMargin limits the margin the bounds move by the limited amount and stay in
				// step with it. Example: StartMargin 10 and dm 4 give adjustMargin(6). If that
				// returns 6, then dM = 4 and both bounds drop by 4. If it returns 8, they drop by
				// 2.
				dM = StartMargin - newMargin;
				// Built from the start bounds each time, so DeltaX is read as the offset from the
				// drag start; viewMin, viewMax, viewLeftMargin and viewDatumWidth are copied from
				// vPort unchanged.
				@this.ViewportChangedHandler.Invoke(new global::Trading.Chart.BaseTypes.Viewport(StartBound - dM, EndBound - dM, vPort.viewMin, vPort.viewMax, newMargin, vPort.viewLeftMargin, vPort.viewDatumWidth));
				// Marks the handle as moving; MaxPanEndHandler clears the flag.
				@this._movingInfo = true;
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory in two-argument closure form. It ignores the start point, reads the first
		/// item of the delta pair as the horizontal offset and builds a new MaxPanDrag on each
		/// call.
		/// </summary>
		internal class MaxPanStartFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.Viewport vPort;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartMargin;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double StartBound;
			[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			public double EndBound;
			internal MaxPanStartFactory(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.Viewport vPort, double StartMargin, double StartBound, double EndBound)
			{
			    this.@this = @this;
			    this.vPort = vPort;
			    this.StartMargin = StartMargin;
			    this.StartBound = StartBound;
			    this.EndBound = EndBound;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF startPt, global::System.Tuple<double, double> tupledArg)
			{
				double dx;
				dx = tupledArg.Item1;
				return new HandlerFactories.MaxPanDrag<datum>(@this, vPort, StartMargin, StartBound, EndBound, dx);
			}
		}
		/// <summary>
		/// Ends the pan by clearing the moving flag set by MaxPanDrag and requesting a render.
		/// </summary>
		internal class MaxPanEndHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			internal MaxPanEndHandler(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._movingInfo = false;
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// End factory that ignores the end point and delta and returns a MaxPanEndHandler bound to
		/// the same source.
		/// </summary>
		internal class MaxPanEndFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this;
			internal MaxPanEndFactory(global::Trading.Chart.MoveVPortMaxHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF endPt, global::System.Tuple<double, double> tupledArg)
			{
				return new HandlerFactories.MaxPanEndHandler<datum>(@this);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the vertical-split cursor.
		/// </summary>
		internal class VSplitCursorPicker : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal VSplitCursorPicker()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurVSplit;
			}
		}
		/// <summary>
		/// Turns (area, area -&gt; transfer set) into (area, transfer set) by calling toTransfer on
		/// that same area, once per invocation.
		/// </summary>
		internal class AreaTransferApplier : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>, global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>
		{
			internal AreaTransferApplier()
			{
			}
			public override global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> toTransfer;
				areaInfo = tupledArg.Item1;
				toTransfer = tupledArg.Item2;
				return new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>(areaInfo, toTransfer.Invoke(areaInfo));
			}
		}
		/// <summary>
		/// Predicate for List.exists that both records hover info and decides the hit. For a
		/// pointer inside the area it asks HandlerLib.cfj whether a y line lies near pointerY. When
		/// one does, it stores (area, transfer set, value) in _mOverInfo and requests a render. It
		/// returns true only when the pointer is also within margin() of the area's right edge.
		/// </summary>
		internal class YMinMaxHitTester<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>, bool>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.MouseEvent me;
			public global::MisaNo.UI.Primitive.MouseHandleContext ctx;
			internal YMinMaxHitTester(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
			    this.@this = @this;
			    this.me = me;
			    this.ctx = ctx;
			}
			public override bool Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				global::Trading.Chart.BaseTypes.TransferSet tSet;
				areaInfo = tupledArg.Item1;
				tSet = tupledArg.Item2;
				global::MisaNo.UI.Primitive.RectangleF aR;
				aR = areaInfo.Bounds;
				// Pointer outside this area: the tester returns without side effects, and
				// List.exists moves on to the next area.
				if (!aR.Contains(new global::MisaNo.UI.Primitive.PointF(me.X, me.Y)))
				{
					return false;
				}
				double pointerY;
				pointerY = me.Y;
				global::Microsoft.FSharp.Core.FSharpChoice<double, double, global::Microsoft.FSharp.Core.Unit> hit;
				// cfj yields one of three cases. The first two both carry a double and are treated
				// alike here; the third means no line is near.
				hit = global::Trading.Chart.HandlerLib.cfj(areaInfo, pointerY);
				double m;
				if (hit is global::Microsoft.FSharp.Core.FSharpChoice<double, double, global::Microsoft.FSharp.Core.Unit>.Choice2Of3)
				{
					m = ((global::Microsoft.FSharp.Core.FSharpChoice<double, double, global::Microsoft.FSharp.Core.Unit>.Choice2Of3)hit).Item;
				}
				else if (hit is global::Microsoft.FSharp.Core.FSharpChoice<double, double, global::Microsoft.FSharp.Core.Unit>.Choice3Of3)
				{
					// No line near the pointer: nothing is recorded for this area.
					return false;
				}
				else
				{
					m = ((global::Microsoft.FSharp.Core.FSharpChoice<double, double, global::Microsoft.FSharp.Core.Unit>.Choice1Of3)hit).Item;
				}
				// The hover info is recorded even when the right-edge test below fails, so when
				// several areas match, a later one can overwrite it before List.exists stops.
				@this._mOverInfo = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>>.Some(new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>(areaInfo, tSet, m));
				ctx.SetNeedRender(true);
				// Right-edge strip test: with the area's right edge at 600 and margin() at 50, an
				// x of 550 or more inside the area counts as a hit.
				return aR.Left + aR.Width - @this.margin() <= me.X;
			}
		}
		/// <summary>
		/// Mouse-over query for the y-range handles. It runs YMinMaxHitTester over all areas only
		/// when no loupe is set, and claims the event with the horizontal-split cursor on a hit.
		/// </summary>
		internal class YMinMaxCursorQuery<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.MouseHandleResult>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.MouseEvent me;
			public global::MisaNo.UI.Primitive.MouseHandleContext ctx;
			internal YMinMaxCursorQuery(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
			    this.@this = @this;
			    this.me = me;
			    this.ctx = ctx;
			}
			public override global::MisaNo.UI.Primitive.MouseHandleResult Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
			{
				global::Trading.Chart.BaseTypes.LoupeType loupe;
				loupe = @this.vCore._loupe;
				global::Trading.Chart.BaseTypes.LoupeType noLoupe;
				noLoupe = global::Trading.Chart.BaseTypes.LoupeType.LoupeNone;
				bool isHit;
				// With a loupe set the tester never runs, so _mOverInfo is not refreshed either.
				if (loupe.Equals((object)noLoupe, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
				{
					isHit = global::Microsoft.FSharp.Collections.ListModule.Exists<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>(new HandlerFactories.YMinMaxHitTester<datum>(@this, me, ctx), @this.a_TSetList());
				}
				else
				{
					isHit = false;
				}
				if (isHit)
				{
					// The horizontal-split cursor signals a vertical drag of a y line.
					return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurHSplit);
				}
				else
				{
					return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
				}
			}
		}
		/// <summary>
		/// Predicate that is true when the event's pointer lies inside the area's bounds; the
		/// transfer set in the pair is ignored.
		/// </summary>
		internal class AreaContainsFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>, bool>
		{
			public global::MisaNo.UI.Primitive.MouseEvent me;
			internal AreaContainsFilter(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				this.me = me;
			}
			public override bool Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				areaInfo = tupledArg.Item1;
				return areaInfo.Bounds.Contains(new global::MisaNo.UI.Primitive.PointF(me.X, me.Y));
			}
		}
		/// <summary>
		/// Per-move handler that moves the first item of the area's YMaxMinRef pair, a fraction of
		/// the area height. It keeps that item at least margin away from 0 and from yMinP.
		/// </summary>
		internal class YMinDragHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.TransferSet tSet;
			public global::Trading.Chart.BaseTypes.AreaInfo aInfo;
			public global::MisaNo.UI.Primitive.RectangleF AreaRect;
			/// <summary>
			/// Start-of-drag fractions of the area height; the first item's drag starts from yMaxP
			/// and is bounded by yMinP.
			/// </summary>
			public double yMinP;
			public double yMaxP;
			/// <summary>
			/// Minimum gap, as a fraction of area height, kept between the dragged item and its
			/// limits.
			/// </summary>
			public double margin;
			/// <summary>
			/// Vertical drag offset in UI units, taken from the second item of the delta pair.
			/// </summary>
			public double DeltaY;
			internal YMinDragHandler(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.TransferSet tSet, global::Trading.Chart.BaseTypes.AreaInfo aInfo, global::MisaNo.UI.Primitive.RectangleF AreaRect, double yMinP, double yMaxP, double margin, double DeltaY)
			{
			    this.@this = @this;
			    this.tSet = tSet;
			    this.aInfo = aInfo;
			    this.AreaRect = AreaRect;
			    this.yMinP = yMinP;
			    this.yMaxP = yMaxP;
			    this.margin = margin;
			    this.DeltaY = DeltaY;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				global::Microsoft.FSharp.Core.FSharpRef<global::System.Tuple<double, double>> yRef;
				yRef = aInfo.YMaxMinRef;
				double yMinPNew;
				// The candidate is yMaxP plus the drag offset as a fraction of area height,
				// clamped to [margin, yMinP - margin]. Example: yMaxP 0.2, yMinP 0.8, margin 0.05,
				// DeltaY 30, Height 300 gives 0.2 + 0.1 = 0.3, which is kept. DeltaY 240 would
				// give 1.0, which is clamped to 0.75. Only captured values are used, so DeltaY is
				// read as the offset from the drag start.
				yMinPNew = global::System.Math.Min(yMinP - margin, global::System.Math.Max(0.0 + margin, yMaxP + DeltaY / AreaRect.Height));
				// The ref cell belongs to the area, so the new pair is visible to anything that
				// reads YMaxMinRef; the second item is written as yMinP.
				yRef.contents = new global::System.Tuple<double, double>(yMinPNew, yMinP);
				// Records the dragged line's UI y, Top + Height times the new first item, so
				// GetActiveInfo can report it during the drag. For Top 50, Height 300 and 0.3 that
				// is 140.
				@this._movingInfo = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>>.Some(new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>(aInfo, tSet, AreaRect.Top + AreaRect.Height * aInfo.YMaxMinRef.contents.Item1));
				// onMove runs after both the ref cell and _movingInfo have been updated, so it
				// sees the new values.
				@this.onMove.Invoke((global::Microsoft.FSharp.Core.Unit)null);
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory for the first-item drag. It ignores the start point, reads the second item
		/// of the delta pair as the vertical offset and builds a YMinDragHandler with the captured
		/// area, transfer set and start fractions.
		/// </summary>
		internal class YMinDragStartFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.TransferSet tSet;
			public global::Trading.Chart.BaseTypes.AreaInfo aInfo;
			public global::MisaNo.UI.Primitive.RectangleF AreaRect;
			public double yMinP;
			public double yMaxP;
			public double margin;
			internal YMinDragStartFactory(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.TransferSet tSet, global::Trading.Chart.BaseTypes.AreaInfo aInfo, global::MisaNo.UI.Primitive.RectangleF AreaRect, double yMinP, double yMaxP, double margin)
			{
			    this.@this = @this;
			    this.tSet = tSet;
			    this.aInfo = aInfo;
			    this.AreaRect = AreaRect;
			    this.yMinP = yMinP;
			    this.yMaxP = yMaxP;
			    this.margin = margin;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF startPt, global::System.Tuple<double, double> tupledArg)
			{
				double dy;
				dy = tupledArg.Item2;
				return new HandlerFactories.YMinDragHandler<datum>(@this, tSet, aInfo, AreaRect, yMinP, yMaxP, margin, dy);
			}
		}
		/// <summary>
		/// Ends the drag by setting _movingInfo to None, so GetActiveInfo falls back to hover info
		/// or to None, and requests a render.
		/// </summary>
		internal class YMinDragEndHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			internal YMinDragEndHandler(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._movingInfo = null;
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// End factory that ignores the end point and delta.
		/// </summary>
		internal class YMinDragEndFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			internal YMinDragEndFactory(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF endPt, global::System.Tuple<double, double> tupledArg)
			{
				return new HandlerFactories.YMinDragEndHandler<datum>(@this);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the horizontal-split cursor.
		/// </summary>
		internal class HSplitCursorQuery : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal HSplitCursorQuery()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurHSplit;
			}
		}
		/// <summary>
		/// Mirror of YMinDragHandler for the second item of YMaxMinRef. It writes the first item as
		/// yMaxP and bounds the second to [yMaxP + margin, 1 - margin].
		/// </summary>
		internal class YMaxDragHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.TransferSet tSet;
			public global::Trading.Chart.BaseTypes.AreaInfo aInfo;
			public global::MisaNo.UI.Primitive.RectangleF AreaRect;
			public double yMinP;
			public double yMaxP;
			public double margin;
			public double DeltaY;
			internal YMaxDragHandler(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.TransferSet tSet, global::Trading.Chart.BaseTypes.AreaInfo aInfo, global::MisaNo.UI.Primitive.RectangleF AreaRect, double yMinP, double yMaxP, double margin, double DeltaY)
			{
			    this.@this = @this;
			    this.tSet = tSet;
			    this.aInfo = aInfo;
			    this.AreaRect = AreaRect;
			    this.yMinP = yMinP;
			    this.yMaxP = yMaxP;
			    this.margin = margin;
			    this.DeltaY = DeltaY;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				global::Microsoft.FSharp.Core.FSharpRef<global::System.Tuple<double, double>> yRef;
				yRef = aInfo.YMaxMinRef;
				double yMaxPNew;
				// The candidate is yMinP plus DeltaY / Height. Example: yMaxP 0.2, yMinP 0.8,
				// margin 0.05, DeltaY 60, Height 300 gives 1.0; Max leaves it above 0.25 and Min
				// lowers it to 0.95. Min is applied last, so it wins if the two bounds ever cross.
				yMaxPNew = global::System.Math.Min(1.0 - margin, global::System.Math.Max(yMaxP + margin, yMinP + DeltaY / AreaRect.Height));
				// Same shared ref cell as in YMinDragHandler, with only the second item computed.
				yRef.contents = new global::System.Tuple<double, double>(yMaxP, yMaxPNew);
				// The recorded UI y uses the new second item: Top + Height * 0.95 for the example
				// above.
				@this._movingInfo = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>>.Some(new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet, double>(aInfo, tSet, AreaRect.Top + AreaRect.Height * aInfo.YMaxMinRef.contents.Item2));
				@this.onMove.Invoke((global::Microsoft.FSharp.Core.Unit)null);
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory for the second-item drag, reading the second item of the delta pair as the
		/// vertical offset.
		/// </summary>
		internal class YMaxDragStartFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			public global::Trading.Chart.BaseTypes.TransferSet tSet;
			public global::Trading.Chart.BaseTypes.AreaInfo aInfo;
			public global::MisaNo.UI.Primitive.RectangleF AreaRect;
			public double yMinP;
			public double yMaxP;
			public double margin;
			internal YMaxDragStartFactory(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this, global::Trading.Chart.BaseTypes.TransferSet tSet, global::Trading.Chart.BaseTypes.AreaInfo aInfo, global::MisaNo.UI.Primitive.RectangleF AreaRect, double yMinP, double yMaxP, double margin)
			{
			    this.@this = @this;
			    this.tSet = tSet;
			    this.aInfo = aInfo;
			    this.AreaRect = AreaRect;
			    this.yMinP = yMinP;
			    this.yMaxP = yMaxP;
			    this.margin = margin;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF startPt, global::System.Tuple<double, double> tupledArg)
			{
				double dy;
				dy = tupledArg.Item2;
				return new HandlerFactories.YMaxDragHandler<datum>(@this, tSet, aInfo, AreaRect, yMinP, yMaxP, margin, dy);
			}
		}
		/// <summary>
		/// Ends the second-item drag by setting _movingInfo to None and requesting a render.
		/// </summary>
		internal class YMaxDragEndHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			internal YMaxDragEndHandler(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._movingInfo = null;
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// End factory that ignores the end point and delta.
		/// </summary>
		internal class YMaxDragEndFactory<datum> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::System.Tuple<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this;
			internal YMaxDragEndFactory(global::Trading.Chart.MoveYMinMaxPtHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::MisaNo.UI.Primitive.PointF endPt, global::System.Tuple<double, double> tupledArg)
			{
				return new HandlerFactories.YMaxDragEndHandler<datum>(@this);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the horizontal-split cursor.
		/// </summary>
		internal class HSplitCursorPicker : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal HSplitCursorPicker()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurHSplit;
			}
		}
		/// <summary>
		/// Same mapping as AreaTransferApplier: it evaluates toTransfer on its own area and returns
		/// the pair.
		/// </summary>
		internal class AreaTransferCurryPairer : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>, global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>>
		{
			internal AreaTransferCurryPairer()
			{
			}
			public override global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> Invoke(global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>> tupledArg)
			{
				global::Trading.Chart.BaseTypes.AreaInfo areaInfo;
				global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> toTransfer;
				areaInfo = tupledArg.Item1;
				toTransfer = tupledArg.Item2;
				return new global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet>(areaInfo, toTransfer.Invoke(areaInfo));
			}
		}
		/// <summary>
		/// Per-move handler for the rectangular loupe. It stores the clipped rectangle between the
		/// start point and the current point in _lrtb, in (left, right, top, bottom) order, and
		/// requests a render.
		/// </summary>
		internal class LoupeRectSetter : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.LoupeHandlerSrc @this;
			public global::MisaNo.UI.Primitive.PointF fPt;
			public global::MisaNo.UI.Primitive.PointF tPt;
			internal LoupeRectSetter(global::Trading.Chart.LoupeHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
			{
			    this.@this = @this;
			    this.fPt = fPt;
			    this.tPt = tPt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._lrtb = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<double, double, double, double>>.Some(HandlerFactories.ComputeLoupeBounds(@this, fPt, tPt));
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory that keeps both points of the pair, start and current, because the
		/// rectangle needs both corners.
		/// </summary>
		internal class LoupeRectStartFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.LoupeHandlerSrc @this;
			internal LoupeRectStartFactory(global::Trading.Chart.LoupeHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF fPt;
				global::MisaNo.UI.Primitive.PointF tPt;
				fPt = tupledArg.Item1;
				tPt = tupledArg.Item2;
				return new HandlerFactories.LoupeRectSetter(@this, fPt, tPt);
			}
		}
		/// <summary>
		/// Finishes the rectangular loupe. A drag under 4 pixels on both axes counts as a click and
		/// clears the loupe. Otherwise the clipped rectangle is converted to internal coordinates
		/// and set as an XY loupe, and _lrtb is cleared.
		/// </summary>
		internal class LoupeRectEndHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.LoupeHandlerSrc @this;
			public global::MisaNo.UI.Primitive.PointF fPt;
			public global::MisaNo.UI.Primitive.PointF tPt;
			internal LoupeRectEndHandler(global::Trading.Chart.LoupeHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
			{
			    this.@this = @this;
			    this.fPt = fPt;
			    this.tPt = tPt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				// Both axes must move less than 4 for the click case: a drag of (3, 10) still
				// produces a loupe.
				if (global::System.Math.Abs(fPt.X - tPt.X) < 4.0 && global::System.Math.Abs(fPt.Y - tPt.Y) < 4.0)
				{
					// setLoupe's result is returned directly, which ends the handler here.
					return @this.setLoupe.Invoke(global::Trading.Chart.BaseTypes.LoupeType.LoupeNone);
				}
				global::System.Tuple<double, double, double, double> lrtb;
				// ComputeLoupeBounds returns (left, right, smaller y, larger y); the locals below
				// put the smaller UI y in b and the larger in t.
				lrtb = HandlerFactories.ComputeLoupeBounds(@this, fPt, tPt);
				double b;
				b = lrtb.Item3;
				double r;
				r = lrtb.Item2;
				double l;
				l = lrtb.Item1;
				double t;
				t = lrtb.Item4;
				global::Trading.Chart.BaseTypes.XYRevTransform revTrans;
				// The reverse transform is fetched at release, so it reflects the chart's state
				// when the button goes up.
				revTrans = @this.getRevTrans.Invoke((global::Microsoft.FSharp.Core.Unit)null);
				double y2_r;
				y2_r = revTrans.yUIToInterFunc.Invoke(t);
				double y2L;
				y2L = revTrans.yUIToInterFunc.Invoke(b);
				double x1L;
				x1L = revTrans.xUIToInterFunc.Invoke(l);
				double x1R;
				x1R = revTrans.xUIToInterFunc.Invoke(r);
				double x1Rx;
				// Forces a width of at least 1 internal x unit: x1L 100 and x1R 100.4 give 101.
				x1Rx = global::System.Math.Max(x1R, x1L + 1.0);
				double y2_rx;
				// Keeps y2_rx at least 0.01 below y2L: y2L 50 and y2_r 49.995 give 49.99.
				y2_rx = global::System.Math.Min(y2_r, y2L - 0.01);
				global::Trading.Chart.BaseTypes.LoupeType loupe;
				// The loupe is built from (x1L, x1Rx) and MinMax(y2L, y2_rx), with y2L coming from
				// the smaller UI y.
				loupe = global::Trading.Chart.BaseTypes.LoupeType.NewLoupeXY(new global::System.Tuple<double, double, global::Trading.Chart.BaseTypes.MinMax>(x1L, x1Rx, new global::Trading.Chart.BaseTypes.MinMax(y2L, y2_rx)));
				@this.setLoupe.Invoke(loupe);
				// The in-progress rectangle is cleared only after the new loupe is set.
				@this._lrtb = null;
				return null;
			}
		}
		/// <summary>
		/// End factory that passes both points to the end handler.
		/// </summary>
		internal class LoupeRectEndFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.LoupeHandlerSrc @this;
			internal LoupeRectEndFactory(global::Trading.Chart.LoupeHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF fPt;
				global::MisaNo.UI.Primitive.PointF tPt;
				fPt = tupledArg.Item1;
				tPt = tupledArg.Item2;
				return new HandlerFactories.LoupeRectEndHandler(@this, fPt, tPt);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the default cursor.
		/// </summary>
		internal class DefaultCursorQuery : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal DefaultCursorQuery()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurDefault;
			}
		}
		/// <summary>
		/// Per-move handler for the horizontal loupe. It stores the clipped rectangle in _lrtb and
		/// sets _reset to true when the current point is left of the start point, false otherwise.
		/// </summary>
		internal class LoupeXRectSetter : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.LoupeXHandlerSrc @this;
			public global::MisaNo.UI.Primitive.PointF fPt;
			public global::MisaNo.UI.Primitive.PointF tPt;
			internal LoupeXRectSetter(global::Trading.Chart.LoupeXHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
			{
			    this.@this = @this;
			    this.fPt = fPt;
			    this.tPt = tPt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._lrtb = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<double, double, double, double>>.Some(HandlerFactories.ComputeLoupeXBounds(@this, fPt, tPt));
				// _reset is recomputed on every move, so dragging back to the right of the start
				// clears it again.
				@this._reset = false;
				if (tPt.X - fPt.X < 0.0)
				{
					@this._reset = true;
				}
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Start factory that keeps both the start and the current point.
		/// </summary>
		internal class LoupeXRectStartFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.LoupeXHandlerSrc @this;
			internal LoupeXRectStartFactory(global::Trading.Chart.LoupeXHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF fPt;
				global::MisaNo.UI.Primitive.PointF tPt;
				fPt = tupledArg.Item1;
				tPt = tupledArg.Item2;
				return new HandlerFactories.LoupeXRectSetter(@this, fPt, tPt);
			}
		}
		/// <summary>
		/// Finishes the horizontal loupe. A leftward drag, or a drag under 4 pixels on both axes,
		/// sets _reset and clears both the loupe and _lrtb. Otherwise the clipped x range is
		/// converted to internal units and set as an X loupe.
		/// </summary>
		internal class LoupeXRectEndHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.LoupeXHandlerSrc @this;
			public global::MisaNo.UI.Primitive.PointF fPt;
			public global::MisaNo.UI.Primitive.PointF tPt;
			internal LoupeXRectEndHandler(global::Trading.Chart.LoupeXHandlerSrc @this, global::MisaNo.UI.Primitive.PointF fPt, global::MisaNo.UI.Primitive.PointF tPt)
			{
			    this.@this = @this;
			    this.fPt = fPt;
			    this.tPt = tPt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				// tPt.X equal to fPt.X is not leftward; such a drag reaches the size test and
				// counts as a click only if its y movement is also under 4.
				if (tPt.X - fPt.X < 0.0 || (global::System.Math.Abs(fPt.X - tPt.X) < 4.0 && global::System.Math.Abs(fPt.Y - tPt.Y) < 4.0))
				{
					@this._reset = true;
					@this.setLoupe.Invoke(global::Trading.Chart.BaseTypes.LoupeType.LoupeNone);
					@this._lrtb = null;
					return null;
				}
				global::System.Tuple<double, double, double, double> lrtb;
				// Only the first two items are used, the left and right edges; the right edge is
				// held in t.
				lrtb = HandlerFactories.ComputeLoupeXBounds(@this, fPt, tPt);
				double t;
				t = lrtb.Item2;
				double l;
				l = lrtb.Item1;
				global::Trading.Chart.BaseTypes.XYRevTransform revTrans;
				// Fetched at release, as in LoupeRectEndHandler.
				revTrans = @this.getRevTrans.Invoke((global::Microsoft.FSharp.Core.Unit)null);
				double x1L;
				x1L = revTrans.xUIToInterFunc.Invoke(l);
				double x1R;
				x1R = revTrans.xUIToInterFunc.Invoke(t);
				// No minimum width is enforced here, unlike LoupeRectEndHandler; x1R comes
				// straight from the right edge.
				@this._reset = false;
				global::Trading.Chart.BaseTypes.LoupeType loupe;
				loupe = global::Trading.Chart.BaseTypes.LoupeType.NewLoupeX(new global::System.Tuple<double, double>(x1L, x1R));
				@this.setLoupe.Invoke(loupe);
				@this._lrtb = null;
				return null;
			}
		}
		/// <summary>
		/// End factory that passes both points to the end handler.
		/// </summary>
		internal class LoupeXRectEndFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.LoupeXHandlerSrc @this;
			internal LoupeXRectEndFactory(global::Trading.Chart.LoupeXHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF fPt;
				global::MisaNo.UI.Primitive.PointF tPt;
				fPt = tupledArg.Item1;
				tPt = tupledArg.Item2;
				return new HandlerFactories.LoupeXRectEndHandler(@this, fPt, tPt);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the default cursor.
		/// </summary>
		internal class DefaultCursorPicker : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal DefaultCursorPicker()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurDefault;
			}
		}
		/// <summary>
		/// Per-move handler for the splitter. It passes the current point's UI y to setY and
		/// requests a render, with no clamping here.
		/// </summary>
		internal class SplitterSetYHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.SplitterHandlerSrc @this;
			public global::MisaNo.UI.Primitive.PointF tPt;
			internal SplitterSetYHandler(global::Trading.Chart.SplitterHandlerSrc @this, global::MisaNo.UI.Primitive.PointF tPt)
			{
			    this.@this = @this;
			    this.tPt = tPt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this.setY.Invoke(tPt.Y);
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Keeps only the current point of the pair.
		/// </summary>
		internal class SplitterSetYFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.SplitterHandlerSrc @this;
			internal SplitterSetYFactory(global::Trading.Chart.SplitterHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF tPt;
				tPt = tupledArg.Item2;
				return new HandlerFactories.SplitterSetYHandler(@this, tPt);
			}
		}
		/// <summary>
		/// Ends a splitter drag by clearing _isMoving and requesting a render.
		/// </summary>
		internal class SplitterEndHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.SplitterHandlerSrc @this;
			internal SplitterEndHandler(global::Trading.Chart.SplitterHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this._isMoving = false;
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// End factory that ignores both points.
		/// </summary>
		internal class SplitterEndFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.SplitterHandlerSrc @this;
			internal SplitterEndFactory(global::Trading.Chart.SplitterHandlerSrc @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				return new HandlerFactories.SplitterEndHandler(@this);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the horizontal-split cursor.
		/// </summary>
		internal class HSplitCursorSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal HSplitCursorSelector()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurHSplit;
			}
		}
		/// <summary>
		/// Draws the relative base marker: a vertical line at XPosition, a filled label box r, and
		/// the text dtS centred on XPosition inside a band of height rSz.Height at the bottom of
		/// the area. Every size and position it uses is read from its fields and from the captured
		/// source.
		/// </summary>
		internal class RelativeBaseRenderer<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.IGraphics, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			public global::MisaNo.UI.IGraphics Graphics;
			public global::MisaNo.UI.IUIContext uiC;
			public global::MisaNo.UI.SolidBrush drawB;
			public global::MisaNo.UI.SolidBrush fillB;
			public global::MisaNo.UI.Pen pen;
			public double XPosition;
			public global::MisaNo.UI.Primitive.SizeF sz;
			public global::MisaNo.UI.Primitive.SizeF rSz;
			public global::MisaNo.UI.Primitive.RectangleF r;
			public string dtS;
			public global::MisaNo.UI.Primitive.RectangleF aR;
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.IGraphics f)
			{
				// The line stops rSz.Height above the bottom inset to leave room for the label
				// band: with Top 0, Height 400, hMargin 4 and rSz.Height 20 it runs from 4 to 376.
				Graphics.DrawLine(pen, XPosition, aR.Top + @this.hMargin, XPosition, aR.Top + aR.Height - @this.hMargin - rSz.Height);
				global::MisaNo.UI.GraphicsPath path;
				// roundRectPath builds the label outline from r, with 8.0 as its last argument;
				// the path is filled, not stroked.
				path = global::Trading.Chart.RenderUtil.roundRectPath(uiC, r, 8.0);
				Graphics.FillPath((global::MisaNo.UI.Brush)fillB, path);
				// The text x is XPosition - sz.Width / 2, which centres the text on the line. The
				// text y puts its middle at the band centre: with the numbers above and sz.Height
				// 12, 400 - 4 - 10 - 6 = 380, so the text spans 380 to 392 around 386.
				Graphics.DrawString(dtS, @this.vCore._style.XMainFont, (global::MisaNo.UI.Brush)drawB, XPosition - sz.Width / 2.0, aR.Top + aR.Height - @this.hMargin - rSz.Height / 2.0 - sz.Height / 2.0);
				return null;
			}
		}
		/// <summary>
		/// Mouse-over query for the relative base handle. It is live only when isEnableF() is true,
		/// no loupe is set, the pointer is in the main area and a base position exists. A hit is
		/// then either nearness to the base line or the pointer being over the base's label.
		/// </summary>
		internal class RelativeBaseHitTester<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.MouseHandleResult>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.MouseEvent me;
			internal RelativeBaseHitTester(global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.MouseEvent me)
			{
			    this.@this = @this;
			    this.me = me;
			}
			public override global::MisaNo.UI.Primitive.MouseHandleResult Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
			{
				double pointerInter;
				pointerInter = @this.xUIToInter.Invoke(me.X);
				bool canMove;
				// isEnableF is checked first; the loupe state is read only when it returns true.
				if (@this.isEnableF.Invoke((global::Microsoft.FSharp.Core.Unit)null))
				{
					global::Trading.Chart.BaseTypes.LoupeType loupe;
					loupe = @this.vCore._loupe;
					global::Trading.Chart.BaseTypes.LoupeType noLoupe;
					noLoupe = global::Trading.Chart.BaseTypes.LoupeType.LoupeNone;
					canMove = loupe.Equals((object)noLoupe, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
				}
				else
				{
					canMove = false;
				}
				bool isHit;
				if (canMove)
				{
					global::System.Tuple<global::Trading.Chart.BaseTypes.AreaInfo, global::Trading.Chart.BaseTypes.TransferSet> mainAreaSet;
					// Only the main area is tested, unlike the margin and y handles, which scan
					// every area.
					mainAreaSet = @this.mainA_TSetF();
					global::Trading.Chart.BaseTypes.AreaInfo mainArea;
					mainArea = mainAreaSet.Item1;
					global::MisaNo.UI.Primitive.RectangleF bounds;
					bounds = mainArea.Bounds;
					if (bounds.Contains(new global::MisaNo.UI.Primitive.PointF(me.X, me.Y)))
					{
						global::Microsoft.FSharp.Core.FSharpOption<double> rBaseOpt;
						rBaseOpt = @this.getRBaseInterOpt.Invoke((global::Microsoft.FSharp.Core.Unit)null);
						// A base position of None means nothing can be grabbed.
						if ((object)rBaseOpt != null)
						{
							double rb;
							rb = rBaseOpt.Value;
							// Same strict nearness test as the margin handle, in internal x units.
							if (@this.xUIRangeToInter.Invoke(global::Trading.Chart.Environment._handlerMargin.contents) > global::System.Math.Abs(pointerInter - rb))
							{
								isHit = true;
							}
							else
							{
								global::System.Tuple<string, global::MisaNo.UI.Primitive.SizeF, global::MisaNo.UI.Primitive.SizeF, double, global::MisaNo.UI.Primitive.RectangleF, global::MisaNo.UI.Primitive.RectangleF> rBaseInfo;
								// rBInfo(rb) returns a six-item tuple; only its fifth item, the
								// label rectangle, is used here.
								rBaseInfo = @this.rBInfo(rb);
								global::MisaNo.UI.Primitive.RectangleF labelRect;
								labelRect = rBaseInfo.Item5;
								isHit = labelRect.Contains(new global::MisaNo.UI.Primitive.PointF(me.X, me.Y));
							}
						}
						else
						{
							isHit = false;
						}
					}
					else
					{
						isHit = false;
					}
				}
				else
				{
					isHit = false;
				}
				if (isHit)
				{
					// Same vertical-split cursor as the margin handle.
					return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurVSplit);
				}
				else
				{
					return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
				}
			}
		}
		/// <summary>
		/// Per-move handler that converts the current point's x to internal units, hands it to
		/// setRBaseInter and requests a render; the y coordinate is ignored.
		/// </summary>
		internal class RelativeBaseMoveHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			public global::MisaNo.UI.Primitive.PointF pt;
			internal RelativeBaseMoveHandler(global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this, global::MisaNo.UI.Primitive.PointF pt)
			{
			    this.@this = @this;
			    this.pt = pt;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				@this.setRBaseInter.Invoke(@this.xUIToInter.Invoke(pt.X));
				ctx.SetNeedRender(true);
				return null;
			}
		}
		/// <summary>
		/// Keeps only the current point of the pair.
		/// </summary>
		internal class RelativeBaseMoveFactory<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			internal RelativeBaseMoveFactory(global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				global::MisaNo.UI.Primitive.PointF tPt;
				tPt = tupledArg.Item2;
				return new HandlerFactories.RelativeBaseMoveHandler<datum>(@this, tPt);
			}
		}
		/// <summary>
		/// Ends the drag by returning the result of onEndMoveRBase; unlike the other end handlers,
		/// it does not request a render itself.
		/// </summary>
		internal class RelativeBaseEndHandler<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			internal RelativeBaseEndHandler(global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.Unit Invoke(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
			{
				return @this.onEndMoveRBase.Invoke((global::Microsoft.FSharp.Core.Unit)null);
			}
		}
		/// <summary>
		/// End factory that ignores both points.
		/// </summary>
		internal class RelativeBaseEndFactory<datum> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit>>
		{
			public global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this;
			internal RelativeBaseEndFactory(global::Trading.Chart.MoveRelativeBaseHandlerSrc<datum> @this)
			{
			    this.@this = @this;
			}
			public override global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseHandleContext, global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<global::MisaNo.UI.Primitive.PointF, global::MisaNo.UI.Primitive.PointF> tupledArg)
			{
				return new HandlerFactories.RelativeBaseEndHandler<datum>(@this);
			}
		}
		/// <summary>
		/// Cursor picker that always returns the vertical-split cursor.
		/// </summary>
		internal class VSplitCursorSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.MouseEvent, global::MisaNo.UI.Primitive.Cursor>
		{
			internal VSplitCursorSelector()
			{
			}
			public override global::MisaNo.UI.Primitive.Cursor Invoke(global::MisaNo.UI.Primitive.MouseEvent me)
			{
				return global::MisaNo.UI.Primitive.Cursor.CurVSplit;
			}
		}
	}
}
