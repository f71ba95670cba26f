/*
 * Routes to the platform effect registered under this id string; MinimumFontSize defaults to 9.
 */
using Xamarin.Forms;

namespace AppCommon.Effects
{
    public class AdjustButtonEffect : RoutingEffect
    {
        public float MinimumFontSize { get; set; } = 9;

        public AdjustButtonEffect() : base("AppCommon.Effects.AdjustButtonEffect")
        {
        }
    }
}
