/*
 * Builds, in code, the visual trees for three pill-shaped button templates on this view. Each is a
 * Grid whose children bind through TemplateBinding to the templated control's Text, TextColor,
 * BackColor, FontSize or ImageSource. Two variants stack a rounded rectangle behind a centred
 * label; the third lays an icon and caption side by side under a transparent outline. Font and
 * label style come from FindStaticResource, so a missing key throws when the template content is
 * created.
 */
using System.Collections.Generic;
using AppCommon.Controls;
using Xamarin.Forms;

namespace ElnoRex.Views {
	public partial class HomeKantanView {
		/// <summary>
		/// Looks up the view's own dictionary before the application's, so a view-level key shadows
		/// an app-level one with the same name.
		/// </summary>
		object FindStaticResource (string key) {
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			// Both dictionaries lacked the key, so the method throws instead of returning null.
			throw new KeyNotFoundException ($"StaticResource not found for key {key}");
		}

		// Pill whose outline takes the text colour.
		View CreateOutlinedPillContent () {
			var grid = new Grid ();

			var pill = new RoundRectView ();
			Grid.SetRow (pill, 0);
			Grid.SetColumn (pill, 0);
			pill.SetBinding (VisualElement.BackgroundColorProperty, new TemplateBinding ("BackColor"));
			pill.SetValue (RoundRectView.CornerRadiusProperty, -1f);
			// Lets taps pass through the drawn pill instead of being absorbed by it.
			pill.InputTransparent = true;
			// Outline and label both bind to TextColor, so they always change colour together.
			pill.SetBinding (RoundRectView.StrokeColorProperty, new TemplateBinding ("TextColor"));
			pill.SetValue (RoundRectView.StrokeWidthProperty, 0.5f);
			grid.Children.Add (pill);

			var label = new Label {
				Margin = new Thickness (0),
				FontFamily = (string)FindStaticResource ("JpFontName"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				InputTransparent = true,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
			};
			label.SetBinding (Label.FontSizeProperty, new TemplateBinding ("FontSize"));
			label.SetBinding (Label.TextProperty, new TemplateBinding ("Text"));
			label.SetBinding (Label.TextColorProperty, new TemplateBinding ("TextColor"));
			grid.Children.Add (label);

			return grid;
		}

		// Filled pill without an outline.
		View CreateFilledPillContent () {
			var grid = new Grid ();

			var pill = new RoundRectView ();
			Grid.SetRow (pill, 0);
			Grid.SetColumn (pill, 0);
			pill.SetBinding (VisualElement.BackgroundColorProperty, new TemplateBinding ("BackColor"));
			pill.SetValue (RoundRectView.CornerRadiusProperty, -1f);
			pill.InputTransparent = true;
			// A zero stroke width draws no outline, so no StrokeColor binding is needed.
			pill.SetValue (RoundRectView.StrokeWidthProperty, 0f);
			grid.Children.Add (pill);

			var label = new Label {
				Margin = new Thickness (10, 0),
				FontFamily = (string)FindStaticResource ("JpFontName"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				InputTransparent = true,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			label.SetBinding (Label.FontSizeProperty, new TemplateBinding ("FontSize"));
			label.SetBinding (Label.TextProperty, new TemplateBinding ("Text"));
			label.SetBinding (Label.TextColorProperty, new TemplateBinding ("TextColor"));
			grid.Children.Add (label);

			return grid;
		}

		// Icon and caption inside a thin black outline.
		View CreateIconPillContent () {
			var grid = new Grid ();
			// The single row is fixed at 32 high, and both content and outline fall into it and
			// overlap.
			grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (32) });

			var content = new Grid {
				Margin = new Thickness (10, 0),
				ColumnSpacing = 3,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Fill,
			};
			// The 18-wide column matches the icon's 18×18 request, and the caption takes the
			// remaining width.
			content.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (18) });
			content.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

			var icon = new Image {
				HeightRequest = 18,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 18,
			};
			icon.SetBinding (Image.SourceProperty, new TemplateBinding ("ImageSource"));
			content.Children.Add (icon);

			var label = new Label {
				Margin = new Thickness (0),
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindStaticResource ("MLabel"),
				VerticalTextAlignment = TextAlignment.Center,
			};
			Grid.SetColumn (label, 1);
			label.SetBinding (Label.TextProperty, new TemplateBinding ("Text"));
			// BackColor colours the caption here because this variant draws no filled background.
			label.SetBinding (Label.TextColorProperty, new TemplateBinding ("BackColor"));
			content.Children.Add (label);

			grid.Children.Add (content);

			// Added last so it draws over the content, and its transparent background keeps the
			// icon and caption visible.
			var outline = new RoundRectView {
				BackgroundColor = Color.Transparent,
			};
			outline.SetValue (RoundRectView.CornerRadiusProperty, -1f);
			// The stroke colour is fixed to black rather than bound, so it ignores the control's
			// colours.
			outline.SetValue (RoundRectView.StrokeColorProperty, Color.Black);
			outline.SetValue (RoundRectView.StrokeWidthProperty, 0.5f);
			grid.Children.Add (outline);

			return grid;
		}
	}
}
