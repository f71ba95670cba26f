/*
 * Dims the area behind its content with a fading black overlay, driven by a bool subject set as
 * the binding context. True makes the view visible and able to take touches, then fades the
 * background alpha from 0.1 to 0.4. False fades the alpha from 0.4 to 0 and only then hides the
 * view and lets touches pass through. Dispose and Perge end the subscription.
 */
using System;

using Xamarin.Forms;
using MELSALIN.Common;

namespace AppCommon.Controls
{
    public partial class OverwrapView : ContentView, IDisposable
    {
        public OverwrapView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both fades share this name, so starting one aborts any fade still running.
        /// </summary>
        static readonly string _animKey = "Anim";
        static readonly uint _animDuration = 200;
        IDisposable _d;
        public void Dispose()
        {
            _d?.Dispose();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is CommonUtil.Subject<bool> v)
            {
                _d = v.AsObservable().WeakSubscribe((b) => {
                    var fromColor = Color.Black;
                    if (b)
                    {
                        this.IsVisible = true;
                        this.InputTransparent = false;
                        var animation = new Animation((v1) => this.BackgroundColor = fromColor.MultiplyAlpha(v1), 0.1, 0.4);
                        this.Animate(_animKey, animation, 16, _animDuration);
                    }
                    else
                    {
                        var animation = new Animation((v1) => this.BackgroundColor = fromColor.MultiplyAlpha(v1), 0.4, 0);
                        // An aborted fade-out reports cancelled, so a quick true after false
                        // leaves the view visible under the new fade-in instead of hiding it.
                        this.Animate(_animKey, animation, 16, _animDuration, finished: (_, cancelled) => {
                            if (cancelled)
                                return;
                            this.IsVisible = false;
                            this.InputTransparent = true;
                        });
                    }
                });
            }
        }
        public void Perge()
        {
            this.UnapplyBindings();
            this.Content = null;
            _d?.Dispose();
        }
    }
}
