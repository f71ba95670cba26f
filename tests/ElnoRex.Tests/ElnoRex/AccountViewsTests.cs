/*
 * Renders the account screens' Xamarin.Forms pages against their view models and checks what the
 * bound rows show: the profit-and-loss summary and detail pages and the special-sale list. Each
 * test opens a ViewTestScope for its whole body and builds a page with its view model as
 * BindingContext. It then walks the visual tree with ViewTestScope.All and picks labels by their
 * text. Detail and sale rows come from ViewTestScope.Row, which binds raw key-value strings
 * through the list's template, so the assertions see text and colours produced by the page's own
 * bindings and converters.
 */
using System.Globalization;
using System.Linq;
using ElnoRex.Views;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these share the global Forms
    /// and service state one at a time.
    /// </summary>
    [Collection("Forms")]
    public class AccountViewsTests {
        [Fact]
        public void PLReportRowsShowTitleValueAndUnitInThePagesTitleStyle() {
            using var scope = new ViewTestScope();
            var vm = new AccountPLVM();
            var v = new AccountPLPageView("損益") { BindingContext = vm };
            // The items are set after BindingContext, so the labels found below must come from the
            // page reacting to the change, not from the first bind.
            vm.PLInfo.Items = new[] { ViewTestScope.Kv(("Title", "譲渡益税"), ("Value", "12,000"), ("Unit", "円")) };
            var labels = ViewTestScope.All(v).OfType<Label>().ToList();
            var title = labels.Single(l => l.Text == "譲渡益税");
            Assert.Same(v.Resources["Title_Label"], title.Style);          // the page's, not the app's
            Assert.Contains(labels, l => l.Text == "12,000");
            Assert.Contains(labels, l => l.Text == "円");
        }

        [Fact]
        public void PLDetailsPeriodPickerReadsInJapanese() {
            using var scope = new ViewTestScope();
            // Some(LastMonth) shows that span's own name, and null, F#'s None, falls back to the
            // default span's name, so both paths are covered.
            var vm = new AccountPLDetailVM(FSharpOption<SpanType>.Some(SpanType.LastMonth));
            Assert.Equal("先月", vm.SpanPickBtn.NameSub.Value);
            Assert.Equal("前日", new AccountPLDetailVM(null).SpanPickBtn.NameSub.Value);
        }

        [Fact]
        public void PLDetailRowShowsSignedGainInItsColour() {
            using var scope = new ViewTestScope();
            var v = new AccountPLDetailPageView("損益明細") { BindingContext = new AccountPLDetailVM(null) };
            var list = ViewTestScope.All(v).OfType<ListView>().Single();
            // Values go in as raw strings; the assertions below rely on the row's bindings to turn
            // CapitalGain "-800" into "-800円" and Qty into a shown quantity.
            var row = ViewTestScope.Row(list, ("SymbolName", "トヨタ自動車"), ("SymbolCode", "7203"), ("SecurityType", "1"),
                ("Side", "1"), ("Qty", "100"), ("TransferValue", "250000"), ("CapitalGain", "-800"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            Assert.Contains(labels, l => l.Text == "トヨタ自動車");
            var gain = labels.Single(l => l.Text == "-800円");
            var pm = (IValueConverter)v.Resources["PMColorConv"];
            // Comparing with the page's own PMColorConv for both signs proves the colour follows
            // the sign: it must match "-800" and differ from "800", so one fixed colour would
            // fail.
            Assert.Equal(pm.Convert("-800", typeof(Color), null, CultureInfo.InvariantCulture), gain.TextColor);
            Assert.NotEqual(pm.Convert("800", typeof(Color), null, CultureInfo.InvariantCulture), gain.TextColor);
        }

        [Fact]
        public void SpecialSaleHeaderTapSwitchesRowsFromBuyBackToUpdateDay() {
            using var scope = new ViewTestScope();
            var v = new SLTOUListPageView("特別売却") { BindingContext = new SLTOUListVM() };
            var list = ViewTestScope.All(v).OfType<AppCommon.Controls.CellSwitchListView>().Single();
            var row = ViewTestScope.Row(list, ("SymbolName", "トヨタ自動車"), ("SymbolCode", "7203"), ("KaitoriFlag", "True"),
                ("OddQty", "1500"), ("KaitoriDay", "20261218"), ("KaitoriPrice", "2500.5"), ("UpdateDay", "20261214"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            // Each value's Parent is the block the switch shows or hides: "1,500" (OddQty 1500)
            // sits in the buy-back block, "2026/12/14" (UpdateDay 20261214) in the update-day
            // block.
            var buyBack = (View)labels.Single(l => l.Text == "1,500").Parent;
            var update = (View)labels.Single(l => l.Text == "2026/12/14").Parent;
            Assert.Contains(labels, l => l.Text == "2,500.5");
            Assert.True(buyBack.IsVisible);
            Assert.False(update.IsVisible);

            // The header is the first child of the list's parent grid that has a gesture
            // recognizer; tapping it flips which block the rows show, and the same views are
            // checked again.
            var header = (Grid)((Grid)list.Parent).Children.First(c => c.GestureRecognizers.Count > 0);
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Assert.False(buyBack.IsVisible);
            Assert.True(update.IsVisible);
        }

        [Fact]
        public void SpecialSaleRowsSymbolNameTakesTheBuyBackColour() {
            using var scope = new ViewTestScope();
            var v = new SLTOUListPageView("特別売却") { BindingContext = new SLTOUListVM() };
            var list = ViewTestScope.All(v).OfType<AppCommon.Controls.CellSwitchListView>().Single();
            var row = ViewTestScope.Row(list, ("SymbolName", "トヨタ自動車"), ("KaitoriFlag", "True"), ("State", "12"));
            var name = ViewTestScope.All(row).OfType<Label>().Single(l => l.Text == "トヨタ自動車");
            var conv = (IValueConverter)v.Resources["bToTxtColorConv"];
            // The name's colour must be the converter's colour for KaitoriFlag "True" and differ
            // from its colour for "False", so it tracks the flag and is not fixed.
            Assert.Equal(conv.Convert("True", typeof(Color), null, CultureInfo.InvariantCulture), name.TextColor);
            Assert.NotEqual(conv.Convert("False", typeof(Color), null, CultureInfo.InvariantCulture), name.TextColor);
        }
    }
}
