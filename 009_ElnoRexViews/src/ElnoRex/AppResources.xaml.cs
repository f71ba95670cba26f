using Xamarin.Forms;

namespace ElnoRex
{
    /// <summary>The application-wide values, styles and templates that App.xaml merges.</summary>
    public partial class AppResources : ResourceDictionary
    {
        public AppResources()
        {
            InitializeComponent();
        }
    }
}
