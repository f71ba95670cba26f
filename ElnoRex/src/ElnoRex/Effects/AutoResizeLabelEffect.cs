/*
 * Routing effect that ViewEffects attaches; its platform implementation is resolved by this id.
 */
using Xamarin.Forms;

namespace ElnoRex.Effects
{
	public class AutoResizeLabelEffect : RoutingEffect
	{
		public AutoResizeLabelEffect() : base("ElnoRex.Effects.AutoResizeLabelEffect")
		{
		}
    }
}
