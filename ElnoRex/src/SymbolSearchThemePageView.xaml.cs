/*
 * Switches a symbol search theme page between a keyword panel and a ranking panel according to the
 * category its view model publishes. When a SymbolSearchThemeVM becomes the binding context, the
 * page subscribes to ThemeCategorySub and holds that subscription until the context changes again
 * or OnClose runs. Taps on theme items are passed to the view model's ToDetail.
 */
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using MELSALIN.Common;

using AppCommon;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolSearchThemePageView : SymbolSearchThemePageViewBase, IOnClose
    {
        /// <summary>
        /// Current category subscription; null when none is active.
        /// </summary>
        IDisposable _viewDisp;

        public SymbolSearchThemePageView()
        {
            InitializeComponent();
        }

        public SymbolSearchThemePageView(string title) : base(title)
        {
            InitializeComponent();
        }

        void ToDetail(object sender, EventArgs e)
        {
            // If the tapped view is not bound to a ThemeObj, or the page has no
            // SymbolSearchThemeVM, the tap is ignored.
            var v = (((Xamarin.Forms.View)sender).BindingContext as ThemeObj);
            var vm = (this.BindingContext as SymbolSearchThemeVM);
            if (vm != null && v != null)
                vm.ToDetail(v);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as SymbolSearchThemeVM;

            if (vm == null) return;

            // The old subscription is dropped first, so a previous view model can no longer switch
            // the panels.
            DisposeIfNeedBe();

            // The page starts on the keyword panel, and the category subscription may then switch
            // it.
            _switchView.CurrentView = _panel;

            _viewDisp = vm.ThemeCategorySub.AsObservable()
                .WeakSubscribe(c => //カテゴリ検索
                {
                    // ThemeCategory.All shows the keyword panel and search area. Any other
                    // category shows the ranking panel and hides the search area.
                    switch (c)
                    {
                        case ThemeCategory.All: //キーワード検索
                            _switchView.CurrentView = _panel;
                            _keywdArea.IsVisible = true;
                            break;
                        default:    //ランキング
                            _switchView.CurrentView = _panelRanking;
                            _keywdArea.IsVisible = false;
                            break;
                    }
                });
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
        }

        void DisposeIfNeedBe()
        {
            _viewDisp?.Dispose();
            _viewDisp = null;
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }

        /// <summary>
        /// The selection is cleared so that tapping the same row again raises a new selection.
        /// </summary>
        void ItemSelected_Panel(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
