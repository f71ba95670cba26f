/*
 * Order-panel helpers: building query strings from tickets, reading the saved trading password,
 * formatting captions for limits, reference prices, expiry and account types, and choosing account
 * or close-position settings per commodity. It also holds ordering and hashing for symbol info and
 * turn-order values, and exposes JSON parsers and a view-model factory kept in OrderParserCache.
 * Reactive helpers map boolean observables to button titles and show a one-time alert when
 * confirm-skipping switches on. The alert flag, the factory and the parsers are shared static
 * state in OrderParserCache, so any assignment through these properties affects every caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Curried F# function from a ticket and a flag to a view model; reads and writes go
        /// straight to OrderParserCache, so assigning here replaces the factory for every later
        /// caller.
        /// </summary>
        public static FSharpFunc<BaseDef.Ticket, FSharpFunc<bool, Core.ViewModelBase>> toOrdTypeSeleVM
        {
            get { return OrderParserCache.TicketViewModelFactory; }
            set { OrderParserCache.TicketViewModelFactory = value; }
        }

        public static string sAlertOmitConfirm()
        {
            return $"{Environment.N_OrdPanelOrdConf}確認画面を省略すると、{Environment.N_OrdPanelOrd}ボタンのタップで即注文が執行されますのでご注意ください";
        }

        /// <summary>
        /// Orders by tradingUnit, then tickSizeGroup, priceUnitName and qtyUnitName (ordinal string
        /// compare, where null sorts before any non-null string), then controlUnit; the first
        /// nonzero result wins and symbolInfo is not compared.
        /// </summary>
        internal static int CompareSymbolInfo(OrderSymbolInfo2 @this, OrderSymbolInfo2 obj, Unit unitVar)
        {
            int result = decimal.Compare(@this.tradingUnit, obj.tradingUnit);
            if (result != 0)
                return result;
            result = string.CompareOrdinal(@this.tickSizeGroup, obj.tickSizeGroup);
            if (result != 0)
                return result;
            result = string.CompareOrdinal(@this.priceUnitName, obj.priceUnitName);
            if (result != 0)
                return result;
            result = string.CompareOrdinal(@this.qtyUnitName, obj.qtyUnitName);
            if (result != 0)
                return result;
            return decimal.Compare(@this.controlUnit, obj.controlUnit);
        }

        internal static int CompareSymbolInfoOrdinal(OrderSymbolInfo2 @this, OrderSymbolInfo2 objTemp, Unit unitVar)
        {
            return CompareSymbolInfo(@this, objTemp, unitVar);
        }

        /// <summary>
        /// Folds six field hashes in a fixed order into one accumulator; changing that order
        /// changes every hash produced.
        /// </summary>
        internal static int HashSymbolInfo(IEqualityComparer comp, OrderSymbolInfo2 @this, Unit unitVar)
        {
            // Each step shifts the accumulator left by 6 and right by 2, adds both with the new
            // value and then adds a fixed offset; overflow wraps because the code runs unchecked
            // by default.
            int Mix(int acc, int value) => -1640531527 + (value + ((acc << 6) + (acc >> 2)));

            int hash = 0;
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.controlUnit));
            // A null string contributes 0, so a null name and a name whose hash happens to be 0
            // add the same amount.
            hash = Mix(hash, @this.qtyUnitName != null ? @this.qtyUnitName.GetHashCode() : 0);
            hash = Mix(hash, @this.priceUnitName != null ? @this.priceUnitName.GetHashCode() : 0);
            hash = Mix(hash, @this.tickSizeGroup != null ? @this.tickSizeGroup.GetHashCode() : 0);
            hash = Mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.tradingUnit));
            hash = Mix(hash, @this.symbolInfo.GetHashCode(comp));
            return hash;
        }

        /// <summary>
        /// Enum fields are written as their integer values, so the string follows the enum
        /// numbering rather than member names.
        /// </summary>
        public static string ticketSSep(BaseDef.Ticket t)
        {
            return $"SecurityType={(int)t.securityType}&Symbol={t.ticketCode}&Exchange={(int)t.exchangeKind}";
        }

        /// <summary>
        /// Prefixes the commodity code to the ticket part, e.g.
        /// "Commodity=2&amp;SecurityType=…&amp;Symbol=…&amp;Exchange=…" when the commodity's
        /// integer value is 2.
        /// </summary>
        public static string com_ticketS(BaseDef.Commodity c, BaseDef.Ticket t)
        {
            return $"Commodity={(int)c}" + "&" + ticketSSep(t);
        }

        /// <summary>
        /// Returns the stored password for PSEver, the in-memory value held in Environment for
        /// PSUntilAppClose, and None for any other mode.
        /// </summary>
        public static FSharpOption<string> orderPass()
        {
            var sMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
            Setting.UserSetting uSet = sMgr.UserSetting;
            switch (uSet.passSaveMode)
            {
                case PassSaveMode.PSEver:
                    return uSet.tradePassOpt;
                case PassSaveMode.PSUntilAppClose:
                    return Environment.tradePassOpt;
                default:
                    return FSharpOption<string>.None;
            }
        }

        /// <summary>
        /// Returns (password, kept only until the app closes, kept permanently); at most one of the
        /// two flags is true, and any other mode gives (None, false, false).
        /// </summary>
        public static Tuple<FSharpOption<string>, bool, bool> passSaveSetting()
        {
            var sMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
            Setting.UserSetting uSet = sMgr.UserSetting;
            PassSaveMode psm = uSet.passSaveMode;
            FSharpOption<string> myPagePassOpt = uSet.tradePassOpt;
            FSharpOption<string> tradePassOpt = Environment.tradePassOpt;
            switch (psm)
            {
                case PassSaveMode.PSEver:
                    return new Tuple<FSharpOption<string>, bool, bool>(myPagePassOpt, false, true);
                case PassSaveMode.PSUntilAppClose:
                    return new Tuple<FSharpOption<string>, bool, bool>(tradePassOpt, true, false);
                default:
                    return new Tuple<FSharpOption<string>, bool, bool>(FSharpOption<string>.None, false, false);
            }
        }

        /// <summary>
        /// Titles follow the source: true maps to st and false to sf; the subject and its
        /// subscription handle come from strongObToSub.
        /// </summary>
        public static Tuple<CommonUtil.Subject<string>, IDisposable> toBtnTitleSub(string st, string sf, IObservable<bool> bOb)
        {
            IObservable<string> titleOb =
                ObservableModule.Map(FSharpFunc<bool, string>.FromConverter(b => b ? st : sf), bOb);
            return CommonUtil.strongObToSub<string>(titleOb);
        }

        /// <summary>
        /// Backed by OrderParserCache.IsInitialized; alertIfOmitConfirm reads it and clears it, so
        /// once cleared no later subscriber shows the alert until it is set to true again.
        /// </summary>
        public static bool _showAlertMsg
        {
            get { return OrderParserCache.IsInitialized; }
            set { OrderParserCache.IsInitialized = value; }
        }

        /// <summary>
        /// Pairwise emits (previous, current) pairs, so the first value alone never triggers; the
        /// alert fires only on a false-to-true change while the flag is set.
        /// </summary>
        public static void alertIfOmitConfirm(IObservable<bool> bOb)
        {
            var onPair = FSharpFunc<Tuple<bool, bool>, Unit>.FromConverter(pair =>
            {
                bool bOld = pair.Item1;
                bool bNew = pair.Item2;
                if (bOld != bNew && bNew && _showAlertMsg)
                {
                    // Cleared before the alert starts so a second quick false-to-true change
                    // cannot queue another alert.
                    _showAlertMsg = false;
                    FSharpAsync.StartImmediate(ViewInteraction.showAlert(sAlertOmitConfirm(), "OK"), null);
                }
                return null;
            });
            CommonExtensions.SubscribeToObservable(ObservableModule.Pairwise(bOb), onPair);
        }

        /// <summary>
        /// A supplied value (Some) takes precedence over the saved omitConfirm user setting; None
        /// falls back to that setting.
        /// </summary>
        public static CommonUtil.Subject<bool> omitConfirmSub(FSharpOption<bool> saveDataOpt)
        {
            var sMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
            bool initial;
            if (saveDataOpt != null)
                initial = saveDataOpt.Value;
            else
                initial = sMgr.UserSetting.omitConfirm;
            var iSub = new CommonUtil.Subject<bool>(initial);
            // Wiring the alert to the new subject means any later false-to-true change made
            // through it can raise the one-time alert.
            alertIfOmitConfirm(iSub.AsObservable());
            return iSub;
        }

        /// <summary>
        /// Splits an eight-digit integer into parts by division and remainder without zero padding,
        /// e.g. 12345678 gives "1234/56/78" and 20305 gives "2/3/5".
        /// </summary>
        public static string expDayS(int eDay)
        {
            return $"{eDay / 10000}/{eDay % 10000 / 100}/{eDay % 100}";
        }

        /// <summary>
        /// Both bounds are formatted with the same decimal count dec, then joined and followed by
        /// the unit text.
        /// </summary>
        public static string limitS(int dec, decimal l, decimal u, string unit)
        {
            string s = ModelCommonUtil.priceStr(dec, l);
            string e = ModelCommonUtil.priceStr(dec, u);
            return $"制限値幅:{s}～{e}{unit}";
        }

        /// <summary>
        /// Produces a value only when all three options are Some; otherwise the caption keeps its
        /// label with an empty value.
        /// </summary>
        public static string refPriceS(FSharpOption<decimal> pOpt, FSharpOption<decimal> ttRateOpt, FSharpOption<decimal> numOpt)
        {
            string toColWD;
            if (pOpt != null && ttRateOpt != null && numOpt != null)
            {
                decimal p = pOpt.Value;
                decimal ttRate = ttRateOpt.Value;
                decimal num = numOpt.Value;
                // The product is floored before formatting with 0 decimals, e.g. p = 100.5, ttRate
                // = 2, num = 3 gives 603.0, shown as the text of 603 followed by the yen suffix.
                toColWD = $"{ModelCommonUtil.priceStr(0, Math.Floor(p * ttRate * num))}円";
            }
            else
            {
                toColWD = "";
            }
            return "参考価格:" + toColWD;
        }

        /// <summary>
        /// Waits until each of the five sources has produced a value, then passes every combined
        /// update to an AlertSubjectHandler that holds sSub.
        /// </summary>
        public static void setRefPrice(
            IObservable<bool> isNariOb,
            IObservable<FSharpOption<decimal>> pOptOb,
            IObservable<FSharpOption<decimal>> ttRateOptOb,
            IObservable<FSharpOption<decimal>> lastPriceOptOb,
            IObservable<FSharpOption<decimal>> numOptOb,
            CommonUtil.Subject<string> sSub)
        {
            var onValues = new AlertSubjectHandler(sSub);
            CommonExtensions.SubscribeToObservable(
                MELSALIN.Common.Observable.combineLatest5(isNariOb, pOptOb, ttRateOptOb, lastPriceOptOb, numOptOb),
                onValues);
        }

        /// <summary>
        /// True only for Sakimono or Option on OsakaDerivative; every other commodity gives false
        /// whatever the exchange.
        /// </summary>
        public static bool isHidosi(BaseDef.Commodity commodity, BaseDef.ExchangeCode ex)
        {
            switch (commodity)
            {
                case BaseDef.Commodity.Sakimono:
                case BaseDef.Commodity.Option:
                    return ex == BaseDef.ExchangeCode.OsakaDerivative;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps only SougouKazei to Ippan and leaves every other account type unchanged.
        /// </summary>
        public static BaseDef.AccountType ippanIfSougo(BaseDef.AccountType accT)
        {
            if (accT == BaseDef.AccountType.SougouKazei)
                return BaseDef.AccountType.Ippan;
            return accT;
        }

        /// <summary>
        /// Reverses ippanIfSougo when the user's own type is SougouKazei: Ippan goes back to
        /// SougouKazei, and any other combination returns accT unchanged.
        /// </summary>
        public static BaseDef.AccountType sougoIfUSetSougo_Ippan(BaseDef.AccountType uAccT, BaseDef.AccountType accT)
        {
            if (uAccT == BaseDef.AccountType.SougouKazei && accT == BaseDef.AccountType.Ippan)
                return BaseDef.AccountType.SougouKazei;
            return accT;
        }

        /// <summary>
        /// Only Ippan and Tokutei have a bracketed label; all other types give an empty string.
        /// </summary>
        public static string accTS(BaseDef.AccountType accT)
        {
            switch (accT)
            {
                case BaseDef.AccountType.Ippan:
                    return "(一般)";
                case BaseDef.AccountType.Tokutei:
                    return "(特定)";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Account labels apply only to Genbutsu and Sinyou, and both pass accT through unchanged;
        /// other commodities give "".
        /// </summary>
        public static string toAccTS(BaseDef.Commodity com, BaseDef.AccountType accT)
        {
            switch (com)
            {
                case BaseDef.Commodity.Genbutsu:
                    return accTS(accT);
                case BaseDef.Commodity.Sinyou:
                    return accTS(accT);
                default:
                    return "";
            }
        }

        /// <summary>
        /// Same as toAccTS but takes the account type for each commodity from the user setting:
        /// genAccT for Genbutsu, sinyouAccT for Sinyou.
        /// </summary>
        public static string uToAccTS(BaseDef.Commodity com, Setting.UserSetting u)
        {
            switch (com)
            {
                case BaseDef.Commodity.Genbutsu:
                    return accTS(u.genAccT);
                case BaseDef.Commodity.Sinyou:
                    return accTS(u.sinyouAccT);
                default:
                    return "";
            }
        }

        /// <summary>
        /// The user's stock and margin account types; the setting must be present.
        /// </summary>
        public static Tuple<BaseDef.AccountType, BaseDef.AccountType> uToGenSinyouAccT(FSharpOption<Setting.UserSetting> uOpt)
        {
            // Reading Value on None throws, so callers must pass Some.
            return new Tuple<BaseDef.AccountType, BaseDef.AccountType>(uOpt.Value.genAccT, uOpt.Value.sinyouAccT);
        }

        /// <summary>
        /// Tfx and CFD have their own close-position settings; every other commodity uses the
        /// shared closePosT.
        /// </summary>
        public static BaseDef.ClosePosT uToClosePos(BaseDef.Commodity com, Setting.UserSetting u)
        {
            switch (com)
            {
                case BaseDef.Commodity.Tfx:
                    return u.closePosTFX;
                case BaseDef.Commodity.CFD:
                    return u.closePosTCFD;
                default:
                    return u.closePosT;
            }
        }

        /// <summary>
        /// Updates the title on each user-setting emission that carries a value and skips None; the
        /// returned handle ends the subscription.
        /// </summary>
        public static IDisposable bindUToAccTTitle(CommonUtil.Subject<string> accTTitleSub, BaseDef.Commodity com, Setting.ISettingMgr setMgr)
        {
            var onUserSetting = FSharpFunc<FSharpOption<Setting.UserSetting>, Unit>.FromConverter(usrSetOpt =>
            {
                if (usrSetOpt != null)
                    accTTitleSub.Value = uToAccTS(com, usrSetOpt.Value);
                return null;
            });
            return CommonUtil.SubscribeWhileAlive("oPanel:accTSSub", onUserSetting, setMgr.UserSettingOptOb);
        }

        public static bool asHensai(BaseDef.CashMrgn cashMrgn)
        {
            return cashMrgn == BaseDef.CashMrgn.Hensai;
        }

        public static JsonParseUtil.JsonParser<OrderSymbolInfo2> oSymInfoParser
        {
            get { return OrderParserCache.SymbolInfoParser; }
        }

        /// <summary>
        /// Takes the first pair whose key equals ex (ordinal string equality); the returned key is
        /// always the ex passed in.
        /// </summary>
        public static Tuple<string, string> toExInfo(IEnumerable<Tuple<string, string>> exs, string ex)
        {
            Tuple<string, string> found = exs.FirstOrDefault(pair => pair.Item1 == ex);
            if (found != null)
                return new Tuple<string, string>(ex, found.Item2);
            // On a miss the error is logged and an empty description is returned, so callers get a
            // caption-less pair rather than an exception.
            string s = $"failed to find exInfo.ex=[{ex}]";
            Log.logF.Invoke(Log.LogType.LTERR, s);
            return new Tuple<string, string>(ex, "");
        }

        public static JsonParseUtil.JsonParser<Tuple<string, int, bool>> expDayParser
        {
            get { return OrderParserCache.CaptionParser; }
        }

        /// <summary>
        /// Comes from OrderParserCache.OrderSymbolInfoParser, a different cache member from
        /// oSymInfoParser above, though both parse OrderSymbolInfo2.
        /// </summary>
        public static JsonParseUtil.JsonParser<OrderSymbolInfo2> info_ExParser
        {
            get { return OrderParserCache.OrderSymbolInfoParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>[]> exListParser
        {
            get { return OrderParserCache.ExchangeDivisionsParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>> info_ExsParser
        {
            get { return OrderParserCache.SymbolWithDivisionsParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<string, string, string>> avCapParser
        {
            get { return OrderParserCache.NameTripleParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<string, string, string>[]> avCapsParser
        {
            get { return OrderParserCache.AssetTripleArrayParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<decimal, decimal>> pLimitParser
        {
            get { return OrderParserCache.UpperLimitParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<decimal, decimal>> ttRateParser
        {
            get { return OrderParserCache.TtsParser; }
        }

        public static JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> marginParser
        {
            get { return OrderParserCache.SystemMarginFlagsParser; }
        }

        /// <summary>
        /// Different cases are ordered by their tag numbers; cases with the same tag are then
        /// compared by their price fields.
        /// </summary>
        internal static int CompareUTurn(UTurn @this, UTurn obj, Unit unitVar)
        {
            int thisTag = @this._tag;
            int objTag = obj._tag;
            if (thisTag != objTag)
                return thisTag - objTag;

            if (@this is UTurn.UTLosscutLimit thisLimit && obj is UTurn.UTLosscutLimit objLimit)
                return decimal.Compare(thisLimit._price, objLimit._price);

            if (@this is UTurn.UTLosscutMarket thisMarket && obj is UTurn.UTLosscutMarket objMarket)
                return decimal.Compare(thisMarket._price, objMarket._price);

            // OCO values compare _price first and use _trgPrice only when the prices are equal.
            if (@this is UTurn.UTOCO thisOco && obj is UTurn.UTOCO objOco)
            {
                int result = decimal.Compare(thisOco._price, objOco._price);
                if (result != 0)
                    return result;
                return decimal.Compare(thisOco._trgPrice, objOco._trgPrice);
            }

            // Any equal-tag pair not matched above is cast to UTProfit, so this branch assumes
            // that UTProfit is the only case still left.
            var thisProfit = (UTurn.UTProfit)@this;
            var objProfit = (UTurn.UTProfit)obj;
            return decimal.Compare(thisProfit._price, objProfit._price);
        }

        /// <summary>
        /// A null obj sorts before this value (result 1); otherwise the comparison uses the typed
        /// objTemp that the caller supplies, not obj.
        /// </summary>
        internal static int CompareUTurnWithObject(UTurn @this, object obj, UTurn objTemp, Unit unitVar)
        {
            if (obj == null)
                return 1;
            return CompareUTurn(@this, objTemp, unitVar);
        }
    }
}
