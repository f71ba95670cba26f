/*
 * Shows one of two subviews according to the bound view model's mail setting type, keeping one
 * subscription that is replaced on each rebinding and released on close.
 */
using System;
using AppCommon;
using AppCommon.Converters;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.FS;
using MELSALIN.Model;
using System.Reactive.Linq;
using System.Reactive;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SimpleMailSettingPageView : PageViewBase, IOnClose
	{
		public SimpleMailSettingPageView()
		{
			InitializeComponent();
			_titleSub.Value = "メール通知";
		}

		IDisposable _contentDisp = null;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = (SimpleMailSettingVM)this.BindingContext;
			if (vm != null)
			{
				// Drops the previous view model's subscription first, so a replaced view model can
				// no longer switch the view.
				this.DisposeIfNeedBe();

				_switchView.CurrentView = _g;
				this._contentDisp = vm.MailType.AsObservable().WeakSubscribe(mt => {
					switch (mt) 
					{
						case MELSALIN.Model.MailSettingType.Genbutsu: _switchView.CurrentView = _g; break;
						case MELSALIN.Model.MailSettingType.Other: _switchView.CurrentView = _o; break;
						// Any type other than Other falls back to _g.
						default: _switchView.CurrentView = _g; break;
					}
				});
			}
		}

		#region IOnClose implementation

		public void OnClose()
		{
			this.DisposeIfNeedBe();
		}

		#endregion

		void DisposeIfNeedBe()
		{
			this._contentDisp?.Dispose();
			// Clearing the field makes a second call harmless.
			this._contentDisp = null;
		}
	}
}
