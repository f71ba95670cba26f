using System;
using System.Linq;
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive.Disposables;

using AppCommon.Views;
using AppCommon.Controls;

using MisaNo.UI.Primitive;
using Trading.Chart;

namespace ElnoRex.Views
{
	public partial class HomeKantanView : AppCommon.Views.PageViewBase, AppCommon.Views.ICompositeView
	{

		// Another program's home screen (FX market tables over HomeKantanViewModel, TORVATRAViewModel,
		// FXTradeModel, the EX_lst* lists and PageViewBase overrides this PageViewBase lacks): none of it
		// exists in this program, so it stays out of the build; the total row below is this view's.
#if ACTION_SYSTEM_MARKET_TABLE
		#region Action System Market Table

		CompositeDisposable mea_ProductDisposer = null;
		IDisposable mea_ProductCut;

		/// <summary>
		/// !!!IMPORTANT!!! "Don't set created fields before this line" (NG e.g. CompositeDisposable, Cross Refarences. but you can set the field that type is primitive.)
		/// </summary>
		public override void InitializeDisposers()
		{
			// This must be created here and not in a field initializer, because ConnectViewModel
			// adds every subscription to it and the base CompositeDisposer disposes it with the
			// page.
			this.mea_ProductDisposer = new CompositeDisposable();
			base.CompositeDisposer.Add(this.mea_ProductDisposer);
        }

        /// <summary>
        /// Initialize UI Data from extended controls in XAML
        /// </summary>
        public override void InitializeUIData()
        {
            var vm = this.SelectPageProperty<HomeKantanViewModel>();

            #region ListView-Markets
            // Falls back to the empty item set when VM_UnisonItemEntries has no value, so the list
            // is always given a source.
            this.EX_lstUnisonData.ItemSource =
                vm
                    .VM_UnisonItemEntries
                        .Or(TORVATRAViewModel.GetEmptyUnisonItems());
            #endregion

        }

