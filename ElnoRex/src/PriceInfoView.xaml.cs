/*
 * Code-behind for a XAML view derived from PriceInfoViewBase that adds no behaviour beyond
 * building its markup.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Xamarin.Forms;

using FFImageLoading.Forms;
using MisaNo.UI.Primitive;
using MELSALIN.Model;
using MELSALIN.Common;
using AppCommon.Views;
using ElnoRex.FS;

namespace ElnoRex.Views
{
	[Xamarin.Forms.Xaml.XamlFilePath("Views/PriceInfoView.xaml")]
	public partial class PriceInfoView : PriceInfoViewBase
	{
		public PriceInfoView()
		{
			// Loads the XAML content, so named elements exist only after this call.
			this.InitializeComponent();
		}

	}
}
