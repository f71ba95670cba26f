/*
 * Builds, in code, a summary card for the page: an outer grid whose even rows each hold one item
 * and whose odd rows each hold a thin separator. Each item is a small grid with a title label, a
 * value label and, for amounts, a yen unit label. The value labels bind to keyed entries under KV
 * in the binding context and format them through converters looked up as static resources. Styles,
 * colors and converters are all fetched by resource key, so those resources must be resolvable
 * when the template is built.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;
using AppCommon.Controls;

namespace ElnoRex.Views
{
	public partial class AccountAssetSummaryPageView : PageViewBase
	{
		private enum AASTParam
        {
        	AnchorDepositDate,			//入金期限
			BillingAmount,				//請求額
        	AnchorMoneyShortage,		//不足資金
			AdditionalCash,				//立替金
        	AnchorBillingDifference,	//追証
			AdditionalMargin,			//追加証拠金
		};

		private View CreateAssetSummaryTemplate()
		{
			var grid = new Grid();
			// Each pass adds an auto-height content row and then a 1-unit separator row, giving
			// rows 0 to 7. Items go in rows 0, 2, 4 and 6 and separators in rows 1, 3, 5 and 7.
			for (int i = 0; i < 4; i++)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			}

			//入金期限
			var depositDateGrid = CreateItemGrid(0, false);
			depositDateGrid.Children.Add(CreateTitleLabel("入金期限"));
			var depositDateValue = CreateValueLabel();
			// The converter parameter holds two date patterns separated by '@'.
			depositDateValue.SetBinding(Label.TextProperty, new Binding("KV.[SystemDate]",
				converter: (IValueConverter)FindStaticResource("Str2FmtDtConv"),
				converterParameter: "yyyyMMddHHmmss@yyyy/MM/dd"));
			// Set as a dynamic resource, the color follows later changes to the TextColor2
			// resource.
			depositDateValue.SetDynamicResource(Label.TextColorProperty, "TextColor2");
			depositDateGrid.Children.Add(depositDateValue);
			grid.Children.Add(depositDateGrid);
			grid.Children.Add(CreateSeparator(1));

			//不足金
			var shortageGrid = CreateItemGrid(2, true);
			shortageGrid.Children.Add(CreateTitleLabel("不足金"));
			var shortageValue = CreateValueLabel();
			// As a three-section .NET format, positives and negatives get thousands separators and
			// zero shows as "0". For example, 1234567 gives "1,234,567" and -5000 gives "-5,000".
			shortageValue.SetBinding(Label.TextProperty, new Binding("KV.[BillingAmount]",
				converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
				converterParameter: "{0:#,0;-#,0;0}"));
			// Only this row binds its text color to the value itself through a converter rather
			// than using the fixed TextColor2 resource.
			shortageValue.SetBinding(Label.TextColorProperty, new Binding("KV.[BillingAmount]",
				converter: (IValueConverter)FindStaticResource("pMColorConv")));
			shortageGrid.Children.Add(shortageValue);
			shortageGrid.Children.Add(CreateUnitLabel());
			grid.Children.Add(shortageGrid);
			grid.Children.Add(CreateSeparator(3));

			//立替
			var additionalCashGrid = CreateItemGrid(4, true);
			additionalCashGrid.Children.Add(CreateTitleLabel("立替"));
			var additionalCashValue = CreateValueLabel();
			additionalCashValue.SetBinding(Label.TextProperty, new Binding("KV.[AdditionalCash]",
				converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
				converterParameter: "{0:N0}"));
			additionalCashValue.SetDynamicResource(Label.TextColorProperty, "TextColor2");
			additionalCashGrid.Children.Add(additionalCashValue);
			additionalCashGrid.Children.Add(CreateUnitLabel());
			grid.Children.Add(additionalCashGrid);
			grid.Children.Add(CreateSeparator(5));

			//追証
			var additionalMarginGrid = CreateItemGrid(6, true);
			additionalMarginGrid.Children.Add(CreateTitleLabel("追証"));
			var additionalMarginValue = CreateValueLabel();
			additionalMarginValue.SetBinding(Label.TextProperty, new Binding("KV.[AdditionalMargin]",
				converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
				converterParameter: "{0:N0}"));
			additionalMarginValue.SetDynamicResource(Label.TextColorProperty, "TextColor2");
			additionalMarginGrid.Children.Add(additionalMarginValue);
			additionalMarginGrid.Children.Add(CreateUnitLabel());
			grid.Children.Add(additionalMarginGrid);
			grid.Children.Add(CreateSeparator(7));

			return grid;
		}

		/// <summary>
		/// Column 0 is star-sized, so the title takes the leftover width while the value stays at
		/// its natural width. A third auto column for the unit is added only when hasUnit is true,
		/// and the date row passes false because it has no unit.
		/// </summary>
		private Grid CreateItemGrid(int row, bool hasUnit)
		{
			var itemGrid = new Grid
			{
				Margin = new Thickness(0, 0, 0, 0),
				ColumnSpacing = 0,
			};
			Grid.SetRow(itemGrid, row);
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			if (hasUnit)
			{
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			}
			return itemGrid;
		}

		private Label CreateTitleLabel(string text)
		{
			var label = new Label
			{
				Style = (Style)FindStaticResource("AAS_Title"),
				Text = text,
			};
			Grid.SetColumn(label, 0);
			return label;
		}

		private Label CreateValueLabel()
		{
			// End alignment keeps the value right-aligned in its auto column, next to the unit.
			var label = new Label
			{
				HorizontalOptions = LayoutOptions.End,
				Style = (Style)FindStaticResource("AAS_Value"),
			};
			Grid.SetColumn(label, 1);
			return label;
		}

		private Label CreateUnitLabel()
		{
			var label = new Label
			{
				HorizontalOptions = LayoutOptions.End,
				Style = (Style)FindStaticResource("PriceInfoStyle_Unit"),
				Text = "円",
			};
			// Column 2 exists only in item grids created with hasUnit set to true.
			Grid.SetColumn(label, 2);
			return label;
		}

		private SeparaterView CreateSeparator(int row)
		{
			var separator = new SeparaterView
			{
				BorderColor = (Color)FindStaticResource("SeparateLineColor"),
			};
			// Callers pass one of the odd 1-unit rows, so the separator draws as a thin line
			// between items.
			Grid.SetRow(separator, row);
			return separator;
		}

	}
}
