/*
 * Code-behind for a Xamarin.Forms order panel view; all its content and layout come from its
 * paired XAML markup.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ElnoRex.Views.OrderPanels {
    public partial class T0001View : global::Xamarin.Forms.ContentView {
        public T0001View() {
            // Builds the child elements from the XAML, so none exist before this call.
            InitializeComponent();
        }
    }
}
