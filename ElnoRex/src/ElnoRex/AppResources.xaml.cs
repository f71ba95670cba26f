using Xamarin.Forms;

namespace ElnoRex
{
    /// <summary>The application-wide values, styles and templates that App.xaml merges.</summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AppResources : ResourceDictionary
    {
        public AppResources()
        {
            InitializeComponent();
        }
    }
}
