/*
 * Loads the page's XAML layout at runtime and binds the named elements it declares to fields used
 * elsewhere in the partial class.
 */
using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
	public partial class ReplacePanelPageView : AppCommon.Views.OrderPanels.ReplacePanelPageViewBase
    {
        private void __InitComponentRuntime()
        {
            // This must run before the lookups below, because the names they search for exist only
            // once this XAML has been loaded.
            Extensions.LoadFromXaml( this, typeof ( ReplacePanelPageView ) );
            rootElement = this.FindByName<Grid>( "rootElement" );
            sInfoView = this.FindByName<SymbolInfoView>( "sInfoView" );
            sjSwitchView = this.FindByName<AppCommon.Views.SwitchView>( "sjSwitchView" );
            oWrapV = this.FindByName<AppCommon.Controls.OverwrapView>( "oWrapV" );
        }
    }
}
