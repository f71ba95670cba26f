using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    public partial class ShikihoUSView : ContentView {
		[System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private Xamarin.Forms.ScrollView _scroll;
		[System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private Xamarin.Forms.StackLayout _br1;
		
		private void __InitComponentRuntime()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ShikihoUSView));
			this._scroll = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ScrollView>(this, "_scroll");
			this._br1 = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "_br1");
		}

		private object FindStaticResource(string key)
		{
			object value;
			if (this.Resources != null && this.Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}

		private DataTemplate CreateRowTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					MinimumHeightRequest = 50d,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				var header = new Grid();
				header.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
				grid.Children.Add(header);

				var title = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Style = (Style)FindStaticResource("Title_Label"),
				};
				Grid.SetColumn(title, 0);
				title.SetBinding(Label.TextProperty, "KV.[Title]");
				grid.Children.Add(title);

				var value = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
				};
				Grid.SetColumn(value, 1);
				value.SetBinding(Label.TextProperty, new Binding("KV.[Value]", converter: (IValueConverter)FindStaticResource("ToHyphenConv")));
				grid.Children.Add(value);

				var separator = new AppCommon.Controls.SeparaterView
				{
					HeightRequest = 1d,
					Style = (Style)FindStaticResource("HSep"),
				};
				Grid.SetRow(separator, 1);
				Grid.SetColumnSpan(separator, 2);
				grid.Children.Add(separator);

				return grid;
			});
		}
	}
}
