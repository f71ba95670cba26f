/*
 * Keeps a numeric pad view fitted to its space: on each size change and each layout pass it
 * recomputes the inner layout height and the outer padding from the safe-area inset resource. It
 * answers rotation queries from its bound view model.
 */
using System;
using System.Linq;

using AppCommon;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NumPadPageView : ContentView , IRotatable
	{
        public NumPadPageView()
		{
            InitializeComponent();
            // Both this handler and LayoutChildren call SetVisible, so sizing follows resizes as
            // well as layout passes.
            base.SizeChanged += NumPadPageView_SizeChanged;                       
        }

        void NumPadPageView_SizeChanged(object sender, EventArgs e)
        {
            SetVisible();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            SetVisible();
        }

        public bool IsRotatable
        {
            get
            {
                var vm = BindingContext as MELSALIN.Model.ModelCommonUtil.NumPadVM;
                // Without a NumPadVM binding context, the view reports that it is not rotatable.
                return vm?.IsRotatable ?? false;
            }
        }

        public bool ShowNavBarWhenRotate
        {
            get
            {
                return false;
            }
        }

        public void SetVisible()
        {
            // Caps the layout at 400 and leaves 30 spare; for example, height 300 gives 270 and
            // height 600 gives 400.
            _layout.HeightRequest = Math.Min(400, Height - 30);
            bool isWideOriented = (Width > Height);

            var safeArea = Application.Current.Resources["SafeAreaInset"];
            var safeAreaThicness = new Thickness(0);
            // The resource may be a plain Thickness or a per-platform OnPlatform value; other
            // platforms or types keep a zero inset.
            if (safeArea is Thickness)
            {
                safeAreaThicness = (Thickness)safeArea;
            }
            else if (safeArea is OnPlatform<Thickness>)
            {
                var st = safeArea as OnPlatform<Thickness>;

                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        safeAreaThicness = st.iOS;
                        break;

                    case Device.Android:
                        safeAreaThicness = st.Android;
                        break;

                    default:
                        break;
                }
            }
            // In landscape the top inset is reused for left and right, with no top padding and the
            // bottom inset kept; portrait uses the inset as is.
            Padding = (isWideOriented) ? new Thickness(safeAreaThicness.Top, 0, safeAreaThicness.Top, safeAreaThicness.Bottom) : safeAreaThicness;
        }
    }
}
