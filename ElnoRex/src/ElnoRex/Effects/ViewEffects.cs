/*
 * Defines attached bool properties that turn view effects on or off from markup: round, entry line
 * removal, label auto-resize, section header top padding removal, and a tap color behavior for
 * buttons. Each change handler adds a new effect or behavior when set true, removes the first
 * matching one when set false, and ignores objects that are not Views. ColorTo, which TapBehavior
 * uses, animates a color by linear RGBA interpolation and returns a task that completes when the
 * animation ends.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using AppCommon.Effects;
using System.Threading.Tasks;

namespace ElnoRex.Effects
{
    internal static class ViewEffects
    {
		/// <summary>
		/// Defaults to false, so a view is unchanged until the property is set to true.
		/// </summary>
		public static readonly BindableProperty EnableRoundEffectProperty = BindableProperty.CreateAttached("EnableRoundEffect", typeof(bool), typeof(ViewEffects), false, propertyChanged: OnEnableRoundEffectChanged);

        private static void OnEnableRoundEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;
            
            var isDropShadow = (bool)newValue;
            if (isDropShadow)
            {
                // Each true value adds a fresh RoundEffect instance.
                view.Effects.Add(new RoundEffect());
            }
            else
            {
                // Only the first RoundEffect found is removed, one per change to false.
                var toRemove = view.Effects.FirstOrDefault(e => e is RoundEffect);
                if (toRemove != null)
                    view.Effects.Remove(toRemove);
            }
        }

        public static void SetEnableRoundEffect(BindableObject view, bool hasShadow)
        {
            view.SetValue(EnableRoundEffectProperty, hasShadow);
        }

        public static bool GetEnableRoundEffect(BindableObject view)
        {
            return (bool)view.GetValue(EnableRoundEffectProperty);
        }

		public static readonly BindableProperty EnableTapColorEffectProperty = BindableProperty.CreateAttached("EnableTapColorEffect", typeof(bool), typeof(ViewEffects), false, propertyChanged: OnEnableTapColorEffectChanged);

        private static void OnEnableTapColorEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var b = (bool)newValue;

            // Only Buttons get the behavior, because TapBehavior targets Button; for other views
            // the setting has no effect.
            var btn = view as Button;
            if(btn!=null)
            {
                if (b)
                {
                    // Each new TapBehavior captures its own original color on its first click.
                    btn.Behaviors.Add(new TapBehavior());
                }
                else
                {
                    var toRemove = btn.Behaviors.FirstOrDefault(e => e is TapBehavior);
                    if (toRemove != null)
                        btn.Behaviors.Remove(toRemove);
                }
            }
        }

        public static void SetEnableTapColorEffect(BindableObject view, bool hasShadow)
        {
            view.SetValue(EnableTapColorEffectProperty, hasShadow);
        }

        public static bool GetEnableTapColorEffect(BindableObject view)
        {
            return (bool)view.GetValue(EnableTapColorEffectProperty);
        }

		public static readonly BindableProperty EnableRemoveEntryLineEffectProperty = BindableProperty.CreateAttached("EnableRemoveEntryLineEffect", typeof(bool), typeof(ViewEffects), false, propertyChanged: OnEnableRemoveEntryLineEffectChanged);

		private static void OnEnableRemoveEntryLineEffectChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = bindable as View;
			if (view == null)
				return;

			var isDropShadow = (bool)newValue;
			if (isDropShadow)
			{
				view.Effects.Add(new RemoveEntryLineEffect());
			}
			else
			{
				// Only the first matching effect is removed.
				var toRemove = view.Effects.FirstOrDefault(e => e is RemoveEntryLineEffect);
				if (toRemove != null)
					view.Effects.Remove(toRemove);
			}
		}

		public static void SetEnableRemoveEntryLineEffect(BindableObject view, bool hasShadow)
		{
			view.SetValue(EnableRemoveEntryLineEffectProperty, hasShadow);
		}

		public static bool GetEnableRemoveEntryLineEffect(BindableObject view)
		{
			return (bool)view.GetValue(EnableRemoveEntryLineEffectProperty);
		}

        public static Task<bool> ColorTo(this VisualElement self, Color fromColor, Color toColor, Action<Color> callback, uint length = 250, Easing easing = null, Action finished=null)
        {
            // t is the eased progress from 0 to 1, and each channel is blended linearly. For
            // example, R going from 0.2 to 1.0 gives 0.6 at t=0.5.
            Func<double, Color> transform = (t) =>
                Color.FromRgba(fromColor.R + t * (toColor.R - fromColor.R),
                               fromColor.G + t * (toColor.G - fromColor.G),
                               fromColor.B + t * (toColor.B - fromColor.B),
                               fromColor.A + t * (toColor.A - fromColor.A));
            // The animation name includes the element's hash code; CancelAnimation rebuilds the
            // same name to stop it.
            return ColorAnimation(self, "ColorTo" +self.GetHashCode().ToString(), transform, callback, length, easing, finished);
        }

        public static void CancelAnimation(this VisualElement self)
        {
            // Must build exactly the name ColorTo uses, or nothing is aborted.
            self.AbortAnimation("ColorTo" + self.GetHashCode().ToString());
        }

        static Task<bool> ColorAnimation(VisualElement element, string name, Func<double, Color> transform, Action<Color> callback, uint length, Easing easing, Action finished = null)
        {
            // A null easing falls back to linear.
            easing = easing ?? Easing.Linear;
            var taskCompletionSource = new TaskCompletionSource<bool>();

            element.Animate<Color>(name, transform, callback, length: length, easing: easing, finished: (v, c) => 
			{
				// The task result is the bool the framework passes to finished. Code awaiting the
				// task can resume before the finished action runs, because SetResult comes first.
				taskCompletionSource.SetResult(c);
                if (finished != null)
                    finished();
			});
            return taskCompletionSource.Task;
        }

        public static readonly BindableProperty EnableAutoResizeLabelEffectProperty = BindableProperty.CreateAttached("EnableAutoResizeLabelEffect", typeof(bool), typeof(ViewEffects), false, propertyChanged: OnEnableAutoResizeLabelEffectChanged);

        public static void SetEnableAutoResizeLabelEffect(BindableObject view, bool isAuto)
        {
            view.SetValue(EnableAutoResizeLabelEffectProperty, isAuto);
        }

        public static bool GetEnableAutoResizeLabelEffect(BindableObject view)
        {
            return (bool)view.GetValue(EnableAutoResizeLabelEffectProperty);
        }

        static void OnEnableAutoResizeLabelEffectChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var isAuto = (bool)newValue;
            if (isAuto)
            {
                view.Effects.Add(new AutoResizeLabelEffect());
            }
            else
            {
                // Only the first AutoResizeLabelEffect found is removed.
                var toRemove = view.Effects.FirstOrDefault(e => e is AutoResizeLabelEffect);
                if (toRemove != null)
                {
                    view.Effects.Remove(toRemove);
                }
            }
        }

        public static readonly BindableProperty EnableRemoveSectionHeaderTopPaddingProperty = BindableProperty.CreateAttached("EnableRemoveSectionHeaderTopPadding", typeof(bool), typeof(ViewEffects), false, propertyChanged: OnEnableRemoveSectionHeaderTopPadding);


        static void OnEnableRemoveSectionHeaderTopPadding(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var isDropShadow = (bool)newValue;
            if (isDropShadow)
            {
                view.Effects.Add(new RemoveSectionHeaderTopPaddingEffect());
            }
            else
            {
                // Only the first matching effect is removed on each change to false.
                var toRemove = view.Effects.FirstOrDefault(e => e is RemoveSectionHeaderTopPaddingEffect);
                if (toRemove != null)
                    view.Effects.Remove(toRemove);
            }
        }

        public static void SetEnableRemoveSectionHeaderTopPadding(BindableObject view, bool hasShadow)
        {
            view.SetValue(EnableRemoveSectionHeaderTopPaddingProperty, hasShadow);
        }

        public static bool GetEnableRemoveSectionHeaderTopPadding(BindableObject view)
        {
            // Returns false if the property was never set, because that is the registered default.
            return (bool)view.GetValue(EnableRemoveSectionHeaderTopPaddingProperty);
        }
    }
}
