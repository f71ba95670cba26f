/*
 * Provides the chart library's drawing objects as simple data holders: pens, solid and gradient
 * brushes, paths and rectangular regions that keep the values they are created with. XFUIContext
 * is the factory that hands these out, so code drawing through the library's UI context receives
 * these types, and a renderer can read their properties.
 */
using Newtonsoft.Json;
using Trading.Chart.Proto;
using static Trading.Chart.Proto.Controller;
using Xamarin.Forms;

#region Pen

namespace AppCommon.Views
{
    public class XFPen : MisaNo.UI.Pen
    {
        public override MisaNo.UI.DashStyle DashStyle { get; set; }

        public MisaNo.UI.Primitive.Color Color { get; set; }
    }
}

#endregion



#region Brushes

namespace AppCommon.Views
{
    public class XFSolidBrush : MisaNo.UI.SolidBrush
    {
        public MisaNo.UI.Primitive.Color Color { get; set; }

    }

    /// <summary>
    /// Records a linear gradient: its bounding rectangle, the stop values in Vs paired with the
    /// matching Colors, and the angle.
    /// </summary>
    public class XFGradientBrush : MisaNo.UI.LinearGradientBrush
    {
        public MisaNo.UI.Primitive.RectangleF Rect { get; set; }
        public double[] Vs { get; set; }
        public MisaNo.UI.Primitive.Color[] Colors { get; set; }
        public double Angle { get; set; }

    }

}

#endregion


#region GraphicsPath

namespace AppCommon.Views
{
    public class XFGraphicsPath : MisaNo.UI.GraphicsPath
    {

        public override void AddArc(MisaNo.UI.Primitive.RectangleF rect, double startDeg, double deg)
        {
        }

        public override void CloseFigure()
        {
        }

    }
}

#endregion

#region Region

namespace AppCommon.Views
{
    /// <summary>
    /// Keeps the region as the single rectangle given at construction, which is read back through
    /// Rect.
    /// </summary>
    public class XFRegion : MisaNo.UI.Region
    {
        MisaNo.UI.Primitive.RectangleF _r;
        public XFRegion(MisaNo.UI.Primitive.RectangleF r)
        {
            _r = r;
        }

        public MisaNo.UI.Primitive.RectangleF Rect
        {
            get
            {
                return _r;
            }
        }

    }
}


#endregion

#region IUIContext

namespace AppCommon.Views
{
    public class XFUIContext : MisaNo.UI.IUIContext
    {
        public MisaNo.UI.GraphicsPath CreateGraphicsPath()
        {
            return new XFGraphicsPath();
        }

        public MisaNo.UI.LinearGradientBrush CreateLinearGradientBrush(MisaNo.UI.Primitive.RectangleF r, double[] v1, MisaNo.UI.Primitive.Color[] colors, double angle)
        {
            return new XFGradientBrush()
            {
                Rect = r,
                Vs = v1,
                Colors = colors,
                Angle = angle,
            };
        }

        /// <summary>
        /// Only the color is recorded on the pen; DashStyle stays at its default until a caller
        /// sets it.
        /// </summary>
        public MisaNo.UI.Pen CreatePen(MisaNo.UI.Primitive.Color c, double w)
        {
            return new XFPen() { Color = c };
        }

        public MisaNo.UI.Region CreateRegion(MisaNo.UI.Primitive.RectangleF r)
        {
            return new XFRegion(r);
        }

        public MisaNo.UI.SolidBrush CreateSolidBrush(MisaNo.UI.Primitive.Color c)
        {
            return new XFSolidBrush() { Color = c, };
        }

        /// <summary>
        /// Always None, so no modifier keys are ever reported to the chart library.
        /// </summary>
        public MisaNo.UI.Keys ModifierKeys
        {
            get
            {
                return MisaNo.UI.Keys.None;
            }
        }
    }
}
#endregion
