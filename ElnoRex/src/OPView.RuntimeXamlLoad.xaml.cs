/*
 * Builds this view from its XAML at runtime, then stores the element named "list" in a field for
 * the code-behind.
 */
using AppCommon;
using AppCommon.Views;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class OPView : AppCommon.Views.OPViewBase
    {
        private Xamarin.Forms.ListView list;

        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(OPView));
            // This lookup must come after LoadFromXaml, because the named elements exist only once
            // the XAML has been loaded.
            list = this.FindByName<Xamarin.Forms.ListView>("list");
        }
    }
}
