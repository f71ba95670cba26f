/*
 * Builds the page at runtime from its XAML markup, then binds the named overlay element to the
 * oWrapV field, which stays unset until this loading method has run.
 */
using FFImageLoading.Forms;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AppCommon.Controls;
using AppCommon.Views;
using MisaNo.UI.Primitive;
using Trading.Chart;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlFilePath("Views/OrderDetailPageView.xaml")]
	public partial class OrderDetailPageView: AppCommon.Views.OrderDetailPageViewBase
	{
		[global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		OverwrapView oWrapV;

		private void __InitComponentRuntime ()
		{
			// The markup must be parsed first, because named elements only exist for FindByName
			// afterwards.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(OrderDetailPageView));
			oWrapV = this.FindByName<global::AppCommon.Controls.OverwrapView> ("oWrapV");
		}
	}
}
