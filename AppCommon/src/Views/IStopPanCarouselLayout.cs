/*
 * Contract asking whether a touch at a point should stop panning.
 */
namespace AppCommon.Views
{
    public interface IStopPanCarouselLayout
    {
        bool StopPan(double touchX, double touchY);
    }
}
