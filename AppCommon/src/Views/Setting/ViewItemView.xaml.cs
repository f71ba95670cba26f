/*
 * Code-behind for a settings content view that only loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views.Setting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewItemView : ContentView
    {
        public ViewItemView()
        {
            InitializeComponent();
        }
    }
}
