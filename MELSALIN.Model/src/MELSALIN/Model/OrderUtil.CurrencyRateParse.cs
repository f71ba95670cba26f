/*
 * Builds, as a chain of FSharpFunc closure objects, the part of a JsonParseUtil.jparser parser
 * that yields an OResMsgsVal after reading the properties CurrencyConversionRate,
 * CurrencyConversionRateName and CurrencyConversionRate_2 in that order. CurrencyRateBinder reads
 * the first property and binds its string into a new CurrencyRateNameBinder. That binder reads the
 * second property and binds into a CurrencyRate2Binder, which reads the third and binds into a
 * CurrencyRateParser. Each step copies the same block of earlier values (vUnit, KeyValues, _arg2
 * and the option fields) forward by position and appends the value it has just received as one
 * more constructor argument. ConversionParseState declares the same leading fields, through
 * _arg13.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model {
    public static partial class OrderUtil {
        /// <summary>
        /// The three converter classes are distinct, empty subclasses of JTokenInvariantStringFunc
        /// that inherit all of their behaviour and differ only in type; each Invoke below creates a
        /// fresh instance for its atAs call.
        /// </summary>
        [Serializable]
        internal sealed class ConversionRateConverter : JTokenInvariantStringFunc { }
        /// <summary>
        /// Paired with the CurrencyConversionRate_2 read in CurrencyRate2Binder.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class ConversionRate2Converter : JTokenInvariantStringFunc { }
        /// <summary>
        /// Paired with the CurrencyConversionRateName read in CurrencyRateNameBinder.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class ConversionRateNameConverter : JTokenInvariantStringFunc { }

        /// <summary>
        /// Third step of the chain: it is invoked with the string read from
        /// CurrencyConversionRateName, reads CurrencyConversionRate_2, and binds that result into a
        /// CurrencyRateParser. Its field _arg16 holds the CurrencyConversionRate string that
        /// CurrencyRateNameBinder received, so CurrencyRateParser is handed all three property
        /// values.
        /// </summary>
        [Serializable]
        internal sealed class CurrencyRate2Binder : FSharpFunc
        <
            string,
            JsonParseUtil.JsonParser<OResMsgsVal>
        > {
            /// <summary>
            /// Takes seventeen values: the shared block in the order the other binders pass it,
            /// plus _arg16, which CurrencyRateNameBinder fills with the string it received.
            /// Arguments are matched by position and _arg3 to _arg15 share one type, so a swapped
            /// argument in a caller still type-checks but lands in the wrong field.
            /// </summary>
            [DebuggerNonUserCode]
            internal CurrencyRate2Binder(
                string vUnit,
                FSharpList
                <
                    FSharpOption
                    <
                        Tuple
                        <
                            string,
                            FSharpOption<string>
                        >
                    >
                > kvs,
                bool _arg2,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg3,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg4,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg5,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg6,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg7,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg8,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg9,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg10,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg11,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg12,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg13,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg14,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg15,
                string _arg16
            ) {
                // Each argument goes into the field at the same position; Invoke reads these
                // fields back later, so they must all be set before the returned parser runs.
                this.vUnit = vUnit;
                this.KeyValues = kvs;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
                this._arg15 = _arg15;
                this._arg16 = _arg16;
            }

            /// <summary>
            /// Carried unchanged from the first step and given to CurrencyRateParser as its first
            /// argument.
            /// </summary>
            public string vUnit;
            /// <summary>
            /// A list of optional (string, optional string) pairs; the binders here pass the same
            /// list reference on without inspecting it.
            /// </summary>
            public FSharpList
            <
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                >
            > KeyValues;
            /// <summary>
            /// Like the other positional fields, _arg2 is hidden from the debugger's variable
            /// display; it stays the third constructor argument at every step.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;
            /// <summary>
            /// _arg3 to _arg15 all have the same option type, so type checking cannot catch a
            /// misordered argument; keep the positions aligned across all four classes.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg8;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg10;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg11;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg12;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg13;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg14;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg15;
            /// <summary>
            /// Holds the CurrencyConversionRate string; it is passed to CurrencyRateParser just
            /// before the CurrencyConversionRateName string.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg16;

            /// <summary>
            /// Receives the CurrencyConversionRateName string from the previous step as _arg17 and
            /// returns a parser, not a value, so nothing is read until the builder runs that
            /// parser.
            /// </summary>
            public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(
                string _arg17)
            {
                // jparser is the shared builder whose Bind puts the property read before the
                // continuation below.
                JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
                // Only describes reading CurrencyConversionRate_2 as a string through its own
                // converter; the lookup happens when the parser runs.
                JsonParseUtil.JsonParser<string> a =
                    JsonParseUtil.atAs<string>(
                        "CurrencyConversionRate_2",
                        new ConversionRate2Converter()
                    );

                // The curried <|> operator is applied to parser a and "" in one InvokeFast call.
                // Bind runs that combined parser and passes its string to the CurrencyRateParser
                // built here with eighteen arguments. For example, if the three reads give "1.1",
                // "EUR" and "1.2", the parser is built with _arg16 = "1.1" and _arg17 = "EUR", and
                // is then invoked with "1.2".
                return b.Bind<string, OResMsgsVal>(
                    FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast
                    <JsonParseUtil.JsonParser<string>>(
                        JsonParseUtil.op_LessBarGreater<string>(), a, "")
                    , new CurrencyRateParser(
                        vUnit,
                        KeyValues,
                        _arg2,
                        _arg3,
                        _arg4,
                        _arg5,
                        _arg6,
                        _arg7,
                        _arg8,
                        _arg9,
                        _arg10,
                        _arg11,
                        _arg12,
                        _arg13,
                        _arg14,
                        _arg15,
                        _arg16,
                        _arg17
                    ));
            }
        }

        /// <summary>
        /// Second step of the chain: it is invoked with the CurrencyConversionRate string, reads
        /// CurrencyConversionRateName, and binds into a CurrencyRate2Binder. The string it received
        /// becomes that binder's _arg16.
        /// </summary>
        [Serializable]
        internal sealed class CurrencyRateNameBinder : FSharpFunc
        <
            string,
            JsonParseUtil.JsonParser<OResMsgsVal>
        > {
            /// <summary>
            /// Takes sixteen values, the same positional block as CurrencyRate2Binder without the
            /// trailing string; _arg15 is the option value that CurrencyRateBinder received.
            /// </summary>
            [DebuggerNonUserCode]
            internal CurrencyRateNameBinder(
                string vUnit,
                FSharpList
                <
                    FSharpOption
                    <
                        Tuple
                        <
                            string,
                            FSharpOption<string>
                        >
                    >
                > kvs,
                bool _arg2,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg3,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg4,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg5,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg6,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg7,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg8,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg9,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg10,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg11,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg12,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg13,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg14,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg15
            ) {
                // The assignments mirror the parameter order, so Invoke can forward the fields in
                // that same order.
                this.vUnit = vUnit;
                this.KeyValues = kvs;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
                this._arg15 = _arg15;
            }

            public string vUnit;
            public FSharpList
            <
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                >
            > KeyValues;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;
            /// <summary>
            /// _arg3 to _arg15 share one type here as well; forwarding depends on position alone.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg8;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg10;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg11;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg12;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg13;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg14;
            /// <summary>
            /// The optional pair passed into CurrencyRateBinder.Invoke, kept so that the later
            /// steps still have it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg15;

            /// <summary>
            /// _arg16 is the CurrencyConversionRate string produced by the previous Bind. It is not
            /// stored on this instance; it goes straight into the next binder's constructor.
            /// </summary>
            public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(
                string _arg16)
            {
                JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
                // Reads CurrencyConversionRateName through its own converter type, in the same way
                // the other two steps read their properties.
                JsonParseUtil.JsonParser<string> a =
                    JsonParseUtil.atAs<string>(
                        "CurrencyConversionRateName",
                        new ConversionRateNameConverter()
                    )
                ;

                // Bind runs the name parser, with "" given to <|> as in the other steps, and feeds
                // its string into CurrencyRate2Binder.Invoke. The carried values grow from sixteen
                // here to seventeen in the constructor of the next binder.
                return b.Bind<string, OResMsgsVal>(
                    FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast
                    <JsonParseUtil.JsonParser<string>>(
                        JsonParseUtil.op_LessBarGreater<string>(), a, ""),
                    new CurrencyRate2Binder(
                        vUnit,
                        KeyValues,
                        _arg2,
                        _arg3,
                        _arg4,
                        _arg5,
                        _arg6,
                        _arg7,
                        _arg8,
                        _arg9,
                        _arg10,
                        _arg11,
                        _arg12,
                        _arg13,
                        _arg14,
                        _arg15,
                        _arg16
                    )
                );
            }
        }

        /// <summary>
        /// First step of the chain: an FSharpFunc from an optional (string, optional string) pair
        /// to a parser. The pair it receives becomes _arg15 of the next step, and it then reads
        /// CurrencyConversionRate.
        /// </summary>
        [Serializable]
        internal sealed class CurrencyRateBinder : FSharpFunc
        <
            FSharpOption
            <
                Tuple
                <
                    string,
                    FSharpOption<string>
                >
            >,
            JsonParseUtil.JsonParser<OResMsgsVal>
        > {
            /// <summary>
            /// Takes fifteen values, the shared block through _arg14. Each later step adds one
            /// value: sixteen for CurrencyRateNameBinder, seventeen for CurrencyRate2Binder and
            /// eighteen for CurrencyRateParser.
            /// </summary>
            [DebuggerNonUserCode]
            internal CurrencyRateBinder(
                string vUnit,
                FSharpList
                <
                    FSharpOption
                    <
                        Tuple
                        <
                            string,
                            FSharpOption<string>
                        >
                    >
                > kvs,
                bool _arg2,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg3,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg4,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg5,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg6,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg7,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg8,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg9,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg10,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg11,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg12,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg13,
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                > _arg14
            ) {
                // Stored in declaration order; Invoke forwards each field by name to
                // CurrencyRateNameBinder, so every field must be set first.
                this.vUnit = vUnit;
                this.KeyValues = kvs;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg6 = _arg6;
                this._arg7 = _arg7;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
                this._arg11 = _arg11;
                this._arg12 = _arg12;
                this._arg13 = _arg13;
                this._arg14 = _arg14;
            }

            public string vUnit;
            public FSharpList
            <
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                >
            > KeyValues;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;
            /// <summary>
            /// The option fields _arg3 to _arg14 are forwarded unchanged, in order, to the next
            /// binder.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg8;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg10;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg11;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg12;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg13;
            /// <summary>
            /// The last captured value before Invoke's option argument; it becomes _arg14 of
            /// CurrencyRateNameBinder.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg14;

            /// <summary>
            /// This step does not examine the optional pair it receives, whether or not it has a
            /// value; it passes the pair along unchanged as the next binder's _arg15.
            /// </summary>
            public override JsonParseUtil.JsonParser<OResMsgsVal> Invoke(
                FSharpOption<Tuple<string, FSharpOption<string>>> _arg15)
            {
                JsonParseUtil.JsonParserBuilder b = JsonParseUtil.jparser;
                // Reads CurrencyConversionRate with its own converter; the value read reaches
                // CurrencyRateNameBinder.Invoke rather than a field of this class.
                JsonParseUtil.JsonParser<string> a =
                    JsonParseUtil.atAs<string>(
                        "CurrencyConversionRate", new ConversionRateConverter()
                    );

                // Bind runs the rate read before the name read: the parser combined from a and ""
                // runs first, and only after it has a value is CurrencyRateNameBinder asked for
                // the next parser.
                return b.Bind<string, OResMsgsVal>(
                    FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast
                        <JsonParseUtil.JsonParser<string>>(
                            JsonParseUtil.op_LessBarGreater<string>(), a, "")
                    , new CurrencyRateNameBinder(
                        vUnit,
                        KeyValues,
                        _arg2,
                        _arg3,
                        _arg4,
                        _arg5,
                        _arg6,
                        _arg7,
                        _arg8,
                        _arg9,
                        _arg10,
                        _arg11,
                        _arg12,
                        _arg13,
                        _arg14,
                        _arg15
                    )
                );
            }
        }

        [Serializable]
        internal sealed partial class ConversionParseState : FSharpFunc
        <
            FSharpOption
            <
                Tuple
                <
                    string,
                    FSharpOption<string>
                >
            >,
            JsonParseUtil.JsonParser<OResMsgsVal>
        > {
            /// <summary>
            /// ConversionParseState has the same input and output types as CurrencyRateBinder and
            /// the same leading fields, stopping at _arg13. That makes fourteen values, one short
            /// of CurrencyRateBinder's fifteen, and vUnit keeps the first position.
            /// </summary>
            public string vUnit;
            public FSharpList
            <
                FSharpOption
                <
                    Tuple
                    <
                        string,
                        FSharpOption<string>
                    >
                >
            > KeyValues;
            /// <summary>
            /// _arg2 and the option fields below are hidden from the debugger's variable display,
            /// like the binder fields of the same names.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg3;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg4;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg5;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg6;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg7;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg8;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg9;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg10;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg11;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg12;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> _arg13;
        }
    }
}
