/*
 * Sets the page subtitle on construction and passes each tapped row's item to the page's view
 * model.
 */
using AppCommon;
using AppCommon.Views;
using System;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolHistoryPageView : PageViewBase
    {
        public SymbolHistoryPageView()
        {
            this.InitializeComponent();

            _titleSub.Value = "検索履歴";
        }

        void OnTapped(object sender, EventArgs e)
        {
            // Does nothing unless the page is bound to a SymbolHistoryVM and the tapped Grid is
            // bound to a KVOwner.
            if (this.BindingContext is SymbolHistoryVM vm &&
                ((Grid)sender).BindingContext is KVOwner item)
                vm.OnTapF(item);
        }
    }
}
