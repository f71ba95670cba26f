/*
 * Loads this view's XAML markup at runtime, then finds two named grid column definitions and
 * stores them in fields.
 */
using MisaNo.UI.Primitive;
using AppCommon.Views;
using Xamarin.Forms;
namespace ElnoRex.Views
{
    public partial class StockPriceAnalysisAnaliseView : global::Xamarin.Forms.ContentView, IOnClose {
        void __InitComponentRuntime () {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (global::ElnoRex.Views.StockPriceAnalysisAnaliseView));
            // These lookups must come after loading, because the named elements exist only once
            // the XAML has been parsed.
            _buyPercentageWidth = this.FindByName<global::Xamarin.Forms.ColumnDefinition> ("_buyPercentageWidth");
            _sellPercentageWidth = this.FindByName<global::Xamarin.Forms.ColumnDefinition> ("_sellPercentageWidth");
        }
    }
}
