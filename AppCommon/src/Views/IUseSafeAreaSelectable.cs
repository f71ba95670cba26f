/*
 * Contract for views that say whether they use the safe area.
 */
namespace AppCommon.Views
{
    public interface IUseSafeAreaSelectable
    {
        bool UseSafeArea { get; }
    }
}
