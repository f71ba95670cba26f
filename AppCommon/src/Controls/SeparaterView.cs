/*
 * Draws a thin separator line as a box view whose background color is the line color. Setting
 * BorderColor copies the color into BackgroundColor. OnMeasure sizes the view itself: the line's
 * thickness comes from StrokeWidth or an explicit request, and its length comes from the size it
 * already has. The constructor sets the size requests to -1 so that StrokeWidth decides the
 * thickness unless a larger request is set.
 */
using System;
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class SeparaterView : BoxView
    {
        public enum LineDirection{
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// The callback runs only when the value changes, so the red default is not copied into
        /// BackgroundColor until BorderColor is set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create (
                propertyName: "BorderColor",
                returnType: typeof(Color),
                declaringType: typeof(SeparaterView),
                defaultValue: Color.Red,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindableObject, oldValue, newValue) => {
                    (bindableObject as SeparaterView).BackgroundColor = (Color)newValue;
                });

        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(
                propertyName : "Direction",
                returnType:typeof(LineDirection),
                declaringType:typeof(SeparaterView),
                defaultValue:LineDirection.Horizontal,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Default thickness is 0.2 units.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create (
                propertyName: "StrokeWidth",
                returnType: typeof(float),
                declaringType: typeof(RoundRectView),
                defaultValue: .2f,
                defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty LineAlignmentProperty =
            BindableProperty.Create(
                propertyName : "LineAlignment",
                returnType:typeof(LayoutAlignment),
                declaringType:typeof(RoundRectView),
                defaultValue: LayoutAlignment.Center,
                defaultBindingMode: BindingMode.TwoWay);

        public Color BorderColor {
            get{ 
                return (Color)GetValue (BorderColorProperty);
            }
            set { 
                SetValue (BorderColorProperty, value);
            }
        }

        public LineDirection Direction
        {
            get { return (LineDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public float StrokeWidth {
            get{
                return (float)GetValue (StrokeWidthProperty);
            }
            set{
                SetValue (StrokeWidthProperty, value);
            }
        }

        public LayoutAlignment LineAlignment{
            get{ 
                return (LayoutAlignment)GetValue (LineAlignmentProperty); 
            }
            set{ 
                SetValue (LineAlignmentProperty, value); 
            }
        }

        public SeparaterView()
        {
            // A request of -1 loses to any positive StrokeWidth in OnMeasure's Math.Max, so
            // StrokeWidth sets the thickness.
            WidthRequest = -1;
            HeightRequest = -1;
            VerticalOptions = LayoutOptions.Fill;
            HorizontalOptions = LayoutOptions.Fill;
        }

        /// <summary>
        /// Both constraints are ignored, and the size is built from Direction, StrokeWidth, the
        /// requests and the current size.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Horizontal with StrokeWidth 0.2 and HeightRequest -1 gives height Max(0.2, -1) = 0.2
            // and width equal to the current Width; Vertical swaps the two axes.
            var likesize = new Size(Direction != LineDirection.Horizontal ? Math.Max(StrokeWidth, WidthRequest) : Width, Direction != LineDirection.Vertical ? Math.Max(StrokeWidth, HeightRequest) : Height);
            // Request and minimum are the same, so the layout is given no smaller size it may
            // shrink to.
            var request = new SizeRequest(likesize, likesize);
            return request;
        }
    }
}
