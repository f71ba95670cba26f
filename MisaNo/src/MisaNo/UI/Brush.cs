namespace MisaNo.UI
{
	using MisaNo.UI.Primitive;

	/// <summary>
	/// Drawing objects made by the platform through IUIContext (AppCommon's XF* and the Android Ad*
	/// classes derive from these); the chart only hands them back to IGraphics.
	/// </summary>
	public abstract class Brush
	{
	}

	public abstract class SolidBrush : Brush
	{
	}

	public abstract class LinearGradientBrush : Brush
	{
	}

	public abstract class GraphicsPath
	{
		public abstract void AddArc(RectangleF rect, double startDeg, double deg);
		public abstract void CloseFigure();
	}

	public abstract class Region
	{
	}
}
