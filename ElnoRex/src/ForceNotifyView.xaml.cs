using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    /// <summary>
    /// The important-notices popup (App.SetVMToView: ForceNotifyVM).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForceNotifyView : ContentView {
        public ForceNotifyView() {
            InitializeComponent();
        }

        /// <summary>Opens the tapped notice, then clears the selection so it can be tapped again.</summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            if (e.SelectedItem is KVOwner row && BindingContext is ForceNotifyVM vm)
                vm.ToDetail(row);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
