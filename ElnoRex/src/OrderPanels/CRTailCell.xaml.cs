/*
 * Code-behind for a Xamarin.Forms list cell that adds no behaviour beyond loading its compiled
 * XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CRTailCell : ViewCell
    {
        public CRTailCell()
        {
            InitializeComponent();
        }
    }
}
