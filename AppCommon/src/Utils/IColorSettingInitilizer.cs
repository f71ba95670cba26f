/*
 * Contract for a single call that sets up color settings.
 */
namespace AppCommon.Utils
{
    public interface IColorSettingInitilizer
    {
        void InitColorSettings();
    }
}
