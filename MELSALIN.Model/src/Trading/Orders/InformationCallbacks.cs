/*
 * Wraps view model members from the information and forced-notification screens as F# function
 * values, so that F# code can take them as callbacks, event wiring or async steps. Most classes
 * hold one view model in a public field, pass Invoke on to one of its methods and return null,
 * which is how F# unit appears in C#. Marking a notification read runs from RequestReadNotifyFunc
 * to a REST POST, then through BindResultAsync into ReadNotifyResultHandler, which reloads lists
 * or shows an alert. The subscribe, unsubscribe and handler-factory classes connect curried
 * callbacks to the Changed event of a Subject. Classes with no constructor must have their fields
 * assigned before Invoke is called, or Invoke throws NullReferenceException.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System;
using System.Net.Http;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.Services;

namespace Trading.Orders
{
    static class InformationCallbacks
    {
        /// <summary>
        /// Sends each message it is given to GlobalDef.postVMsg, with the InformationDetailVM
        /// captured at construction as the sender.
        /// </summary>
        [Serializable]
        internal sealed class PostDetailMessageHandler : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public InformationDetailVM sender;

            [DebuggerNonUserCode]
            internal PostDetailMessageHandler(InformationDetailVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(object vMsg)
            {
                GlobalDef.postVMsg<InformationDetailVM, object>(this.sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed class DetailInfoFactory : FSharpFunc<KVOwner, VMInfo>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationDetailContainerVM @this;

            public override VMInfo Invoke(KVOwner kv)
            {
                return this.@this.makeInfoDetailVM(kv);
            }
        }

        /// <summary>
        /// Holds no state and calls OnDeactivate on whatever container it is given, reached through
        /// its ViewModelBase type, so one shared instance works for any number of containers.
        /// </summary>
        [Serializable]
        internal sealed class DeactivateViewAction : FSharpFunc<ViewContainerVM, Unit>
        {
            [DebuggerNonUserCode]
            internal DeactivateViewAction()
            {
            }

            public override Unit Invoke(ViewContainerVM vm)
            {
                ((ViewModelBase)vm).OnDeactivate();
                return null;
            }
        }

        /// <summary>
        /// Ignores the optional JToken and builds a fresh InformationDetailVM from the captured kv.
        /// isIndividual and onReadF are read from the container on each call, so later changes to
        /// them show up in view models created afterwards.
        /// </summary>
        [Serializable]
        internal sealed class CreateDetailViewModelFunc : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationDetailContainerVM @this;

            public KVOwner kv;

            public override ViewModelBase Invoke(FSharpOption<JToken> _arg1)
            {
                return new InformationDetailVM(this.kv, this.@this.isIndividual, this.@this.onReadF);
            }
        }

        /// <summary>
        /// Same forwarding as PostDetailMessageHandler, but typed for ViewMessage and for an
        /// InformationViewModel sender.
        /// </summary>
        [Serializable]
        internal sealed class PostInfoMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel sender;

            [DebuggerNonUserCode]
            internal PostInfoMessageHandler(InformationViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<InformationViewModel, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed class ClearResultListAction : FSharpFunc<User, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel @this;

            public override Unit Invoke(User _arg2)
            {
                this.@this.@this.contents.ResultList.Clear();
                return null;
            }
        }

        /// <summary>
        /// Passes the given unit function to GlobalDef.beginInvokeOnMainThread and returns unit
        /// right away, so that thread handling lives in one place.
        /// </summary>
        [Serializable]
        internal sealed class BeginMainThreadInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal BeginMainThreadInvoker()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Passes each AllOrIndividual value on to infoTypeChanged on the captured
        /// InformationViewModel.
        /// </summary>
        [Serializable]
        internal sealed class InfoTypeChangedHandler : FSharpFunc<AllOrIndividual, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel @this;

            public override Unit Invoke(AllOrIndividual x)
            {
                this.@this.infoTypeChanged<AllOrIndividual>(x);
                return null;
            }
        }

        /// <summary>
        /// Attaches a given handler to the Changed event of the captured Subject. A handler
        /// attached twice is invoked twice, because .NET multicast delegates keep duplicates.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeChangedHandler : FSharpFunc<FSharpHandler<AllOrIndividual>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<AllOrIndividual> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeChangedHandler(CommonUtil.Subject<AllOrIndividual> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<AllOrIndividual> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches a handler from the same Subject. Removal only matches a delegate equal to one
        /// that was added, meaning same target and method. A new delegate made by
        /// ChangedHandlerFactory for the same callback has a new adapter as its target, so it does
        /// not remove the earlier one.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeChangedHandler : FSharpFunc<FSharpHandler<AllOrIndividual>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public CommonUtil.Subject<AllOrIndividual> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeChangedHandler(CommonUtil.Subject<AllOrIndividual> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<AllOrIndividual> eventDelegate)
            {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback, taking sender then value, into a two-argument method that can
        /// back an FSharpHandler delegate.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [SpecialName]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class ChangedCallbackAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<AllOrIndividual, Unit>> callback;

            public ChangedCallbackAdapter(FSharpFunc<object, FSharpFunc<AllOrIndividual, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, AllOrIndividual delegateArg1)
            {
                // InvokeFast applies both arguments in one call. It takes the direct two-argument
                // path when the callback object supports it, and otherwise invokes twice, first
                // with the sender and then with the value.
                FSharpFunc<object, AllOrIndividual>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Turns a curried callback into an FSharpHandler. Each call allocates a new adapter, so
        /// two calls with the same callback return delegates that are not equal.
        /// </summary>
        [Serializable]
        internal sealed class ChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<AllOrIndividual, Unit>>, FSharpHandler<AllOrIndividual>>
        {
            [DebuggerNonUserCode]
            internal ChangedHandlerFactory()
            {
            }

            public override FSharpHandler<AllOrIndividual> Invoke(FSharpFunc<object, FSharpFunc<AllOrIndividual, Unit>> callback)
            {
                return new FSharpHandler<AllOrIndividual>(new InformationCallbacks.ChangedCallbackAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Marks an item read in InformationViewModel. It unpacks the (id, unit) pair and calls
        /// _updRead with the captured isIndiOpt and the id.
        /// </summary>
        [Serializable]
        internal sealed class UpdateReadTupleHandler : FSharpFunc<Tuple<string, Unit>, Unit>
        {
            public InformationViewModel @this;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpOption<bool> isIndiOpt;

            internal UpdateReadTupleHandler(InformationViewModel @this, FSharpOption<bool> isIndiOpt)
            {
                this.@this = @this;
                this.isIndiOpt = isIndiOpt;
            }

            public override Unit Invoke(Tuple<string, Unit> tupledArg)
            {
                string item = tupledArg.Item1;
                Unit item2 = tupledArg.Item2;
                // The unit half of the pair is not passed on. Null stands in as the trailing unit
                // argument.
                this.@this._updRead(this.isIndiOpt, item, null);
                return null;
            }
        }

        /// <summary>
        /// Applies the second string to a function that has already been given its first string.
        /// </summary>
        [Serializable]
        internal sealed class StringComposeFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> innerFunction;

            [DebuggerNonUserCode]
            internal StringComposeFunc(FSharpFunc<string, string> innerFunction)
            {
                this.innerFunction = innerFunction;
            }

            public override string Invoke(string arg20)
            {
                return this.innerFunction.Invoke(arg20);
            }
        }

        /// <summary>
        /// Wraps a curried two-string function. Invoke with the first string asks outerFunction for
        /// a partly applied function and wraps it in StringComposeFunc. For example,
        /// wrapper.Invoke("a").Invoke("b") gives the same string as
        /// outerFunction.Invoke("a").Invoke("b").
        /// </summary>
        [Serializable]
        internal sealed class StringComposeCurried : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> outerFunction;

            [DebuggerNonUserCode]
            internal StringComposeCurried(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
            {
                this.outerFunction = outerFunction;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> impl = this.outerFunction.Invoke(arg10);
                return new StringComposeFunc(impl);
            }
        }

        /// <summary>
        /// Passes each JToken to convF on the captured InformationViewModel and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class ConvertTokenHandler : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel @this;

            internal ConvertTokenHandler(InformationViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Returns Zero from the default async builder, an async that does nothing and completes
        /// with unit. It forms the delayed tail after the lists are requested again.
        /// </summary>
        [Serializable]
        internal sealed class EmptyAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal EmptyAsyncFunc()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns the same captured async every time. This makes it
        /// a fixed continuation for BindAsyncActivation.
        /// </summary>
        [Serializable]
        internal sealed class ConstantAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ConstantAsyncFunc(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Body of an async that first runs computation1 in the given activation context, then
        /// passes its unit result to part2 and runs the async it returns.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal BindAsyncActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        /// <summary>
        /// Handles the reply to a read-notification request. A reply that parses and carries code
        /// "0" triggers reloads through _iMgr. Any other reply shows an alert with an OK button.
        /// Every branch returns an async that completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class ReadNotifyResultHandler : FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel @this;

            public FSharpOption<bool> isIndiOpt;

            internal ReadNotifyResultHandler(InformationViewModel @this, FSharpOption<bool> isIndiOpt)
            {
                this.@this = @this;
                this.isIndiOpt = isIndiOpt;
            }

            public override FSharpAsync<Unit> Invoke(ResultCommon<JToken, Tuple<ReqErrType, string>> _arg1)
            {
                // parseReqRes runs resultParser over the raw result. On success the payload is a
                // pair: a status code, then a message.
                ReqParseRes<Tuple<string, string>> reqParseRes = Services.parseReqRes<Tuple<string, string>, JToken>(ModelCommonUtil.resultParser, _arg1);
                if (reqParseRes is ReqParseRes<Tuple<string, string>>.RPRSuccess)
                {
                    var aa=  (ReqParseRes<Tuple<string, string>>.RPRSuccess)reqParseRes;
                    string item = aa.item.Item1;
                    string item2 = aa.item.Item2;
                    // Only an exact, ordinal match with "0" counts as success. A code such as
                    // "00", "1" or " 0" goes to the alert, which shows the message item.
                    if (string.Equals(item, "0"))
                    {
                        FSharpAsync<Unit> computation3;
                        // A null FSharpOption is F#'s None, so this test means Some. Some true
                        // reloads only the individual list and Some false only the full list. None
                        // reloads both, the full list first.
                        if((object)isIndiOpt != null)
                        {
                            FSharpOption<bool> isIndiOpt2 = isIndiOpt;
                            if (isIndiOpt2.Value)
                            {
                                this.@this._iMgr.reqIndi();
                            }
                            else
                            {
                                this.@this._iMgr.reqAll();
                            }
                            // The reloads have already been requested by the time the returned
                            // async exists. They happen when the reply is handled, not when that
                            // async runs.
                            computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        else
                        {
                            this.@this._iMgr.reqAll();
                            this.@this._iMgr.reqIndi();
                            computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        FSharpAsync<Unit> computation2 = computation3;
                        // The result runs the already completed computation3 and then the delayed
                        // empty async. For a caller it just completes with unit once the reloads
                        // have been issued.
                        FSharpAsync<Unit> computation4 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new EmptyAsyncFunc());
                        FSharpFunc<Unit, FSharpAsync<Unit>> part = new ConstantAsyncFunc(computation4);
                        return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncActivation(computation2, part));
                    }
                    // The server answered but with a non-zero code, so its message is shown as it
                    // stands.
                    ViewInteraction.showAlertImmediate(item2, "OK");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // The reply could not be parsed as success, so rprErrToS turns the failure into
                // the alert text.
                ViewInteraction.showAlertImmediate(Services.rprErrToS<Tuple<string, string>>(reqParseRes), "OK");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Body of an async that runs the REST request, then passes its result to binder and
        /// continues with the async the binder returns.
        /// </summary>
        [Serializable]
        internal sealed class BindResultAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindResultAsync(FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, ResultCommon<JToken, Tuple<ReqErrType, string>>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Async body that marks the notification with the given id as read. It renders
        /// getReadJson(id) to a JSON string and posts it to the ReadNotifyContents endpoint. The
        /// reply goes to ReadNotifyResultHandler along with the same isIndiOpt.
        /// </summary>
        [Serializable]
        internal sealed class RequestReadNotifyFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public InformationViewModel @this;

            public FSharpOption<bool> isIndiOpt;

            public string id;

            internal RequestReadNotifyFunc(InformationViewModel @this, FSharpOption<bool> isIndiOpt, string id)
            {
                this.@this = @this;
                this.isIndiOpt = isIndiOpt;
                this.id = id;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                string body = JsonRenderUtil.renderJson(this.@this.getReadJson(this.id));
                // The requester is looked up from the service container on every call instead of
                // being stored in this object. The cast throws InvalidCastException if the
                // registered object is not an IRestRequester.
                FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation = ((IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester))).Request(HttpMethod.Post, "ReadNotifyContents", "", body, false, (FSharpOption<bool>)null);
                FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder = new ReadNotifyResultHandler(this.@this, this.isIndiOpt);
                return AsyncPrimitives.MakeAsync<Unit>(new BindResultAsync(computation, binder));
            }
        }

        /// <summary>
        /// Same forwarding as PostInfoMessageHandler, with the captured ForceNotifyVM as the
        /// sender.
        /// </summary>
        [Serializable]
        internal sealed class PostForceNotifyMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public ForceNotifyVM sender;

            [DebuggerNonUserCode]
            internal PostForceNotifyMessageHandler(ForceNotifyVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<ForceNotifyVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Unpacks the (id, unit) pair and calls UpdRead on ForceNotifyVM. Unlike
        /// UpdateReadTupleHandler, it passes no isIndiOpt, so which list is affected is left to
        /// ForceNotifyVM.
        /// </summary>
        [Serializable]
        internal sealed class UpdateReadTupleForceHandler : FSharpFunc<Tuple<string, Unit>, Unit>
        {
            public ForceNotifyVM @this;

            internal UpdateReadTupleForceHandler(ForceNotifyVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Tuple<string, Unit> tupledArg)
            {
                string item = tupledArg.Item1;
                Unit item2 = tupledArg.Item2;
                this.@this.UpdRead(item, null);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and closes the captured ForceNotifyVM, so it can be bound to any
        /// command or event that passes a parameter.
        /// </summary>
        [Serializable]
        internal sealed class CloseForceNotifyHandler : FSharpFunc<object, Unit>
        {
            public ForceNotifyVM @this;

            internal CloseForceNotifyHandler(ForceNotifyVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg3)
            {
                this.@this.close();
                return null;
            }
        }

        /// <summary>
        /// Tells whether an owner is read from its IsRead entry. bool.Parse accepts "True" or
        /// "False" in any letter case, with white space around it allowed. It throws
        /// FormatException for other text such as "1" or "yes".
        /// </summary>
        [Serializable]
        internal sealed class IsReadPredicate : FSharpFunc<KVOwner, bool>
        {
            [DebuggerNonUserCode]
            internal IsReadPredicate()
            {
            }

            public override bool Invoke(KVOwner kvo)
            {
                return bool.Parse(kvo.KeyValues["IsRead"]);
            }
        }

        /// <summary>
        /// Applies the second int to a function that has already been given its first int.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringFunc : FSharpFunc<int, string>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> innerFunction;

            [DebuggerNonUserCode]
            internal IntToStringFunc(FSharpFunc<int, string> innerFunction)
            {
                this.innerFunction = innerFunction;
            }

            public override string Invoke(int arg20)
            {
                return this.innerFunction.Invoke(arg20);
            }
        }

        /// <summary>
        /// Int version of StringComposeCurried. wrapper.Invoke(3).Invoke(4) gives the same string
        /// as outerFunction.Invoke(3).Invoke(4), and each first call allocates a new
        /// IntToStringFunc.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringCurried : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> outerFunction;

            [DebuggerNonUserCode]
            internal IntToStringCurried(FSharpFunc<int, FSharpFunc<int, string>> outerFunction)
            {
                this.outerFunction = outerFunction;
            }

            public override FSharpFunc<int, string> Invoke(int arg10)
            {
                FSharpFunc<int, string> impl = this.outerFunction.Invoke(arg10);
                return new IntToStringFunc(impl);
            }
        }

        /// <summary>
        /// Passes each JToken to convF on the captured ForceNotifyVM and returns unit, in the same
        /// way ConvertTokenHandler does for InformationViewModel.
        /// </summary>
        [Serializable]
        internal sealed class ConvertForceNotifyToken : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public ForceNotifyVM @this;

            internal ConvertForceNotifyToken(ForceNotifyVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
