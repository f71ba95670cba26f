/*
 * Routes wheel events to one WheelMouseHandler, built once in the constructor and returned by
 * Handler for every gesture.
 */
using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;


namespace Trading.Chart
{
	/// <summary>
	/// Claims wheel events only while the show-all mode is off.
	/// </summary>
	public class WheelHandlerSrc : IMouseHandlerSource
	{
		internal FSharpFunc<Unit, bool> isShowAll;
		// コンストラクタ代わり
		internal IMouseHandler handler;
		public WheelHandlerSrc(FSharpFunc<Unit, bool> isShowAll, FSharpFunc<Viewport, Unit> setVPort, FSharpFunc<Unit, Viewport> getVPort, FSharpFunc<Unit, Microsoft.FSharp.Collections.FSharpList<AreaInfo>> getMainSubAInfoList)
		{
			this.isShowAll = isShowAll;
			handler = new WheelMouseHandler(setVPort, getVPort, getMainSubAInfoList);
		}
		MouseHandleResult IMouseHandlerSource.Match(MouseEvent me2, MouseHandleContext ctx2)
		{
			// isShowAll is read on each event, so turning the mode on or off takes effect on the
			// next wheel turn without rebuilding the source.
			if(me2.EventType == MouseEventType.Wheel && !isShowAll.Invoke(null))
			{
				return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
			}
			return MouseHandleResult.MHRNotHandled;
		}
		/// <summary>
		/// No match state is kept, so there is nothing to clear.
		/// </summary>
		void IMouseHandlerSource.ClearMatchState(MouseHandleContext ctx3) {}
		IMouseHandler IMouseHandlerSource.Handler(MouseEvent me3)
		{
			return handler;
		}
	}

}
