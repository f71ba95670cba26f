// Stand-in for FFImageLoading.Forms.ImageSourceConverter (the FFImageLoading library is not served
// here): turns a string into a Forms ImageSource, an absolute non-file URI into a UriImageSource and
// anything else into a FileImageSource.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	public class ImageSourceConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			if (value == null)
				return null;
			return Uri.TryCreate(value, UriKind.Absolute, out Uri uri) && uri.Scheme != "file"
				? ImageSource.FromUri(uri)
				: ImageSource.FromFile(value);
		}
	}
}
