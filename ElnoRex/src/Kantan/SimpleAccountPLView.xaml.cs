/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Kantan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleAccountPLView : ContentView
    {
        public SimpleAccountPLView()
        {
            // Loads the XAML layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
