/*
 * Builds the view's element tree from its XAML at run time, then binds four private fields to
 * named elements in that tree.
 */
namespace ElnoRex.Views
{
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class StockPriceAnalysisCompareView : Xamarin.Forms.ContentView
    {
        
        private void __InitComponentRuntime()
        {
            // This load must run before the lookups below, because it creates the named elements
            // they search for.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(StockPriceAnalysisCompareView));
            // Each lookup casts to its given type, so the named XAML element must match it.
            _test = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_test");
            _switchViewJisseki = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::AppCommon.Views.SwitchView>(this, "_switchViewJisseki");
            _tsukisuu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_tsukisuu");
            _rieki = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_rieki");
        }
    }
}
