/*
 * Indicator dot for one walk-through page, showing the accent color while it is current and white
 * otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThroughIndexView : ContentView
    {
        private bool _isCurrent = false;

        public WalkThroughIndexView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Flips the dot rather than setting it. Two calls on the same dot cancel out, so a
        /// repeated index keeps it highlighted.
        /// </summary>
        public void ToggleCurrent()
        {
            this._isCurrent = !this._isCurrent;
            if (this._isCurrent)
            {
                _circle.BackgroundColor = AppCommon.UIUtil.ToColor("AccentColor");
            }
            else
            {
                _circle.BackgroundColor = Color.White;
            }
        }
    }
}
