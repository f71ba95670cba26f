/*
 * Wraps view-model methods, query building and event wiring as F# function values for symbol
 * search. The main data path runs through ThemeSymbolLoadAsync: it builds a theme query string
 * through the four-stage curried formatter chain, starts the loading indicator and calls
 * RestUtil.reqOnceBase. The parsed array goes to SymbolListUpdater, and the result is bound to an
 * async that completes with unit. ActivateViewAction switches tabs among indexed view models,
 * using the owner's _curIdx and _currentVM as shared state. SubscribeChanged, UnsubscribeChanged
 * and ChangedHandlerFactory connect curried callbacks to a Subject's Changed event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.GlobalDef;

namespace Trading.Orders
{
    internal static partial class SymbolSearchParsers
    {
        /// <summary>
        /// Last stage of a curried string function: Invoke passes its single argument to Inner and
        /// returns the finished string.
        /// </summary>
        internal class ApplyStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCode]
            internal ApplyStringFunc(FSharpFunc<string, string> clo4)
            {
                this.Inner = clo4;
            }

            public override string Invoke(string arg40)
            {
                return this.Inner.Invoke(arg40);
            }
        }

        /// <summary>
        /// Applies one string to a two-argument curried function and wraps the remaining
        /// one-argument function in ApplyStringFunc, so every partial result stays wrapped.
        /// </summary>
        internal class ApplyStringFunc2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            [DebuggerNonUserCode]
            internal ApplyStringFunc2(FSharpFunc<string, FSharpFunc<string, string>> clo3)
            {
                this.Inner = clo3;
            }

            public override FSharpFunc<string, string> Invoke(string arg30)
            {
                FSharpFunc<string, string> clo4 = this.Inner.Invoke(arg30);
                return new ApplyStringFunc(clo4);
            }
        }

        /// <summary>
        /// Same peeling step one level up: consumes one string and hands the remaining two-argument
        /// function to ApplyStringFunc2.
        /// </summary>
        internal class ApplyStringFunc3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

            [DebuggerNonUserCode]
            internal ApplyStringFunc3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo2)
            {
                this.Inner = clo2;
            }

            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg20)
            {
                FSharpFunc<string, FSharpFunc<string, string>> clo3 = this.Inner.Invoke(arg20);
                return new ApplyStringFunc2(clo3);
            }
        }

        /// <summary>
        /// Outermost stage of the four-argument chain. At the theme query it receives the theme
        /// key, the order-by fragment, the select list and the foreign-setting parameter in that
        /// order, and each wrapper consumes exactly one of them.
        /// </summary>
        internal class ApplyStringFunc4 :
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
                Inner;

            [DebuggerNonUserCode]
            internal ApplyStringFunc4(
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
                    clo1)
            {
                this.Inner = clo1;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(
                string arg10)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo2 =
                    this.Inner.Invoke(arg10);
                return new ApplyStringFunc3(clo2);
            }
        }

        /// <summary>
        /// Receives the parsed symbol array and hands it to compFToPairList on the held result view
        /// model; the null return is F#'s unit value.
        /// </summary>
        internal class SymbolListUpdater : FSharpFunc<KantanSymbolSearchCellVM[], Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchResultVM @this;

            internal SymbolListUpdater(KantanSearchResultVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(KantanSymbolSearchCellVM[] arg00)
            {
                this.@this.compFToPairList(arg00);
                return null;
            }
        }

        /// <summary>
        /// Unit-to-Unit function that does nothing; it fills the Unit callback parameter of
        /// reqOnceBase.
        /// </summary>
        internal class UnitIdentity : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitIdentity()
            {
            }

            public override Unit Invoke(Unit _arg21)
            {
                return null;
            }
        }

        /// <summary>
        /// Async body that calls the success continuation at once with unit (null), so it finishes
        /// without waiting on anything.
        /// </summary>
        internal class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessReturn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder run after the request computation yields unit; it returns the immediately
        /// succeeding async, so the bound workflow completes as soon as the request computation
        /// does.
        /// </summary>
        internal class AsyncStartFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncStartFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg19)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSuccessReturn());
            }
        }

        /// <summary>
        /// Async step that runs computation and then passes its unit result to binder via
        /// AsyncPrimitives.Bind, chaining the two under the caller's continuation context.
        /// </summary>
        internal class AsyncBindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Builds the request for one theme's symbol list from the view model's current _theme and
        /// _orderBy values, read when Invoke runs.
        /// </summary>
        internal class ThemeSymbolLoadAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchResultVM @this;
            [DebuggerNonUserCode]
            internal ThemeSymbolLoadAsync(KantanSearchResultVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The order-by fragment is empty when _orderBy is null or empty; otherwise it
                // carries its own leading "&". For example, "Price" becomes "&_orderby=Price".
                bool flag = string.IsNullOrEmpty(this.@this._orderBy.Value);
                string arg;
                if (flag)
                {
                    arg = "";
                }
                else
                {
                    arg = "&_orderby=" + this.@this._orderBy.Value;
                }
                string text = arg;
                // The format places all four strings directly after "ThemeID=" with no separators,
                // so every argument after the key must supply its own "&".
                FSharpFunc<string,
                    FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo1 =
                    PrintfModule.PrintFormatToStringThen<
                        FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
                        (
                            new PrintfFormat<
                                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>,
                                Unit, string, string, Tuple<string, string, string, string>>(
                                "ThemeID=%s%s%s%s"));
                // Example with key "K1" and no ordering: "ThemeID=K1" followed by "", then the
                // "&_select=..." field list, then whatever ForeignSetting.toParam returns for the
                // current security types.
                string arg3 = FSharpFunc<string, string>.InvokeFast<string, string, string>(new ApplyStringFunc4(clo1), this.@this._theme.Value.key
                                                                   , text
                                                                   , "&_select=Symbol,SymbolCode,SecurityType,Exchange,MainExchange,Price,PriceTime,CalculatedPrice,ChangedRatio,ChangedRatio,HaitouRimawari,ExchangeName,ExchangeDivisions,SymbolName,SymbolNameS,Division,DivisionName,JsecCode,JSecCodeName,ControlUnit,NumberOfDecimals,NumberOfDecimalsForOrder,HasYuutai,MinimumTradeValue,EzTradableValue,Color,RelateDegree,IsDelay"
                                                                   , ForeignSetting.toParam(ForeignSetting.getSecTs(),
                                                                                          null));
                // The endpoint is resolved through modReqBySecT for SecT.Kabushiki with the name
                // "GetThemeSymbolList", whatever the theme.
                string arg5 = MELSALIN.Model.ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki,
                                                                            "GetThemeSymbolList");
                // The loading indicator is initialised with the same query string that is sent,
                // then started. Both happen when Invoke is called, before the returned async is
                // run.
                this.@this._loadingVm.InitDistinct(arg3);
                this.@this._loadingVm.Start();
                // The request gets the endpoint, the query, the view model's symbolSearchParser to
                // turn the response into cells, SymbolListUpdater to deliver the parsed array, a
                // no-op Unit callback and true.
                FSharpAsync<Unit> computation = RestUtil.reqOnceBase<KantanSymbolSearchCellVM[]>(arg5,
                                                                                     arg3,
                                                                                     this.@this
                                                                                         .symbolSearchParser,
                                                                                     new SymbolListUpdater(this.@this),
                                               new UnitIdentity(),
                                                                                     true);
                // The request computation is bound to AsyncStartFactory, and the pair is wrapped
                // as a new async. The caller receives a workflow whose result is unit once the
                // request finishes.
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new AsyncStartFactory();
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindComputation(computation, binder));
            }
        }

        /// <summary>
        /// Adds each item it receives to the held ObservableCollection, in call order, so observers
        /// of the collection are notified per item.
        /// </summary>
        internal class AddToCollection : FSharpFunc<KantanSymbolSearchCellVM, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObservableCollection<KantanSymbolSearchCellVM> objectArg;

            [DebuggerNonUserCode]
            internal AddToCollection(ObservableCollection<KantanSymbolSearchCellVM> objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(KantanSymbolSearchCellVM arg00)
            {
                this.objectArg.Add(arg00);
                return null;
            }
        }

        /// <summary>
        /// True when the given type code equals this item's cellType.
        /// </summary>
        internal class MatchTypeItem : FSharpFunc<int, bool>
        {
            public KantanSymbolSearchCellVM item;

            [DebuggerNonUserCode]
            internal MatchTypeItem(KantanSymbolSearchCellVM item)
            {
                this.item = item;
            }

            public override bool Invoke(int t)
            {
                return t == this.item.cellType;
            }
        }

        /// <summary>
        /// Keeps an item only if its cellType appears in types. With types [1; 3], a cell of type 3
        /// passes and a cell of type 2 does not. An empty list rejects every item, because Exists
        /// over an empty list is false.
        /// </summary>
        internal class TypeFilterPredicate : FSharpFunc<KantanSymbolSearchCellVM, bool>
        {
            public FSharpList<int> types;

            [DebuggerNonUserCode]
            internal TypeFilterPredicate(FSharpList<int> types)
            {
                this.types = types;
            }

            public override bool Invoke(KantanSymbolSearchCellVM item)
            {
                return ListModule.Exists(new MatchTypeItem(item), this.types);
            }
        }

        /// <summary>
        /// Ignores its argument and re-runs toResult on the condition-search view model.
        /// </summary>
        internal class ResultRefreshHandler : FSharpFunc<object, Unit>
        {
            public KantanConditionSearchVMSearch @this;
            [DebuggerNonUserCode]
            internal ResultRefreshHandler(KantanConditionSearchVMSearch @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg28)
            {
                this.@this.toResult();
                return null;
            }
        }

        /// <summary>
        /// Passes each JSON token to BaseConvF on the theme-search view model.
        /// </summary>
        internal class ThemeTokenHandler : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanThemeSearchVM objectArg;

            [DebuggerNonUserCode]
            internal ThemeTokenHandler(KantanThemeSearchVM objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(JToken arg00)
            {
                this.objectArg.BaseConvF(arg00);
                return null;
            }
        }

        /// <summary>
        /// Posts each view message through postVMsg with the held search view model as sender.
        /// </summary>
        internal class ViewMessageForwarder : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchVM sender;

            [DebuggerNonUserCode]
            internal ViewMessageForwarder(KantanSearchVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                postVMsg(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Unpacks the six-item tuple and calls navToDetail with the items in the same order.
        /// </summary>
        internal class NavigateToDetailAction :
            FSharpFunc<Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string>, Unit>
        {
            [DebuggerNonUserCode]
            internal NavigateToDetailAction()
            {
            }

            public override Unit Invoke(Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string> tupledArg)
            {
                SymbolSearchThemeResultVM arg10 = tupledArg.Item1;
                SecT item = tupledArg.Item2;
                string item2 = tupledArg.Item3;
                string item3 = tupledArg.Item4;
                ExchangeCode item4 = tupledArg.Item5;
                string item5 = tupledArg.Item6;
                ModelCommonUtil.navToDetail(arg10, item, item2, item3, item4, item5);
                return null;
            }
        }

        /// <summary>
        /// Matches the list entry whose index equals _curIdx, read on each call rather than
        /// captured, so it always follows the current tab.
        /// </summary>
        internal class IsCurrentIndexPredicate : FSharpFunc<Tuple<int, ViewModelBase>, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchVM @this;

            internal IsCurrentIndexPredicate(KantanSearchVM @this)
            {
                this.@this = @this;
            }

            public override bool Invoke(Tuple<int, ViewModelBase> x)
            {
                return x.Item1 == this.@this._curIdx;
            }
        }

        /// <summary>
        /// Matches the entry whose index equals the value fixed at construction.
        /// </summary>
        internal class IndexMatchPredicate : FSharpFunc<Tuple<int, ViewModelBase>, bool>
        {
            public int Index;

            [DebuggerNonUserCode]
            internal IndexMatchPredicate(int t)
            {
                this.Index = t;
            }

            public override bool Invoke(Tuple<int, ViewModelBase> x)
            {
                return x.Item1 == this.Index;
            }
        }

        /// <summary>
        /// Switches the active tab to index t among the (index, view model) pairs in _vmList.
        /// </summary>
        internal class ActivateViewAction : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchVM @this;

            public IEnumerable<Tuple<int, ViewModelBase>> _vmList;

            public override Unit Invoke(int t)
            {
                // SeqModule.Find throws when nothing matches, so _vmList must hold an entry for
                // the current _curIdx, and also one for t when t differs. The current entry is
                // looked up even when no switch follows.
                ViewModelBase item = SeqModule.Find(new IsCurrentIndexPredicate(this.@this), this._vmList).Item2;
                // Example with _curIdx 0 and t 2: entry 0 is deactivated, entry 2 goes through
                // initSwitch and is activated, _curIdx becomes 2 and _currentVM points to entry 2.
                // Deactivation comes before the new view's setup.
                bool flag = this.@this._curIdx != t;
                if (flag)
                {
                    item.OnDeactivate();
                    ViewModelBase item2 = SeqModule.Find(new IndexMatchPredicate(t), this._vmList).Item2;
                    this.@this.initSwitch(item2);
                    item2.OnActivate();
                    // _curIdx is assigned before _currentVM.Value, so code that reads _curIdx
                    // while the value is being set sees the new index.
                    this.@this._curIdx = t;
                    this.@this._currentVM.Value = item2;
                }
                else
                {
                    // Selecting the tab that is already current only re-runs initSwitch on it; no
                    // deactivate or activate calls happen.
                    this.@this.initSwitch(item);
                }
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the subject's Changed event. To detach it later,
        /// UnsubscribeChanged must receive the same delegate instance.
        /// </summary>
        internal class SubscribeChanged : FSharpFunc<FSharpHandler<int>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<int> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeChanged(CommonUtil.Subject<int> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<int> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback (sender, then int) to the two-argument delegate shape that
        /// FSharpHandler needs; InvokeFast applies both arguments in one call.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ChangedEventForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<int, Unit>> callback;

            public ChangedEventForwarder(FSharpFunc<object, FSharpFunc<int, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, int delegateArg1)
            {
                FSharpFunc<object, int>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Removes the handler from Changed. Delegate removal matches by target and method, so a
        /// handler freshly made by ChangedHandlerFactory wraps a new forwarder and will not match
        /// one added earlier.
        /// </summary>
        internal class UnsubscribeChanged : FSharpFunc<FSharpHandler<int>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<int> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeChanged(CommonUtil.Subject<int> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<int> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Builds an FSharpHandler&lt;int&gt; from a curried callback, creating a new
        /// ChangedEventForwarder on every call.
        /// </summary>
        internal class ChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<int, Unit>>, FSharpHandler<int>>
        {
            [DebuggerNonUserCode]
            internal ChangedHandlerFactory()
            {
            }

            public override FSharpHandler<int> Invoke(FSharpFunc<object, FSharpFunc<int, Unit>> callback)
            {
                return new FSharpHandler<int>(new ChangedEventForwarder(callback).Invoke);
            }
        }
    }
}
