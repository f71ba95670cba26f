/*
 * Box renderer for SeparaterView that draws one straight line across the full length of the view.
 * The line is horizontal or vertical according to Direction, coloured with the element's
 * BackgroundColor and as thick as StrokeWidth scaled to pixels. LineAlignment decides where the
 * line sits across the view's other dimension.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using static AppCommon.Controls.SeparaterView;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SeparaterView), typeof(AppCommon.Droid.Renderer.SeparaterRenderer))]

namespace AppCommon.Droid.Renderer
{
    class SeparaterRenderer: BoxRenderer
    {
        SeparaterView SeparaterView;

        public SeparaterRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);
            SeparaterView = (SeparaterView)Element;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        public override void Draw(Canvas canvas)
        {
            using (Paint paint = new Paint())
            {
               float elW = (float)SeparaterView.Width;
               float elH = (float)SeparaterView.Height;
               // Pixels per element unit, never below 1, so StrokeWidth scales with density.
               float wRatio = Math.Max(Width / elW, 1);
                paint.AntiAlias = true;
                paint.StrokeWidth = SeparaterView.StrokeWidth * wRatio;
                paint.Color = SeparaterView.BackgroundColor.ToAndroid();
                paint.SetStyle(Paint.Style.Stroke);

                // Gives the line's centre position across the given span. Start offsets by half
                // the stroke so the line touches the edge, End mirrors that, and any other
                // alignment centres it. Example: span 30 with a 4 px stroke gives Start 2, End 28
                // and Center 15.
                Func<float, LayoutAlignment, float> lanCal = (width, alignment) =>
                {
                    var ret = 0f;
                    switch (alignment)
                    {
                        case LayoutAlignment.Start:
                            ret += (paint.StrokeWidth / 2);
                            break;
                        case LayoutAlignment.End:
                            ret = (width - (paint.StrokeWidth / 2));
                            break;
                        default:
                            ret = width / 2;
                            break;
                    }
                    return ret;
                };

                // A horizontal line is positioned across Height and spans the full Width. A
                // vertical line uses the reverse.
                if (SeparaterView.Direction == LineDirection.Horizontal)
                {
                    var y = lanCal(Height, SeparaterView.LineAlignment);
                    canvas.DrawLine(0, y, Width, y, paint);
                }
                else
                {
                    var x = lanCal(Width, SeparaterView.LineAlignment);
                    canvas.DrawLine(x, 0, x, Height, paint);
                }
            }
        }
    }
}
