/*
 * Holds two JSON parsers built once when the type is first used, plus small F# function objects
 * that the symbol-detail and news view models pass around as callbacks. Most function objects keep
 * a view model, a shared ref cell or other callbacks in public fields. Their Invoke makes one call
 * on what they hold and returns null, which is how F# represents unit. The two fetchers join a
 * REST request for a symbol with a parser and a completion callback, then bind that request to an
 * async that succeeds at once. The access updater sets two flags and fires their notifiers in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using ElnoRex.FS;
using Pairs = System.Collections.Generic.IEnumerable<System.Tuple<string, string>>;

namespace App.OrderFlow
{
    internal static class SymbolDetailParsers
    {
        internal static readonly JsonParseUtil.JsonParser<Pairs> ResultListParser;
        internal static readonly JsonParseUtil.JsonParser<Pairs> DescriptionParser;
        internal static int Counter;

        /// <summary>
        /// Runs once, before the first use of any static member, so both parsers are built a single
        /// time and shared as readonly instances.
        /// </summary>
        static SymbolDetailParsers()
        {
            JsonParseUtil.JsonParserBuilder descriptionBuilder = JsonParseUtil.jparser;
            // Reads the "Description" token and converts it to a string with
            // JTokenStringConverter.
            JsonParseUtil.JsonParser<string> description = JsonParseUtil.atAs<string>("Description", new SimpleSymbolDetailUtil.JTokenStringConverter());
            // The <|> operator pairs the Description parser with the empty string as its fallback
            // argument. The bound step, EzTradableValueParser, turns the resulting string into the
            // pairs that DescriptionParser yields.
            DescriptionParser = descriptionBuilder.Bind<string, Pairs>(
                FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), description, ""),
                new SimpleSymbolDetailUtil.EzTradableValueParser());

            JsonParseUtil.JsonParserBuilder resultListBuilder = JsonParseUtil.jparser;
            // Parses the "ResultList" array, turning each element into a sequence of pairs with
            // SymbolDetailParser.
            JsonParseUtil.JsonParser<Pairs[]> resultList = JsonParseUtil.parseAt<Pairs[]>("ResultList", JsonParseUtil.arrayAs<Pairs>(SimpleSymbolDetailUtil.SymbolDetailParser));
            // The fallback argument for <|> below is a zero-length array, created once here and
            // reused by every use of ResultListParser.
            Pairs[] emptyResults = new Pairs[0];
            // The array from the <|> combination is handed to ParseFirstOrEmpty, which reduces it
            // to the single pairs sequence the parser's type promises.
            ResultListParser = resultListBuilder.Bind<Pairs[], Pairs>(
                FSharpFunc<JsonParseUtil.JsonParser<Pairs[]>, Pairs[]>.InvokeFast<JsonParseUtil.JsonParser<Pairs[]>>(JsonParseUtil.op_LessBarGreater<Pairs[]>(), resultList, emptyResults),
                new SimpleSymbolDetailUtil.ParseFirstOrEmpty());
        }

        /// <summary>
        /// Forwards any message object to GlobalDef.postVMsg, with the captured news view model as
        /// sender.
        /// </summary>
        internal sealed class PostNewsMessage : FSharpFunc<object, Unit>
        {
            public SimpleNewsVM sender;

            internal PostNewsMessage(SimpleNewsVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(object vMsg)
            {
                GlobalDef.postVMsg<SimpleNewsVM, object>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Unpacks a (key, JObject) tuple into the two arguments of key2ctmKVOpt, with its type
        /// argument fixed to string.
        /// </summary>
        internal sealed class CtmKvExtractor : FSharpFunc<Tuple<string, JObject>, Pairs>
        {
            internal CtmKvExtractor()
            {
            }

            public override Pairs Invoke(Tuple<string, JObject> tupledArg)
            {
                string key = tupledArg.Item1;
                JObject data = tupledArg.Item2;
                return SpecialBenefitUtil.key2ctmKVOpt<string>(key, data);
            }
        }

        /// <summary>
        /// Hands each token to the owner's convF; nothing is returned except unit.
        /// </summary>
        internal sealed class JTokenConverter : FSharpFunc<JToken, Unit>
        {
            public SimpleSpecialBenefitDetailVM owner;
            internal JTokenConverter(SimpleSpecialBenefitDetailVM owner) { this.owner = owner; }

            public override Unit Invoke(JToken jt)
            {
                owner.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Typed counterpart of PostNewsMessage: posts a ViewMessage with the captured
        /// symbol-detail view model as sender.
        /// </summary>
        internal sealed class PostSymbolDetailMessage : FSharpFunc<ViewMessage, Unit>
        {
            public SimpleSymbolDetailVM sender;

            internal PostSymbolDetailMessage(SimpleSymbolDetailVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SimpleSymbolDetailVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Reads the ref cell on every call, not at construction, so later writes through the same
        /// FSharpRef are seen. The argument is ignored.
        /// </summary>
        internal sealed class CanShowOrdReader : FSharpFunc<object, bool>
        {
            public FSharpRef<bool> _canShowOrd;

            internal CanShowOrdReader(FSharpRef<bool> _canShowOrd)
            {
                this._canShowOrd = _canShowOrd;
            }

            public override bool Invoke(object unused)
            {
                return _canShowOrd.contents;
            }
        }

        /// <summary>
        /// There is no constructor, so owner must be assigned before Invoke. Each call then runs
        /// showOrdVM on that owner.
        /// </summary>
        internal sealed class ShowOrdInvoker : FSharpFunc<object, Unit>
        {
            public SimpleSymbolDetailVM owner;

            public override Unit Invoke(object unused)
            {
                owner.showOrdVM();
                return null;
            }
        }

        internal sealed class ClosePopupRequester : FSharpFunc<object, Unit>
        {
            public SimpleSymbolDetailVM owner;

            public override Unit Invoke(object unused)
            {
                // Returns the unit produced by the owner's postVMsg callback, after posting
                // VMClosePopup through it.
                return owner.postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        /// <summary>
        /// Same live read as CanShowOrdReader, applied to the visual-closing flag.
        /// </summary>
        internal sealed class CanToVisualClosingReader : FSharpFunc<object, bool>
        {
            public FSharpRef<bool> _canToVisualClosing;

            internal CanToVisualClosingReader(FSharpRef<bool> _canToVisualClosing)
            {
                this._canToVisualClosing = _canToVisualClosing;
            }

            public override bool Invoke(object unused)
            {
                return _canToVisualClosing.contents;
            }
        }

        /// <summary>
        /// Like ShowOrdInvoker, owner must be set before Invoke; each call runs toVisualClosing.
        /// </summary>
        internal sealed class ToVisualClosingInvoker : FSharpFunc<object, Unit>
        {
            public SimpleSymbolDetailVM owner;

            public override Unit Invoke(object unused)
            {
                owner.toVisualClosing();
                return null;
            }
        }

        /// <summary>
        /// Derives both permissions from the user. Each flag's setter runs before its notifier, so
        /// a listener that reads the flag during the notification sees the new value.
        /// </summary>
        internal sealed class UserAccessUpdater : FSharpFunc<User, Unit>
        {
            public FSharpFunc<bool, Unit> setCanShowOrd;
            public FSharpFunc<Unit, Unit> canShowOrdE;
            public FSharpFunc<bool, Unit> setCanToVisualClosing;
            public FSharpFunc<Unit, Unit> canToVisualClosingE;

            internal UserAccessUpdater(FSharpFunc<bool, Unit> setCanShowOrd, FSharpFunc<Unit, Unit> canShowOrdE, FSharpFunc<bool, Unit> setCanToVisualClosing, FSharpFunc<Unit, Unit> canToVisualClosingE)
            {
                this.setCanShowOrd = setCanShowOrd;
                this.canShowOrdE = canShowOrdE;
                this.setCanToVisualClosing = setCanToVisualClosing;
                this.canToVisualClosingE = canToVisualClosingE;
            }

            public override Unit Invoke(User user)
            {
                // The type test picks the AccUser case. With an AccUser both flags become true;
                // with any other case, or a null user, both become false.
                setCanToVisualClosing.Invoke(user is User.AccUser);
                canToVisualClosingE.Invoke(null);
                setCanShowOrd.Invoke(user is User.AccUser);
                // The show-order notifier fires last, and its result is returned as this
                // function's unit.
                return canShowOrdE.Invoke(null);
            }
        }

        /// <summary>
        /// Passes the bool straight to SetAsDelay on the captured NeedLoginDelay.
        /// </summary>
        internal sealed class NeedLoginDelaySetter : FSharpFunc<bool, Unit>
        {
            public ModelCommonUtil.NeedLoginDelay needLoginDelay;

            internal NeedLoginDelaySetter(ModelCommonUtil.NeedLoginDelay needLoginDelay)
            {
                this.needLoginDelay = needLoginDelay;
            }

            public override Unit Invoke(bool isDelay)
            {
                needLoginDelay.SetAsDelay(isDelay);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and calls LoadAll on the owner.
        /// </summary>
        internal sealed class ReqInvoker : FSharpFunc<object, Unit>
        {
            public SimpleSymbolDetailVM owner;
            internal ReqInvoker(SimpleSymbolDetailVM owner) { this.owner = owner; }

            public override Unit Invoke(object unused)
            {
                owner.LoadAll();
                return null;
            }
        }

        /// <summary>
        /// Stores a parsed pairs sequence in the owner's _companyInfoKv through SetKV.
        /// </summary>
        internal sealed class CompanyInfoKvSetter : FSharpFunc<Pairs, Unit>
        {
            public SimpleSymbolDetailVM owner;
            internal CompanyInfoKvSetter(SimpleSymbolDetailVM owner) { this.owner = owner; }

            public override Unit Invoke(Pairs seq)
            {
                owner._companyInfoKv.SetKV(seq);
                return null;
            }
        }

        /// <summary>
        /// Does nothing. CompanyInfoFetcher passes it as the third callback to reqOnceBase.
        /// </summary>
        internal sealed class UnitPassThrough : FSharpFunc<Unit, Unit>
        {
            internal UnitPassThrough()
            {
            }

            public override Unit Invoke(Unit unused)
            {
                return null;
            }
        }

        /// <summary>
        /// Completes the async at once with unit, through the activation's OnSuccess.
        /// </summary>
        internal sealed class AsyncResultFinisher : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncResultFinisher()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder that ignores the request's unit result and returns an async that succeeds
        /// immediately. The combined async therefore finishes as soon as the request async does.
        /// </summary>
        internal sealed class AsyncMakeFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncMakeFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncResultFinisher());
            }
        }

        /// <summary>
        /// When started, runs computation and then binder under the same activation, via
        /// AsyncPrimitives.Bind.
        /// </summary>
        internal sealed class AsyncBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Invoke builds the request from Symbol and passes it to reqOnceBase together with
        /// ciParser and conpF. The resulting async is then bound to the immediately-succeeding one
        /// from AsyncMakeFactory.
        /// </summary>
        internal sealed class CompanyInfoFetcher : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string Symbol;
            public FSharpFunc<Pairs, Unit> conpF;

            internal CompanyInfoFetcher(string symbol, FSharpFunc<Pairs, Unit> conpF)
            {
                this.Symbol = symbol;
                this.conpF = conpF;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // With Symbol "ABC" the query is "Symbol=ABC". A null Symbol gives "Symbol=",
                // because C# concatenation treats null as empty.
                string query = "Symbol=" + Symbol;
                // The request is always built for SecT.Index, whatever the caller's security type.
                string request = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Index, "GetCompanyInfo");
                // ciParser turns the response into pairs, and conpF receives them. The final true
                // is passed through unchanged.
                FSharpAsync<Unit> fetch = RestUtil.reqOnceBase<Pairs>(request, query, SimpleSymbolDetailUtil.ciParser, conpF, new UnitPassThrough(), true);
                FSharpFunc<Unit, FSharpAsync<Unit>> finish = new AsyncMakeFactory();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindContinuation(fetch, finish));
            }
        }

        /// <summary>
        /// Wraps an int-to-string function and forwards each call to it without changing the value.
        /// </summary>
        internal sealed class PartialStringIntFunc : FSharpFunc<int, string>
        {
            public FSharpFunc<int, string> innerFunc;

            internal PartialStringIntFunc(FSharpFunc<int, string> innerFunc)
            {
                this.innerFunc = innerFunc;
            }

            public override string Invoke(int value)
            {
                return innerFunc.Invoke(value);
            }
        }

        /// <summary>
        /// Applies outerFunc to the text, then wraps the returned function in PartialStringIntFunc.
        /// Results equal those of calling outerFunc directly; only one more forwarding layer is
        /// added.
        /// </summary>
        internal sealed class CurriedStringIntFunc : FSharpFunc<string, FSharpFunc<int, string>>
        {
            public FSharpFunc<string, FSharpFunc<int, string>> outerFunc;

            internal CurriedStringIntFunc(FSharpFunc<string, FSharpFunc<int, string>> outerFunc)
            {
                this.outerFunc = outerFunc;
            }

            public override FSharpFunc<int, string> Invoke(string text)
            {
                FSharpFunc<int, string> applied = outerFunc.Invoke(text);
                return new PartialStringIntFunc(applied);
            }
        }

        /// <summary>
        /// Does nothing. It is the third callback that StockAnalysisFetcher passes to reqOnceBase.
        /// </summary>
        internal sealed class UnitNoOpContinuation : FSharpFunc<Unit, Unit>
        {
            internal UnitNoOpContinuation()
            {
            }

            public override Unit Invoke(Unit unused)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as AsyncResultFinisher: succeeds at once with unit. It ends the stock-analysis
        /// async chain.
        /// </summary>
        internal sealed class AsyncCompletionFinisher : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncCompletionFinisher()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder for the stock-analysis request: it ignores the result and returns an async that
        /// completes immediately.
        /// </summary>
        internal sealed class AsyncBodyFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncBodyFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncCompletionFinisher());
            }
        }

        /// <summary>
        /// Sequences the stock-analysis request with the binder, under the caller's activation.
        /// </summary>
        internal sealed class AsyncSequenceBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncSequenceBinder(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Builds a deferred price-analysis request for Symbol. Source and the owner's secT go only
        /// to the parser; the request itself always uses SecT.Index.
        /// </summary>
        internal sealed class StockAnalysisFetcher<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SimpleSymbolDetailVM owner;
            public string Symbol;
            public T Source;
            public FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, T>, string>, Unit> compF;
            internal StockAnalysisFetcher(SimpleSymbolDetailVM owner, string Symbol, T Source, FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, T>, string>, Unit> compF) { this.owner = owner; this.Symbol = Symbol; this.Source = Source; this.compF = compF; }

            /// <summary>
            /// Each Invoke builds a new request async, so running the returned async twice reuses
            /// that request, while calling Invoke again makes a fresh one.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                string query = "Symbol=" + Symbol;
                string request = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Index, "GetStockPriceAnalysis");
                // The parser is built on each Invoke from Source and the owner's secT as it is at
                // that moment, so a secT change made before Invoke reaches the parser.
                FSharpAsync<Unit> fetch = RestUtil.reqOnceBase<Tuple<Tuple<KVOwner, FSharpList<string>, string, T>, string>>(request, query, SPAnalysisUtil.stockAnaParser<T>(Source, owner.secT), compF, new UnitNoOpContinuation(), true);
                FSharpFunc<Unit, FSharpAsync<Unit>> finish = new AsyncBodyFactory();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSequenceBinder(fetch, finish));
            }
        }

        /// <summary>
        /// Splits the ((KVOwner, list, string, int), string) tuple and calls conpFSub with string
        /// as its type argument. The int in the fourth slot matches the compF shape of
        /// StockAnalysisFetcher&lt;int&gt;.
        /// </summary>
        internal sealed class SubConpInvoker : FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>, Unit>
        {
            public SimpleSymbolDetailVM owner;
            internal SubConpInvoker(SimpleSymbolDetailVM owner) { this.owner = owner; }

            public override Unit Invoke(Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string> tupledArg)
            {
                Tuple<KVOwner, FSharpList<string>, string, int> entry = tupledArg.Item1;
                string value = tupledArg.Item2;
                owner.conpFSub<string>(entry, value);
                return null;
            }
        }

        /// <summary>
        /// Same unpacking as SubConpInvoker, but forwards to the owner's conpF instead of conpFSub.
        /// </summary>
        internal sealed class ConpInvoker : FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>, Unit>
        {
            public SimpleSymbolDetailVM owner;
            internal ConpInvoker(SimpleSymbolDetailVM owner) { this.owner = owner; }

            public override Unit Invoke(Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string> tupledArg)
            {
                Tuple<KVOwner, FSharpList<string>, string, int> entry = tupledArg.Item1;
                string value = tupledArg.Item2;
                owner.conpF<string>(entry, value);
                return null;
            }
        }
    }
}
