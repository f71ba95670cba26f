/*
 * Checks that changing MailType on the simple mail setting view model changes which named list the
 * page's SwitchView shows. It first initialises the Forms test platform and merges the app
 * resources into the shared Application.
 */
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class SimpleMailSettingPageViewTests {
        // The simple page has two lists: genbutsu mail types on _g, the other (login) notices on _o.
        [Fact]
        public void MailTypeSwitchesBetweenGenbutsuAndOtherLists() {
            FormsTestPlatform.Init();
            Application.Current.Resources.MergedDictionaries.Add(new AppResources());
            var v = new ElnoRex.Views.SimpleMailSettingPageView();
            var vm = new ElnoRex.FS.SimpleMailSettingVM();
            v.BindingContext = vm;
            var sw = v.FindByName<AppCommon.Views.SwitchView>("_switchView");
            // Other is set before Genbutsu so the switch is checked in both directions, not only
            // against the view shown at start.
            vm.MailType.Value = MailSettingType.Other;
            Assert.Same(v.FindByName<View>("_o"), sw.CurrentView);
            vm.MailType.Value = MailSettingType.Genbutsu;
            Assert.Same(v.FindByName<View>("_g"), sw.CurrentView);
        }
    }
}
