/*
 * F# function objects and small helpers that back the home "kantan" screen. Each object holds the
 * view model it acts on in a public field, and its Invoke forwards to one view-model member:
 * posting view messages, navigating, refreshing the ranking and position lists, and wiring
 * collection-changed events. The position list is rebuilt in full whenever its source collection
 * changes and is emptied when the user changes. PostEventLogAsync renders an event JSON and posts
 * it to the "EventLog" endpoint. The async it returns routes the request result through
 * BindRequestAsync into ShowRequestError, which turns an HTTP error into an alert.
 */
using ElnoRex.FS;
using ElnoRex.FS.Model;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.ForeignSetting;
using static MELSALIN.Model.JsonRenderUtil;
using static MELSALIN.Model.Services;

namespace App.OrderFlow
{
    static partial class HomeKantanHandlers
    {
        /// <summary>
        /// Takes the section type and name from the setting item and passes them to the view
        /// model's toDecrease, returning the ranking view model that call yields.
        /// </summary>
        internal static HomeRankingKantanVM
            ToDecreaseRanking(HomeKantanVM @this, ForeignSettingItem x) => @this.toDecrease(x.SecT, x.Name);

        /// <summary>
        /// Same as ToDecreaseRanking but goes through toIncrease, so both directions read the same
        /// two fields of the setting item.
        /// </summary>
        internal static HomeRankingKantanVM
            ToIncreaseRanking(HomeKantanVM @this, ForeignSettingItem x) => @this.toIncrease(x.SecT, x.Name);

        /// <summary>
        /// The unit argument is ignored. The result is a JSON object with three string members,
        /// Category "MonthlyCount", Action "Show" and Label "EasyMode", in that order because it is
        /// built from an ordered F# list.
        /// </summary>
        internal static JRVal
            BuildEasyModeMessage(Unit unitVar0) => JRVal.NewJRObj(ListModule.OfArray(new Tuple<string, JRVal>[]
            {
                Tuple.Create("Category", JRVal.NewJRStr("MonthlyCount")),
                Tuple.Create("Action", JRVal.NewJRStr("Show")),
                Tuple.Create("Label", JRVal.NewJRStr("EasyMode"))
            }));

        /// <summary>
        /// Binds a ranking view model as the sender so that later callers only need to supply the
        /// message. Returning null is how a C# override yields F# unit.
        /// </summary>
        [Serializable]
        internal sealed class PostRankingMessage : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeRankingKantanVM sender;

            [DebuggerHidden, DebuggerNonUserCode]
            internal PostRankingMessage(HomeRankingKantanVM sender) => this.sender = sender;

            public override Unit
                Invoke(object vMsg) { GlobalDef.postVMsg<HomeRankingKantanVM, object>(sender, vMsg); return null; }
        }
        /// <summary>
        /// Maps one (key, JObject) pair to a sequence of string pairs. It does this by handing the
        /// key and object to RankingUtil.key2ctmKV, together with the view model's _valueNamesUnit
        /// and category.
        /// </summary>
        [Serializable]
        internal sealed class ValueNamesSelector : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeRankingKantanVM @this;
            internal ValueNamesSelector(HomeRankingKantanVM @this) { this.@this = @this; }

