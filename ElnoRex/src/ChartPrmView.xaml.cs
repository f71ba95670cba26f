/*
 * Exposes the slider declared in this view's XAML to the base view class through an overridden
 * property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChartPrmView : AppCommon.Views.ChartPrmViewBase
	{
		protected override Slider slider_
		{
			get
			{
				// The slider field is generated from the XAML and stays null until
				// InitializeComponent runs.
				return slider;
			}
		}

		public ChartPrmView()
		{
			InitializeComponent();
		}
	}
}
