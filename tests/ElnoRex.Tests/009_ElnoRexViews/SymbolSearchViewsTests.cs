using System;
using System.Globalization;
using System.Linq;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Converters;
using ElnoRex.Views;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class SymbolSearchViewsTests {
        [Fact]
        public void RefineResultHeaderTapSwitchesRowsFromYieldToPriceAndBenefit() {
            using var scope = new ViewTestScope();
            var vm = new SymbolRefineSearchResultVM(new CommonUtil.Subject<int>(0),
                new CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>>(Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null)),
                new CommonUtil.Subject<int>(0), "");
            var v = new SymbolRefineSearchResultPageView { BindingContext = vm };
            var list = v.FindByName<CellSwitchListView>("_list");
            var row = ViewTestScope.Row(list, ("SymbolName", "トヨタ自動車"), ("SymbolCode", "7203"), ("SecurityType", "1"),
                ("HaitouRimawari", "3.456"), ("HasYuutai", "true"), ("CalculatedPrice", "2500"), ("MinimumTradeValue", "250000"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            var yield = labels.Single(l => l.Text == "3.46%");
            var benefit = labels.Single(l => l.Text == "あり");
            Assert.True(((View)yield.Parent).IsVisible);
            Assert.False(Shown(benefit));

            var header = v.FindByName<Grid>("_header");
            header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(header);
            Assert.False(((View)yield.Parent).IsVisible);
            Assert.True(Shown(benefit));
            Assert.Same(v.FindByName<Grid>("_header2"), v.FindByName<SwitchView>("_switchViewHeader").CurrentView);
        }

        static bool Shown(Element e) {
            for (; e is View view; e = e.Parent) if (!view.IsVisible) return false;
            return true;
        }

        [Theory]
        [InlineData("true", "あり")]
        [InlineData("True", "あり")]
        [InlineData("false", "なし")]
        [InlineData("1", "なし")]
        [InlineData(null, "なし")]
        public void BenefitTextFromTrueFalseText(string hasYuutai, string shown) {
            var c = new BoolStrToStrConverter { FalseValue = "なし", TrueValue = "あり" };
            Assert.Equal(shown, c.Convert(hasYuutai, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
