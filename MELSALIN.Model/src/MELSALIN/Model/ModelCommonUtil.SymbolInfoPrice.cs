/*
 * Builds JSON parsers that turn a token into SymbolInfoPrice and SymbolInfoPriceOHLC values, as a
 * chain of FSharpFunc continuation classes run through the JsonParseUtil.jparser builder. Each
 * binder reads one named field with JsonParseUtil.atAs, combines that parser with None through
 * JsonParseUtil's <|> operator, and passes the parsed option to the next binder through Bind.
 * Values parsed earlier move forward as constructor arguments kept in fields, so each step carries
 * every prior result. The last step hands them all, by position, to a record constructor. The
 * small JToken-to-decimal classes and their option wrappers supply the conversion for each field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.CommonType;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class ChangedRatioBinder : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<decimal>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice>> {
          /// <summary>
          /// Reads ChangedRatio after ChangedPrice, and _arg3 is the ChangedPrice option handed in
          /// by ChangedPriceBinder's Bind. The ratio parser is bound to a PriceStatusBinder built
          /// from the stored price and priceTime plus _arg3, so that continuation gets the ratio as
          /// its input while the earlier values stay captured.
          /// </summary>
          public override JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice> Invoke(Microsoft.FSharp.Core.FSharpOption<decimal> _arg3) {
            // The shared builder whose Bind runs one parser and feeds its result to the next
            // continuation.
            JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
            // The JSON property read by this step; changing it changes which key of the incoming
            // object is looked up.
            string v1 = "ChangedRatio"; 
            JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>> j;
            
            { 
              // The JToken-to-decimal converter is wrapped by NullableDecimalValueReader, so atAs
              // is asked for an option of decimal rather than a bare decimal.
              FSharpFunc<JToken,decimal> f3 = new DecimalValueReader();
              j = JsonParseUtil.atAs<Microsoft.FSharp.Core.FSharpOption<decimal>>(v1, new NullableDecimalValueReader(f3));
            }
            // InvokeFast applies the two-argument <|> operator to the field parser and None (F#
            // represents None as null), and the resulting parser's option is what Bind passes on.
            return jparser.Bind<Microsoft.FSharp.Core.FSharpOption<decimal>,MELSALIN.Model.CommonType.SymbolInfoPrice>(FSharpFunc<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>,Microsoft.FSharp.Core.FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>>(
              JsonParseUtil.op_LessBarGreater<Microsoft.FSharp.Core.FSharpOption<decimal>>(), j, (FSharpOption<decimal>) null), new PriceStatusBinder(this.price, this.priceTime, _arg3));
          }
        }

        /// <summary>
        /// Receives the PriceTime option and reads ChangedPrice, carrying forward the decimal
        /// option that PriceTimeBinder was given.
        /// </summary>
        [Serializable]
        internal sealed class ChangedPriceBinder : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice>> {
          /// <summary>
          /// The decimal option that PriceTimeBinder received; this class only forwards it and
          /// never inspects it.
          /// </summary>
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg1;
          [DebuggerNonUserCode]
          internal ChangedPriceBinder(Microsoft.FSharp.Core.FSharpOption<decimal> _arg1) {
            this._arg1 = _arg1;
          }

          /// <summary>
          /// _arg2 is the parsed PriceTime option. The ChangedPrice result continues to
          /// ChangedRatioBinder, with _arg1 and _arg2 passed in that order.
          /// </summary>
          public override JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice> Invoke(Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>> _arg2) {
            JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
            string v1 = "ChangedPrice"; 
            JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>> j;
            
            { 
              // DecimalValueConverter does the per-token conversion, and
              // NullableDecimalValueConverter lifts it to the option type requested from atAs.
              FSharpFunc<JToken,decimal> f3 = new DecimalValueConverter();
              j = JsonParseUtil.atAs<Microsoft.FSharp.Core.FSharpOption<decimal>>(v1, new NullableDecimalValueConverter(f3));
            }
            // The continuation order is fixed here: ChangedPrice is parsed before ChangedRatio, so
            // reordering these binders changes which value lands in which later slot.
            return jparser.Bind<Microsoft.FSharp.Core.FSharpOption<decimal>,MELSALIN.Model.CommonType.SymbolInfoPrice>(FSharpFunc<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>,Microsoft.FSharp.Core.FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>>(
              JsonParseUtil.op_LessBarGreater<Microsoft.FSharp.Core.FSharpOption<decimal>>(), j, (FSharpOption<decimal>) null), new ChangedRatioBinder(this._arg1, _arg2));
          }
        }

        /// <summary>
        /// Holds no state. It receives a decimal option, parses PriceTime as an optional pair of
        /// ints, and starts ChangedPriceBinder with only the received value captured.
        /// </summary>
        [Serializable]
        internal sealed class PriceTimeBinder : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<decimal>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice>> {
          /// <summary>
          /// _arg1 is not read here; it is captured into ChangedPriceBinder so later steps still
          /// have it.
          /// </summary>
          public override JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPrice> Invoke(Microsoft.FSharp.Core.FSharpOption<decimal> _arg1) {
            JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
            string v1 = "PriceTime"; 
            JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>> j;
            
            { 
              // TimeOfDayConverter yields a Tuple<int,int> for a token, and
              // NullableTimeOfDayConverter makes the result an option of that tuple.
              FSharpFunc<JToken,System.Tuple<int,int>> f3 = new TimeOfDayConverter();
              j = JsonParseUtil.atAs<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>>(v1, new NullableTimeOfDayConverter(f3));
            }
            // Unlike the decimal steps, the alternative and Bind are typed on the tuple option
            // here, so changing this field's type means changing every generic argument in this
            // call.
            return jparser.Bind<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>,MELSALIN.Model.CommonType.SymbolInfoPrice>(FSharpFunc<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>>,Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>>.InvokeFast<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>>>(
              JsonParseUtil.op_LessBarGreater<Microsoft.FSharp.Core.FSharpOption<System.Tuple<int,int>>>(), j, (FSharpOption<System.Tuple<int,int>>) null), new ChangedPriceBinder(_arg1));
          }
        }

        /// <summary>
        /// Converts a token with Newtonsoft's explicit JToken-to-decimal cast, which accepts
        /// numeric and numeric-text values and throws ArgumentException for a JSON null or another
        /// token type.
        /// </summary>
        [Serializable]
        internal sealed class DecimalTokenConverter2 : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Lifts a JToken-to-decimal function to one that returns an option, by passing the
        /// function and the token to JsonParseUtil.nullOr.
        /// </summary>
        [Serializable]
        internal sealed class OpenPriceReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          /// <summary>
          /// The conversion that nullOr applies; only the constructor sets it.
          /// </summary>
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal OpenPriceReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Same explicit decimal cast as DecimalTokenConverter2, kept as its own class so it can be
        /// paired with HighPriceReader.
        /// </summary>
        [Serializable]
        internal sealed class DecimalTokenConverter22 : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Same lifting as OpenPriceReader: the stored converter and the token go to
        /// JsonParseUtil.nullOr, which produces the option.
        /// </summary>
        [Serializable]
        internal sealed class HighPriceReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          /// <summary>
          /// Set once by the constructor and used on each Invoke.
          /// </summary>
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal HighPriceReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Explicit decimal cast, with the same throwing behaviour for a JSON null or a non-numeric
        /// token.
        /// </summary>
        [Serializable]
        internal sealed class DecimalTokenConverter3 : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Wraps its converter with JsonParseUtil.nullOr so the result is an option of decimal.
        /// </summary>
        [Serializable]
        internal sealed class LowPriceReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal LowPriceReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Plain explicit cast from JToken to decimal; numeric text such as "12.5" converts, and a
        /// JSON null throws.
        /// </summary>
        [Serializable]
        internal sealed class CalcLastCloseValue : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Option-producing wrapper around a JToken-to-decimal function, delegating to
        /// JsonParseUtil.nullOr.
        /// </summary>
        [Serializable]
        internal sealed class CalcLastCloseReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal CalcLastCloseReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Explicit cast from JToken to decimal, identical to the other value converters in this
        /// file.
        /// </summary>
        [Serializable]
        internal sealed class BidValue : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Lifts the given converter through JsonParseUtil.nullOr; it holds no state besides the
        /// converter.
        /// </summary>
        [Serializable]
        internal sealed class BidReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal BidReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Explicit JToken-to-decimal cast; the conversion logic is the same as BidValue.
        /// </summary>
        [Serializable]
        internal sealed class AskValue : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Passes its converter and the token to JsonParseUtil.nullOr and returns that option
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class AskReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal AskReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Explicit decimal cast of the token, throwing for a JSON null or a non-numeric token
        /// type.
        /// </summary>
        [Serializable]
        internal sealed class BidVolumeValue : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Option wrapper over a decimal converter, delegating to JsonParseUtil.nullOr.
        /// </summary>
        [Serializable]
        internal sealed class BidVolumeReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal BidVolumeReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Same explicit cast as the other value converters.
        /// </summary>
        [Serializable]
        internal sealed class AskVolumeValue : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Delegates to JsonParseUtil.nullOr with the converter it was built with.
        /// </summary>
        [Serializable]
        internal sealed class AskVolumeReader : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal AskVolumeReader(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Explicit decimal cast used by SpreadPriceBinder for the SpreadPrice field.
        /// </summary>
        [Serializable]
        internal sealed class DecimalTokenConverter9 : FSharpFunc<Newtonsoft.Json.Linq.JToken,decimal> {
          public override decimal Invoke(JToken value) {
            return (decimal) value;
          }
        }

        /// <summary>
        /// Wraps DecimalTokenConverter9 in SpreadPriceBinder so that atAs yields an option of
        /// decimal for SpreadPrice.
        /// </summary>
        [Serializable]
        internal sealed class OptionalDecimalConverter9 : FSharpFunc<Newtonsoft.Json.Linq.JToken,Microsoft.FSharp.Core.FSharpOption<decimal>> {
          public FSharpFunc<JToken,decimal> ValueConverter;
          [DebuggerNonUserCode]
          internal OptionalDecimalConverter9(FSharpFunc<JToken,decimal> converter) {
            this.ValueConverter = converter;
          }

          public override FSharpOption<decimal> Invoke(JToken jt) {
            return JsonParseUtil.nullOr<decimal>(this.ValueConverter, jt);
          }
        }

        /// <summary>
        /// Final step of the OHLC chain: it parses nothing more and wraps the finished record with
        /// jparser.Return.
        /// </summary>
        [Serializable]
        internal sealed class SymbolInfoPriceOhlcBuilder : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<decimal>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC>> {
          /// <summary>
          /// The SymbolInfoPrice already parsed at the start of the OHLC chain.
          /// </summary>
          public MELSALIN.Model.CommonType.SymbolInfoPrice _arg1;
          /// <summary>
          /// _arg2 through _arg9 are the eight decimal options read after the SymbolInfoPrice,
          /// stored in the order they are passed to the SymbolInfoPriceOHLC constructor.
          /// </summary>
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg2;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg3;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg4;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg5;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg6;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg7;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg8;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg9;
          [DebuggerNonUserCode]
          internal SymbolInfoPriceOhlcBuilder(MELSALIN.Model.CommonType.SymbolInfoPrice _arg1, Microsoft.FSharp.Core.FSharpOption<decimal> _arg2, Microsoft.FSharp.Core.FSharpOption<decimal> _arg3, Microsoft.FSharp.Core.FSharpOption<decimal> _arg4, Microsoft.FSharp.Core.FSharpOption<decimal> _arg5, Microsoft.FSharp.Core.FSharpOption<decimal> _arg6, Microsoft.FSharp.Core.FSharpOption<decimal> _arg7, Microsoft.FSharp.Core.FSharpOption<decimal> _arg8, Microsoft.FSharp.Core.FSharpOption<decimal> _arg9) {
            this._arg1 = _arg1;
            this._arg2 = _arg2;
            this._arg3 = _arg3;
            this._arg4 = _arg4;
            this._arg5 = _arg5;
            this._arg6 = _arg6;
            this._arg7 = _arg7;
            this._arg8 = _arg8;
            this._arg9 = _arg9;
          }

          /// <summary>
          /// _arg10 is the SpreadPrice option. All ten values are passed by position, so field
          /// order must match the record's parameter order; for example, swapping _arg9 and _arg10
          /// would put the spread into the previous field's slot.
          /// </summary>
          public override JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC> Invoke(Microsoft.FSharp.Core.FSharpOption<decimal> _arg10) {
            return JsonParseUtil.jparser.Return<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC>(new MELSALIN.Model.CommonType.SymbolInfoPriceOHLC(_arg1, _arg2, _arg3, _arg4, _arg5,
                                                                        _arg6, _arg7, _arg8, _arg9, _arg10));
          }
        }

        /// <summary>
        /// Holds the SymbolInfoPrice and seven decimal options, receives an eighth, reads
        /// SpreadPrice, and gives all ten values to SymbolInfoPriceOhlcBuilder.
        /// </summary>
        [Serializable]
        internal sealed class SpreadPriceBinder : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<decimal>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC>> {
          /// <summary>
          /// Captured values from earlier steps, forwarded unchanged to the builder.
          /// </summary>
          public MELSALIN.Model.CommonType.SymbolInfoPrice _arg1;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg2;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg3;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg4;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg5;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg6;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg7;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg8;
          [DebuggerNonUserCode]
          internal SpreadPriceBinder(MELSALIN.Model.CommonType.SymbolInfoPrice _arg1, Microsoft.FSharp.Core.FSharpOption<decimal> _arg2, Microsoft.FSharp.Core.FSharpOption<decimal> _arg3, Microsoft.FSharp.Core.FSharpOption<decimal> _arg4, Microsoft.FSharp.Core.FSharpOption<decimal> _arg5, Microsoft.FSharp.Core.FSharpOption<decimal> _arg6, Microsoft.FSharp.Core.FSharpOption<decimal> _arg7, Microsoft.FSharp.Core.FSharpOption<decimal> _arg8) {
            this._arg1 = _arg1;
            this._arg2 = _arg2;
            this._arg3 = _arg3;
            this._arg4 = _arg4;
            this._arg5 = _arg5;
            this._arg6 = _arg6;
            this._arg7 = _arg7;
            this._arg8 = _arg8;
          }

          /// <summary>
          /// The incoming _arg9 takes the builder's _arg9 slot, and the SpreadPrice result becomes
          /// its _arg10.
          /// </summary>
          public override JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC> Invoke(Microsoft.FSharp.Core.FSharpOption<decimal> _arg9) {
            JsonParseUtil.JsonParserBuilder jparser = JsonParseUtil.jparser;
            // The key looked up for the last value of the OHLC record.
            string v1 = "SpreadPrice"; 
            JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>> j;
            
            { 
              // DecimalTokenConverter9 and OptionalDecimalConverter9 form the same
              // converter-plus-nullOr pair used by the other readers.
              FSharpFunc<JToken,decimal> f3 = new DecimalTokenConverter9();
              j = JsonParseUtil.atAs<Microsoft.FSharp.Core.FSharpOption<decimal>>(v1, new OptionalDecimalConverter9(f3));
            }
            // Named arguments make each captured field map one-to-one onto the builder, and the
            // only new value passed is the _arg9 received by this step.
            return jparser.Bind<Microsoft.FSharp.Core.FSharpOption<decimal>,MELSALIN.Model.CommonType.SymbolInfoPriceOHLC>(FSharpFunc<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>,Microsoft.FSharp.Core.FSharpOption<decimal>>.InvokeFast<JsonParseUtil.JsonParser<Microsoft.FSharp.Core.FSharpOption<decimal>>>(
              JsonParseUtil.op_LessBarGreater<Microsoft.FSharp.Core.FSharpOption<decimal>>(), j, (FSharpOption<decimal>) null), new SymbolInfoPriceOhlcBuilder(_arg1: this._arg1, _arg2: this._arg2, _arg3: this._arg3, _arg4: this._arg4, _arg5: this._arg5,
              _arg6: this._arg6, _arg7: this._arg7, _arg8: this._arg8, _arg9: _arg9));
          }
        }

        [Serializable]
        internal sealed partial class AskVolumeStep : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<decimal>,JsonParseUtil.JsonParser<MELSALIN.Model.CommonType.SymbolInfoPriceOHLC>> {
          /// <summary>
          /// _arg1 through _arg7 carry the SymbolInfoPrice and six decimal options, in the same
          /// order as the first seven fields of SpreadPriceBinder.
          /// </summary>
          public MELSALIN.Model.CommonType.SymbolInfoPrice _arg1;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg2;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg3;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg4;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg5;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg6;
          public Microsoft.FSharp.Core.FSharpOption<decimal> _arg7;
        }
    }
}
