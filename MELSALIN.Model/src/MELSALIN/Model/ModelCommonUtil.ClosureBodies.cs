using System;
using MELSALIN.Common;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.CommonType;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

// The bodies of ModelCommonUtil closures whose pieces hold only their fields.
namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class SetMembershipFilter<T>
        {
            public override bool Invoke(T x) => SetModule.Contains<T>(x, this.AllowedSet);
        }

        internal sealed partial class SetExclusionFilter<T>
        {
            public override bool Invoke(T x) => !SetModule.Contains<T>(x, this.DeniedSet);
        }

        internal sealed partial class KeyMapper<T, TResult>
        {
            /// <summary>Maps a (name, value) pair through its name.</summary>
            public override TResult Invoke(Tuple<string, T> nv) => this.nameF.Invoke(nv.Item1);
        }

        internal sealed partial class PriceFitPredicate
        {
            /// <summary>The tick band that holds Price (same fit rule as MatchUpperRange).</summary>
            public override bool Invoke(CommonType.TickSizeInfo t) => ModelCommonUtil.fit(this.Price, t);
        }

        internal sealed partial class PriceFitFilter
        {
            public override bool Invoke(CommonType.TickSizeInfo t) => ModelCommonUtil.fit(this.Price, t);
        }
        internal sealed partial class SymbolHistoryToJson
        {
            /// <summary>
            /// One saved history entry, in the keys the history parser reads back (SymbolCode,
            /// Name, SecT and Ex as their integers).
            /// </summary>
            public override JsonRenderUtil.JRVal Invoke(ModelCommonUtil.SymbolHistory h)
            {
                return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                    new Tuple<string, JsonRenderUtil.JRVal>("Symbol", JsonRenderUtil.JRVal.NewJRStr(h.Symbol)),
                    new Tuple<string, JsonRenderUtil.JRVal>("SymbolCode", JsonRenderUtil.JRVal.NewJRStr(h.SymbolCode)),
                    new Tuple<string, JsonRenderUtil.JRVal>("Name", JsonRenderUtil.JRVal.NewJRStr(h.Name)),
                    new Tuple<string, JsonRenderUtil.JRVal>("SecT", JsonRenderUtil.JRVal.NewJRInt((int)h.SecT)),
                    new Tuple<string, JsonRenderUtil.JRVal>("Ex", JsonRenderUtil.JRVal.NewJRInt((int)h.Ex))
                }));
            }
        }

        internal sealed partial class PosSumArrayParser
        {
            public override JsonParseUtil.JsonParser<PosSum[]> Invoke(PosSum[] posSums) => JsonParseUtil.jparser.Return<PosSum[]>(posSums);
        }

        internal sealed partial class DecimalBinaryClosure
        {
            public override decimal Invoke(decimal x, decimal y) => x + y;
        }

        internal sealed partial class AskVolumeStep
        {
            internal AskVolumeStep(SymbolInfoPrice _arg1, FSharpOption<decimal> _arg2, FSharpOption<decimal> _arg3, FSharpOption<decimal> _arg4, FSharpOption<decimal> _arg5, FSharpOption<decimal> _arg6, FSharpOption<decimal> _arg7)
            {
                this._arg1 = _arg1; this._arg2 = _arg2; this._arg3 = _arg3; this._arg4 = _arg4;
                this._arg5 = _arg5; this._arg6 = _arg6; this._arg7 = _arg7;
            }

            /// <summary>Receives BidVolume (_arg8), reads "AskVolume" (None when missing or null) and goes on to the spread.</summary>
            public override JsonParseUtil.JsonParser<SymbolInfoPriceOHLC> Invoke(FSharpOption<decimal> _arg8)
            {
                JsonParseUtil.JsonParser<FSharpOption<decimal>> j = JsonParseUtil.atAs<FSharpOption<decimal>>("AskVolume", new AskVolumeReader(new AskVolumeValue()));
                return JsonParseUtil.jparser.Bind<FSharpOption<decimal>, SymbolInfoPriceOHLC>(FSharpFunc<JsonParseUtil.JsonParser<FSharpOption<decimal>>, FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<FSharpOption<decimal>>>(
                    JsonParseUtil.op_LessBarGreater<FSharpOption<decimal>>(), j, (FSharpOption<decimal>)null), new SpreadPriceBinder(_arg1, _arg2, _arg3, _arg4, _arg5, _arg6, _arg7, _arg8));
            }
        }

        /// <summary>
        /// The OHLC chain after the base price: reads OpenPrice, HighPrice, LowPrice,
        /// CalcLastClose, Bid, Ask and BidVolume in the order of SymbolInfoPriceOHLC's constructor,
        /// each None when missing or null, then AskVolumeStep reads the rest.
        /// </summary>
        [Serializable]
        internal sealed class OhlcPriceStep : FSharpFunc<SymbolInfoPrice, JsonParseUtil.JsonParser<SymbolInfoPriceOHLC>>
        {
            static readonly string[] keys = { "OpenPrice", "HighPrice", "LowPrice", "CalcLastClose", "Bid", "Ask", "BidVolume" };

            public override JsonParseUtil.JsonParser<SymbolInfoPriceOHLC> Invoke(SymbolInfoPrice price) => readNext(price, new FSharpOption<decimal>[0]);

            static FSharpFunc<JToken, FSharpOption<decimal>> reader(int i)
            {
                switch (i)
                {
                    case 0: return new OpenPriceReader(new DecimalTokenConverter2());
                    case 1: return new HighPriceReader(new DecimalTokenConverter22());
                    case 2: return new LowPriceReader(new DecimalTokenConverter3());
                    case 3: return new CalcLastCloseReader(new CalcLastCloseValue());
                    case 4: return new BidReader(new BidValue());
                    case 5: return new AskReader(new AskValue());
                    default: return new BidVolumeReader(new BidVolumeValue());
                }
            }

            internal static JsonParseUtil.JsonParser<SymbolInfoPriceOHLC> readNext(SymbolInfoPrice price, FSharpOption<decimal>[] got)
            {
                int i = got.Length;
                JsonParseUtil.JsonParser<FSharpOption<decimal>> j = FSharpFunc<JsonParseUtil.JsonParser<FSharpOption<decimal>>, FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<FSharpOption<decimal>>>(
                    JsonParseUtil.op_LessBarGreater<FSharpOption<decimal>>(), JsonParseUtil.atAs<FSharpOption<decimal>>(keys[i], reader(i)), (FSharpOption<decimal>)null);
                if (i < 6)
                    return JsonParseUtil.jparser.Bind<FSharpOption<decimal>, SymbolInfoPriceOHLC>(j, new OhlcFieldStep(price, got));
                return JsonParseUtil.jparser.Bind<FSharpOption<decimal>, SymbolInfoPriceOHLC>(j, new AskVolumeStep(price, got[0], got[1], got[2], got[3], got[4], got[5]));
            }
        }

        [Serializable]
        internal sealed class OhlcFieldStep : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<SymbolInfoPriceOHLC>>
        {
            public SymbolInfoPrice price;
            public FSharpOption<decimal>[] got;
            internal OhlcFieldStep(SymbolInfoPrice price, FSharpOption<decimal>[] got) { this.price = price; this.got = got; }
            public override JsonParseUtil.JsonParser<SymbolInfoPriceOHLC> Invoke(FSharpOption<decimal> v)
                => OhlcPriceStep.readNext(this.price, ArrayModule.Append(this.got, new[] { v }));
        }

        /// <summary>jparser { let! b = next in return (a, b) } for the a read before.</summary>
        [Serializable]
        internal sealed class PairWithNext<A, B> : FSharpFunc<A, JsonParseUtil.JsonParser<Tuple<A, B>>>
        {
            public JsonParseUtil.JsonParser<B> next;
            internal PairWithNext(JsonParseUtil.JsonParser<B> next) { this.next = next; }
            public override JsonParseUtil.JsonParser<Tuple<A, B>> Invoke(A a) => JsonParseUtil.jparser.Bind<B, Tuple<A, B>>(this.next, new PairReturn<A, B>(a));
        }

        /// <summary>jparser { let! c = next in return (a, b, c) } for the pair read before.</summary>
        [Serializable]
        internal sealed class TripleWithNext<A, B, C> : FSharpFunc<Tuple<A, B>, JsonParseUtil.JsonParser<Tuple<A, B, C>>>
        {
            public JsonParseUtil.JsonParser<C> next;
            internal TripleWithNext(JsonParseUtil.JsonParser<C> next) { this.next = next; }
            public override JsonParseUtil.JsonParser<Tuple<A, B, C>> Invoke(Tuple<A, B> ab)
                => JsonParseUtil.jparser.Bind<C, Tuple<A, B, C>>(this.next, FSharpFunc<C, JsonParseUtil.JsonParser<Tuple<A, B, C>>>.FromConverter(c => JsonParseUtil.jparser.Return<Tuple<A, B, C>>(new Tuple<A, B, C>(ab.Item1, ab.Item2, c))));
        }

        [Serializable]
        internal sealed class PairReturn<A, B> : FSharpFunc<B, JsonParseUtil.JsonParser<Tuple<A, B>>>
        {
            public A a;
            internal PairReturn(A a) { this.a = a; }
            public override JsonParseUtil.JsonParser<Tuple<A, B>> Invoke(B b) => JsonParseUtil.jparser.Return<Tuple<A, B>>(new Tuple<A, B>(this.a, b));
        }

        /// <summary>The saved history, newest first, as the array symHistParser reads back.</summary>
        internal static JsonRenderUtil.JRVal symHistToJson(FSharpList<SymbolHistory> shs)
            => JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<SymbolHistory, JsonRenderUtil.JRVal>(new SymbolHistoryToJson(), shs));

        /// <summary>The login counts in the keys loginCntParser reads back.</summary>
        internal static JsonRenderUtil.JRVal loginCntToJson(int cnt, bool isShown, int holdCnt, int callCnt)
            => JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                new Tuple<string, JsonRenderUtil.JRVal>("Cnt", JsonRenderUtil.JRVal.NewJRInt(cnt)),
                new Tuple<string, JsonRenderUtil.JRVal>("IsShown", JsonRenderUtil.JRVal.NewJRBool(isShown)),
                new Tuple<string, JsonRenderUtil.JRVal>("PreExecCnt", JsonRenderUtil.JRVal.NewJRInt(holdCnt)),
                new Tuple<string, JsonRenderUtil.JRVal>("CallCnt", JsonRenderUtil.JRVal.NewJRInt(callCnt))
            }));

        /// <summary>Disabled text wins; otherwise the custom colour key when set.</summary>
        internal static BtnTxtColor txtColor(bool enable, FSharpOption<string> customOpt)
        {
            if (!enable) return BtnTxtColor.BTCDisable;
            return customOpt != null ? BtnTxtColor.NewBTCCustom(customOpt.Value) : BtnTxtColor.BTCNormal;
        }

        /// <summary>Disabled wins; otherwise the custom colour key when set, else on or off.</summary>
        internal static BtnBkColor bkColor(bool enable, bool on, FSharpOption<string> customOpt)
        {
            if (!enable) return BtnBkColor.BBCDisable;
            if (customOpt != null) return BtnBkColor.NewBBCCustom(customOpt.Value);
            return on ? BtnBkColor.BBCOn : BtnBkColor.BBCOff;
        }

        internal sealed partial class OptionButtonFactory<T>
        {
            /// <summary>
            /// A button showing the picked item's name (through nameF) whose press opens the picker
            /// on nameVs; the subject holds the picked pair, first initNVOpt or else nameVs[initInd].
            /// </summary>
            public override Tuple<OPTBtnVM, CommonUtil.Subject<Tuple<string, T>>> Invoke(FSharpFunc<PickSet, Unit> pickMsgF)
            {
                Tuple<string, T> initNV = this.initNVOpt != null ? this.initNVOpt.Value : ListModule.Item<Tuple<string, T>>(this.initInd, this.nameVs);
                var pickSub = new CommonUtil.Subject<Tuple<string, T>>(initNV);
                CommonUtil.Subject<string> nameSub = CommonUtil.strongObToSub<string>(Microsoft.FSharp.Control.ObservableModule.Map<Tuple<string, T>, string>(new KeyMapper<T, string>(this.nameF), pickSub.AsObservable())).Item1;
                FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>> pickF = FuncConvert.FromFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>(_ => pickWithSub<T, FSharpFunc<PickSet, Unit>>(pickSub, this.nameVs, pickMsgF).Invoke(pickMsgF));
                var btn = new OPTBtnVM(nameSub, Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(pickF));
                return new Tuple<OPTBtnVM, CommonUtil.Subject<Tuple<string, T>>>(btn, pickSub);
            }
        }

        /// <summary>
        /// Whether price p lies in the band: above its lower limit (the limit itself belongs to the
        /// band below) and at or under its upper limit; a missing limit is open.
        /// </summary>
        internal static bool fit(decimal p, CommonType.TickSizeInfo t)
            => (t.LowerValue == null || t.LowerValue.Value < p) && (t.UpperValue == null || p <= t.UpperValue.Value);

        /// <summary>The prices l, l+u, l+2u, ... up to and including h (F#'s l .. u .. h).</summary>
        internal static System.Collections.Generic.IEnumerable<decimal> luToPrices(decimal u, decimal l, decimal h)
        {
            for (decimal p = l; p <= h; p += u)
                yield return p;
        }

        /// <summary>Choice1Of2 d for a whole number, else Choice2Of2 (whole part, fraction).</summary>
        internal static FSharpChoice<decimal, Tuple<decimal, decimal>> SplitIntegerFraction(decimal d)
        {
            decimal whole = decimal.Truncate(d);
            if (whole == d)
                return FSharpChoice<decimal, Tuple<decimal, decimal>>.NewChoice1Of2(d);
            return FSharpChoice<decimal, Tuple<decimal, decimal>>.NewChoice2Of2(new Tuple<decimal, decimal>(whole, d - whole));
        }

        /// <summary>"HH:MM" (e.g. "09:30") as (hour, minute).</summary>
        internal static Tuple<int, int> sToHM(string s)
        {
            string[] hm = s.Split(':');
            return new Tuple<int, int>(int.Parse(hm[0], System.Globalization.CultureInfo.InvariantCulture), int.Parse(hm[1], System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>Starts the repeating steps of a long press, stage by stage (interval, count).</summary>
        internal static void startLongPress(Action f, Tuple<int, int>[] intervals, System.Threading.CancellationTokenSource cts)
        {
            FSharpList<Tuple<int, int>> l = ArrayModule.ToList<Tuple<int, int>>(intervals);
            if (l.IsEmpty)
                return;
            FSharpAsync.StartImmediate(RepeatActionAsync<Unit>(f, l.Head.Item1, l.Head.Item2, l.Tail), FSharpOption<System.Threading.CancellationToken>.Some(cts.Token));
        }

        /// <summary>An exception in a background workflow is logged and the workflow ends quietly.</summary>
        internal static FSharpAsync<Unit> kxh(Exception e)
        {
            Common.Log.logF.Invoke(Common.Log.LogType.LTERR, e.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        internal sealed partial class NotReadDocAlertFlow
        {
            public string url;
            internal NotReadDocAlertFlow(string url) { this.url = url; }
        }

        /// <summary>Asks whether to read the unread delivered documents now.</summary>
        [Serializable]
        internal sealed class NotReadDocConfirmation : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public override FSharpAsync<bool> Invoke(Unit unitVar)
                => ViewInteraction.showConfirm("未読の交付書面があります。交付書面をご確認ください。", "確認する", "キャンセル");
        }

        /// <summary>Opens the documents page in the browser when the user agreed.</summary>
        [Serializable]
        internal sealed class OpenUrlIfConfirmed : FSharpFunc<bool, FSharpAsync<Unit>>
        {
            public string url;
            internal OpenUrlIfConfirmed(string url) { this.url = url; }
            public override FSharpAsync<Unit> Invoke(bool ok)
            {
                if (ok)
                    navUtil.openURLByBrowser.Invoke(this.url);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class ContinueConfirmUrlAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<bool> confirm;
            public FSharpFunc<bool, FSharpAsync<Unit>> next;
            internal ContinueConfirmUrlAsync(FSharpAsync<bool> confirm, FSharpFunc<bool, FSharpAsync<Unit>> next) { this.confirm = confirm; this.next = next; }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, bool>(ctxt, this.confirm, this.next);
        }

        /// <summary>Shows the documents page in the app's own web view, on top of everything.</summary>
        [Serializable]
        internal sealed class NotReadDocWebViewFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string url;
            public Func<string, Core.ViewModelBase> vmf;
            internal NotReadDocWebViewFlow(string url, Func<string, Core.ViewModelBase> vmf) { this.url = url; this.vmf = vmf; }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                GlobalDef.postVMsg<object, ViewMessage>(null, ViewMessage.NewVMShowAsTopmostPopup(this.vmf.Invoke(this.url), true, true, true, null));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class RateSubjectSetter
        {
            internal RateSubjectSetter(ModelCommonUtil.ExRateVM @this) { this.@this = @this; }
        }

        public partial class ExRateVM
        {
            /// <summary>
            /// The USD rate popup: TTS and TTB start at 0 until OnActivate's request answers; the
            /// close button posts VMCloseOverwrapFromContent with this VM as sender.
            /// </summary>
            public ExRateVM()
            {
                _ttsSub = new CommonUtil.Subject<decimal>(0m);
                _ttbSub = new CommonUtil.Subject<decimal>(0m);
                parser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<decimal>("TTS", new DecimalTokenReader()), new RateTupleParser());
                _closeCmd = Core.VmUtil.toEverCmd(new CloseOverwrapNotifier(new ViewMessageForwarder(this)));
                initStage = 1;
            }
        }

        /// <summary>The file writeTabs saves the tab order in.</summary>
        public static string sTabsSetting => "tabsSetting.txt";

        /// <summary>
        /// The saved tab order kept for the tabs that still exist, then the new tabs in their given
        /// order.
        /// </summary>
        public static string[] mergeTabs(string[] before, string[] current)
            => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(
                System.Linq.Enumerable.Where(before, k => Array.IndexOf(current, k) >= 0),
                System.Linq.Enumerable.Where(current, k => Array.IndexOf(before, k) < 0)));

        /// <summary>The largest quantity a number box takes (eight digits, as the number pad).</summary>
        public static decimal normalMaxNum => 99999999m;

        public static BaseDef.ExchangeCode toEx(int v) => (BaseDef.ExchangeCode)v;

        public static BaseDef.SecT toSecT(int v) => (BaseDef.SecT)v;

        /// <summary>
        /// A quote reply row (SecType, Symbol, SymbolCode, SymbolName, Exchange, ExchangeName) as
        /// an item of sheet 0, the local sheet the quotes are synced into.
        /// </summary>
        public static SymbolList.SymbolListItem toSymbolListItem(JToken row)
            => new SymbolList.SymbolListItem(0, toSecT((int)row["SecType"]), (string)row["Symbol"], (string)row["SymbolCode"], (string)row["SymbolName"], (string)row["Exchange"], (string)row["ExchangeName"]);

        /// <summary>A list row as navToDetail's arguments: vm, SecT, symbol, symbol code, exchange, name.</summary>
        public static Tuple<a, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string> kvToPrms<a>(a vm, IKVOwner kv)
            => new Tuple<a, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>(vm, kvSecT(kv), kv.KeyValues["Symbol"], kvSymbolCode(kv), sToEx(kv.KeyValues["Exchange"]), kv.KeyValues["SymbolName"]);

        /// <summary>The tickets of the rows of a quote reply (SecType, Symbol, Exchange).</summary>
        public static BaseDef.Ticket[] arrToTikets(JArray ar)
            => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ar, jt => new BaseDef.Ticket(toSecT((int)jt["SecType"]), (string)jt["Symbol"], toEx((int)jt["Exchange"]))));

        /// <summary>The detail screen of a list row's symbol.</summary>
        public static Core.ViewModelBase toSymbolDetailVM(IKVOwner kv, FSharpOption<string> opt)
            => navUtil.getSymbolDetailVM.Invoke(kvSecT(kv), kv.KeyValues["Symbol"], sToEx(kv.KeyValues["Exchange"]), kv.KeyValues["SymbolName"], opt);

        /// <summary>One request through the app's requester, with a body.</summary>
        public static FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> restRequest(System.Net.Http.HttpMethod m, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP)
            => ((Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(Services.IRestRequester))).Request(m, req, qParam, body, asPoll, fromSharedASP);

        /// <summary>Keeps the login counts but records execCnt and callCnt (the review prompt was put off).</summary>
        public static void writeExecCnt(int execCnt, int callCnt)
        {
            Tuple<int, bool, int, int> c = readLoginCnt();
            writeLoginCnt(c.Item1, c.Item2, execCnt, callCnt);
        }
    }
}
