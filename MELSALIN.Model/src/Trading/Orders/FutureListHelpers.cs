/*
 * Wraps operations of the future list and future list detail view models as FSharpFunc and
 * FSharpTypeFunc objects, so they can be passed around as F# function values. Most wrappers keep a
 * view model or a function in a public field set by the constructor. On Invoke, they unpack their
 * tuple argument and forward it to one call, either on that object or on a GlobalDef,
 * FutureListUtil or OrderTypeSeleUtil static helper. The symbol-pair path runs from
 * PairFuncSpecializer or KVOwnerPairAdapter into CreateSymbolPairs, which reads two entries from
 * an owner's KeyValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    /// <summary>
    /// Holds the shared CreateSymbolPairs routine and the nested function classes; the only state
    /// is the fields each nested instance captures in its constructor.
    /// </summary>
    internal static class FutureListHelpers
    {
        /// <summary>
        /// Builds a two-element sequence of name/value pairs from the owner in the middle of the
        /// tuple, ignoring the key and the JObject. It indexes KeyValues with "SymbolName" and then
        /// "NumberOfDecimals", and the result keeps that order. For example, an owner whose
        /// KeyValues map SymbolName to "ABC" and NumberOfDecimals to "2" yields
        /// ("SymbolName","ABC") then ("NumberOfDecimals","2"). TKey is left free so the same
        /// routine serves any key type.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<System.Tuple<string, string>> CreateSymbolPairs<TKey>(System.Tuple<TKey, MELSALIN.Model.IKVOwner, Newtonsoft.Json.Linq.JObject> tupledArg)
        {
            MELSALIN.Model.IKVOwner owner = tupledArg.Item2;
            // The pairs are consed onto an empty FSharpList, so both lookups run here when the
            // method is called, not later when the sequence is enumerated. CreateSequence then
            // exposes that list as an IEnumerable.
            return Microsoft.FSharp.Core.Operators.CreateSequence<System.Tuple<string, string>>(Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, string>>.Cons(new System.Tuple<string, string>("SymbolName", owner.KeyValues["SymbolName"]), Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, string>>.Cons(new System.Tuple<string, string>("NumberOfDecimals", owner.KeyValues["NumberOfDecimals"]), Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, string>>.Empty)));
        }

        /// <summary>
        /// Function value that posts view messages for a FutureListDetailViewModel; the view model
        /// is captured once at construction and serves as the sender of every message.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListDetailPoster : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Hidden from debugger variable windows, but still a public field that Invoke reads on
            /// every call.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListDetailViewModel sender;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FutureListDetailPoster(MELSALIN.Model.FutureListDetailViewModel sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Forwards the message unchanged to GlobalDef.postVMsg, with the captured view model
            /// as the first argument.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.FutureListDetailViewModel, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
                // F# represents its unit value as null, so null is the normal Unit result here and
                // in the other Unit-returning Invoke methods below.
                return null;
            }
        }

        /// <summary>
        /// Function of unit, so it can be stored where an F# unit-to-unit function is expected and
        /// run later to make the captured detail view model load its detail.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListDetailRequester : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            internal FutureListDetailRequester(MELSALIN.Model.FutureListDetailViewModel @this)
            {
                this.@this = @this;
            }
            public MELSALIN.Model.FutureListDetailViewModel @this;


            /// <summary>
            /// The unit argument carries no data; each call triggers exactly one LoadDetail on the
            /// same view model.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                this.@this.LoadDetail();
                return null;
            }
        }

        /// <summary>
        /// Adapts the detail view model's convF to a JToken-to-Unit function; each token is passed
        /// through as received, with no checks here.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListDetailConvFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            internal FutureListDetailConvFHandler(MELSALIN.Model.FutureListDetailViewModel @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListDetailViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Same shape as FutureListDetailConvFHandler, but each token is routed to convpF instead
        /// of convF.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListDetailConvpFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            internal FutureListDetailConvpFHandler(MELSALIN.Model.FutureListDetailViewModel @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListDetailViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }

        /// <summary>
        /// Counterpart of FutureListDetailPoster for FutureListViewModel: every message goes to
        /// GlobalDef.postVMsg with the captured list view model as sender.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListPoster : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListViewModel sender;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FutureListPoster(MELSALIN.Model.FutureListViewModel sender)
            {
                this.sender = sender;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.FutureListViewModel, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Predicate that is true for any user that does not equal the captured user x.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class UserNotEqualHandler : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.User x;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal UserNotEqualHandler(MELSALIN.Model.User x)
            {
                this.x = x;
            }

            public override bool Invoke(MELSALIN.Model.User y)
            {
                // Comparison goes through User's Equals overload that takes an IEqualityComparer,
                // passing the F# generic comparer, so the outcome depends on how User defines that
                // overload. Equals is called on x, so x must be non-null.
                return !x.Equals(y, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Composes two functions: for a user it evaluates predicate and hands the resulting bool
        /// to setCanUse. With a UserNotEqualHandler as predicate, for example, setCanUse receives
        /// false for the captured user and true for any other user.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class UserCanUseSetter : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, Microsoft.FSharp.Core.Unit>
        {
            public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanUse;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool> predicate;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal UserCanUseSetter(Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanUse, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool> predicate)
            {
                this.setCanUse = setCanUse;
                this.predicate = predicate;
            }

            /// <summary>
            /// Runs predicate first and setCanUse second; setCanUse's Unit result is returned as
            /// is.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.User x)
            {
                return setCanUse.Invoke(predicate.Invoke(x));
            }
        }

        /// <summary>
        /// Stateless function that takes a unit-to-unit function and passes it to
        /// GlobalDef.beginInvokeOnMainThread, so callers can supply that helper wherever an F#
        /// function of this shape is expected.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class MainThreadInvoker : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal MainThreadInvoker()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> f)
            {
                // Returns as soon as beginInvokeOnMainThread returns; whether f has already run by
                // then is decided by that helper.
                MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Reacts to an exchange choice on the captured FutureListViewModel; the string in the
        /// tuple is ignored and only the ExchangeCode is used.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class ExchangeChangeHandler : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit>
        {
            internal ExchangeChangeHandler(MELSALIN.Model.FutureListViewModel @this)
            {
                this.@this = @this;
            }
            public MELSALIN.Model.FutureListViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode> tupledArg)
            {
                MELSALIN.Model.BaseDef.ExchangeCode exchange = tupledArg.Item2;
                // The steps run in a fixed order: _exchange is set first, then UpdateReqParam,
                // then ResultList is emptied, and LoadList is called last. This way, anything
                // UpdateReqParam derives from _exchange is in place before loading starts.
                this.@this._exchange = exchange;
                this.@this.UpdateReqParam();
                // Clearing before LoadList means rows from the previous exchange are gone when the
                // new load begins.
                this.@this.ResultList.Clear();
                this.@this.LoadList();
                return null;
            }
        }

        /// <summary>
        /// Wraps another int-to-string function and forwards each number to it unchanged, adding
        /// only an extra layer.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class PartialIntToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, string>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<int, string> InnerFunc;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PartialIntToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(int number)
            {
                return InnerFunc.Invoke(number);
            }
        }

        /// <summary>
        /// Maps a string to a function from int to string: the string is applied to OuterFunc, and
        /// the function it returns is wrapped.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class CurriedStringToIntFunc : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, string>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, string>> OuterFunc;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CurriedStringToIntFunc(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, string>> outerFunc)
            {
                this.OuterFunc = outerFunc;
            }

            public override Microsoft.FSharp.Core.FSharpFunc<int, string> Invoke(string text)
            {
                Microsoft.FSharp.Core.FSharpFunc<int, string> inner = OuterFunc.Invoke(text);
                // Each call allocates a new PartialIntToStringFunc around the inner function, so
                // two calls with the same text give distinct wrapper objects even when OuterFunc
                // returns the same inner function.
                return new FutureListHelpers.PartialIntToStringFunc(inner);
            }
        }

        /// <summary>
        /// Unpacks an int pair and calls registF on the captured FutureListViewModel with the two
        /// values in tuple order: Item1 first, Item2 second.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class RegisterFutureHandler : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, Microsoft.FSharp.Core.Unit>
        {
            internal RegisterFutureHandler(MELSALIN.Model.FutureListViewModel @this)
            {
                this.@this = @this;
            }
            public MELSALIN.Model.FutureListViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<int, int> tupledArg)
            {
                int first = tupledArg.Item1;
                int second = tupledArg.Item2;
                this.@this.registF(first, second);
                return null;
            }
        }

        /// <summary>
        /// Generic function value: each Specialize call makes a fresh PairFuncWrapper for the
        /// requested key type, so one instance can serve tuples keyed by any type.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class PairFuncSpecializer : Microsoft.FSharp.Core.FSharpTypeFunc
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PairFuncSpecializer()
            {
            }

            /// <summary>
            /// The result is typed as object, so a caller has to cast it to the FSharpFunc from a
            /// (TKey, IKVOwner, JObject) tuple to a pair sequence before invoking it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override object Specialize<TKey>()
            {
                return new FutureListHelpers.PairFuncWrapper<TKey>(this);
            }
        }

        /// <summary>
        /// Typed function produced by PairFuncSpecializer; invoking it runs CreateSymbolPairs for
        /// its TKey.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class PairFuncWrapper<TKey> : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<TKey, MELSALIN.Model.IKVOwner, Newtonsoft.Json.Linq.JObject>, System.Collections.Generic.IEnumerable<System.Tuple<string, string>>>
        {
            /// <summary>
            /// Holds the specializer that created this wrapper.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FutureListHelpers.PairFuncSpecializer Specializer;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PairFuncWrapper(FutureListHelpers.PairFuncSpecializer specializer)
            {
                Specializer = specializer;
            }

            public override System.Collections.Generic.IEnumerable<System.Tuple<string, string>> Invoke(System.Tuple<TKey, MELSALIN.Model.IKVOwner, Newtonsoft.Json.Linq.JObject> tupledArg)
            {
                return FutureListHelpers.CreateSymbolPairs<TKey>(tupledArg);
            }
        }

        /// <summary>
        /// Variant for string keys and the concrete KVOwner type: it rebuilds the tuple with the
        /// owner typed as IKVOwner, so CreateSymbolPairs can be reused.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class KVOwnerPairAdapter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MELSALIN.Model.KVOwner, Newtonsoft.Json.Linq.JObject>, System.Collections.Generic.IEnumerable<System.Tuple<string, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal KVOwnerPairAdapter()
            {
            }

            public override System.Collections.Generic.IEnumerable<System.Tuple<string, string>> Invoke(System.Tuple<string, MELSALIN.Model.KVOwner, Newtonsoft.Json.Linq.JObject> tupledArg)
            {
                string key = tupledArg.Item1;
                MELSALIN.Model.KVOwner owner = tupledArg.Item2;
                Newtonsoft.Json.Linq.JObject json = tupledArg.Item3;
                // The key and JObject are carried into the new tuple, but CreateSymbolPairs reads
                // only the owner, so the output is the same two pairs either way.
                return FutureListHelpers.CreateSymbolPairs<string>(new System.Tuple<string, MELSALIN.Model.IKVOwner, Newtonsoft.Json.Linq.JObject>(key, owner, json));
            }
        }

        /// <summary>
        /// List-view counterpart of FutureListDetailConvFHandler, passing each JToken to the
        /// captured FutureListViewModel's convF.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListConvFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            internal FutureListConvFHandler(MELSALIN.Model.FutureListViewModel @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Like FutureListConvFHandler, but calls convpF on the captured list view model.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class FutureListConvpFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit>
        {
            internal FutureListConvpFHandler(MELSALIN.Model.FutureListViewModel @this)
            {
                this.@this = @this;
            }
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.FutureListViewModel @this;


            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convpF(jt);
                return null;
            }
        }

        /// <summary>
        /// Stateless adapter that spreads a five-element tuple into the positional arguments of
        /// FutureListUtil.pop2Way, with FutureListViewModel and string as its type arguments.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class Pop2WayInvoker : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<MELSALIN.Model.FutureListViewModel, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal Pop2WayInvoker()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<MELSALIN.Model.FutureListViewModel, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode> tupledArg)
            {
                MELSALIN.Model.FutureListViewModel viewModel = tupledArg.Item1;
                MELSALIN.Model.BaseDef.SecT securityType = tupledArg.Item2;
                string firstValue = tupledArg.Item3;
                string secondValue = tupledArg.Item4;
                MELSALIN.Model.BaseDef.ExchangeCode exchange = tupledArg.Item5;
                // Arguments follow the tuple order: view model, SecT, the strings from Item3 and
                // then Item4, and the ExchangeCode.
                MELSALIN.Model.FutureListUtil.pop2Way<MELSALIN.Model.FutureListViewModel, string>(viewModel, securityType, firstValue, secondValue, exchange);
                return null;
            }
        }

        /// <summary>
        /// Stateless adapter with the same tuple shape as Pop2WayInvoker, forwarding to
        /// OrderTypeSeleUtil.overwrapOrdTypeSele instead.
        /// </summary>
        [System.SerializableAttribute()]
        internal sealed class OverwrapOrdTypeInvoker : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<MELSALIN.Model.FutureListViewModel, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal OverwrapOrdTypeInvoker()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<MELSALIN.Model.FutureListViewModel, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode> x)
            {
                // The five tuple items go through in order, followed by an empty string fixed here
                // as the sixth argument, so callers of this wrapper cannot choose that value.
                MELSALIN.Model.OrderTypeSeleUtil.overwrapOrdTypeSele<MELSALIN.Model.FutureListViewModel>(x.Item1, x.Item2, x.Item3, x.Item4, x.Item5, "");
                return null;
            }
        }
    }
}
