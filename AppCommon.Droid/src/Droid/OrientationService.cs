/*
 * Sets the orientation of the activity in MainActivityBase.Current, writing RequestedOrientation
 * only when it differs from the target, so repeated calls change nothing. Current must be set
 * before either method runs.
 */
namespace AppCommon.Droid
{
    public class OrientationService : IOrientation
    {
        public void SetAll()
        {
            var _current = MainActivityBase.Current;
            if (_current.RequestedOrientation != Android.Content.PM.ScreenOrientation.Unspecified)
            {
                _current.RequestedOrientation = Android.Content.PM.ScreenOrientation.Unspecified;
            }
        }

        public void SetPortrait()
        {
            var _current = MainActivityBase.Current;
            if (_current.RequestedOrientation != Android.Content.PM.ScreenOrientation.SensorPortrait)
            {
                _current.RequestedOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait;
            }
        }
    }
}
