/*
 * Base content view with a bindable string ImageSource property that defaults to an empty string,
 * so derived views and markup can bind an image path to it.
 */
using Xamarin.Forms;

namespace AppCommon.Views
{
	public class WalkThroughViewBase : ContentView
	{
		public WalkThroughViewBase()
		{
		}

		public static readonly BindableProperty ImageSourceProperty =
		BindableProperty.Create(
			propertyName: "ImageSource",
			returnType: typeof(string),
			declaringType: typeof(WalkThroughViewBase),
			defaultValue: string.Empty);

		public string ImageSource
		{
			get { return (string)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
	}
}
