using Xamarin.Forms;

namespace AppCommon.Controls
{
    /// <summary>
    /// The list view ElnoRex's result and order lists build in code (always with a caching strategy)
    /// and switch cell templates on. Rows bind their layouts' visibility
    /// to CurrentCellIndex ("0" or "1", compared with strComp), and the page flips it when its
    /// header is tapped, so every row switches together.
    /// </summary>
    public class CellSwitchListView : ListView
    {
        public static readonly BindableProperty CurrentCellIndexProperty =
            BindableProperty.Create(nameof(CurrentCellIndex), typeof(string), typeof(CellSwitchListView), "0");

        public string CurrentCellIndex
        {
            get => (string)GetValue(CurrentCellIndexProperty);
            set => SetValue(CurrentCellIndexProperty, value);
        }

        public CellSwitchListView() : this(ListViewCachingStrategy.RecycleElement)
        {
        }

        public CellSwitchListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
