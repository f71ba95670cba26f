/*
 * Builds the page at runtime by parsing its XAML and then binding the named elements in that
 * markup to their fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlFilePath("Views/SymbolRefineSearchResultPageView.xaml")]
    public partial class SymbolRefineSearchResultPageView : SymbolRefineSearchResultPageViewBase
    {
        void __InitComponentRuntime()
        {
            // Must run first, because the named elements only exist for lookup once the XAML has
            // been loaded.
            this.LoadFromXaml(typeof(SymbolRefineSearchResultPageView));
            _header = this.FindByName<Grid>("_header");
            _switchViewHeader = this.FindByName<SwitchView>("_switchViewHeader");
            _header1 = this.FindByName<Grid>("_header1");
            _header2 = this.FindByName<Grid>("_header2");
            _list = this.FindByName<CellSwitchListView>("_list");
        }
    }
}
