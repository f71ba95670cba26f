/*
 * Builds a compiled XAML page derived from PageViewBase, then assigns a fixed subtitle string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;
using AppCommon.Controls;

namespace ElnoRex.Views.Kantan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KantanThemeDetailView : AppCommon.Views.PageViewBase
    {
        public KantanThemeDetailView()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, once the XAML content has been built.
            _titleSub.Value = "テーマ解説";
        }
    }
}
