/*
 * Xamarin.Forms view whose constructor only builds the layout declared in its XAML.
 */
namespace ElnoRex.Views
{
    using Xamarin.Forms;

    using AppCommon.Controls;

    public partial class OrdFullBoardRowView : ContentView
    {
        public OrdFullBoardRowView()
        {
            InitializeComponent();
        }
    }
}
