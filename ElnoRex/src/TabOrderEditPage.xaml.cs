/*
 * Page compiled from XAML at build time, derived from TabOrderEditPageBase; its constructor only
 * loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;


namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabOrderEditPage : TabOrderEditPageBase
    {
        public TabOrderEditPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
