/*
 * Builds a Xamarin.Forms view from its XAML markup when constructed and forwards list item
 * selection unchanged to the base view's handling.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Diagnostics;
using System.Reactive.Linq;

namespace ElnoRex.Views
{
    public partial class SymbolListRegisterView : AppCommon.Views.SymbolListRegisterViewBase
    {
        public SymbolListRegisterView()
        {
                InitializeComponent ();
        }
        protected override void  ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Adds no behavior of its own before or after.
            base.ItemSelected(sender, e);
        }
    }
}
