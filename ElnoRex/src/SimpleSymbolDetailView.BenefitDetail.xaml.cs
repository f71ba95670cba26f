/*
 * A detail view whose constructor loads its XAML layout and then applies styles and colors from
 * the application's resources to the named cells and labels. UpdateResources copies those values
 * once, so later changes to the application resources reach these controls only if it is called
 * again. The benefit-detail grid is built in code instead: it alternates separator rows with
 * header/value label rows, binds each value to a key of KV, and tracks color resources
 * dynamically. FindResource checks the view's own resources first and then the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using FFImageLoading.Forms;

namespace ElnoRex.Views
{
	public partial class SimpleSymbolDetailView : ContentView
	{
		#region Bindable prop
		#endregion

		#region 発行event

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SimpleSymbolDetailView()
		{
			// InitializeComponent creates the named fields such as _contentView and _cell1, so it
			// must run before UpdateResources or those fields would still be null.
			this.InitializeComponent();
			this.UpdateResources();
		}

		/// <summary>
		/// Resources を更新する
		/// </summary>
		public void UpdateResources()
		{
			// The Resources indexer throws if the key is absent, and the cast throws if the stored
			// value has another type.
			_contentView.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SubTabBgColor"];

			var chCellSeparateStyle = (Style)Xamarin.Forms.Application.Current.Resources["CellSeparateLine"];
			_cell1.Style = chCellSeparateStyle;
			_cell1_1.Style = chCellSeparateStyle;
			_cell1_2.Style = chCellSeparateStyle;
			_cell1_3.Style = chCellSeparateStyle;
			_cell2.Style = chCellSeparateStyle;
			_cell3.Style = chCellSeparateStyle;

			var chHdrLblStyle = (Style)Xamarin.Forms.Application.Current.Resources["MLabel"];
			var chHdrClr = (Color)Xamarin.Forms.Application.Current.Resources["ContentMainColor"];

			_lblTag1.Style = chHdrLblStyle;
			_lblTag1.TextColor = chHdrClr;

			_lblTag2.Style = chHdrLblStyle;
			_lblTag2.TextColor = chHdrClr;

			_lblTag3.Style = chHdrLblStyle;
			_lblTag3.TextColor = chHdrClr;

			_lblTag4.Style = chHdrLblStyle;
			_lblTag4.TextColor = chHdrClr;

			_lblTag5.Style = chHdrLblStyle;
			_lblTag5.TextColor = chHdrClr;

			_lblTag6.Style = chHdrLblStyle;
			_lblTag6.TextColor = chHdrClr;

			_lblTag7.Style = chHdrLblStyle;
			_lblTag7.TextColor = chHdrClr;

			_lblTag8.Style = chHdrLblStyle;
			_lblTag8.TextColor = chHdrClr;

			// Uses the same key as the header style, so every direct Label child ends up with the
			// MLabel style.
			var chContentLblStyle = (Style)Xamarin.Forms.Application.Current.Resources["MLabel"];

			// Only direct children are visited, so labels nested inside child layouts are left
			// unchanged. A header label that is also a direct child keeps its explicit TextColor,
			// because a locally set value overrides a style setter.
			foreach (var ch in _contentView.Children)
			{
				if (ch as Label != null)
				{
					(ch as Label).Style = chContentLblStyle;
				}
			}
		}

		/// <summary>
		/// 優待詳細の表示内容を生成する
		/// </summary>
		private Grid CreateBenefitDetailContent()
		{
			var grid = new Grid
			{
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
			};

			// Star widths of 2 and 3 give the header column 40% and the value column 60% of the
			// width.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

			// Even rows 0 to 8 are 1-unit separator rows, odd rows 1 to 7 size to their content,
			// and row 9 is a 10-unit bottom spacer.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });

			// 背景
			var bg = new Grid();
			Grid.SetRow(bg, 1);
			// Rows 1 to 7 cover the four content rows and the inner separators, but not the outer
			// separators or the spacer.
			Grid.SetRowSpan(bg, 7);
			bg.SetDynamicResource(VisualElement.BackgroundColorProperty, "SubTabBgColor");
			// The background is added before the other children so that it is drawn beneath them.
			grid.Children.Add(bg);

			grid.Children.Add(this.CreateSeparator(0, true));

			// 権利確定月
			grid.Children.Add(this.CreateHeaderLabel(1, "権利確定月"));
			// The binding indexes KV by key, so it resolves only when the BindingContext exposes a
			// KV property.
			grid.Children.Add(this.CreateValueLabel(1, new Binding("KV.[Months]")));

			grid.Children.Add(this.CreateSeparator(2, false));

			// 権利付最終日
			grid.Children.Add(this.CreateHeaderLabel(3, "権利付最終日"));
			grid.Children.Add(this.CreateValueLabel(3, new Binding("KV.[AllotDays]")));

			grid.Children.Add(this.CreateSeparator(4, false));

			// 優待内容詳細
			grid.Children.Add(this.CreateHeaderLabel(5, "優待内容詳細"));
			var contentLbl = this.CreateValueLabel(5, new Binding("KV.[Content]"));
			contentLbl.HorizontalOptions = LayoutOptions.FillAndExpand;
			contentLbl.LineBreakMode = LineBreakMode.CharacterWrap;
			contentLbl.VerticalOptions = LayoutOptions.FillAndExpand;
			grid.Children.Add(contentLbl);

			grid.Children.Add(this.CreateSeparator(6, false));

			// 最低投資額
			grid.Children.Add(this.CreateHeaderLabel(7, "最低投資額"));
			// The converter is looked up through FindResource, and the format string is passed to
			// it as the converter parameter.
			var amountLbl = this.CreateValueLabel(7, new Binding(
				"KV.[NeededAmount]",
				converter: (IValueConverter)this.FindResource("Str2FmtDecConv"),
				converterParameter: "{0:N0}円"));
			amountLbl.HorizontalOptions = LayoutOptions.FillAndExpand;
			grid.Children.Add(amountLbl);

			grid.Children.Add(this.CreateSeparator(8, true));

			return grid;
		}

		/// <summary>
		/// 区切り線を生成する
		/// </summary>
		private Label CreateSeparator(int row, bool fixedHeight)
		{
			var lbl = new Label();
			Grid.SetRow(lbl, row);
			// Spanning both columns lets the line run across the full width of the grid.
			Grid.SetColumnSpan(lbl, 2);
			if (fixedHeight)
			{
				// Only the outer separators get a fixed height. The inner ones rely on their
				// 1-unit row heights, and this local HeightRequest overrides any height setter in
				// the style.
				lbl.HeightRequest = 1;
			}
			lbl.Style = (Style)this.FindResource("CellSeparateLine");
			return lbl;
		}

		/// <summary>
		/// 項目名ラベルを生成する
		/// </summary>
		private Label CreateHeaderLabel(int row, string text)
		{
			var lbl = new Label
			{
				Margin = new Thickness(4),
				Style = (Style)this.FindResource("MLabel"),
				Text = text,
			};
			Grid.SetRow(lbl, row);
			// A dynamic resource follows later changes to ContentMainColor, unlike the one-time
			// assignments in UpdateResources.
			lbl.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			return lbl;
		}

		/// <summary>
		/// 値ラベルを生成する
		/// </summary>
		private Label CreateValueLabel(int row, BindingBase binding)
		{
			var lbl = new Label
			{
				Margin = new Thickness(4),
				Style = (Style)this.FindResource("MLabel"),
			};
			Grid.SetRow(lbl, row);
			Grid.SetColumn(lbl, 1);
			lbl.SetBinding(Label.TextProperty, binding);
			lbl.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			return lbl;
		}

		/// <summary>
		/// リソースを検索する
		/// </summary>
		private object FindResource(string key)
		{
			// The Resources null check covers a view that defines no resources of its own; the
			// fallback indexer then throws if the key is also missing from the application.
			if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			return Xamarin.Forms.Application.Current.Resources[key];
		}

	}
}
