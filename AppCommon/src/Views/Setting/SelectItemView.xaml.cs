/*
 * Code-behind for a settings content view whose layout comes from its XAML.
 */
namespace AppCommon.Views.Setting
{
    public partial class SelectItemView : Xamarin.Forms.ContentView
    {
        public SelectItemView()
        {
            InitializeComponent();
        }

    }
}
