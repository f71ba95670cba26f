/*
 * Pairs this XAML view's markup with behavior inherited from a shared base view class.
 */
namespace ElnoRex.Views
{
    public partial class SymbolSearchResultSelectorView
        : AppCommon
            .Views
            .SymbolSearchResultSelectorViewBase
    {
        public SymbolSearchResultSelectorView()
        {
            // Loads the view's compiled XAML markup, creating the elements it declares.
            this
                .InitializeComponent();
        }
    }
}
