/*
 * Declares bindable objects that describe what a ShapesView draws: a gradient view that holds its
 * colour list and direction, plus circle, rounded-rectangle and polygon shapes built on a shared
 * base with a direction flag and a coordinate type. Every value is a BindableProperty with a
 * TwoWay default binding, so XAML, styles and bindings can set it and changes flow back to the
 * bound source. The two collection properties use a default value creator, so each instance starts
 * with its own empty collection instead of sharing one. The shape classes only hold values;
 * nothing in them draws.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using AppCommon.Utils;

namespace ElnoRex.Controls {
    public class GradationView : ShapesView {
        /// <summary>
        /// The creator lambda runs once for each object whose value is first read, and it takes the
        /// place of the null default. Colours added to one view's list therefore never show up in
        /// another view's list, as they would with a single shared default instance.
        /// </summary>
        public static readonly BindableProperty GradientColorsProperty =
            BindableProperty.Create("GradientColors", typeof(ObservableCollection<Color>), typeof(GradationView), null, BindingMode.TwoWay, null, null, null, null,
                bindable => {
                    return new ObservableCollection<Color>();
                }
            );
        /// <summary>
        /// Items can be added to the existing collection after construction; replacing the whole
        /// collection goes through this setter.
        /// </summary>
        public ObservableCollection<Color> GradientColors {
            get { return (ObservableCollection<Color>)GetValue(GradientColorsProperty); }
            set { SetValue(GradientColorsProperty, value); }
        }

        /// <summary>
        /// Defaults to Horizontal; the allowed values are those of DrawingUtil.GradientDirection.
        /// </summary>
        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(propertyName: "Direction", returnType: typeof(DrawingUtil.GradientDirection), declaringType: typeof(GradationView), defaultValue: DrawingUtil.GradientDirection.Horizontal, defaultBindingMode: BindingMode.TwoWay);
        public DrawingUtil.GradientDirection Direction {
            get { return (DrawingUtil.GradientDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public GradationView() : base() {
            // Gradients are drawn without an outline by default; setting StrokeWidth afterwards
            // brings the stroke back.
            this.StrokeWidth = 0;
        }
    }


    /// <summary>
    /// Base for the shapes a ShapesView draws. Coordinate chooses between absolute values and
    /// values relative to the view, and defaults to relative.
    /// </summary>
    public class ShapeObject : BindableObject {
        public enum CoordinateType {
            Absolute,
            /// <summary>
            /// The member name is used as it stands; renaming it would break any XAML or code that
            /// names this value.
            /// </summary>
            Relactive,
        }
        /// <summary>
        /// Has nothing to do with GradationView.Direction despite the shared name: this one is a
        /// bool that defaults to true, and each is a separate BindableProperty owned by a different
        /// type.
        /// </summary>
        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(propertyName: "Direction", returnType: typeof(bool), declaringType: typeof(ShapeObject), defaultValue: true, defaultBindingMode: BindingMode.TwoWay);
        public bool Direction {
            get { return (bool)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        /// <summary>
        /// Every derived shape inherits this single setting for its position and size; only
        /// RaundRectShape adds a second coordinate type, which applies to its corner radii.
        /// </summary>
        public static readonly BindableProperty CoordinateProperty =
            BindableProperty.Create(propertyName: "Coordinate", returnType: typeof(CoordinateType), declaringType: typeof(ShapeObject), defaultValue: CoordinateType.Relactive, defaultBindingMode: BindingMode.TwoWay);
        public CoordinateType Coordinate {
            get { return (CoordinateType)GetValue(CoordinateProperty); }
            set { SetValue(CoordinateProperty, value); }
        }

        /// <summary>
        /// Names the four corners of a view; because it is nested, code refers to it as
        /// ShapeObject.OriginPosition.
        /// </summary>
        public enum OriginPosition {
            LeftTop,
            LeftBottom,
            RightTop,
            RightBottom
        }
    }


    /// <summary>
    /// Circle given by its centre X, Y and its Radius. Radius defaults to 1, which under relative
    /// coordinates spans the whole view.
    /// </summary>
    public class CircleShape : ShapeObject {
        /// <summary>
        /// The centre defaults to (0, 0). These X, Y and Radius properties are registered on
        /// CircleShape, so they are separate from RaundRectShape's properties of the same names.
        /// </summary>
        public static readonly BindableProperty XProperty =
            BindableProperty.Create(propertyName: "X", returnType: typeof(float), declaringType: typeof(CircleShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float X {
            get { return (float)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public static readonly BindableProperty YProperty =
            BindableProperty.Create(propertyName: "Y", returnType: typeof(float), declaringType: typeof(CircleShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float Y {
            get { return (float)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(propertyName: "Radius", returnType: typeof(float), declaringType: typeof(CircleShape), defaultValue: 1f, defaultBindingMode: BindingMode.TwoWay);
        public float Radius {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly BindableProperty AdjustShorterProperty =
            BindableProperty.Create(propertyName: "AdjustShorter", returnType: typeof(bool), declaringType: typeof(CircleShape), defaultValue: true, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool AdjustShorter {
            get { return (bool)GetValue(AdjustShorterProperty); }
            set { SetValue(AdjustShorterProperty, value); }
        }

    }
    /// <summary>
    /// Rounded rectangle whose width and height default to 1 and whose corner radii default to 0,
    /// which gives square corners.
    /// </summary>
    public class RaundRectShape : ShapeObject {

        /// <summary>
        /// With X and Y at 0 and Width and Height at 1, the default rectangle is (0, 0, 1, 1) in
        /// whatever coordinate type is set.
        /// </summary>
        public static readonly BindableProperty XProperty =
            BindableProperty.Create(propertyName: "X", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float X {
            get { return (float)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public static readonly BindableProperty YProperty =
            BindableProperty.Create(propertyName: "Y", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float Y {
            get { return (float)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(propertyName: "Width", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 1f, defaultBindingMode: BindingMode.TwoWay);
        public float Width {
            get { return (float)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(propertyName: "Height", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 1f, defaultBindingMode: BindingMode.TwoWay);
        public float Height {
            get { return (float)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// The horizontal and vertical corner radii are stored separately, so they can differ;
        /// setting only one of them leaves the other at its default of 0.
        /// </summary>
        public static readonly BindableProperty XRadiusProperty =
            BindableProperty.Create(propertyName: "XRadius", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float XRadius {
            get { return (float)GetValue(XRadiusProperty); }
            set { SetValue(XRadiusProperty, value); }
        }

        public static readonly BindableProperty YRadiusProperty =
            BindableProperty.Create(propertyName: "YRadius", returnType: typeof(float), declaringType: typeof(RaundRectShape), defaultValue: 0f, defaultBindingMode: BindingMode.TwoWay);
        public float YRadius {
            get { return (float)GetValue(YRadiusProperty); }
            set { SetValue(YRadiusProperty, value); }
        }

        /// <summary>
        /// RadiusCoordinate lets the corner radii use a coordinate type separate from the position
        /// and size.
        /// </summary>
        public static readonly BindableProperty RadiusCoordinateProperty =
            BindableProperty.Create(propertyName: "RadiusCoordinate", returnType: typeof(CoordinateType), declaringType: typeof(ShapeObject), defaultValue: CoordinateType.Relactive, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Defaults to Relactive independently of Coordinate. For example, setting only Coordinate
        /// to Absolute leaves the corner radii relative until RadiusCoordinate is changed too.
        /// </summary>
        public CoordinateType RadiusCoordinate {
            get { return (CoordinateType)GetValue(RadiusCoordinateProperty); }
            set { SetValue(RadiusCoordinateProperty, value); }
        }

    }
    /// <summary>
    /// Polygon described by a collection of AppCommon.Controls.PolyPoint values, with the inherited
    /// Direction and Coordinate settings.
    /// </summary>
    public class PolygonShape : ShapeObject {

        /// <summary>
        /// As with GradientColors, the creator gives each polygon its own empty List, so points
        /// added to one polygon are never seen by another.
        /// </summary>
        public static readonly BindableProperty PointsProperty =
           BindableProperty.Create("Points", typeof(ICollection<AppCommon.Controls.PolyPoint>), typeof(AppCommon.Controls.PolygonView), null, BindingMode.TwoWay, null, null, null, null,
                bindable => {
                    return new List<AppCommon.Controls.PolyPoint>();
                }
           );
        /// <summary>
        /// Typed as ICollection, so any collection of PolyPoint can be assigned here; the default
        /// is a List.
        /// </summary>
        public ICollection<AppCommon.Controls.PolyPoint> Points {
            get { return (ICollection<AppCommon.Controls.PolyPoint>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

    }
}
