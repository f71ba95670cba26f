/*
 * Checks AppCommon controls one behaviour each, by setting their properties or calling their touch
 * effect directly and then reading the child views, text or brushes that result. Every test except
 * the template selector's calls FormsTestPlatform.Init first, so the control is built against its
 * platform services and one shared Application. Those tests share the "Forms" collection, which
 * xUnit runs one test at a time. The template selector test builds no Application and stays
 * outside that collection.
 */
using System.Linq;
using AppCommon.Controls;
using AppCommon.Views.Setting;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.AppCommonTests {
    [Collection("Forms")] // Forms state (Device.PlatformServices, Application.Current) is process-wide
    public class UpDownArrowTests {
        [Fact]
        public void TheSignPicksTheArrowAndOtherTextShowsAsIs() {
            // Init writes these keys into the shared Application's resources, and it runs before
            // the view is built so the keys are already there when the view is constructed.
            FormsTestPlatform.Init(("SFont", 12.0), ("ContentMainColor", Color.Black));
            var view = new UpDownArrow();
            var up = view.FindByName<Image>("_up");
            var down = view.FindByName<Image>("_down");

            // A leading minus, as in "-1.5", picks the down arrow; "↑" picks the up arrow; "0"
            // hides both.
            view.UpDown = "-1.5";
            Assert.True(down.IsVisible);
            Assert.False(up.IsVisible);

            view.UpDown = "↑";
            Assert.True(up.IsVisible);
            Assert.False(down.IsVisible);

            view.UpDown = "0";
            Assert.False(up.IsVisible || down.IsVisible);

            view.UpDown = "N/A";
            Assert.Equal("N/A", view.PriceFlag.Text);
        }
    }

    [Collection("Forms")]
    public class BlinkLabelTests {
        [Fact]
        public void ANewValueShowsAndFlashesOnceTheFirstHasShown() {
            FormsTestPlatform.Init();
            var label = new BlinkLabel { BlinkColor = Color.Orange };
            // The first value shows with no flash, so Background stays empty.
            label.BlinkText = "100";
            Assert.Equal("100", label.Text);
            Assert.True(Brush.IsNullOrEmpty(label.Background));

            // A change after a value has shown paints BlinkColor as a solid background; the timer
            // the label starts only waits in FormsTestPlatform.Timers.
            label.BlinkText = "101";
            Assert.Equal("101", label.Text);
            Assert.Equal(Color.Orange, ((SolidColorBrush)label.Background).Color);

            // RunTimers calls each waiting callback once, which here clears the background again.
            FormsTestPlatform.Instance.RunTimers();
            Assert.True(Brush.IsNullOrEmpty(label.Background));
        }
    }

    [Collection("Forms")]
    public class CustomNavBtnItemTests {
        [Fact]
        public void AFingerSlidOffTheButtonBeforeLiftingRunsNothing() {
            FormsTestPlatform.Init();
            int runs = 0;
            var btn = new CustomNavBtnItem { Command = new Command(() => runs++) };
            // The button carries exactly one TouchEffect; Touch feeds it events as a platform
            // would, with touch id 0 at Point.Zero.
            var touch = btn.Effects.OfType<AppCommon.Effects.TouchEffect>().Single();
            void Touch(AppCommon.Effects.TouchActionType t) => touch.OnTouchAction(btn, new AppCommon.Effects.TouchActionEventArgs(0, t, Point.Zero));

            Touch(AppCommon.Effects.TouchActionType.Pressed);
            Touch(AppCommon.Effects.TouchActionType.Released);
            Assert.Equal(1, runs);

            Touch(AppCommon.Effects.TouchActionType.Pressed);
            // Exited between Pressed and Released means the finger left the button, so the release
            // must not run the command and runs stays 1.
            Touch(AppCommon.Effects.TouchActionType.Exited);
            Touch(AppCommon.Effects.TouchActionType.Released);
            Assert.Equal(1, runs);
        }
    }

    [Collection("Forms")]
    public class OverwrapViewTests {
        [Fact]
        public void ShownAgainWhileFadingOutItStaysShown() {
            FormsTestPlatform.Init();
            var shown = new CommonUtil.Subject<bool>(true);
            // The view reads its visibility from the Subject<bool> set as its BindingContext.
            var view = new OverwrapView { BindingContext = shown };
            shown.Value = false;   // the fade-out starts
            shown.Value = true;    // shown again before it ends
            // Under StillTicker the fade-out never ticks past its first frame, so these checks see
            // the state right after the second change.
            Assert.True(view.IsVisible);
            Assert.False(view.InputTransparent);
        }
    }

    public class SettingItemTemplateSelectorTests {
        [Fact]
        public void EachKindOfSettingRowGetsItsOwnTemplate() {
            // Three templates of one type but distinct instances, so Assert.Same can tell which
            // one the selector returned.
            var boolT = new DataTemplate(typeof(Label));
            var seleT = new DataTemplate(typeof(Label));
            var viewT = new DataTemplate(typeof(Label));
            var selector = new SettingItemTemplateSelector(boolT, seleT, viewT);
            // noop is an F# function taking unit, the form SMSelect and SMView take as their
            // action.
            var noop = FuncConvert.FromAction<Unit>(_ => { });
            DataTemplate For(SettingUtil.MenuItemType type) =>
                selector.SelectTemplate(new SettingUtil.MenuItem("row", type), null);

            Assert.Same(boolT, For(SettingUtil.MenuItemType.NewSMBool(new CommonUtil.Subject<bool>(true))));
            Assert.Same(seleT, For(SettingUtil.MenuItemType.NewSMSelect(new CommonUtil.Subject<string>("a"), noop, true)));
            Assert.Same(viewT, For(SettingUtil.MenuItemType.NewSMView(noop)));
        }
    }

    [Collection("Forms")]
    public class ItemsViewTests {
        [Fact]
        public void ASourceSetBackToNothingTakesAwayTheRowsOfTheItemsBefore() {
            FormsTestPlatform.Init();
            var view = new AppCommon.Views.ItemsView { ItemTemplate = new DataTemplate(typeof(Label)) };
            view.Source = new Items.ObservableItems<string>(new[] { "a", "b" });
            Assert.Equal(2, view.Stack.Children.Count);

            view.Source = null;
            Assert.Empty(view.Stack.Children);
        }
    }
}
