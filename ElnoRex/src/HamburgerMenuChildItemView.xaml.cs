/*
 * Sizes a hamburger-menu child item's list to fit its rows: whenever the binding context becomes a
 * HamburgerItemVM, the inner items view drops its spacing and requests a height in proportion to
 * its row count.
 */
namespace ElnoRex.Views {
    using System.CodeDom.Compiler;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using AppCommon;
    using AppCommon.Controls;
    using AppCommon.Converters;
    using AppCommon.Views;
    using ElnoRex.Controls;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HamburgerMenuChildItemView : Xamarin.Forms.ContentView {

        public HamburgerMenuChildItemView() {
            // Builds the XAML-declared controls, including _itemsView, which
            // OnBindingContextChanged then resizes.
            this.InitializeComponent();
        }
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context leaves the view's sizing unchanged.
            if(this.BindingContext is HamburgerItemVM iVM) {
                _itemsView.Stack.Spacing = 0;
                // With spacing set to zero, rows stack at 47 each, so three items request 141.
                _itemsView.HeightRequest = 47 * iVM.RowVMs.Value.Items.Count();
            }
        }
    }
}
