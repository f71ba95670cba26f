/*
 * Code-behind for a menu list page: the constructor applies an app-level item template when one
 * exists and clears list selection after each tap, a MorePageVM binding context adds one edit
 * button bound to its command, and a click handler logs out through a resolved login manager.
 */
using System;
using static MELSALIN.Model.CommonServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;


namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MorePageView : PageViewBase
    {
        public MorePageView()
        {
            InitializeComponent();

            // Without this key the list keeps whatever template InitializeComponent gave it.
            if (Application.Current.Resources.ContainsKey("MoreItemTemplate"))
            {
                listView.ItemTemplate = Application.Current.Resources["MoreItemTemplate"] as DataTemplate;
            }

            _titleSub.Value = "その他メニュー";

            // Resetting the selection to null lets the same row be selected again on the next tap.
            listView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null; //reset Item
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context type leaves the button value unchanged.
            if (BindingContext is MorePageVM mpVM)
            {
                _navBtnSub.Value =  new []
                {
                    new NavigateBarButton()
                    {
                        Text = "編集",
                        Command = mpVM.ShowOrderEditorCommand,
                        Icon = new FileImageSource
                        {
                            File = "setting.png"
                        }
                    }
                };
            }
        }

        private void Logout_OnClicked(object sender, EventArgs e)
        {
            ILoginMgr loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            loginMgr.Logout();
        }

      
    }
}
