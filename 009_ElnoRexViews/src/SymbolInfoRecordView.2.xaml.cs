using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlFilePath("Views/SymbolInfoRecordView.xaml")]
    public partial class SymbolInfoRecordView : ContentView
    {
    }
}
