/*
 * Code-behind for a XAML view built on a shared base view, passing list item selection on to that
 * base; also declares a plain two-coordinate Point type.
 */
using AppCommon;

using Xamarin.Forms;

namespace ElnoRex.Views
{
    // [ListView の使用 \- Xamarin | Microsoft Docs]( https://docs.microsoft.com/ja-jp/xamarin/xamarin-forms/user-interface/listview/ )

    public partial class IndexSymbolSearchView : AppCommon.Views.IndexSymbolSearchViewBase
    {
        public IndexSymbolSearchView() : base()
        {
            // Builds the controls declared in the paired XAML.
            InitializeComponent();
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Passes the selection event unchanged to the base view's handler.
            base.ItemSelected(sender, e);
        }

    }

    public class Point
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

}
