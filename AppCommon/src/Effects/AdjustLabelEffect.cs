/*
 * Routes to the platform effect registered under this id string; it has no settings.
 */
using Xamarin.Forms;

namespace AppCommon.Effects
{
    public class AdjustLabelEffect : RoutingEffect
    {
        public AdjustLabelEffect() : base("AppCommon.Effects.AdjustLabelEffect")
        {
        }
    }
}
