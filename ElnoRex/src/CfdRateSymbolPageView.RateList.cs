using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    // What the pieces of CfdRateSymbolPageView call: the list field and the row
    // loader of the code-built layout (CfdRateSymbolPageView.PageLayout.xaml.cs), the XAML path of that layout for
    // when a Views/CfdRateSymbolPageView.xaml exists (there is none), and the delayed switch the
    // constructor (CfdRateSymbolPageView.EditPopupSwitch.xaml.cs) builds.
    public partial class CfdRateSymbolPageView
    {
        ListView list;
        MELSALIN.Model.DelaySwitchInfo _cvOn;

        void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(CfdRateSymbolPageView));
            list = this.FindByName<ListView>("list");
        }

        // Each row of the list is the rate cell of CfdRateSymbolPageView.RateCell.xaml.cs.
        sealed class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal CfdRateSymbolPageView root;

            internal object LoadDataTemplate() => root.CreateRateCell();
        }
    }
}
