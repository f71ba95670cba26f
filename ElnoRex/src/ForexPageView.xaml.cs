/*
 * Code-behind for a XAML page: the constructor loads its markup, and the selection handler passes
 * each list selection to the base class.
 */
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class ForexPageView : ForexPageViewBase
    {
        public ForexPageView()
        {
            InitializeComponent();
        }
      
        /// <summary>
        /// Declared with new, so this hides the base handler rather than overriding it; code
        /// holding a ForexPageViewBase reference calls the base version directly.
        /// </summary>
        protected new void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }
    }
}
