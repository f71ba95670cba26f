/*
 * Shows a cached image recolored with the bindable TintColor. Each color change updates one kept
 * tint transformation and installs it as the image's only transformation.
 */
using Xamarin.Forms;

using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace AppCommon.Controls
{
	public class TintedImage : CachedImage
	{
		#region BindableProperties

		/// <summary>
		/// The callback does not run for the Transparent default, so no tint is applied until
		/// TintColor is set.
		/// </summary>
		public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
			nameof(TintColor),
			typeof(Color),
			typeof(TintedImage),
			Color.Transparent,
			propertyChanged: (bindable, oldValue, newValue) => ((TintedImage)bindable).OnTintColorChanged());

		public Color TintColor
		{
			get { return (Color)GetValue(TintColorProperty); }
			set { SetValue(TintColorProperty, value); }
		}
		#endregion

		#region Private
		protected void OnTintColorChanged()
		{
			// Color channels are doubles from 0 to 1 and are scaled to 0–255 with truncation, so
			// 0.5 becomes 127.
			_tint.R = (int)(TintColor.R * 255);
			_tint.G = (int)(TintColor.G * 255);
			_tint.B = (int)(TintColor.B * 255);
			_tint.A = (int)(TintColor.A * 255);

			// Assigning a new list replaces any transformations set earlier; it holds only the
			// shared _tint instance.
			Transformations = new System.Collections.Generic.List<FFImageLoading.Work.ITransformation> { _tint };
		}

		TintTransformation _tint = new TintTransformation
		{
			EnableSolidColor = true
		};
		#endregion
	}
}
