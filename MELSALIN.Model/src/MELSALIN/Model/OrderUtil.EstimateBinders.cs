/*
 * Builds a JSON parser for an order response's message fields as a chain of F# closures passed to
 * JsonParseUtil.jparser.Bind. MessagesParserFactory starts the chain. When withOrdVal is set, it
 * parses IfdoneUturn. Each binder then receives the value the previous step parsed, reads one more
 * key with asKVPOpt, and passes everything gathered so far to the next binder's constructor,
 * ending at EstimateCommissionTotalStep. Without withOrdVal, the factory returns the supplied
 * key/value options at once, and SuccessResultWrapper turns a finished OResMsgsVal into a
 * successful ExecResult.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using KeyValueOption = FSharpOption<Tuple<string, FSharpOption<string>>>;
    using MessagesParser = JsonParseUtil.JsonParser<OrderUtil.OResMsgsVal>;

    public static partial class OrderUtil
    {

        /// <summary>
        /// F#'s string conversion of a JSON value: invariant culture for numbers and dates, ""
        /// for a missing token.
        /// </summary>
        [Serializable]
        internal abstract class JTokenInvariantStringFunc : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            /// <summary>
            /// The token is handled as a plain object so that a scalar JValue, which implements
            /// IFormattable, is formatted without the thread's culture. For example, a decimal
            /// 1234.5 stays "1234.5" even under a comma-decimal culture. Objects and arrays are not
            /// IFormattable and fall back to ToString, which gives their JSON text. A null
            /// reference yields an empty string rather than throwing.
            /// </summary>
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable != null)
                    {
                        // A null format string selects the value's general format, so only the
                        // culture is fixed here.
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return obj.ToString();
                }
                return "";
            }
        }
        /// <summary>
        /// Neither this subclass nor the ones below change the base conversion, so they all produce
        /// the same string for the same token. Each parser step below constructs its own subclass
        /// as the converter for its key.
        /// </summary>
        [Serializable]
        internal sealed class JTokenFormatToString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenScalarToString2 : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenValueToString2 : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenToStringRenderer : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class KndDateString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class DelivDayKeyMapper : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class ExecutionDayKeyMapper : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class EstimateDeliveryValueKeyMapper : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class EstimateCommissionTotalKeyMapper : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenToInteger : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            /// <summary>
            /// Relies on Newtonsoft's explicit int conversion, which throws for a null or
            /// non-numeric token instead of returning a default, so that failure surfaces inside
            /// the parser.
            /// </summary>
            public override int Invoke(Newtonsoft.Json.Linq.JToken value) => (int)value;
        }
        [Serializable]
        internal sealed class JTokenDisplayToString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenPlainToString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenRawToString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenToInvariantText : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenToInvariantString : JTokenInvariantStringFunc { }
        [Serializable]
        internal sealed class JTokenToInt : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            /// <summary>
            /// Converts the same way as JTokenToInteger, with the same throwing behaviour on tokens
            /// that cannot convert.
            /// </summary>
            public override int Invoke(Newtonsoft.Json.Linq.JToken value) => (int)value;
        }
        [Serializable]
        internal sealed class JTokenToBool : FSharpFunc<Newtonsoft.Json.Linq.JToken, bool>
        {
            /// <summary>
            /// Newtonsoft's explicit bool conversion throws on a null or non-boolean token. Its
            /// only shown use is the IfdoneUturn parser.
            /// </summary>
            public override bool Invoke(Newtonsoft.Json.Linq.JToken value) => (bool)value;
        }

        /// <summary>
        /// Last shown link of the chain. It receives the parsed EstimateCommission_2 value and
        /// reads EstimateCommissionTax_2. It then passes all ten collected values, together with
        /// the unit and the original key/value list, to EstimateCommissionTotalStep.
        /// </summary>
        internal sealed class EstimateCommissionTaxBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            /// <summary>
            /// These fields only carry earlier results forward. Each binder holds exactly the
            /// values parsed before it, so every link in the chain has one field more than the link
            /// before.
            /// </summary>
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;
            public KeyValueOption commission;
            public KeyValueOption deliveryValue;
            public KeyValueOption totalProfitLossValue;
            public KeyValueOption orderConditionText;
            public KeyValueOption estimateExecutionValue;

            internal EstimateCommissionTaxBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue, KeyValueOption commission, KeyValueOption deliveryValue, KeyValueOption totalProfitLossValue, KeyValueOption orderConditionText, KeyValueOption estimateExecutionValue)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
                this.commission = commission;
                this.deliveryValue = deliveryValue;
                this.totalProfitLossValue = totalProfitLossValue;
                this.orderConditionText = orderConditionText;
                this.estimateExecutionValue = estimateExecutionValue;
            }

            /// <summary>
            /// The argument is the option parsed for EstimateCommission_2. The new step is created
            /// inside Invoke, so it captures that value only after the previous parse has produced
            /// it.
            /// </summary>
            public override MessagesParser Invoke(KeyValueOption estimateCommission)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenDisplayToString(), "EstimateCommissionTax_2"),
                    new EstimateCommissionTotalStep(vUnit, KeyValues, ifdoneUturn, executionValue, commission, deliveryValue, totalProfitLossValue, orderConditionText, estimateExecutionValue, estimateCommission));
            }
        }

        /// <summary>
        /// Receives the EstimateExecutionValue_2 option and reads EstimateCommission_2 with
        /// JTokenFormatToString before handing off to EstimateCommissionTaxBinder.
        /// </summary>
        internal sealed class EstimateCommissionBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;
            public KeyValueOption commission;
            public KeyValueOption deliveryValue;
            public KeyValueOption totalProfitLossValue;
            public KeyValueOption orderConditionText;

            internal EstimateCommissionBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue, KeyValueOption commission, KeyValueOption deliveryValue, KeyValueOption totalProfitLossValue, KeyValueOption orderConditionText)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
                this.commission = commission;
                this.deliveryValue = deliveryValue;
                this.totalProfitLossValue = totalProfitLossValue;
                this.orderConditionText = orderConditionText;
            }

            /// <summary>
            /// Parameter order matters: the value received here is forwarded as the last
            /// constructor argument, after orderConditionText.
            /// </summary>
            public override MessagesParser Invoke(KeyValueOption estimateExecutionValue)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenFormatToString(), "EstimateCommission_2"),
                    new EstimateCommissionTaxBinder(vUnit, KeyValues, ifdoneUturn, executionValue, commission, deliveryValue, totalProfitLossValue, orderConditionText, estimateExecutionValue));
            }
        }

        /// <summary>
        /// Receives the OrderConditionText option and reads EstimateExecutionValue_2 before handing
        /// off to EstimateCommissionBinder.
        /// </summary>
        internal sealed class EstimateExecutionValueBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;
            public KeyValueOption commission;
            public KeyValueOption deliveryValue;
            public KeyValueOption totalProfitLossValue;

            internal EstimateExecutionValueBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue, KeyValueOption commission, KeyValueOption deliveryValue, KeyValueOption totalProfitLossValue)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
                this.commission = commission;
                this.deliveryValue = deliveryValue;
                this.totalProfitLossValue = totalProfitLossValue;
            }

            public override MessagesParser Invoke(KeyValueOption orderConditionText)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenPlainToString(), "EstimateExecutionValue_2"),
                    new EstimateCommissionBinder(vUnit, KeyValues, ifdoneUturn, executionValue, commission, deliveryValue, totalProfitLossValue, orderConditionText));
            }
        }

        /// <summary>
        /// Receives the TotalProfitLossValue option and reads OrderConditionText with
        /// JTokenRawToString before handing off to EstimateExecutionValueBinder.
        /// </summary>
        internal sealed class OrderConditionTextBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;
            public KeyValueOption commission;
            public KeyValueOption deliveryValue;

            internal OrderConditionTextBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue, KeyValueOption commission, KeyValueOption deliveryValue)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
                this.commission = commission;
                this.deliveryValue = deliveryValue;
            }

            public override MessagesParser Invoke(KeyValueOption totalProfitLossValue)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenRawToString(), "OrderConditionText"),
                    new EstimateExecutionValueBinder(vUnit, KeyValues, ifdoneUturn, executionValue, commission, deliveryValue, totalProfitLossValue));
            }
        }

        /// <summary>
        /// Receives the DeliveryValue option and reads TotalProfitLossValue before handing off to
        /// OrderConditionTextBinder.
        /// </summary>
        internal sealed class TotalProfitLossValueBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;
            public KeyValueOption commission;

            internal TotalProfitLossValueBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue, KeyValueOption commission)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
                this.commission = commission;
            }

            public override MessagesParser Invoke(KeyValueOption deliveryValue)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenScalarToString2(), "TotalProfitLossValue"),
                    new OrderConditionTextBinder(vUnit, KeyValues, ifdoneUturn, executionValue, commission, deliveryValue));
            }
        }

        /// <summary>
        /// Receives the Commission option and reads DeliveryValue before handing off to
        /// TotalProfitLossValueBinder.
        /// </summary>
        internal sealed class DeliveryValueBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;
            public KeyValueOption executionValue;

            internal DeliveryValueBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn, KeyValueOption executionValue)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
                this.executionValue = executionValue;
            }

            public override MessagesParser Invoke(KeyValueOption commission)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenValueToString2(), "DeliveryValue"),
                    new TotalProfitLossValueBinder(vUnit, KeyValues, ifdoneUturn, executionValue, commission));
            }
        }

        /// <summary>
        /// Receives the ExecutionValue option and reads Commission with JTokenToInvariantText
        /// before handing off to DeliveryValueBinder.
        /// </summary>
        internal sealed class CommissionBinder : FSharpFunc<KeyValueOption, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;
            public bool ifdoneUturn;

            internal CommissionBinder(string vUnit, FSharpList<KeyValueOption> keyValues, bool ifdoneUturn)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
                this.ifdoneUturn = ifdoneUturn;
            }

            /// <summary>
            /// At this depth only the unit, the key/value list and the IfdoneUturn flag exist, plus
            /// the value passed in. The constructor calls further down the chain add one argument
            /// per key.
            /// </summary>
            public override MessagesParser Invoke(KeyValueOption executionValue)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenToInvariantText(), "Commission"),
                    new DeliveryValueBinder(vUnit, KeyValues, ifdoneUturn, executionValue));
            }
        }

        /// <summary>
        /// First binder after the flag parse. Unlike the other binders, it takes a bool rather than
        /// an option, because it receives the IfdoneUturn result.
        /// </summary>
        internal sealed class ExecutionValueBinder : FSharpFunc<bool, MessagesParser>
        {
            public string vUnit;
            public FSharpList<KeyValueOption> KeyValues;

            internal ExecutionValueBinder(string vUnit, FSharpList<KeyValueOption> keyValues)
            {
                this.vUnit = vUnit;
                this.KeyValues = keyValues;
            }

            /// <summary>
            /// Starts the field reads with ExecutionValue. The flag is forwarded unchanged to every
            /// later step.
            /// </summary>
            public override MessagesParser Invoke(bool ifdoneUturn)
            {
                return JsonParseUtil.jparser.Bind<KeyValueOption, OResMsgsVal>(
                    asKVPOpt<string>(new JTokenToInvariantString(), "ExecutionValue"),
                    new CommissionBinder(vUnit, KeyValues, ifdoneUturn));
            }
        }

        /// <summary>
        /// Used as the chooser for List.choose. Returning the option unchanged keeps the payload of
        /// every Some and drops every None, so [Some a; None; Some b] becomes [a; b].
        /// </summary>
        internal sealed class OptionIdentityFunc : FSharpFunc<KeyValueOption, KeyValueOption>
        {
            internal OptionIdentityFunc()
            {
            }

            public override KeyValueOption Invoke(KeyValueOption x)
            {
                return x;
            }
        }

        /// <summary>
        /// Entry function for the chain. It takes a unit string and a list of optional key/value
        /// pairs built elsewhere. The withOrdVal flag, fixed when the factory is constructed,
        /// decides whether the order-value keys are parsed at all.
        /// </summary>
        internal sealed class MessagesParserFactory : FSharpFunc<Tuple<string, FSharpList<KeyValueOption>>, MessagesParser>
        {
            public bool withOrdVal;

            internal MessagesParserFactory(bool withOrdVal)
            {
                this.withOrdVal = withOrdVal;
            }

            public override MessagesParser Invoke(Tuple<string, FSharpList<KeyValueOption>> unitAndKeyValues)
            {
                string vUnit = unitAndKeyValues.Item1;
                FSharpList<KeyValueOption> keyValues = unitAndKeyValues.Item2;
                // Only this branch reads further JSON. The other branch never inspects the token.
                if (withOrdVal)
                {
                    // IfdoneUturn is read as a bool through JTokenToBool. The parser is then
                    // combined with the literal false through JsonParseUtil's <|> operator before
                    // being bound.
                    JsonParseUtil.JsonParser<bool> ifdoneUturn = JsonParseUtil.atAs<bool>("IfdoneUturn", new JTokenToBool());
                    // InvokeFast applies the curried operator to both arguments in one call,
                    // yielding the bool parser that the rest of the chain depends on.
                    return JsonParseUtil.jparser.Bind<bool, OResMsgsVal>(
                        FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), ifdoneUturn, false),
                        new ExecutionValueBinder(vUnit, keyValues));
                }
                // The list is filtered to its Some entries, and the message value is built with
                // false as its second argument. No order-value fields are added on this path.
                return JsonParseUtil.jparser.Return<OResMsgsVal>(
                    new OResMsgsVal(ListModule.Choose<KeyValueOption, Tuple<string, FSharpOption<string>>>(new OptionIdentityFunc(), keyValues), false));
            }
        }

        /// <summary>
        /// Performs the same null, IFormattable and ToString conversion as
        /// JTokenInvariantStringFunc. It is written out separately rather than derived from that
        /// base, so a change to one does not affect the other.
        /// </summary>
        internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
        {
            internal JTokenToStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    IFormattable formattable = boxed as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// The final continuation for a parsed message value. It does not read any more JSON, and
        /// it cannot produce the error case.
        /// </summary>
        internal sealed class SuccessResultWrapper : FSharpFunc<OResMsgsVal, JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>>>
        {
            internal SuccessResultWrapper()
            {
            }

            public override JsonParseUtil.JsonParser<ExecResult<ORSuccessValue, ORErrorValue>> Invoke(OResMsgsVal messages)
            {
                // Wraps the messages in ORSuccessValue, marks the result as ERSuccess, and lifts
                // it back into a parser with Return so it can end a Bind chain.
                return JsonParseUtil.jparser.Return<ExecResult<ORSuccessValue, ORErrorValue>>(
                    ExecResult<ORSuccessValue, ORErrorValue>.NewERSuccess(new ORSuccessValue(messages)));
            }
        }

        internal sealed partial class JTokenToString : FSharpFunc<JToken, string>
        {
            /// <summary>
            /// A parameterless constructor lets callers create a fresh converter instance at each
            /// use. The conversion logic belongs to the rest of this partial class.
            /// </summary>
            internal JTokenToString()
            {
            }
        }
    }
}
