/*
 * Android dependency-service implementation that runs the shared
 * ColorPatternUtil.InitColorSettings delegate when one is assigned and otherwise does nothing.
 */
using AppCommon.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(AppCommon.Droid.Helper.ColorInitilizer))]

namespace AppCommon.Droid.Helper
{
    class ColorInitilizer : IColorSettingInitilizer
    {
        public void InitColorSettings()
        {
            if (ColorPatternUtil.InitColorSettings != null)
            {
                ColorPatternUtil.InitColorSettings();
            }
        }
    }
}
