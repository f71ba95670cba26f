/*
 * Builds the page's named layout elements from XAML and defines loaders that create item templates
 * in code. The init method must run before the named grid and chart fields are read.
 * ItemTemplateLoader returns a 30-unit-high grid holding a rounded, stroked background with a
 * centered label, drawing font size from the page or the application.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using AppCommon.Views.OrderPanels;

namespace ElnoRex.Views.OrderPanels
{
	public partial class ChartOrderPageView : ChartOrderPageViewBase, IDisposable
	{
		private void __InitComponentRuntime() {
			this.LoadFromXaml (typeof (ChartOrderPageView));
			// Each lookup copies a named element from the loaded XAML into its field, so the names
			// must match the XAML's names.
			this._portraitGrid = this.FindByName<Grid> ("_portraitGrid");
			this._portraitChartContGrid = this.FindByName<Grid> ("_portraitChartContGrid");
			this._chartView = this.FindByName<global::AppCommon.Views.ChartView2> ("_chartView");
			this._landscapeGrid = this.FindByName<Grid> ("_landscapeGrid");
			this._landscapeChartContGrid = this.FindByName<Grid> ("_landscapeChartContGrid");
		}

		private sealed class ItemTemplateLoader
		{
			internal object[] parentValues;
			internal ChartOrderPageView root;

			internal object LoadDataTemplate ()
			{
				// InputTransparent lets touches pass through this grid to the elements behind it.
				var grid = new Grid {
					Margin = new Thickness (0),
					Padding = new Thickness (0),
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					InputTransparent = true,
					VerticalOptions = LayoutOptions.Center,
				};
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (30) });

				var background = new RoundRectView {
					Margin = new Thickness (0),
				};
				Grid.SetColumn (background, 0);
				background.SetDynamicResource (VisualElement.BackgroundColorProperty, "ContentBgColor");
				// A radius of 15 is half the 30-unit row height, so the background's ends come out
				// fully rounded.
				background.SetValue (RoundRectView.CornerRadiusProperty, 15f);
				background.SetDynamicResource (RoundRectView.StrokeColorProperty, "AccentColor");
				background.SetValue (RoundRectView.StrokeWidthProperty, 1f);
				grid.Children.Add (background);

				object fontSize;
				// Looks first in the page's own resources and falls back to the application's when
				// root is null or lacks the key; the cast below expects a boxed double.
				if (root == null || !root.Resources.TryGetValue ("SFont", out fontSize))
					fontSize = Application.Current.Resources ["SFont"];

				var label = new Label {
					Margin = new Thickness (0),
					FontSize = (double)fontSize,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.NoWrap,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
				};
				Grid.SetColumn (label, 0);
				// TemplateBinding shows the templated parent's Text property rather than the
				// binding context.
				label.SetBinding (Label.TextProperty, new TemplateBinding ("Text"));
				label.SetDynamicResource (Label.TextColorProperty, "TextColor1");
				grid.Children.Add (label);

				return grid;
			}
		}

		private sealed partial class SecondItemTemplateLoader
		{
			internal object[] parentValues;
			internal ChartOrderPageView root;
		}
	}
}
