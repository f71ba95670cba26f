using Xamarin.Forms;
using AppCommon.Effects;

namespace AppCommon.Controls
{
    /// <summary>
    /// A button whose text shrinks to fit it, the way AdjustLabel does for labels: it carries an
    /// AdjustButtonEffect (minimum font size 9), which the platform effect reads. ElnoRex's number
    /// pad names it.
    /// </summary>
    public class AdjustButton : Button
    {
        public AdjustButton()
        {
            Effects.Add(new AdjustButtonEffect());
        }
    }
}
