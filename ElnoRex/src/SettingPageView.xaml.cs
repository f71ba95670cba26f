/*
 * XAML code-behind page whose constructor only builds the markup-defined visual tree.
 */
namespace ElnoRex.Views
{
    public partial class SettingPageView : AppCommon.Views.SettingPageViewBase
    {
        public SettingPageView()
        {
            InitializeComponent();
        }
    }
}
