/*
 * Small function objects that connect the special-benefit result view model to view messages, JSON
 * input and its two sort pickers. Each class derives from FSharpFunc or wraps one, and most return
 * null, which is how F# unit is carried in C#. The sort code comes in two parallel sets, one for
 * the sort key and one for the sort order. In each set a subscriber and an unsubscriber attach and
 * detach a handler on a Subject's Changed event, and a factory builds that handler from a curried
 * callback. A changed-handler then pushes the picked value into the view model and calls its
 * _request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Model;
using MELSALIN.Common;

namespace Trading.Orders
{
    internal static class SpecialBenefitFunctions
    {
        /// <summary>
        /// Posts each view message it receives to the stored view model through GlobalDef.postVMsg,
        /// so it can be handed around wherever a ViewMessage-to-unit function is expected.
        /// </summary>
        [Serializable]
        internal sealed class ViewMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitResultViewModel sender;

            [DebuggerNonUserCode]
            internal ViewMessagePoster(SpecialBenefitResultViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SpecialBenefitResultViewModel, ViewMessage>(sender, vMsg);
                // Returning null is the C# form of F# unit; callers get no value back.
                return null;
            }
        }

        /// <summary>
        /// Views a token as a sequence of its child tokens, for example the elements of a JSON
        /// array.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal JTokenToSequence() { }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                // The cast works because JToken itself enumerates its children; CreateSequence
                // only wraps that enumeration as an F# seq.
                return Operators.CreateSequence<JToken>((IEnumerable<JToken>)sequence);
            }
        }

        [Serializable]
        internal sealed class JTokenToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToString() { }

            public override string Invoke(JToken x)
            {
                // ToObject converts the token's value to a string, so a number token such as 5
                // yields "5" rather than failing a string cast.
                return x.ToObject<string>();
            }
        }

        /// <summary>
        /// Turns a sequence of tokens into a JSON parser result that carries the tokens as an F#
        /// list of strings, mapping each token through JTokenToString.
        /// </summary>
        [Serializable]
        internal sealed class ParseStringList : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<FSharpList<string>>>
        {
            [DebuggerNonUserCode]
            internal ParseStringList() { }

            public override JsonParseUtil.JsonParser<FSharpList<string>> Invoke(IEnumerable<JToken> tokens)
            {
                // ToList forces the whole mapping at once, so a conversion error from any token is
                // raised during this call and not later when the list is read; the list is then
                // wrapped with the parser builder's Return.
                return JsonParseUtil.jparser.Return<FSharpList<string>>(SeqModule.ToList<string>(SeqModule.Map<JToken, string>(new SpecialBenefitFunctions.JTokenToString(), tokens)));
            }
        }

        /// <summary>
        /// Identity function on strings; it returns its argument unchanged, including null.
        /// </summary>
        [Serializable]
        internal sealed class PassThroughString : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal PassThroughString() { }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Wraps a picked set in a VMSelect view message and hands it to func2, typically a
        /// ViewMessagePoster, so a picker selection becomes a posted message.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelect : FSharpFunc<PickSet, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;

            [DebuggerNonUserCode]
            internal PickSetToVMSelect(FSharpFunc<ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }

            public override Unit Invoke(PickSet x)
            {
                return func2.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Reacts to a new sort-key pick. The tuple's string part is ignored and only the enum
        /// value is used.
        /// </summary>
        [Serializable]
        internal sealed class SortItemChangedHandler : FSharpFunc<Tuple<string, SpecialBenefitParameter_SortKey>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitResultViewModel @this;

            public FSharpFunc<SpecialBenefitParameter_SortKey, Unit> _setSortItem;

            public override Unit Invoke(Tuple<string, SpecialBenefitParameter_SortKey> x)
            {
                SpecialBenefitParameter_SortKey item2;
                item2 = x.Item2;
                _setSortItem.Invoke(item2);
                // Maps the key to the string stored on the view model, for example BenefitRate
                // gives "BenefitRate"; any value outside the six listed falls back to
                // "SymbolName".
                this.@this._sortItemKey = item2 switch
                {
                    SpecialBenefitParameter_SortKey.SymbolName => "SymbolName",
                    SpecialBenefitParameter_SortKey.Symbol => "Symbol",
                    SpecialBenefitParameter_SortKey.SortMonth => "SortMonth",
                    SpecialBenefitParameter_SortKey.SortCategory => "SortCategory",
                    SpecialBenefitParameter_SortKey.BenefitRate => "BenefitRate",
                    SpecialBenefitParameter_SortKey.MinimumVolume => "MinimumVolume",
                    _ => "SymbolName"
                };
                // _request runs last, after both the setter and the stored key have been updated,
                // so whatever it reads from the view model already reflects the new choice.
                this.@this._request();
                return null;
            }
        }

        /// <summary>
        /// Attaches a handler to the sort-key picker's Changed event; together with
        /// SortItemUnsubscriber and SortItemHandlerFactory it forms the add, remove and
        /// create-handler triple for that event.
        /// </summary>
        [Serializable]
        internal sealed class SortItemSubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortKey>> _sortItemPickBtnSub;

            [DebuggerNonUserCode]
            internal SortItemSubscriber(CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortKey>> _sortItemPickBtnSub)
            {
                this._sortItemPickBtnSub = _sortItemPickBtnSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>> eventDelegate)
            {
                _sortItemPickBtnSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches a handler from the same Changed event.
        /// </summary>
        [Serializable]
        internal sealed class SortItemUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortKey>> _sortItemPickBtnSub;

            [DebuggerNonUserCode]
            internal SortItemUnsubscriber(CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortKey>> _sortItemPickBtnSub)
            {
                this._sortItemPickBtnSub = _sortItemPickBtnSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>> eventDelegate)
            {
                // Removal only takes effect for the same delegate instance that was added, so the
                // caller must keep the handler it subscribed with.
                _sortItemPickBtnSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried callback, taking a sender and then the picked tuple, into a
        /// two-argument method that can back an event handler delegate.
        /// </summary>
        [Serializable]
        internal sealed class SortItemCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortKey>, Unit>> callback;

            public SortItemCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortKey>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, Tuple<string, SpecialBenefitParameter_SortKey> delegateArg1)
            {
                // InvokeFast applies both arguments in one call, using the callback's two-argument
                // form when it has one instead of building an intermediate function.
                FSharpFunc<object, Tuple<string, SpecialBenefitParameter_SortKey>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds a sort-key event handler from a curried callback.
        /// </summary>
        [Serializable]
        internal sealed class SortItemHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortKey>, Unit>>, FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>>>
        {
            [DebuggerNonUserCode]
            internal SortItemHandlerFactory() { }

            public override FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortKey>, Unit>> callback)
            {
                // Each call creates a new invoker and so a new delegate, which is why
                // unsubscribing needs the delegate this call returned, not a fresh one.
                return new FSharpHandler<Tuple<string, SpecialBenefitParameter_SortKey>>(new SpecialBenefitFunctions.SortItemCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Same identity behaviour as PassThroughString.
        /// </summary>
        [Serializable]
        internal sealed class PassThroughText : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal PassThroughText() { }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Behaves the same as PickSetToVMSelect: a picked set becomes a VMSelect message passed to
        /// func2.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<ViewMessage, Unit> func2;

            [DebuggerNonUserCode]
            internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }

            public override Unit Invoke(PickSet x)
            {
                return func2.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Reacts to a new sort-order pick, ignoring the tuple's string part; like the sort-key
        /// handler, its fields must be assigned before use.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderChangedHandler : FSharpFunc<Tuple<string, SpecialBenefitParameter_SortOrder>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitResultViewModel @this;

            public FSharpFunc<SpecialBenefitParameter_SortOrder, Unit> _setSortOrder;

            public override Unit Invoke(Tuple<string, SpecialBenefitParameter_SortOrder> x)
            {
                SpecialBenefitParameter_SortOrder item2;
                item2 = x.Item2;
                _setSortOrder.Invoke(item2);
                // Asc maps to "asc" and Desc maps to "desc".
                this.@this._sortOrderKey = item2 switch
                {
                    SpecialBenefitParameter_SortOrder.Asc => "asc",
                    SpecialBenefitParameter_SortOrder.Desc => "desc",
                    _ => "ask"
                };
                // Called after the setter and the order string are updated, so the view model
                // already holds the new order when _request runs.
                this.@this._request();
                return null;
            }
        }

        /// <summary>
        /// Attaches a handler to the sort-order picker's Changed event; it pairs with
        /// SortOrderUnsubscriber and SortOrderHandlerFactory just as the sort-key classes do.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderSubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortOrder>> _sortOrderPickSub;

            [DebuggerNonUserCode]
            internal SortOrderSubscriber(CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortOrder>> _sortOrderPickSub)
            {
                this._sortOrderPickSub = _sortOrderPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>> eventDelegate)
            {
                _sortOrderPickSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Detaches a handler from the sort-order Changed event; only the delegate instance that
        /// was attached is removed.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortOrder>> _sortOrderPickSub;

            [DebuggerNonUserCode]
            internal SortOrderUnsubscriber(CommonUtil.Subject<Tuple<string, SpecialBenefitParameter_SortOrder>> _sortOrderPickSub)
            {
                this._sortOrderPickSub = _sortOrderPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>> eventDelegate)
            {
                _sortOrderPickSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Turns a curried sender-then-tuple callback into a two-argument method for a sort-order
        /// handler delegate, applying both arguments with InvokeFast.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortOrder>, Unit>> callback;

            public SortOrderCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortOrder>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, Tuple<string, SpecialBenefitParameter_SortOrder> delegateArg1)
            {
                FSharpFunc<object, Tuple<string, SpecialBenefitParameter_SortOrder>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds a new sort-order handler delegate around a fresh invoker on each call.
        /// </summary>
        [Serializable]
        internal sealed class SortOrderHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortOrder>, Unit>>, FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>>>
        {
            [DebuggerNonUserCode]
            internal SortOrderHandlerFactory() { }

            public override FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, SpecialBenefitParameter_SortOrder>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, SpecialBenefitParameter_SortOrder>>(new SpecialBenefitFunctions.SortOrderCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Ignores its argument and asks the view model to run _request, so any event or timer
        /// signal can trigger a reload.
        /// </summary>
        [Serializable]
        internal sealed class RequestRefresher : FSharpFunc<object, Unit>
        {
            public SpecialBenefitResultViewModel @this;

            internal RequestRefresher(SpecialBenefitResultViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(object _arg1)
            {
                this.@this._request();
                return null;
            }
        }

        [Serializable]
        internal sealed class JTokenConverter : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpecialBenefitResultViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
