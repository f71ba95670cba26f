/*
 * Static Xamarin.Forms helpers. Alerts, confirmations and action sheets are all shown on the page
 * chosen by GetTopPage. Lifecycle helpers reach the view model behind a CustomNavigationViewBase
 * wrapper to activate, deactivate or dispose it. Resource lookups turn keys into colours, doubles
 * or per-platform values, and on failure they log and fall back to fixed defaults. The title
 * colours and picker actions are settable properties that the host must assign.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

using MELSALIN.Model.Core;
using MELSALIN.Model;
using Xamarin.Forms.Internals;
using System.Reactive.Concurrency;
using System.Reactive.Linq;


namespace AppCommon
{
    public static class UIUtil
    {
        public static Color LightTitleColor { get; set; }
        public static Color DarkTitleColor { get; set; }

        public static Action<PickSet> ShowPicker { get; set; }
        public static Action<PickTimeSet> ShowTimePicker { get; set; }

        /// <summary>
        /// A background whose luminosity is above 0.6 counts as light and gets DarkTitleColor; for
        /// example, white at 1.0 gives dark text, while exactly 0.6 gives LightTitleColor.
        /// </summary>
        public static Color TextColorFromBgColor(this Color bgC)
        {
            return bgC.Luminosity > 0.6 ? DarkTitleColor : LightTitleColor;
        }

        /// <summary>
        /// A new array is built on every read, so a caller that changes its copy does not affect
        /// other callers.
        /// </summary>
        public static Tuple<int, int>[] BtnIntervals
        {
            get
            {
                return new Tuple<int, int>[]
                    {
                        Tuple.Create(250, 5),   //初回 小ボタンだけ連打制限
                        Tuple.Create(50, 30),
                        Tuple.Create(5, 0)
                    };
            }
        }

        public static async Task ShowAlert(string title, string message, string btnS)
        {
            var page = GetTopPage();
            await page.DisplayAlert(title, message, btnS);
        }

        /// <summary>
        /// After the dialog closes, exactly one of okF or cancelF runs; neither delegate is
        /// null-checked.
        /// </summary>
        public static async Task ShowConfirm(string title, string message, 
            string okBtnS, string cancelBtnS, Action okF, Action cancelF)
        {
            var page = GetTopPage();
            bool accepted = await page.DisplayAlert(title, message, okBtnS, cancelBtnS);

            if (accepted)
                okF();
            else
                cancelF();
        }

        /// <summary>
        /// 1つのキャンセルActionと複数の通常Actionをもつメッセージを表示する。
        /// Action Tupleの
        /// Item1はボタンに表示するメッセージ文字列
        /// Item2はもしキャンセルActionならtrue、ほかならfalse
        /// Item3はタップされたときAction
        /// </summary>
        public static async Task ShowSelectAction(string message, Tuple<string, bool, Action>[] actions)
        {
            // With no cancel entry this throws before any UI is shown; if several entries are
            // flagged, only the first one becomes the cancel button and the other flagged entries
            // get no button at all.
            if (!actions.Any(action => action.Item2))
                throw new ArgumentException("Item2 of any action must be true");

            var page = GetTopPage();
            var cancelAction = actions.First(action => action.Item2);
            var actionS = await page.DisplayActionSheet(message,
                cancelAction.Item1,
                null,
                actions.Where(action => !action.Item2)
                .Select(action => action.Item1)
                .ToArray()
                );

            // The selected button is matched by its label, so when labels are duplicated the first
            // matching entry runs; a dismissed sheet returns no label and falls through to the
            // cancel action.
            var seleAction = actions.FirstOrDefault(action => action.Item1 == actionS);
            if (seleAction != null)
                seleAction.Item3();
            else
                cancelAction.Item3();
        }

        /// <summary>
        /// The modal top wins only when the stack holds at least a per-platform minimum: 1 on iOS,
        /// 2 on Android, 0 elsewhere, and never when the stack is empty.
        /// </summary>
        public static Xamarin.Forms.Page GetTopPage()
        {
            var topModalPages = Application.Current.MainPage.Navigation.ModalStack;
            var minStackCount = Device.OnPlatform<int>(1, 2, 0);

            // For example, on Android a single modal page gives a count of 1, which is below 2, so
            // MainPage is returned instead of that modal.
            return topModalPages.Count > 0 && topModalPages.Count >= minStackCount ?
                topModalPages[topModalPages.Count - 1] : 
                Application.Current.MainPage;
        }

        /// <summary>
        /// The nav bar shows when the view opts in through IRotatable or when the size is portrait;
        /// a square size (w equal to h) counts as landscape.
        /// </summary>
        public static bool ToNeedShowNavBar(View view, double w, double h)
        {
            var needShowNavBar = (view as IRotatable)?.ShowNavBarWhenRotate == true
                || w < h;
            return needShowNavBar;
        }

        public static void DumpSize(this View view, string name)
        {
            view.SizeChanged += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// OnClose runs before the view model is disposed so the view can still use it; clearing
        /// BindingContext afterwards drops the view's reference to the disposed object.
        /// </summary>
        public static void DisposeView(this View view)
        {
            ((object)view as Views.IOnClose)?.OnClose();

            (view.BindingContext as IDisposable)?.Dispose();
            view.BindingContext = null;
        }

        public static void ActivateIfNeedBe(this View view)
        {
            ToViewModelBase(view)?.OnActivate();
        }
        public static void DeactivateIfNeedBe(this View view)
        {
            ToViewModelBase(view)?.OnDeactivate();
        }
        /// <summary>
        /// Returns null when the current page view's BindingContext is not a ViewModelBase, which
        /// makes the activate and deactivate calls no-ops.
        /// </summary>
        static ViewModelBase ToViewModelBase(Xamarin.Forms.View view)
        {
            var pv = ToPageView(view);
            return pv?.BindingContext as ViewModelBase;
        }
        /// <summary>
        /// For a navigation wrapper this returns the view currently shown inside it, which may be
        /// null; any other view is returned unchanged.
        /// </summary>
        public static View ToPageView(this View view)
        {
            return view is Views.CustomNavigationViewBase
                ? (view as Views.CustomNavigationViewBase)?.CurrentView
                : view;
        }

        /// <summary>
        /// The finished callback ignores both arguments from Animate, so it runs whether the
        /// animation completed or was cancelled.
        /// </summary>
        public static void AnimateEx(this IAnimatable owner, string animKey, Action<double> animF, double start, double end, uint duration, Easing easing, Action finished)
        {
            Animation a = new Animation(animF, start, end, Easing.Linear, () => { });
            owner.Animate(animKey, a, 
                5, duration, easing, 
                (v, b) => finished(),
                null);
        }

        /// <summary>
        /// A key that is not a resource is parsed as a colour string such as "#FF0000". A missing
        /// parse, a resource that is not a Color, or any other exception is logged and yields Red.
        /// </summary>
        public static Color ToColor(this string key)
        {
            try
            {
                if (!Application.Current.Resources.ContainsKey(key))
                {
                    var conv = new ColorTypeConverter();
                    return (Color)conv.ConvertFromInvariantString(key);
                }

                return (Color)Application.Current.Resources[key];
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.error(string.Format("UIUtil.ToColor:ex raised. key=" + key + ",ex=" + ex.ToString()));
            }
            return Color.Red;
        }
        /// <summary>
        /// A missing application, dictionary or key returns defColor without attempting to parse
        /// the key, but a resource that exists and is not a Color still yields Red, not defColor.
        /// </summary>
        public static Color ToColor(this string key, Color defColor)
        {
            try
            {
                if(Application.Current == null ||
                   Application.Current.Resources == null || 
                   !Application.Current.Resources.ContainsKey(key))
                {
                    return defColor;
                }

                return (Color)Application.Current.Resources[key];
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.error(string.Format("UIUtil.ToColor:ex raised. key=" + key + ",ex=" + ex.ToString()));
            }
            return Color.Red;
        }
        /// <summary>
        /// The components are truncated to int and passed to the int overload of FromRgba, which
        /// reads them on a 0–255 scale.
        /// </summary>
        public static Color ToColor(this MELSALIN.Common.UI.Color color)
        {
            return Color.FromRgba((int)color.R, (int)color.G, (int)color.B, (int)color.A);
        }

        /// <summary>
        /// Any failure is logged and returns 5.0; for example, a boxed int resource of 12 cannot be
        /// unboxed as double, so the result is 5.0, not 12.
        /// </summary>
        public static double ToDouble(this string key)
        {
            try
            {
                return (double)(Application.Current.Resources[key]);
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.error(string.Format("UIUtil.ToDouble:ex raised. key=" + key + ",ex=" + ex.ToString()));
            }
            return 5.0;
        }

        /// <summary>
        /// defaultVal covers only a missing application, dictionary or key; a present value of the
        /// wrong type still returns 5.0.
        /// </summary>
        public static double ToDouble(this string key, double defaultVal)
        {
            try
            {
                if (Application.Current == null ||
                   Application.Current.Resources == null ||
                   !Application.Current.Resources.ContainsKey(key))
                {
                    return defaultVal;
                }

                return (double)(Application.Current.Resources[key]);
            }
            catch (Exception ex)
            {
                MELSALIN.Common.Log.error(string.Format("UIUtil.ToDouble:ex raised. key=" + key + ",ex=" + ex.ToString()));
            }
            return 5.0;
        }

        /// <summary>
        /// Elementからその親を辿りT型のAncestorを調べる関数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <returns></returns>
        public static Element FindFromAncestor<T>(Xamarin.Forms.Element view) where T:Element
        {
            // The search starts at the parent, so the view itself is never matched, and it returns
            // null once it passes the root; the match is returned as Element, so the caller must
            // cast it to T.
            Element parent = view.Parent;
            if (parent == null)
            {
                return null;
            }

            T parentOfType = parent as T;
            if (parentOfType != null)
            {
                return parent;
            }

            return FindFromAncestor<T>(parent);
        }

        // OnPlatformの値をリソースから取得
        public static T GetPlatformResource<T>(ResourceDictionary resource, string resourceName, T defaultVal = default(T))
        {
            // DynamicResourceに比べてパフォーマンスが良いはず
            var obj = resource[resourceName];
            // OnPlatformがオブジェクトのとき（リソースに値が入らないように、x:Static使っている場合はここに文字列でリソースに入る）
            if (obj is T)
            {
                return (T)obj;
            }
            else
            {
                // Entries in the On list are checked first against Device.RuntimePlatform; only
                // when none match does the lookup fall back to the per-platform properties.
                var val = obj as OnPlatform<T>;
                if (val != null)
                {
                    var onPlatform = val.Platforms.FirstOrDefault((on) => on.Platform.Contains(Device.RuntimePlatform));
                    if (onPlatform != null)
                    {
                        return (T)onPlatform.Value;
                    }
                    else
                    {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                return val.iOS;
                            case Device.Android:
                                return val.Android;
                            case Device.UWP:
                                return val.WinPhone;
                            default:
                                return val.Default;
                        }
                    }
                }
                else
                {
                    // Reached when the resource is neither a T nor an OnPlatform<T>, for example a
                    // string placed there by x:Static.
                    return defaultVal;
                }
            }

        }

        // 画面回転するときは、左右方向にセーフエリアを用意する
        public static Thickness GetRotetoSafeAreaInset(VisualElement element, ResourceDictionary resource)
        {
            // Landscape means width greater than height. In landscape the top inset is reused as
            // left and right padding and top padding is dropped, so an inset of (0,44,0,34)
            // becomes (44,0,44,34); in portrait the inset is returned unchanged.
            var whichLand = element.Width > element.Height;
            var safeAreaInset = GetPlatformResource(resource, "SafeAreaInset", new Thickness(0));
            return whichLand ? new Thickness(safeAreaInset.Top, 0, safeAreaInset.Top, safeAreaInset.Bottom)
                             : safeAreaInset;
        }
    }
}
