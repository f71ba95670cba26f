// Stand-in for FFImageLoading.Transformations (the FFImageLoading library is not served here):
// the tint and rounded-corner transformations the project sets on its images, as plain settings.
using System.Globalization;
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
	/// <summary>Paints the image in one colour (channels 0 to 255).</summary>
	public class TintTransformation : ITransformation
	{
		public int R { get; set; }
		public int G { get; set; }
		public int B { get; set; }
		public int A { get; set; }

		/// <summary>Replaces every visible pixel by the colour instead of blending it in.</summary>
		public bool EnableSolidColor { get; set; }

		public string Key => string.Format(CultureInfo.InvariantCulture, "TintTransformation,R={0},G={1},B={2},A={3},EnableSolidColor={4}", R, G, B, A, EnableSolidColor);
	}

	/// <summary>Rounds the image's corners, optionally cropping it to a width/height ratio first.</summary>
	public class RoundedTransformation : ITransformation
	{
		public RoundedTransformation(double radius) : this(radius, 1d, 1d)
		{
		}

		public RoundedTransformation(double radius, double cropWidthRatio, double cropHeightRatio)
		{
			Radius = radius;
			CropWidthRatio = cropWidthRatio;
			CropHeightRatio = cropHeightRatio;
		}

		public double Radius { get; set; }
		public double CropWidthRatio { get; set; }
		public double CropHeightRatio { get; set; }

		public string Key => string.Format(CultureInfo.InvariantCulture, "RoundedTransformation,radius={0},cropWidthRatio={1},cropHeightRatio={2}", Radius, CropWidthRatio, CropHeightRatio);
	}
}
