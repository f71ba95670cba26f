/*
 * Routing effect that ViewEffects attaches; its platform implementation is resolved by this id.
 */
using Xamarin.Forms;

namespace ElnoRex.Effects
{
	public class RoundEffect : RoutingEffect
	{
		public RoundEffect() : base("ElnoRex.Effects.RoundEffect")
		{
		}
    }
}
