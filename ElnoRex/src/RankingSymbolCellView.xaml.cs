/*
 * Xamarin.Forms content view whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElnoRex.Views {
    public partial class RankingSymbolCellView : global::Xamarin.Forms.ContentView {
        
        public RankingSymbolCellView() {
            // Loads the XAML-declared controls; omitting this leaves the view empty.
            InitializeComponent();
        }
    }
}
