/*
 * Builds JSON parsers for chart indicator descriptions out of chained steps. Each class is a
 * function that receives the value produced by the previous step and reads the next property with
 * JsonParseUtil. It passes everything gathered so far to the next class through the builder's
 * Bind, and the last class wraps the finished object with Return. A parameter property is read in
 * the order Name, Min, Max, Step, Type; an indicator property is read as Name, PrmProps,
 * DefPrmVals. Shorter chains turn Value, PrmVals or DTypeToPrmVals into tuples, and the remaining
 * classes convert single JSON tokens to strings, doubles, booleans, data types, request types or
 * optional strings. Each step's fields hold the earlier results, so constructor arguments must
 * follow the reading order.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using static Trading.Chart.BaseTypes;

namespace MELSALIN.Model
{
    public static partial class ChartUtil
    {
        /// <summary>
        /// Last reading step of the parameter-property chain. It holds key, name, min and max from
        /// earlier steps, receives the step size as its argument, reads Type, and forwards all six
        /// values to ChPrmPropHiddenBinder.
        /// </summary>
        [Serializable]
        internal sealed class IntPrmPropBinder : FSharpFunc<double, JsonParseUtil.JsonParser<ChPrmProp>>
        {
            /// <summary>
            /// Copied unchanged from the earlier steps of the chain; this class never changes them,
            /// it only passes them on.
            /// </summary>
            public string key;
            public string name;
            public double min;
            public double max;

            internal IntPrmPropBinder(string key, string name, double min, double max)
            {
                this.key = key;
                this.name = name;
                this.min = min;
                this.max = max;
            }

            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(double step)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> typeParser = JsonParseUtil.atAs<string>("Type", new TokenToInvariantString());
                // Combines the Type parser with the value "Int" through JsonParseUtil's <|>
                // operator, so "Int" is the alternative result of this step.
                JsonParseUtil.JsonParser<string> typeOrDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), typeParser, "Int");
                // The step size is not read here. It arrives as the argument and is forwarded
                // together with the four captured fields to the binder that receives Type.
                return builder.Bind<string, ChPrmProp>(typeOrDefault, new ChPrmPropHiddenBinder(key, name, min, max, step));
            }
        }

        /// <summary>
        /// Fourth step of the parameter-property chain. It receives max, reads Step with 1 as the
        /// alternative value, then continues with IntPrmPropBinder, which needs max in addition to
        /// the fields held here.
        /// </summary>
        [Serializable]
        internal sealed class StepPrmPropBinder : FSharpFunc<double, JsonParseUtil.JsonParser<ChPrmProp>>
        {
            public string key;
            public string name;
            public double min;

            internal StepPrmPropBinder(string key, string name, double min)
            {
                this.key = key;
                this.name = name;
                this.min = min;
            }

            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(double max)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<double> stepParser = JsonParseUtil.atAs<double>("Step", new TokenToDoubleConverter());
                // Same pattern as the other numeric steps: the Step parser is paired through <|>
                // with 1, so an object without Step carries a step of 1 into IntPrmPropBinder.
                JsonParseUtil.JsonParser<double> stepOrDefault = FSharpFunc<JsonParseUtil.JsonParser<double>, double>.InvokeFast<JsonParseUtil.JsonParser<double>>(JsonParseUtil.op_LessBarGreater<double>(), stepParser, 1d);
                return builder.Bind<double, ChPrmProp>(stepOrDefault, new IntPrmPropBinder(key, name, min, max));
            }
        }

        /// <summary>
        /// Third step of the parameter-property chain. It receives min, reads Max with 255 as the
        /// alternative value, and hands key, name and min to StepPrmPropBinder with max as that
        /// binder's argument.
        /// </summary>
        [Serializable]
        internal sealed class MaxPrmPropBinder : FSharpFunc<double, JsonParseUtil.JsonParser<ChPrmProp>>
        {
            public string key;
            public string name;

            internal MaxPrmPropBinder(string key, string name)
            {
                this.key = key;
                this.name = name;
            }

            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(double min)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<double> maxParser = JsonParseUtil.atAs<double>("Max", new TokenToDoubleReader());
                // 255 is the alternative for Max, so a JSON object giving only Name yields the
                // range 1 to 255 once Min also takes its alternative.
                JsonParseUtil.JsonParser<double> maxOrDefault = FSharpFunc<JsonParseUtil.JsonParser<double>, double>.InvokeFast<JsonParseUtil.JsonParser<double>>(JsonParseUtil.op_LessBarGreater<double>(), maxParser, 255d);
                return builder.Bind<double, ChPrmProp>(maxOrDefault, new StepPrmPropBinder(key, name, min));
            }
        }

        /// <summary>
        /// Second step of the parameter-property chain. It receives the name read by
        /// PrmPropNameParser, reads Min with 1 as the alternative value, and creates
        /// MaxPrmPropBinder with the key and name.
        /// </summary>
        [Serializable]
        internal sealed class MinPrmPropBinder : FSharpFunc<string, JsonParseUtil.JsonParser<ChPrmProp>>
        {
            public string key;

            internal MinPrmPropBinder(string key)
            {
                this.key = key;
            }

            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(string name)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<double> minParser = JsonParseUtil.atAs<double>("Min", new TokenToDoubleCaster());
                JsonParseUtil.JsonParser<double> minOrDefault = FSharpFunc<JsonParseUtil.JsonParser<double>, double>.InvokeFast<JsonParseUtil.JsonParser<double>>(JsonParseUtil.op_LessBarGreater<double>(), minParser, 1d);
                return builder.Bind<double, ChPrmProp>(minOrDefault, new MaxPrmPropBinder(key, name));
            }
        }

        /// <summary>
        /// Entry step of the parameter-property chain. The caller supplies the key and Name is read
        /// from the JSON object. Example: key "p" with {"Name":"Period","Min":2,"Max":50} passes
        /// name "Period", min 2, max 50, step 1 and type "Int" on to ChPrmPropHiddenBinder.
        /// </summary>
        [Serializable]
        internal sealed class PrmPropNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<ChPrmProp>>
        {
            internal PrmPropNameParser()
            {
            }

            public override JsonParseUtil.JsonParser<ChPrmProp> Invoke(string key)
            {
                // Unlike Min, Max, Step and Type, Name is not paired with an alternative value
                // through <|>.
                return JsonParseUtil.jparser.Bind<string, ChPrmProp>(JsonParseUtil.atAs<string>("Name", new TokenToStringConverter()), new MinPrmPropBinder(key));
            }
        }

        /// <summary>
        /// Converts a token to text. A null token gives an empty string, a JValue is formatted with
        /// the invariant culture, and any other token falls back to ToString(). For example, 1.5
        /// becomes "1.5" even where the current culture uses a comma separator.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringConverter : FSharpFunc<JToken, string>
        {
            internal JTokenInvariantStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                // JValue implements IFormattable, while object and array tokens do not and take
                // the ToString() branch, which returns their JSON text.
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Reads a numeric property using Newtonsoft's explicit double conversion. Unlike the
        /// string converters, it has no empty-value case, so a token that cannot be converted
        /// raises an exception instead of producing a default.
        /// </summary>
        [Serializable]
        internal sealed class JTokenDoubleConverter : FSharpFunc<JToken, double>
        {
            internal JTokenDoubleConverter()
            {
            }

            public override double Invoke(JToken value)
            {
                return (double)value;
            }
        }

        /// <summary>
        /// Final step of the named-value chain: it pairs the name captured at construction with the
        /// parsed number and wraps the pair with Return without reading anything else.
        /// </summary>
        [Serializable]
        internal sealed class NamedValueReturner : FSharpFunc<double, JsonParseUtil.JsonParser<Tuple<string, double>>>
        {
            public string name;

            internal NamedValueReturner(string name)
            {
                this.name = name;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, double>> Invoke(double value)
            {
                return JsonParseUtil.jparser.Return<Tuple<string, double>>(new Tuple<string, double>(name, value));
            }
        }

        /// <summary>
        /// Reads a (name, value) pair where the caller supplies the name and the number comes from
        /// the Value property. Example: name "Period" with {"Value":14} yields ("Period", 14.0).
        /// </summary>
        [Serializable]
        internal sealed class NamedValueParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, double>>>
        {
            internal NamedValueParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, double>> Invoke(string name)
            {
                return JsonParseUtil.jparser.Bind<double, Tuple<string, double>>(JsonParseUtil.atAs<double>("Value", new JTokenDoubleConverter()), new NamedValueReturner(name));
            }
        }

        /// <summary>
        /// Same conversion as JTokenInvariantStringConverter: empty string for null, invariant
        /// formatting for values, ToString() otherwise.
        /// </summary>
        [Serializable]
        internal sealed class JTokenDisplayStringConverter : FSharpFunc<JToken, string>
        {
            internal JTokenDisplayStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Holds the data-type name as raw text and converts it with sToDType only when the PrmVals
        /// array has been parsed, then returns the data type paired with that array.
        /// </summary>
        [Serializable]
        internal sealed class DataTypeValuesReturner : FSharpFunc<Tuple<string, double>[], JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>>>
        {
            public string dataTypeName;

            internal DataTypeValuesReturner(string dataTypeName)
            {
                this.dataTypeName = dataTypeName;
            }

            public override JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>> Invoke(Tuple<string, double>[] prmVals)
            {
                return JsonParseUtil.jparser.Return<Tuple<DataType, Tuple<string, double>[]>>(new Tuple<DataType, Tuple<string, double>[]>(sToDType(dataTypeName), prmVals));
            }
        }

        /// <summary>
        /// Reads the PrmVals array for a data-type name supplied by the caller and passes the
        /// parsed array to DataTypeValuesReturner, which turns the name into a DataType.
        /// </summary>
        [Serializable]
        internal sealed class PrmValsParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>>>
        {
            internal PrmValsParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>> Invoke(string dataTypeName)
            {
                // prmValParser is a ChartUtil member applied to every element of the PrmVals
                // array; arrayAs lifts it to the whole array and parseAt selects the property.
                JsonParseUtil.JsonParser<Tuple<string, double>[]> prmValsParser = JsonParseUtil.parseAt<Tuple<string, double>[]>("PrmVals", JsonParseUtil.arrayAs<Tuple<string, double>>(prmValParser));
                return JsonParseUtil.jparser.Bind<Tuple<string, double>[], Tuple<DataType, Tuple<string, double>[]>>(prmValsParser, new DataTypeValuesReturner(dataTypeName));
            }
        }

        /// <summary>
        /// Same conversion as JTokenInvariantStringConverter; despite its name it also formats with
        /// the invariant culture.
        /// </summary>
        [Serializable]
        internal sealed class JTokenCultureStringConverter : FSharpFunc<JToken, string>
        {
            internal JTokenCultureStringConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Converter used for the indicator's Name property; its body matches
        /// JTokenInvariantStringConverter.
        /// </summary>
        [Serializable]
        internal sealed class IndicatorNameConverter : FSharpFunc<JToken, string>
        {
            internal IndicatorNameConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Last step of the indicator chain: it builds a ChIndProp from the key, name and parameter
        /// properties gathered earlier plus the default parameter values it receives, and wraps it
        /// with Return.
        /// </summary>
        [Serializable]
        internal sealed class ChIndPropBuilder : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>[], JsonParseUtil.JsonParser<ChIndProp>>
        {
            public string key;
            public string name;
            public ChPrmProp[] prmProps;

            internal ChIndPropBuilder(string key, string name, ChPrmProp[] prmProps)
            {
                this.key = key;
                this.name = name;
                this.prmProps = prmProps;
            }

            public override JsonParseUtil.JsonParser<ChIndProp> Invoke(Tuple<DataType, Tuple<string, double>[]>[] defPrmVals)
            {
                return JsonParseUtil.jparser.Return<ChIndProp>(new ChIndProp(key, name, prmProps, defPrmVals));
            }
        }

        /// <summary>
        /// Third step of the indicator chain. It receives the parsed parameter properties, reads
        /// DefPrmVals, and passes all values on to ChIndPropBuilder.
        /// </summary>
        [Serializable]
        internal sealed class DefPrmValsBinder : FSharpFunc<ChPrmProp[], JsonParseUtil.JsonParser<ChIndProp>>
        {
            public string key;
            public string name;

            internal DefPrmValsBinder(string key, string name)
            {
                this.key = key;
                this.name = name;
            }

            public override JsonParseUtil.JsonParser<ChIndProp> Invoke(ChPrmProp[] prmProps)
            {
                // Each DefPrmVals element is parsed with dTypeToPrmVsParser, the same element
                // parser DTypeToPrmValsParser applies to DTypeToPrmVals.
                JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>[]> defPrmValsParser = JsonParseUtil.parseAt<Tuple<DataType, Tuple<string, double>[]>[]>("DefPrmVals", JsonParseUtil.arrayAs<Tuple<DataType, Tuple<string, double>[]>>(dTypeToPrmVsParser));
                return JsonParseUtil.jparser.Bind<Tuple<DataType, Tuple<string, double>[]>[], ChIndProp>(defPrmValsParser, new ChIndPropBuilder(key, name, prmProps));
            }
        }

        /// <summary>
        /// Second step of the indicator chain. It receives the indicator name, reads the PrmProps
        /// array with prmPropParser, and continues with DefPrmValsBinder.
        /// </summary>
        [Serializable]
        internal sealed class PrmPropsBinder : FSharpFunc<string, JsonParseUtil.JsonParser<ChIndProp>>
        {
            public string key;

            internal PrmPropsBinder(string key)
            {
                this.key = key;
            }

            public override JsonParseUtil.JsonParser<ChIndProp> Invoke(string name)
            {
                JsonParseUtil.JsonParser<ChPrmProp[]> prmPropsParser = JsonParseUtil.parseAt<ChPrmProp[]>("PrmProps", JsonParseUtil.arrayAs<ChPrmProp>(prmPropParser));
                return JsonParseUtil.jparser.Bind<ChPrmProp[], ChIndProp>(prmPropsParser, new DefPrmValsBinder(key, name));
            }
        }

        /// <summary>
        /// Entry step of the indicator chain: the key comes from the caller and Name is read from
        /// the JSON object before control moves to PrmPropsBinder.
        /// </summary>
        [Serializable]
        internal sealed class IndicatorNameParser : FSharpFunc<string, JsonParseUtil.JsonParser<ChIndProp>>
        {
            internal IndicatorNameParser()
            {
            }

            public override JsonParseUtil.JsonParser<ChIndProp> Invoke(string key)
            {
                return JsonParseUtil.jparser.Bind<string, ChIndProp>(JsonParseUtil.atAs<string>("Name", new IndicatorNameConverter()), new PrmPropsBinder(key));
            }
        }

        /// <summary>
        /// Same token-to-text conversion as the other string converters in this class.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextConverter : FSharpFunc<JToken, string>
        {
            internal JTokenTextConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Final step that pairs the key captured at construction with the parsed
        /// data-type-to-values array and wraps the pair with Return.
        /// </summary>
        [Serializable]
        internal sealed class DTypeToPrmValsReturner : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>[], JsonParseUtil.JsonParser<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>>>
        {
            public string key;

            internal DTypeToPrmValsReturner(string key)
            {
                this.key = key;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>> Invoke(Tuple<DataType, Tuple<string, double>[]>[] dTypeToPrmVals)
            {
                return JsonParseUtil.jparser.Return<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>>(new Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>(key, dTypeToPrmVals));
            }
        }

        /// <summary>
        /// Reads the DTypeToPrmVals array for a caller-supplied key, parsing each element with
        /// dTypeToPrmVsParser, and returns the key paired with the result.
        /// </summary>
        [Serializable]
        internal sealed class DTypeToPrmValsParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>>>
        {
            internal DTypeToPrmValsParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>> Invoke(string key)
            {
                JsonParseUtil.JsonParser<Tuple<DataType, Tuple<string, double>[]>[]> valuesParser = JsonParseUtil.parseAt<Tuple<DataType, Tuple<string, double>[]>[]>("DTypeToPrmVals", JsonParseUtil.arrayAs<Tuple<DataType, Tuple<string, double>[]>>(dTypeToPrmVsParser));
                return JsonParseUtil.jparser.Bind<Tuple<DataType, Tuple<string, double>[]>[], Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>>(valuesParser, new DTypeToPrmValsReturner(key));
            }
        }

        /// <summary>
        /// Same token-to-text conversion as JTokenInvariantStringConverter.
        /// </summary>
        [Serializable]
        internal sealed class JTokenPropNameConverter : FSharpFunc<JToken, string>
        {
            internal JTokenPropNameConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Turns a string converter into one that yields an FSharpOption&lt;string&gt; by
        /// delegating to JsonParseUtil.nullOr. The converter is supplied at construction, so any of
        /// the string converters above can be wrapped.
        /// </summary>
        [Serializable]
        internal sealed class OptionalStringParser : FSharpFunc<JToken, FSharpOption<string>>
        {
            public FSharpFunc<JToken, string> Converter;

            internal OptionalStringParser(FSharpFunc<JToken, string> converter)
            {
                this.Converter = converter;
            }

            public override FSharpOption<string> Invoke(JToken jt)
            {
                return JsonParseUtil.nullOr<string>(Converter, jt);
            }
        }

        /// <summary>
        /// Same token-to-text conversion as the other string converters.
        /// </summary>
        [Serializable]
        internal sealed class JTokenOptionalTextConverter : FSharpFunc<JToken, string>
        {
            internal JTokenOptionalTextConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Same behaviour as OptionalStringParser: it forwards the stored converter and the token
        /// to JsonParseUtil.nullOr.
        /// </summary>
        [Serializable]
        internal sealed class OptionalStringConverter : FSharpFunc<JToken, FSharpOption<string>>
        {
            public FSharpFunc<JToken, string> Converter;

            internal OptionalStringConverter(FSharpFunc<JToken, string> converter)
            {
                this.Converter = converter;
            }

            public override FSharpOption<string> Invoke(JToken jt)
            {
                return JsonParseUtil.nullOr<string>(Converter, jt);
            }
        }

        /// <summary>
        /// Reads a data type by its text, going through TokenToString and then sToDType, the same
        /// mapping DataTypeValuesReturner applies to data-type names.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToDataType : FSharpFunc<JToken, DataType>
        {
            internal JTokenToDataType()
            {
            }

            public override DataType Invoke(JToken x)
            {
                return sToDType(TokenToString(x));
            }
        }

        /// <summary>
        /// Reads the request type as an integer and casts it to ReqType, so the JSON must hold the
        /// enum's numeric value rather than a member name.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToReqType : FSharpFunc<JToken, ReqType>
        {
            internal JTokenToReqType()
            {
            }

            public override ReqType Invoke(JToken x)
            {
                return (ReqType)(int)x;
            }
        }

        /// <summary>
        /// Uses Newtonsoft's explicit bool conversion on the token.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToBool : FSharpFunc<JToken, bool>
        {
            internal JTokenToBool()
            {
            }

            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed partial class ChIndPropCompleter : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[], DataType, ReqType, bool>>>
        {
            /// <summary>
            /// Results of five earlier reads, in the same order as the first five items of the
            /// tuple this function's parser produces: two optional strings, the
            /// key-to-data-type-values table, a DataType and a ReqType. The bool argument supplies
            /// the sixth item.
            /// </summary>
            public FSharpOption<string> _arg1;
            public FSharpOption<string> _arg2;
            public Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] _arg3;
            public DataType _arg4;
            public ReqType _arg5;

            internal ChIndPropCompleter(FSharpOption<string> _arg1, FSharpOption<string> _arg2, Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] _arg3, DataType _arg4, ReqType _arg5)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
            }
        }
    }
}
