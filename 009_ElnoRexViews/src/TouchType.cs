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
	Cancel
}
