/*
 * Marks indicator-selection setting views as rotatable, with the navigation bar kept visible.
 */
using Xamarin.Forms;

namespace AppCommon.Views
{
    public abstract class ChartSeleIndSettingPageBase : ContentView, IRotatable
    {
        public bool IsRotatable => true;

        public bool ShowNavBarWhenRotate => true;
    }
}
