using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The constructor's start-up step, which the part names but did not ship: the view has no XAML
    /// of its own, so it notes in the app's log that the view was made and lays out the symbol's
    /// detail tab (bound to a SymbolInfoDetailViewModel): one row a figure the view model requests
    /// (its SymbolDetailListAll _select list).
    /// </summary>
    public partial class SymbolInfoDetailView
    {
        static readonly (string Title, string Key)[] Rows =
        {
            ("始値", "OpenPrice"), ("始値時刻", "OpenPriceTime"), ("高値", "HighPrice"), ("高値時刻", "HighPriceTime"),
            ("安値", "LowPrice"), ("安値時刻", "LowPriceTime"), ("前日終値", "CalcLastClose"), ("前日終値日付", "LastCloseTime"),
            ("出来高", "TradVolume"), ("売買代金", "TradValue"), ("売気配", "Ask"), ("売気配数量", "AskVolume"),
            ("買気配", "Bid"), ("買気配数量", "BidVolume"), ("VWAP", "VWAP"), ("PER", "P_PER"), ("PBR", "P_PBR"),
            ("発行済株式数", "IssuedStocks"), ("時価総額", "TotalMarketValue"),
            ("年初来高値", "YearlyHighPrice"), ("年初来高値日付", "YearlyHighDay"), ("年初来安値", "YearlyLowPrice"), ("年初来安値日付", "YearlyLowDay"),
            ("上場来高値", "ListedHighPrice"), ("上場来高値日付", "ListedHighDay"), ("上場来安値", "ListedLowPrice"), ("上場来安値日付", "ListedLowDay"),
            ("株主総会日", "SoukaiBi"), ("売買単位", "TradingUnit"), ("最低購入代金", "MinimumTradeValue"),
            ("配当利回り", "HaitouRimawari"), ("益回り", "P_Ekimawari"),
        };

        void LogViewInit()
        {
            MELSALIN.Common.Log.debug("SymbolInfoDetailView init");
            Content = new ScrollView { Content = SymbolInfoRecordView.Section("詳細", null, Rows) };
        }
    }
}
