/*
 * Function objects for an indicator view model. Each one holds its captured values in public
 * fields and does one small step when invoked. Picks flow in two ways: a PickSet becomes a
 * VMSelect view message posted through a captured poster, while country and period picks are
 * stored on the view model, which then rebuilds its request parameters and reactivates. For each
 * pick kind, the subscribe, unsubscribe and handler-factory classes together describe an event
 * over a Subject's Changed event, and turn curried callbacks into delegates. The rest test or flag
 * users, hand work to GlobalDef.beginInvokeOnMainThread, and pass JSON tokens to the view model's
 * converter.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    static class IndicatorViewClosures
    {
        /// <summary>
        /// Binds a view model as sender so a one-argument function can post view messages through
        /// GlobalDef.postVMsg; returning null is how F# unit is represented, so callers get no
        /// value back.
        /// </summary>
        [Serializable]
        internal sealed class IndicatorPostMessageFunc : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IndicatorViewModel sender;
            [DebuggerNonUserCode]
            internal IndicatorPostMessageFunc(IndicatorViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<IndicatorViewModel, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Returns its argument unchanged, null included, for places that need a string-mapping
        /// function but no change to the string.
        /// </summary>
        [Serializable]
        internal sealed class IdentityStringFunc : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal IdentityStringFunc()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Wraps a picked PickSet in a VMSelect view message and forwards it to the captured
        /// poster, returning the poster's unit result; with an IndicatorPostMessageFunc as poster,
        /// the pick ends up in GlobalDef.postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectFunc : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectFunc(FSharpFunc<ViewMessage, Unit> _postVMsg)
            {
                this.postVMsg = _postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Handles a country pick given as a (string, int) pair, of which only Item2 is used: for
        /// the pick ("a", 3), _countryKbn becomes 3.
        /// </summary>
        [Serializable]
        internal sealed class CountryPickHandler : FSharpFunc<Tuple<string, int>, Unit>
        {
            /// <summary>
            /// The view model whose _countryKbn is written; the two refresh calls go through that
            /// view model's own reference cell rather than through this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IndicatorViewModel @this;

            public override Unit Invoke(Tuple<string, int> tupledArg)
            {
                int num = tupledArg.Item2;
                // The number is stored first, so UpdateReqParam and OnActivate both run with the
                // new value already in place.
                this.@this._countryKbn = num;
                // CheckThis throws if the reference cell still holds null, so this handler must
                // not fire before the cell is filled.
                CheckThis<IndicatorViewModel>(this.@this.@this.contents).UpdateReqParam();
                ((ViewModelBase)CheckThis<IndicatorViewModel>(this.@this.@this.contents)).OnActivate();
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the captured Subject's Changed event;
        /// CountryPickUnsubscribeFunc is the matching removal.
        /// </summary>
        [Serializable]
        internal sealed class CountryPickSubscribeFunc : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> _countryPickSub;
            [DebuggerNonUserCode]
            internal CountryPickSubscribeFunc(CommonUtil.Subject<Tuple<string, int>> __countryPickSub)
            {
                this._countryPickSub = __countryPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                this._countryPickSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from the Subject's Changed event; delegate removal only detaches a
        /// delegate equal to one added earlier, so the caller must pass back the exact delegate it
        /// subscribed.
        /// </summary>
        [Serializable]
        internal sealed class CountryPickUnsubscribeFunc : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> _countryPickSub;
            [DebuggerNonUserCode]
            internal CountryPickUnsubscribeFunc(CommonUtil.Subject<Tuple<string, int>> __countryPickSub)
            {
                this._countryPickSub = __countryPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                this._countryPickSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried callback (object first, then the pair) and exposes it as a two-argument
        /// method that a FSharpHandler delegate can point at.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class CountryPickCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback;
            public CountryPickCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> _callback)
            {
                this.callback = _callback;
            }

            internal void Invoke(object delegateArg0, Tuple<string, int> delegateArg1)
            {
                // InvokeFast passes both arguments in one call when the callback accepts two at
                // once; otherwise it applies them one after the other.
                FSharpFunc<object, Tuple<string, int>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Makes a new delegate for each callback by wrapping it in a fresh
        /// CountryPickCallbackInvoker, so two calls with the same callback give delegates with
        /// different targets that do not match each other for removal.
        /// </summary>
        [Serializable]
        internal sealed class CountryPickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>>, FSharpHandler<Tuple<string, int>>>
        {
            [DebuggerNonUserCode]
            internal CountryPickHandlerFactory()
            {
            }

            public override FSharpHandler<Tuple<string, int>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, int>>(new CountryPickCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Like IdentityStringFunc, hands back the argument as is.
        /// </summary>
        [Serializable]
        internal sealed class StringPassThroughFunc : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringPassThroughFunc()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Same forwarding as PickSetSelectFunc: the PickSet goes out as a VMSelect message.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            [DebuggerNonUserCode]
            internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> _postVMsg)
            {
                this.postVMsg = _postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Handles a period pick given as a (string, string) pair, of which only Item2 is kept: for
        /// ("a", "b"), _period becomes "b".
        /// </summary>
        [Serializable]
        internal sealed class PeriodPickHandler : FSharpFunc<Tuple<string, string>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IndicatorViewModel @this;

            public override Unit Invoke(Tuple<string, string> tupledArg)
            {
                string text = tupledArg.Item2;
                // Stored before the refresh calls so they run after the new period is set;
                // CheckThis throws if the cell is still null.
                this.@this._period = text;
                CheckThis<IndicatorViewModel>(this.@this.@this.contents).UpdateReqParam();
                ((ViewModelBase)CheckThis<IndicatorViewModel>(this.@this.@this.contents)).OnActivate();
                return null;
            }
        }

        /// <summary>
        /// Adds a handler to the period Subject's Changed event; PeriodPickUnsubscribeFunc is the
        /// matching removal.
        /// </summary>
        [Serializable]
        internal sealed class PeriodPickSubscribeFunc : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, string>> _periodPickSub;
            [DebuggerNonUserCode]
            internal PeriodPickSubscribeFunc(CommonUtil.Subject<Tuple<string, string>> __periodPickSub)
            {
                this._periodPickSub = __periodPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._periodPickSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes only a delegate equal to one added before, so the delegate from subscription
        /// must be kept and passed back here.
        /// </summary>
        [Serializable]
        internal sealed class PeriodPickUnsubscribeFunc : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, string>> _periodPickSub;
            [DebuggerNonUserCode]
            internal PeriodPickUnsubscribeFunc(CommonUtil.Subject<Tuple<string, string>> __periodPickSub)
            {
                this._periodPickSub = __periodPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._periodPickSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Exposes a curried (object, then pair) callback as a two-argument method for a
        /// FSharpHandler delegate.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class PeriodPickCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;
            public PeriodPickCallbackInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> _callback)
            {
                this.callback = _callback;
            }

            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1)
            {
                FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Each call wraps the callback in a new PeriodPickCallbackInvoker, so the delegates it
        /// returns are distinct even for the same callback.
        /// </summary>
        [Serializable]
        internal sealed class PeriodPickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal PeriodPickHandlerFactory()
            {
            }

            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, string>>(new PeriodPickCallbackInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Returns true when the given user differs from the captured x under F# generic equality,
        /// and false when they are equal; Equals is called on x, so x must be non-null.
        /// </summary>
        [Serializable]
        internal sealed class UserNotEqualPredicate : FSharpFunc<User, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public User x;
            [DebuggerNonUserCode]
            internal UserNotEqualPredicate(User _x)
            {
                this.x = _x;
            }

            public override bool Invoke(User y)
            {
                return !this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Runs func1 on a user and passes the bool it returns to setCanUse; with a
        /// UserNotEqualPredicate capturing user u as func1, invoking with u calls setCanUse(false)
        /// and any other user gives setCanUse(true).
        /// </summary>
        [Serializable]
        internal sealed class UserCanUseSetter : FSharpFunc<User, Unit>
        {
            public FSharpFunc<bool, Unit> setCanUse;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<User, bool> func1;
            [DebuggerNonUserCode]
            internal UserCanUseSetter(FSharpFunc<bool, Unit> _setCanUse, FSharpFunc<User, bool> _func1)
            {
                this.setCanUse = _setCanUse;
                this.func1 = _func1;
            }

            public override Unit Invoke(User x)
            {
                return this.setCanUse.Invoke(this.func1.Invoke(x));
            }
        }

        /// <summary>
        /// Passes the given unit function to GlobalDef.beginInvokeOnMainThread and returns unit
        /// without calling f itself.
        /// </summary>
        [Serializable]
        internal sealed class MainThreadInvokeFunc : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal MainThreadInvokeFunc()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Forwards each JSON token to the view model's convF, discarding its result.
        /// </summary>
        [Serializable]
        internal sealed class JsonConvertHandler : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IndicatorViewModel @this;
            [DebuggerNonUserCode]
            internal JsonConvertHandler(IndicatorViewModel @this)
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
