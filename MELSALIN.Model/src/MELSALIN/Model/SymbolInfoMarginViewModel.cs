/*
 * Shows the margin-trading data of one symbol. Activation subscribes to symbolInfoVM and sends a
 * ticket request that keeps polling afterwards. The first reply goes to convF, which fills the
 * key-value view, reads the 2-way and delay flags and fires a second request for the margin list.
 * convSAF turns the margin-list reply into values, the KakuhoFlag and three visibility flags. Each
 * polled reply goes to convpF, which refreshes the values from the first ResultList entry.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolInfoMarginViewModel : KVVM
    {
        //非公開

        readonly FSharpRef<Ticket> ticket;
        readonly SymbolInfoExVM symbolInfoVM;
        /// <summary>
        /// Receives whether the prices in the ticket reply are delayed.
        /// </summary>
        readonly FSharpFunc<bool, Unit> setAsDelayF;
        readonly CommonUtil.Subject<bool> enable2WaySub;
        readonly FSharpRef<SymbolInfoMarginViewModel> @this;
        readonly FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The margin tab of ticket; setAsDelayF is told whether the prices come delayed, and
        /// enable2WaySub whether the 2-way order is open for the symbol.
        /// </summary>
        public SymbolInfoMarginViewModel(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, FSharpFunc<bool, Unit> setAsDelayF, CommonUtil.Subject<bool> enable2WaySub) : base("SymbolDetail")
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.setAsDelayF = setAsDelayF;
            this.enable2WaySub = enable2WaySub;
            @this = new FSharpRef<SymbolInfoMarginViewModel>(this);
            postVMsg = new Trading.Orders.SymbolInfoMarginClosures.MarginMessagePoster(this);
        }


        public override void OnActivate()
        {
            base.OnActivate();
            // Each activation subscribes a callback that reruns RequestTicketInfo, then sends a
            // request at once.
            symbolInfoVM.Subscribe(FSharpFunc<Unit, Unit>.FromConverter(arg1 => { RequestTicketInfo(); return null; }), ticket, postVMsg);
            RequestTicketInfo();
        }

        //外部公開データソース

        readonly FSharpRef<bool> _nissyoukinVisible = new FSharpRef<bool>(false);
        public bool NissyoukinVisible { get => _nissyoukinVisible.contents; }

        readonly FSharpRef<bool> _marginVisible = new FSharpRef<bool>(false);
        public bool MarginVisible { get => _marginVisible.contents; }

        /// <summary>
        /// Starts true so the note is shown until a margin reply sets the flags.
        /// </summary>
        readonly FSharpRef<bool> _nothingVisible = new FSharpRef<bool>(true);
        public bool NothingVisible { get => _nothingVisible.contents; }


        readonly CommonUtil.Subject<string> _kakuhouFlagSub = new CommonUtil.Subject<string>();
        public CommonUtil.Subject<string> KakuhouFlagSub { get => _kakuhouFlagSub; }
        /// <summary>
        /// Reads KakuhoFlag from an entry as a string.
        /// </summary>
        readonly JsonParseUtil.JsonParser<string> kakuhouFlagParser = JsonParseUtil.parseAt<string>("KakuhoFlag", JsonParseUtil.asParser<string>(FuncConvert.FromFunc<JToken, string>(jt => (string)jt)));

        //通信

        internal void convSAF(JToken jt)
        {
            // Only the first entry of ResultList counts. An empty list leaves jo null, and the
            // null-conditional reads below then treat both dates as empty.
            JObject jo = (JObject)((JArray)jt["ResultList"]).First;
            @this.contents.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
            _kakuhouFlagSub.Value = JsonParseUtil.parse(kakuhouFlagParser, jo);
            // Each section shows while the entry carries its date; the note shows while neither does.
            setProp(_marginVisible, "MarginVisible", !string.IsNullOrEmpty((string)jo?["ShinyouHiduke"]));
            setProp(_nissyoukinVisible, "NissyoukinVisible", !string.IsNullOrEmpty((string)jo?["SyoukinHiduke"]));
            // Must run after the two flags above because it reads them. For example, a non-empty
            // ShinyouHiduke and an empty SyoukinHiduke give MarginVisible true, NissyoukinVisible
            // false and NothingVisible false.
            setProp(_nothingVisible, "NothingVisible", !(_marginVisible.contents || _nissyoukinVisible.contents));
        }

        /// <summary>
        /// The endpoint for "SymbolDetailListAll" is picked from the security type. Symbols takes
        /// the ticket's string form, and _select limits the fields returned. Replies go to convSAF,
        /// and the second callback does nothing.
        /// </summary>
        internal void reqSA() => RestUtil.reqSA(
            ModelCommonUtil.modReqBySecT.Invoke(ticket.contents.securityType, "SymbolDetailListAll"),
            "Symbols=" + ticket.contents.ToString() +
            "&_select=Symbol,Exchange,SecurityType," +
            "KakuhoFlag,SyoukinHiduke,KashikabuShinki,YuushiShinki,SashihikiShinki,KashikabuHensai,YuushiHensai,SashihikiHensai,KashikabuZan,YuushiZan,SashihikiZan,KashikabuZanZenhi,YuushiZanZenhi,SashihikiZanZenhi,GyakuHibu,HibuNissuu,KaitenNissuu,TaishakuBairitsu,ShinyouHiduke," +
            "GoukeiUriZan,GoukeiUriZanZenhi,IppanUriZan,IppanUriZanZenhi,SeidoUriZan,SeidoUriZanZenhi," +
            "GoukeiKaiZan,GoukeiKaiZanZenhi,IppanKaiZan,IppanKaiZanZenhi,SeidoKaiZan,SeidoKaiZanZenhi," +
            "GoukeiShinyouBairitsu,IppanShinyouBairitsu,SeidoShinyouBairitsu,",
            FSharpFunc<JToken, Unit>.FromConverter(jt => { convSAF(jt); return null; }),
            FSharpFunc<Unit, Unit>.FromConverter(_ => null)
            );

        //表示操作

        internal void convF(JToken jt)
        {
            // Unlike convpF, this treats the whole reply as one object instead of reading
            // ResultList.
            var jo = (JObject)jt;
            @this.contents.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
            // Every ticket reply that passes through convF starts a fresh margin-list request.
            reqSA();
            // Parsed from the reply's "Symbol" element into the subject shared with the sibling
            // tabs.
            enable2WaySub.Value = JsonParseUtil.parse(
                JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser),
                jt
            );
            setAsDelayF.Invoke(JsonParseUtil.parse(ModelCommonUtil.asDelayParser, jt));
        }

        /// <summary>
        /// Polled replies only refresh the values; they neither repeat reqSA nor touch the flags.
        /// </summary>
        internal void convpF(JToken jt) => @this.contents.SetKV((JObject)((JArray)jt["ResultList"]).First, SeqModule.Empty<Tuple<string, string>>());

        internal void RequestTicketInfo()
        {
            // The first query comes from SymbolDetailUtil, while polling uses "Ticket=" followed
            // by the ticket's string form.
            var param1 = SymbolDetailUtil.queryParam(ticket.contents);
            var param2 = "Ticket=" + ticket.contents;

            // convF handles the first reply. QutPolling then repeats with param2 at an interval of
            // 1000 and sends each result to convpF.
            @this.contents.Request(
                RestUtil.QueryParam.NewQ(param1),
                FSharpFunc<JToken, Unit>.FromConverter(jt => { convF(jt); return null; }),
                PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(param2), FSharpFunc<JToken, Unit>.FromConverter(jt => { convpF(jt); return null; })),
                null
            );
        }

    }
}
