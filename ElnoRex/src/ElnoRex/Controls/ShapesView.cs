/*
 * A BoxView that carries bindable drawing settings: a collection of ShapeObject, a fill colour, a
 * stroke colour and a stroke width. It has no drawing code of its own and only stores these values
 * for whatever reads them.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ElnoRex.Controls {
    public class ShapesView : BoxView {
        /// <summary>
        /// The creator callback gives each view its own new empty List, so shapes added to one view
        /// never show up in another, and Shapes is never null unless set to null.
        /// </summary>
        public static readonly BindableProperty ShapesProperty =
           BindableProperty.Create("Shapes", typeof(ICollection<ShapeObject>), typeof(ShapesView), null, BindingMode.TwoWay, null, null, null, null,
                bindable => {
                    return new List<ShapeObject>();
                }
           );
        public ICollection<ShapeObject> Shapes {
            get { return (ICollection<ShapeObject>)GetValue(ShapesProperty); }
            set { SetValue(ShapesProperty, value); }
        }

        /// <summary>
        /// Fill defaults to Transparent; stroke defaults to Aqua with a width of 1.
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(propertyName: "FillColor", returnType: typeof(Color), declaringType: typeof(ShapesView), defaultValue: Color.Transparent, defaultBindingMode: BindingMode.TwoWay);
        public Color FillColor {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(propertyName: "StrokeColor", returnType: typeof(Color), declaringType: typeof(ShapesView), defaultValue: Color.Aqua, defaultBindingMode: BindingMode.TwoWay);
        public Color StrokeColor {
            get { return (Color)GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(propertyName: "StrokeWidth", returnType: typeof(float), declaringType: typeof(ShapesView), defaultValue: 1f, defaultBindingMode: BindingMode.TwoWay);
        public float StrokeWidth {
            get { return (float)GetValue(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }

    }
}
