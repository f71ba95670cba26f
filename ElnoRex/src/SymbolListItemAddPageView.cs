/*
 * Xamarin.Forms page whose layout comes from its XAML markup, on a shared base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolListItemAddPageView : AppCommon.Views.SymbolListItemAddPageViewBase
    {
        public SymbolListItemAddPageView()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
