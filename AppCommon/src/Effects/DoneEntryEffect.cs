/*
 * Routes to the platform effect registered under this id string; DoneViewHeight is a shared
 * constant of 44.
 */
using Xamarin.Forms;

namespace AppCommon.Effects
{
    public class DoneEntryEffect : RoutingEffect
    {
        public static readonly float DoneViewHeight = 44;
        public DoneEntryEffect() : base("AppCommon.Effects.DoneEntryEffect")
        {
        }
    }
}
