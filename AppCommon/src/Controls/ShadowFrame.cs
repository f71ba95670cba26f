/*
 * On Android only, the constructor sets both the border and background colors of the frame to
 * white.
 */
using Xamarin.Forms;

namespace AppCommon.Controls
{
    public class ShadowFrame : Frame
    {
        /// <summary>
        /// 解决安卓阴影丢失
        /// </summary>
        public ShadowFrame()
        {
            if (Device.RuntimePlatform == "Android"){
                BorderColor = Color.White;
                BackgroundColor = Color.White;
            }
        }
    }
}
