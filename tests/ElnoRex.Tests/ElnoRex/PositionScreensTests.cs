/*
 * Renders the position detail, home balance carousel and repayment screens, then checks their
 * rows' texts, check marks and header-driven column sets. Position builds the key-value row that a
 * detail view model is constructed from. Cell builds one detail row's view model with no-op
 * callbacks; passing kept gives the row an amount. Rows are created from the list's ItemTemplate
 * and parented to the list, as a row in the list would be, before the header taps are checked
 * against them.
 */
using System;
using System.Linq;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Views;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class PositionScreensTests {
        static KVOwner Position() => ViewTestScope.Kv(("Symbol", "7203"), ("Exchange", "1"), ("SecurityType", "1"), ("Commodity", "2"),
            ("Side", "1"), ("SymbolName", "トヨタ自動車"), ("AccountType", "1"), ("MarginTradeType", "1"));

        /// <summary>
        /// kept != null becomes the first constructor argument, so the same helper yields both
        /// plain detail rows and rows that carry an amount.
        /// </summary>
        static PositionDetailListCellVM Cell(string leaves, string hold, FSharpOption<decimal> kept = null) => new PositionDetailListCellVM(kept != null,
            ViewTestScope.Kv(("ID", "P1"), ("LeavesQty", leaves), ("HoldQty", hold), ("ProfitOrLoss", "-1200"), ("ExecutionDay", "20261201"), ("ExpireDay", "20270601")),
            new Items.ObservableItems<ExpenesesItem>(), FSharpFunc<Unit, Unit>.FromConverter(_ => null), FSharpFunc<ViewMessage, Unit>.FromConverter(_ => null), kept);

        [Fact]
        public void PositionDetailRowTapChecksItAndHeaderTapSwitchesToDates() {
            using var scope = new ViewTestScope();
            var v = new PositionDetailListView("建玉明細") { BindingContext = new PositionDetailListViewModel(Position()) };
            var list = v.FindByName<CellSwitchListView>("_list");
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
            cell.Parent = list;
            cell.BindingContext = Cell("300", "100");
            var labels = ViewTestScope.All(cell.View).OfType<Label>().ToList();
            var leaves = labels.Single(l => l.Text == "300");
            Assert.Contains(labels, l => l.Text == "-1,200");
            var images = ViewTestScope.All(cell.View).OfType<Image>().ToArray();     // selected, unselected
            // Before any tap, only the unselected image is visible.
            Assert.Equal(new[] { false, true }, images.Select(i => i.IsVisible));
            // The tap recognizer sits on the images' shared parent, so one tap there flips both
            // images at once.
            var check = (View)images[0].Parent;
            check.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(check);
            Assert.Equal(new[] { true, false }, images.Select(i => i.IsVisible));

            var header = v.FindByName<SwitchView>("_switchViewHeader");
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            // After the header tap, the column holding the leaves quantity is hidden and the one
            // holding the formatted ExecutionDay is shown, so the row has followed the header to
            // _header2.
            Assert.False(((View)leaves.Parent).IsVisible);
            Assert.True(((View)labels.Single(l => l.Text == "2026/12/01").Parent).IsVisible);
            Assert.Same(v.FindByName<Grid>("_header2"), header.CurrentView);
        }

        [Fact]
        public void TheHomesBalanceCarouselShowsTheHoldingsCodeNameAndProfitOrLoss() {
            using var scope = new ViewTestScope();
            var v = new CirclePositionListView();
            // The view is laid out at a phone-sized 360 by 640 before any items are set.
            v.Layout(new Rectangle(0, 0, 360, 640));
            var showcase = v.FindByName<InertiaCarouselLayout>("_showcase");
            // as the view hands the home's selected positions (HomePositionList's rows) to its carousel
            showcase.ItemsSource = new[] { ViewTestScope.Kv(("SymbolCode", "9901"), ("SymbolName", "見本電機"), ("Side", "2"), ("ProfitOrLoss", "1300"), ("ProfifOrLossPercent", "1.06")) };
            // Empty texts are dropped, so the expected sequence lists only the filled labels, in
            // tree order.
            var texts = ViewTestScope.All(showcase).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t));
            // A ProfitOrLoss of 1300 shows as 1,300 with 円, and a ProfifOrLossPercent of 1.06
            // gains a + sign; the key keeps the spelling the template binds to.
            Assert.Equal(new[] { "9901", "見本電機", "評価損益", "1,300", "円", "+1.06", "%" }, texts);
        }

        [Fact]
        public void RepaymentRowMarksAnAmountOverTheClosableAndHeaderCyclesThreeColumnSets() {
            using var scope = new ViewTestScope();
            var v = new PositionRepaymentSpecifiedView("返済数量指定") { BindingContext = new PositionRepaymentSpecifiedViewModel(Position(), new string[0]) };
            var list = v.FindByName<CellSwitchListView>("_list");
            View Row(PositionDetailListCellVM c) {
                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.Parent = list;
                cell.BindingContext = c;
                return cell.View;
            }
            var over = Row(Cell("300", "100", FSharpOption<decimal>.Some(250m)));   // 250 kept of 200 closable
            var within = Row(Cell("300", "100", FSharpOption<decimal>.Some(150m)));
            // Only the difference between the two backgrounds is checked, not any particular
            // colour.
            Assert.NotEqual(within.BackgroundColor, over.BackgroundColor);
            var pl = ViewTestScope.All(within).OfType<Label>().Single(l => l.Text == "-1,200");
            Assert.True(((View)pl.Parent).IsVisible);

            // Each tap advances the header through _header1, _header2 and _header3 and back to
            // _header1, and the rows' columns follow: profit or loss shows in the first set and
            // the dates in the third.
            var header = v.FindByName<SwitchView>("_switchViewHeader");
            void Tap() => header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Tap();
            Assert.Same(v.FindByName<Grid>("_header2"), header.CurrentView);
            Assert.False(((View)pl.Parent).IsVisible);
            Tap();
            Assert.Same(v.FindByName<Grid>("_header3"), header.CurrentView);
            Assert.True(((View)ViewTestScope.All(within).OfType<Label>().Single(l => l.Text == "2026/12/01").Parent).IsVisible);
            Tap();
            Assert.Same(v.FindByName<Grid>("_header1"), header.CurrentView);
            Assert.True(((View)pl.Parent).IsVisible);
        }
    }
}
