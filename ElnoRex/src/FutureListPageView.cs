/*
 * Loads this page's XAML at runtime and links each named element (the symbol info view, the header
 * grids, the switch views and the two list views) to its field.
 */
using System.Reactive.Linq;
using Xamarin.Forms;
using MELSALIN.Common;
using FFImageLoading.Forms;
using MELSALIN.Model;
using AppCommon.Views;
using AppCommon;

namespace ElnoRex.Views
{
    public partial class FutureListPageView : FutureListPageViewBase
    {
        private void __InitComponentRuntime()
        {
            // This must run before the FindByName calls, because the named elements exist only
            // after the XAML tree is built.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ElnoRex.Views.FutureListPageView));
            // Each lookup is keyed by the element's name string in the XAML, so renaming an
            // element there means changing the string here.
            _symbolInfo = this.FindByName<SymbolInfoView>("_symbolInfo");
            _header = this.FindByName<global::Xamarin.Forms.Grid>("_header");
            _switchViewHeader = this.FindByName<global::AppCommon.Views.SwitchView>("_switchViewHeader");
            _header1 = this.FindByName<global::Xamarin.Forms.Grid>("_header1");
            _header2 = this.FindByName<global::Xamarin.Forms.Grid>("_header2");
            _switchView = this.FindByName<global::AppCommon.Views.SwitchView>("_switchView");
            _list1 = this.FindByName<global::Xamarin.Forms.ListView>("_list1");
            _list2 = this.FindByName<global::Xamarin.Forms.ListView>("_list2");
        }
    }
}
