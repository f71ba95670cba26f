/*
 * A stack of views for Xamarin.Forms where the last list entry is the one shown, pushed and popped
 * with a horizontal pan animation. Initialize must run first. It defers building the stack until
 * the list is first read; at that point the last initial view is placed in the content grid and
 * given a nav bar. When a push or pop animation ends, the bar is rebuilt from the new top view's
 * observables, the outgoing view is deactivated, the incoming one is activated, and Pushed or
 * Poped is raised. OnClose removes and disposes every view still in the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using AppCommon.Controls;
using AppCommon.Util;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
    public abstract class CustomNavigationViewBase : ContentView, IOnClose
    {
        /// <summary>
        /// These subscriptions drive the bar from the current top view. SetNavBar disposes all four
        /// before subscribing to the next view, so only one view feeds the bar at a time.
        /// </summary>
        IDisposable _titleDisp;
        IDisposable _rBtnsDisp;
        IDisposable _lBtnsDisp;
        IDisposable _barColorDisp;

        /// <summary>
        /// This stays null until Initialize runs. The list is only built on the first read of
        /// ViewsList.
        /// </summary>
        Lazy<List<View>> _lazyViewsList;

        /// <summary>
        /// Each of these properties looks the element up by name on every access.
        /// </summary>
        Grid content => this.FindByName<Grid>("content");
        CustomNavBtnItem backBtnItem => this.FindByName<CustomNavBtnItem>("backBtnItem");
        CustomNavBtnItem popupCloseBtnItem => this.FindByName<CustomNavBtnItem>("popupCloseBtnItem");
        CustomNavBtnItem hamburgerBtnItem => this.FindByName<CustomNavBtnItem>("hamburgerBtnItem");
        Grid navBarGrid => this.FindByName<Grid>("navBarGrid");
        Label titleLbl => this.FindByName<Label>("titleLbl");
        Image titleImg => this.FindByName<Image>("titleImage");
        StackLayout leftBtnStack => this.FindByName<StackLayout>("leftBtnStack");
        StackLayout rightBtnStack => this.FindByName<StackLayout>("rightBtnStack");

        public event Action<View> Poped;
        public event Action<View> Pushed;

        public uint PanAnimationDuration { get; set; }

        public bool AsTopmost { get; set; }

        bool _showHamburgerIfNeedBe = false;
        bool _asPopup = false;

        /// <summary>
        /// Push and PopView pass this same animation name on this view.
        /// </summary>
        private static readonly string _pan = "pan";

        public CustomNavigationViewBase()
        {
        }

        protected void Initialize(Lazy<View[]> lazyViews, bool showHamburgerIfNeedBe, bool asPopup, bool showNavBar = true)
        {
            _asPopup = asPopup;
            _showHamburgerIfNeedBe = showHamburgerIfNeedBe;
            PanAnimationDuration = 400;

            // The factory adds only the last initial view to the content grid; the earlier views
            // are only kept in the list.
            _lazyViewsList = new Lazy<List<View>>(() =>
            {
                try
                {
                    List<View> views = new System.Collections.Generic.List<View>();
                    views.AddRange(lazyViews.Value);

                    View view = views[views.Count - 1];
                    this.SetNavBar(view, views.Count);
                    content.Children.Add(view);

                    return views;
                }
                catch (Exception e)
                {
                    // The error is logged and rethrown. A Lazy built from a factory like this
                    // caches the exception, so later reads throw it again.
                    Log.error("CustomNavigationView._lazyViewsList.Value\r\n" + e.ToString());
                    throw;
                }

            });

            backBtnItem.Command = new Command(() => this.Pop(true));
            // The close and hamburger buttons post a message with the top view's BindingContext as
            // sender instead of acting here. AsTopmost chooses which close message is sent.
            popupCloseBtnItem.Command = new Command(() =>
            {
                object msgSender = this.CurrentView.BindingContext;
                GlobalDef.postVMsg(msgSender, AsTopmost ? ViewMessage.VMCloseTopmostPopup : ViewMessage.VMClosePopup);
            });
            hamburgerBtnItem.Command = new Command(() =>
            {
                object msgSender = this.CurrentView.BindingContext;
                GlobalDef.postVMsg(msgSender, ViewMessage.VMShowHamburgerMenu);
            });

            if (showNavBar)
            {
                // The bar's visibility is recomputed from the current view and size on every
                // resize. Errors are logged so that layout carries on.
                SizeChanged += (sender, e) =>
                {
                    try
                    {
                        navBarGrid.IsVisible = UIUtil.ToNeedShowNavBar(this.CurrentView, this.Width, this.Height);
                    }
                    catch (Exception ex)
                    {
                        Log.error(ex.ToString());
                    }
                };
            }
            else
            {
                navBarGrid.IsVisible = false;
            }
        }

        /// <summary>
        /// The text colour is derived from the bar background and applied to the title and to the
        /// buttons on both sides. Children that are not CustomNavBtnItem are skipped.
        /// </summary>
        void SetTextColor()
        {
            var textColor = UIUtil.TextColorFromBgColor(navBarGrid.BackgroundColor);
            this.titleLbl.TextColor = textColor;
            foreach(var v in leftBtnStack.Children.Concat(rightBtnStack.Children))
            {
                var _ = v as CustomNavBtnItem;
                if(_ != null)
                {
                    _.TextColor = textColor;
                }
            }
        }

        List<View> ViewsList => _lazyViewsList?.Value;

        public void InitViewsList()
        {
            // Reading the property forces the lazy factory to run, which shows the top initial
            // view and its bar.
            var _ = this.ViewsList;
        }

        public int ViewCount => this.ViewsList.Count;

        void SetNavBar(View view, int viewCnt)
        {
            _titleDisp?.Dispose();
            _rBtnsDisp?.Dispose();
            _lBtnsDisp?.Dispose();
            _barColorDisp?.Dispose();
            _titleDisp = null;
            _rBtnsDisp = null;
            _lBtnsDisp = null;
            _barColorDisp = null;
            // The bar is reset to an empty title, no buttons and hidden standard buttons. A view
            // that does not implement IHasNavigateBarItem keeps it that way.
            this.titleLbl.Text = "";
            this.BtnItemsClear(this.rightBtnStack);
            this.BtnItemsClear(this.leftBtnStack);
            this.popupCloseBtnItem.IsVisible = false;
            this.backBtnItem.IsVisible = false;
            this.hamburgerBtnItem.IsVisible = false;

            var _ = view as IHasNavigateBarItem;
            if (_ != null)
            {
                // Hamburger and popup close appear only at the root (count 1); back appears from
                // two views up. With three views, for example, only back shows.
                hamburgerBtnItem.IsVisible = _showHamburgerIfNeedBe && viewCnt==1;
                popupCloseBtnItem.IsVisible = _asPopup && viewCnt == 1 && !_.HasOriginalCloseBtn;
                backBtnItem.IsVisible = viewCnt >= 2;
                _rBtnsDisp = _.RightBtnsOb.WeakSubscribe(btns => SetNavBtnItems(this.rightBtnStack, btns));
                _lBtnsDisp = _.LeftBtnsOb.WeakSubscribe(btns => SetNavBtnItems(this.leftBtnStack, btns));
                _barColorDisp = _.BarColorOb.WeakSubscribe(color => { this.navBarGrid.BackgroundColor = color(); SetTextColor();});
                // CombineLatest emits only once both the title and the image path have produced a
                // value. A non-empty path shows the image instead of the label.
                _titleDisp = _.TitleSub.CombineLatest(_.TitleImagePathOb, Tuple.Create).WeakSubscribe(tpl => 
                {
                    if (string.IsNullOrEmpty(tpl.Item2))
                    {
                        this.titleImg.IsVisible = false;
                        this.titleLbl.IsVisible = true;
                        this.titleLbl.Text = tpl.Item1;
                    }
                    else
                    {
                        this.titleImg.IsVisible = true;
                        this.titleLbl.IsVisible = false;
                        var source = new FileImageSource()
                        {
                            File =  tpl.Item2
                        };
                        this.titleImg.Source = source;
                    }
                });
            }
        }

        void BtnItemsClear(StackLayout btnStack)
        {
            // Children that are IDisposable are disposed before they are removed.
            foreach (var v in btnStack.Children)
            {
                (v as IDisposable)?.Dispose();
            }
            btnStack.Children.Clear();
        }

        void SetNavBtnItems(StackLayout btnStack, NavigateBarButton[] btns)
        {
            this.BtnItemsClear(btnStack);
            foreach (NavigateBarButton b in btns)
            {
                var item = new CustomNavBtnItem
                {
                    Text = b.Text,
                    TextColor = b.TextColor,
                    NormalImage = b.Icon,
                    Command = b.Command
                };
                // OnInit lets the button description adjust the created item before it is added.
                b.OnInit(item);
                btnStack.Children.Add(item);
            }
        }

        public View CurrentView
        {
            get
            {
                var vs = ViewsList;
                return (vs != null && vs.Count > 0) ? vs[vs.Count - 1] : null;
            }
        }

        public async Task Push(View view, bool animate = true)
        {
            // The new view joins the list and the grid at once, starting off-screen at the content
            // width. Push throws if the list is empty.
            var prevView = ViewsList[ViewsList.Count - 1];
            ViewsList.Add(view);
            content.Children.Add(view);
            view.TranslationX = content.Width;
            var w = content.Width;
            // r runs from 1 to 0. The new view moves from w to 0 while the previous one moves from
            // 0 to -w/2. With w=400 at r=0.5, the new view is at 200 and the previous at -100.
            UIUtil.AnimateEx(this, _pan, (r) => { prevView.TranslationX = -(1.0 - r) * 0.5 * w; view.TranslationX = r * w; }, 1.0, 0.0, animate ? PanAnimationDuration : 0,
                Easing.SinOut, () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The bar, activation and the event wait for the animation to complete and
                        // are marshalled onto the main thread.
                        this.SetNavBar(view, this.ViewCount);
                        UIUtil.DeactivateIfNeedBe(prevView);
                        UIUtil.ActivateIfNeedBe(view);
                        this.Pushed?.Invoke(view);
                    });
                });
        }

        public void Pop(bool animate = true)
        {
            // With fewer than two views nothing is popped, so the root always stays.
            if (this.ViewsList.Count < 2) return;
            var nextView = this.ViewsList[ViewsList.Count - 2];

            var removeViews = new View[1] { this.ViewsList[ViewsList.Count - 1] };
            this.PopView(removeViews, nextView, animate ? this.PanAnimationDuration : 0);
        }

        public void PopToRoot(bool animate = true)
        {
            if (this.ViewsList.Count < 2) return;
            var nextView = this.ViewsList[0];

            // This selects every view above the root, indexes 1 to Count-1.
            var removeViews = Enumerable.Range(1, this.ViewsList.Count - 1).Select(i => this.ViewsList[i]).ToArray();
            this.PopView(removeViews, nextView, animate ? this.PanAnimationDuration : 0);
        }

        private void PopView(View[] removeViews, View nextView, uint duration)
        {
            // The list is trimmed before the animation, so CurrentView and ViewCount already show
            // the target state. The removed views stay in the grid until the animation completes.
            var curView = this.ViewsList[ViewsList.Count - 1];
            removeViews.ForEach(v => ViewsList.Remove(v));
            Device.BeginInvokeOnMainThread(() =>
            {
                var w = content.Width;
                // r runs from 0 to 1. Only the top view slides out from 0 to w, while the revealed
                // view moves from -w/2 to 0. Any views in between are removed at completion
                // without animation.
                UIUtil.AnimateEx(this, _pan, (r) => { nextView.TranslationX = -(1.0 - r) * 0.5 * w; curView.TranslationX = r * w; }, 0.0, 1.0, duration,
                    Easing.SinOut, () =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // ViewCount is the count after removal here, so the bar's buttons
                            // match the depth of the revealed view.
                            this.SetNavBar(nextView, this.ViewCount);
                            foreach (var r in removeViews)
                            {
                                UIUtil.DeactivateIfNeedBe(r);
                                content.Children.Remove(r);
                                r.DisposeView();
                            }
                            UIUtil.ActivateIfNeedBe(nextView);
                            this.Poped?.Invoke(nextView);
                        });
                    });
            });
        }

        public static Action JavaGC { get; set; }

        virtual public void OnClose()
        {
            // Teardown runs only if the stack was ever built. Only the top view is deactivated,
            // then every view is removed from the grid and disposed, leaving the list empty.
            if (this._lazyViewsList.IsValueCreated)
            {
                View curView = this.ViewsList[ViewsList.Count - 1];
                UIUtil.DeactivateIfNeedBe(curView);
                foreach (View _ in ViewsList) {
                    content.Children.Remove(_);
                    _.DisposeView();
                }
                this.ViewsList.Clear();
            }
        }
    }
}
