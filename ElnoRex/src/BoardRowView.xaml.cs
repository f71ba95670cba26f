/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardRowView : ContentView
    {
        public BoardRowView()
        {
            // Without this call, the XAML-defined child controls are never created.
            InitializeComponent ();
        }
    }
}
