/*
 * Declares a view that inherits everything from OPTBtnViewBase without adding behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FF = FFImageLoading;

namespace ElnoRex.Views
{
    public class TestBtn : AppCommon.Views.OPTBtnViewBase
    {
        /// <summary>
        /// Only the base class's parameterless constructor runs.
        /// </summary>
        public TestBtn()
        {
        }
    }
}
