/*
 * Code-behind for a XAML order detail page; each constructor builds its layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Trading.Chart;

using AppCommon.Controls;

namespace ElnoRex.Views {
    public partial class OrderDetailPageView : AppCommon.Views.OrderDetailPageViewBase {

		public OrderDetailPageView ()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// The base constructor receives the title before the XAML layout loads.
		/// </summary>
		public OrderDetailPageView(string title) : base(title) {
			InitializeComponent();
		}
	}
}
