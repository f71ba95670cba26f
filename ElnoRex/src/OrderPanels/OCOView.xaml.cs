/*
 * Xamarin.Forms view whose content comes entirely from its XAML markup.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;

namespace ElnoRex.Views.OrderPanels
{
    public partial class OCOView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared controls; without it the view is empty.
        /// </summary>
        public OCOView() => InitializeComponent();
    }
}
