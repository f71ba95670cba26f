// Stand-in for the trading server (see TradingServerStandIn.cs): a table stock's made-up results
// and margin balances, the fields the symbol detail's 業績 and 信用残 tabs name in their
// SymbolDetailListAll _select (SymbolInfoRecordViewModel.reqSA, SymbolInfoMarginViewModel.reqSA).
// All are computed plainly from the table (TradingServerStandIn.Symbols.cs): the per-share figures
// from the base price as the analysis has them (sales base/0.8, earnings base/15, book base/1.2,
// dividend 2% of the base), the totals from the issued shares, growth and balances from the
// code's last digit; the non-consolidated (SR_) figures are the consolidated (CR_) ones / 1.2.
using System;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>A stock's result or margin field (null for a key it has no value for).</summary>
        static JToken Figure(Sym s, Quote q, string key)
        {
            int d = Digit(s);
            decimal shares = 1000000m * s.Code.Length;
            // the last fiscal year (to March), the week's margin date (last Friday), the day before (days yyyyMMdd)
            DateTime fy = new DateTime(q.Time.Month > 3 ? q.Time.Year : q.Time.Year - 1, 3, 31);
            DateTime friday = q.Time.Date.AddDays(-(((int)q.Time.DayOfWeek + 1) % 7 + 1));
            string M(decimal perShare, decimal ratio) => Num(perShare * shares / 1000000m / ratio, 0);   // 百万円
            string Growth(int more) => Num(2.5m * d + more, 1);
            if (key.StartsWith("CR_") || key.StartsWith("SR_"))
            {
                decimal r = key.StartsWith("CR_") ? 1m : 1.2m;
                switch (key.Substring(3))
                {
                    case "KessanKi": return fy.ToString("yyyyMMdd", Inv);
                    case "Uriagedaka": return M(s.Base / 0.8m, r);
                    case "KeijouRieki": return M(s.Base / 10m, r);
                    case "JunRieki": return M(s.Base / 15m, r);
                    case "Uriagedaka_Nobiritsu": return Growth(1);
                    case "Keijou_Nobiritsu": return Growth(2);
                    case "JunRieki_Nobiritsu": case "JunRiekiNobiritsu": return Growth(3);
                    case "Uriagedaka_RentanBairitsu": case "JunRieki_RentanBairitsu": return "1.20";
                    case "HitokabuRieki": return Num(s.Base / 15m / r, 2);
                    case "HitokabuSisanJisseki": return Num(s.Base / 1.2m / r, 2);
                    case "HitokabuHaitoukin": return Num(s.Base * 0.02m, 2);
                    default: return null;
                }
            }
            // 信用残 (shares): 制度 and 一般 buys and sells; 日証金: loans of stock and of money
            long seidoKai = 30000 * (d + 1), ippanKai = 10000 * (d + 1), seidoUri = 12000 * d + 5000, ippanUri = 4000 * d + 1000;
            long kashi = 8000 * d + 2000, yuushi = 25000 * (d + 1);
            string Ratio(long a, long b) => Num((decimal)a / b, 2);
            string Signed(long v) => (v > 0 ? "+" : "") + v.ToString(Inv);
            switch (key)
            {
                case "ShinyouHiduke": return friday.ToString("yyyyMMdd", Inv);
                case "SyoukinHiduke": return q.Time.Date.AddDays(-1).ToString("yyyyMMdd", Inv);
                case "KakuhoFlag": return "1";
                case "SeidoKaiZan": return seidoKai;
                case "IppanKaiZan": return ippanKai;
                case "GoukeiKaiZan": return seidoKai + ippanKai;
                case "SeidoUriZan": return seidoUri;
                case "IppanUriZan": return ippanUri;
                case "GoukeiUriZan": return seidoUri + ippanUri;
                case "SeidoKaiZanZenhi": return Signed(3000 * d - 2000);
                case "IppanKaiZanZenhi": return Signed(1000 * d - 1500);
                case "GoukeiKaiZanZenhi": return Signed(4000 * d - 3500);
                case "SeidoUriZanZenhi": return Signed(1000 - 800 * d);
                case "IppanUriZanZenhi": return Signed(500 - 200 * d);
                case "GoukeiUriZanZenhi": return Signed(1500 - 1000 * d);
                case "SeidoShinyouBairitsu": return Ratio(seidoKai, seidoUri);
                case "IppanShinyouBairitsu": return Ratio(ippanKai, ippanUri);
                case "GoukeiShinyouBairitsu": return Ratio(seidoKai + ippanKai, seidoUri + ippanUri);
                case "KashikabuShinki": return kashi / 10;
                case "KashikabuHensai": return kashi / 20;
                case "KashikabuZan": return kashi;
                case "KashikabuZanZenhi": return Signed(kashi / 10 - kashi / 20);
                case "YuushiShinki": return yuushi / 10;
                case "YuushiHensai": return yuushi / 8;
                case "YuushiZan": return yuushi;
                case "YuushiZanZenhi": return Signed(yuushi / 10 - yuushi / 8);
                case "SashihikiShinki": return yuushi / 10 - kashi / 10;
                case "SashihikiHensai": return yuushi / 8 - kashi / 20;
                case "SashihikiZan": return yuushi - kashi;
                case "SashihikiZanZenhi": return Signed(yuushi / 10 - yuushi / 8 - (kashi / 10 - kashi / 20));
                case "TaishakuBairitsu": return Ratio(yuushi, kashi);
                case "KaitenNissuu": return Num((decimal)(yuushi + kashi) / (yuushi / 10 + kashi / 10), 1);
                case "GyakuHibu": return "0.00";
                case "HibuNissuu": return 1;
                default: return null;
            }
        }
    }
}
