/*
 * Builds the account profit-and-loss detail page in code. It registers converters and label
 * styles, then lays out three rows: a subtotal block with four totals split by thin separators, a
 * period picker bound to SpanPickBtn, and a results list whose cells come from DetailCellTemplate.
 * A no-data view overlays the list, and the whole grid sits inside a NeedLoginContView whose cover
 * is a NeedLoginView. AddTotalRow and AddSeparator fill the totals grid on alternating rows.
 */
using FSharp.Control.Reactive;
using AppCommon.Utils;
using AppCommon.Views;
using AppCommon.Converters;
using MELSALIN.Model;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using System.Runtime.CompilerServices;
using ElnoRex.Converters;using AppCommon.Controls;using ElnoRex.Controls;

namespace ElnoRex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountPLDetailPageView : AccountPLDetailPageViewBase
	{

		/// <summary>
		/// The totals grid has nine rows. Rows 0, 2, 4, 6 and 8 are 1 unit high and the odd rows
		/// size to their content, so the four totals go on rows 1, 3, 5 and 7 and separators on
		/// rows 2 to 8; row 0 stays empty. The no-data view is added after the list in the same
		/// grid row, so it draws on top whenever NothingVisibleSub.Value is true.
		/// </summary>
		private void InitializeComponent()
		{
			var plusMinusColorConv = new ElnoRex.Converters.PlusMinusColorConverter();
			var str2FmtDecConv = new StringToFormattedDecimalConverter();

			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("PMColorConv", plusMinusColorConv);
			resources.Add("Str2FmtDecConv", str2FmtDecConv);
			resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
			resources.Add("SideColorConv", new SideColorConverter());
			resources.Add("CodeConv", new CodeConverter());
			resources.Add("attrSToFmt", new AttrStrToFmtConverter());
			resources.Add("FlagConv", new SecTFlagConverter { ExceptJp = true });

			var labelStyle = new Style(typeof(Label)) { BasedOn = (Style)FindAppResource("MLabel") };
			labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindAppResource("NumFontName") });
			labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
			resources.Add(labelStyle);

			var titleStyle = new Style(typeof(Label)) { BasedOn = (Style)FindAppResource("MLabel") };
			titleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			titleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
			titleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
			titleStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
			resources.Add("Title_Label", titleStyle);

			var categoryTitleStyle = new Style(typeof(Label)) { BasedOn = (Style)FindAppResource("LLabel") };
			categoryTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			categoryTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			categoryTitleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			categoryTitleStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(10) });
			resources.Add("CategoryTitle_Label", categoryTitleStyle);

			SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

			var mainGrid = new Grid();
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Subtotal
			var subtotalStack = new StackLayout { Padding = new Thickness(15, 10), Spacing = 0 };
			Grid.SetRow(subtotalStack, 0);

			var subtotalTitle = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				Style = categoryTitleStyle,
				Text = "小計",
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(subtotalTitle, 0);
			Grid.SetColumnSpan(subtotalTitle, 2);
			subtotalStack.Children.Add(subtotalTitle);

			var totalsGrid = new Grid();
			for (var row = 0; row < 9; row++)
			{
				totalsGrid.RowDefinitions.Add(new RowDefinition { Height = row % 2 == 0 ? new GridLength(1) : GridLength.Auto });
			}

			AddTotalRow(totalsGrid, 1, titleStyle, "数量", str2FmtDecConv, "{0:#,0.##}株", "TotalQty.Value");
			AddSeparator(totalsGrid, 2);
			AddTotalRow(totalsGrid, 3, titleStyle, "譲渡金額", str2FmtDecConv, "{0:#,0.##}円", "TotalTransfer.Value");
			AddSeparator(totalsGrid, 4);
			AddTotalRow(totalsGrid, 5, titleStyle, "取得金額", str2FmtDecConv, "{0:#,0.##}円", "TotalAcquisition.Value");
			AddSeparator(totalsGrid, 6);
			var capitalGainLabel = AddTotalRow(totalsGrid, 7, titleStyle, "譲渡損益", str2FmtDecConv, "{0:+#,0;-#,0;0}円", "TotalCapitalGain.Value");
			capitalGainLabel.SetBinding(Label.TextColorProperty, new Binding("TotalCapitalGain.Value", converter: plusMinusColorConv));
			AddSeparator(totalsGrid, 8);

			subtotalStack.Children.Add(totalsGrid);
			mainGrid.Children.Add(subtotalStack);

			// Period
			var periodStack = new StackLayout { Margin = new Thickness(15, 0), Orientation = StackOrientation.Horizontal };
			Grid.SetRow(periodStack, 1);
			periodStack.Children.Add(new Label { Text = "期間", VerticalTextAlignment = TextAlignment.Center });

			var spanPicker = new OPTBtnView();
			spanPicker.SetValue(OPTBtnViewBase.AsPickerProperty, true);
			spanPicker.SetBinding(BindingContextProperty, new Binding("SpanPickBtn"));
			spanPicker.SetBinding(OPTBtnViewBase.FontSizeProperty, new Binding(".", source: FindAppResource("SFont")));
			spanPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
			spanPicker.VerticalOptions = LayoutOptions.CenterAndExpand;
			periodStack.Children.Add(spanPicker);
			mainGrid.Children.Add(periodStack);

			// Results
			var resultList = new ListView(ListViewCachingStrategy.RecycleElement) { HasUnevenRows = true };
			Grid.SetRow(resultList, 2);
			resultList.ItemSelected += ItemSelected;
			resultList.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));

			var needLoginCont = new NeedLoginContView();
			var itemTemplateLoader = new DetailCellTemplate();
			var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
			itemTemplateLoader.parentValues = new object[] { itemTemplate, resultList, mainGrid, needLoginCont, this };
			itemTemplateLoader.root = this;
			resultList.ItemTemplate = itemTemplate;
			mainGrid.Children.Add(resultList);

			var nothingData = new NothingDataView { HorizontalOptions = LayoutOptions.FillAndExpand };
			Grid.SetRow(nothingData, 2);
			nothingData.SetBinding(IsVisibleProperty, new Binding("NothingVisibleSub.Value"));
			mainGrid.Children.Add(nothingData);

			needLoginCont.MainContent = mainGrid;
			needLoginCont.Cover = new NeedLoginView();
			Content = needLoginCont;
		}

		private static object FindAppResource(string key)
		{
			// Indexing throws KeyNotFoundException when the key is missing from the application
			// resources.
			return Application.Current.Resources[key];
		}

		/// <summary>
		/// Put values on odd rows only, because the caller makes the even rows 1 unit high for
		/// separators. Returns the value label so the caller can add more bindings, such as the
		/// sign colour.
		/// </summary>
		private static Label AddTotalRow(Grid grid, int row, Style titleStyle, string title, IValueConverter converter, string format, string path)
		{
			var titleLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Start,
				Style = titleStyle,
				Text = title,
				VerticalTextAlignment = TextAlignment.Center
			};
			grid.Children.Add(titleLabel, 0, row);

			var valueLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.End,
				VerticalTextAlignment = TextAlignment.Center
			};
			// The format string goes in as the converter parameter, so the converter formats the
			// bound value with it.
			valueLabel.SetBinding(Label.TextProperty, new Binding(path, converter: converter, converterParameter: format));
			grid.Children.Add(valueLabel, 1, row);
			return valueLabel;
		}

		private static void AddSeparator(Grid grid, int row)
		{
			// FillAndExpand lets the line take the full height of its 1-unit row.
			var separator = new SeparaterView { VerticalOptions = LayoutOptions.FillAndExpand };
			separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
			// Spans both columns so the line runs under the title and the value.
			Grid.SetColumnSpan(separator, 2);
			// Starting in column 0 and spanning 2 columns covers both columns of the row.
			grid.Children.Add(separator, 0, row);
		}
	}
}
