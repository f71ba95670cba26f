/*
 * Supplies the F# function objects that an order-detail view model hands to F# code. These are
 * small forwarders that call back into OrderDetailViewModelBase, JSON parsers built from
 * JsonParseUtil bind chains, async workflows that restart the detail request or confirm an order,
 * a lazy sequence over an execution list, and curried-function adapters. The parsers are built one
 * step at a time: each step reads one named JSON field, then builds the next step with every value
 * read so far copied into its fields, so the last step can return a complete tuple. Handlers that
 * hold the view model in a field dereference it in Invoke without a null check, so that field must
 * be set before they run.
 */
namespace Trading.Orders
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.CompilerServices;
    using global::System.Collections;
    using global::System.IO;
    using global::Newtonsoft.Json.Linq;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using MELSALIN.Model;
    using Commodity = MELSALIN.Model.BaseDef.Commodity;
    using CashMrgn = MELSALIN.Model.BaseDef.CashMrgn;
    using OrdRoute = MELSALIN.Model.BaseDef.OrdRoute;
    using OrderSrc = MELSALIN.Model.OrderUtil.OrderSrc;
    using ISettingMgr = MELSALIN.Model.Setting.ISettingMgr;

    internal static partial class OrderDetailClosures
    {
        /// <summary>
        /// Wraps the view model's message posting as an F# function. Each ViewMessage given to
        /// Invoke goes to GlobalDef.postVMsg, with the captured sender as its first argument.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase sender;

            [DebuggerNonUserCode]
            internal PostViewMessageHandler(OrderDetailViewModelBase sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<OrderDetailViewModelBase, ViewMessage>(this.sender, vMsg);
                // F# represents unit as null in .NET, so returning null is the unit result that
                // FSharpFunc<_, Unit> expects.
                return null;
            }
        }

        [Serializable]
        internal sealed class CorrectCommandExecuteHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            public override Unit Invoke(Unit unitVar)
            {
                this.@this._correctCommandExecute();
                return null;
            }
        }

        [Serializable]
        internal sealed class CancelCommandExecuteHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            public override Unit Invoke(Unit unitVar)
            {
                this.@this._cancelCommandExecute();
                return null;
            }
        }

        /// <summary>
        /// Converts a JToken to int through Newtonsoft's explicit conversion operator. A token that
        /// operator cannot convert makes Invoke throw, and nothing here catches the exception.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToIntConverter : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal JTokenToIntConverter()
            {
            }

            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Turns the AccountType token into text for CommodityParserFactory.
        /// </summary>
        [Serializable]
        internal sealed class AccountTypeConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal AccountTypeConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    // A null token yields "". A token that implements IFormattable (a JValue) is
                    // formatted with the invariant culture, so a numeric 1.5 becomes "1.5" under
                    // any current culture. For any other token, such as a JObject, the as-cast
                    // gives null, the ?. gives null, and ?? falls back to ToString, which returns
                    // the token's JSON text.
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Final step of the commodity parser. It holds the commodity number read earlier and, once
        /// AccountType is known, returns a parser that succeeds with both values without reading
        /// more JSON.
        /// </summary>
        [Serializable]
        internal sealed class CommodityPairBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Commodity, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int commodity;

            [DebuggerNonUserCode]
            internal CommodityPairBuilder(int commodity)
            {
                this.commodity = commodity;
            }

            public override JsonParseUtil.JsonParser<Tuple<Commodity, string>> Invoke(string accountType)
            {
                // Casting an int to Commodity does not check that the value is a defined member,
                // so any integer passes through unchanged. For example, commodity 5 with account
                // type "A" yields the pair ((Commodity)5, "A").
                return JsonParseUtil.jparser.Return<Tuple<Commodity, string>>(new Tuple<Commodity, string>((Commodity)this.commodity, accountType));
            }
        }

        /// <summary>
        /// Given a commodity number that was already parsed, builds a parser that reads AccountType
        /// and passes it to CommodityPairBuilder. The result is the commodity and account type in
        /// one tuple.
        /// </summary>
        [Serializable]
        internal sealed class CommodityParserFactory : FSharpFunc<int, JsonParseUtil.JsonParser<Tuple<Commodity, string>>>
        {
            [DebuggerNonUserCode]
            internal CommodityParserFactory()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<Commodity, string>> Invoke(int commodity)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<Commodity, string>>(JsonParseUtil.atAs<string>("AccountType", new AccountTypeConverter()), new CommodityPairBuilder(commodity));
            }
        }

        /// <summary>
        /// Same conversion rules as AccountTypeConverter: null gives "", formattable values use the
        /// invariant culture, and anything else uses ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenStringConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Reads the QtyUnitName field for QtyUnitNameTupleStep. It has the same null,
        /// invariant-culture and ToString fallback rules as AccountTypeConverter.
        /// </summary>
        [Serializable]
        internal sealed class QtyUnitNameConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal QtyUnitNameConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }

        }

        /// <summary>
        /// Reads the SymbolName field for SymbolNameTupleStep, with the same conversion rules as
        /// the other string converters here.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SymbolNameConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Reads the SymbolCode field for SymbolCodeTupleStep, with the same conversion rules as
        /// the other string converters here.
        /// </summary>
        [Serializable]
        internal sealed class SymbolCodeConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SymbolCodeConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Reads the Note field for NoteTupleStep. A null token becomes "", matching the ""
        /// alternative that NoteTupleStep gives the parser.
        /// </summary>
        [Serializable]
        internal sealed class NoteConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal NoteConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Reads NumberOfDecimals as text rather than as a number, so a JSON integer 2 becomes "2"
        /// in the final tuple.
        /// </summary>
        [Serializable]
        internal sealed class NumberOfDecimalsConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal NumberOfDecimalsConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object res;
                {
                    object o = value;
                    res = o == null ? "" : (object)((IFormattable)((o as IFormattable) != null ? o : null))?.ToString(null, global::System.Globalization.CultureInfo.InvariantCulture) ?? o.ToString();
                }
                return (string)res;
            }
        }

        /// <summary>
        /// Last link of the six-field chain. It holds the five values gathered by the earlier steps
        /// and receives NumberOfDecimals as its argument.
        /// </summary>
        [Serializable]
        internal sealed class OrderDetailTupleBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string first;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string qtyUnitName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string note;

            [DebuggerNonUserCode]
            internal OrderDetailTupleBuilder(string first, string qtyUnitName, string symbolName, string symbolCode, string note)
            {
                this.first = first;
                this.qtyUnitName = qtyUnitName;
                this.symbolName = symbolName;
                this.symbolCode = symbolCode;
                this.note = note;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string numberOfDecimals)
            {
                // Return wraps the finished tuple without consuming input. The constructor order
                // here fixes each position: Item1 first, Item2 QtyUnitName, Item3 SymbolName,
                // Item4 SymbolCode, Item5 Note, Item6 NumberOfDecimals.
                return JsonParseUtil.jparser.Return<Tuple<string, string, string, string, string, string>>(new Tuple<string, string, string, string, string, string>(this.first, this.qtyUnitName, this.symbolName, this.symbolCode, this.note, numberOfDecimals));
            }
        }

        /// <summary>
        /// Fifth link. It holds four values and, given the note, binds a NumberOfDecimals read to
        /// OrderDetailTupleBuilder.
        /// </summary>
        [Serializable]
        internal sealed class NumberOfDecimalsTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string first;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string qtyUnitName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolCode;

            [DebuggerNonUserCode]
            internal NumberOfDecimalsTupleStep(string first, string qtyUnitName, string symbolName, string symbolCode)
            {
                this.first = first;
                this.qtyUnitName = qtyUnitName;
                this.symbolName = symbolName;
                this.symbolCode = symbolCode;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string note)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(JsonParseUtil.atAs<string>("NumberOfDecimals", new NumberOfDecimalsConverter()), new OrderDetailTupleBuilder(this.first, this.qtyUnitName, this.symbolName, this.symbolCode, note));
            }
        }

        /// <summary>
        /// Fourth link. Given the symbol code, it reads Note and passes every value so far to
        /// NumberOfDecimalsTupleStep.
        /// </summary>
        [Serializable]
        internal sealed class NoteTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string first;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string qtyUnitName;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string symbolName;

            [DebuggerNonUserCode]
            internal NoteTupleStep(string first, string qtyUnitName, string symbolName)
            {
                this.first = first;
                this.qtyUnitName = qtyUnitName;
                this.symbolName = symbolName;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string symbolCode)
            {
                // Note is the one field in this chain passed through the <|> operator, with "" as
                // the alternative value. Every other field is read with atAs alone.
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>("Note", new NoteConverter()), ""), new NumberOfDecimalsTupleStep(this.first, this.qtyUnitName, this.symbolName, symbolCode));
            }
        }

        /// <summary>
        /// Third link. Given the symbol name, it reads SymbolCode and builds NoteTupleStep with the
        /// three values held so far.
        /// </summary>
        [Serializable]
        internal sealed class SymbolCodeTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string first;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string qtyUnitName;

            [DebuggerNonUserCode]
            internal SymbolCodeTupleStep(string first, string qtyUnitName)
            {
                this.first = first;
                this.qtyUnitName = qtyUnitName;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string symbolName)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(JsonParseUtil.atAs<string>("SymbolCode", new SymbolCodeConverter()), new NoteTupleStep(this.first, this.qtyUnitName, symbolName));
            }
        }

        /// <summary>
        /// Second link. Given the quantity unit name, it reads SymbolName and carries first along
        /// to SymbolCodeTupleStep.
        /// </summary>
        [Serializable]
        internal sealed class SymbolNameTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string first;

            [DebuggerNonUserCode]
            internal SymbolNameTupleStep(string first)
            {
                this.first = first;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string qtyUnitName)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(JsonParseUtil.atAs<string>("SymbolName", new SymbolNameConverter()), new SymbolCodeTupleStep(this.first, qtyUnitName));
            }
        }

        /// <summary>
        /// Entry of the chain. It receives the value produced by whichever parser is bound before
        /// it, keeps it as first, and starts by reading QtyUnitName. Each step builds the next with
        /// all values read so far, so changing the tuple shape means editing every step and
        /// OrderDetailTupleBuilder.
        /// </summary>
        [Serializable]
        internal sealed class QtyUnitNameTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>>>
        {
            [DebuggerNonUserCode]
            internal QtyUnitNameTupleStep()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> Invoke(string first)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(JsonParseUtil.atAs<string>("QtyUnitName", new QtyUnitNameConverter()), new SymbolNameTupleStep(first));
            }
        }

        /// <summary>
        /// Converts a JToken to decimal through Newtonsoft's explicit conversion operator. A token
        /// that operator cannot convert makes Invoke throw.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToDecimalConverter : FSharpFunc<JToken, decimal>
        {
            [DebuggerNonUserCode]
            internal JTokenToDecimalConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Reads CommissionTax as a decimal for CommissionParserFactory, using the same explicit
        /// Newtonsoft conversion.
        /// </summary>
        [Serializable]
        internal sealed class CommissionTaxConverter : FSharpFunc<JToken, decimal>
        {
            [DebuggerNonUserCode]
            internal CommissionTaxConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Holds the commission read earlier. Once the tax is parsed, it returns a parser that
        /// succeeds with the total as text.
        /// </summary>
        [Serializable]
        internal sealed class CommissionSumBuilder : FSharpFunc<decimal, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public decimal commission;

            [DebuggerNonUserCode]
            internal CommissionSumBuilder(decimal commission)
            {
                this.commission = commission;
            }

            public override JsonParseUtil.JsonParser<string> Invoke(decimal commissionTax)
            {
                // The total is formatted with decimal.ToString(), so it uses the current culture,
                // unlike the string converters above, which use the invariant culture. For
                // example, 120 plus 12 gives "132", and 12.5 plus 1.25 gives "13.75" with the
                // culture's decimal separator.
                return JsonParseUtil.jparser.Return<string>((commission + commissionTax).ToString());
            }
        }

        /// <summary>
        /// Given a commission already parsed, builds a parser that reads CommissionTax and then
        /// sums the two. The tax parser goes through &lt;|&gt; with 0m as the alternative value.
        /// </summary>
        [Serializable]
        internal sealed class CommissionParserFactory : FSharpFunc<decimal, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal CommissionParserFactory()
            {
            }

            public override JsonParseUtil.JsonParser<string> Invoke(decimal commission)
            {
                return JsonParseUtil.jparser.Bind<decimal, string>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), JsonParseUtil.atAs<decimal>("CommissionTax", new CommissionTaxConverter()), 0m), new CommissionSumBuilder(commission));
            }
        }

        [Serializable]
        internal sealed class ReqInvoker : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            public override Unit Invoke(Unit unitVar)
            {
                this.@this.RequestOrderDetail();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class RestartReqEventHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal RestartReqEventHandler(OrderDetailViewModelBase @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Fires restartReqEvt with unit and returns the empty async Zero. That lets it serve
            /// as the binder that runs after the delay in RestartAfterDelayAsync. Its trigger
            /// happens only when the bind reaches this function.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                this.@this.restartReqEvt.Trigger(null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Body of an async created by MakeAsync. It runs computation in the given activation
        /// context, passes the unit result to binder, and continues with the async the binder
        /// returns.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindState : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindState(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed class RestartAfterDelayAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal RestartAfterDelayAsync(OrderDetailViewModelBase @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // This first trigger runs as soon as Invoke is called, before the returned async
                // is started. The second trigger comes from RestartReqEventHandler only once the
                // async is run and the sleep finishes. So an async that is run produces two
                // restart events one second apart, and one never started produces only the first.
                this.@this.restartReqEvt.Trigger(null);
                // FSharpAsync.Sleep takes milliseconds, so 1000 is a one-second pause before the
                // second trigger.
                FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1000);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindState(sleep, new OrderDetailClosures.RestartReqEventHandler(this.@this)));
            }
        }

        [Serializable]
        internal sealed partial class AfterFHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal AfterFHandler(OrderDetailViewModelBase @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Calls the view model's afterF. ConfirmOrderAsync hands an instance of this handler
            /// to OrderUtil.confirmOrCancel as its follow-up callback.
            /// </summary>
            public override Unit Invoke(Unit a)
            {
                this.@this.afterF();
                return null;
            }
        }

        /// <summary>
        /// Async body that completes at once with unit through OnSuccess, without waiting on
        /// anything.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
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
        /// Binder that ignores its unit argument and returns a new, already-completed async.
        /// Binding to it adds no work and simply ends a workflow with unit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                AsyncSuccessReturn success = new AsyncSuccessReturn();
                return AsyncPrimitives.MakeAsync<Unit>(success);
            }
        }

        /// <summary>
        /// Same bind pattern as AsyncBindState. ConfirmOrderAsync uses it to chain the confirm
        /// workflow to AsyncUnitFactory.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Builds the async that confirms or cancels this order. It reads the view model's order,
        /// symbol and margin data at Invoke time, not when the object is created.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmOrderAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal ConfirmOrderAsync(OrderDetailViewModelBase @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The view model keeps cashMargin in a form that is cast here to CashMrgn, because
                // confirmOrCancel takes that type.
                CashMrgn cashMargin = (CashMrgn)this.@this.cashMargin;
                // OmitConfirm is looked up through the service resolver on each Invoke. A change
                // to the user setting therefore applies to the next confirmation without
                // recreating this object.
                bool lbo = ((ISettingMgr)MELSALIN.Services.resolveByType(typeof(ISettingMgr))).UserSetting.OmitConfirm;
                // The route is always OrdRoute.OrdList and the source is always OrderSrc.OSDetail.
                // The whole confirmOrCancel workflow is passed through doWithOverWrap together
                // with the view model's _overWrapSub.
                FSharpAsync<Unit> confirm = OrderUtil.doWithOverWrap(this.@this._overWrapSub, OrderUtil.confirmOrCancel(lbo, this.@this._cmdy, this.@this.symbol, this.@this.sCode, this.@this.sName, this.@this._secT, cashMargin, this.@this.orderID, OrdRoute.OrdList, OrderSrc.OSDetail, new AfterFHandler(this.@this), this.@this.postVMsg));
                // Binding to AsyncUnitFactory makes the returned async finish with unit once the
                // confirm workflow completes.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindContinuation(confirm, new AsyncUnitFactory()));
            }
        }

        /// <summary>
        /// Maps a (key, JSON) pair to extra key/value pairs for the execution list. Only the key
        /// "Order.ExecutionList" produces output.
        /// </summary>
        [Serializable]
        internal sealed class ExecutionListTupleParser : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal ExecutionListTupleParser(OrderDetailViewModelBase @this)
            {
                this.@this = @this;
            }

            public override IEnumerable<Tuple<string, string>> Invoke(Tuple<string, JObject> tupledArg)
            {
                string key = tupledArg.Item1;
                JObject json = tupledArg.Item2;
                // The comparison is ordinal, so the key must match exactly, including case. Any
                // other key falls through to an empty sequence.
                if (string.Equals(key, "Order.ExecutionList", StringComparison.Ordinal))
                {
                    JsonParseUtil.JsonParser<string> parser = this.@this.commissionParser;
                    JToken token = json;
                    // The commission total is parsed when Invoke runs, not when the returned
                    // sequence is enumerated. Anything parse does on bad input therefore happens
                    // inside this call.
                    string totalCommission = JsonParseUtil.parse<string>(parser, token);
                    // Produces five pairs in a fixed order. ExecPriceUnit is always the literal
                    // "円". The other units and the decimal count come from view-model fields as
                    // they stand at call time.
                    return Operators.CreateSequence<Tuple<string, string>>(ListModule.OfArray(new[] { new Tuple<string, string>("OrderPriceUnit", this.@this.priceUnit), new Tuple<string, string>("ExecPriceUnit", "円"), new Tuple<string, string>("ExecQtyUnit", this.@this.qtyUnit), new Tuple<string, string>("NumberOfDecimals", this.@this.numOfdec), new Tuple<string, string>("TotalCommission", totalCommission) }));
                }
                return SeqModule.Empty<Tuple<string, string>>();
            }
        }

        /// <summary>
        /// Lazy sequence that yields each element of execList by index. It is driven by pc: 0 means
        /// not started, 1 means the range enumerator was just created, 2 means an item has been
        /// yielded, and 3 means finished.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [SpecialName]
        internal sealed class ExecutionListSequence : GeneratedSequenceBase<KVOwner>
        {
            /// <summary>
            /// GetFreshEnumerator passes this same collection instance to every new enumerator, so
            /// changes to it are visible to later enumerations.
            /// </summary>
            public ObservableCollection<KVOwner> execList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<int> @enum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KVOwner current;

            public ExecutionListSequence(ObservableCollection<KVOwner> execList, IEnumerator<int> @enum, int pc, KVOwner current)
            {
                this.execList = execList;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// GenerateNext returns 1 with current set when an item is available, and 0 when the
            /// sequence is exhausted. It does not use next.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<KVOwner> next)
            {
                if (this.pc == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.pc != 1)
                {
                    if (this.pc != 2)
                    {
                        // The index range is built once, on the first call, from Count at that
                        // moment. Count 3 gives 0, 1, 2. Count 0 gives 0..-1, which is empty, so
                        // the first MoveNext fails and the sequence ends. Items added later are
                        // not visited, and each item is read through the indexer only when it is
                        // yielded.
                        this.@enum = Operators.OperatorIntrinsics.RangeInt32(0, 1, this.execList.Count - 1).GetEnumerator();
                        this.pc = 1;
                    }
                    if (this.@enum.MoveNext())
                    {
                        int index = this.@enum.Current;
                        this.pc = 2;
                        this.current = this.execList[index];
                        return 1;
                    }
                }
                // Finishing disposes the range enumerator and clears the references. Any later
                // call sees pc 3 and returns 0 at once.
                this.pc = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
                this.@enum = null;
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                Exception pending = null;
                // pc is set to 3 before Dispose is called, so the loop ends after one pass even if
                // Dispose throws. The exception is kept and rethrown after the loop.
                while (this.pc != 3)
                {
                    try
                    {
                        // In state 0 no range enumerator exists yet, so disposal is skipped.
                        if (this.pc != 0)
                        {
                            this.pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
                        }
                        this.pc = 3;
                        this.current = null;
                    }
                    catch (Exception e)
                    {
                        // Exceptions that wrap a non-Exception throw are unwrapped to their
                        // WrappedException before being stored for rethrow.
                        pending = (Exception)(e is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException : e);
                    }
                }
                if (pending != null)
                {
                    throw pending;
                }
            }

            public override bool CheckClose
            {
                get
                {
                    // Closing has work only in states 1 and 2, where a range enumerator may still
                    // be live. States 0 and 3 report false.
                    switch (this.pc)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }

            [DebuggerNonUserCode]
            public override KVOwner LastGenerated
            {
                get { return this.current; }
            }

            /// <summary>
            /// Starts a new enumeration in state 0 over the same collection. Each enumeration
            /// therefore takes its own Count when it begins.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<KVOwner> GetFreshEnumerator()
            {
                return new OrderDetailClosures.ExecutionListSequence(this.execList, null, 0, null);
            }
        }

        /// <summary>
        /// Innermost adapter. Applying it to a string forwards straight to the wrapped clo3 and
        /// returns its result unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionAdapter : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> clo3;

            [DebuggerNonUserCode]
            internal StringFunctionAdapter(FSharpFunc<string, string> clo3)
            {
                this.clo3 = clo3;
            }

            public override string Invoke(string arg30)
            {
                return this.clo3.Invoke(arg30);
            }
        }

        /// <summary>
        /// Middle adapter. Applying it to a string partially applies clo2 and wraps the resulting
        /// function in a StringFunctionAdapter.
        /// </summary>
        [Serializable]
        internal sealed class StringCurriedAdapter : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> clo2;

            [DebuggerNonUserCode]
            internal StringCurriedAdapter(FSharpFunc<string, FSharpFunc<string, string>> clo2)
            {
                this.clo2 = clo2;
            }

            public override FSharpFunc<string, string> Invoke(string arg20)
            {
                FSharpFunc<string, string> inner = this.clo2.Invoke(arg20);
                return new StringFunctionAdapter(inner);
            }
        }

        /// <summary>
        /// Outer adapter for a curried int -&gt; string -&gt; string -&gt; string. Each
        /// one-argument application returns a new wrapper, and the final application reaches the
        /// innermost function. The result equals calling the wrapped function directly with the
        /// same three arguments.
        /// </summary>
        [Serializable]
        internal sealed class IntStringCurriedAdapter : FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> clo1;

            [DebuggerNonUserCode]
            internal IntStringCurriedAdapter(FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> clo1)
            {
                this.clo1 = clo1;
            }

            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(int arg10)
            {
                FSharpFunc<string, FSharpFunc<string, string>> inner = this.clo1.Invoke(arg10);
                return new StringCurriedAdapter(inner);
            }
        }

        [Serializable]
        internal sealed class ConvFHandler : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderDetailViewModelBase @this;

            internal ConvFHandler(OrderDetailViewModelBase @this)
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
