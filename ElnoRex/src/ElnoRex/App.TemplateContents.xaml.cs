/*
 * Builds Xamarin.Forms view trees in code, used as control template contents: a navigation-bar
 * button, a centred caption and two gradient-ring variants. The button and caption link to their
 * templated parent through TemplateBinding. The ring variants are assembled from three static
 * helpers: one makes a gradient view, one makes a centred circle, and one appends a shape to a
 * view's Shapes collection. Each call returns a fresh tree, so no views, shapes or colour
 * collections are shared between templated controls.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.Views;
using AppCommon;

namespace ElnoRex
{
    public partial class App : AppCommon.AppBase
    {
        public bool initialUpdate_=true;
        // The first App constructed (see the constructor in App.Constructor.cs).
        public static App Instance { get; private set; }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        // Navigation bar button: tinted icon or caption, bound to the templated parent
        private View CreateNavBarButtonContent()
        {
            // The grid ignores input so taps reach the templated control. Its single 36-unit row
            // holds both the image and the label on top of each other, and the IsImageVisible and
            // IsTextVisible bindings decide which one shows.
            var grid = new Grid { InputTransparent = true };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });

            var image = new AppCommon.Controls.TintedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            image.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsImageVisible"));
            // The converter is looked up in the app's Resources once, when this method runs, so
            // "OpaqueConv" must already be registered by then.
            image.SetBinding(VisualElement.OpacityProperty,
                new TemplateBinding("IsCommandEnabled", converter: (IValueConverter)Resources["OpaqueConv"]));
            image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new TemplateBinding("ImageSource"));
            // A dynamic resource re-tints the icon whenever "NavBarTitleColor" is replaced at
            // runtime. The label below uses the same resource key, so the icon and the text stay
            // the same colour.
            image.SetDynamicResource(AppCommon.Controls.TintedImage.TintColorProperty, "NavBarTitleColor");
            grid.Children.Add(image);

            var label = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            label.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsTextVisible"));
            label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            label.SetDynamicResource(Label.TextColorProperty, "NavBarTitleColor");
            grid.Children.Add(label);

            return grid;
        }

        // Centred caption showing the templated parent's binding context
        private View CreateCaptionLabelContent()
        {
            var grid = new Grid();

            var label = new Label
            {
                Margin = new Thickness(5),
                BackgroundColor = Color.Pink,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
            };
            // The text comes from the templated parent's own BindingContext, not from any property
            // of it.
            label.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext"));
            grid.Children.Add(label);

            return grid;
        }

        // Gradient ring
        private View CreateGradientRingContent()
        {
            // The ring is thicker (stroke 4) and larger (radius 0.97) than the one in the backed
            // variant below.
            var ring = CreateGradientRingView(4f);
            AddShape(ring, CreateCircle(0.97f));
            return ring;
        }

        // Gradient ring over a translucent grey disc
        private View CreateGradientRingWithBackContent()
        {
            var grid = new Grid();

            var back = new ElnoRex.Controls.ShapesView();
            back.SetValue(ElnoRex.Controls.ShapesView.FillColorProperty, Color.FromRgb(221, 221, 221));
            back.SetValue(VisualElement.InputTransparentProperty, true);
            back.SetValue(VisualElement.OpacityProperty, 0.5);
            back.SetValue(ElnoRex.Controls.ShapesView.StrokeWidthProperty, 0f);
            AddShape(back, CreateCircle(0.9f));
            // The disc is added before the ring, so the ring draws on top. Both use radius 0.9, so
            // the ring sits on the disc's edge.
            grid.Children.Add(back);

            var ring = CreateGradientRingView(3f);
            AddShape(ring, CreateCircle(0.9f));
            grid.Children.Add(ring);

            return grid;
        }

        /// <summary>
        /// The two colours are appended to the collection the view already holds, so the order of
        /// the Add calls sets the gradient order: light blue first, then deep blue.
        /// </summary>
        private static ElnoRex.Controls.GradationView CreateGradientRingView(float strokeWidth)
        {
            var view = new ElnoRex.Controls.GradationView();
            view.SetValue(ElnoRex.Controls.GradationView.DirectionProperty, AppCommon.Utils.DrawingUtil.GradientDirection.Vertical);
            view.SetValue(VisualElement.InputTransparentProperty, true);
            view.SetValue(ElnoRex.Controls.ShapesView.StrokeWidthProperty, strokeWidth);
            var colors = (ICollection<Color>)view.GetValue(ElnoRex.Controls.GradationView.GradientColorsProperty);
            colors.Add(Color.FromRgb(145, 214, 255));
            colors.Add(Color.FromRgb(13, 14, 255));
            return view;
        }

        /// <summary>
        /// Every circle is centred at 0.5, 0.5 with the same AdjustShorter and Direction values;
        /// only the radius varies.
        /// </summary>
        private static ElnoRex.Controls.CircleShape CreateCircle(float radius)
        {
            var circle = new ElnoRex.Controls.CircleShape();
            circle.SetValue(ElnoRex.Controls.CircleShape.AdjustShorterProperty, false);
            circle.SetValue(ElnoRex.Controls.ShapeObject.DirectionProperty, true);
            circle.SetValue(ElnoRex.Controls.CircleShape.RadiusProperty, radius);
            circle.SetValue(ElnoRex.Controls.CircleShape.XProperty, 0.5f);
            circle.SetValue(ElnoRex.Controls.CircleShape.YProperty, 0.5f);
            return circle;
        }

        /// <summary>
        /// Shapes are appended, not replaced, so repeated calls on one view layer shapes in call
        /// order.
        /// </summary>
        private static void AddShape(ElnoRex.Controls.ShapesView view, ElnoRex.Controls.ShapeObject shape)
        {
            ((ICollection<ElnoRex.Controls.ShapeObject>)view.GetValue(ElnoRex.Controls.ShapesView.ShapesProperty)).Add(shape);
        }
    }
}
