/*
 * Describes polygon vertices as bindable points, each an offset from one of several anchor spots
 * of a rectangle, and turns such a point into an absolute position. PolygonView holds the vertex
 * collection and a fill colour, which is green by default. OffsetPositionToPoint resolves a vertex
 * against a given rectangle. It reads the offset either as absolute units or, when asked, as
 * fractions of the rectangle's size.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using AppCommon.Utils;

namespace AppCommon.Controls
{
    public class PolyPoint : BindableObject
    {
        /// <summary>
        /// Sets the same values the bindable properties already default to: an offset of 0,0 from
        /// the top-left corner.
        /// </summary>
        public PolyPoint()
        {
            this.X = 0;
            this.Y = 0;
            this.Origin = DrawingUtil.OriginPosition.LeftTop;
        }

        public static readonly BindableProperty XProperty =
            BindableProperty.Create(nameof(X), typeof(float), typeof(PolyPoint), default(float));
        public float X
        {
            get { return (float)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }
        public static readonly BindableProperty YProperty =
            BindableProperty.Create(nameof(Y), typeof(float), typeof(PolyPoint), default(float));
        public float Y
        {
            get { return (float)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
        public static readonly BindableProperty OriginProperty =
            BindableProperty.Create(nameof(Origin), typeof(DrawingUtil.OriginPosition), typeof(PolyPoint), DrawingUtil.OriginPosition.LeftTop);
        public DrawingUtil.OriginPosition Origin
        {
            get { return (DrawingUtil.OriginPosition)GetValue(OriginProperty); }
            set { SetValue(OriginProperty, value); }
        }
    }

    public class PolygonView : BoxView
    {
        /// <summary>
        /// The creator gives each view its own empty list, so vertices added to one view never
        /// appear in another.
        /// </summary>
        public static readonly BindableProperty PointsProperty =
            BindableProperty.Create(nameof(Points), typeof(ICollection<PolyPoint>), typeof(PolygonView), default(ICollection<PolyPoint>), defaultValueCreator: _ => new List<PolyPoint>());
        public ICollection<PolyPoint> Points
        {
            get { return (ICollection<PolyPoint>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(PolygonView), Color.Green);
        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public PolygonView()
        {
        }

        /// <summary>
        /// The offset is added to the anchor named by Origin, and relative mode first multiplies X
        /// by the width and Y by the height. For rc at Left 10, Top 20, Width 100, Height 50 and a
        /// RightBottom point with X -0.1 and Y -0.2 in relative mode, the anchor is (110, 70) and
        /// the result is (100, 60). Offsets are not flipped for right or bottom anchors, so
        /// negative values move left or up. Coordinates are narrowed to float before the Point is
        /// built.
        /// </summary>
        public static Point OffsetPositionToPoint(PolyPoint pos, Rectangle rc, bool fRelactive = false)
        {
            double magX = 1, magY = 1;
            if (fRelactive)
            {
                magX = rc.Width;
                magY = rc.Height;
            }
            switch (pos.Origin)
            {
                case DrawingUtil.OriginPosition.LeftTop:
                    return new Point((float)(rc.Left + magX * pos.X), (float)(rc.Top + magY * pos.Y));
                case DrawingUtil.OriginPosition.LeftBottom:
                    return new Point((float)(rc.Left + magX * pos.X), (float)(rc.Bottom + magY * pos.Y));
                case DrawingUtil.OriginPosition.RightTop:
                    return new Point((float)(rc.Right + magX * pos.X), (float)(rc.Top + magY * pos.Y));
                case DrawingUtil.OriginPosition.RightBottom:
                    return new Point((float)(rc.Right + magX * pos.X), (float)(rc.Bottom + magY * pos.Y));
                case DrawingUtil.OriginPosition.TopCenter:
                    return new Point((float)(rc.Left + rc.Width / 2 + magX * pos.X), (float)(rc.Top + magY * pos.Y));
                case DrawingUtil.OriginPosition.BottomCenter:
                    return new Point((float)(rc.Left + rc.Width / 2 + magX * pos.X), (float)(rc.Bottom + magY * pos.Y));
                case DrawingUtil.OriginPosition.LeftCenter:
                    return new Point((float)(rc.Left + magX * pos.X), (float)(rc.Top + rc.Height / 2 + magY * pos.Y));
                case DrawingUtil.OriginPosition.RightCenter:
                    return new Point((float)(rc.Right + magX * pos.X), (float)(rc.Top + rc.Height / 2 + magY * pos.Y));
                // Any other origin ignores the rectangle and returns X and Y unchanged, even in
                // relative mode.
                default:
                    return new Point((float)(pos.X), (float)(pos.Y));
            }
        }
    }
}
