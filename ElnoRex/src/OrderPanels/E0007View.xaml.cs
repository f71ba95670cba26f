/*
 * Xamarin.Forms content view whose constructor only loads its layout declared in XAML.
 */
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElnoRex.Views.OrderPanels;

namespace ElnoRex.Views.OrderPanels
{
    public partial class E0007View : ContentView
    {
        public E0007View() : base()
        {
            // Builds the controls declared in the paired XAML file; without this call the view
            // stays empty.
            InitializeComponent();
        }
    }
}
