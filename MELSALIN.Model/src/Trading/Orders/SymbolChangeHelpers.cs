/*
 * Turns the JSON for one changed symbol into display rows for a changed-symbol view model, and
 * wires up that view model's events. Parsing runs as a chain of parser stages: each stage reads
 * one field (listed exchange divisions, then lower and upper temporary prices, then new bu name,
 * then new exchange name) and binds into the next stage, carrying every value read so far. The
 * last stage, PriceRangeTupleParser, turns those values into four strings, and BuildSymbolFields
 * emits them with a code title as five label/value pairs. The other function objects post view
 * messages, attach or detach handlers on a Subject, reset the rows when the API type changes, and
 * add rows to an observable collection.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Trading.Orders
{
    /// <summary>
    /// Each nested class is an F# function object. Its public fields hold the values it captured,
    /// and Invoke, or Specialize for the type function, runs its body when F# code applies it.
    /// </summary>
    static class SymbolChangeHelpers
    {
        /// <summary>
        /// Turns one (key, token) pair into the label/value pairs of a changed-symbol row. The
        /// first tuple item is ignored; only the token is parsed.
        /// </summary>
        internal static IEnumerable<Tuple<string,string>> BuildSymbolFields<T>(MELSALIN.Model.ChangedSymbolVMBase @this, Tuple<T,Newtonsoft.Json.Linq.JToken> tupledArg)
        {
            MELSALIN.Model.ChangedSymbolVMBase vm = @this;
            Newtonsoft.Json.Linq.JToken token = tupledArg.Item2;
            // The parser is fetched from the view model on every call, using its current secT, and
            // is never cached. Each row is therefore parsed against the secT in effect when that
            // row is handled.
            MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> parser = vm.chgSymParser(vm.secT);
            // The four results are unpacked by position. Their order must match the tuple the
            // parser yields, which in this file is the one PriceRangeTupleParser builds.
            Tuple<string,string,string,string> parsed = MELSALIN.Model.JsonParseUtil.parse<Tuple<string,string,string,string>>(parser, token);
            string exName = parsed.Item1;
            string listExName = parsed.Item2;
            string priceRange = parsed.Item3;
            string newName = parsed.Item4;
            // The result is a sequence over a five-item list, so the order is fixed: ExName,
            // ListExName, TempPirceRange, CodeTitle, NewExName. CodeTitle does not come from the
            // token but from the view model's ctStr, so every row built in one pass carries the
            // same value. The key strings are literal, and changing one changes what any consumer
            // looking it up will find.
            return Microsoft.FSharp.Core.Operators.CreateSequence<Tuple<string, string>>(Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Cons(new Tuple<string,string>("ExName", exName), Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Cons(new Tuple<string,string>("ListExName", listExName), Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Cons(new Tuple<string,string>("TempPirceRange", priceRange), Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Cons(new Tuple<string,string>("CodeTitle", vm.ctStr), Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Cons(new Tuple<string,string>("NewExName", newName), Microsoft.FSharp.Collections.FSharpList<Tuple<string,string>>.Empty))))));
        }
        /// <summary>
        /// Posts a view message on behalf of the captured view model through GlobalDef.postVMsg. It
        /// returns null, which is how F# represents unit at runtime.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ViewMessageForwarder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase sender;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ViewMessageForwarder(MELSALIN.Model.ChangedSymbolVMBase sender)
            {this.sender = sender;}
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.ChangedSymbolVMBase,MELSALIN.Model.ViewMessage>(sender, vMsg); return null;
            }
        }
        [SerializableAttribute]
        internal  sealed class ApiListGetter : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Collections.FSharpList<Tuple<string,MELSALIN.Model.ChgSymApiT>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public override Microsoft.FSharp.Collections.FSharpList<Tuple<string,MELSALIN.Model.ChgSymApiT>> Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                return this.@this._apiLst;
            }
        }
        /// <summary>
        /// Constant function: ignores its unit argument and returns 0 on every call.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ZeroIntFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,int>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ZeroIntFunc()
            {}
            public override int Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                return 0;
            }
        }
        /// <summary>
        /// Wraps a PickSet in ViewMessage.VMSelect and passes it to the captured postVMsg function,
        /// so a selection travels the same posting path as any other view message. The unit that
        /// postVMsg returns is handed back unchanged.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class PickSetSelectionForwarder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.PickSet,Microsoft.FSharp.Core.Unit>
        {
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage,Microsoft.FSharp.Core.Unit> postVMsg;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PickSetSelectionForwarder(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage,Microsoft.FSharp.Core.Unit> postVMsg)
            {this.postVMsg = postVMsg;}
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.PickSet x)
            {
                return postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }
        /// <summary>
        /// Renders a token as text. A null token gives the empty string. A token that implements
        /// IFormattable, as Newtonsoft's JValue does, is formatted with the invariant culture, so
        /// 1.5 prints as "1.5" whatever the machine's culture. Any other token, such as a JObject,
        /// falls back to ToString, which for Newtonsoft containers yields JSON text.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToInvariantString : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToInvariantString()
            {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    System.IFormattable fmt;
                    if (formattable != null)
                    {
                        fmt = formattable;
                        // The format argument is null, so the token's default format applies; only
                        // the culture is pinned to invariant.
                        return fmt.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object obj = boxed;
                        return obj.ToString();
                    }
                }
                else
                {
                    // A missing token yields the empty string rather than null, so callers can
                    // concatenate or show the result without a null check.
                    return "";
                }
            }
        }
        /// <summary>
        /// Performs the same conversion as JTokenToInvariantString, step for step.
        /// DivisionNameParser uses it to read the DivisionName field.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToInvariantText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToInvariantText()
            {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    System.IFormattable fmt;
                    if (formattable != null)
                    {
                        fmt = formattable;
                        return fmt.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object obj = boxed;
                        return obj.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Second step of the division parser. It keeps the code bound in the first step and, given
        /// the parsed division name, wraps (code + divisionName, code) with jparser.Return. For
        /// code "A1" and name "X" the pair is ("A1X", "A1"); an empty name gives ("A1", "A1").
        /// </summary>
        [SerializableAttribute]
        internal  sealed class NameConcatParser : Microsoft.FSharp.Core.FSharpFunc<string,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string code;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal NameConcatParser(string code)
            {this.code = code;}
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>> Invoke(string divisionName)
            {
                // Plain concatenation with no separator, so the code always forms the prefix of
                // the combined name.
                string fullName = code + divisionName;
                return MELSALIN.Model.JsonParseUtil.jparser.Return<Tuple<string,string>>(new Tuple<string,string>(fullName, code));
            }
        }
        /// <summary>
        /// Given a code, reads the token's DivisionName field as text. It pairs that field parser
        /// with an empty-string default through JsonParseUtil's &lt;|&gt; operator, then binds the
        /// result into NameConcatParser, which joins the code and the name.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class DivisionNameParser : Microsoft.FSharp.Core.FSharpFunc<string,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DivisionNameParser()
            {}
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>> Invoke(string code)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<string> nameParser = MELSALIN.Model.JsonParseUtil.atAs<string>("DivisionName", new SymbolChangeHelpers.JTokenToInvariantText());
                return builder.Bind<string,Tuple<string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>,string>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<string>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), nameParser, ""), new SymbolChangeHelpers.NameConcatParser(code));
            }
        }
        /// <summary>
        /// Handles selection of a new (name, API type); the name is ignored. The steps run in a
        /// fixed order: update the subject value, clear the displayed rows, and only then request
        /// changed symbols for the new type. This way, rows of the previous type are gone before
        /// the request for the new one starts.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ApiTypeChangeHandler : Microsoft.FSharp.Core.FSharpFunc<Tuple<string,MELSALIN.Model.ChgSymApiT>,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<string,MELSALIN.Model.ChgSymApiT> tupledArg)
            {
                MELSALIN.Model.ChgSymApiT apiType = tupledArg.Item2;
                // The subject is written before the request, so anything RequestChangedSymbols
                // reads from _chgSymApiTSub already sees the new type.
                this.@this._chgSymApiTSub.Value = apiType;
                ObservableCollection<MELSALIN.Model.KVOwner> dispList = this.@this._dispList;
                // Clearing the shared ObservableCollection raises a Reset notification to its
                // listeners before any new rows arrive.
                dispList.Clear();
                this.@this.RequestChangedSymbols(apiType);
                return null;
            }
        }
        /// <summary>
        /// Attaches a handler to the captured Subject's Changed event. To detach it,
        /// ChangedEventUnsubscriber must receive this same delegate instance. A new delegate built
        /// around the same callback has a different target object, so it would not match.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ChangedEventSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>>,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventTarget;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChangedEventSubscriber(MELSALIN.Common.CommonUtil.Subject<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventTarget)
            {this.eventTarget = eventTarget;}
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Counterpart of ChangedEventSubscriber: detaches a handler from the same Subject's
        /// Changed event.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ChangedEventUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>>,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventTarget;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChangedEventUnsubscriber(MELSALIN.Common.CommonUtil.Subject<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventTarget)
            {this.eventTarget = eventTarget;}
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Adapts a curried F# callback, which takes the sender and then the argument, to the
        /// two-parameter method shape that FSharpHandler needs. InvokeFast applies both arguments
        /// in one call when the callback supports it, instead of building the intermediate function
        /// first.
        /// </summary>
        [SerializableAttribute]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        internal  sealed class ChangedHandlerInvoker
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Tuple<string,MELSALIN.Model.ChgSymApiT>,Microsoft.FSharp.Core.Unit>> callback;
            public ChangedHandlerInvoker(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Tuple<string,MELSALIN.Model.ChgSymApiT>,Microsoft.FSharp.Core.Unit>> callback)
            {this.callback = callback;}
            internal void Invoke(object delegateArg0, Tuple<string,MELSALIN.Model.ChgSymApiT> delegateArg1)
            {
                Microsoft.FSharp.Core.FSharpFunc<object,Tuple<string,MELSALIN.Model.ChgSymApiT>>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Turns a curried callback into an FSharpHandler delegate bound to a fresh
        /// ChangedHandlerInvoker. Each call creates a new delegate and a new target, so the
        /// instance returned here is the one to keep for later removal.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Tuple<string,MELSALIN.Model.ChgSymApiT>,Microsoft.FSharp.Core.Unit>>,Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ChangedHandlerFactory()
            {}
            public override Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<Tuple<string,MELSALIN.Model.ChgSymApiT>,Microsoft.FSharp.Core.Unit>> callback)
            {
                return new Microsoft.FSharp.Control.FSharpHandler<Tuple<string,MELSALIN.Model.ChgSymApiT>>(new SymbolChangeHelpers.ChangedHandlerInvoker(callback).Invoke);
            }
        }
        /// <summary>
        /// Projects a (string, T) pair onto its first item; the T value is never read.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class TupleFirstSelector<T> : Microsoft.FSharp.Core.FSharpFunc<Tuple<string,T>,string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TupleFirstSelector()
            {}
            public override string Invoke(Tuple<string,T> x)
            {
                return x.Item1;
            }
        }
        /// <summary>
        /// Converts a token to decimal with Newtonsoft's explicit conversion. A token of a kind
        /// with no decimal conversion makes the cast throw instead of yielding 0. LowerPriceParser
        /// applies it to LowerTemporaryPrice.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToLowerPrice : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToLowerPrice()
            {}
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (decimal)value;
            }
        }
        /// <summary>
        /// Performs the same decimal cast as JTokenToLowerPrice. UpperPriceParser applies it to
        /// UpperTemporaryPrice.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToUpperPrice : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToUpperPrice()
            {}
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (decimal)value;
            }
        }
        /// <summary>
        /// Performs the same text conversion as JTokenToInvariantString: null becomes empty, an
        /// IFormattable is formatted with the invariant culture, and anything else uses ToString.
        /// NewBuNameParser applies it to NewJoujouBuName.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToNewBuNameText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToNewBuNameText()
            {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    System.IFormattable fmt;
                    if (formattable != null)
                    {
                        fmt = formattable;
                        return fmt.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object obj = boxed;
                        return obj.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Performs the same text conversion again. NewExchangeNameParser applies it to the
        /// NewExchangeName field.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class JTokenToNewExchangeNameText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,string>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal JTokenToNewExchangeNameText()
            {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    System.IFormattable fmt;
                    if (formattable != null)
                    {
                        fmt = formattable;
                        return fmt.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object obj = boxed;
                        return obj.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Forwards one string to the wrapped function. StringCurryFunction returns this wrapper as
        /// the second step of a two-argument string formatter.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class StringFunctionWrapper : Microsoft.FSharp.Core.FSharpFunc<string,string>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string,string> innerFunc;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal StringFunctionWrapper(Microsoft.FSharp.Core.FSharpFunc<string,string> innerFunc)
            {this.innerFunc = innerFunc;}
            public override string Invoke(string arg)
            {
                return innerFunc.Invoke(arg);
            }
        }
        /// <summary>
        /// Splits a two-argument string function into steps. The first argument goes to firstStage,
        /// and the one-argument function that comes back is wrapped in StringFunctionWrapper to
        /// receive the second. PriceRangeTupleParser feeds it the formatted lower and upper prices.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class StringCurryFunction : Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>> firstStage;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal StringCurryFunction(Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>> firstStage)
            {this.firstStage = firstStage;}
            public override Microsoft.FSharp.Core.FSharpFunc<string,string> Invoke(string arg)
            {
                Microsoft.FSharp.Core.FSharpFunc<string,string> stage = firstStage.Invoke(arg);
                return new SymbolChangeHelpers.StringFunctionWrapper(stage);
            }
        }
        /// <summary>
        /// Sixth and last stage of the changed-symbol chain. When Invoke runs, the earlier stages
        /// have already bound their values into these fields, and the argument is the parsed
        /// NewExchangeName. This stage reads nothing more from the token; it only computes the four
        /// strings and wraps them with jparser.Return.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class PriceRangeTupleParser : Microsoft.FSharp.Core.FSharpFunc<string,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            /// <summary>
            /// Selects which of the two parsed names becomes the fourth tuple item; see the switch
            /// in Invoke.
            /// </summary>
            public MELSALIN.Model.BaseDef.SecT secT;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] exchangeDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] listedDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal lowerPrice;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal upperPrice;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string newBuName;

            internal PriceRangeTupleParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT, Tuple<string, string>[] exchangeDivisions, Tuple<string, string>[] listedDivisions, decimal lowerPrice, decimal upperPrice, string newBuName)
            {
                this.@this = @this;
                this.secT = secT;
                this.exchangeDivisions = exchangeDivisions;
                this.listedDivisions = listedDivisions;
                this.lowerPrice = lowerPrice;
                this.upperPrice = upperPrice;
                this.newBuName = newBuName;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(string newExchangeName)
            {
                // The view model's getExStr turns each division array into a single display
                // string, and both arrays go through the same call.
                string exName = this.@this.getExStr<string>(exchangeDivisions);
                string listExName = this.@this.getExStr<string>(listedDivisions);
                string priceRange;
                // The range shows as "-" only when both prices are 0. Any other pair prints as
                // lower～upper with "#,0.##", which groups thousands and keeps at most two
                // decimals. For example, lower 1234.5 with upper 0 gives "1,234.5～0", and lower 0
                // with upper 980 gives "0～980". Separators follow the current culture, unlike the
                // invariant text conversions above.
                if (lowerPrice == 0m)
                {
                    if (upperPrice == 0m)
                    {
                        priceRange = "-";
                    }
                    else
                    {
                        decimal upper = upperPrice;
                        decimal lower = lowerPrice;
                        // The range is built by currying the printf format "%s～%s" through
                        // StringCurryFunction and applying the two formatted prices with
                        // InvokeFast. The branch for a nonzero lower price does the same.
                        priceRange = Microsoft.FSharp.Core.FSharpFunc<string,string>.InvokeFast<string>(new SymbolChangeHelpers.StringCurryFunction(Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<string,string>>("%s～%s"))), lower.ToString("#,0.##"), upper.ToString("#,0.##"));
                    }
                }
                else
                {
                    decimal upper = upperPrice;
                    decimal lower = lowerPrice;
                    priceRange = Microsoft.FSharp.Core.FSharpFunc<string,string>.InvokeFast<string>(new SymbolChangeHelpers.StringCurryFunction(Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,string>>,Microsoft.FSharp.Core.Unit,string,string,Tuple<string,string>>("%s～%s"))), lower.ToString("#,0.##"), upper.ToString("#,0.##"));
                }
                string selectedName;
                // secT is compared by its numeric value: 1 selects the parsed NewJoujouBuName, 30
                // selects NewExchangeName, and any other value leaves the name empty. Both names
                // are parsed from the token either way.
                switch ((int)secT)
                {
                    case 1:
                        selectedName = newBuName;
                        break;
                    default:
                        switch ((int)secT)
                        {
                            case 30:
                                selectedName = newExchangeName;
                                break;
                            default:
                                selectedName = "";
                                break;
                        }
                        break;
                }
                string newName = selectedName;
                // The tuple order here, exName, listExName, priceRange, newName, is the order in
                // which BuildSymbolFields unpacks Item1 to Item4.
                return MELSALIN.Model.JsonParseUtil.jparser.Return<Tuple<string,string,string,string>>(new Tuple<string,string,string,string>(exName, listExName, priceRange, newName));
            }
        }
        /// <summary>
        /// Fifth stage: given the parsed new bu name, reads NewExchangeName as text, paired with an
        /// empty-string default through &lt;|&gt;. It then binds into PriceRangeTupleParser,
        /// passing along every value collected so far plus newBuName.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class NewExchangeNameParser : Microsoft.FSharp.Core.FSharpFunc<string,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public MELSALIN.Model.BaseDef.SecT secT;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] exchangeDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] listedDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal lowerPrice;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal upperPrice;

            internal NewExchangeNameParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT, Tuple<string, string>[] exchangeDivisions, Tuple<string, string>[] listedDivisions, decimal lowerPrice, decimal upperPrice)
            {
                this.@this = @this;
                this.secT = secT;
                this.exchangeDivisions = exchangeDivisions;
                this.listedDivisions = listedDivisions;
                this.lowerPrice = lowerPrice;
                this.upperPrice = upperPrice;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(string newBuName)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<string> nameParser = MELSALIN.Model.JsonParseUtil.atAs<string>("NewExchangeName", new SymbolChangeHelpers.JTokenToNewExchangeNameText());
                return builder.Bind<string,Tuple<string,string,string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>,string>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<string>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), nameParser, ""), new SymbolChangeHelpers.PriceRangeTupleParser(this.@this, secT, exchangeDivisions, listedDivisions, lowerPrice, upperPrice, newBuName));
            }
        }
        /// <summary>
        /// Fourth stage: receives the upper price and reads NewJoujouBuName as text, with an empty
        /// default given to &lt;|&gt;. It then binds into NewExchangeNameParser, carrying both
        /// prices and both division arrays forward.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class NewBuNameParser : Microsoft.FSharp.Core.FSharpFunc<decimal,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public MELSALIN.Model.BaseDef.SecT secT;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] exchangeDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] listedDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal lowerPrice;

            internal NewBuNameParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT, Tuple<string, string>[] exchangeDivisions, Tuple<string, string>[] listedDivisions, decimal lowerPrice)
            {
                this.@this = @this;
                this.secT = secT;
                this.exchangeDivisions = exchangeDivisions;
                this.listedDivisions = listedDivisions;
                this.lowerPrice = lowerPrice;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(decimal upperPrice)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<string> nameParser = MELSALIN.Model.JsonParseUtil.atAs<string>("NewJoujouBuName", new SymbolChangeHelpers.JTokenToNewBuNameText());
                return builder.Bind<string,Tuple<string,string,string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<string>,string>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<string>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<string>(), nameParser, ""), new SymbolChangeHelpers.NewExchangeNameParser(this.@this, secT, exchangeDivisions, listedDivisions, lowerPrice, upperPrice));
            }
        }
        /// <summary>
        /// Third stage: receives the lower price and reads UpperTemporaryPrice as a decimal, with 0
        /// as the default given to &lt;|&gt;. It then binds into NewBuNameParser. If the upper
        /// price comes out as 0 and the lower price is also 0, PriceRangeTupleParser shows the
        /// range as "-".
        /// </summary>
        [SerializableAttribute]
        internal  sealed class UpperPriceParser : Microsoft.FSharp.Core.FSharpFunc<decimal,MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public MELSALIN.Model.BaseDef.SecT secT;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] exchangeDivisions;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] listedDivisions;

            internal UpperPriceParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT, Tuple<string, string>[] exchangeDivisions, Tuple<string, string>[] listedDivisions)
            {
                this.@this = @this;
                this.secT = secT;
                this.exchangeDivisions = exchangeDivisions;
                this.listedDivisions = listedDivisions;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(decimal lowerPrice)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<decimal> priceParser = MELSALIN.Model.JsonParseUtil.atAs<decimal>("UpperTemporaryPrice", new SymbolChangeHelpers.JTokenToUpperPrice());
                decimal defaultPrice = 0m;
                return builder.Bind<decimal,Tuple<string,string,string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<decimal>,decimal>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<decimal>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<decimal>(), priceParser, defaultPrice), new SymbolChangeHelpers.NewBuNameParser(this.@this, secT, exchangeDivisions, listedDivisions, lowerPrice));
            }
        }
        /// <summary>
        /// Second stage: receives the listed divisions and reads LowerTemporaryPrice as a decimal,
        /// with default 0. It then binds into UpperPriceParser, which carries both division arrays.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class LowerPriceParser : Microsoft.FSharp.Core.FSharpFunc<Tuple<string,string>[],MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public MELSALIN.Model.BaseDef.SecT secT;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string,string>[] exchangeDivisions;

            internal LowerPriceParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT, Tuple<string, string>[] exchangeDivisions)
            {
                this.@this = @this;
                this.secT = secT;
                this.exchangeDivisions = exchangeDivisions;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(Tuple<string,string>[] listedDivisions)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<decimal> priceParser = MELSALIN.Model.JsonParseUtil.atAs<decimal>("LowerTemporaryPrice", new SymbolChangeHelpers.JTokenToLowerPrice());
                decimal defaultPrice = 0m;
                return builder.Bind<decimal,Tuple<string,string,string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<decimal>,decimal>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<decimal>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<decimal>(), priceParser, defaultPrice), new SymbolChangeHelpers.UpperPriceParser(this.@this, secT, exchangeDivisions, listedDivisions));
            }
        }
        /// <summary>
        /// First stage of the chain in this file. It receives the exchange divisions bound by
        /// whatever applies it, then reads the ListedExchangeDivisions array, turning each element
        /// into a (string, string) pair with the view model's exNameParser. An empty array is the
        /// default for &lt;|&gt;, and the result is bound into LowerPriceParser.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ListedDivisionsParser : Microsoft.FSharp.Core.FSharpFunc<Tuple<string,string>[],MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            public MELSALIN.Model.BaseDef.SecT secT;
            [DebuggerNonUserCode]
            internal ListedDivisionsParser(MELSALIN.Model.ChangedSymbolVMBase @this, MELSALIN.Model.BaseDef.SecT secT)
            {
                this.@this = @this; this.secT = secT;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string,string,string>> Invoke(Tuple<string,string>[] exchangeDivisions)
            {
                MELSALIN.Model.JsonParseUtil.JsonParserBuilder builder = MELSALIN.Model.JsonParseUtil.jparser;
                MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>[]> divisionsParser = MELSALIN.Model.JsonParseUtil.parseAt<Tuple<string,string>[]>("ListedExchangeDivisions", MELSALIN.Model.JsonParseUtil.arrayAs<Tuple<string,string>>(this.@this.exNameParser));
                // A new empty array is allocated on each invocation to serve as the default, so no
                // array instance is shared between parses.
                Tuple<string,string>[] emptyDivisions = new Tuple<string,string>[]{};
                return builder.Bind<Tuple<string,string>[],Tuple<string,string,string,string>>(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>[]>,Tuple<string,string>[]>.InvokeFast<MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string,string>[]>>(MELSALIN.Model.JsonParseUtil.op_LessBarGreater<Tuple<string,string>[]>(), divisionsParser, emptyDivisions), new SymbolChangeHelpers.LowerPriceParser(this.@this, secT, exchangeDivisions));
            }
        }
        /// <summary>
        /// Generic function value: each Specialize&lt;T&gt; builds a
        /// ChangedSymbolTupleParser&lt;T&gt; for the requested key type and hands it this
        /// specializer along with the view model.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ParseChangedSymbolSpecializer : Microsoft.FSharp.Core.FSharpTypeFunc
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override object Specialize<T>()
            {
                return new SymbolChangeHelpers.ChangedSymbolTupleParser<T>(this.@this, this);
            }
        }
        [SerializableAttribute]
        internal  sealed class ChangedSymbolTupleParser<T> : Microsoft.FSharp.Core.FSharpFunc<Tuple<T,Newtonsoft.Json.Linq.JToken>,IEnumerable<Tuple<string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolChangeHelpers.ParseChangedSymbolSpecializer Specializer;

            internal ChangedSymbolTupleParser(MELSALIN.Model.ChangedSymbolVMBase @this, ParseChangedSymbolSpecializer Specializer)
            {
                this.@this = @this;
                this.Specializer = Specializer;
            }
            public override IEnumerable<Tuple<string,string>> Invoke(Tuple<T,Newtonsoft.Json.Linq.JToken> tupledArg)
            {
                SymbolChangeHelpers.ParseChangedSymbolSpecializer specializer = Specializer;
                return SymbolChangeHelpers.BuildSymbolFields<T>(specializer.@this, tupledArg);
            }
        }
        /// <summary>
        /// Performs the same row conversion for a (string, JObject) pair and yields the same five
        /// labelled values as BuildSymbolFields.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ChangedSymbolObjectParser : Microsoft.FSharp.Core.FSharpFunc<Tuple<string,Newtonsoft.Json.Linq.JObject>,IEnumerable<Tuple<string,string>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            [DebuggerNonUserCode]
            internal ChangedSymbolObjectParser(MELSALIN.Model.ChangedSymbolVMBase @this)
            {
                this.@this = @this;
            }
            public override IEnumerable<Tuple<string,string>> Invoke(Tuple<string,Newtonsoft.Json.Linq.JObject> tupledArg)
            {
                string key = tupledArg.Item1;
                Newtonsoft.Json.Linq.JObject obj = tupledArg.Item2;
                // JObject derives from JToken, so the object is stored as it is in the wider tuple
                // type that BuildSymbolFields<string> expects.
                Tuple<string,Newtonsoft.Json.Linq.JToken> keyedToken = new Tuple<string,Newtonsoft.Json.Linq.JToken>(key, obj);
                return SymbolChangeHelpers.BuildSymbolFields<string>(this.@this, keyedToken);
            }
        }
        /// <summary>
        /// Appends one row to the captured collection. ObservableCollection raises
        /// CollectionChanged on each Add, so a batch added this way sends one notification per
        /// item.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class KVOwnerCollectionAdder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KVOwner,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ObservableCollection<MELSALIN.Model.KVOwner> collection;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal KVOwnerCollectionAdder(ObservableCollection<MELSALIN.Model.KVOwner> collection)
            {this.collection = collection;}
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.KVOwner item)
            {
                ObservableCollection<MELSALIN.Model.KVOwner> target = collection;
                target.Add(item);
                return null;
            }
        }
        /// <summary>
        /// Hands each token to the view model's convF, discards whatever that call yields, and
        /// returns unit, which is null at runtime.
        /// </summary>
        [SerializableAttribute]
        internal  sealed class ConvFForwarder : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ChangedSymbolVMBase @this;
            [DebuggerNonUserCode]
            internal ConvFForwarder(MELSALIN.Model.ChangedSymbolVMBase @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
