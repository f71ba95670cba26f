/*
 * Defines a compiled XAML content view with a handler that clears a ListView's selection whenever
 * it changes, leaving no row highlighted.
 */
namespace ElnoRex.Views.ChangedSymbol {
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangedFinanceSymbolView : ContentView {
        
        public ChangedFinanceSymbolView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Setting SelectedItem to null fires this handler again with a null item, which simply
        /// clears it once more.
        /// </summary>
        private void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            ((ListView)(sender)).SelectedItem = null;
        }
    }
}
