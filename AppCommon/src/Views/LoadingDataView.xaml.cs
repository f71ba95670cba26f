/*
 * Code-behind for a content view whose layout is compiled from XAML; construction only loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingDataView : ContentView
    {
        public LoadingDataView()
        {
            InitializeComponent();
        }
    }
}
