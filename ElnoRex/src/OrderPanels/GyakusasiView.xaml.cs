/*
 * A content view whose layout is compiled from XAML and built on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GyakusasiView : ContentView
    {
        public GyakusasiView()
        {
            // Named elements from the XAML are null until this call runs.
            InitializeComponent();
        }
    }
}
