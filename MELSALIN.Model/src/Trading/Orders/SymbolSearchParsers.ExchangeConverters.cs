/*
 * Function objects behind the symbol keyword search screens. StartSymbolSearchRequest serialises
 * the search body, starts the loading indicator and sends a POST request; AsyncBindStep then
 * passes the request's outcome to a HandleRefineResult binder. Other classes forward view messages
 * and UI actions to the view models whose references they hold in public fields. The JSON
 * converters turn tokens into exchange codes, security types, culture-invariant text and child
 * token sequences. Each (exchange code, exchange name) pair is made into a SearchResultItem by
 * SearchResultItemFactory, and SearchResultCellFactory turns each item into a SymbolSearchCellVM.
 * The classes without a constructor read fields that must be assigned before Invoke runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Services;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Services;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.JsonRenderUtil;
using static MELSALIN.Model.JsonParseUtil;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    internal static partial class SymbolSearchParsers
    {
        internal sealed partial class AsyncBindStep : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
        {
            /// <summary>
            /// One asynchronous step: run a computation yielding a ResultCommon over a JToken and a
            /// (ReqErrType, string) pair, then continue with whatever async the binder builds from
            /// that result. Both parts are fixed at construction, so each instance describes
            /// exactly one request-then-handle sequence.
            /// </summary>
            [DebuggerNonUserCode]
            internal AsyncBindStep(
                FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>
                    computation,
                FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>,
                    FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                // Both references are stored as given; a null computation or binder only fails
                // later, when Invoke hands them to AsyncPrimitives.Bind.
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Called by the F# async machinery with the current activation. Bind starts the
            /// computation under that activation, so cancellation and continuations flow through
            /// ctxt, feeds its result to the binder, and resumes with the binder's async. The
            /// overall result is unit, because the binder's async yields unit.
            /// </summary>
            public override AsyncReturn Invoke(
                AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit,
                    ResultCommon<JToken, Tuple<ReqErrType, string>>>(
                    ctxt, this.computation, this.binder);
            }
        }

        [global::System.Serializable]
        internal sealed class StartSymbolSearchRequest : FSharpFunc<Microsoft.FSharp.Core.Unit,
            FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolRefineSearchResultVM @this;

            public override FSharpAsync<Microsoft.FSharp.Core.Unit>
                Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The request body is taken from the view model's getBody at call time and
                // rendered to a JSON string, so later edits to the view model's state affect only
                // later invocations. Init is called before Start on the loading indicator on every
                // run. Nothing in this method stops the indicator, so stopping it depends on the
                // code that runs after the response.
                string input =
                    renderJson(this.@this.getBody());
                (this.@this.@this.contents).LoadingVM.Init();
                (this.@this.@this.contents).LoadingVM.Start();
                // The endpoint URL comes from modReqBySecT, keyed by SecT.Kabushiki and the
                // "SearchSymbolKeywords" key.
                string url = modReqBySecT.Invoke(SecT.Kabushiki,
                    "SearchSymbolKeywords");
                // The requester is looked up by type on every invocation rather than cached. The
                // cast throws InvalidCastException if the registered object does not implement
                // IRestRequester. The call passes the POST method, the URL, an empty string, the
                // JSON body, false and Some(true); the result is an async that is only run later
                // through AsyncBindStep.
                FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>
                    computation = ((IRestRequester)resolveByType(
                            typeof(IRestRequester)))
                        .Request(HttpMethod.Post, url, "", input, false,
                            FSharpOption<bool>.Some(true));
                // HandleRefineResult receives the same view model, so the response handling can
                // update the view model that started the request.
                FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>,
                    FSharpAsync<Microsoft.FSharp.Core.Unit>>
                    binder =
                        new HandleRefineResult(this.@this);
                // MakeAsync wraps the bind step into an FSharpAsync. The request computation and
                // the result handling run only when the caller starts this async, not when Invoke
                // returns.
                return AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(
                    (FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>,
                        AsyncReturn>) new AsyncBindStep(computation, binder));
            }
        }

        /// <summary>
        /// Adapter that lets code expecting an F# ViewMessage -&gt; unit function post messages on
        /// behalf of a SymbolRefineSearchVM.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PostRefineSearchMessage : FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolRefineSearchVM sender;

            [DebuggerNonUserCode]
            internal PostRefineSearchMessage(SymbolRefineSearchVM sender)
            {
                this.sender = sender;
            }

            public override Microsoft.FSharp.Core.Unit
                Invoke(ViewMessage vMsg)
            {
                // The sender fixed at construction is passed with each message, so every message
                // from this instance is attributed to the same view model.
                GlobalDef.postVMsg<SymbolRefineSearchVM, ViewMessage>(sender, vMsg);
                // F# represents the single unit value as null when seen from C#, so returning null
                // is the normal unit result.
                return null/*unit*/;
            }
        }

        [global::System.Serializable]
        internal sealed class TriggerSearch : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolRefineSearchVM @this;

            public override Microsoft.FSharp.Core.Unit Invoke(
                object parameter)
            {
                this.@this._search();
                return null/*unit*/;
            }
        }

        /// <summary>
        /// Tap handler for a search result cell; selectable decides what a tap does, and the
        /// command parameter is ignored.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SelectOrOpenCell : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchCellVM @this;
            /// <summary>
            /// Defaults to false when not set, so an unconfigured instance always takes the toView
            /// branch.
            /// </summary>
            public bool selectable;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // When selectable is true the tap marks the cell through select(); otherwise it
                // opens the symbol through toView(). A cell only ever takes one of the two paths
                // for a given flag value.
                if (selectable)
                {
                    this.@this.select();
                    return null/*unit*/;
                }
                else
                {
                    this.@this.toView();
                    return null/*unit*/;
                }
            }
        }

        /// <summary>
        /// Flips the cell's selected state. The current value is read from the _selected reference
        /// cell at call time, so each call inverts whatever the state is then.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ToggleSelection : FSharpFunc<Microsoft.FSharp.Core.Unit,
            Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchCellVM @this;

            public override Microsoft.FSharp.Core.Unit Invoke(
                Microsoft.FSharp.Core.Unit unitVar)
            {
                // Example: if _selected.contents is true, setSelected is invoked with false; a
                // second call reads false and passes true. The unit returned by setSelected is
                // passed on unchanged.
                return this.@this.setSelected.Invoke(
                    !this.@this._selected.contents);
            }
        }

        /// <summary>
        /// Same forwarding as PostRefineSearchMessage, but for a SymbolSearchVMBase sender.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PostSearchBaseMessage : FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase sender;

            [DebuggerNonUserCode]
            internal PostSearchBaseMessage(SymbolSearchVMBase sender)
            {
                this.sender = sender;
            }

            public override Microsoft.FSharp.Core.Unit
                Invoke(ViewMessage vMsg)
            {
                // Messages are posted under the SymbolSearchVMBase type argument, so they are
                // routed by the base type and not by any subclass the sender may have.
                GlobalDef.postVMsg<SymbolSearchVMBase, ViewMessage>(sender, vMsg);
                return null/*unit*/;
            }
        }

        /// <summary>
        /// Reads a JSON token as an int and casts it to ExchangeCode. A token holding 3 becomes the
        /// ExchangeCode whose underlying value is 3. The enum cast does not check that the value is
        /// a defined member.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToExCode : FSharpFunc<JToken, ExchangeCode>
        {
            [DebuggerNonUserCode]
            internal JTokenToExCode()
            {
            }

            public override ExchangeCode Invoke(JToken x)
            {
                // The explicit int conversion from Newtonsoft.Json throws if the token cannot be
                // read as an integer, so a malformed code fails here rather than producing a
                // default.
                return ((ExchangeCode)((int)x));
            }
        }

        /// <summary>
        /// Converts the token read for an exchange name into display text. A null token becomes the
        /// empty string instead of throwing.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeNameToText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExchangeNameToText()
            {
            }

            public override string Invoke(JToken value)
            {
                // The token is handled as a plain object, so the same code path serves every kind
                // of JToken.
                object obj0 = value;
                if (obj0 != null)
                {
                    // A JValue implements IFormattable, so scalar values are formatted with the
                    // invariant culture. For example, a value of 1.5 gives "1.5" under any thread
                    // culture, and a string value gives its own text. Tokens that are not
                    // IFormattable fall back to ToString().
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    // A missing token gives "" so that the caller always receives a non-null
                    // string.
                    return "";
                }
            }
        }

        /// <summary>
        /// Second stage of the exchange parser. It pairs the exchange code captured earlier with
        /// the name read from JSON and wraps the pair in a parser that consumes nothing further.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeNameWithEx : FSharpFunc<string,
            JsonParser<Tuple<ExchangeCode, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ExchangeCode exchange;

            [DebuggerNonUserCode]
            internal ExchangeNameWithEx(ExchangeCode exchange)
            {
                this.exchange = exchange;
            }

            public override JsonParser<Tuple<ExchangeCode, string>>
                Invoke(string exchangeName)
            {
                // jparser.Return yields the tuple as a finished result. With exchange E and name
                // "A" the parser produces (E, "A").
                return jparser.Return(
                    new Tuple<ExchangeCode, string>(exchange, exchangeName));
            }
        }

        /// <summary>
        /// Builds, for one exchange code, a parser that reads the exchange name and returns it
        /// paired with that code.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindExchangeName : FSharpFunc<ExchangeCode,
            JsonParser<Tuple<ExchangeCode, string>>>
        {
            [DebuggerNonUserCode]
            internal BindExchangeName()
            {
            }

            public override JsonParser<Tuple<ExchangeCode, string>> Invoke(
                ExchangeCode exchange)
            {
                // atAs is given the "ExchangeName" key and ExchangeNameToText. jparser.Bind feeds
                // that string result to ExchangeNameWithEx, which attaches the code supplied to
                // Invoke. Any failure from the first parser is what Bind propagates, so the pair
                // is built only after the name has been read.
                return jparser.Bind(
                    atAs(
                        "ExchangeName",
                        new ExchangeNameToText()),
                    new ExchangeNameWithEx(exchange));
            }
        }

        /// <summary>
        /// Same null-to-empty, invariant-culture conversion as ExchangeNameToText, held as a
        /// separate function object for another field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantText()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Another instance of the same token-to-text conversion. A null token gives "",
        /// IFormattable values use the invariant culture, and other tokens use ToString().
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextB : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextB()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads a token as an int and casts it to SecT, the type that also selects the request URL
        /// above.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToSecTCode : FSharpFunc<JToken, SecT>
        {
            [DebuggerNonUserCode]
            internal JTokenToSecTCode()
            {
            }

            public override SecT Invoke(JToken x)
            {
                // As with the exchange code, a token that is not an integer makes the conversion
                // throw, and the value is not checked against SecT's defined members.
                return ((SecT)((int)x));
            }
        }

        /// <summary>
        /// Same int-to-ExchangeCode conversion as JTokenToExCode, as a separate function object.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToExCodeB : FSharpFunc<JToken, ExchangeCode>
        {
            [DebuggerNonUserCode]
            internal JTokenToExCodeB()
            {
            }

            public override ExchangeCode Invoke(JToken x)
            {
                return ((ExchangeCode)((int)x));
            }
        }

        /// <summary>
        /// Invariant-culture text conversion identical to the others; null gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextC : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextC()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Exposes a token as a sequence of its child tokens. JToken implements
        /// IEnumerable&lt;JToken&gt;, so the cast succeeds for any non-null token; for an array
        /// token the items are its elements.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToChildSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal JTokenToChildSequence()
            {
            }

            public override IEnumerable<JToken> Invoke(
                JToken sequence)
            {
                // CreateSequence, F#'s seq operator, gives the enumerable the F# seq type expected
                // by the parser functions; the children themselves come from the token's own
                // enumeration.
                return Operators.CreateSequence<JToken>(
                    (IEnumerable<JToken>)sequence);
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextD : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextD()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextE : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextE()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextF : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextF()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Despite its name, returns the code token as text rather than as an ExchangeCode, using
        /// the same invariant-culture rule as the other text converters.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeCodeConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExchangeCodeConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Formats the token as invariant-culture text, so a decimal value such as 0.25 gives
        /// "0.25" under any thread culture. A null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class DecimalsConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal DecimalsConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextI : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextI()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextJ : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextJ()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same invariant-culture token-to-text conversion; a null token gives "".
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToInvariantTextK : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToInvariantTextK()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj0 = value;
                if (obj0 != null)
                {
                    IFormattable obj1 = obj0 as IFormattable;
                    IFormattable obj2;
                    if (obj1 != null)
                    {
                        obj2 = obj1;
                        return
                            obj2.ToString((string)null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object valueByCast = obj0;
                        return valueByCast.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same child-token sequence conversion as JTokenToChildSequence.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToChildSequenceB : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal JTokenToChildSequenceB()
            {
            }

            public override IEnumerable<JToken> Invoke(
                JToken sequence)
            {
                return Operators.CreateSequence<JToken>(
                    (IEnumerable<JToken>)sequence);
            }
        }

        /// <summary>
        /// Converts a token with Newtonsoft.Json's ToObject&lt;string&gt;. Unlike the
        /// invariant-text converters it has no null check, so x must be a non-null token.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToStringConverter()
            {
            }

            public override string Invoke(JToken x)
            {
                // ToObject uses the serializer's conversion rules, so a JSON null value gives a
                // null string here rather than "".
                return x.ToObject<string>();
            }
        }

        /// <summary>
        /// Predicate over (exchange code, exchange name) pairs that is true only when the code
        /// equals mainEx; the name takes no part in the test.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeMatchPredicate : FSharpFunc<Tuple<ExchangeCode, string>, bool>
        {
            [DebuggerNonUserCode]
            internal ExchangeMatchPredicate(ExchangeCode mainEx)
            {
                this.mainEx = mainEx;
            }

            public ExchangeCode mainEx;

            public override bool Invoke(Tuple<ExchangeCode, string> tupledArg)
            {
                ExchangeCode exchange = tupledArg.Item1;
                string name = tupledArg.Item2;
                // The comparison uses the enum values, so two pairs with the same code but
                // different names both match.
                return (exchange == this.mainEx);
            }
        }

        /// <summary>
        /// Sort key that moves the main exchange to the front. Example: with mainEx value 5 and
        /// pairs coded 2, 5 and 7, the keys are 2, -1 and 7, so an ascending sort gives 5, 2, 7.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExSortKey : FSharpFunc<Tuple<ExchangeCode, string>, int>
        {
            [DebuggerNonUserCode]
            internal ExSortKey(ExchangeCode mainEx)
            {
                this.mainEx = mainEx;
            }

            public ExchangeCode mainEx;

            public override int Invoke(Tuple<ExchangeCode, string> tupledArg)
            {
                ExchangeCode exchange = tupledArg.Item1;
                // -1 is below every exchange whose underlying value is zero or more, so the main
                // exchange sorts ahead of all of those.
                if (exchange == this.mainEx)
                {
                    return -1;
                }
                else
                {
                    // Every other exchange keeps its numeric value, which keeps the remaining
                    // pairs in enum value order.
                    return ((int)exchange);
                }
            }
        }

        /// <summary>
        /// Plain sort key that orders pairs by exchange code alone, with no main exchange given
        /// priority.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeSortKey : FSharpFunc<Tuple<ExchangeCode, string>, ExchangeCode>
        {
            [DebuggerNonUserCode]
            internal ExchangeSortKey()
            {
            }

            public override ExchangeCode Invoke(Tuple<ExchangeCode, string> tupledArg)
            {
                ExchangeCode exchange = tupledArg.Item1;
                string name = tupledArg.Item2;
                return exchange;
            }
        }

        /// <summary>
        /// Turns each SearchResultItem into a cell view model. It shares the same owner, tap
        /// handler and keyword list across all the cells it creates.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SearchResultCellFactory : FSharpFunc<
            SearchResultItem, SymbolSearchCellVM>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode,
                    string>,
                Microsoft.FSharp.Core.Unit> onTapF;
            /// <summary>
            /// The owner is read through an FSharpRef at each Invoke, not copied at construction.
            /// The ref must be filled before the first item is mapped, and any later reassignment
            /// is seen by cells created afterwards.
            /// </summary>
            public FSharpRef<SymbolSearchVMBase> selfRef;
            public FSharpList<string> keywordResult;
            internal SearchResultCellFactory(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> onTapF, FSharpRef<SymbolSearchVMBase> selfRef, FSharpList<string> keywordResult)
            {
                this.@this = @this;
                this.onTapF = onTapF;
                this.selfRef = selfRef;
                this.keywordResult = keywordResult;
            }

            public override SymbolSearchCellVM Invoke(
                SearchResultItem item)
            {
                // Each cell gets the current ref contents as its owner, the item, an empty string,
                // the selectable flag read from @this at that moment, the tap callback and the
                // keyword list.
                return new SymbolSearchCellVM(
                    this.selfRef.contents,
                    item,
                    "", this.@this.selectable, this.onTapF, this.keywordResult);
            }
        }

        /// <summary>
        /// Holds the fields of one symbol read from JSON and creates one SearchResultItem per
        /// (exchange code, exchange name) pair. A symbol listed on several exchanges therefore
        /// yields several items that differ only in exchange.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SearchResultItemFactory : FSharpFunc<
            Tuple<ExchangeCode, string>, SearchResultItem>
        {
            [DebuggerNonUserCode]
            internal SearchResultItemFactory(string symbolCode, string symbolName, SecT secType,
                IEnumerable<JToken> childTokens, string text1, string text2,
                string text3,
                string text4, string text5, string text6, string text7,
                string text8)
            {
                // The values are captured once, so every item built by this instance shares the
                // same strings and the same childTokens enumerable reference.
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.secType = secType;
                this.childTokens = childTokens;
                this.text1 = text1;
                this.text2 = text2;
                this.text3 = text3;
                this.text4 = text4;
                this.text5 = text5;
                this.text6 = text6;
                this.text7 = text7;
                this.text8 = text8;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SecT secType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> childTokens;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string text8;
            /// <summary>
            /// Only the exchange code and name vary between calls; everything else comes from the
            /// captured fields.
            /// </summary>
            public override SearchResultItem Invoke(
                Tuple<ExchangeCode, string> tupledArg)
            {
                ExchangeCode exchange = tupledArg.Item1;
                string exchangeName = tupledArg.Item2;
                // The text arguments are passed in the order text1, text2, text3, text4, text7,
                // text5, text6, text8. The SearchResultItem constructor's positions determine
                // which captured field lands in which slot, so any change to either signature has
                // to keep this mapping in step.
                return new SearchResultItem(this.symbolCode, this.symbolName,
                    this.secType,
                    exchange, exchangeName, this.childTokens, this.text1, this.text2,
                    this.text3,
                    this.text4, this.text7, this.text5, this.text6,
                    this.text8);
            }
        }
    }
}
