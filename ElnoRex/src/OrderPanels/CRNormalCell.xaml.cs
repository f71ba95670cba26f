/*
 * Xamarin.Forms list cell whose content InitializeComponent builds from the paired XAML.
 */
using Xamarin.Forms;

namespace ElnoRex.Views.OrderPanels
{
    public partial class CRNormalCell : ViewCell
    {
        public CRNormalCell()
        {
            InitializeComponent();
        }
    }
}
