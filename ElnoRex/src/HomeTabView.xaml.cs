/*
 * Shows one of two layouts, _vertical or _horizontal, picked by the bindable Orientation property,
 * whose change callback makes exactly one visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabView : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, so an Orientation left at its Vertical
        /// default never runs it.
        /// </summary>
        public static readonly BindableProperty OrientationProperty =
          BindableProperty.Create("Orientation", typeof(StackOrientation), typeof(HomeTabView),
              defaultValue: StackOrientation.Vertical,
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: (bindable, oldvalue, newvalue) =>
              {
                  // Any value other than Vertical, such as Horizontal, shows _horizontal.
                  var vertical = (StackOrientation)newvalue == StackOrientation.Vertical;
                  var ctrl = (HomeTabView)bindable;
                  ctrl._vertical.IsVisible = vertical;
                  ctrl._horizontal.IsVisible = !vertical;
              }
          );
        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public HomeTabView()
        {
            // Creates the _vertical and _horizontal elements that the Orientation callback
            // toggles.
            InitializeComponent();
        }
    }
}
