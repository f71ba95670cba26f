/*
 * Static helpers for the model layer, mostly thin accessors over shared state in ModelState.
 * Parser properties hand out JSON parsers stored there, and the settable properties (doc mode,
 * view-model factories, name formatters) read and write the same ModelState fields, so a value set
 * from one place is seen by every caller. Other helpers map sides, exchanges and commodities to
 * values or labels, read account flags from a user, and wrap dialog flows in deferred F# asyncs.
 * pByTick and PriceAfterTickSteps together move a price a number of ticks across an array of
 * tick-size bands.
 */
namespace MELSALIN {
    namespace Model {
        using System;
        using System.Threading.Tasks;
        using CommonType;
        using BaseDef;
        using static MELSALIN.Model.Setting;
        using static Common.Log;
        using static JsonParseUtil;
        using Newtonsoft.Json;
        using Newtonsoft.Json.Linq;
        using System.Globalization;
        using Newtonsoft.Json.Converters;
        using Core;
        using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
        using Microsoft.FSharp.Core;
        using Microsoft.FSharp.Control;
        using Trading.Orders;

        public static partial class ModelCommonUtil {
            /// <summary>
            /// Returns the shared instance held in ModelState, so every caller gets the same parser
            /// object.
            /// </summary>
            public static JsonParser<Ordering> orderingParser {
                get { return ModelState.OrderingParser; }
            }
            /// <summary>
            /// Codes 0 and 2 both give Buy and 1 gives Sell, so the third code is treated as Buy
            /// rather than rejected; any other integer throws.
            /// </summary>
            public static Side toSideNoneAsBuy(int _arg1) {
                switch(_arg1) {
                    case 0:
                        return Side.Buy;
                    case 1:
                        return Side.Sell;
                    case 2:
                        return Side.Buy;
                    default:
                        throw new Exception($"unexpected sideVal={_arg1}");
                }
            }
            public static JsonParser<PosSum> posSumParser {
                get { return ModelState.PosSumParser; }
            }
            /// <summary>
            /// Reads the array found under itemName, parsing each element with posSumParser, then
            /// feeds that array through PosSumArrayParser via Bind. That step can reshape or reject
            /// the result before it is returned.
            /// </summary>
            public static JsonParser<PosSum[]> posSumsParser(string itemName) {
                return
                    jparser.Bind<PosSum[], PosSum[]>(
                        parseAt<PosSum[]>(itemName, arrayAs<PosSum>(posSumParser)),
                        new PosSumArrayParser()
                        );
            }
            public static JsonParser<PosStock> posStockListParser {
                get { return ModelState.PosStockParser; }
            }
            /// <summary>
            /// Builds a .NET "N" format string from the scale, e.g. decScale 2 gives "N2", so
            /// 1234.5 prints as 1,234.50. The separators come from the current culture, since only
            /// the scale digits are formatted invariantly.
            /// </summary>
            public static string priceStr(int decScale, decimal price) {
                return price.ToString("N"+(((decScale as IFormattable)?.ToString(null, CultureInfo.InvariantCulture)) ?? ""));
            }
            /// <summary>
            /// Only Buy and Sell are handled; any other Side value throws instead of passing
            /// through.
            /// </summary>
            public static Side oppositeSide(Side _arg1) {
                switch(_arg1) {
                    case Side.Sell:
                        return Side.Buy;
                    case Side.Buy:
                        return Side.Sell;
                    default:
                        throw new Exception($"oppositeSide:invalid v={_arg1}");
                }
            }
            /// <summary>
            /// Picks a short label from the exchange plus the div code. A div code not listed for
            /// that exchange falls back to the exchange's general label, and Osaka, UnitedStates
            /// and TFX ignore div altogether.
            /// </summary>
            public static string toExName(ExchangeCode ex, string div) {
                switch(ex) {
                    case ExchangeCode.Tse:
                        // The same div codes map to different labels per exchange, e.g. "0114"
                        // gives a different label for Tse, Nagoya, Fukuoka and Sapporo.
                        if (div == "0111") {
                            return "東P";
                        }
                        else if (div == "0112") {
                            return "東S";
                        }
                        else if (div == "0114") {
                            return "東G";
                        }
                        else if (div == "0124") {
                            return "東JQS";
                        }
                        else if (div == "0126") {
                            return "東JQG";
                        }
                        else {
                            return "東証";
                        }
                    case ExchangeCode.Osaka:
                        return "大証";
                    case ExchangeCode.Nagoya:
                        if (div == "0111") {
                            return "名P";
                        }
                        else if (div == "0112") {
                            return "名M";
                        }
                        else if (div == "0114") {
                            return "名N";
                        }
                        else {
                            return "名証";
                        }
                    case ExchangeCode.Fukuoka:
                        if (div == "0114") {
                            return "福Q";
                        }
                        else {
                            return "福証";
                        }
                    case ExchangeCode.Sapporo:
                        if (div == "0114") {
                            return "札ア";
                        }
                        else {
                            return "札証";
                        }
                    case ExchangeCode.UnitedStates:
                        return "米国";
                    case ExchangeCode.TFX:
                        return "金融取";
                    // An unknown exchange does not throw: it is logged as an error and shown as
                    // "-", so callers always get a string.
                    default:
                        logF.Invoke(LogType.LTERR, $"toExName:unexpected ex={ex} div={div}");
                        return "-";
                }
            }

