/*
 * Shows a balloon of text pointing at a UI element, a navigation bar button or a screen location,
 * as described by the Param of a BalloonTextVM binding context. Init runs when the binding context
 * changes and again on every layout pass, branching on TargetType. The chosen placement is stored
 * as the _setBaloonF closure, so later geometry changes or iOS native layout events can rerun it.
 * A tap or any handled exception hides the balloon for good, and OnClose detaches the handlers
 * that placement attached.
 */
using AppCommon.Views;
using System;
using System.ComponentModel;

using MELSALIN.Common;
using static MELSALIN.Model.ModelCommonUtil;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BalloonTextView : BalloonTextViewBase, IOnClose
    {
        /// <summary>
        /// Bottom Y of the iOS wrapper's navigation bar, refreshed on each layout pass. It is
        /// passed as the vertical adjustment for "ID" targets, while navigation bar targets pass 0.
        /// </summary>
        double _navBarEndYPos = 0;
        /// <summary>
        /// Last placement routine. The property-change and native layout handlers rerun it so the
        /// balloon follows its target. It stays null until a placement sets it.
        /// </summary>
        Action _setBaloonF = null;
        /// <summary>
        /// Element whose own and parent's PropertyChanged events are subscribed. It is kept so
        /// those handlers can be removed before retargeting or in OnClose.
        /// </summary>
        VisualElement _targetItem = null;
        WrapPage _wrapPage = null;
        /// <summary>
        /// Set by a tap or an error. It stops later layout passes from making the balloon visible
        /// again.
        /// </summary>
        bool _finished = false;

        public BalloonTextView()
        {
            InitializeComponent();

            // The nav bar offset is computed first because Init reads it for "ID" targets. Then
            // the balloon is placed and shown unless it has been finished.
            LayoutChanged += (sender, e) =>
            {
                try
                {
                    this._navBarEndYPos = GetNavBarEndYPos();
                    var vm = BindingContext as BalloonTextVM;
                    if (vm != null) Init(vm.Param);
                    if (!this._finished) this._balloon.IsVisible = true;
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                }
            };
        }

        /// <summary>
        /// Hides the balloon before logging. A second failure while hiding is logged on its own, so
        /// the original exception is still logged.
        /// </summary>
        void OnException(Exception ex)
        {
            try
            {
                this.DoFinish();
            }
            catch (Exception ex2)
            {
                Log.error(ex2.ToString());
            }
            Log.error(ex.ToString());
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = this.BindingContext as BalloonTextVM;
            // This can run before any layout, while _navBarEndYPos is still 0. The LayoutChanged
            // handler repeats Init with the measured offset.
            if (vm != null) Init(vm.Param);
        }

        private void Init(BalloonParam param)
        {
            switch (param.TargetType)
            {
                case "NaviBarItem":
                    this.SetToNavBar(param);
                    break;
                case "ID":
                    var target = GetTarget(param.Target);
                    if (target != null)
                    {
                        // Only the first comma-separated direction is used; for example,
                        // "Top,Bottom" places the balloon with "Top".
                        var dirList = param.DirectionType.Split(',');
                        var dir = dirList[0];
                        SetBaloon(dir, param.Text, target, this._navBarEndYPos);
                    }
                    else
                    {
                        Log.error("Targetが見つかりませんでした。" + param.Target);
                    }
                    break;
                case "Location":
                    // Target is either "x,y", such as "120,40" parsed into a point with
                    // float.Parse, or the single word "Center", which uses half this view's width
                    // and height. Any other form places nothing.
                    var locList = param.Target.Split(',');
                    if (locList.Length == 2)
                    {
                        this._balloon.SetToLocation(param.DirectionType, param.Text, float.Parse(locList[0]), float.Parse(locList[1]));
                    }
                    else if (locList.Length == 1)
                    {
                        if (locList[0] == "Center")
                        {
                            this._balloon.SetToLocation(param.DirectionType, param.Text, base.Width / 2, base.Height / 2);
                        }
                    }
                    break;
                default:
                    Log.error("存在しない指定方法です。" + param.TargetType);
                    break;
            }
        }

        void OnTapped(object sender, EventArgs e)
        {
            try 
            {
                this.DoFinish();
            }
            catch(Exception ex)
            {
                this.OnException(ex);
            }
        }
        void DoFinish()
        {
            this._finished = true;
            this._balloon.IsVisible = false;
        }

        /// <summary>
        /// ページから対象のUIを探す。
        /// </summary>
        View GetTarget(string targetName)
        {
            // Target is a comma-separated path of names, each resolved inside the view found for
            // the previous one. In a ViewContainerPageViewBase, the name is first looked up on the
            // container, falling back to its CurrentView. The same name is then resolved again on
            // that result, through ICoachMarkTarget.GetTarget when the view supports it, otherwise
            // through FindByName. A null at any step returns null.
            var nameList = targetName.Split(',');
            var targetView = TargetViewContainer;
            foreach (var name in nameList)
            {
                if (targetView == null) return null;
                if (targetView is ViewContainerPageViewBase)
                {
                    var _targetView = targetView;
                    targetView = _targetView.FindByName<View>(name);
                    if (targetView == null) targetView = (_targetView as ViewContainerPageViewBase)?.CurrentView;
                }
                if (targetView is ICoachMarkTarget)
                {
                    targetView = (targetView as ICoachMarkTarget).GetTarget(name);
                }
                else
                {
                    targetView = targetView.FindByName<View>(name);
                }
            }
            return targetView;
        }
        void SetToNavBar(BalloonParam param)
        {
            var navBarItemName = "";
            int index = 0;

            // Target is "R", "L" or "Hamburger", optionally followed by a button index. For
            // example, "R,1" selects the second right button. Three or more parts place nothing,
            // and a non-numeric index makes int.Parse throw.
            var navBarItemList = param.Target.Split(',');
            if (navBarItemList.Length == 2)
            {
                navBarItemName = navBarItemList[0];
                index = int.Parse(navBarItemList[1]);
            }
            else if (navBarItemList.Length == 1)
            {
                navBarItemName = param.Target;
                index = 0;
            }
            else
            {
                return;
            }
            // Platforms other than iOS and Android get no balloon.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    SetToNavBarForiOs(param, navBarItemName, index);
                    break;
                case Device.Android:
                    SetToNavBarForAndroid(param, navBarItemName, index);
                    break;
            }
        }
        void SetToNavBarForAndroid(BalloonParam param, string navItemName, int index)
        {
            var hasNavItem = GetHasNavigateBarItem();
            if (hasNavItem == null) return;
            // "R" maps to rightBtnStack and "L" to leftBtnStack, and the index picks a child of
            // that stack. A missing or empty stack leaves the balloon unplaced.
            if (navItemName == "R" || navItemName == "L")
            {
                string itemName = navItemName == "R" ? "rightBtnStack" : "leftBtnStack";
                var stackLayout = hasNavItem.FindByName<StackLayout>(itemName);
                if (stackLayout == null || stackLayout.Children == null || stackLayout.Children.Count == 0) return;
                this.SetBaloon(param.DirectionType, param.Text, stackLayout.Children[index], 0);
            }
            else if (navItemName == "Hamburger")
            {
                var hamb = hasNavItem.FindByName<VisualElement>("hamburgerBtnItem");
                if (hamb == null) return;
                SetBaloon(param.DirectionType, param.Text, hamb, 0);
            }
        }
        void SetToNavBarForiOs(BalloonParam param, string navItemName, int index)
        {

            // On iOS the balloon is placed from a rectangle that WrapPage reports for a bar
            // button, not from a Xamarin view. The hamburger is looked up as a left-side button
            // with the same index.
            var hasNavItem = GetHasNavigateBarItem() as WrapPage;
            if (hasNavItem == null) return;
            this._wrapPage = hasNavItem;
            var rightOrLeft = navItemName;
            if (navItemName == "Hamburger") rightOrLeft = "L";
            _setBaloonF = () =>
            {
                var rec = hasNavItem.GetNavBarBtnRectangle(rightOrLeft, index);
                // A zero-sized rectangle leaves the balloon unplaced. The next
                // OnViewDidLayoutSubviews event calls the closure again.
                if (rec.Width == 0 || rec.Height == 0) return;
                this._balloon.SetToView(param.DirectionType, param.Text, rec, null);
            };
            // Removing before adding keeps a single subscription even though Init runs again on
            // every layout pass.
            this._wrapPage.OnViewDidLayoutSubviews -= WrapPage_OnViewDidLayoutSubviews;
            this._wrapPage.OnViewDidLayoutSubviews += WrapPage_OnViewDidLayoutSubviews;
            _setBaloonF();
        }
        void WrapPage_OnViewDidLayoutSubviews(object sender, EventArgs e)
        {
            try
            {
                this._setBaloonF();
            }
            catch (Exception ex)
            {
                this.OnException(ex);
            }
        }
        VisualElement GetHasNavigateBarItem()
        {
            // Returns the immediate parent of TargetViewContainer if it is a
            // CustomNavigationViewBase or WrapPage. Otherwise it walks up and returns the element
            // directly beneath the first such ancestor, or null if there is none.
            var parent = this.TargetViewContainer.Parent as VisualElement;
            if (parent is CustomNavigationViewBase || parent is WrapPage)
            {
                return parent;
            }
            else
            {
                for(;parent != null;)
                {
                    var _parent = parent.Parent as VisualElement;
                    if (_parent is CustomNavigationViewBase || _parent is WrapPage)
                    {
                        return parent;
                    }
                    parent = _parent;
                }
                return null;
            }
        }
        double GetNavBarEndYPos()
        {
            var navBar = GetHasNavigateBarItem() as WrapPage;
            if (navBar == null) return 0;
            else return navBar.GetNavBarEndYPos();
        }

        void SetBaloon(string directionType, string text, VisualElement target, double adjustY = 0)
        {
            // Unhooks the previous target and its parent, so repeated Init calls on each layout
            // pass don't stack subscriptions.
            if (this._targetItem != null)
            {
                if(this._targetItem.Parent != null) this._targetItem.Parent.PropertyChanged -= TargetItem_PropertyChanged;
                this._targetItem.PropertyChanged -= TargetItem_PropertyChanged;
            }

            this._targetItem = target;
            this._setBaloonF = () =>
            {
                // When the target's width is 1, placement is skipped until a later size event.
                if (target.Width == 1) return;
                this._balloon.SetToView(directionType, text, target, adjustY, null);
            };
            // The parent is watched too, so geometry changes of the container also reposition the
            // balloon.
            if (this._targetItem.Parent != null) this._targetItem.Parent.PropertyChanged += TargetItem_PropertyChanged;
            this._targetItem.PropertyChanged += TargetItem_PropertyChanged;
            this._setBaloonF();
        }

        void TargetItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only position, size and translation changes rerun placement; any other property
                // change is ignored.
                if (e.PropertyName == VisualElement.XProperty.PropertyName
                    || e.PropertyName == VisualElement.YProperty.PropertyName
                    || e.PropertyName == VisualElement.WidthProperty.PropertyName
                    || e.PropertyName == VisualElement.HeightProperty.PropertyName
                    || e.PropertyName == VisualElement.TranslationXProperty.PropertyName
                    || e.PropertyName == VisualElement.TranslationYProperty.PropertyName)
                {
                    this._setBaloonF();
                }
            }
            catch(Exception ex)
            {
                this.OnException(ex);
            }
        }

        /// <summary>
        /// Unhooks the target and native layout handlers so those elements stop calling into this
        /// view. The event delegates no longer keep it referenced either.
        /// </summary>
        public void OnClose()
        {
            if(this._targetItem != null)
            {
                if (this._targetItem.Parent != null) this._targetItem.Parent.PropertyChanged -= TargetItem_PropertyChanged;
                this._targetItem.PropertyChanged -= TargetItem_PropertyChanged;
                this._targetItem = null;
            }
            if (this._wrapPage != null)
            {
                this._wrapPage.OnViewDidLayoutSubviews -= WrapPage_OnViewDidLayoutSubviews;
                this._wrapPage = null;
            }
        }
    }
}
