using Xamarin.Forms;
namespace ElnoRex.Views;

/// <summary>
/// Phase of a touch; Cancel ends a touch without an End.
/// </summary>
public enum TouchType
{
	Begin,
	Move,
	End,
	Cancel,
	/// <summary>No phase (a motion the renderer does not map); HandleTouch ignores it.</summary>
	None
}
