/*
 * Zooms the chart with a two-finger pinch. Start snapshots the first area's bounds, the viewport,
 * the centre x and the finger distance. Each Move rebuilds the viewport from that snapshot, not
 * from the last move, so the steps do not compound.
 */
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using System;



// Pinchを使った拡大縮小
namespace Trading.Chart
{
	public class PinchHandler : IPinchHandler
	{
		internal FSharpFunc<Viewport, Unit> setVPort;
		internal FSharpFunc<bool, Unit> setChangingVPortF;
		internal FSharpFunc<Unit, Viewport> getVPort;
		internal FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList;
		// PinchStartでセットする
		internal FSharpOption<Tuple<RectangleF, Viewport, double, double>> startValOpt;
		public PinchHandler(FSharpFunc<Viewport, Unit> setVPort, FSharpFunc<bool, Unit> setChangingVPortF, FSharpFunc<Unit, Viewport> getVPort, FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList)
		{
			this.setVPort = setVPort; this.setChangingVPortF = setChangingVPortF; this.getVPort = getVPort; this.getMainSubAInfoList = getMainSubAInfoList;
		}
		void IPinchHandler.Start(PointF center, double dist)
		{
			var rect = ListModule.Head(getMainSubAInfoList.Invoke(null)).Bounds;
			var vp = getVPort.Invoke(null);
			setChangingVPortF.Invoke(true);
			// A zero width or distance leaves no snapshot, so Move does nothing until the next
			// Start, though the changing flag is already set.
			this.startValOpt =
				rect.Width > 0 && dist > 0
				? FSharpOption<Tuple<RectangleF, Viewport, double, double>>.Some(new Tuple<RectangleF, Viewport, double, double>(rect, vp, center.X, dist))
				: null;
		}
		void IPinchHandler.Move(PointF nCenter, double nDist)
		{
			var startVal = startValOpt;
			if (startVal != null)
			{
				if (nDist > 0)
				{
					var vp = startVal.Value.Item2;
					var rectA = startVal.Value.Item1;
					var nStDist = startVal.Value.Item4;
					var nStCenterX = startVal.Value.Item3;
					// l is the viewport coordinate under the starting centre. The units per pixel
					// are scaled by start distance over current distance, and l is placed under
					// the new centre. E.g. area 0..200, view 100..300, centre 50, distance 100
					// going to 200, new centre 60 gives l 150, rate 0.5 and view 120..220.
					var rate2 = (vp.viewTo - vp.viewFrom) / rectA.Width;
					var l = (nStCenterX - rectA.Left) * rate2 + vp.viewFrom;
					var newRate = rate2 * nStDist / nDist;
					var newFrom = l + (rectA.Left - nCenter.X) * newRate;
					var newTo = l + (rectA.Left + rectA.Width - nCenter.X) * newRate;
					setVPort.Invoke(new Viewport(newFrom, newTo, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth));
				}
			}
		}
		/// <summary>
		/// The pinch is over: the start state is dropped, so a stray Move does nothing, and the
		/// viewport is no longer marked as changing.
		/// </summary>
		void IPinchHandler.End()
		{
			this.startValOpt = null;
			setChangingVPortF.Invoke(false);
		}
	}
}
