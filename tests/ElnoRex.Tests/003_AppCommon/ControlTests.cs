using AppCommon.Controls;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.AppCommonTests {
    [Collection("Forms")] // Forms state (Device.PlatformServices, Application.Current) is process-wide
    public class UpDownArrowTests {
        [Fact]
        public void TheSignPicksTheArrowAndOtherTextShowsAsIs() {
            FormsTestPlatform.Init(("SFont", 12.0), ("ContentMainColor", Color.Black));
            var view = new UpDownArrow();
            var up = view.FindByName<Image>("_up");
            var down = view.FindByName<Image>("_down");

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
            label.BlinkText = "100";
            Assert.Equal("100", label.Text);
            Assert.True(Brush.IsNullOrEmpty(label.Background));

            label.BlinkText = "101";
            Assert.Equal("101", label.Text);
            Assert.Equal(Color.Orange, ((SolidColorBrush)label.Background).Color);

            FormsTestPlatform.Instance.RunTimers();
            Assert.True(Brush.IsNullOrEmpty(label.Background));
        }
    }
}
