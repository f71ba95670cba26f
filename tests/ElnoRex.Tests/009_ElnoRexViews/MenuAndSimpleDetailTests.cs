using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class MenuAndSimpleDetailTests {
        /// <summary>The menu as MainActivity builds it (plain hamburger), for a guest, with the services it reads.</summary>
        static (HamburgerMenuView view, HamburgerItemVM[] rows, List<bool> closes) GuestMenu() {
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist(new InfoList.InfoListMgr());
            MELSALIN.Services.regist(new ViewMgr(false));
            var closes = new List<bool>();
            var view = new HamburgerMenuView(false, b => { closes.Add(b); return Task.CompletedTask; });
            var rows = ((IEnumerable<HamburgerItemVM>)view.BindingContext.GetType().GetProperty("ItemVMs").GetValue(view.BindingContext)).ToArray();
            return (view, rows, closes);
        }

        static MorePageRowVM Child(HamburgerItemVM row, string name) => row.RowVMs.Value.Items.Single(r => r.Name == name);

        [Fact]
        public void AGuestsMenuListsItsRowsLoginFirstAndAccountTabsDisabled() {
            using var scope = new ViewTestScope();
            var (_, rows, _) = GuestMenu();

            Assert.Equal(23, rows.Length);
            Assert.Equal(new[] { "ログイン", "ホーム", "市場選択" }, rows.Take(3).Select(r => r.Name));
            Assert.Equal("操作マニュアル/ガイド", rows.Last().Name);
            Assert.DoesNotContain(rows, r => r.Name == "ログアウト");
            // App.DisableOnOpenUserTabKeys: a guest cannot open the account's screens, the others stay open
            var money = rows.Single(r => r.Name == "入出金");
            Assert.All(money.RowVMs.Value.Items, r => Assert.False(r.NavCmd.CanExecute(null)));
            Assert.False(rows.Single(r => r.Name == "お客様情報照会・変更").HeaderCommand.CanExecute(null));
            Assert.True(rows.Single(r => r.Name == "お知らせ").HeaderCommand.CanExecute(null));
            Assert.True(Child(rows.Single(r => r.Name == "取引状況"), "注文約定照会").NavCmd.CanExecute(null));
            Assert.False(Child(rows.Single(r => r.Name == "取引状況"), "品受品渡照会").NavCmd.CanExecute(null));
        }

        [Fact]
        public void TappingAGroupRowOpensItsChildRowsAndTappingAgainClosesThem() {
            using var scope = new ViewTestScope();
            var (view, rows, _) = GuestMenu();
            var list = ViewTestScope.All(view).OfType<ResizableListView>().Single();
            var group = rows.Single(r => r.Name == "マーケット");
            var cell = (ViewCell)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(group, list).CreateContent();
            cell.Parent = list;
            cell.BindingContext = group;
            var header = (Grid)((Grid)cell.View.FindByName("_itemGrid")).Children[0];
            var tap = (TapGestureRecognizer)header.GestureRecognizers.Single();

            tap.SendTapped(header);
            Assert.True(group.IsOpenedSub.Value);
            Assert.Equal("arrow_up.png", group.ArrowNameSub.Value);
            Assert.Contains(ViewTestScope.All(cell.View), e => e is HamburgerMenuChildItemView);

            tap.SendTapped(header);
            Assert.False(group.IsOpenedSub.Value);
            Assert.Equal("arrow_down.png", group.ArrowNameSub.Value);
        }

        [Fact]
        public void HomeClosesTheMenuAndALinkRowOpensItsPageInTheBrowserThenCloses() {
            using var scope = new ViewTestScope();
            var (_, rows, closes) = GuestMenu();
            var opened = new List<string>();
            var browser = navUtil.openURLByBrowserWithOption;
            navUtil.openURLByBrowserWithOption = (url, _) => opened.Add(url);
            try {
                rows.Single(r => r.Name == "ホーム").HeaderCommand.Execute(null);
                Assert.Equal(new[] { true }, closes);

                rows.Single(r => r.Name == "口座解約").HeaderCommand.Execute(null);
                Assert.Equal(new[] { "https://support.example/form/inquiry/cancel/?type=stock" }, opened);
                Assert.Equal(new[] { true, true }, closes);
            } finally {
                navUtil.openURLByBrowserWithOption = browser;
            }
        }
    }
}
