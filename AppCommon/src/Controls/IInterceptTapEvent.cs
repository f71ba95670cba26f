/*
 * Contract for a settable flag on whether a view intercepts taps.
 */
namespace AppCommon.Controls
{
    public interface IInterceptTapEvent
    {
        bool InterceptTapEvent { get; set; }
    }
}
