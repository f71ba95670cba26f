/*
 * Builds this page's element tree at runtime from its XAML, then looks up the element named list
 * and keeps it in a field.
 */
using AppCommon.Views;
using FS = ElnoRex.FS;
using OFS = Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.GeneralSymbolSubList>;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ExchangeSymbolList = ElnoRex.FS.ExchangeSymbolListVM;
using ExchangeSymbolSub = ElnoRex.FS.ExchangeSymbolSubVM;
namespace ElnoRex.Views
{
    public partial class ExchangeSymbolPageView : PageViewBase
    {
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(ExchangeSymbolPageView));
            // Must come after LoadFromXaml, because named elements exist only once the XAML is
            // parsed.
            list = this.FindByName<ListView>("list");
        }
    }
}
