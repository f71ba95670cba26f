/*
 * Routing effect whose platform implementation is resolved by the id string passed to the base
 * constructor.
 */
using Xamarin.Forms;

namespace ElnoRex.Effects
{
	public class SwitchColorEffect: RoutingEffect
	{
		public SwitchColorEffect () : base("ElnoRex.Effects.SwitchColorEffect")
		{
		}
	}
}
