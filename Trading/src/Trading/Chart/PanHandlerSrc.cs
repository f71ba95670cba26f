/*
 * Starts a pan when a mouse event passes the pan test shared with wheel handling, which Match
 * delegates to PanWheelUtil. Handler snapshots the viewport and the first area's width and marks
 * the viewport as changing. It then builds a point-based handler from start, end and cursor parts.
 */
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using App.Charting;


namespace Trading.Chart
{
	public class PanHandlerSrc : IMouseHandlerSource
	{
		/// パンスクロール
		// パンの開始 / 終了確認
		internal FSharpFunc<bool, Unit> setChangingVPortF;
		internal FSharpFunc<Unit, bool> isShowAll;
		internal FSharpFunc<Unit, Viewport> getVPort;
		internal FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList;
		MouseHandleResult IMouseHandlerSource.Match(MouseEvent me4, MouseHandleContext ctx4)
		{
			return PanWheelUtil.matchForPanWheel(true, isShowAll, getMainSubAInfoList, me4);
		}
		/// <summary>
		/// No match state is kept, so there is nothing to clear.
		/// </summary>
		void IMouseHandlerSource.ClearMatchState(MouseHandleContext ctx5){}
		internal FSharpFunc<Viewport, Unit> ViewportApplier;
		public PanHandlerSrc(FSharpFunc<bool, Unit> setChangingVPortF, FSharpFunc<Unit, bool> isShowAll, FSharpFunc<Unit, Viewport> getVPort, FSharpFunc<Unit, FSharpList<AreaInfo>> getMainSubAInfoList, FSharpFunc<Viewport, Unit> viewportApplier)
		{
			this.setChangingVPortF = setChangingVPortF; this.isShowAll = isShowAll; this.getVPort = getVPort; this.getMainSubAInfoList = getMainSubAInfoList; ViewportApplier = viewportApplier;
		}
		IMouseHandler IMouseHandlerSource.Handler(MouseEvent me5)
		{
			var vp = getVPort.Invoke(null);
			// ListModule.Head throws on an empty area list. The first area's width goes to the
			// start factory together with the press-time viewport.
			var panWid = ListModule.Head(getMainSubAInfoList.Invoke(null)).Bounds.Width;
			setChangingVPortF.Invoke(true);
			return new MouseHandlerBaseByPt(new ChartScrollOps.PanStartHandlerFactory(this, vp, panWid),
				new ChartScrollOps.PanEndHandler(this),
				new ChartScrollOps.CursorSelector());
		}
	}
}
