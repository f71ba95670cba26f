/*
 * Code-behind for a compiled XAML page based on PageViewBase; both constructors load the layout,
 * and the second also stores a given title in _titleSub.Value.
 */
using AppCommon;
using AppCommon.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SLTOUConfirmPageView : AppCommon.Views.PageViewBase
    {
        public SLTOUConfirmPageView()
        {
            InitializeComponent();
        }

        public SLTOUConfirmPageView(string title)
        {
            // Loads the XAML layout before the title is stored, so this order is kept.
            InitializeComponent();
            _titleSub.Value = title;
        }
    }
}
