/*
 * Builds a tab button from the static ContentF factory when one is set, otherwise from a
 * "CustomTabButton" control template, preferring the application's resources over the view's own.
 * Taps raise Tapped. A view-model holds index, name, normal and active images, and an active-state
 * subject.
 */
using AppCommon.Converters;
using System;
using static MELSALIN.Common.CommonUtil;
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public partial class CustomTabButton : ContentView
    {
        public CustomTabButton()
        {
            InitializeComponent();
            // ContentF is static, so it must be assigned before construction and applies to every
            // button built afterward.
            if (ContentF != null)
                Content = ContentF();
            else
                ControlTemplate = Application.Current.Resources.ContainsKey("CustomTabButton") ? Application.Current.Resources["CustomTabButton"] as ControlTemplate : Resources["CustomTabButton"] as ControlTemplate;
        }

        public static Func<View> ContentF { get; set; }

        public event Action Tapped;

        void TapGestureRecognizer_OnTapped(object sender, EventArgs e) => Tapped?.Invoke();
    }

    public class CustomTabButtonVM
    {
        public int Index { get; set; }
        public Subject<bool> IsActiveSub { get { return _isActiveSub; } }
        public string Name { get; set; }
        public ImageSource ImageSource { get; set; }
        public ImageSource ActiveImageSource { get; set; }

        /// <summary>
        /// Created with false, so tabs start inactive.
        /// </summary>
        Subject<bool> _isActiveSub = new Subject<bool>(false);
    }
}
