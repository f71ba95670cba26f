/*
 * Renders the view model's month, sub-category and amount options as grids of check buttons made
 * by _btnFactory, and lets each header tap show or hide its grid. Once the binding context is the
 * view model, all three grids are filled, and the category grid refills whenever its list raises
 * ItemsChanged. Each tap handler flips its own flag, applies it to the grid and swaps the header
 * image.
 */
namespace ElnoRex.Views
{
    using AppCommon;
    using AppCommon.Utils;
    using System;
    using System.Reactive.Linq;
    using Xamarin.Forms;
    using FFImageLoading.Forms;

    using MELSALIN.Model;
    using static MELSALIN.Model.ModelCommonUtil;

    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SpecialBenefitConditionPageView : AppCommon.Views.SpecialBenefitConditionPageViewBase
    {
        /// <summary>
        /// All three grids start shown, so the first tap hides them.
        /// </summary>
        bool monthListVisible = true;
        bool categoryListVisible = true;
        bool amountListVisible = true;

        public SpecialBenefitConditionPageView()
        {
            this._btnFactory = (item) => new ElnoRex.Views.CheckBtnView() { BindingContext = item };
            this.InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = BindingContext as SpecialBenefitConditionViewModel;
            // With any other binding context the grids are left as they are.
            if (vm == null) return;
            vm.SubCategoryList.ItemsChanged += (o, e) =>
            {
                GridUtil.ItemsToGrid(_categoryGrid, 4, vm.SubCategoryList.Items, this._btnFactory);
                // Forces a new layout pass so the rebuilt buttons get placed.
                _categoryGrid.ForceLayout();
            };
            GridUtil.ItemsToGrid(_monthGrid, 4, vm.MonthList.Items, this._btnFactory);
            GridUtil.ItemsToGrid(_categoryGrid, 4, vm.SubCategoryList.Items, this._btnFactory);
            // Amounts use two columns, while months and categories use four.
            GridUtil.ItemsToGrid(_amountGrid, 2, vm.AmountList.Items, this._btnFactory);
        }

        void OnMonthTapped(object sender, EventArgs e)
        {
            monthListVisible = !monthListVisible;
            _monthGrid.IsVisible = monthListVisible;
            _monthSelect.Source = GetImagePath(monthListVisible);
        }

        void OnCategoryTapped(object sender, EventArgs e)
        {
            categoryListVisible = !categoryListVisible;
            _categoryGrid.IsVisible = categoryListVisible;
            _categorySelect.Source = GetImagePath(categoryListVisible);
        }

        void OnAmountTapped(object sender, EventArgs e)
        {
            amountListVisible = !amountListVisible;
            _amountGrid.IsVisible = amountListVisible;
            _amountSelect.Source = GetImagePath(amountListVisible);
        }
    }
}
