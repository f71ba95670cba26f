/*
 * Builds this ranking page's navigation-bar buttons from a bound RankingContainerViewModel: a
 * refresh button that calls Reload, plus a leading security-type button while ChangeSecTCmd can
 * execute. Changes in the command's CanExecute state rebuild the bar, and closing the page
 * detaches that handler and closes the child ranking view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using AppCommon.Views;
using MELSALIN.Common;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankingContainerPageView : PageViewBase, ICompositeView
    {
		IDisposable _currentVmDisp;
		public IEnumerable<object> CandidateVMs
		{
			get
			{
				var c = BindingContext as RankingContainerViewModel;
				if (c != null)
					return c.RankingVms;
				// Returns an empty sequence rather than null when no ranking view model is bound,
				// so callers can always enumerate.
				return new object[] { };
			}
		}

		public RankingContainerPageView()
		{
			InitializeComponent();
			this._titleSub.Value = "ランキング";
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var vm = BindingContext as RankingContainerViewModel;
			if (vm == null)
				return;
			SetNavBtn();
			// Removing before adding keeps a single handler attached if the same view model is
			// bound again.
			vm.ChangeSecTCmd.CanExecuteChanged -= ChangeSecTCmd_CanExecuteChanged;
			vm.ChangeSecTCmd.CanExecuteChanged += ChangeSecTCmd_CanExecuteChanged;
		}

		void ChangeSecTCmd_CanExecuteChanged(object sender, EventArgs e)
		{
			SetNavBtn();
		}

		void SetNavBtn()
		{
			var vm = BindingContext as RankingContainerViewModel;
			if (vm == null)
				return;
			var l = new List<NavigateBarButton> { new NavigateBarButton { Text = "更新", Command = new Command(vm.Reload), Icon = new FileImageSource { File = "refresh.png" } } };
			if (vm.ChangeSecTCmd.CanExecute(null))
				l.Insert(0, new BindableNavigateBarButton
				{
					ImageOb = vm.CurrentVmSub.AsObservable().Select(vm1 => SecTToImageSource(vm1.SecurityType)),
					Command = vm.ChangeSecTCmd,
					Template = Resources["secTChangeBtnFace"] as ControlTemplate,
				});
			_navBtnSub.Value = l.ToArray();
		}

		FileImageSource SecTToImageSource(SecT secT)
		{
			var flag = new ElnoRex.Converters.SecTFlagConverter().Convert(secT, null, null, null) as string;
			return new Xamarin.Forms.FileImageSource { File = flag };
		}

		public void OnClose()
		{
			DisposeIfNeedBe();
		}

		void DisposeIfNeedBe()
		{
			_currentVmDisp?.Dispose();
			_currentVmDisp = null;

			var vm = BindingContext as RankingContainerViewModel;
			if (vm != null)
				vm.ChangeSecTCmd.CanExecuteChanged -= ChangeSecTCmd_CanExecuteChanged;

			// Closing the container also closes the embedded ranking view.
			_RankingPageView.OnClose();
		}
    }
}
