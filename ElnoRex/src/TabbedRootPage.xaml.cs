/*
 * Builds a tabbed root page: both flags pass to the base constructor, then the page's XAML content
 * is loaded.
 */
using AppCommon.Views;
using Xamarin.Forms;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using MELSALIN.Model;
using MELSALIN.Common;
using Trading.Chart;

namespace ElnoRex.Views
{
    public partial class TabbedRootPage : TabbedRootPageBase
    {
        public TabbedRootPage(bool useMore, bool useHamburgerMenu) : base(useMore, useHamburgerMenu)
        {
            // Runs after the base constructor has received both flags.
            InitializeComponent();
        }
    }
}
