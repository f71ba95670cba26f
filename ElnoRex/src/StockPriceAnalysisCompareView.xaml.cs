/*
 * Code-behind for a Xamarin.Forms view: tapping flips _switchViewJisseki between _tsukisuu and
 * _rieki through the isView1j flag, and each new binding context shows _tsukisuu again.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockPriceAnalysisCompareView : ContentView {

        bool isView1ac = true;
        bool isView1j = true;

        public StockPriceAnalysisCompareView()
        {
            InitializeComponent ();
        }

		protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged ();

            _switchViewJisseki.CurrentView = _tsukisuu;
        }

        void JissekiGridTapped(object sender, System.EventArgs e)
        {
            // Starting from true, the first tap shows _rieki and the next tap returns to
            // _tsukisuu.
            isView1j = !isView1j;
            _switchViewJisseki.CurrentView = isView1j ? _tsukisuu : _rieki;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Logs the current laid-out height of _test.
            MELSALIN.Common.Log.info( "@@@@@@@@@@@@@@@@@@@@@@@@" + _test.Height.ToString());
        }
    }
}
