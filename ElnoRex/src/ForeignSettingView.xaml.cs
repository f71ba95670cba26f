/*
 * Code-behind for a page of switches bound to ForeignSettingItem entries: whenever a switch
 * disagrees with its item's Selected value, it is set back, so the item decides what each switch
 * shows.
 */
using Xamarin.Forms;
using MELSALIN.Model;

using Xamarin.Forms.Xaml;
using AppCommon.Views;
using static MELSALIN.Model.ForeignSetting;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForeignSettingView : PageViewBase
    {
        public ForeignSettingView()
        {
            InitializeComponent();
        }

        public ForeignSettingView(string title)
        {
            InitializeComponent();

            // Only this constructor sets the title; the parameterless one leaves _titleSub
            // unchanged.
            _titleSub.Value = title;
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            ForeignSettingVM fsvm = this.BindingContext as ForeignSettingVM;
            Switch fswitch = sender as Switch;
            ForeignSettingItem fitem = fswitch.BindingContext as ForeignSettingItem;
            if (fsvm == null || fswitch == null || fitem == null)
                return;

            // For example, Selected is false and the user switches on: IsToggled returns to false,
            // and the repeated event then finds matching values.
            if (fitem.Selected != e.Value)
            {
                fswitch.IsToggled = fitem.Selected;
            }
        }
    }
}
