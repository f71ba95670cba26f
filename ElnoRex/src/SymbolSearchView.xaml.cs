/*
 * Code-behind for a symbol search page bound to SymbolKeywordSearchVM. Typing runs the view
 * model's search once the text is longer than one character, and the button or a tap runs it
 * explicitly. A search hides the default label. A single register button goes on the nav bar and
 * is rebuilt on each color pattern change. OnClose must be called to drop the static event
 * subscription taken in the constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;
using MELSALIN.Common;
using AppCommon;
using AppCommon.Views;
using AppCommon.Utils;

namespace ElnoRex.Views
{
	public partial class SymbolSearchView : PageViewBase
	{
		public SymbolSearchView()
		{
			InitializeComponent();
			_titleSub.Value = "銘柄検索";

			ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
		}

		public SymbolSearchView(string title) : this()
		{
			_titleSub.Value = title;
		}


		private SymbolKeywordSearchVM vm;
		private Command _SearchCmd;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			vm = this.BindingContext as SymbolKeywordSearchVM;

			if (vm == null) return;

			// Length > 1 means at least two characters, so "A" disables the button and "AB"
			// enables it.
			search.IsEnabled = _input.Text.Length > 1;
			///////////////////////////////
			_input.TextChanged += (s, e) => {
				search.IsEnabled = e.NewTextValue.Length > 1;
				if (e.NewTextValue.Length > 1)
				{
					// Typing passes false as the second argument, while the button and tap paths
					// pass true.
					var arg = new SearchCmdParam(_input.Text, false);
					vm.SearchCmd.Execute(arg);
					_defaultLabel.IsVisible = false;
				}
			};
			///////////////////////////////
			_SearchCmd = new Command(() => {
				var arg = new SearchCmdParam(_input.Text, true);
				vm.SearchCmd.Execute(arg);
				_defaultLabel.IsVisible = false;
			});
			search.Command = _SearchCmd;

			///////////////////////////////
			selectableList.ItemAppearing += SelectableList_ItemAppearing;
			///////////////////////////////
			// 登録ビューに遷移ボタン
			_defaultLabel.IsVisible = true;
			SetNavBarBtn(this.BindingContext as SymbolKeywordSearchVM);

		}

		private void SetNavBarBtn(SymbolKeywordSearchVM vm)
		{
			if (vm == null) return;

			this._navBtnSub.Value = new[] {
				new TORVATRANavigateBarImageButton {
					Text = "登録",
					Command = vm.ToRegisterViewCmd,
					TitleColor = ()=>UIUtil.ToColor("OrdRegBtnColor"),
					BackColor = () =>UIUtil.ToColor("OrdRegBtnBgColor"),
					BorderColor = ()=>UIUtil.ToColor("OrdRegBtnBdColor"),
					Template = Application.Current.Resources["orderedWrapTempl"] as ControlTemplate,
				},
			};
			// NavigateBarButton 単品だとBkColorが付かないので空押し
			var v = this._navLBtnSub.Value;
			this._navLBtnSub.Value = v;
		}
		private void SelectableList_ItemAppearing(object sender , ItemVisibilityEventArgs e)
		{
			// The list is stretched to the page height only when the view model is selectable.
			if ((vm != null) && vm.Selectable)
			{
				// 検索リストの高さを設定
				selectableList.HeightRequest = this.Height;
			}
		}

		private void ItemSelected(object sender , SelectedItemChangedEventArgs e)
		{
			// Clearing the selection afterwards lets the same item be picked again. The null it
			// raises is skipped here.
			if (e.SelectedItem != null) {
				// An item that is not a SymbolSearchCellVM reaches TransitionPage as null.
				vm.TransitionPage(e.SelectedItem as SymbolSearchCellVM);
			}
			((ListView)sender).SelectedItem = null;
		}

		private void OnTapped(object sender, SelectedItemChangedEventArgs e)
		{
			var arg = new SearchCmdParam(_input.Text, true);
			vm.SearchCmd.Execute(arg);
		}

		public void OnClose()
		{
			// The static event would otherwise keep this page referenced.
			ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
		}

		private void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
		{
			// Does nothing when the binding context is not a SymbolKeywordSearchVM.
			SetNavBarBtn(this.BindingContext as SymbolKeywordSearchVM);
		}
	}
}
