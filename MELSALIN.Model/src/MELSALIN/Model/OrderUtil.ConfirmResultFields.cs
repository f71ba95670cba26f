/*
 * Defines a three-case result type that is ordered and compared by its tag, plus small function
 * objects used while reading order data from JSON. KeyValueMapper turns line-break markers in a
 * (key, text) pair into newlines. AsOptionMapper and KeyOptionPairBinder lift a parsed value into
 * an optional keyed entry. The many JToken-to-string readers each render a token as
 * invariant-culture text. OrderBuilder gathers a quantity and eight optional keyed entries and,
 * given a leading string, returns a parser that yields that string with a fixed nine-item list
 * whose first item is Qty.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        public sealed partial class ConfirmResult : IEquatable<ConfirmResult>, IStructuralEquatable, IComparable<ConfirmResult>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Single shared instance for the CRError case, with tag 0; the CRError property
            /// returns this same object every time, so no second CRError is made through the
            /// property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ConfirmResult _unique_CRError = new ConfirmResult(0);

            /// <summary>
            /// Stores the case number that Tag, the Is tests, equality, hashing and comparison all
            /// read; the shown code creates only tags 0, 1 and 2, through the three static
            /// instances.
            /// </summary>
            [DebuggerNonUserCode]
            internal ConfirmResult(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Hands out the shared tag-0 instance instead of building a new object, so reference
            /// equality and tag equality agree for values obtained here.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ConfirmResult CRError
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_CRError;
                }
            }

            /// <summary>
            /// Tests the number, not the reference, so it is true for any instance carrying tag 0.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCRError
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            /// <summary>
            /// Shared tag-1 instance returned by CRCancel.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ConfirmResult _unique_CRCancel = new ConfirmResult(1);

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ConfirmResult CRCancel
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_CRCancel;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCRCancel
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            /// <summary>
            /// Shared tag-2 instance returned by CRDone; having the highest tag, it sorts after
            /// CRError and CRCancel.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ConfirmResult _unique_CRDone = new ConfirmResult(2);

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ConfirmResult CRDone
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return _unique_CRDone;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsCRDone
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// Case number behind every Is test: 0 is CRError, 1 is CRCancel, 2 is CRDone.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Debugger display text, built by applying the F# "%+0.8A" structured format to this
            /// value.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<ConfirmResult, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Uses F# "%+A" structured formatting, which prints the union case name, for example
            /// CRDone.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<ConfirmResult, string>, Unit, string, string, ConfirmResult>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so CRError &lt; CRCancel &lt; CRDone. The result is the raw tag
            /// difference, so only its sign carries meaning: CRError against CRDone gives 0 - 2 =
            /// -2. Any instance compares greater than null and gets 1.
            /// </summary>
            public int CompareTo(ConfirmResult obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                return _tag - obj._tag;
            }

            /// <summary>
            /// The cast has no type test: a non-ConfirmResult argument throws InvalidCastException,
            /// while null casts to null and the result is 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ConfirmResult)obj);
            }

            /// <summary>
            /// The comparer argument is ignored; the result and the cast behaviour are the same as
            /// CompareTo(object).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((ConfirmResult)obj);
            }

            /// <summary>
            /// The hash is the tag itself (0, 1 or 2), which stays consistent with Equals because
            /// equal values share a tag; the comparer is not consulted.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return _tag;
            }

            /// <summary>
            /// Goes through the comparer overload, so the hash is still just the tag.
            /// </summary>
            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Unlike CompareTo(object), a null or wrongly typed argument yields false rather than
            /// throwing, because of the as-cast.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                ConfirmResult other = obj as ConfirmResult;
                return other != null && _tag == other._tag;
            }

            /// <summary>
            /// Value equality by tag alone; null is never equal.
            /// </summary>
            public bool Equals(ConfirmResult obj)
            {
                return obj != null && _tag == obj._tag;
            }

            /// <summary>
            /// Null and any non-ConfirmResult object are unequal; otherwise the tag test in
            /// Equals(ConfirmResult) decides.
            /// </summary>
            public override bool Equals(object obj)
            {
                ConfirmResult other = obj as ConfirmResult;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        /// <summary>
        /// Function object over a (key, text) pair that keeps the key and normalises line breaks in
        /// the text.
        /// </summary>
        [Serializable]
        internal sealed class KeyValueMapper<T> : FSharpFunc<Tuple<T, string>, Tuple<T, string>>
        {
            [DebuggerNonUserCode]
            internal KeyValueMapper()
            {
            }

            public override Tuple<T, string> Invoke(Tuple<T, string> tupledArg)
            {
                T item = tupledArg.Item1;
                string item2 = tupledArg.Item2;
                // The replacements run one after another. "<br/>" and "<br />" become a newline.
                // Then the four-character text backslash, r, backslash, n becomes a newline, while
                // real carriage-return and line-feed characters are left as they are. For example,
                // a<br/>b becomes a, newline, b. A null text throws NullReferenceException from
                // the first Replace.
                return new Tuple<T, string>(item, item2.Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\\r\\n", "\n"));
            }
        }

        /// <summary>
        /// Function object that keeps a token parser and returns an option of T for each token it
        /// is given.
        /// </summary>
        [Serializable]
        internal sealed class AsOptionMapper<T> : FSharpFunc<JToken, FSharpOption<T>>
        {
            /// <summary>
            /// Parser passed to JsonParseUtil.nullOr on every Invoke; the constructor sets it.
            /// </summary>
            public FSharpFunc<JToken, T> ValueParser;

            [DebuggerNonUserCode]
            internal AsOptionMapper(FSharpFunc<JToken, T> valueParser)
            {
                this.ValueParser = valueParser;
            }

            public override FSharpOption<T> Invoke(JToken jt)
            {
                // Returns the option from JsonParseUtil.nullOr, called with the stored parser and
                // the token, without changing it.
                return JsonParseUtil.nullOr(ValueParser, jt);
            }
        }

        /// <summary>
        /// Turns a doubly optional parsed value into an optional (key, value) entry and returns it
        /// wrapped in a parser through jparser.Return.
        /// </summary>
        [Serializable]
        internal sealed class KeyOptionPairBinder<T> : FSharpFunc<FSharpOption<FSharpOption<T>>, JsonParseUtil.JsonParser<FSharpOption<Tuple<string, FSharpOption<T>>>>>
        {
            /// <summary>
            /// Name paired with the value in each Some result; the constructor sets it.
            /// </summary>
            public string key;

            [DebuggerNonUserCode]
            internal KeyOptionPairBinder(string key)
            {
                this.key = key;
            }

            /// <summary>
            /// F# None is null here. Outer None gives a parser returning None. Outer Some keeps the
            /// inner option as it is. With key "Memo", Some(Some "x") gives Some(("Memo", Some
            /// "x")) and Some(None) gives Some(("Memo", None)), so a present but empty value still
            /// produces an entry.
            /// </summary>
            public override JsonParseUtil.JsonParser<FSharpOption<Tuple<string, FSharpOption<T>>>> Invoke(FSharpOption<FSharpOption<T>> parsed)
            {
                return JsonParseUtil.jparser.Return(
                    (parsed != null)
                    ? FSharpOption<Tuple<string, FSharpOption<T>>>.Some(new Tuple<string, FSharpOption<T>>(key, parsed.Value))
                    : null);
            }
        }

        /// <summary>
        /// Renders a token as text. A token that implements IFormattable, as a Newtonsoft JValue
        /// does, is formatted with the invariant culture, so 1.5 prints with a period under any
        /// current culture. Any other token uses its own ToString, which for an object or array is
        /// its JSON text. A null token gives an empty string.
        /// </summary>
        [Serializable]
        internal sealed class JTokenInvariantText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenInvariantText()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Converts a token exactly as JTokenInvariantText does: invariant text for formattable
        /// tokens, ToString otherwise, and an empty string for null.
        /// </summary>
        [Serializable]
        internal sealed class JTokenScalarToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenScalarToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Converts the same way as the other token readers: a null token becomes an empty string
        /// instead of throwing.
        /// </summary>
        [Serializable]
        internal sealed class JTokenLiteralToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenLiteralToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Gives the same result as JTokenInvariantText for every input, including the empty string
        /// for a null token.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextValue : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextValue()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Applies no format string of its own: it passes null as the format with the invariant
        /// culture, which gives the value's default invariant rendering.
        /// </summary>
        [Serializable]
        internal sealed class JTokenFormattedValue : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenFormattedValue()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same token-to-text rule as the readers above it; non-formattable tokens fall back to
        /// ToString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenPlainText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenPlainText()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Formats with the invariant culture, not the current one, so the output does not change
        /// with the thread culture.
        /// </summary>
        [Serializable]
        internal sealed class JTokenCultureText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenCultureText()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads a condition token as text with the shared invariant-culture rule; the value is
        /// neither checked nor mapped to known values.
        /// </summary>
        [Serializable]
        internal sealed class ConditionReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ConditionReader()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Does no date parsing or validation; the result is the same invariant-culture text the
        /// other token readers produce, and a null token becomes an empty string.
        /// </summary>
        [Serializable]
        internal sealed class ExpireDayReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExpireDayReader()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same rendering as the other readers, so display text of numbers is culture-independent.
        /// </summary>
        [Serializable]
        internal sealed class JTokenDisplayText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenDisplayText()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Invariant-culture text for formattable tokens, ToString for the rest, empty string for
        /// null.
        /// </summary>
        [Serializable]
        internal sealed class JTokenValueToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenValueToString()
            {
            }

            public override string Invoke(JToken value)
            {
                object o = value;
                if (o != null)
                {
                    IFormattable formattable = o as IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return o.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Holds a quantity and eight optional keyed entries and, when given a leading string,
        /// returns a parser for that string together with a list built from all of them.
        /// </summary>
        [Serializable]
        internal sealed class OrderBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>>>
        {
            /// <summary>
            /// First of eight optional (key, optional text) entries; null means None and still
            /// occupies its slot in the output list.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry5;

            /// <summary>
            /// Quantity text, always emitted as the first list item under the key Qty, even though
            /// it sits between entry5 and entry6 in the constructor's parameter order.
            /// </summary>
            public string qty;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry7;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Tuple<string, FSharpOption<string>>> entry8;

            /// <summary>
            /// Only stores the arguments and checks nothing, so null entries and a null qty are
            /// accepted.
            /// </summary>
            [DebuggerNonUserCode]
            internal OrderBuilder(
                FSharpOption<Tuple<string, FSharpOption<string>>> entry1, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry2, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry3, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry4, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry5, 
                string qty, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry6, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry7, 
                FSharpOption<Tuple<string, FSharpOption<string>>> entry8)
            {
                this.entry1 = entry1;
                this.entry2 = entry2;
                this.entry3 = entry3;
                this.entry4 = entry4;
                this.entry5 = entry5;
                this.qty = qty;
                this.entry6 = entry6;
                this.entry7 = entry7;
                this.entry8 = entry8;
            }

            /// <summary>
            /// The list always has nine items in a fixed order: Qty, then entry1 through entry8.
            /// Qty is always Some and holds qty even when qty is null, while the other eight keep
            /// whatever option they were given. For example, with qty "3" and only entry2 set, the
            /// list is Some(("Qty", Some "3")), None, entry2, then six None values.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>> Invoke(string head)
            {
                return JsonParseUtil.jparser.Return(new Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>(
                    head, 
                    ListModule.OfArray(new FSharpOption<Tuple<string, FSharpOption<string>>>[]
                    {
                        new FSharpOption<Tuple<string, FSharpOption<string>>>(new Tuple<string, FSharpOption<string>>("Qty", new FSharpOption<string>(qty))), 
                        entry1, 
                        entry2, 
                        entry3, 
                        entry4, 
                        entry5, 
                        entry6, 
                        entry7, 
                        entry8
                    })));
            }
        }
    }
}
