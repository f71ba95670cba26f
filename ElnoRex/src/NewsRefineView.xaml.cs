/*
 * A news-search page that sets its subtitle when built, then, once a NewsRefineVM becomes its
 * binding context, fills the right and left navigation-bar slots with buttons bound to that
 * model's OK and cancel commands.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using MELSALIN.Model;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsRefineView : AppCommon.Views.PageViewBase
	{
		public override bool HasOriginalCloseBtn { get { return true; } }

		public NewsRefineView ()
		{
			InitializeComponent ();
			_titleSub.Value = "ニュース検索";
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			var vm = BindingContext as MELSALIN.Model.NewsRefineVM;
			// A null or other context returns early, leaving any buttons set earlier in place.
			if (vm == null) return;

			// Each new view model replaces the arrays, so the buttons always target the current
			// model's commands.
			_navBtnSub.Value = new AppCommon.Views.NavigateBarButton[] { 
				new AppCommon.Views.NavigateBarButton () { Text = "完了", Command = vm.OkCmd },
			};
			_navLBtnSub.Value = new AppCommon.Views.NavigateBarButton[] { 
				new AppCommon.Views.NavigateBarButton () { Text = "キャンセル", Command = vm.CancelCmd },
			};
		}
	}
}
