/*
 * Builds a single-view root page by handing the view and both flags to the base page before
 * loading its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSingleRootPage : CustomSingleRootPageBase
    {
        public CustomSingleRootPage(View view, bool useHamburgerMenu, bool showNavBar=true)
            :base(view, useHamburgerMenu, showNavBar) {
            InitializeComponent();
            // Runs after InitializeComponent, so the elements declared in XAML already exist.
            Initialize();
        }
    }
}
