/*
 * Code-behind for another Xamarin.Forms order panel, a ContentView whose content is defined
 * entirely in its XAML markup.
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
    public partial class T0004View : global::Xamarin.Forms.ContentView {
        public T0004View() {
            // Loads the XAML layout; code that touches named elements must come after this line.
            InitializeComponent();
        }
    }
}
