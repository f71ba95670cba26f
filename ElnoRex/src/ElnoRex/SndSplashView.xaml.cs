/*
 * Hosts the splash view whose layout InitializeComponent loads from markup.
 */
using AppCommon.Controls;
using Xamarin.Forms;

namespace ElnoRex {
    public partial class SndSplashView : ContentView{

        public SndSplashView() {
            InitializeComponent();
        }
    }
}
