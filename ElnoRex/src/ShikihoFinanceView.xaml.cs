/*
 * A Xamarin.Forms view that compiles its XAML and, on each header tap, flips the visibility of two
 * XAML-declared elements.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShikihoFinanceView : ContentView
    {
        public ShikihoFinanceView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        private void HeaderTapped(object sender, EventArgs e)
        {
            // Each flag is inverted rather than set, so two elements starting with opposite
            // visibility swap on every tap.
            _br1.IsVisible = !_br1.IsVisible;
            _br2.IsVisible = !_br2.IsVisible;
        }
    }
}
