/*
 * Builds finance, mail setting and margin views inside a ViewTestScope, binds each to its view
 * model, and drives it the way a user would: tapping a header, tapping tabs, or feeding a balance
 * reply. The assertions find controls by name, by index in the layout tree, by grid row and
 * column, or by walking every descendant with ViewTestScope.All. So the tests depend on the views'
 * layout shape, and reordering children or columns breaks them even when the screen looks the
 * same. The Forms collection keeps them from running alongside other tests that share
 * Application.Current.
 */
using System.Linq;
using AppCommon.Views;
using ElnoRex.Views;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class SymbolInfoAndSettingViewsTests {
        [Fact]
        public void ShikihoResultsHeaderTapSwapsTheTwoResultTables() {
            using var scope = new ViewTestScope();
            // The ticket reference holds null and the second argument is null; the test feeds data
            // only through BlockFSub.
            var vm = new QuarterlyVM(new FSharpRef<MELSALIN.Model.BaseDef.Ticket>(null), null, new MELSALIN.Common.CommonUtil.Subject<bool>(false));
            var v = new ShikihoFinanceView { BindingContext = vm };
            // One KVOwner row whose pairs supply the Sales figure expected in the first table.
            var row = ViewTestScope.Kv(("Period", "2026.03"), ("Sales", "1,200"), ("Title", "純利益"), ("Value", "300"));
            // The six strings after the items are column titles; the assertions below expect EPS
            // among the second table's labels.
            vm.BlockFSub.Value = new BlockF(new Items.ObservableItems<KVOwner>(new[] { row }), "売上高", "営業利益", "経常利益", "純利益", "EPS", "配当");
            // Children 1 and 2 of the scrolled stack are the two result tables; child 0 is not
            // used here.
            var stack = (StackLayout)((ScrollView)v.Content).Content;
            var br1 = (StackLayout)stack.Children[1];
            var br2 = (StackLayout)stack.Children[2];
            Assert.True(br1.IsVisible);
            Assert.False(br2.IsVisible);
            Assert.Contains(ViewTestScope.All(br1).OfType<Label>(), l => l.Text == "1,200");
            Assert.Contains(ViewTestScope.All(br2).OfType<Label>(), l => l.Text == "EPS");

            // Each table's first child is its header Grid. The tap goes to the shown table's
            // header, and then to the other table's header once it is shown, so the swap is
            // checked both ways.
            var header = (Grid)br1.Children[0];
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Assert.False(br1.IsVisible);
            Assert.True(br2.IsVisible);
            var header2 = (Grid)br2.Children[0];
            header2.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header2);
            Assert.True(br1.IsVisible);
            Assert.False(br2.IsVisible);
        }

        [Fact]
        public void MailSettingTabsSwitchTheListShown() {
            using var scope = new ViewTestScope();
            // MailSettingVM gets null; the test reads only what the page binds at start and after
            // taps.
            var v = new MailSettingPageView { BindingContext = new MailSettingVM(null) };
            var sw = v.FindByName<SwitchView>("_switchView");
            var tabs = ViewTestScope.All(v).OfType<ElnoRex.Controls.TabButton>().ToArray();
            Assert.Equal(new[] { "現物", "信用", "その他" }, tabs.Select(t => t.Text));
            // Before any tap, the first tab's list, _g, is current.
            Assert.Same(v.FindByName<View>("_g"), sw.CurrentView);

            // Sends the tab's one tap recognizer its Tapped event, the same as a finger tap.
            void Tap(View t) => t.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(t);
            Tap(tabs[2]);
            Assert.Same(v.FindByName<View>("_o"), sw.CurrentView);
            // The login success notice appears only in the Other list.
            Assert.Contains(ViewTestScope.All(sw.CurrentView).OfType<Label>(), l => l.Text == "ログイン成功通知");
            Tap(tabs[1]);
            Assert.Same(v.FindByName<View>("_s"), sw.CurrentView);
            Assert.Equal(Application.Current.Resources["AccentColor"], tabs[1].TextColor);   // the chosen tab stands out
            // The chosen tab's accent must differ from the colour of an unchosen tab.
            Assert.NotEqual(tabs[1].TextColor, tabs[2].TextColor);
        }

        [Fact]
        public void MarginTabShowsTheRepliedBalances() {
            using var scope = new ViewTestScope();
            // FromConverter(_ => null) makes an F# bool -> unit callback that does nothing,
            // because null is how F# represents unit.
            var vm = new SymbolInfoMarginViewModel(new FSharpRef<MELSALIN.Model.BaseDef.Ticket>(null), null,
                FSharpFunc<bool, Unit>.FromConverter(_ => null), new MELSALIN.Common.CommonUtil.Subject<bool>(false));
            var v = new SymbolInfoMarginView { BindingContext = vm };
            // what the balance reply (SymbolDetailListAll's first row) sets
            vm.SetKV(Newtonsoft.Json.Linq.JObject.Parse("{\"GoukeiUriZan\":\"12,300\",\"KashikabuZan\":\"4,500\"}"),
                System.Linq.Enumerable.Empty<System.Tuple<string, string>>());
            var labels = ViewTestScope.All(v).OfType<Label>().ToList();
            // Finds the label whose text is the title, then the label in the same grid row at
            // column 1, which holds its value.
            Label ValueOf(string title) {
                var name = labels.Single(l => l.Text == title);
                return ((Grid)name.Parent).Children.OfType<Label>().Single(l => Grid.GetRow(l) == Grid.GetRow(name) && Grid.GetColumn(l) == 1);
            }
            Assert.Equal("12,300", ValueOf("売残").Text);
            Assert.Equal("4,500", ValueOf("貸株残").Text);
        }
    }
}
