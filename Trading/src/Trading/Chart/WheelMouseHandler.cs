/*
 * Zooms the view about the point under the mouse wheel. The first area's bounds turn the mouse x
 * into a viewport coordinate, and that coordinate stays fixed while the span grows or shrinks by a
 * factor of 1.12.
 */
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using System;


namespace Trading.Chart
{
	public class WheelMouseHandler : IMouseHandler
	{
		//// Wheelを使った拡大縮小
		internal FSharpFunc<Viewport, Unit> setVPort;
		internal FSharpFunc<Unit, Viewport> getVPort;
		internal FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList;
		public WheelMouseHandler(FSharpFunc<Viewport, Unit> setVPort, FSharpFunc<Unit, Viewport> getVPort, FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList)
		{
			this.setVPort = setVPort; this.getVPort = getVPort; this.getMainSubAInfoList = getMainSubAInfoList;
		}
		MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me2, MouseHandleContext ctx2)
		{
			switch (me2.EventType)
			{
				case MouseEventType.Wheel:
					var vp2 = getVPort.Invoke(null);
					var rectA = ListModule.Head(getMainSubAInfoList.Invoke(null)).Bounds;
					var toX = Math.Min(rectA.Left + rectA.Width, me2.X);
					var x = toX - rectA.Left;
					var unitPerPx = (vp2.viewTo - vp2.viewFrom) / rectA.Width;
					var pivot = vp2.viewFrom + (x * unitPerPx);
					FSharpOption<double> zoomOpt;
					// Wheel down widens the view by 1.12 while under 15 units per pixel, and wheel
					// up narrows it while above 1/300. Otherwise nothing changes, but the wheel
					// event still counts as handled.
					if (me2.Delta < 0 && unitPerPx < 15)
					{
						zoomOpt = FSharpOption<double>.Some(1.12);
					}
					else if (me2.Delta > 0 && unitPerPx > 1.0 / 300)
					{
						zoomOpt = FSharpOption<double>.Some(1 / 1.12);
					}
					else
					{
						zoomOpt = null;
					}
					if (zoomOpt != null)
					{
						var zoom = zoomOpt.Value;
						// E.g. a view of 0..200 over 200 px with mouse x 50 and wheel down gives
						// pivot 50 and a view of -6..218.
						setVPort.Invoke(new Viewport(pivot - (pivot - vp2.viewFrom) * zoom, pivot + (vp2.viewTo - pivot) * zoom, vp2.viewMin, vp2.viewMax, vp2.viewMargin, vp2.viewLeftMargin, vp2.viewDatumWidth));
					}
					break;
				default:
					return MouseHandleResult.MHRNotHandled;
			}
			return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
		}
	}
}
