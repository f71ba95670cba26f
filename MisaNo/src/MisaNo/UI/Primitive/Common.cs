/*
 * Defines mouse event kinds, button flags, and interfaces through which a source matches an event,
 * clears match state and supplies a handler.
 */
namespace MisaNo.UI.Primitive
{
	public enum MouseEventType{ 
		Move,
		Down,
		Up,
		Click,
		DblClick,
		Wheel
	}
	/// <summary>
	/// Values are distinct bits, so buttons can be combined.
	/// </summary>
	public enum MouseButtons{ None = 0, Left = 1, Right = 2, Midlle = 4 }
	public interface IMouseHandler{
		MouseHandleResult OnMouseEvent(MouseEvent e,MouseHandleContext c);
	}
	public interface IMouseHandlerSource{
		MouseHandleResult Match(MouseEvent e,MouseHandleContext c);
		void ClearMatchState(MouseHandleContext c);
		IMouseHandler Handler(MouseEvent e);
	}
}
