/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppCommon.Views.Setting
{
    public partial class BoolItemView : ContentView
    {
        /// <summary>
        /// InitializeComponent loads the XAML content, so named elements exist only after it runs.
        /// </summary>
        public BoolItemView() => InitializeComponent();
    }
}
