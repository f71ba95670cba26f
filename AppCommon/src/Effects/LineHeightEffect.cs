/*
 * Routes to the platform effect registered under this id string; Multiple defaults to 1.5.
 */
using Xamarin.Forms;

namespace AppCommon.Effects
{
    public class LineHeightEffect : RoutingEffect
    {
        public float Multiple { get; set; } = 1.5f;

        public LineHeightEffect() : base("AppCommon.Effects.LineHeightEffect")
        {
        }
    }
}
