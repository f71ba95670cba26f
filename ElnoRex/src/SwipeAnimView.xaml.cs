/*
 * Plays a repeating swipe hint on img: whenever the view gets a size while visible, it resets
 * img's position and starts a three-second cycle that slides right and back, fades out, then
 * restarts itself until Dispose aborts it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwipeAnimView : ContentView, IDisposable
    {
        public SwipeAnimView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (IsVisible && Width>0)
            {
                img.TranslationX = 0;   // reset
                animate();
            }
        }
        private void animate()
        {
            var dist = 100.0;
            var anim = new Animation();

            img.Opacity = 1;

            var anim1 = new Animation(d => img.TranslationX = d, 0, dist, Easing.Linear);
            var anim2 = new Animation(d => img.TranslationX = d, dist, 0, Easing.Linear);
            var anim3 = new Animation(d => img.Opacity = d, 1, 0, Easing.Linear);

            // Of the 3000 ms run, sliding out and back take 900 ms each and the fade takes 150 ms;
            // img then stays invisible for 1050 ms until the next cycle resets opacity.
            anim.Add(0, 0.3, anim1);
            anim.Add(0.3, 0.6, anim2);
            anim.Add(0.6, 0.65, anim3);

            anim.Commit(img, "Loop", 16, 3000, Easing.Linear, (v, b) =>
            {
                // A false flag means the run was not aborted, so the cycle repeats.
                if (!b)
                    animate();
            });
        }
        void IDisposable.Dispose()
        {
            img.AbortAnimation("Loop");
        }
    }
}
