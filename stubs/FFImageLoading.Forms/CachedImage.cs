// Stand-in for FFImageLoading.Forms.CachedImage (the FFImageLoading library is not served here).
// A Forms Image: the image loads through Xamarin.Forms' own ImageSource (Source, Aspect come from
// Image); the transformations and the downsampling flag are kept for a renderer to apply.
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Work;

namespace FFImageLoading.Forms
{
	public class CachedImage : Image
	{
		public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(
			nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null);

		public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(
			nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

		public CachedImage()
		{
			Transformations = new List<ITransformation>();
		}

		/// <summary>Transformations applied to the loaded image (tint, rounded corners).</summary>
		public List<ITransformation> Transformations
		{
			get { return (List<ITransformation>)GetValue(TransformationsProperty); }
			set { SetValue(TransformationsProperty, value); }
		}

		/// <summary>Whether the image is decoded at the view's size rather than at full size.</summary>
		public bool DownsampleToViewSize
		{
			get { return (bool)GetValue(DownsampleToViewSizeProperty); }
			set { SetValue(DownsampleToViewSizeProperty, value); }
		}
	}
}
