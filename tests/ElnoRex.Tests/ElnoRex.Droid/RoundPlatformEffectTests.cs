/*
 * Attaches the rounding effect to a Forms button through a provider that hands it a native
 * AppCompat button, then inspects the native state-list background the effect built. The enabled
 * and disabled entries are told apart by the sign of the state-enabled attribute in each entry's
 * first key. Their gradient drawables are checked for colour, pixel corner radius, padding and
 * border.
 */
using System.Linq;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using ElnoRex.Droid.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ElnoRex.Tests.ElnoRexDroid {
    public class RoundPlatformEffectTests {
        // Hands the effect the native button, as a button renderer does.
        class Provider : IEffectControlProvider {
            readonly AppCompatButton _native;
            public Provider(AppCompatButton native) { _native = native; }
            public void RegisterEffect(Effect effect) => ((PlatformEffect)effect).SetControl(_native);
        }

        [Fact]
        public void RoundsTheButtonAndHalvesAlphaWhenDisabled() {
            var native = new AppCompatButton(new Android.App.Activity());
            var button = new Button { BackgroundColor = Color.Red, BorderRadius = 20, BorderWidth = 1 };
            button.EffectControlProvider = new Provider(native);
            // The provider is set before the effect is added, so adding it is what attaches it;
            // the background is read right after with no further step.
            button.Effects.Add(new RoundPlatformEffect());

            var states = ((StateListDrawable)native.Background).States;
            var enabled = (GradientDrawable)states.Single(s => s.Key[0] == Android.Resource.Attribute.StateEnabled).Value;
            // A negated attribute id is Android's mark for the attribute being false, so this
            // entry is the disabled look.
            var disabled = (GradientDrawable)states.Single(s => s.Key[0] == -Android.Resource.Attribute.StateEnabled).Value;
            Assert.Equal(Color.Red.ToAndroid().ToArgb(), enabled.Color);
            Assert.Equal(Color.Red.MultiplyAlpha(0.5).ToAndroid().ToArgb(), disabled.Color);
            float density = native.Context.Resources.DisplayMetrics.Density;
            // The radius of 20 is in dp: at density 2 the drawable gets 40 pixels.
            Assert.Equal(20 * density, enabled.CornerRadius);
            // Side padding is half the radius, but never under 5 dp.
            Assert.Equal((int)(10 * density), native.PaddingStart);
            // Without a border colour the border is transparent.
            Assert.Equal(0, enabled.StrokeColor.A);
            Assert.Null(native.StateListAnimator);
        }
    }
}
