/*
 * Supplies the pieces of JSON parsers that read named fields and build BlockA and BlockB values
 * and joined address strings. Each class is an F# function value. A chain passes it to
 * JsonParseUtil.jparser.Bind after an atAs step, which reads a named field through a
 * JToken-to-string converter, and the function then either binds the next field read or ends with
 * jparser.Return. The address chain runs CompAdrsParser, then CompAdrsBuilParser, then
 * ConcatThreeStrings, and carries earlier values forward in captured fields. PairsToQuad turns two
 * pairs into a four-string tuple, and QuadToBlockB turns such a tuple into a BlockB. The
 * converters share one token-to-text rule, and the StringFunction classes let a curried function
 * of string arguments be applied one argument at a time.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model {
    public static partial class QuarterlyParseUtil {
        /// <summary>
        /// Continuation that takes a string array from an earlier parser step and chains a read of
        /// the SegmentAccountingPeriod field onto it.
        /// </summary>
        [Serializable]
        internal sealed class SegmentPeriodParser : FSharpFunc<string[], JsonParseUtil.JsonParser<string>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SegmentPeriodParser()
            {
            }
            public override JsonParseUtil.JsonParser<string> Invoke(string[] _arg7) {
                // The atAs step reads SegmentAccountingPeriod through ValueFormatterQ, and Bind
                // feeds that string to a SegmentPeriodFormatter. The array given to Invoke goes to
                // that formatter's constructor, so each call builds a new continuation tied to
                // that array.
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("SegmentAccountingPeriod", new ValueFormatterQ()), new SegmentPeriodFormatter(_arg7));
            }
        }
        /// <summary>
        /// Closing step of a BlockA parse: it turns the string produced by the preceding step into
        /// a BlockA.
        /// </summary>
        [Serializable]
        internal sealed class BlockAReturner : FSharpFunc<string, JsonParseUtil.JsonParser<BlockA>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal BlockAReturner()
            {
            }
            public override JsonParseUtil.JsonParser<BlockA> Invoke(string _arg9) {
                // Return only wraps the already built BlockA as the parser's result and reads no
                // JSON field itself.
                return JsonParseUtil.jparser.Return<BlockA>(new BlockA(_arg9));
            }
        }
        /// <summary>
        /// Converter handed to atAs to turn the token found under a key into text. Null becomes an
        /// empty string, formattable tokens are printed with the invariant culture, and anything
        /// else uses its own ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantString : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantString()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                // A null token returns "" below rather than null, so later steps that concatenate
                // or construct from the result get an empty string instead.
                if (obj != null) {
                    // In Newtonsoft.Json, JValue implements IFormattable, so scalar values take
                    // this branch. A string JValue comes back as its raw text without quotes.
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        // The invariant culture keeps the output independent of the thread's
                        // culture. For example, the number 1.5 always prints as "1.5", never
                        // "1,5".
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        // JObject and JArray are not IFormattable, so they fall back to ToString,
                        // which gives their JSON text instead of a scalar value.
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Converter that ArticleDataPairParser passes to atAs when it reads the ArticleData field.
        /// It applies the same null, IFormattable and fallback rules as JTokenInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class ArticleDataString : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ArticleDataString()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                // Null here is the token reference itself. A JSON null value is still a JValue and
                // goes through the formattable branch.
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        // Object or array tokens under ArticleData end up here and yield their
                        // JSON text, not a plain value.
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Final step of the ArticleData read: it pairs the string captured from the earlier step
        /// with the ArticleData text.
        /// </summary>
        [Serializable]
        internal sealed class PairWithFirst : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg1;
            [System.Diagnostics.DebuggerNonUserCode]
            internal PairWithFirst(string _arg1) {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string _arg2) {
                // Example: with "A" captured and "B" read from ArticleData, the parser yields the
                // tuple ("A", "B").
                return JsonParseUtil.jparser.Return<Tuple<string, string>>(new Tuple<string, string>(_arg1, _arg2));
            }
        }
        /// <summary>
        /// Takes a string already parsed by an earlier step, then reads ArticleData and returns
        /// both values as a pair, in that order.
        /// </summary>
        [Serializable]
        internal sealed class ArticleDataPairParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ArticleDataPairParser()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string _arg1) {
                // The incoming string is captured in a new PairWithFirst before the ArticleData
                // read runs, so it survives until the pair is built.
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string>>(JsonParseUtil.atAs<string>("ArticleData", new ArticleDataString()), new PairWithFirst(_arg1));
            }
        }
        /// <summary>
        /// Flattens the first two pairs of an array into one four-string tuple.
        /// </summary>
        [Serializable]
        internal sealed class PairsToQuad : FSharpFunc<Tuple<string, string>[], JsonParseUtil.JsonParser<Tuple<string, string, string, string>>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal PairsToQuad()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<string, string, string, string>> Invoke(Tuple<string, string>[] _arg3) {
                // The array needs at least two elements. With fewer, indexing throws
                // IndexOutOfRangeException, and a null array throws NullReferenceException.
                // Elements past index 1 are ignored. Example: [("a","b"), ("c","d"), ("e","f")]
                // becomes ("a", "b", "c", "d").
                return JsonParseUtil.jparser.Return<Tuple<string, string, string, string>>(new Tuple<string, string, string, string>(_arg3 [0].Item1, _arg3 [0].Item2, _arg3 [1].Item1, _arg3 [1].Item2));
            }
        }
        /// <summary>
        /// Turns a four-string tuple, such as the one from PairsToQuad, into a BlockB.
        /// </summary>
        [Serializable]
        internal sealed class QuadToBlockB : FSharpFunc<Tuple<string, string, string, string>, JsonParseUtil.JsonParser<BlockB>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal QuadToBlockB()
            {
            }
            public override JsonParseUtil.JsonParser<BlockB> Invoke(Tuple<string, string, string, string> _arg4) {
                // The locals are named out of order, but the constructor still receives Item1,
                // Item2, Item3, Item4 in tuple order. For example, ("a","b","c","d") gives
                // BlockB("a","b","c","d"). Keep that order when editing these assignments.
                string item = _arg4.Item3;
                string item2 = _arg4.Item1;
                string item3 = _arg4.Item4;
                string item4 = _arg4.Item2;
                return JsonParseUtil.jparser.Return<BlockB>(new BlockB(item2, item4, item, item3));
            }
        }
        /// <summary>
        /// One more JToken-to-string converter with the same empty-on-null and invariant-culture
        /// behaviour.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringC : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringC()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Converter used by CompAdrsParser for the CompAdrs field. Its result becomes the middle
        /// part of the joined address.
        /// </summary>
        [Serializable]
        internal sealed class CompAdrsString : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CompAdrsString()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                // A null token contributes "" to the address, so the concatenation further on
                // never sees null from this converter.
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Converter used by CompAdrsBuilParser for the CompAdrsBuil field. Its result becomes the
        /// last part of the joined address.
        /// </summary>
        [Serializable]
        internal sealed class CompAdrsBuilString : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CompAdrsBuilString()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                // Non-null tokens follow the same IFormattable test as the other converters, with
                // the same fallback to ToString.
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Last step of the address chain. It holds the two values read earlier and appends the
        /// third.
        /// </summary>
        [Serializable]
        internal sealed class ConcatThreeStrings : FSharpFunc<string, JsonParseUtil.JsonParser<string>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg2;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ConcatThreeStrings(string _arg1, string _arg2) {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }
            public override JsonParseUtil.JsonParser<string> Invoke(string _arg3) {
                // Plain concatenation with no separator. For example, "P", "Q" and "R" give "PQR",
                // and an empty part simply drops out.
                return JsonParseUtil.jparser.Return<string>(_arg1 + _arg2 + _arg3);
            }
        }
        /// <summary>
        /// Middle step of the address chain: it carries the first string forward and adds the
        /// CompAdrs value it receives.
        /// </summary>
        [Serializable]
        internal sealed class CompAdrsBuilParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg1;
            [System.Diagnostics.DebuggerNonUserCode]
            internal CompAdrsBuilParser(string _arg1) {
                this._arg1 = _arg1;
            }
            public override JsonParseUtil.JsonParser<string> Invoke(string _arg2) {
                // CompAdrsBuil is read after CompAdrs, and the new ConcatThreeStrings captures
                // both earlier strings before that read.
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("CompAdrsBuil", new CompAdrsBuilString()), new ConcatThreeStrings(_arg1, _arg2));
            }
        }
        /// <summary>
        /// Entry step of the address chain. The string it receives from an earlier parser becomes
        /// the prefix of the final address.
        /// </summary>
        [Serializable]
        internal sealed class CompAdrsParser : FSharpFunc<string, JsonParseUtil.JsonParser<string>> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CompAdrsParser()
            {
            }
            public override JsonParseUtil.JsonParser<string> Invoke(string _arg1) {
                // CompAdrs is read first, and a CompAdrsBuilParser holding the incoming string
                // receives the result, which fixes the order prefix, CompAdrs, CompAdrsBuil.
                return JsonParseUtil.jparser.Bind<string, string>(JsonParseUtil.atAs<string>("CompAdrs", new CompAdrsString()), new CompAdrsBuilParser(_arg1));
            }
        }
        /// <summary>
        /// Token-to-text converter identical in behaviour to JTokenInvariantString: null gives "",
        /// a JValue is formatted with the invariant culture.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringI : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringI()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                // The IFormattable check decides between culture-independent formatting and the
                // token's own ToString.
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Same conversion rule again: an empty string for null, invariant formatting for
        /// formattable tokens, ToString otherwise.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringJ : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringJ()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Another instance of the shared token-to-text converter. Changing one converter's rule
        /// does not change the others, since each holds its own copy.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringK : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringK()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Converter with the shared rule; an object or array token produces its JSON text, not a
        /// scalar.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringL : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringL()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Shared token-to-text conversion. Its output for a null token is "", not null.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringM : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringM()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Same converter logic; number and date values print the same way under any thread
        /// culture.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringO : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringO()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Shared converter logic again; a string JValue returns its content without quotes.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringP : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringP()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Token-to-text converter following the same three-way rule as the others here.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringQ : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringQ()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Last of the identical converters in this file; it behaves exactly like
        /// JTokenInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantStringT : FSharpFunc<JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenInvariantStringT()
            {
            }
            public override string Invoke(JToken value) {
                object obj = value;
                if (obj != null) {
                    IFormattable formattable = obj as IFormattable;
                    IFormattable formattable2;
                    if (formattable != null) {
                        formattable2 = formattable;
                        return formattable2.ToString(null, CultureInfo.InvariantCulture);
                    } else {
                        object value2 = obj;
                        return value2.ToString();
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Adapts a one-argument string function and forwards each call to it.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionWrapper : FSharpFunc<string, string> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionWrapper(FSharpFunc<string, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(string arg20) {
                // The argument passes through unchanged, and the wrapped function's result is
                // returned as is.
                return this.Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Takes a two-argument curried string function and wraps what remains after the first
        /// argument in a StringFunctionWrapper.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry1 : FSharpFunc<string, FSharpFunc<string, string>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry1(FSharpFunc<string, FSharpFunc<string, string>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(string arg10) {
                // The wrapped function is called on the first argument immediately. Any work it
                // does with that argument happens at partial application, not when the second
                // argument arrives.
                FSharpFunc<string, string> clo = this.Inner.Invoke(arg10);
                return new StringFunctionWrapper(clo);
            }
        }
        /// <summary>
        /// Final link of the seven-argument chain that starts at StringFunctionCurry2. It applies
        /// the last argument and returns the string.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionWrapperEight : FSharpFunc<string, string> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionWrapperEight(FSharpFunc<string, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(string arg80) {
                return this.Inner.Invoke(arg80);
            }
        }
        /// <summary>
        /// Holds a function still needing two arguments; applying one yields a
        /// StringFunctionWrapperEight for the last.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry7 : FSharpFunc<string, FSharpFunc<string, string>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry7(FSharpFunc<string, FSharpFunc<string, string>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(string arg70) {
                FSharpFunc<string, string> clo = this.Inner.Invoke(arg70);
                return new StringFunctionWrapperEight(clo);
            }
        }
        /// <summary>
        /// Holds a function still needing three arguments; each application moves one step down the
        /// chain, here to StringFunctionCurry7.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg60) {
                FSharpFunc<string, FSharpFunc<string, string>> clo = this.Inner.Invoke(arg60);
                return new StringFunctionCurry7(clo);
            }
        }
        /// <summary>
        /// Holds a function still needing four arguments; applying one yields a
        /// StringFunctionCurry6.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry5 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry5(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg50) {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo = this.Inner.Invoke(arg50);
                return new StringFunctionCurry6(clo);
            }
        }
        /// <summary>
        /// Holds a function still needing five arguments; applying one yields a
        /// StringFunctionCurry5.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry4(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(string arg40) {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo = this.Inner.Invoke(arg40);
                return new StringFunctionCurry5(clo);
            }
        }
        /// <summary>
        /// Holds a function still needing six arguments; applying one yields a
        /// StringFunctionCurry4.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Invoke(string arg30) {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> clo = this.Inner.Invoke(arg30);
                return new StringFunctionCurry4(clo);
            }
        }
        /// <summary>
        /// Entry point for a curried function of seven strings returning a string. For arguments a
        /// to g: a gives a StringFunctionCurry3, b a StringFunctionCurry4, and so on, until g goes
        /// through StringFunctionWrapperEight and the final string comes back.
        /// </summary>
        [Serializable]
        internal sealed class StringFunctionCurry2 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Inner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringFunctionCurry2(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> inner) {
                this.Inner = inner;
            }
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Invoke(string arg20) {
                // As in every link, the inner function is applied before the remainder is wrapped,
                // so intermediate work runs as each argument is supplied.
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> clo = this.Inner.Invoke(arg20);
                return new StringFunctionCurry3(clo);
            }
        }
    }
}
