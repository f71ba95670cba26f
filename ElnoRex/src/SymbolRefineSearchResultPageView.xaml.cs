/*
 * Code-behind for a refine-search result page: when a SymbolRefineSearchResultVM becomes the
 * binding context, it publishes one navigation-bar button bound to the view model's RegistCmd. A
 * header tap swaps the shown header and toggles the list's cell index along with it.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using MELSALIN.Model;
using MELSALIN.Common;
using AppCommon.Views;
using AppCommon.Controls;

namespace ElnoRex.Views
{
	public partial class SymbolRefineSearchResultPageView : SymbolRefineSearchResultPageViewBase
    {
        /// <summary>
        /// Tracks which header is shown; starting true means _header1 is the first shown on a tap
        /// cycle.
        /// </summary>
        private bool isView1 = true;
        
		public SymbolRefineSearchResultPageView()
		{
			InitializeComponent();
		}

        public SymbolRefineSearchResultPageView(string title) : base(title)
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context, including null, leaves the navigation buttons as they
            // were.
            if(!(BindingContext is SymbolRefineSearchResultVM vm))
                return;

            // A fresh single-button array is assigned on each qualifying binding-context change.
            this._navBtnSub.Value = new TORVATRANavigateBarImageButton[]
            {
                new TORVATRANavigateBarImageButton
                {
                    Text = "登録",
                    Command = vm.RegistCmd,
                    TitleColor = () => UIUtil.ToColor("OrdRegBtnColor"),
                    BackColor = () => UIUtil.ToColor("OrdRegBtnBgColor"),
                    BorderColor = () => UIUtil.ToColor("OrdRegBtnBdColor"),
                    Template = Application.Current.Resources["orderedWrapTempl"] as ControlTemplate
                }
            };
        }

        protected void HeaderTapped(object sender, EventArgs e)
        {
            isView1 = !isView1;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
            // Toggles independently of isView1, so any value other than "0" becomes "0".
            _list.CurrentCellIndex = _list.CurrentCellIndex == "0" ? "1" : "0";
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }
    }
}
