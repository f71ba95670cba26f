/*
 * Provides a Xamarin.Forms page, with XAML compiled at build time, that extends a shared
 * symbol-list edit base.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SimpleSymbolListSheetEditPageView : AppCommon.Views.SymbolListSheetEditPageViewBase
    {
        public SimpleSymbolListSheetEditPageView()
        {
            // Builds the controls declared in XAML; without it the page shows none of them.
            this.InitializeComponent();
        }
    }
}
