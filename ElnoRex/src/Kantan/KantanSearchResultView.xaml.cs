/*
 * Code-behind for a search result page that, once a search-result view model is bound, wires a
 * search command passing the input text to that view model and enables the condition and search
 * buttons only at two or more characters. Tapping a row posts a popup symbol-detail view model to
 * the parent view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model.Core;
using MELSALIN.Model;
using ElnoRex.FS;

namespace ElnoRex.Views.Kantan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class KantanSearchResultView : AppCommon.Views.PageViewBase, AppCommon.Views.ICompositeView
	{
		/// <summary>
		/// Built on each binding change so it captures the current view model; null until one is
		/// bound.
		/// </summary>
		private Command _SearchCmd;

		// Shown as a popup (a home theme card's list), the page receives what its host view model posts (ToDetail)
		System.Collections.Generic.IEnumerable<object> AppCommon.Views.ICompositeView.CandidateVMs => new object[] { ((KantanSearchResultVM)BindingContext).ParentVM };

		public KantanSearchResultView()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetListContextFromDataView();
		
            var vm = BindingContext as KantanSearchResultVM;
			// Any other binding context leaves the buttons and command unwired.
			if (null == vm) { return; }

            _SearchCmd = new Command(()=>
            {
                var param = new SearchCmdParam(_input.Text, true);
                vm.SearchCmd.Execute(param);
            });

			// Cond buttonのEnable制御
            _condBtn.IsEnabled = this.IsSearchEnable();
			this._input.TextChanged += (s, e) => 
			{
      			_condBtn.IsEnabled = this.IsSearchEnable();
    		};

			// Searchボタンのリンク
			search.IsEnabled = this.IsSearchEnable();
			this._input.TextChanged += (s, e) => 
			{
                search.IsEnabled = this.IsSearchEnable();
    		};
            search.Command = _SearchCmd;
        }

		/// <summary>
		/// A null text makes the lifted comparison false; "A" gives 1 &gt; 1, false, while "AB"
		/// enables.
		/// </summary>
		private Boolean IsSearchEnable(){
			// 2文字以上
			return (_input.Text?.Length > 1);
		}

		// Detailへ
		void ToDetail(object sender, EventArgs e)
		{
			var vm = this.BindingContext as KantanSearchResultVM;
			var cell = (sender as View).BindingContext as KantanSymbolSearchCellVM;
			// Taps whose view isn't bound to a result cell do nothing.
			if (vm == null || cell == null) return;

			var cmd = new Command(
				() => GlobalDef.postVMsg(
					vm.ParentVM,
					ViewMessage.NewVMShowAsPopup2(new SimpleSymbolDetailVM(cell.SecurityType, cell.Symbol, cell.SymbolCode, cell.Exchange, cell.SymbolName), false, true)
				)
			);
			cmd.Execute(null);

		}

		// Row height follows the page width
		protected override void OnSizeAllocated(double width, double height)
		{
        	base.OnSizeAllocated(width, height);

			// Integer division: width 375.6 truncates to 375, giving row height 187.
			_list.RowHeight = ((int)this.Width)/2;

		}
	}
}
