using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Merlyn.Trading.Chart;
using PLChart3;
using Pulsar;
using Pulsar.CFormat;
using Pulsar.Color;

using AppCommon.Controls;
using ExtUtilityForms;

namespace ElnoRex.Views {
    public partial class OrderDetailPageView : AppCommon.Views.OrderDetailPageViewBase {

		/// <summary>
		/// Partial page whose layout comes from its markup; both constructors must call
		/// InitializeComponent or the page stays empty.
		/// </summary>
		public OrderDetailPageView ()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// The title goes to the base page before the markup loads.
		/// </summary>
		public OrderDetailPageView(string title) : base(title) {
			InitializeComponent();
		}
	}
}
