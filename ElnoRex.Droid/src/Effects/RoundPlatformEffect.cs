/*
 * Replaces the background of an Android AppCompat button with a state-list drawable built from two
 * gradient drawables, one for the enabled state and one for the disabled state, so that the Forms
 * button's background color, corner radius and border draw as a rounded rectangle. OnAttached
 * saves the native button's background, animator and tint. It clears the animator and tint on
 * newer SDK levels, builds the wrapper, runs the three Update methods and then installs the
 * drawable. While the wrapper exists, OnElementPropertyChanged reruns the Update method that
 * matches the changed property. OnDetached disposes the wrapper and clears the stored references.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ElnoRex.Droid.Effects
{
    public class RoundPlatformEffect : PlatformEffect
    {
        /// <summary>
        /// Stays null until OnAttached builds it and becomes null again after OnDetached, so the
        /// property handler uses it to tell whether the effect is active.
        /// </summary>
        private DrawableWrapper Shape;
        private Xamarin.Forms.Button FormsButton;
        private AndroidX.AppCompat.Widget.AppCompatButton NativeButton;
        private Android.Graphics.Drawables.Drawable OrgBackground;
        private object OrgStateListAnimator;
        private Android.Content.Res.ColorStateList OrgBackgroundTint;

        protected override void OnAttached()
        {
            // Only AppCompat buttons are styled; for any other control every field stays null, so
            // later property changes do nothing.
            NativeButton = (Control as AndroidX.AppCompat.Widget.AppCompatButton);

            if (NativeButton == null)
            {
                return;
            }
            FormsButton = (Element as Xamarin.Forms.Button);

            // Horizontal padding is half the radius, but never less than 5 units, both converted
            // to pixels. For example, a radius of 20 gives 10, and a radius of 6 gives 3, which is
            // raised to 5. Vertical padding is set to zero.
            int padding = Math.Max((int)Control.Context.ToPixels(FormsButton.BorderRadius / 2), (int)Control.Context.ToPixels(5));
            NativeButton.SetPadding(padding, 0, padding, 0);

            OrgBackground = NativeButton.Background;

            // The button's state-list animator is saved and removed only when the SDK level is
            // above 21.
            if ((int)Android.OS.Build.VERSION.SdkInt > 21)
            {
                OrgStateListAnimator = NativeButton.StateListAnimator;
                NativeButton.StateListAnimator = null;
            }

            // This is to workaround the bug to get rid of built-in tint color
            // See https://stackoverflow.com/questions/52620999/tinting-button-background-using-programmatically-generated-shapes
            if ((int)Android.OS.Build.VERSION.SdkInt > 23)
            {
                OrgBackgroundTint = NativeButton.SupportBackgroundTintList;
                NativeButton.SupportBackgroundTintList = null;
            }

            Shape = new DrawableWrapper();
            Shape.SetShape(ShapeType.Rectangle);

            // These calls need Shape to exist and must run before the drawable is assigned, so the
            // button's first draw is already fully styled.
            UpdateBackgroundColor();
            UpdateBorderRadius();
            UpdateBorder();

            NativeButton.Background = Shape.GetDrawable();
        }

        protected override void OnDetached()
        {
            Shape?.Dispose();

            FormsButton = null;
            NativeButton = null;
            OrgBackground = null;

            if ((int)Android.OS.Build.VERSION.SdkInt > 21)
            {
                OrgStateListAnimator = null;
            }
            OrgBackgroundTint = null;

            Shape = null;
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(e);
            // Shape is null when the control was not an AppCompat button or after detaching, and
            // then changes are ignored.
            if (Shape == null)
            {
                return;
            }
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
            {
                UpdateBackgroundColor();
            }
            else if (e.PropertyName == Xamarin.Forms.Button.BorderRadiusProperty.PropertyName)
            {
                UpdateBorderRadius();
            }
            else if (e.PropertyName == Xamarin.Forms.Button.BorderWidthProperty.PropertyName)
            {
                // Border width and border color feed one stroke, so a change to either one
                // reapplies both.
                UpdateBorder();
            }
            else if (e.PropertyName == Xamarin.Forms.Button.BorderColorProperty.PropertyName)
            {
                UpdateBorder();
            }
        }

        /// <summary>
        /// With the default color, both states are white. Otherwise the disabled state uses the
        /// same color at half its alpha, so an opaque color at alpha 1.0 becomes 0.5.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            var backgroundColor = Android.Graphics.Color.White;
            var backgroundColorDisabled = Android.Graphics.Color.White;
            if (FormsButton.BackgroundColor != Xamarin.Forms.Color.Default)
            {
                backgroundColor = FormsButton.BackgroundColor.ToAndroid();
                backgroundColorDisabled = FormsButton.BackgroundColor.MultiplyAlpha(0.5).ToAndroid();
            }

            // A positive StateEnabled entry selects the enabled drawable and the negated entry
            // selects the not-enabled one, each paired with the color at the same index.
            Shape.SetColor(
                new int[][] {
                    new int[]{ Android.Resource.Attribute.StateEnabled},
                    new int[]{-Android.Resource.Attribute.StateEnabled}
                },
                new int[] { (int)backgroundColor, (int)backgroundColorDisabled });
        }
        private void UpdateBorderRadius()
        {
            // BorderRadius is converted from device-independent units to pixels, and the same
            // radius goes to both state drawables.
            var radius = (float)Control.Context.ToPixels(FormsButton.BorderRadius);
            Shape.SetCornerRadius(radius);
        }
        private void UpdateBorder()
        {
            // The default border color becomes transparent, so the stroke is invisible while its
            // width is still applied.
            var borderColor = FormsButton.BorderColor == Xamarin.Forms.Color.Default
                            ? Xamarin.Forms.Color.Transparent
                            : FormsButton.BorderColor;
            var borderWidth = (int)Control.Context.ToPixels(FormsButton.BorderWidth);
            Shape.SetStroke(borderWidth, borderColor.ToAndroid());
        }

        class DrawableWrapper : IDisposable
        {
            private StateListDrawable stateList;
            private GradientDrawable gdEnabled;
            private GradientDrawable gdDisabled;

            public DrawableWrapper()
            {
                stateList = new StateListDrawable();
                gdEnabled = new GradientDrawable();
                gdDisabled = new GradientDrawable();
                // A StateListDrawable uses the first state set that matches. A view is either
                // enabled or not, so one of these two entries always applies.
                stateList.AddState(new int[] { global::Android.Resource.Attribute.StateEnabled }, gdEnabled);
                stateList.AddState(new int[] { -global::Android.Resource.Attribute.StateEnabled }, gdDisabled);
            }

            private void AllStateAction(Action<GradientDrawable> act)
            {
                act.Invoke(gdEnabled);
                act.Invoke(gdDisabled);
            }

            public void SetShape(Android.Graphics.Drawables.ShapeType shape)
            {
                AllStateAction(gd => gd.SetShape(shape));
            }

            /// <summary>
            /// Sets the fill of one state; any value other than the two enabled-state codes is
            /// ignored.
            /// </summary>
            public void SetStateColor(int state, int argb)
            {
                if (global::Android.Resource.Attribute.StateEnabled == state)
                {
                    gdEnabled.SetColor(argb);
                }
                else if (-global::Android.Resource.Attribute.StateEnabled == state)
                {
                    gdDisabled.SetColor(argb);
                }
            }

            public void SetColor(int[][] states, int[] colors)
            {
                // Only the first entry of each state array is read, and colors needs at least as
                // many entries as states; states that match neither code are skipped.
                for (int i = 0; i < states.Length; ++i)
                {
                    int state = states[i][0];
                    int argb = colors[i];
                    if (global::Android.Resource.Attribute.StateEnabled == state)
                    {
                        gdEnabled.SetColor(argb);
                    }
                    else if (-global::Android.Resource.Attribute.StateEnabled == state)
                    {
                        gdDisabled.SetColor(argb);
                    }
                }
            }

            public void SetCornerRadius(float radius)
            {
                AllStateAction(gd => gd.SetCornerRadius(radius));
            }

            public void SetStroke(int width, Android.Graphics.Color color)
            {
                AllStateAction(gd => gd.SetStroke(width, color));
            }

            public Android.Graphics.Drawables.Drawable GetDrawable()
            {
                return stateList;
            }

            public void Dispose()
            {
                // Disposes both gradient drawables and then the state list that holds them.
                AllStateAction(gd => gd?.Dispose());
                stateList?.Dispose();
            }
        }
    }
}
