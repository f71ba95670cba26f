/*
 * Code-behind for a page that sets its subtitle on construction and, once bound to a SetJrNISAVM,
 * shows one left navigation button with a back icon that runs the view model's CloseCmd.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;

namespace ElnoRex.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SetJrNISAPageView : AppCommon.Views.PageViewBase {
        public override bool HasOriginalCloseBtn { get => true; }

		public SetJrNISAPageView () {
			InitializeComponent ();
            this._titleSub.Value = "ジュニアNISA切替";
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context leaves the left buttons unchanged, and each rebind to a
            // SetJrNISAVM replaces the whole button array.
            if (this.BindingContext is MELSALIN.Model.SetJrNISAVM vm)
            {
                this._navLBtnSub.Value = new NavigateBarButton[] {
                        new NavigateBarButton() { Command = vm.CloseCmd, Icon = new FileImageSource() { File = "back.png" } },
                    };
            }
        }
    }
}
