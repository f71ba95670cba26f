/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its paired XAML file.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlFilePath("Views/SymbolInfoRecordView.xaml")]
    public partial class SymbolInfoRecordView : ContentView
    {

        public SymbolInfoRecordView()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
