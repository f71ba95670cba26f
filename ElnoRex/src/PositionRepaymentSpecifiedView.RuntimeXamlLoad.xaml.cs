/*
 * Builds this view at runtime: it parses the XAML markup into this instance, then copies each
 * named element into its backing field. This lets the rest of the partial class reach the header
 * grids, the header switch view and the list.
 */
using Xamarin.Forms;
using AppCommon.Views;
using AppCommon.Controls;

namespace ElnoRex.Views {
    public partial class PositionRepaymentSpecifiedView : PositionRepaymentSpecifiedViewBase {
        private void __InitComponentRuntime() {
            // This must run before the lookups, because FindByName only finds names that loading
            // the XAML has registered.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ElnoRex.Views.PositionRepaymentSpecifiedView));
            // Each lookup matches the markup's x:Name string, so a missing name leaves that field
            // null.
            _header = Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "_header");
            _switchViewHeader = Xamarin.Forms.NameScopeExtensions.FindByName<global::AppCommon.Views.SwitchView>((global::Xamarin.Forms.Element)this, "_switchViewHeader");
            _header1 = Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "_header1");
            _header2 = Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "_header2");
            _header3 = Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)this, "_header3");
            _list = Xamarin.Forms.NameScopeExtensions.FindByName<global::AppCommon.Controls.CellSwitchListView>((global::Xamarin.Forms.Element)this, "_list");
        }
    }
}
