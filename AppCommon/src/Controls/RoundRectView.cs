/*
 * Gives a box view four bindable values: stroke color, stroke width, corner radius and padding.
 * All of them bind two-way by default. The class only stores and exposes these values. It has no
 * measuring or drawing code of its own, so setting them changes nothing on screen by itself.
 */
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class RoundRectView : BoxView
    {
        /// <summary>
        /// Default is red when no color is set.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create (
                propertyName: "StrokeColor",
                returnType: typeof(Color),
                declaringType: typeof(RoundRectView),
                defaultValue: Color.Red,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Typed as float, so a value set through this property must be a float rather than a
        /// double.
        /// </summary>
        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create (
                propertyName: "StrokeWidth",
                returnType: typeof(float),
                declaringType: typeof(RoundRectView),
                defaultValue: 1.0f,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Default radius is 4. This is a float here, while RoundImage's CornerRadius is a double.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create (
                propertyName: "CornerRadius",
                returnType: typeof(float),
                declaringType: typeof(RoundRectView),
                defaultValue: 4.0f,
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Default is zero on all four sides.
        /// </summary>
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create (
                propertyName: "Padding",
                returnType: typeof(Thickness),
                declaringType: typeof(RoundRectView),
                defaultValue: new Thickness(0, 0, 0, 0),
                defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Nothing to set up, since every default comes from the property definitions above.
        /// </summary>
        public RoundRectView ()
        {
        }

        /// <summary>
        /// Each wrapper casts GetValue to the declared return type of its property.
        /// </summary>
        public Color StrokeColor {
            get {
                return (Color)GetValue (StrokeColorProperty);
            }
            set {
                SetValue (StrokeColorProperty, value);
            }
        }

        public float StrokeWidth {
            get {
                return (float)GetValue (StrokeWidthProperty);
            }
            set {
                SetValue (StrokeWidthProperty, value);
            }
        }

        public float CornerRadius {
            get {
                return (float)GetValue (CornerRadiusProperty);
            }
            set {
                SetValue (CornerRadiusProperty, value);
            }
        }

        public Thickness Padding {
            get {
                return (Thickness)GetValue (PaddingProperty);
            }
            set {
                SetValue (PaddingProperty, value);
            }
        }
    }
}