        /// <summary>
		/// Connect to the data source defined as static resources of XAML 
		/// </summary>
		public override void ConnectViewModel()
		{
            var vm = SelectPageProperty<HomeKantanViewModel>();

            #region Binding:Event-Trigger Left-Clicked-Command
            EX_lstMarket.LeftClicked += (sender, e) => vm.LeftClickedCommand.Execute(e);
            #endregion

            #region Binding:Event-Trigger Right-Clicked-Command
            EX_lstMarket.RightClicked += (sender, e) => vm.RightClickedCommand.Execute(e);
            #endregion

            #region Binding:Event-Trigger Left-Price-Clicked-Command
            EX_lstMarket.LeftPriceClicked += (sender, e) => vm.LeftPriceClickedCommand.Execute(e);
            #endregion

            #region Binding:Event-Trigger Right-Price-Clicked-Command
            EX_lstMarket.RightPriceClicked += (sender, e) => vm.RightPriceClickedCommand.Execute(e);
            #endregion

            #region Binding:Event-Trigger LoadNext-Command
            EX_lstMarket.LoadNext += (sender, e) => vm.LoadNextCommand.Execute(e);
            #endregion

            #region Binding:Event-Trigger Left-Clicked-Command
            EX_lstRecentMarket.LeftClicked += (sender, e) => vm.RecentMarketLeftClickedCommand.Execute(e);
            #endregion



            #region Total_PL 関連
            {
                // Null totals are filtered out, so the label keeps its last binding context when
                // VM_TotalPL becomes null.
                this.mea_ProductDisposer.Add(
                    vm.ObserveProperty(p => p.VM_TotalPL)
                    .Where(pl => pl.IsNotNull())
                    .Subscribe(pl =>
                    {
                        this.Lb_PL.BindingContext = pl;
                    }));

                // Switch drops the subscription to each earlier total's Value when VM_TotalPL
                // is replaced, so only the current object can update the label.
                this.mea_ProductDisposer.Add(
                    vm.ObserveProperty(p => p.VM_TotalPL)
                    .Where(pl => pl.IsNotNull())
                    .Select(pl =>
                        pl.ObserveProperty(p => p.Value))
                    .Switch()
                    .Subscribe(p =>
                    {
                        // Zero gets a plus sign because the sign prefix is added only for values
                        // that are not negative; a negative value already carries its own minus
                        // from ToString. For example, 0 shows as "+0" and -1234.5 shows as
                        // "-1,234.5".
                        var pm = p < 0m ? "" : "+";
                        // "#,0.##" groups thousands and keeps at most two decimals, with no
                        // trailing zeros, so 1234.5 becomes "1,234.5" and 3 becomes "3".
                        this.Lb_PL.Text = pm + p.ToString("#,0.##");
                        // Use the same test as the sign prefix, so a value shown with "+" is
                        // always drawn in the non-negative colour.
                        if (p >= 0)
                        {
                            this.Lb_PL.TextColor = Color.FromHex("ff1a73c7");
                        }
                        else
                        {
                            this.Lb_PL.TextColor = Color.FromHex("ffce181e");
                        }
                    }));
            }
            #endregion

            #region Page Lifecycle
            this.mea_ProductDisposer.Add(
            this.WhenContentPageAppearing()
            .Subscribe(async _ =>
            {
                #region 数量フォーカス戻し
                // Restores the focused model from the current product's key when the page
                // reappears. If there is no current product, the focus is set from IfNotNull's
                // result instead.
                vm.FocusedDDModel.Value =
                    FXTradeModel.Instance.CurrentFXProduct.Value.IfNotNull(p => p.PDKey);
                #endregion

                #region モニターシストマーケットとヘッドラインニュースの復帰
                {
                    // Headlines are released before the selected items are updated, matching the
                    // order needed when monitoring resumes.
                    vm.ReleaseHeadlines();
                    vm.UpdateSelectedItems();
                }
                #endregion

                #region Market監視有効化
                // Monitoring is turned on each time the page appears and off in the disappearing
                // handler below, so it runs only while the page is visible.
                vm.CI_TORVATRA.ActiveItem(true);
                #endregion

                // Streaming is turned on each time the page appears but is not turned off when the
                // page hides.
                FXTradeModel.Instance.IsStreamingDataEnabled.Value = true;
            }));

            this.mea_ProductDisposer.Add(
            this.WhenContentPageDisappearing()
            .Subscribe(_ =>
            {
                vm.CI_TORVATRA.ActiveItem(false);
            }));
            #endregion
        }
        #endregion
#endif

        #region Total Item Template

        /// <summary>
        /// Item layout for a total: name, signed value and unit, followed by a separator line.
        /// </summary>
        DataTemplate CreateUpDownItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0d, 2d, 0d, 0d),
                    ColumnSpacing = 0d,
                    RowSpacing = 2d,
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50d) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20d) });
                // The second row is 1 unit high and holds only the separator, which spans all
                // three columns.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });

                var title = new Label
                {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    Style = (Style)FindTemplateResource("Total_Title"),
                };
                Grid.SetColumn(title, 0);
                title.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(title);

                // AdjustLabel is used for the value because its column takes the remaining width
                // between the fixed 50-unit title and the auto-sized unit.
                var value = new AdjustLabel
                {
                    Style = (Style)FindTemplateResource("Total_Value"),
                };
                Grid.SetColumn(value, 1);
                value.SetBinding(Label.TextProperty,
                    new Binding("Value",
                        converter: (IValueConverter)FindTemplateResource("Str2FmtDecConv"),
                        converterParameter: "{0:+#,0.##;-#,0.##;0.##}"));
                value.SetBinding(Label.TextColorProperty,
                    new Binding("Value",
                        converter: (IValueConverter)FindTemplateResource("PMColorConv")));
                grid.Children.Add(value);

                var unit = new Label
                {
                    Style = (Style)FindTemplateResource("PriceInfoStyle_Unit"),
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetColumn(unit, 2);
                unit.SetBinding(Label.TextProperty, new Binding("Unit"));
                grid.Children.Add(unit);

                var separator = new SeparaterView
                {
                    Margin = new Thickness(0d, 0d),
                    Style = (Style)FindTemplateResource("HESep"),
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            });
        }


        #endregion
    }
}
