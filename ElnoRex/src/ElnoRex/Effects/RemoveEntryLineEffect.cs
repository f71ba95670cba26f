/*
 * Routing effect that ViewEffects attaches; its platform implementation is resolved by this id.
 */
using Xamarin.Forms;

namespace ElnoRex.Effects
{
	public class RemoveEntryLineEffect : RoutingEffect
	{
		public RemoveEntryLineEffect() : base("ElnoRex.Effects.RemoveEntryLineEffect")
		{
		}
    }
}
