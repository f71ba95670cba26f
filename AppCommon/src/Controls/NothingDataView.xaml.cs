/*
 * Content view whose whole layout comes from its compiled XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NothingDataView :ContentView {
        public NothingDataView() {
            InitializeComponent();
        }
    }
}
