/*
 * Tests the symbol search screens by building each view in a ViewTestScope and then driving it
 * through taps, Entry text, or a replaced BindingContext. Rows come from the list's own template
 * through ViewTestScope.Row, so bindings and converters run as they do on screen. A label counts
 * as shown only when Shown finds no hidden View among its ancestors, since a parent panel can hide
 * a label that is visible itself. The converter theory at the end pins the text used for the
 * yuutai column.
 */
using System;
using System.Globalization;
using System.Linq;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Converters;
using ElnoRex.Views;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class SymbolSearchViewsTests {
        [Fact]
        public void RefineResultHeaderTapSwitchesRowsFromYieldToPriceAndBenefit() {
            using var scope = new ViewTestScope();
            // A null FSharpOption is None, so the price range starts with neither bound; the other
            // subjects start at 0.
            var vm = new SymbolRefineSearchResultVM(new CommonUtil.Subject<int>(0),
                new CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>>(Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null)),
                new CommonUtil.Subject<int>(0), "");
            var v = new SymbolRefineSearchResultPageView { BindingContext = vm };
            var list = v.FindByName<CellSwitchListView>("_list");
            // Each pair sets one field on the row's binding context, so these strings are what the
            // cell's converters receive.
            var row = ViewTestScope.Row(list, ("SymbolName", "トヨタ自動車"), ("SymbolCode", "7203"), ("SecurityType", "1"),
                ("HaitouRimawari", "3.456"), ("HasYuutai", "true"), ("CalculatedPrice", "2500"), ("MinimumTradeValue", "250000"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            // HaitouRimawari "3.456" is shown rounded to two decimals with a percent sign, giving
            // 3.46%, and the label is found by that text.
            var yield = labels.Single(l => l.Text == "3.46%");
            var benefit = labels.Single(l => l.Text == "あり");
            Assert.True(((View)yield.Parent).IsVisible);
            // The benefit label's own IsVisible is not enough here; a hidden ancestor is what
            // keeps it off screen.
            Assert.False(Shown(benefit));

            var header = v.FindByName<Grid>("_header");
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Assert.False(((View)yield.Parent).IsVisible);
            Assert.True(Shown(benefit));
            // The header switch moves with the rows, so the column titles match the columns shown.
            Assert.Same(v.FindByName<Grid>("_header2"), v.FindByName<SwitchView>("_switchViewHeader").CurrentView);
        }

        [Fact]
        public void RefineResultCountStandsAboveTheHeaderNotOnIt() {
            using var scope = new ViewTestScope();
            var v = new SymbolRefineSearchResultPageView();
            // The count is the only Label in the root grid aligned to the end.
            var count = ((Grid)v.Content).Children.OfType<Label>().Single(l => l.HorizontalTextAlignment == TextAlignment.End);
            Assert.Equal(0, Grid.GetRow(count));
            Assert.Equal(1, Grid.GetRow(v.FindByName<Grid>("_header")));
        }

        [Fact]
        public void ThemeResultDetailTabShowsTheRelatedThemesPanelForTheirCount() {
            using var scope = new ViewTestScope();
            // Builds a theme whose related themes are named in order and keyed R0, R1 and so on;
            // its symbol and image lists are empty.
            SymbolSearchThemeResultVM Vm(params string[] related) => new SymbolSearchThemeResultVM(
                new ThemeObj("T1", "半導体", "", "1.2", ListModule.Empty<ThemeSymbolObj>(),
                    ListModule.OfSeq(related.Select((n, i) => new ThemeRelationObj("R" + i, n))), ListModule.Empty<ThemeImageObj>(), "1", "0", true, false),
                null);
            var v = new SymbolSearchThemeResultPageView("テーマ") { BindingContext = Vm("EV", "蓄電池") };
            var sw = v.FindByName<SwitchView>("_switchView");
            Assert.Same(v.FindByName<Grid>("_list"), sw.CurrentView);
            var detailTab = ViewTestScope.All(v).OfType<ElnoRex.Controls.TabButton>().Single(t => t.Text == "テーマ詳細");
            detailTab.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(detailTab);
            Assert.Same(v.FindByName<Grid>("_detail"), sw.CurrentView);

            var themes = v.FindByName<SwitchView>("_switchViewTheme");
            // Two related themes use _twoThemes; one uses _oneTheme; three use the _relatedThemes
            // button.
            Assert.Same(v.FindByName<Grid>("_twoThemes"), themes.CurrentView);
            var names = ViewTestScope.All(themes.CurrentView).OfType<Label>().Select(l => l.Text).ToArray();
            Assert.Contains("EV", names);
            Assert.Contains("蓄電池", names);

            // Replacing BindingContext must re-pick the panel from the new count, not keep the
            // earlier one.
            v.BindingContext = Vm("EV");
            Assert.Same(v.FindByName<Grid>("_oneTheme"), themes.CurrentView);
            v.BindingContext = Vm("EV", "蓄電池", "全固体電池");
            Assert.Same(v.FindByName<Button>("_relatedThemes"), themes.CurrentView);
        }

        [Fact]
        public void RefineSearchButtonTakesNoKeywordOrOneOfTwoCharacters() {
            using var scope = new ViewTestScope();
            var v = new SymbolRefineSearchPageView("絞り込み検索") { BindingContext = new SymbolRefineSearchVM() };
            var (search, input) = (v.FindByName<RButton>("search"), v.FindByName<Entry>("_input"));
            Assert.True(search.IsEnabled);   // the conditions alone
            // One character disables the button, and two enable it again, so the minimum keyword
            // length is two when any text is typed.
            input.Text = "見";
            Assert.False(search.IsEnabled);
            input.Text = "見本";
            Assert.True(search.IsEnabled);
        }

        /// <summary>
        /// Climbs from e through its parents while they are Views and returns false at the first
        /// hidden one; it returns true on reaching a parent that is not a View, or none.
        /// </summary>
        static bool Shown(Element e) {
            for (; e is View view; e = e.Parent) if (!view.IsVisible) return false;
            return true;
        }

        [Theory]
        [InlineData("true", "あり")]
        [InlineData("false", "なし")]
        [InlineData("1", "なし")]
        public void BenefitTextFromTrueFalseText(string hasYuutai, string shown) {
            var c = new BoolStrToStrConverter { FalseValue = "なし", TrueValue = "あり" };
            Assert.Equal(shown, c.Convert(hasYuutai, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
