/*
 * Builds JSON parsers as composable values: each parser wraps a function from a Newtonsoft JToken
 * to a result that is either a success holding a value and a token, or an error holding a message
 * and a token. Keyed parsers look a field up in a JObject and report the enclosing object as their
 * token. Bind runs the next parser on the previous success token, so a chain of keyed parsers
 * reads several fields of the same object. Combinators add optional keys, defaults, conditions,
 * null handling and arrays, and several of them turn thrown exceptions into error results.
 * runParser applies a parser to a token, and getParsingResult unwraps the result or throws
 * JsonParserException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using static Microsoft.FSharp.Core.PrintfModule;

/// Parse JSON data format.
/// What to parse:
/// key
/// what type of structure  
namespace MELSALIN.Model
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class JsonParseUtil
    {
        /// <summary>
        /// Applies the parser's wrapped function to jObj and adds no exception handling of its own,
        /// so only what the parser itself catches becomes an error result.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParseResult<T> runParser<T>(JsonParseUtil.JsonParser<T> _arg1, JToken jObj)
        {
            return _arg1.Item.Invoke(jObj);
        }

        public static T getParsingResult<T>(JsonParseUtil.JsonParseResult<T> _arg1)
        {
            // An error result becomes a JsonParserException whose text is "Parsing failed."
            // followed directly by the error message; the error's token is dropped.
            if (_arg1 is JsonParseUtil.JsonParseResult<T>.JParseError)
            {
                var err = (JsonParseUtil.JsonParseResult<T>.JParseError) _arg1;
                var err1 = err.Item1;
                throw new JsonParserException(PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Parsing failed.%s"))
                    .Invoke(err1));
            }

            // Any result that is not an error must be a success, and only its value is returned;
            // the token it points at is discarded.
            return ((JsonParseUtil.JsonParseResult<T>.JParseSuccess) _arg1).Item1;
        }

        /// <summary>
        /// Builder used by merge to Bind parsers; every read returns the instance held by
        /// Trading.Orders.JsonParserCache, not a new one.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParserBuilder jparser
        {
            get => Trading.Orders.JsonParserCache.ParserBuilder;
        }

        /// <summary>
        /// Wraps a KeyedValueParser. vf is called with the value found under key and with the token
        /// being parsed; ef is called with the key and the object when the key is absent. Both
        /// build the full result, so each caller decides which token that result points at.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1})]
        public static JsonParseUtil.JsonParser<T> CreateKeyedParser<T>(string key,
            FSharpFunc<JToken, FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>> vf,
            FSharpFunc<string, FSharpFunc<JObject, JsonParseUtil.JsonParseResult<T>>> ef)
        {
            return JsonParseUtil.JsonParser<T>.NewJsonParser(new JsonParseUtil.KeyedValueParser<T>(key, vf, ef));
        }

        /// <summary>
        /// Reads key and converts its value token with converter. The success points at the
        /// enclosing object, so a following Bind keeps reading that object. Exceptions from
        /// converter are caught by KeyedValueParser and reported with the key.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<T> atAs<T>(string key, FSharpFunc<JToken, T> converter)
        {
            return CreateKeyedParser<T>(key, new JsonParseUtil.KeyValueConverter<T>(converter),
                new JsonParseUtil.MissingKeyHandler<T>());
        }

        /// <summary>
        /// Same lookup as atAs, but a converted value is wrapped in Some, and the absent-key case
        /// goes to MissingOptionalKeyHandler.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<FSharpOption<T>> atAsOpt<T>(string key, FSharpFunc<JToken, T> converter)
        {
            return CreateKeyedParser<FSharpOption<T>>(key, new JsonParseUtil.OptionalConverter<T>(converter),
                new JsonParseUtil.MissingOptionalKeyHandler<T>());
        }

        /// <summary>
        /// Any error result from parser becomes a success holding defaultValue at the input token.
        /// Exceptions the parser lets escape are not caught here.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<T> parseOrDefault<T>(JsonParseUtil.JsonParser<T> parser, T defaultValue)
        {
            return JsonParseUtil.JsonParser<T>.NewJsonParser(new JsonParseUtil.DefaultValueParser<T>(parser, defaultValue));
        }

        /// <summary>
        /// Returns an OrElseCombinator, a curried function that takes a parser, then a value of T,
        /// and produces a parser.
        /// </summary>
        public static FSharpFunc<JsonParseUtil.JsonParser<T>, FSharpFunc<T, JsonParseUtil.JsonParser<T>>>
            op_LessBarGreater<T>()
        {
            return new JsonParseUtil.OrElseCombinator<T>();
        }

        /// <summary>
        /// if condition(1st args) is true run the parser specified by 3rd, otherwise fail with the error specified by 2nd
        /// </summary>
        [CompilationArgumentCounts(new int[] {2, 1})]
        public static JsonParseUtil.JsonParser<T> parseOrFail<T>(bool condition, string err,
            JsonParseUtil.JsonParser<T> parser)
        {
            // condition is fixed when the parser is built, not tested per token. A false condition
            // makes every run fail with err at the input token, and parser is never called.
            return JsonParseUtil.JsonParser<T>.NewJsonParser(new JsonParseUtil.ConditionalParser<T>(condition, err, parser));
        }

        /// <summary>
        /// Curried form of parseOrFail. The tuple (condition, err) yields a function that then
        /// takes the parser; for example, applying (false, "bad") and then p gives a parser that
        /// always fails with "bad".
        /// </summary>
        public static FSharpFunc<Tuple<bool, string>, FSharpFunc<JsonParseUtil.JsonParser<T>, JsonParseUtil.JsonParser<T>>>
            op_LessQmarkGreater<T>()
        {
            return new JsonParseUtil.ConditionalParserCurry<T>();
        }

        /// <summary>
        /// Parser held by Trading.Orders.JsonParserCache; each read returns that shared instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<JToken> selfParser
        {
            get => Trading.Orders.JsonParserCache.TokenParser;
        }

        /// <summary>
        /// Runs parser over each token in order and stops at the first error. Values are consed
        /// onto acc and the list is reversed at the end: for tokens [a, b, c] parsed as 1, 2, 3,
        /// acc grows to [3, 2, 1] and the array is [1, 2, 3]. Items already in acc end up first, in
        /// reverse of their list order.
        /// </summary>
        internal static JsonParseUtil.JsonParseResult<T[]> ParseArrayItems<T, TToken>(JsonParseUtil.JsonParser<T> parser,
            JArray jarr, FSharpList<T> acc, FSharpList<TToken> tokens) where TToken : JToken
        {
            // An F# list node whose TailOrNull is null is the empty list, so the body runs exactly
            // once per element and an empty token list gives an empty array.
            while (tokens.TailOrNull != null)
            {
                var head = tokens.HeadOrDefault;
                var result = parser.Item.Invoke(head);
                if (result is JsonParseUtil.JsonParseResult<T>.JParseError)
                {
                    var err = (JsonParseUtil.JsonParseResult<T>.JParseError) result;
                    // The element's own error token is replaced by the array, so the caller sees
                    // the failure at the array rather than at the failing element; the message is
                    // kept.
                    return JsonParseUtil.JsonParseResult<T[]>.NewJParseError(err.Item1, jarr);
                }

                var ok = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) result;
                acc = FSharpList<T>.Cons(ok.Item1, acc);
                tokens = tokens.TailOrNull;
            }

            // The success also points at jarr, not at the last element, so a parser bound after
            // this one sees the array.
            return JsonParseUtil.JsonParseResult<T[]>.NewJParseSuccess(
                ArrayModule.OfList<T>(ListModule.Reverse<T>(acc)), jarr);
        }

        /// <summary>
        /// runs the parser on the array
        /// </summary>
        public static JsonParseUtil.JsonParser<T[]> arrayAs<T>(JsonParseUtil.JsonParser<T> parser)
        {
            // Element work is delegated to ArrayParser, which accepts only a JArray and reports
            // any other token as an error.
            return JsonParseUtil.JsonParser<T[]>.NewJsonParser(new JsonParseUtil.ArrayParser<T>(parser));
        }

        /// <summary>
        /// Keeps the outcome and the value or message of _arg1 but replaces its token with jt.
        /// Keyed parsers use this to point a nested result back at the enclosing object: parsing
        /// {"a":{"b":1}} at key "a" leaves the result at the outer object, not at {"b":1}.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParseResult<Tobj> repJT<Tobj>(JToken jt, JsonParseUtil.JsonParseResult<Tobj> _arg1)
        {
            if (_arg1 is JsonParseUtil.JsonParseResult<Tobj>.JParseError)
            {
                var err = (JsonParseUtil.JsonParseResult<Tobj>.JParseError) _arg1;
                return JsonParseUtil.JsonParseResult<Tobj>.NewJParseError(err.Item1, jt);
            }

            var ok = (JsonParseUtil.JsonParseResult<Tobj>.JParseSuccess) _arg1;
            return JsonParseUtil.JsonParseResult<Tobj>.NewJParseSuccess(ok.Item1, jt);
        }

        /// <summary>
        /// Applies vf to a success value and keeps its token. An error is rebuilt for type Tn with
        /// the same message and token, so vf is never called on failure. Exceptions from vf are not
        /// caught.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParseResult<Tn> fMap<Td, Tn>(FSharpFunc<Td, Tn> vf,
            JsonParseUtil.JsonParseResult<Td> _arg1)
        {
            if (_arg1 is JsonParseUtil.JsonParseResult<Td>.JParseError)
            {
                var err = (JsonParseUtil.JsonParseResult<Td>.JParseError) _arg1;
                return JsonParseUtil.JsonParseResult<Tn>.NewJParseError(err.Item1, err.Item2);
            }

            var suc = (JsonParseUtil.JsonParseResult<Td>.JParseSuccess) _arg1;
            var arg0 = suc.Item1;
            var arg01 = suc.Item2;
            return JsonParseUtil.JsonParseResult<Tn>.NewJParseSuccess(vf.Invoke(arg0), arg01);
        }

        /// <summary>
        /// Runs parser on the value under key, and through repJT the result points at the enclosing
        /// object. An absent key goes to errNoVal through MissingKeyError, and a token that is not
        /// a JObject gives an error.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<T> parseAt<T>(string key, JsonParseUtil.JsonParser<T> parser)
        {
            return JsonParseUtil.CreateKeyedParser<T>(key, new JsonParseUtil.KeyTokenParser<T>(parser),
                new JsonParseUtil.MissingKeyError<T>());
        }

        /// <summary>
        /// An absent key gives a success holding None at the object; a present key runs parser and
        /// wraps its value in Some. A key holding JSON null is present, so parser still runs on the
        /// null token; nullOrP covers that case.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<FSharpOption<t>> parseAtOpt<t>(string key, JsonParseUtil.JsonParser<t> parser)
        {
            return JsonParseUtil.CreateKeyedParser<FSharpOption<t>>(key,
                new JsonParseUtil.OptionalKeyParser<t>(parser),
                new JsonParseUtil.MissingOptionalKeyError<t>());
        }

        /// <summary>
        /// Bind runs p1 and passes its value to a PairBinder built around p2, then runs the parser
        /// it returns on p1's success token. For keyed parsers that token is the same object, so
        /// both halves read fields of it. An error or exception in p1 ends the run before
        /// PairBinder is called.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static JsonParseUtil.JsonParser<Tuple<t1, t2>> merge<t1, t2>(JsonParseUtil.JsonParser<t1> p1,
            JsonParseUtil.JsonParser<t2> p2)
        {
            return JsonParseUtil.jparser.Bind<t1, Tuple<t1, t2>>(p1, new JsonParseUtil.PairBinder<t1, t2>(p2));
        }

        /// <summary>
        /// A JSON null token gives None. Any other token runs p and wraps its value in Some; p's
        /// errors pass through with their own message and token.
        /// </summary>
        public static JsonParseUtil.JsonParser<FSharpOption<t>> nullOrP<t>(JsonParseUtil.JsonParser<t> p)
        {
            return JsonParseUtil.JsonParser<FSharpOption<t>>.NewJsonParser(new JsonParseUtil.NullOrParser<t>(p));
        }

        /// <summary>
        /// Lifts a plain converter into a parser. Exceptions thrown by f become error results
        /// carrying the exception text at the input token.
        /// </summary>
        public static JsonParseUtil.JsonParser<t> asParser<t>(FSharpFunc<JToken, t> f)
        {
            return JsonParseUtil.JsonParser<t>.NewJsonParser(new JsonParseUtil.ConvertingParser<t>(f));
        }

        /// <summary>
        /// Returns a JArray's typed values through Newtonsoft's Values&lt;T&gt;. Any other token,
        /// including a JObject or a null jt, throws a plain Exception rather than giving an error
        /// result.
        /// </summary>
        public static IEnumerable<T> values<T>(JToken jt)
        {
            var jarr = jt as JArray;
            if (jarr != null)
            {
                var a = jarr;
                return a.Values<T>();
            }

            throw new Exception("not array");
        }

        /// <summary>
        /// SeqModule.ToList forces the mapping at once, so conversion failures throw here instead
        /// of when the returned sequence is later enumerated. A token that is not a JArray throws
        /// like values.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        public static IEnumerable<T2> valuesAs<T1, T2>(FSharpFunc<T1, T2> converter, JToken jt)
        {
            var arr = jt as JArray;
            if (arr != null)
            {
                var jarray = arr;
                return Operators.CreateSequence<T2>(
                    SeqModule.ToList<T2>(SeqModule.Map<T1, T2>(converter, jarray.Values<T1>())));
            }

            throw new Exception("not array");
        }

        /// <summary>
        /// Two-case result: JParseSuccess holds the value and the token that parsing continues
        /// from, and JParseError holds a message and the token where it failed. Equality and
        /// hashing compare the case first and then both fields.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class JsonParseResult<T> : IEquatable<JsonParseUtil.JsonParseResult<T>>, IStructuralEquatable
        {
            /// <summary>
            /// Internal constructor, so only the two nested case classes can derive from this type.
            /// </summary>
            [DebuggerNonUserCode]
            internal JsonParseResult()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static JsonParseUtil.JsonParseResult<T> NewJParseSuccess(T item1, JToken item2)
            {
                return new JsonParseUtil.JsonParseResult<T>.JParseSuccess(item1, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsJParseSuccess
            {
                [DebuggerNonUserCode] get
                {
                    return this is JsonParseUtil.JsonParseResult<T>.JParseSuccess;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static JsonParseUtil.JsonParseResult<T> NewJParseError(string item1, JToken item2)
            {
                return new JsonParseUtil.JsonParseResult<T>.JParseError(item1, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsJParseError
            {
                [DebuggerNonUserCode] get
                {
                    return this is JsonParseUtil.JsonParseResult<T>.JParseError;
                }
            }

            /// <summary>
            /// 0 for success and 1 for error. Both Equals overloads use it to reject mismatched
            /// cases before comparing fields.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode] get
                {
                    int num;
                    if (this is JsonParseUtil.JsonParseResult<T>.JParseError)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }

                    return num;
                }
            }

            /// <summary>
            /// Text for the DebuggerDisplay attribute, produced by F#'s structured %A printer.
            /// </summary>
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<JsonParseUtil.JsonParseResult<T>, string>>(
                    new PrintfFormat<FSharpFunc<JsonParseUtil.JsonParseResult<T>, string>, Unit, string, string, string>(
                        "%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<JsonParseUtil.JsonParseResult<T>, string>>(
                    new PrintfFormat<FSharpFunc<JsonParseUtil.JsonParseResult<T>, string>, Unit, string, string,
                        JsonParseUtil.JsonParseResult<T>>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Starts from the case number (0 or 1), folds in the token's hash, then folds in the
            /// value or message with h' = -1640531527 + (field + (h &lt;&lt; 6) + (h &gt;&gt; 2)).
            /// For a success, the first step has h = 0, giving -1640531527 + hash(token). Swapping
            /// the field order would change every hash. A null message hashes as 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash;
                if (this is JsonParseUtil.JsonParseResult<T>.JParseSuccess)
                {
                    var success = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) this;
                    hash = 0;
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<JToken>(
                        comp, success.Item2) + ((hash << 6) + (hash >> 2)));
                    return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<T>(
                        comp, success.Item1) + ((hash << 6) + (hash >> 2)));
                }

                var error = (JsonParseUtil.JsonParseResult<T>.JParseError) this;
                hash = 1;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<JToken>(
                    comp, error.Item2) + ((hash << 6) + (hash >> 2)));
                var textHash = error.Item1 != null ? error.Item1.GetHashCode() : 0;
                return -1640531527 + (textHash + ((hash << 6) + (hash >> 2)));
            }

            /// <summary>
            /// Hashes through F#'s GenericEqualityComparer, so this agrees with the comparer-based
            /// overload called with that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Results of different cases are never equal. A success compares value and token
            /// through comp; an error compares the message ordinally and the token through comp.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as JsonParseUtil.JsonParseResult<T>;
                if (other == null || this.Tag != other.Tag)
                {
                    return false;
                }

                if (this is JsonParseUtil.JsonParseResult<T>.JParseSuccess)
                {
                    var left = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) this;
                    var right = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) other;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<T>(comp, left.Item1, right.Item1)
                           && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<JToken>(comp, left.Item2, right.Item2);
                }

                var leftError = (JsonParseUtil.JsonParseResult<T>.JParseError) this;
                var rightError = (JsonParseUtil.JsonParseResult<T>.JParseError) other;
                return string.Equals(leftError.Item1, rightError.Item1)
                       && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<JToken>(comp, leftError.Item2, rightError.Item2);
            }

            /// <summary>
            /// Same shape as the comparer overload, but uses F#'s built-in generic equality for the
            /// value and the token.
            /// </summary>
            public bool Equals(JsonParseUtil.JsonParseResult<T> obj)
            {
                if (obj == null || this.Tag != obj.Tag)
                {
                    return false;
                }

                if (this is JsonParseUtil.JsonParseResult<T>.JParseSuccess)
                {
                    var left = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) this;
                    var right = (JsonParseUtil.JsonParseResult<T>.JParseSuccess) obj;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<T>(left.Item1, right.Item1)
                           && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<JToken>(left.Item2, right.Item2);
                }

                var leftError = (JsonParseUtil.JsonParseResult<T>.JParseError) this;
                var rightError = (JsonParseUtil.JsonParseResult<T>.JParseError) obj;
                return string.Equals(leftError.Item1, rightError.Item1)
                       && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<JToken>(leftError.Item2, rightError.Item2);
            }

            /// <summary>
            /// Any object that is not a JsonParseResult&lt;T&gt;, including null, is unequal.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var jparseResult = obj as JsonParseUtil.JsonParseResult<T>;
                if (jparseResult != null) return this.Equals(jparseResult);
                return false;
            }

            /// <summary>
            /// Item1 is the parsed value. Item2 is the token the next parser in a Bind chain
            /// receives; for keyed parsers this is the enclosing object, not the field value.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(JsonParseUtil.JsonParseResult<>.JParseSuccessDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class JParseSuccess : JsonParseUtil.JsonParseResult<T>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly T item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly JToken item2;

                [DebuggerNonUserCode]
                internal JParseSuccess(T item1, JToken item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public T Item1
                {
                    [DebuggerNonUserCode] get { return this.item1; }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public JToken Item2
                {
                    [DebuggerNonUserCode] get { return this.item2; }
                }
            }

            /// <summary>
            /// Item1 is the message, often an exception's ToString() text. Item2 is the token where
            /// the failure is reported, which fMap and BindParser pass on and repJT replaces.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(JsonParseUtil.JsonParseResult<>.JParseErrorDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class JParseError : JsonParseUtil.JsonParseResult<T>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly JToken item2;

                [DebuggerNonUserCode]
                internal JParseError(string item1, JToken item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item1
                {
                    [DebuggerNonUserCode] get { return this.item1; }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public JToken Item2
                {
                    [DebuggerNonUserCode] get { return this.item2; }
                }
            }

            /// <summary>
            /// Shown by the debugger in place of JParseSuccess through DebuggerTypeProxy; it reads
            /// the case's fields directly.
            /// </summary>
            internal class JParseSuccessDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal JsonParseUtil.JsonParseResult<T>.JParseSuccess _obj;

                [DebuggerNonUserCode]
                public JParseSuccessDebugView(JsonParseUtil.JsonParseResult<T>.JParseSuccess obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public T Item1
                {
                    [DebuggerNonUserCode] get { return _obj.item1; }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public JToken Item2
                {
                    [DebuggerNonUserCode] get { return _obj.item2; }
                }
            }

            /// <summary>
            /// Debugger proxy for JParseError, exposing its message and token.
            /// </summary>
            internal class JParseErrorDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal JsonParseUtil.JsonParseResult<T>.JParseError _obj;

                [DebuggerNonUserCode]
                public JParseErrorDebugView(JsonParseUtil.JsonParseResult<T>.JParseError obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string Item1
                {
                    [DebuggerNonUserCode] get { return _obj.item1; }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public JToken Item2
                {
                    [DebuggerNonUserCode] get { return _obj.item2; }
                }
            }
        }

        /// <summary>
        /// Single-case wrapper around the parsing function, so Tag is always 0. The combinators
        /// here build one with NewJsonParser and run it through Item.Invoke.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class JsonParser<T>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>> item;

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static JsonParseUtil.JsonParser<T> NewJsonParser(FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>> item)
            {
                return new JsonParseUtil.JsonParser<T>(item);
            }

            [DebuggerNonUserCode]
            internal JsonParser(FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>> item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>> Item
            {
                [DebuggerNonUserCode] get { return this.item; }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode] get { return 0; }
            }

            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators
                    .PrintFormatToString<FSharpFunc<JsonParseUtil.JsonParser<T>, string>>(
                        new PrintfFormat<FSharpFunc<JsonParseUtil.JsonParser<T>, string>, Unit, string, string,
                            string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators
                    .PrintFormatToString<FSharpFunc<JsonParseUtil.JsonParser<T>, string>>(
                        new PrintfFormat<FSharpFunc<JsonParseUtil.JsonParser<T>, string>, Unit, string, string,
                            JsonParseUtil.JsonParser<T>>("%+A")).Invoke(this);
            }
        }

        /// <summary>
        /// Thrown by getParsingResult. errorText is the only state compared and hashed; the base
        /// Exception message is not involved.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        public class JsonParserException : Exception, IStructuralEquatable
        {
            internal string errorText;

            public JsonParserException(string data0)
            {
                errorText = data0;
            }

            /// <summary>
            /// errorText stays null, so GetHashCode gives -1640531527 and Equals matches only
            /// another exception whose text is also null.
            /// </summary>
            public JsonParserException()
            {
            }

            protected JsonParserException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Data0
            {
                get { return this.errorText; }
            }

            /// <summary>
            /// num1 is 0, so the shift terms add nothing: the hash is -1640531527 plus the text's
            /// hash, or just -1640531527 when the text is null.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                var num1 = 0;
                var num2 = -1640531527;
                var data0 = this.Data0;
                int num3;
                if (data0 != null)
                {
                    num3 = data0.GetHashCode();
                }
                else
                {
                    num3 = 0;
                }

                return num2 + (num3 + ((num1 << 6) + (num1 >> 2)));
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another JsonParserException with the same text, compared ordinally;
            /// comp is not used.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var exception = obj as Exception;
                if (exception != null)
                {
                    if (!LanguagePrimitives.IntrinsicFunctions
                        .TypeTestGeneric<JsonParseUtil.JsonParserException>(exception))
                        return false;
                    return string.Equals(this.Data0, ((JsonParseUtil.JsonParserException) exception).Data0);
                }

                return false;
            }

            public bool Equals(Exception obj)
            {
                if (obj != null)
                {
                    if (!LanguagePrimitives.IntrinsicFunctions
                        .TypeTestGeneric<JsonParseUtil.JsonParserException>(obj))
                        return false;
                    return string.Equals(this.Data0, ((JsonParseUtil.JsonParserException) obj).Data0);
                }

                return false;
            }

            /// <summary>
            /// Routes any Exception to the typed overload; every other object is unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var desException = this;
                var exception = obj as Exception;
                if (exception != null) return desException.Equals(exception);
                return false;
            }
        }

        /// <summary>
        /// Return wraps a fixed value in a ConstantParser, and Bind chains two parsers through a
        /// BindParser; merge reaches these through jparser.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class JsonParserBuilder
        {
            public JsonParseUtil.JsonParser<t> Return<t>(t x)
            {
                return JsonParseUtil.JsonParser<t>.NewJsonParser(new JsonParseUtil.ConstantParser<t>(x));
            }

            public JsonParseUtil.JsonParser<Tm> Bind<T1, Tm>(JsonParseUtil.JsonParser<T1> p,
                FSharpFunc<T1, JsonParseUtil.JsonParser<Tm>> f)
            {
                return JsonParseUtil.JsonParser<Tm>.NewJsonParser(new JsonParseUtil.BindParser<Tm, T1>(p, f));
            }
        }

        [Serializable]
        internal sealed partial class ConstantParser<T> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>
        {
            /// <summary>
            /// The value given to Return.
            /// </summary>
            public T x;

            [DebuggerNonUserCode]
            internal ConstantParser(T x)
            {
                this.x = x;
            }
        }

        /// <summary>
        /// Runs p, passes its value to f to choose the next parser, and runs that parser on p's
        /// success token rather than on the original input.
        /// </summary>
        [Serializable]
        internal sealed class BindParser<T, T1> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public JsonParseUtil.JsonParser<T1> p;

            public FSharpFunc<T1, JsonParseUtil.JsonParser<T>> f;

            [DebuggerNonUserCode]
            internal BindParser(JsonParseUtil.JsonParser<T1> p, FSharpFunc<T1, JsonParseUtil.JsonParser<T>> f)
            {
                this.p = p;
                this.f = f;
            }

            /// <summary>
            /// The try covers p, f and the chosen parser, so an exception in any of them becomes an
            /// error carrying the exception text, located at jo, the token this bind started from.
            /// </summary>
            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken jo)
            {
                JsonParseUtil.JsonParseResult<T> result;
                try
                {
                    var parsingResult = this.p.Item.Invoke(jo);
                    // An error from p is rebuilt for type T with the same message and token, and f
                    // is not called.
                    if (parsingResult is JsonParseUtil.JsonParseResult<T1>.JParseError)
                    {
                        var err = (JsonParseUtil.JsonParseResult<T1>.JParseError) parsingResult;
                        result = JsonParseUtil.JsonParseResult<T>.NewJParseError(err.Item1, err.Item2);
                    }
                    else
                    {
                        var ok = (JsonParseUtil.JsonParseResult<T1>.JParseSuccess) parsingResult;
                        var parser = this.f.Invoke(ok.Item1);
                        // Running on ok.Item2 is what moves the position along: keyed parsers
                        // return the enclosing object there, so the next parser sees the same
                        // object.
                        result = parser.Item.Invoke(ok.Item2);
                    }
                }
                catch (Exception ex)
                {
                    result = JsonParseUtil.JsonParseResult<T>.NewJParseError(ex.ToString(), jo);
                }

                return result;
            }
        }

        /// <summary>
        /// Forwards to the wrapped string function; StringMapFactory returns one of these after
        /// applying the first argument.
        /// </summary>
        [Serializable]
        internal sealed class StringMapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> clo2;

            [DebuggerNonUserCode]
            internal StringMapper(FSharpFunc<string, string> clo2)
            {
                this.clo2 = clo2;
            }

            public override string Invoke(string arg20)
            {
                return this.clo2.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies clo1 to the first string and wraps the function it returns. This lets
        /// FSharpFunc.InvokeFast feed a two-argument printf format its key and its exception text
        /// one at a time.
        /// </summary>
        [Serializable]
        internal sealed class StringMapFactory : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> clo1;

            [DebuggerNonUserCode]
            internal StringMapFactory(FSharpFunc<string, FSharpFunc<string, string>> clo1)
            {
                this.clo1 = clo1;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                var clo = this.clo1.Invoke(arg10);
                return new JsonParseUtil.StringMapper(clo);
            }
        }

        /// <summary>
        /// Forwards to the wrapped string function; TokenStringMapFactory returns one after
        /// applying the token.
        /// </summary>
        [Serializable]
        internal sealed class ErrorStringMapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> clo2;

            [DebuggerNonUserCode]
            internal ErrorStringMapper(FSharpFunc<string, string> clo2)
            {
                this.clo2 = clo2;
            }

            public override string Invoke(string arg20)
            {
                return this.clo2.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies the format to a token first and wraps the function that takes the remaining
        /// string; used for the "token isn't JObject" message.
        /// </summary>
        [Serializable]
        internal sealed class TokenStringMapFactory : FSharpFunc<JToken, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<JToken, FSharpFunc<string, string>> clo1;

            [DebuggerNonUserCode]
            internal TokenStringMapFactory(FSharpFunc<JToken, FSharpFunc<string, string>> clo1)
            {
                this.clo1 = clo1;
            }

            public override FSharpFunc<string, string> Invoke(JToken arg10)
            {
                var clo = this.clo1.Invoke(arg10);
                return new JsonParseUtil.ErrorStringMapper(clo);
            }
        }

        /// <summary>
        /// Shared engine behind atAs, atAsOpt, parseAt and parseAtOpt. vf and ef decide the result
        /// type and which token the result points at.
        /// </summary>
        [Serializable]
        internal sealed class KeyedValueParser<T> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public string key;

            public FSharpFunc<JToken, FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>> vf;

            public FSharpFunc<string, FSharpFunc<JObject, JsonParseUtil.JsonParseResult<T>>> ef;

            [DebuggerNonUserCode]
            internal KeyedValueParser(string key, FSharpFunc<JToken, FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>> vf,
                FSharpFunc<string, FSharpFunc<JObject, JsonParseUtil.JsonParseResult<T>>> ef)
            {
                this.key = key;
                this.vf = vf;
                this.ef = ef;
            }

            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken jt)
            {
                var jo = jt as JObject;
                if (jo != null)
                {
                    var jobj = jo;
                    JToken jtok;
                    // A present key whose value is JSON null is still found here and goes to vf,
                    // so the missing-key branch covers only keys absent from the object.
                    if (jobj.TryGetValue(this.key, out jtok))
                    {
                        JsonParseUtil.JsonParseResult<T> result;
                        try
                        {
                            // vf receives the field value first and the whole token second.
                            // Exceptions it throws, such as a failed conversion, are caught below.
                            result = FSharpFunc<JToken, JToken>.InvokeFast<JsonParseUtil.JsonParseResult<T>>(this.vf, jtok, jt);
                        }
                        catch (Exception ex)
                        {
                            var fsharpFunc = PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                                new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string,
                                    Tuple<string, string>>("ex raised at [%s].ex=%s"));
                            // The message is "ex raised at [", the key, "].ex=", then the
                            // exception text; the error is located at the object.
                            result = JsonParseUtil.JsonParseResult<T>.NewJParseError(FSharpFunc<string, string>.InvokeFast<string>(
                                new JsonParseUtil.StringMapFactory(fsharpFunc), this.key, ex.ToString()), jobj);
                        }

                        return result;
                    }

                    // Absent key: ef alone decides whether this is an error or a success such as
                    // None.
                    return FSharpFunc<string, JObject>.InvokeFast<JsonParseUtil.JsonParseResult<T>>(this.ef, this.key, jobj);
                }

                // Any token that is not an object, such as an array, a scalar or a JSON null,
                // fails here, with the token printed by %A and the key in brackets.
                var ers = PrintFormatToStringThen<FSharpFunc<JToken, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<JToken, FSharpFunc<string, string>>, Unit, string, string,
                        Tuple<JToken, string>>("token isn't JObject.%A key=[%s]"));
                return JsonParseUtil.JsonParseResult<T>.NewJParseError(FSharpFunc<JToken, string>.InvokeFast<string>(
                    new JsonParseUtil.TokenStringMapFactory(ers), jt, this.key), jt);
            }
        }

        /// <summary>
        /// Converts the field value and returns it as a success located at jt, the enclosing token,
        /// not at the field value.
        /// </summary>
        [Serializable]
        internal sealed class KeyValueConverter<T> : OptimizedClosures.FSharpFunc<JToken, JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public FSharpFunc<JToken, T> converter;

            [DebuggerNonUserCode]
            internal KeyValueConverter(FSharpFunc<JToken, T> converter)
            {
                this.converter = converter;
            }

            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken keyjt, JToken jt)
            {
                return JsonParseUtil.JsonParseResult<T>.NewJParseSuccess(this.converter.Invoke(keyjt), jt);
            }
        }

        [Serializable]
        internal sealed partial class MissingKeyHandler<T> : OptimizedClosures.FSharpFunc<string, JObject, JsonParseUtil.JsonParseResult<T>>
        {
            /// <summary>
            /// Absent-key handler for atAs; it receives the key and the object.
            /// </summary>
            [DebuggerNonUserCode]
            internal MissingKeyHandler()
            {
            }
        }

        /// <summary>
        /// Same as KeyValueConverter, but the converted value is wrapped in Some before being
        /// returned at the enclosing token.
        /// </summary>
        [Serializable]
        internal sealed class OptionalConverter<T> : OptimizedClosures.FSharpFunc<JToken, JToken, JsonParseUtil.JsonParseResult<FSharpOption<T>>>
        {
            public FSharpFunc<JToken, T> converter;

            [DebuggerNonUserCode]
            internal OptionalConverter(FSharpFunc<JToken, T> converter)
            {
                this.converter = converter;
            }

            public override JsonParseUtil.JsonParseResult<FSharpOption<T>> Invoke(JToken keyjt, JToken jt)
            {
                return JsonParseUtil.JsonParseResult<FSharpOption<T>>.NewJParseSuccess(
                    FSharpOption<T>.Some(this.converter.Invoke(keyjt)), jt);
            }
        }

        [Serializable]
        internal sealed partial class MissingOptionalKeyHandler<T> : OptimizedClosures.FSharpFunc<string, JObject, JsonParseUtil.JsonParseResult<FSharpOption<T>>>
        {
            /// <summary>
            /// Absent-key handler for atAsOpt; it receives the key and the object.
            /// </summary>
            [DebuggerNonUserCode]
            internal MissingOptionalKeyHandler()
            {
            }
        }

        /// <summary>
        /// Fallback wrapper built by parseOrDefault around a parser and its default value.
        /// </summary>
        [Serializable]
        internal sealed class DefaultValueParser<T> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public JsonParseUtil.JsonParser<T> parser;

            public T defaultValue;

            [DebuggerNonUserCode]
            internal DefaultValueParser(JsonParseUtil.JsonParser<T> parser, T defaultValue)
            {
                this.parser = parser;
                this.defaultValue = defaultValue;
            }

            /// <summary>
            /// The default is located at jo, the input token, whatever token the failed parser
            /// reported. A success passes through unchanged with its own token.
            /// </summary>
            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken jo)
            {
                var result = this.parser.Item.Invoke(jo);
                if (result is JsonParseUtil.JsonParseResult<T>.JParseError)
                {
                    return JsonParseUtil.JsonParseResult<T>.NewJParseSuccess(this.defaultValue, jo);
                }

                return result;
            }
        }

        [Serializable]
        internal sealed partial class OrElseCombinator<T> : OptimizedClosures.FSharpFunc<JsonParseUtil.JsonParser<T>, T, JsonParseUtil.JsonParser<T>>
        {
            /// <summary>
            /// Takes no constructor arguments; op_LessBarGreater returns a new one on each call.
            /// </summary>
            [DebuggerNonUserCode]
            internal OrElseCombinator()
            {
            }
        }

        /// <summary>
        /// Built by parseOrFail. Holds a condition fixed at construction, the message used when it
        /// is false, and the parser used when it is true.
        /// </summary>
        [Serializable]
        internal sealed class ConditionalParser<T> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public bool condition;

            public string err;

            public JsonParseUtil.JsonParser<T> parser;

            [DebuggerNonUserCode]
            internal ConditionalParser(bool condition, string err, JsonParseUtil.JsonParser<T> parser)
            {
                this.condition = condition;
                this.err = err;
                this.parser = parser;
            }

            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken jo)
            {
                // When the condition holds, the inner parser's result, success or error, is
                // returned unchanged.
                if (this.condition)
                {
                    return this.parser.Item.Invoke(jo);
                }

                return JsonParseUtil.JsonParseResult<T>.NewJParseError(this.err, jo);
            }
        }

        /// <summary>
        /// Second stage of op_LessQmarkGreater. It captures condition and err, and each parser
        /// passed in is wrapped by parseOrFail.
        /// </summary>
        [Serializable]
        internal sealed class ConditionalParserFactory<T> : FSharpFunc<JsonParseUtil.JsonParser<T>, JsonParseUtil.JsonParser<T>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool condition;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string err;

            [DebuggerNonUserCode]
            internal ConditionalParserFactory(bool condition, string err)
            {
                this.condition = condition;
                this.err = err;
            }

            public override JsonParseUtil.JsonParser<T> Invoke(JsonParseUtil.JsonParser<T> parser)
            {
                return JsonParseUtil.parseOrFail<T>(this.condition, this.err, parser);
            }
        }

        /// <summary>
        /// First stage of op_LessQmarkGreater. It splits the (condition, err) tuple and returns a
        /// ConditionalParserFactory holding both.
        /// </summary>
        [Serializable]
        internal sealed class ConditionalParserCurry<T> : FSharpFunc<Tuple<bool, string>,
            FSharpFunc<JsonParseUtil.JsonParser<T>, JsonParseUtil.JsonParser<T>>>
        {
            [DebuggerNonUserCode]
            internal ConditionalParserCurry()
            {
            }

            public override FSharpFunc<JsonParseUtil.JsonParser<T>, JsonParseUtil.JsonParser<T>> Invoke(
                Tuple<bool, string> tupledArg)
            {
                var condition = tupledArg.Item1;
                var err = tupledArg.Item2;
                return new JsonParseUtil.ConditionalParserFactory<T>(condition, err);
            }
        }

        /// <summary>
        /// Succeeds with the token itself as both value and position, so it never fails and leaves
        /// the position where it was.
        /// </summary>
        [Serializable]
        internal sealed class IdentityParser : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<JToken>>
        {
            [DebuggerNonUserCode]
            internal IdentityParser()
            {
            }

            public override JsonParseUtil.JsonParseResult<JToken> Invoke(JToken jt)
            {
                return JsonParseUtil.JsonParseResult<JToken>.NewJParseSuccess(jt, jt);
            }
        }

        /// <summary>
        /// Looks up arg00 on the wrapped token with Newtonsoft's Value&lt;object&gt;; ArrayParser
        /// passes one to its error message format.
        /// </summary>
        [Serializable]
        internal sealed class JTokenValueGetter : FSharpFunc<object, object>
        {
            public JToken jt;

            [DebuggerNonUserCode]
            internal JTokenValueGetter(JToken jt)
            {
                this.jt = jt;
            }

            public override object Invoke(object arg00)
            {
                return this.jt.Value<object>(arg00);
            }
        }

        /// <summary>
        /// Built by arrayAs around the element parser.
        /// </summary>
        [Serializable]
        internal sealed class ArrayParser<t> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<t[]>>
        {
            public JsonParseUtil.JsonParser<t> parser;

            [DebuggerNonUserCode]
            internal ArrayParser(JsonParseUtil.JsonParser<t> parser)
            {
                this.parser = parser;
            }

            /// <summary>
            /// Only a JArray reaches parseArray. Objects, scalars and JSON null take the error
            /// branch, which is located at jt.
            /// </summary>
            public override JsonParseUtil.JsonParseResult<t[]> Invoke(JToken jt)
            {
                var jarr = jt as JArray;
                if (jarr != null)
                {
                    var array = jarr;
                    return JsonParseUtil.parseArray<t>(this.parser, array);
                }

                var ers = PrintFormatToStringThen<FSharpFunc<FSharpFunc<object, object>, string>>(
                    new PrintfFormat<FSharpFunc<FSharpFunc<object, object>, string>, Unit, string, string,
                        FSharpFunc<object, object>>("token isn't JArray.%A"));
                return JsonParseUtil.JsonParseResult<t[]>.NewJParseError(
                    ers.Invoke(new JsonParseUtil.JTokenValueGetter(jt)), jt);
            }
        }

        /// <summary>
        /// Runs the nested parser on the field value. repJT then moves the result, success or
        /// error, to the enclosing token, so a Bind chain continues on the same object.
        /// </summary>
        [Serializable]
        internal sealed class KeyTokenParser<T> : OptimizedClosures.FSharpFunc<JToken, JToken, JsonParseUtil.JsonParseResult<T>>
        {
            public JsonParseUtil.JsonParser<T> parser;

            [DebuggerNonUserCode]
            internal KeyTokenParser(JsonParseUtil.JsonParser<T> parser)
            {
                this.parser = parser;
            }

            public override JsonParseUtil.JsonParseResult<T> Invoke(JToken keyjt, JToken jt)
            {
                return JsonParseUtil.repJT<T>(jt, this.parser.Item.Invoke(keyjt));
            }
        }

        /// <summary>
        /// parseAt's absent-key case, delegated to errNoVal with the key and the object.
        /// </summary>
        [Serializable]
        internal sealed class MissingKeyError<T> : OptimizedClosures.FSharpFunc<string, JObject, JsonParseUtil.JsonParseResult<T>>
        {
            [DebuggerNonUserCode]
            internal MissingKeyError()
            {
            }

            public override JsonParseUtil.JsonParseResult<T> Invoke(string key, JObject jo)
            {
                return JsonParseUtil.errNoVal<T>(key, jo);
            }
        }

        /// <summary>
        /// Maps a value to Some; OptionalKeyParser passes it to fMap.
        /// </summary>
        [Serializable]
        internal sealed class SomeWrapper<T> : FSharpFunc<T, FSharpOption<T>>
        {
            [DebuggerNonUserCode]
            internal SomeWrapper()
            {
            }

            public override FSharpOption<T> Invoke(T arg0)
            {
                return FSharpOption<T>.Some(arg0);
            }
        }

        /// <summary>
        /// Built by parseAtOpt around the parser for the field value.
        /// </summary>
        [Serializable]
        internal sealed class OptionalKeyParser<T> : OptimizedClosures.FSharpFunc<JToken, JToken, JsonParseUtil.JsonParseResult<FSharpOption<T>>>
        {
            public JsonParseUtil.JsonParser<T> parser;

            [DebuggerNonUserCode]
            internal OptionalKeyParser(JsonParseUtil.JsonParser<T> parser)
            {
                this.parser = parser;
            }

            /// <summary>
            /// Runs the nested parser on the field value and wraps a success in Some through fMap.
            /// repJT then moves the result to the enclosing token; an error keeps its message but
            /// is moved as well.
            /// </summary>
            public override JsonParseUtil.JsonParseResult<FSharpOption<T>> Invoke(JToken keyjt, JToken jt)
            {
                return JsonParseUtil.repJT<FSharpOption<T>>(jt,
                    JsonParseUtil.fMap<T, FSharpOption<T>>(new JsonParseUtil.SomeWrapper<T>(), this.parser.Item.Invoke(keyjt)));
            }
        }

        /// <summary>
        /// parseAtOpt's absent-key case; the key argument b is ignored.
        /// </summary>
        [Serializable]
        internal sealed class MissingOptionalKeyError<T> : OptimizedClosures.FSharpFunc<string, JObject, JsonParseUtil.JsonParseResult<FSharpOption<T>>>
        {
            [DebuggerNonUserCode]
            internal MissingOptionalKeyError()
            {
            }

            public override JsonParseUtil.JsonParseResult<FSharpOption<T>> Invoke(string b, JObject jo)
            {
                // default(FSharpOption<T>) is null, which F# treats as None, so an absent key is a
                // success rather than an error, located at the object.
                return JsonParseUtil.JsonParseResult<FSharpOption<T>>.NewJParseSuccess(default(FSharpOption<T>), jo);
            }
        }

        /// <summary>
        /// Holds the first value of a pair waiting for the second.
        /// </summary>
        [Serializable]
        internal sealed class PairCompletion<T1, T2> : FSharpFunc<T2, JsonParseUtil.JsonParser<Tuple<T1, T2>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public T1 first;

            [DebuggerNonUserCode]
            internal PairCompletion(T1 first)
            {
                this.first = first;
            }

            /// <summary>
            /// Pairs the stored first value with second and returns a parser from jparser.Return
            /// that holds the tuple.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<T1, T2>> Invoke(T2 second)
            {
                var tuple = new Tuple<T1, T2>(this.first, second);
                return JsonParseUtil.jparser.Return<Tuple<T1, T2>>(tuple);
            }
        }

        [Serializable]
        internal sealed partial class PairBinder<T1, T2> : FSharpFunc<T1, JsonParseUtil.JsonParser<Tuple<T1, T2>>>
        {
            /// <summary>
            /// The second parser given to merge; the first parser's value arrives as this
            /// function's argument.
            /// </summary>
            public JsonParseUtil.JsonParser<T2> p2;

            [DebuggerNonUserCode]
            internal PairBinder(JsonParseUtil.JsonParser<T2> p2)
            {
                this.p2 = p2;
            }
        }

        /// <summary>
        /// Maps a value to Some; NullOrParser passes it to fMap for tokens that are not null.
        /// </summary>
        [Serializable]
        internal sealed class OptionSomeMapper<T> : FSharpFunc<T, FSharpOption<T>>
        {
            [DebuggerNonUserCode]
            internal OptionSomeMapper()
            {
            }

            public override FSharpOption<T> Invoke(T arg0)
            {
                return FSharpOption<T>.Some(arg0);
            }
        }

        /// <summary>
        /// Built by nullOrP around the parser used for tokens that are not null.
        /// </summary>
        [Serializable]
        internal sealed class NullOrParser<T> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<FSharpOption<T>>>
        {
            public JsonParseUtil.JsonParser<T> p;

            [DebuggerNonUserCode]
            internal NullOrParser(JsonParseUtil.JsonParser<T> p)
            {
                this.p = p;
            }

            public override JsonParseUtil.JsonParseResult<FSharpOption<T>> Invoke(JToken jt)
            {
                JsonParseUtil.JsonParseResult<FSharpOption<T>> result;
                // Only a token whose Type is Null counts as None, returned as a null option at jt.
                // An empty string, an empty array or an empty object still goes through p.
                result = jt.Type == JTokenType.Null
                    ? JsonParseUtil.JsonParseResult<FSharpOption<T>>.NewJParseSuccess(null, jt)
                    : JsonParseUtil.fMap<T, FSharpOption<T>>(new JsonParseUtil.OptionSomeMapper<T>(), this.p.Item.Invoke(jt));
                return result;
            }
        }

        /// <summary>
        /// Built by asParser around a plain converter function.
        /// </summary>
        [Serializable]
        internal sealed class ConvertingParser<T1> : FSharpFunc<JToken, JsonParseUtil.JsonParseResult<T1>>
        {
            public FSharpFunc<JToken, T1> f;

            [DebuggerNonUserCode]
            internal ConvertingParser(FSharpFunc<JToken, T1> f)
            {
                this.f = f;
            }

            public override JsonParseUtil.JsonParseResult<T1> Invoke(JToken jt)
            {
                JsonParseUtil.JsonParseResult<T1> result;
                // f's value becomes a success at the input token. Any exception f throws becomes
                // an error with the exception text at that same token.
                try
                {
                    result = JsonParseUtil.JsonParseResult<T1>.NewJParseSuccess(this.f.Invoke(jt), jt);
                }
                catch (Exception ex)
                {
                    result = JsonParseUtil.JsonParseResult<T1>.NewJParseError(ex.ToString(), jt);
                }

                return result;
            }
        }
    }
}
