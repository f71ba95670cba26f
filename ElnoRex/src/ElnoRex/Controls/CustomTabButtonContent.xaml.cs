/*
 * Drives a tab button from a bound CustomTabButtonVM. Each binding-context change tears down
 * earlier hooks, subscribes to the view model's active flag and to the static color-pattern event,
 * and fills in the label and both images. Either signal runs SetColor, which shows one image and
 * picks colors from application resources by the active flag.
 */
using System;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Util;
using AppCommon.Utils;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTabButtonContent : Grid
    {
        /// <summary>
        /// Removes the static ColorPatternChanged handler added for the current view model.
        /// </summary>
        Action _disposeF;
        IDisposable _subDispose;

        public CustomTabButtonContent()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Teardown comes first so that repeated context changes do not stack extra handlers.
            _disposeF?.Invoke();
            _subDispose?.Dispose();
            _disposeF = null;
            _subDispose = null;

            base.OnBindingContextChanged();

            if (BindingContext is CustomTabButtonVM vm) {
                _subDispose = FSharpUtil.Subscribe<bool>(vm.IsActiveSub, _ => SetColor());
                ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
                _disposeF = () => ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;

                label.Text = vm.Name;
                inActiveTImg.Source = vm.ImageSource;
                activeTImg.Source = vm.ImageSource;
            }
        }

        void ColorPatternUtil_ColorPatternChanged (string name, System.Collections.Generic.Dictionary<string, Xamarin.Forms.Color> pattern) 
        {
            SetColor();
        }

        void SetColor ()
        {
            if (BindingContext is CustomTabButtonVM vm) {
                inActiveTImg.IsVisible = !vm.IsActiveSub.Value;
                activeTImg.IsVisible = vm.IsActiveSub.Value;

                // If the resource value is not a Color, this cast throws.
                label.TextColor = (Color)Application.Current.Resources[vm.IsActiveSub.Value ? "TabBarAccentColor" : "ContentMainColor"];
                boxView.BackgroundColor = (Color)Application.Current.Resources[vm.IsActiveSub.Value ? "TabBarAccentColor" : "TabBarBgColor"];
            }
        }
    }
}
