/*
 * Xamarin.Forms detail view whose constructor only builds its components.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class OPViewDetailView : OPViewDetailViewBase
    {
        public OPViewDetailView()
        {
            // Must run before any of the view's elements are used.
            InitializeComponent();
        }
    }
}
