/*
 * Sets up a page whose logout controls and last-login text follow the login manager's current
 * user, with updates made on the main thread.
 */
using System;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SimpleMorePageView : PageViewBase
	{
		IDisposable _userD;
		public SimpleMorePageView()
		{
			InitializeComponent ();
			_titleSub.Value = "その他";

            listView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null; //iosのselected行が残る問題改善
            };

			var lm = MELSALIN.Services.resolve<MELSALIN.Model.CommonServices.ILoginMgr>();
			_userD = lm.CurrentUserOb.WeakSubscribe(user => {

				// Control changes are queued to the UI thread, whichever thread the user callback
				// arrives on.
				Device.BeginInvokeOnMainThread(()=>{
					// One flag sets the visibility of all three controls, so they show or hide
					// together.
					var v = MELSALIN.Model.ModelCommonUtil.isAccUser (user);
					_logoutHeightLabel.IsVisible = v;
					_logoutGrid.IsVisible = v;
					_lastLoginTime.IsVisible = v;
					_lastLoginTime.Text = AppCommon.Util.Util.LastLoginTimeS(user);
				});
			});
		}
	}
}
