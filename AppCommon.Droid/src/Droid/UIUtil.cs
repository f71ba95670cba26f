/*
 * Supplies the drawing objects of a shared UI abstraction on Android. AdUIContext creates pens and
 * brushes that store colors converted to Android colors, and the gradient brush keeps its
 * rectangle, stops, colors and angle for the code that draws it. AGUtil converts colors and
 * rectangles to Android graphics types.
 */
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Android.Graphics;

namespace AppCommon.Droid
{
    public class AdPen : Pen
    {
        public override DashStyle DashStyle
        {
            get { return default(DashStyle); }
            set { }
        }
        public Android.Graphics.Color Color { get; set; }
    }

    public class AdSolidBrush : SolidBrush
    {
        public Android.Graphics.Color Color { get; set; }
    }

    /// <summary>
    /// Stores the creation parameters as given; Vs and Colors hold the same arrays that were passed
    /// to CreateLinearGradientBrush.
    /// </summary>
    public class AdGradientBrush : LinearGradientBrush
    {
        public RectangleF Rect
        {
            get;
            set;
        }

        public double[] Vs
        {
            get;
            set;
        }

        public MisaNo.UI.Primitive.Color[] Colors
        {
            get;
            set;
        }

        public double Angle
        {
            get;
            set;
        }
    }

    public class AdGraphicsPath : GraphicsPath
    {
        public override void AddArc(RectangleF rect, double startDeg, double deg)
        {
        }

        public override void CloseFigure()
        {
        }
    }

    public class AdUIContext : IUIContext
    {
        public GraphicsPath CreateGraphicsPath()
        {
            return new AdGraphicsPath();
        }

        public LinearGradientBrush CreateLinearGradientBrush(RectangleF r, double[] v1, MisaNo.UI.Primitive.Color[] colors, double angle)
        {
            return new AdGradientBrush() { Rect = r, Vs = v1, Colors = colors, Angle = angle };
        }

        /// <summary>
        /// Converts the color channel by channel with Color.Argb, alpha first.
        /// </summary>
        public Pen CreatePen(MisaNo.UI.Primitive.Color c, double w)
        {
            return new AdPen() { Color = Android.Graphics.Color.Argb(c.A, c.R, c.G, c.B) };
        }

        public MisaNo.UI.Region CreateRegion(RectangleF value)
        {
            return null;
        }

        public SolidBrush CreateSolidBrush(MisaNo.UI.Primitive.Color c)
        {
            return new AdSolidBrush() { Color = Android.Graphics.Color.Argb(c.A, c.R, c.G, c.B) };
        }

        public Keys ModifierKeys
        {
            get { return Keys.None; }
        }
    }

    static class AGUtil
    {
        public static Android.Graphics.Color ToAGColor(this MisaNo.UI.Primitive.Color color)
        {
            return Android.Graphics.Color.Argb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Edges are truncated toward zero after adding: Left 10.7, Top 5, Width 20.5, Height 10
        /// give Rect(10, 5, 31, 15).
        /// </summary>
        public static Android.Graphics.Rect ToAGRect(this RectangleF r)
        {
            return new Android.Graphics.Rect((int)r.Left, (int)r.Top, (int)(r.Left + r.Width), (int)(r.Top + r.Height));
        }
    }

}
