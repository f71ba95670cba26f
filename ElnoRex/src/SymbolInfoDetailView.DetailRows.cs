using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The constructor's start-up step: the view has no XAML
    /// of its own, so it notes in the app's log that the view was made and lays out the symbol's
    /// detail tab (bound to a SymbolInfoDetailViewModel): one row a figure the view model requests
    /// (its SymbolDetailListAll _select list).
    /// </summary>
    public partial class SymbolInfoDetailView
    {
        static readonly (string Title, string Key, string Format)[] Rows =
        {
            ("始値", "OpenPrice", "{0:#,0.##}"), ("始値時刻", "OpenPriceTime", null), ("高値", "HighPrice", "{0:#,0.##}"), ("高値時刻", "HighPriceTime", null),
            ("安値", "LowPrice", "{0:#,0.##}"), ("安値時刻", "LowPriceTime", null), ("前日終値", "CalcLastClose", "{0:#,0.##}"), ("前日終値日付", "LastCloseTime", "yyyyMMdd@yyyy/MM/dd"),
            ("出来高", "TradVolume", "{0:N0}"), ("売買代金", "TradValue", "{0:N0}"), ("売気配", "Ask", "{0:#,0.##}"), ("売気配数量", "AskVolume", "{0:N0}"),
            ("買気配", "Bid", "{0:#,0.##}"), ("買気配数量", "BidVolume", "{0:N0}"), ("VWAP", "VWAP", "{0:#,0.##}"), ("PER", "P_PER", "{0:#,0.00}"), ("PBR", "P_PBR", "{0:#,0.00}"),
            ("発行済株式数", "IssuedStocks", "{0:N0}"), ("時価総額", "TotalMarketValue", "{0:N0}"),
            ("年初来高値", "YearlyHighPrice", "{0:#,0.##}"), ("年初来高値日付", "YearlyHighDay", "yyyyMMdd@yyyy/MM/dd"), ("年初来安値", "YearlyLowPrice", "{0:#,0.##}"), ("年初来安値日付", "YearlyLowDay", "yyyyMMdd@yyyy/MM/dd"),
            ("上場来高値", "ListedHighPrice", "{0:#,0.##}"), ("上場来高値日付", "ListedHighDay", "yyyyMMdd@yyyy/MM/dd"), ("上場来安値", "ListedLowPrice", "{0:#,0.##}"), ("上場来安値日付", "ListedLowDay", "yyyyMMdd@yyyy/MM/dd"),
            ("株主総会日", "SoukaiBi", "yyyyMMdd@yyyy/MM/dd"), ("売買単位", "TradingUnit", "{0:N0}"), ("最低購入代金", "MinimumTradeValue", "{0:N0}"),
            ("配当利回り", "HaitouRimawari", "{0:#,0.##}%"), ("益回り", "P_Ekimawari", "{0:#,0.##}%"),
        };

        void LogViewInit()
        {
            MELSALIN.Common.Log.debug("SymbolInfoDetailView init");
            Content = new ScrollView { Content = SymbolInfoRecordView.Section("詳細", null, Rows) };
        }
    }
}
