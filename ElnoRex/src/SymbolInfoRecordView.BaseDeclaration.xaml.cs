using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolInfoRecordView : ContentView
    {
    }
}
