/*
 * Closing walk-through page from compiled XAML that reports false for UseSafeArea through
 * IUseSafeAreaSelectable.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThroughLastView : ContentView, AppCommon.Views.IUseSafeAreaSelectable
    {
        public bool UseSafeArea => false;

        public WalkThroughLastView()
        {
            InitializeComponent();
        }
    }
}
