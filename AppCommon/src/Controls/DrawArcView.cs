/*
 * Defines a view that only stores three two-way bindable values for drawing an arc: an angle
 * percentage kept as a string with default "0", a main stroke color defaulting to red and a
 * secondary stroke color defaulting to gray. It has no drawing code of its own.
 */
using Xamarin.Forms;

namespace AppCommon.Controls {
    public class DrawArcView : View {
        public static readonly BindableProperty AnglePercentProperty = BindableProperty.Create("AnglePercent", typeof(string), typeof(PolyPoint), "0", BindingMode.TwoWay);
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create("StrokeColor", typeof(Color), typeof(RoundRectView), Color.Red, BindingMode.TwoWay);
        public static readonly BindableProperty SubStrokeColorProperty = BindableProperty.Create("SubStrokeColor", typeof(Color), typeof(RoundRectView), Color.Gray, BindingMode.TwoWay);

        /// <summary>
        /// Held as text, so any numeric parsing happens wherever the value is read.
        /// </summary>
        public string AnglePercent {
            get { return (string)GetValue(AnglePercentProperty); }
            set { SetValue(AnglePercentProperty, value); }
        }
        public Color StrokeColor {
            get { return (Color)GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }
        public Color SubStrokeColor {
            get { return (Color)GetValue(SubStrokeColorProperty); }
            set { SetValue(SubStrokeColorProperty, value); }
        }
    }
}