            public override IEnumerable<Tuple<string, string>>
                Invoke(Tuple<string, JObject> _arg2)
            {
                // Both tuple items and the view model fields are read on every call, so a change
                // to _valueNamesUnit or category between calls shows up in the next result.
                var key = _arg2.Item1;
                var obj = _arg2.Item2;
                var valueNames = this.@this._valueNamesUnit;
                return
                    RankingUtil.key2ctmKV<string>(valueNames, key, obj, this.@this.category);
            }
        }
        /// <summary>
        /// Lets a JToken callback feed the ranking view model's convF. Whatever convF returns is
        /// discarded, and unit is given back.
        /// </summary>
        [Serializable]
        internal sealed class ConvertToken : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeRankingKantanVM @this;
            internal ConvertToken(HomeRankingKantanVM @this) { this.@this = @this; }

            public override Unit
                Invoke(JToken jt) { this.@this.convF(jt); return null; }
        }
        [Serializable]
        internal sealed class ChangeSecTAction : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeRankingContainerVM @this;

            public override Unit
                Invoke(Unit unitVar0) { this.@this.changeSecT(); return null; }
        }
        /// <summary>
        /// Adapts a single six-item tuple into the positional arguments of
        /// ModelCommonUtil.navToDetail, keeping the tuple order: view model, section type, two
        /// strings, exchange code, string.
        /// </summary>
        [Serializable]
        internal sealed class NavigateToDetail : FSharpFunc<Tuple<SymbolSearchThemeResultVM, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string>, Unit>
        {
            [DebuggerHidden, DebuggerNonUserCode]
            internal NavigateToDetail() { }

            public override Unit
                Invoke(Tuple<SymbolSearchThemeResultVM, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> _arg6)
            {
                var vm = _arg6.Item1;
                var secT = _arg6.Item2;
                var arg3 = _arg6.Item3;
                var arg4 = _arg6.Item4;
                var exchange = _arg6.Item5;
                var arg6 = _arg6.Item6;
                ModelCommonUtil.navToDetail<SymbolSearchThemeResultVM>(vm, secT, arg3, arg4, exchange, arg6);
                return null;
            }
        }
        /// <summary>
        /// Same pattern as PostRankingMessage, but typed to ViewMessage and bound to the home view
        /// model.
        /// </summary>
        [Serializable]
        internal sealed class PostKantanMessage : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public HomeKantanVM sender;

            [DebuggerHidden, DebuggerNonUserCode]
            internal PostKantanMessage(HomeKantanVM sender) => this.sender = sender;

            public override Unit
                Invoke(ViewMessage vMsg) { GlobalDef.postVMsg<HomeKantanVM, ViewMessage>(sender, vMsg); return null; }
        }
        [Serializable]
        internal sealed partial class CreatePositionCell : FSharpFunc<KVOwner, SimplePositionListCellVM>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeKantanVM @this;
            internal CreatePositionCell(HomeKantanVM @this) { this.@this = @this; }

            /// <summary>
            /// Each cell gets the view model's postVMsg function, so messages raised by a cell go
            /// out through the home view model.
            /// </summary>
            public override SimplePositionListCellVM
                Invoke(KVOwner x) => new SimplePositionListCellVM(this.@this.postVMsg, x);
        }
        /// <summary>
        /// The event arguments are ignored. On any change (add, remove, reset) the whole cell array
        /// is rebuilt from the current list instead of being patched.
        /// </summary>
        [Serializable]
        internal sealed class OnPositionListChanged : FSharpFunc<NotifyCollectionChangedEventArgs, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeKantanVM @this;

            public override Unit
                Invoke(NotifyCollectionChangedEventArgs _arg1)
            {
                // _posListVm is cast to ListKVVM; a different runtime type throws
                // InvalidCastException here, before anything is assigned. ToArray forces the lazy
                // Map, so a new cell is created for every entry at this point. For example, a list
                // of 3 entries yields a fresh 3-element array, and none of the old cells are
                // reused.
                this.@this._posCellListSub.Value = SeqModule.ToArray<SimplePositionListCellVM>(
                        SeqModule.Map<KVOwner, SimplePositionListCellVM>(
                                new CreatePositionCell(this.@this),
                                ((ListKVVM)this.@this._posListVm).ResultList)
                        );
                // Runs only after the new array is stored in _posCellListSub.Value.
                this.@this.visibleChange();
                return null;
            }
        }
        /// <summary>
        /// Subscribes the given delegate to the collection's CollectionChanged event. Paired with
        /// RemoveCollectionChangedHandler below, it acts as the add half of an event source.
        /// </summary>
        [Serializable]
        internal sealed class AddCollectionChangedHandler : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObservableCollection<KVOwner> eventTarget;

            [DebuggerNonUserCode, DebuggerHidden]
            internal AddCollectionChangedHandler(ObservableCollection<KVOwner> eventTarget) => this.eventTarget = eventTarget;

            public override Unit
                Invoke(NotifyCollectionChangedEventHandler eventDelegate) { eventTarget.CollectionChanged += eventDelegate; return null; }
        }
        /// <summary>
        /// Unsubscribing only detaches a handler equal to one added earlier (same target object and
        /// method). A delegate newly built from another CollectionChangedBridge instance will not
        /// match and leaves the original subscription in place.
        /// </summary>
        [Serializable]
        internal sealed class RemoveCollectionChangedHandler : FSharpFunc<NotifyCollectionChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObservableCollection<KVOwner> eventTarget;

            [DebuggerNonUserCode, DebuggerHidden]
            internal RemoveCollectionChangedHandler(ObservableCollection<KVOwner> eventTarget) => this.eventTarget = eventTarget;

            public override Unit
                Invoke(NotifyCollectionChangedEventHandler eventDelegate) { eventTarget.CollectionChanged -= eventDelegate; return null; }
        }
        /// <summary>
        /// Converts the curried F# callback, object then event args, into the two-parameter shape
        /// that NotifyCollectionChangedEventHandler expects.
        /// </summary>
        [Serializable]
        [SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CollectionChangedBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;

            public CollectionChangedBridge(
                FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) => this.callback = callback;

            internal void
                Invoke(
                    object delegateArg0,
                    NotifyCollectionChangedEventArgs delegateArg1)
            {
                // InvokeFast applies both arguments in one call rather than first building the
                // partial application for the sender and then applying the args.
                FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Each call creates a new bridge and so a new delegate. Callers that later detach must
        /// keep and pass the exact delegate returned here.
        /// </summary>
        [Serializable]
        internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler>
        {
            [DebuggerHidden, DebuggerNonUserCode]
            internal CollectionChangedHandlerFactory() { }

            public override NotifyCollectionChangedEventHandler
                Invoke(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) => new NotifyCollectionChangedEventHandler(new CollectionChangedBridge(callback).Invoke);
        }
        /// <summary>
        /// The User argument is not inspected. Any user change clears the position cells to an
        /// empty array and then refreshes visibility, so positions from the previous user are not
        /// shown.
        /// </summary>
        [Serializable]
        internal sealed class OnUserChanged : FSharpFunc<User, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeKantanVM @this;

            public override Unit
                Invoke(User user)
            {
                this.@this._posCellListSub.Value = new SimplePositionListCellVM[0];
                this.@this.visibleChange();
                return null;
            }
        }
        /// <summary>
        /// Each invocation creates a new InformationViewModel and posts it as a popup message. The
        /// click argument is ignored, and the result of postVMsg is returned directly.
        /// </summary>
        [Serializable]
        internal sealed class ShowInformationPopup : FSharpFunc<object, Unit>
        {
            public HomeKantanVM @this;
            internal ShowInformationPopup(HomeKantanVM @this) { this.@this = @this; }

            public override Unit
                Invoke(object _arg2) => this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new InformationViewModel()));
        }
        /// <summary>
        /// Builds a show-web-view message for the Nyukin destination via
        /// WebViewMgr.toShowWebViewMsg and posts it through the view model.
        /// </summary>
        [Serializable]
        internal sealed class OpenNyukinWebView : FSharpFunc<object, Unit>
        {
            public HomeKantanVM @this;
            internal OpenNyukinWebView(HomeKantanVM @this) { this.@this = @this; }

            public override Unit Invoke(object _arg3)
            {
                var moveTo = CommonUtil.CapaMoveTo.Nyukin;
                return this.@this.postVMsg.Invoke(WebViewMgr.toShowWebViewMsg(moveTo));
            }
        }
        [Serializable]
        internal sealed class ThemeSearchAction : FSharpFunc<object, Unit>
        {
            public HomeKantanVM @this;
            internal ThemeSearchAction(HomeKantanVM @this) { this.@this = @this; }

            public override Unit
                Invoke(object _arg4) { this.@this.toThemeSearch(); return null; }
        }
        [Serializable]
        internal sealed class PositionListAction : FSharpFunc<object, Unit>
        {
            public HomeKantanVM @this;
            internal PositionListAction(HomeKantanVM @this) { this.@this = @this; }

            public override Unit
                Invoke(object _arg5) { this.@this.toPositionList(); return null; }
        }
        /// <summary>
        /// Predicate over ForeignSettingItem that passes when the item's Selected flag is true.
        /// </summary>
        [Serializable]
        internal sealed class IsSelectedItem : FSharpFunc<ForeignSettingItem, bool>
        {
            [DebuggerHidden, DebuggerNonUserCode]
            internal IsSelectedItem() { }

            public override bool
                Invoke(ForeignSettingItem x) => x.Selected;
        }
        /// <summary>
        /// Replaces the ranking container's Items wholesale with a list built by
        /// createRankingVmCons from the foreign-setting manager's current items. Nothing in it
        /// depends on earlier contents.
        /// </summary>
        [Serializable]
        internal sealed class RefreshRankingItems : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HomeKantanVM @this;
            internal RefreshRankingItems(HomeKantanVM @this) { this.@this = @this; }

            public override Unit
                Invoke(Unit unitVar0)
            {
                this.@this._rankingVmCons.Items = this.@this.createRankingVmCons(this.@this._foreignMgr.Items);
                return null;
            }
        }
        /// <summary>
        /// Forwards to OnActivate on the theme search view model given to the constructor.
        /// </summary>
        [Serializable]
        internal sealed class ActivateThemeSearch : FSharpFunc<Unit, Unit>
        {
            public HomeKantanThemeSearchVM vm;

            [DebuggerNonUserCode, DebuggerHidden]
            internal ActivateThemeSearch(HomeKantanThemeSearchVM vm) => this.vm = vm;

            public override Unit
                Invoke(Unit unitVar) { this.vm.OnActivate(); return null; }
        }
        /// <summary>
        /// Forwards to Reload on the theme search view model given to the constructor.
        /// </summary>
        [Serializable]
        internal sealed class ReloadThemeSearch : FSharpFunc<Unit, Unit>
        {
            public HomeKantanThemeSearchVM vm;

            [DebuggerNonUserCode, DebuggerHidden]
            internal ReloadThemeSearch(HomeKantanThemeSearchVM vm) => this.vm = vm;

            public override Unit
                Invoke(Unit unitVar) { this.vm.Reload(); return null; }
        }
        /// <summary>
        /// Continuation run on a request result. An Error value has its (type, message) pair
        /// wrapped as an RPRHttpErr, and the text from rprErrToS is shown as an alert with an "OK"
        /// button. Any other result is dropped.
        /// </summary>
        [Serializable]
        internal sealed class ShowRequestError : FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode, DebuggerHidden]
            internal ShowRequestError() { }

            public override FSharpAsync<Unit>
                Invoke(CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>> _arg1)
            {
                if (_arg1 is CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)
                {
                    var _arg2 = (CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>.Error)_arg1;
                    var errMsg = _arg2.Item.Item2;
                    var errTyp = _arg2.Item.Item1;
                    var errRPR = ReqParseRes<Tuple<string, string>>.NewRPRHttpErr(Tuple.Create(errTyp, errMsg));
                    // The alert is raised synchronously while the binder runs, not inside the
                    // async it returns.
                    ViewInteraction.showAlertImmediate(Services.rprErrToS<Tuple<string, string>>(errRPR), "OK");
                    // Both branches return the builder's Zero, an async that completes at once
                    // with unit, so the caller's async ends right after this point whether or not
                    // an error was shown.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }
        /// <summary>
        /// Sequences the request computation with its continuation. When started with an activation
        /// context, it runs computation and feeds the result to binder, like let! in an async
        /// block.
        /// </summary>
        [Serializable]
        internal sealed class BindRequestAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode, DebuggerHidden]
            internal BindRequestAsync(
                FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> computation,
                FSharpFunc<CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder)
            { this.computation = computation; this.binder = binder; }

            public override AsyncReturn
                Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>>(ctxt, this.computation, this.binder);
        }
        /// <summary>
        /// Builds the event-log request and returns an async that waits for the request result and
        /// passes it to ShowRequestError.
        /// </summary>
        [Serializable]
        internal sealed class PostEventLogAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerHidden, DebuggerNonUserCode]
            internal PostEventLogAsync() { }

            public override FSharpAsync<Unit>
                Invoke(Unit unitVar)
            {
                // The JSON body is rendered each time this runs, from the fixed three-member
                // object built by BuildEasyModeMessage.
                var str = JsonRenderUtil.renderJson(
                    BuildEasyModeMessage(null));

                // Resolves IRestRequester through the service locator by type and unboxes it to
                // that interface; an incompatible registration throws here. The request is a POST
                // to "EventLog" with an empty third argument, the rendered JSON as the body,
                // false, and null.
                var res = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<IRestRequester>(MELSALIN.Services.resolveByType(typeof(IRestRequester))).
                    Request(HttpMethod.Post, "EventLog", "", str, false, null);
                var binder = new ShowRequestError();
                // MakeAsync wraps the bind so that the ShowRequestError continuation only runs
                // when the returned async is started and the request computation yields its
                // result.
                return AsyncPrimitives.MakeAsync<Unit>(
                    new BindRequestAsync(res, binder)
                );
            }
        }
    }
}
