/*
 * Code-behind for a Xamarin.Forms XAML page: both constructors build the markup-defined controls,
 * and list item selections are forwarded unchanged to the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class AccountPLDetailPageView : AccountPLDetailPageViewBase
    {
        public AccountPLDetailPageView()
        {
            InitializeComponent();
        }

        public AccountPLDetailPageView(string title)
            : base(title)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base method; calls made through
        /// a base-typed reference skip this version.
        /// </summary>
        new protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }

    }

}
