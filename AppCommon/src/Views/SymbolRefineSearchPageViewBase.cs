/*
 * Base page for the refine-search options, with three collapsible sections: display order, amount
 * and special benefit. On binding to SymbolRefineSearchVM, each section's option items are laid
 * out in its grid through ItemsToGrid, using _btnFactory to build each item's view. The amount
 * grid is also rebuilt whenever its item list changes. Tapping a section header toggles that
 * section's visibility and swaps its arrow image.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Controls;
using AppCommon.Utils;

namespace AppCommon.Views
{
	public abstract class SymbolRefineSearchPageViewBase : PageViewBase
	{
		TintedImage _dispOrderSelect => this.FindByName<TintedImage>("_dispOrderSelect");
		Grid dispOrder => this.FindByName<Grid>("_dispOrder");
		Grid dispOrderGrid => this.FindByName<Grid>("_dispOrderGrid");

		TintedImage _amountSelect => this.FindByName<TintedImage>("_amountSelect");
		Grid amount => this.FindByName<Grid>("_amount");
		Grid amountGrid => this.FindByName<Grid>("_amountGrid");

		TintedImage _specialBeneSelect => this.FindByName<TintedImage>("_specialBeneSelect");
		Grid specialBene => this.FindByName<Grid>("_specialBene");
		Grid specialBeneGrid => this.FindByName<Grid>("_specialBeneGrid");

		/// <summary>
		/// Turns one option item into its view; by default it is an OPTBtnView bound to the item,
		/// and subclasses may assign another factory.
		/// </summary>
		protected Func<Object, View> _btnFactory;
		/// <summary>
		/// All three sections start expanded, which matches the arrow GetImagePath gives for true.
		/// </summary>
		private Boolean dispOrderVisible = true;
		private Boolean amountVisible = true;
		private Boolean specialBeneVisible = true;

		public SymbolRefineSearchPageViewBase()
		{
			this._btnFactory = item => new OPTBtnView() {BindingContext = item};
		}

		public SymbolRefineSearchPageViewBase(String title) : this()
		{
			this._titleSub.Value = title;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if(this.BindingContext is SymbolRefineSearchVM vm)
			{
				// Only the amount items are watched for changes; the display-order and
				// special-benefit grids are filled once per binding.
				vm.Amount.ItemsChanged += (o, e) =>
				{
					this.amountGrid.ItemsToGrid(2, vm.Amount.Items, this._btnFactory);
				};


				// Each grid is filled from the items the view model holds at binding time.
				this.dispOrderGrid.ItemsToGrid(2, vm.DispOrder.Items, this._btnFactory);
				this.amountGrid.ItemsToGrid(2, vm.Amount.Items, this._btnFactory);
				this.specialBeneGrid.ItemsToGrid(2, vm.SpecialBene.Items, this._btnFactory);

			}
		}

		/// <summary>
		/// Flips the display-order section; its header grid is optional and null-checked, but the
		/// item grid and the arrow image are used without a check.
		/// </summary>
		protected void OnDispOrderTapped(object sender, EventArgs e)
		{
			this.dispOrderVisible = !this.dispOrderVisible;
			if (this.dispOrder != null) this.dispOrder.IsVisible = dispOrderVisible;
			this.dispOrderGrid.IsVisible = dispOrderVisible;
			this._dispOrderSelect.Source = this.GetImagePath(this.dispOrderVisible);
		}
		
		protected void OnAmountTapped(object sender, EventArgs e)
		{
			this.amountVisible = !this.amountVisible;
			if (this.amount != null) this.amount.IsVisible = amountVisible;
			this.amountGrid.IsVisible = amountVisible;
			this._amountSelect.Source = this.GetImagePath(this.amountVisible);
		}
		protected void OnSpecialBeneTapped(object sender, EventArgs e)
		{
			this.specialBeneVisible = !this.specialBeneVisible;
			if (this.specialBene != null) this.specialBene.IsVisible = specialBeneVisible;
			this.specialBeneGrid.IsVisible = specialBeneVisible;
			this._specialBeneSelect.Source = this.GetImagePath(this.specialBeneVisible);
		}

		/// <summary>
		/// An expanded section (true) shows arrow_up.png, and a collapsed one shows arrow_down.png.
		/// </summary>
		String GetImagePath(Boolean val) => val ? "arrow_up.png" : "arrow_down.png";
	}
}
