/*
 * A PanLayout subclass that loads its XAML markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Utils;

namespace ElnoRex.Controls
{
    public partial class ShowcaseLayout : PanLayout
    {
        public ShowcaseLayout()
        {
            InitializeComponent();
        }
    }
}
