/*
 * Xamarin.Forms content view with no logic beyond loading its layout declared in XAML.
 */
using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace ElnoRex.Views.OrderPanels
{
    public partial class E0009View : ContentView
    {
        public E0009View() : base()
        {
            InitializeComponent();
        }
    }
}
