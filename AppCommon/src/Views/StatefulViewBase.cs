using Xamarin.Forms;

namespace AppCommon.Views
{
    /// <summary>
    /// Named by ElnoRex's Kantan search result view (<c>using static AppCommon.Views.StatefulViewBase</c>),
    /// which uses none of its members.
    /// </summary>
    public abstract class StatefulViewBase : ContentView
    {
    }
}
