/*
 * Checks the rate lists: a forex row's flag image, a CFD row's signed and coloured change, and
 * that each list view model fills from its own API reply and feeds its page's ListView. It also
 * checks DelaySwitchInfo's delayed action. The reply test registers a Replies requester whose
 * Bodies map each API name to one JSON row. It then activates each view model in turn, polls until
 * its ResultList fills and deactivates it before moving to the next. The delay test uses real time
 * and sleeps, so it relies on the delay being short compared with the waits.
 */
using System.Linq;
using System.Threading;
using AppCommon.Controls;
using ElnoRex.Views;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class RateListViewsTests {
        [Fact]
        public void ForexRowShowsTheFlagOfItsFirstCurrency() {
            using var scope = new ViewTestScope();
            var v = new ForexPageView();
            var list = ViewTestScope.All(v).OfType<ListView>().Single();
            // Only Symbol and NumberOfDecimals are given; the expected file name is built from
            // USD, the part before the slash.
            var row = ViewTestScope.Row(list, ("Symbol", "USD/JPY"), ("NumberOfDecimals", "3"));
            var flag = ViewTestScope.All(row).OfType<Image>().First();
            Assert.Equal("_USD.png", ((FileImageSource)flag.Source).File);   // Android: resources flat
        }

        [Fact]
        public void CfdRateRowShowsSymbolAndSignedChangeColoured() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<IRefineSaveMgr>(ViewTestScope.OverNoFiles<RefineSaveMgr>());   // the list's saved selection (none)
            var v = new CfdRateSymbolPageView { BindingContext = new CfdRateSymbolListVM() };
            var list = ViewTestScope.All(v).OfType<ListView>().Single();
            var row = ViewTestScope.Row(list, ("Symbol", "US30"), ("ChangedPrice", "-12.5"), ("NumberOfDecimals", "1"),
                ("Bid", "39000.5"), ("Ask", "39001.5"), ("HighPrice", "39100.0"), ("LowPrice", "38900.0"));
            var labels = ViewTestScope.All(row).OfType<Label>().ToList();
            Assert.Contains(labels, l => l.Text == "US30");
            var change = labels.Single(l => l.Text != null && l.Text.Contains("12.5"));
            Assert.Equal("-12.5", change.Text);
            // The expected colour comes from the page's own PMColorConv, so the test holds
            // whatever colours the theme uses; the second assert proves that the sign changes the
            // colour.
            var pm = (IValueConverter)v.Resources["PMColorConv"];
            Assert.Equal(pm.Convert("-12.5", typeof(Color), null, System.Globalization.CultureInfo.InvariantCulture), change.TextColor);
            Assert.NotEqual(pm.Convert("12.5", typeof(Color), null, System.Globalization.CultureInfo.InvariantCulture), change.TextColor);
        }

        // The four rate lists ask their own request and list its row (the CFD list has no screen in ElnoRex).
        [Fact]
        public void EachRateListShowsTheRowOfItsOwnReply() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<IRefineSaveMgr>(ViewTestScope.OverNoFiles<RefineSaveMgr>());
            var server = new ModelConstructorScreensTests.Replies();
            MELSALIN.Services.regist<Services.IRestRequester>(server);
            foreach (var (api, symbol) in new[] { ("ForexSymbolList", "USD/JPY"), ("CFDSymbolList", "JP225"), ("CfdRateSymbolList", "US30"), ("ExchangeSymbolList", "EUR/JPY") })
                server.Bodies[api] = "{\"Result\":0,\"ServerTime\":\"20261214110000\",\"IsDelay\":false,\"ResultList\":[{\"Symbol\":\"" + symbol + "\",\"Exchange\":\"0\",\"SecurityType\":1,\"SymbolName\":\"" + symbol + "\",\"NumberOfDecimals\":\"3\"}]}";
            foreach (var (vm, view, symbol) in new (GeneralSymbolListVMBase, Element, string)[] {
                    (new ForexSymbolListVM(), new ForexPageView(), "USD/JPY"), (new CFDSymbolListVM(), null, "JP225"),
                    (new CfdRateSymbolListVM(), new CfdRateSymbolPageView(), "US30"), (new ElnoRex.FS.ExchangeSymbolListVM(), new ExchangeSymbolPageView(), "EUR/JPY") }) {
                if (view != null) view.BindingContext = vm;
                vm.OnActivate();
                // The loop polls up to 100 times at 20 ms each, about two seconds, for the reply
                // to arrive.
                for (int i = 0; i < 100 && vm.ResultList.Count == 0; i++) Thread.Sleep(20);
                // Single also proves that the list holds exactly one row.
                Assert.Equal(symbol, vm.ResultList.Cast<KVOwner>().Single().KeyValues["Symbol"]);
                if (view != null)
                    Assert.Contains(ViewTestScope.All(view).OfType<ListView>(), l => l.ItemsSource != null && l.ItemsSource.Cast<object>().OfType<KVOwner>().Any(r => r.KeyValues["Symbol"] == symbol));
                vm.OnDeactivate();
            }
        }

        [Fact]
        public void DelaySwitchActsOnlyWhenStillOnAfterTheDelay() {
            // Main-thread work runs inline when no dispatcher has been set; a dispatcher set by an
            // earlier test is left in place.
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            int runs = 0;
            // The delay is 30 ms; the action counts its runs with Interlocked because it may run
            // on another thread.
            var on = new DelaySwitchInfo(30, () => Interlocked.Increment(ref runs));
            on.SetValue(true);
            on.SetValue(false);              // called off within the delay
            // 200 ms is well past the delay, so a run would have happened by now had switching off
            // not cancelled it.
            Thread.Sleep(200);
            Assert.Equal(0, runs);

            on.SetValue(true);
            // Left on, the action runs once after the delay; this loop waits up to about two
            // seconds for it.
            for (int i = 0; i < 100 && runs == 0; i++) Thread.Sleep(20);
            Assert.Equal(1, runs);
        }
    }
}
