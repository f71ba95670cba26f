using Xamarin.Forms;

namespace AppCommon.Controls
{
    /// <summary>
    /// The list view ElnoRex's result and order lists build in code (always with a caching strategy)
    /// and switch cell templates on; it is a plain ListView. The part did not ship it.
    /// </summary>
    public class CellSwitchListView : ListView
    {
        public CellSwitchListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
