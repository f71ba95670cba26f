/*
 * Runs the refine symbol search and holds its rows in the inherited key-value list. The
 * constructor keeps the order, amount and perks subjects and the keyword. OnActivate calls
 * RunSearchRequest, which starts a request whose body comes from getBody. convF loads a reply and
 * then updates the count text, NothingVisible, CanRegist, the register command's state and the
 * login delay flag. ToDetail opens a symbol's detail screen from a row's key values.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Newtonsoft.Json.Linq;

using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SymbolRefineSearchResultVM : ListKVVM, IDisposable
    {
        internal CommonUtil.Subject<int> spbene;
        internal string searchWord;
        internal CommonUtil.Subject<int> order;
        internal CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>> amount;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The base starts with one empty list under "ResultList", the same key that convF reads
        /// from the reply.
        /// </summary>
        public SymbolRefineSearchResultVM(CommonUtil.Subject<int> order, CommonUtil.Subject<Tuple<FSharpOption<int>, FSharpOption<int>>> amount, CommonUtil.Subject<int> spbene, string searchWord)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            this.spbene = spbene;
            this.searchWord = searchWord;
            this.order = order;
            this.amount = amount;
            postVMsg = new global::Trading.Orders.SymbolSearchParsers.PostRefineMessageClosure(this);
            // Each setter writes through setProp under its property name, so the matching getter
            // below reads the cell it changed.
            setNothingVisible = FuncConvert.FromFunc<bool, Unit>(v => { setProp(_nothingVisible, "NothingVisible", v); return null; });
            // Without a keyword the keyword columns are left out of the select list.
            seleEmptyWord = string.Join(",", SeqModule.Filter(new global::Trading.Orders.SymbolSearchParsers.IsNonKeywordPredicate(), Environment.kwSearchSelect.Split(',')));
            setCanRegist = FuncConvert.FromFunc<bool, Unit>(v => { setProp(_canRegist, "CanRegist", v); return null; });
            Tuple<ICommand, FSharpFunc<Unit, Unit>> cmdCanE = MELSALIN.Model.Core.VmUtil.toCmd(new global::Trading.Orders.SymbolSearchParsers.CanRegistGetter { @this = this }, new global::Trading.Orders.SymbolSearchParsers.ShowResultPopupClosure { @this = this });
            registCmd = cmdCanE.Item1;
            // canRegE is kept so that convF can invoke it after CanRegist changes.
            canRegE = cmdCanE.Item2;
        }

        public override void OnActivate()
        {
            _isActivate = true;
            // Sets the flag, then searches on every activation. Coming back to this screen
            // therefore queries again with the subjects' current values.
            RunSearchRequest();
        }

        public override void OnDeactivate()
        {
            _isActivate = false;
        }

        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible = new FSharpRef<bool>(false);
        internal ModelCommonUtil.NeedLoginDelay _needLoginDelay = new ModelCommonUtil.NeedLoginDelay();
        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay => _needLoginDelay;
        public bool NothingVisible => _nothingVisible.Value;

        /// <summary>
        /// Holds an empty string until the first reply is applied.
        /// </summary>
        internal CommonUtil.Subject<string> _resultCntSub = new CommonUtil.Subject<string>("");
        public CommonUtil.Subject<string> ResultCnt => _resultCntSub;

        internal bool _isActivate;
        internal string seleEmptyWord;

        internal FSharpFunc<bool, Unit> setCanRegist;
        internal FSharpRef<bool> _canRegist = new FSharpRef<bool>(false);
        public bool CanRegist => _canRegist.Value;

        internal ICommand registCmd;
        public ICommand RegistCmd => registCmd;

        internal FSharpFunc<Unit, Unit> canRegE;

        internal void convF(JToken jt)
        {
            // The rows are reloaded first, because every count below reads ResultList after this
            // call.
            this.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
            // Example: a reply with 3 rows gives 検索結果：3件.
            _resultCntSub.Value = string.Format("検索結果：{0}件", this.ResultList.Count);

            // After each reply exactly one of NothingVisible and CanRegist is true: zero rows show
            // the empty state and disable registering.
            setNothingVisible.Invoke(this.ResultList.Count == 0);
            setCanRegist.Invoke(this.ResultList.Count != 0);
            // Invoked after CanRegist is set, so the command built with CanRegistGetter can pick
            // up the new value.
            canRegE.Invoke(null);

            // Only the first row's as-delay value is used. An empty list leaves the delay flag at
            // its previous value.
            var arr = (JArray)jt["ResultList"];
            if (arr.Count > 0)
            {
                bool as0 = JsonParseUtil.parse<bool>(ModelCommonUtil.asDelayParser, arr[0]);
                _needLoginDelay._asDelaySub.Value = as0;
            }
        }

        public void ToDetail(IKVOwner kv)
        {
            // Reads the row's Symbol, Exchange and SymbolName keys. The exchange text goes through
            // sToEx, and the last argument is None.
            postVMsg.Invoke(
                ViewMessage.NewVMShowAsNavPush(
                    navUtil.getSymbolDetailVM.Invoke(
                        ModelCommonUtil.kvSecT(kv),
                        kv.KeyValues["Symbol"],
                        ModelCommonUtil.sToEx(kv.KeyValues["Exchange"]),
                        kv.KeyValues["SymbolName"],
                        (FSharpOption<string>)null)));
        }

        internal JsonRenderUtil.JRVal getBody()
        {
            FSharpOption<string> orderBy;
            // Example: order 2 sorts by HaitouRimawari descending. Any value outside 0 to 2 leaves
            // orderBy as None.
            switch (order.Value)
            {
                case 0:
                    orderBy = FSharpOption<string>.Some("MinimumTradeValue asc");
                    break;
                case 1:
                    orderBy = FSharpOption<string>.Some("MinimumTradeValue desc");
                    break;
                case 2:
                    orderBy = FSharpOption<string>.Some("HaitouRimawari desc");
                    break;
                default:
                    orderBy = null;
                    break;
            }

            FSharpOption<string> search;
            string select;
            // A null or empty keyword sends no Keywords and uses the shorter select list built in
            // the constructor.
            if (string.IsNullOrEmpty(searchWord))
            {
                search = null;
                select = seleEmptyWord;
            }
            else
            {
                search = FSharpOption<string>.Some(searchWord);
                select = Environment.kwSearchSelect;
            }

            var toJsonStr = FuncConvert.FromFunc<string, JsonRenderUtil.JRVal>(JsonRenderUtil.JRVal.NewJRStr);
            var toJsonInt = FuncConvert.FromFunc<int, JsonRenderUtil.JRVal>(JsonRenderUtil.JRVal.NewJRInt);

            // The amount tuple is (lower, upper). For example, (50000, 100000) gives
            // LowerMinimumTradeValue 50000 and UpperMinimumTradeValue 100000, and a None bound
            // goes to NewJROptNull as None.
            return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[]
            {
                Tuple.Create("TargetSecurityTypes", JsonRenderUtil.JRVal.NewJRStr(string.Join(",", ForeignSetting.getSecTs()))),
                Tuple.Create("Keywords", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(toJsonStr, search))),
                Tuple.Create("UpperMinimumTradeValue", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(toJsonInt, amount.Value.Item2))),
                Tuple.Create("LowerMinimumTradeValue", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(toJsonInt, amount.Value.Item1))),
                Tuple.Create("HasYuutai", JsonRenderUtil.JRVal.NewJRInt(spbene.Value)),
                Tuple.Create("_orderby", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(toJsonStr, orderBy))),
                Tuple.Create("_select", JsonRenderUtil.JRVal.NewJRStr(select)),
            }));
        }

        internal void RunSearchRequest()
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // The body is built inside Delay, so the subjects are read when the request starts,
            // not when it is built.
            // The request posts the body to SearchSymbolKeywords and hands a reply to convF.
            FSharpAsync<Unit> request = builder.Delay(new global::Trading.Orders.SymbolSearchParsers.StartSymbolSearchRequest { @this = this });
            // StartImmediate runs the async on the calling thread until its first asynchronous
            // wait, with no cancellation token.
            FSharpAsync.StartImmediate(request, null);
        }

        /// <summary>
        /// Disposing this view model disposes only the login delay helper.
        /// </summary>
        void IDisposable.Dispose()
        {
            ((IDisposable)_needLoginDelay).Dispose();
        }
    }
}
