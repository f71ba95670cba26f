using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    /// <summary>
    /// The notices page (App.SetVMToView: InformationViewModel); its behaviour is InformationPageViewBase's.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationPageView : AppCommon.Views.InformationPageViewBase {
        public InformationPageView() {
            InitializeComponent();
        }
    }
}
