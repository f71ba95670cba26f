/*
 * Abstract ContentView base with no members beyond an empty constructor.
 */
using Xamarin.Forms;
namespace AppCommon.Views
{
    public abstract class OPViewDetailViewBase: ContentView
	{
		#region constract

		public OPViewDetailViewBase()
		{
		}
        #endregion
    }
}
