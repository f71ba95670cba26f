/*
 * Builds the margin rows of a position detail view. `__InitComponentRuntime` loads the XAML and
 * finds its named grid. Each call to `CreateMarginItemLayout` then returns a new two-column row
 * bound to Name and Value. Its styles and converter come from `FindStaticResource`, which checks
 * the view's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	[XamlFilePath ("Views/PositionDetailMarginView.xaml")]
	public partial class PositionDetailMarginView : global::AppCommon.Views.PositionDetailMarginViewBase {
		[global::System.CodeDom.Compiler.GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		Grid _grid;

		/// <summary>
		/// Finding `_grid` must follow `LoadFromXaml`, because named elements only exist once the
		/// markup is loaded. If nothing is named "_grid", the field stays null.
		/// </summary>
		void __InitComponentRuntime ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(PositionDetailMarginView));
			_grid = this.FindByName<Grid> ("_grid");
		}

		Grid CreateMarginItemLayout ()
		{
			var layout = new Grid ();
			// Two star columns split the width in half. Row 0 sizes to its content, and row 1 is a
			// fixed 1-unit strip that holds the separator.
			layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			layout.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });

			var header = new Grid ();
			Grid.SetRow (header, 0);
			Grid.SetRowSpan (header, 1);
			Grid.SetColumn (header, 0);
			// The dynamic resource makes the background follow later changes to
			// `LightHeaderBgColor`, unlike the styles below, which are looked up once.
			header.SetDynamicResource (VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
			layout.Children.Add (header);

			var title = new Label { Style = (Style)FindStaticResource ("PDMV_TitileLabel") };
			Grid.SetColumn (title, 0);
			title.SetBinding (Label.TextProperty, "Name");
			layout.Children.Add (title);

			var valuePanel = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
			Grid.SetRow (valuePanel, 0);
			Grid.SetColumn (valuePanel, 1);

			var valueLabel = new Label {
				HorizontalOptions = LayoutOptions.Start,
				Style = (Style)FindStaticResource ("PDMV_NumDataLabel")
			};
			// Value passes through the converter with "{0:N0}", the numeric format for grouped
			// digits with no decimals.
			valueLabel.SetBinding (Label.TextProperty, new Binding ("Value",
				converter: (IValueConverter)FindStaticResource ("Str2FmtDecConv"),
				converterParameter: "{0:N0}"));
			valuePanel.Children.Add (valueLabel);

			var unitLabel = new Label {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)FindStaticResource ("PDMV_Unit"),
				Text = "円"
			};
			valuePanel.Children.Add (unitLabel);
			layout.Children.Add (valuePanel);

			var separator = new Label { Style = (Style)FindStaticResource ("CellSeparateLine") };
			Grid.SetRow (separator, 1);
			Grid.SetColumn (separator, 0);
			Grid.SetColumnSpan (separator, 2);
			layout.Children.Add (separator);

			return layout;
		}

		/// <summary>
		/// Returns null when the key is in neither dictionary, so the casts in callers yield a null
		/// style or converter.
		/// </summary>
		object FindStaticResource (string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue (key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			return null;
		}
	}
}
