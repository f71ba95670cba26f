/*
 * Turns a point given relative to one of eight anchor positions on a rectangle into absolute
 * coordinates. X and Y are offsets added to the anchor. They are raw units, or fractions of the
 * rectangle's width and height when fRelactive is true.
 */
using Xamarin.Forms;

namespace AppCommon.Utils
{
    public class DrawingUtil
    {
        public enum GradientDirection
        {
            Horizontal,
            Vertical,
            Slanting,
            InvertSlanting,
        }
        public enum OriginPosition
        {
            LeftTop,
            LeftBottom,
            RightTop,
            RightBottom,
            TopCenter,
            BottomCenter,
            LeftCenter,
            RightCenter,
        }
        /// <summary>
        /// ポイント相対値から絶対値を計算
        /// </summary>
        public static Point OffsetPositionToPoint(Controls.PolyPoint pos, Rectangle rc, bool fRelactive = false)
        {
            var modRate = 1.0;
            var elaspRate = 1.0;
            if (fRelactive)
            {
                modRate = rc.Width;
                elaspRate = rc.Height;
            }
            switch (pos.Origin)
            {
                case OriginPosition.LeftTop:
                    return new Point(
                        (float)(rc.Left + modRate * pos.X),
                        (float)(rc.Top + elaspRate * pos.Y));

                case OriginPosition.LeftBottom:
                    return new Point(
                        (float)(rc.Left + modRate * pos.X),
                        (float)(rc.Bottom + elaspRate * pos.Y));

                case OriginPosition.RightTop:
                    return new Point(
                        (float)(rc.Right + modRate * pos.X),
                        (float)(rc.Top + elaspRate * pos.Y));
                case OriginPosition.RightBottom:
                    return new Point(
                        (float)(rc.Right + modRate * pos.X),
                        (float)(rc.Bottom + elaspRate * pos.Y));
                case OriginPosition.TopCenter:
                    // The centre adds rc.Left to Width/2, so it is the true centre wherever the
                    // rectangle starts; the same holds for rc.Top and Height/2 below.
                    return new Point(
                        (float)(rc.Left + (rc.Width / 2.0) + modRate * pos.X),
                        (float)(rc.Top + elaspRate * pos.Y));
                case OriginPosition.BottomCenter:
                    return new Point(
                        (float)(rc.Left + (rc.Width / 2.0) + modRate * pos.X),
                        (float)(rc.Bottom + elaspRate * pos.Y));
                case OriginPosition.LeftCenter:
                    return new Point(
                        (float)(rc.Left + modRate * pos.X),
                        (float)(rc.Top + (rc.Height / 2.0) + elaspRate * pos.Y));
                case OriginPosition.RightCenter:
                    return new Point(
                        (float)(rc.Right + modRate * pos.X),
                        (float)(rc.Top + (rc.Height / 2.0) + elaspRate * pos.Y));
                // Any other Origin value ignores rc and returns the offsets unscaled, even when
                // fRelactive is true.
                default:
                    return new Point(
                        (float)(pos.X),
                        (float)(pos.Y));
            }
        }
    }
}