            public static JsonParser<Tuple<string, ExchangeCode>> exParser {
                get { return ModelState.SymbolExParser; }
            }
            public static JsonParser<Tuple<MarginTerm[], MarginTerm[]>> mrgnTTsParser {
                get { return ModelState.MrgnTTPairParser; }
            }
            internal static JsonParser<MarginTerm> MrgnTTItemParser {
                get { return ModelState.MrgnTTParser; }
            }
            public static JsonParser<SymbolInfo> symbolInfoParser {
                get { return ModelState.SymbolInfoParser; }
            }
            public static JsonParser<SymbolInfoSA> sInfoSAParser {
                get { return ModelState.SymbolInfoSAParser; }
            }
            public static JsonParser<SymbolInfoPrice> sInfoPriceParser {
                get { return ModelState.SymbolInfoPriceParser; }
            }
            /// <summary>
            /// A null token yields an empty string. A token that implements IFormattable, such as a
            /// JValue, is formatted with the invariant culture; any other token falls back to its
            /// own ToString text.
            /// </summary>
            internal static string JTokenText(JToken value) {
                if ((value as object) != null) {
                    return ((value as IFormattable)?.ToString(null, CultureInfo.InvariantCulture)) ?? value.ToString();
                }
                else {
                    return "";
                }
            }
            public static JsonParser<SymbolInfoPriceOHLC> sInfoOHLCPriceParser {
                get { return ModelState.SymbolInfoPriceOhlcParser; }
            }
            public static JsonParser<decimal> calcPriceParser {
                get { return ModelState.DecimalParser; }
            }
            public static JsonParser<bool> enable2WayParser {
                get { return ModelState.BoolParser; }
            }
            public static JsonParser<Tuple<SymbolInfoSA, SymbolInfoPrice>> sInfoParserSA {
                get { return ModelState.SaPriceTupleParser; }
            }
            /// <summary>
            /// The remaining account helpers all return false for a user that is not an AccUser, so
            /// callers need no type check of their own.
            /// </summary>
            public static bool isAccUser(User _arg1) {
                return _arg1.IsAccUser;
            }
            public static bool isShinyouKouza(User _arg1) {
                if (_arg1.IsAccUser) {
                    // The cast cannot fail here because IsAccUser has just been checked.
                    return ((User.AccUser)_arg1)._accAttr.shinyouKouzaFlag;
                }
                else {
                    return false;
                }
            }
            public static bool isOptionKouza(User _arg1) {
                if (_arg1.IsAccUser) {
                    return ((User.AccUser)_arg1)._accAttr.optionOKouzaFlag;
                }
                else {
                    return false;
                }
            }
            public static bool isShisuuSakimonoKouza(User _arg1) {
                if (_arg1.IsAccUser) {
                    return ((User.AccUser)_arg1)._accAttr.shisuuSakimonoKouzaFlag;
                }
                else {
                    return false;
                }
            }
            public static bool isFXKouza(User _arg1) {
                if (_arg1.IsAccUser) {
                    return ((User.AccUser)_arg1)._accAttr.tfxKouzaFlag;
                }
                else {
                    return false;
                }
            }
            public static bool isCFDKouza(User _arg1) {
                if (_arg1.IsAccUser) {
                    return ((User.AccUser)_arg1)._accAttr.cfdKouzaFlag;
                }
                else {
                    return false;
                }
            }
            public static JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> indexSymbolInfoParser {
                get { return ModelState.SymbolInfoBundleParser; }
            }
            public static JsonParser<Tuple<string, string>> resultParser {
                get { return ModelState.StringPairParser; }
            }
            /// <summary>
            /// Read by showNotReadDocAlert each time it is called, so changing it affects only
            /// flows built afterwards.
            /// </summary>
            public static ShowNotReadDocMode showNotReadDocMode {
                get { return ModelState.NotReadDocMode; }
                set { ModelState.NotReadDocMode = value; }
            }
            /// <summary>
            /// Delay means the confirmation flow does not run until the returned async is started,
            /// and it runs again each time it is started.
            /// </summary>
            public static FSharpAsync<bool> showNotReadDocConfirm() {
                return DefaultAsyncBuilder.Delay<bool>(new NotReadDocConfirmation());
            }
            /// <summary>
            /// The URL and mode are captured when this method is called, not when the async later
            /// runs.
            /// </summary>
            public static FSharpAsync<Unit> showNotReadDocAlert() {
                string url = Environment.notReadDocUrl;
                var mode = showNotReadDocMode;
                // Only the SNRDWebView mode carries a view-model factory; it is passed with the
                // URL to the web-view flow, and every other mode gets the plain alert flow.
                if (mode is ShowNotReadDocMode.SNRDWebView webView) {
                    Func<string, ViewModelBase> vmf = webView.item;
                    return DefaultAsyncBuilder.Delay<Unit>(new NotReadDocWebViewFlow(url, vmf));
                }
                else {
                    return DefaultAsyncBuilder.Delay<Unit>(new NotReadDocAlertFlow(url));
                }
            }
            /// <summary>
            /// Optional factory that builds a view model from a completion source; it is stored in
            /// shared state so callers set it once for everyone.
            /// </summary>
            public static FSharpOption<Func<TaskCompletionSource<int>, ViewModelBase>> setTradePassVMFOpt {
                get { return ModelState.OptionalViewFactory; }
                set { ModelState.OptionalViewFactory = value; }
            }
            /// <summary>
            /// Like the other show methods, nothing happens until the returned async is run; tSrc
            /// is passed through to the flow.
            /// </summary>
            public static FSharpAsync<Unit> showSetTradePassSSO(TaskCompletionSource<int> tSrc) {
                return DefaultAsyncBuilder.Delay<Unit>(new SetTradePassSsoFlow(tSrc));
            }
            public static FSharpAsync<Unit> showSetTradePass(TaskCompletionSource<int> tSrc) {
                return DefaultAsyncBuilder.Delay<Unit>(new SetTradePassFlow(tSrc));
            }
            public static FSharpOption<Func<TaskCompletionSource<int>, ViewModelBase>> forceNotifyVMFOpt {
                get { return ModelState.OptionalAltViewFactory; }
                set { ModelState.OptionalAltViewFactory = value; }
            }
            public static FSharpAsync<Unit> showForceNotify(TaskCompletionSource<int> tSrc) {
                return DefaultAsyncBuilder.Delay<Unit>(new ForceNotifyFlow(tSrc));
            }
            /// <summary>
            /// Only Genbutsu counts; every other commodity returns false.
            /// </summary>
            public static bool isGen(Commodity com) {
                switch(com) {
                    case Commodity.Genbutsu:
                        return true;
                    default:
                        return false;
                }
            }
            public static bool isDeriv(Commodity com) {
                switch(com) {
                    case Commodity.Option:
                        return true;
                    case Commodity.Sakimono:
                        return true;
                    default:
                        return false;
                }
            }
            public static bool isTFXCFD(Commodity com) {
                switch(com) {
                    case Commodity.Tfx:
                        return true;
                    case Commodity.CFD:
                        return true;
                    default:
                        return false;
                }
            }
            /// <summary>
            /// The union of the isDeriv and isTFXCFD cases.
            /// </summary>
            public static bool isDerivFXCFD(Commodity com) {
                switch(com) {
                    case Commodity.Option:
                    case Commodity.Sakimono:
                    case Commodity.Tfx:
                    case Commodity.CFD:
                        return true;
                    default:
                        return false;
                }
            }
            /// <summary>
            /// Settable formatter kept in ModelState, taking a commodity and a string and returning
            /// a string; every caller shares whatever was last assigned.
            /// </summary>
            public static Func<Commodity, string, string> modReqByCom {
                get { return ModelState.CommodityNameFormatter; }
                set { ModelState.CommodityNameFormatter = value; }
            }
            public static Func<SecT, string, string> modReqBySecT {
                get { return ModelState.SecTNameFormatter; }
                set { ModelState.SecTNameFormatter = value; }
            }
            /// <summary>
            /// Orders two PByTick values of the same case by price, then by tick count. The other
            /// value is cast to this value's case, so comparing different cases throws
            /// InvalidCastException. unitVar is not used.
            /// </summary>
            internal static int ComparePByTickWithPrice(PByTick @this, PByTick obj, Unit unitVar) {
                switch(@this) {
                    case PByTick.LessThanTick lt: {
                        PByTick.LessThanTick other = (PByTick.LessThanTick)obj;
                        int c = decimal.Compare(lt._price, other._price);
                        if (c < 0) return c;
                        if (c > 0) return c;
                        return (lt._tick < other._tick) ? -1 : ((lt._tick > other._tick) ? 1 : 0);
                    }
                    case PByTick.GreaterThanTick gt: {
                        PByTick.GreaterThanTick other = (PByTick.GreaterThanTick)obj;
                        int c = decimal.Compare(gt._price, other._price);
                        if (c < 0) return c;
                        if (c > 0) return c;
                        return (gt._tick < other._tick) ? -1 : ((gt._tick > other._tick) ? 1 : 0);
                    }
                    default:
                        // PBTPrice values compare only by their price.
                        return decimal.Compare(((PByTick.PBTPrice)@this).item, ((PByTick.PBTPrice)obj).item);
                }
            }
            /// <summary>
            /// Applies the same ordering rules as ComparePByTickWithPrice: price first, then tick,
            /// with both values expected to be the same case.
            /// </summary>
            internal static int ComparePByTickOrdered(PByTick @this, PByTick objTemp, Unit unitVar) {
                switch(@this) {
                    case PByTick.LessThanTick lt: {
                        PByTick.LessThanTick other = (PByTick.LessThanTick)objTemp;
                        int c = decimal.Compare(lt._price, other._price);
                        if (c < 0) return c;
                        if (c > 0) return c;
                        return (lt._tick < other._tick) ? -1 : ((lt._tick > other._tick) ? 1 : 0);
                    }
                    case PByTick.GreaterThanTick gt: {
                        PByTick.GreaterThanTick other = (PByTick.GreaterThanTick)objTemp;
                        int c = decimal.Compare(gt._price, other._price);
                        if (c < 0) return c;
                        if (c > 0) return c;
                        return (gt._tick < other._tick) ? -1 : ((gt._tick > other._tick) ? 1 : 0);
                    }
                    default:
                        return decimal.Compare(((PByTick.PBTPrice)@this).item, ((PByTick.PBTPrice)objTemp).item);
                }
            }
            /// <summary>
            /// Moves price p by t ticks of this band's unit and reports whether the move stays
            /// inside the band. It returns a plain price, or a boundary price plus remaining ticks
            /// when the move crosses the lower or upper limit.
            /// </summary>
            public static PByTick pByTick(bool adjustToUnit, TickSizeInfo tInfo, decimal p, int t) {
                decimal u = tInfo.UnitValue;
                Tuple<decimal, decimal> b = null;
                // When p is not on the unit grid, it is snapped first: down for upward moves and
                // up for downward moves, so the first tick lands on the grid. With u 5, p 102 and
                // t 1 the snap gives 100 and the result is 105; with t -1 the snap gives 105 and
                // the result is 100.
                if (adjustToUnit) {
                    FSharpChoice<decimal, Tuple<decimal, decimal>> split = SplitIntegerFraction(p / u);
                    if (split is FSharpChoice<decimal, Tuple<decimal, decimal>>.Choice2Of2 fraction) {
                        decimal whole = fraction.Item.Item1;
                        decimal adjusted = (t >= 0) ? whole * u : (whole + 1m) * u;
                        b = new Tuple<decimal, decimal>(adjusted + u * Convert.ToDecimal(t), adjusted);
                    }
                }
                // b still null means no snap applied, either because adjustToUnit was false or the
                // price was already a whole number of units.
                if (b == null) {
                    b = new Tuple<decimal, decimal>(p + u * Convert.ToDecimal(t), p);
                }
                decimal pq = b.Item2;
                decimal px = b.Item1;
                FSharpOption<decimal> lo = tInfo.LowerValue;
                FSharpOption<decimal> hi = tInfo.UpperValue;
                // A downward move that ends below the lower limit is cut at the limit. With u 1,
                // lo 1000, pq 1003 and t -5, px is 998, diff is 3, and the result is
                // LessThanTick(1000, -2): two ticks still to take in the band below.
                if ((object)lo != null) {
                    if (t < 0 && px < lo.Value) {
                        decimal diff = decimal.Ceiling((pq - lo.Value) / u);
                        return PByTick.NewPBTLT(
                                pq - diff * u,
                                ((int)diff) + t
                                );
                    }
                }
                // An upward move past the upper limit is cut the same way. With u 1, hi 3000, pq
                // 2990 and t 15, px is 3005, diff2 is floor(-10) = -10, and the result is
                // GreaterThanTick(3000, 5).
                if ((object)hi != null) {
                    if (t >= 0 && hi.Value < px) {
                        decimal diff2 = decimal.Floor((pq - hi.Value) / u);
                        return PByTick.NewPBTGT(
                                pq - diff2 * u,
                                ((int)diff2) + t
                                );
                    }
                }
                // No limit was crossed, or the band has no limit on that side, so the moved price
                // is final.
                return PByTick.NewPBTPrice(px);
            }
            /// <summary>
            /// Walks tick bands until a move finishes inside one band. A lower-limit crossing moves
            /// to index i-1 and an upper crossing to i+1, so tsInfos must be ordered by ascending
            /// price. A walk past either end of the array throws IndexOutOfRangeException.
            /// </summary>
            internal static decimal PriceAfterTickSteps(bool adjustToUnit, TickSizeInfo[] tsInfos, int i, decimal p, int t) {
                while (true) {
                    // adjustToUnit is applied again in each new band, so a boundary price is
                    // re-snapped to that band's unit before the leftover ticks are taken.
                    PByTick pBTick = pByTick(adjustToUnit, tsInfos[i], p, t);
                    switch(pBTick) {
                        case PByTick.LessThanTick lt:
                            i = i - 1;
                            p = lt._price;
                            t = lt._tick;
                            break;
                        case PByTick.GreaterThanTick gt:
                            i = i + 1;
                            p = gt._price;
                            t = gt._tick;
                            break;
                        default:
                            return ((PByTick.PBTPrice)(pBTick)).item;
                    }
                }
            }
            /// <summary>
            /// Only an AccUser gets a value: the setting's polling interval mapped through
            /// MultiplyByThousand. A None setting stays None, and any other user gets null, which
            /// is F#'s None.
            /// </summary>
            public static FSharpOption<int> pollingInterval() {
                // Both managers are looked up on every call rather than cached.
                var sMgr = (ISettingMgr)MELSALIN.Services.resolveByType(typeof(ISettingMgr));
                var lMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
                if (lMgr.CurrentUser is User.AccUser) {
                    return OptionModule.Map<int, int>(new MultiplyByThousand(), sMgr.UserSetting.pollingInterval);
                }
                else {
                    return null;
                }
            }
        }
    }
}
