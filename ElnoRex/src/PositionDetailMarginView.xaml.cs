/*
 * Code-behind for a XAML view; both constructors load its markup through InitializeComponent.
 */
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class PositionDetailMarginView : PositionDetailMarginViewBase
    {
        public PositionDetailMarginView ()
        {
            InitializeComponent ();
        }

        public PositionDetailMarginView(string title) : base (title)
        {
            // Runs after the base constructor has received the title.
            InitializeComponent();
        }
    }
}
