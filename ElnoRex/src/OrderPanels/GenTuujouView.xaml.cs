/*
 * Backs a Xamarin.Forms view whose only setup is loading its XAML layout.
 */
using System.Reactive.Subjects;
using Xamarin.Forms;

namespace ElnoRex.Views.OrderPanels {
		public partial class GenTuujouView : ContentView {
		public GenTuujouView() {
			// Builds the XAML-declared controls; their named fields stay null until this runs.
			InitializeComponent();
		}
    }
}
