/*
 * Code-behind for a Xamarin.Forms page; each constructor builds the XAML-declared layout, one also
 * handing a title to the base class.
 */
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class AccountPLPageView : AppCommon.Views.AccountPLPageViewBase
    {
        public AccountPLPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor receives the title and runs before InitializeComponent builds the
        /// layout.
        /// </summary>
        public AccountPLPageView(string title) : base(title)
        {
            InitializeComponent();
        }
    }
}
