/*
 * Builds one news-list row in code: a two-row grid whose top row holds an update-time label and a
 * title label side by side, and whose one-unit bottom row holds a dark gray separator. Font size,
 * styles and the time converter are looked up by key through FindStaticResource, which searches
 * this view and its parents before application resources.
 */
namespace ElnoRex.Views
{
    using System;
    using Xamarin.Forms;
    using AppCommon.Controls;
    using AppCommon.Views;

	public partial class SimpleSymbolDetailView : ContentView
	{
		private object LoadDataTemplate ()
		{
			// The lambda is invoked at once, so each call returns one freshly built ViewCell
			// rather than a template factory.
			Func<ViewCell> tmpfunc = () => {
				Label l1;
				WrappedTruncatedLabel l2;
				SeparaterView l3;
				Grid rowGrid, columnGrid;
				ViewCell data;

				data = new ViewCell();
				rowGrid = new Grid();
				rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				// The star row takes all remaining height; this fixed one-unit row holds only the
				// separator.
				rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

				columnGrid = new Grid();
				Grid.SetRow(columnGrid, 0);
				columnGrid.Padding = new Thickness(0, 3);
				columnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				// Star widths 1 and 2 split the row so the title gets two thirds.
				columnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

				l1 = new Label();
				Grid.SetColumn(l1, 0);
				// Unboxing to double throws if the key is found nowhere, since lookup then returns
				// null.
				l1.FontSize = (double)FindStaticResource("MFont");
				l1.SetBinding(Label.TextProperty, new Binding("KV.[UpdTime]"
					, converter:(IValueConverter)FindStaticResource("Str2FmtDtConv")
					, converterParameter: @"yyyyMMddHHmmss@yyyy/MM/dd"));
				l1.VerticalOptions = LayoutOptions.CenterAndExpand;
				columnGrid.Children.Add(l1);

				l2 = new WrappedTruncatedLabel();
				Grid.SetColumn(l2, 1);
				l2.Style = (Style)FindStaticResource("SLabel");
				l2.SetBinding(Label.TextProperty, new Binding("KV.[Title]"));
				l2.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
				l2.VerticalOptions = LayoutOptions.CenterAndExpand;
				columnGrid.Children.Add(l2);

				rowGrid.Children.Add(columnGrid);

				l3 = new SeparaterView();
				Grid.SetRow(l3, 1);
				l3.SetValue(SeparaterView.BorderColorProperty, Color.DarkGray);
				l3.Style = (Style)FindStaticResource("HESep");
				rowGrid.Children.Add(l3);

				data.View = rowGrid;
				return data;
			};
			return tmpfunc();
		}

		private object FindStaticResource (string key)
		{
			// The nearest element defining the key wins over its ancestors and the application.
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}
			var appResources = Xamarin.Forms.Application.Current?.Resources;
			if (appResources != null && appResources.TryGetValue(key, out var appValue))
				return appValue;
			// Null signals a key found neither on the parent chain nor in application resources.
			return null;
		}
	}
}
