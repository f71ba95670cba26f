/*
 * Connects a chart control to the chart settings of a SimpleSymbolDetailVM binding context and
 * passes selected news items to its news view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleSymbolDetailView : ContentView
    {

		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();
			// Any other binding context leaves the chart unbound.
			if (BindingContext is FS.SimpleSymbolDetailVM symD) {
				var chSetting = symD.ChartSet;

				_chartView.Bind(chSetting.ChartWrap, chSetting.TouchMgr);
				_chartView.SetColorPattern("Light");

				chSetting.Controller.Chart.ChDataPlot = Trading.Chart.Proto.Util.lineFillPlot(3.0, chSetting.Controller.Chart.ColorF);
			}
		}
		private void NewsItemSelected(object sender, SelectedItemChangedEventArgs e) {
			// Clearing the selection at the end raises this handler again with null, and returning
			// here ignores that call.
			if (e.SelectedItem == null)
				return;

			if (this.BindingContext is FS.SimpleSymbolDetailVM symVM) {
				if (e.SelectedItem is MELSALIN.Model.KVOwner nView) {
					symVM.NewsVM.ToNewsDetail(nView);
				}
			}
			((ListView)sender).SelectedItem = null;
		}

	}
}
