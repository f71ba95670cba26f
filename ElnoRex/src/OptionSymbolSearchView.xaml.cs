/*
 * Code-behind for a compiled XAML view that builds its controls on construction and passes item
 * selection changes to its base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptionSymbolSearchView :
        OptionSymbolSearchViewBase
    {
        public OptionSymbolSearchView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Passes the sender and event data on unchanged, so all selection handling happens in
        /// OptionSymbolSearchViewBase.
        /// </summary>
        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
		}
	}
}
