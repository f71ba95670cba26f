/*
 * Keeps a record of two flags and a list of coach-mark strings, OnceExecRecord, and saves it as a
 * JSON object through the storage manager resolved from Services. OnceExecHistoryMgr holds the
 * current record in _data. Its update replaces that record, renders it with toJson and writes the
 * text. Its read loads the text, runs it through jsonParser and falls back to initial when there
 * is no text or parsing fails. Parsing is split across small function objects that bind into each
 * other: DerivTabParser, then CoachMarksParserFactory, then CoachMarksRecordParser, each carrying
 * the values read so far in its fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class OnceExecHistory
    {
        /// <summary>
        /// Value of three fields: the two flags and the list of coach-mark strings. No member of
        /// the type changes its fields after construction, so a new state means a new instance
        /// passed to update. Equality, hashing and ordering all look at the same three fields.
        /// </summary>
        [Serializable]
        public sealed class OnceExecRecord : IEquatable<OnceExecRecord>, IStructuralEquatable, IComparable<OnceExecRecord>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool finWalkThrough;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool finDerivTab;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<string> finCoachMarks;
            /// <summary>
            /// Mapping indices 0, 1 and 2 give the declared field order, the same order that
            /// CompareTo and Equals check the fields in.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool FinWalkThrough { get { return this.finWalkThrough; } }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool FinDerivTab { get { return this.finDerivTab; } }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public FSharpList<string> FinCoachMarks { get { return this.finCoachMarks; } }
            public OnceExecRecord(bool finWalkThrough, bool finDerivTab, FSharpList<string> finCoachMarks)
            {
                this.finWalkThrough = finWalkThrough;
                this.finDerivTab = finDerivTab;
                this.finCoachMarks = finCoachMarks;
            }
            public override string ToString()
            {
                // Formats with the %+A pattern, which prints the record's fields in F# structured
                // layout.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OnceExecRecord, string>>(new PrintfFormat<FSharpFunc<OnceExecRecord, string>, Unit, string, string, OnceExecRecord>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders the records field by field. FinWalkThrough comes first, with false before
            /// true, then FinDerivTab, then FinCoachMarks element by element with the generic
            /// comparer. For example, (true, false, []) against (true, true, ["a"]) ties on the
            /// first flag and returns -1 on the second, so the lists are never compared. A null
            /// argument sorts before this record, giving 1.
            /// </summary>
            public int CompareTo(OnceExecRecord obj)
            {
                OnceExecRecord t;
                int result;
                if (this != null)
                {
                    if ((t = obj) != (OnceExecRecord)null)
                    {
                        int num;
                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        bool flag = this.finWalkThrough;
                        bool flag2 = t.finWalkThrough;
                        // Booleans are mapped to 0 and 1, so this step yields -1, 0 or 1.
                        if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                        {
                            num = -1;
                        }
                        else
                        {
                            num = (((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0);
                        }
                        int num2 = num;
                        // Only a tie (0) falls through to the next field.
                        if (num2 < 0)
                        {
                            result = num2;
                        }
                        else
                        {
                            if (num2 > 0)
                            {
                                result = num2;
                            }
                            else
                            {
                                genericComparer = LanguagePrimitives.GenericComparer;
                                flag = this.finDerivTab;
                                flag2 = t.finDerivTab;
                                int num3;
                                if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                                {
                                    num3 = -1;
                                }
                                else
                                {
                                    num3 = (((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0);
                                }
                                int num4 = num3;
                                if (num4 < 0)
                                {
                                    result = num4;
                                }
                                else
                                {
                                    if (num4 > 0)
                                    {
                                        result = num4;
                                    }
                                    else
                                    {
                                        genericComparer = LanguagePrimitives.GenericComparer;
                                        FSharpList<string> other = this.finCoachMarks;
                                        FSharpList<string> other2 = t.finCoachMarks;
                                        // F# lists compare element by element, and a list that is
                                        // a prefix of another sorts first, so ["a"] comes before
                                        // ["a"; "b"].
                                        result = other.CompareTo(other2, genericComparer);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    if (obj != (OnceExecRecord)null)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                return result;
            }
            /// <summary>
            /// Casts without a type check, so a non-null argument of another type throws
            /// InvalidCastException, while null reaches the typed overload and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((OnceExecRecord)obj);
            }
            /// <summary>
            /// Same ordering as the typed overload, but the coach-mark lists use the caller's
            /// comparer, which lets an IStructuralComparable container pass its own comparison
            /// down.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                OnceExecRecord record = (OnceExecRecord)obj;
                OnceExecRecord t;
                int result;
                if (this != null)
                {
                    if ((t = (OnceExecRecord)obj) != (OnceExecRecord)null)
                    {
                        int num;
                        bool flag = this.finWalkThrough;
                        bool flag2 = t.finWalkThrough;
                        if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                        {
                            num = -1;
                        }
                        else
                        {
                            num = (((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0);
                        }
                        int num2 = num;
                        if (num2 < 0)
                        {
                            result = num2;
                        }
                        else
                        {
                            if (num2 > 0)
                            {
                                result = num2;
                            }
                            else
                            {
                                flag = this.finDerivTab;
                                flag2 = t.finDerivTab;
                                int num3;
                                if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                                {
                                    num3 = -1;
                                }
                                else
                                {
                                    num3 = (((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0);
                                }
                                int num4 = num3;
                                if (num4 < 0)
                                {
                                    result = num4;
                                }
                                else
                                {
                                    if (num4 > 0)
                                    {
                                        result = num4;
                                    }
                                    else
                                    {
                                        FSharpList<string> other = this.finCoachMarks;
                                        FSharpList<string> other2 = record.finCoachMarks;
                                        result = other.CompareTo(other2, comp);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    if ((OnceExecRecord)obj != (OnceExecRecord)null)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                return result;
            }
            /// <summary>
            /// Combines the fields in reverse declaration order, starting from 0. Each step shifts
            /// the running value left by 6 and right by 2, adds the field's hash (flags count as 0
            /// or 1) and adds a fixed constant. Records that are equal under the same comparer
            /// therefore hash equal.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this == null)
                {
                    result = 0;
                }
                else
                {
                    int num = 0;
                    num = -1640531527 + (this.finCoachMarks.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.finDerivTab ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.finWalkThrough ? 1 : 0) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                return result;
            }
            /// <summary>
            /// Uses F#'s generic equality comparer so the hash agrees with the typed Equals.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Structural equality with a caller-supplied comparer. A non-record argument, null
            /// included, is unequal. The flags are compared first, and the lists only when both
            /// flags match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this == null)
                {
                    result = object.ReferenceEquals(obj, null);
                }
                else
                {
                    OnceExecRecord record = obj as OnceExecRecord;
                    if (record != null)
                    {
                        if (this.finWalkThrough == record.finWalkThrough)
                        {
                            if (this.finDerivTab == record.finDerivTab)
                            {
                                FSharpList<string> obj2 = this.finCoachMarks;
                                FSharpList<string> other = record.finCoachMarks;
                                result = obj2.Equals(other, comp);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }
            /// <summary>
            /// Checks the flags, then the lists. List equality uses F#'s ER generic equality, which
            /// needs equal length and equal strings in the same order.
            /// </summary>
            public bool Equals(OnceExecRecord obj)
            {
                bool result;
                if (this == null)
                {
                    result = (obj == (OnceExecRecord)null);
                }
                else
                {
                    if (obj != (OnceExecRecord)null)
                    {
                        if (this.finWalkThrough == obj.finWalkThrough)
                        {
                            if (this.finDerivTab == obj.finDerivTab)
                            {
                                result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.finCoachMarks, obj.finCoachMarks);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }
            /// <summary>
            /// Goes through an 'as' cast, so null and other types give false instead of throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                OnceExecRecord record = obj as OnceExecRecord;
                bool result;
                if (record != null)
                {
                    result = this.Equals(record);
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }
        /// <summary>
        /// Contract for reading the current record and replacing it. OnceExecHistoryMgr implements
        /// both members explicitly, so they are reached only through this interface.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public interface IOnceExecHistoryMgr
        {
            OnceExecRecord Data { get; }
            void Update(OnceExecHistory.OnceExecRecord data);
        }

        /// <summary>
        /// Holds the in-memory record and mirrors each update to storage as JSON. read and update
        /// depend on _fileName, the key fields, jsonParser and initial being set before either
        /// runs.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class OnceExecHistoryMgr : OnceExecHistory.IOnceExecHistoryMgr
        {
            /// <summary>
            /// Name passed to the storage manager for both reading and writing.
            /// </summary>
            internal string _fileName;
            /// <summary>
            /// JSON key names. toJson writes under these keys and the parsers read under the same
            /// ones, so renaming a key stops earlier saved text from being found under it.
            /// </summary>
            internal string _kFinWalkThrough;
            internal string _kFinDerivTab;
            internal string _kFinCoachMarks;
            /// <summary>
            /// Parser that read applies to the whole JSON document. Its item function turns a
            /// JToken into a JsonParseResult.
            /// </summary>
            internal JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord> jsonParser;
            /// <summary>
            /// Fallback that read returns when storage has no text or parsing fails.
            /// </summary>
            internal OnceExecHistory.OnceExecRecord initial;
            /// <summary>
            /// Current record, returned by Data and replaced by update.
            /// </summary>
            internal OnceExecHistory.OnceExecRecord _data;
            OnceExecHistory.OnceExecRecord OnceExecHistory.IOnceExecHistoryMgr.Data
            {
                get
                {
                    return this._data;
                }
            }

            void OnceExecHistory.IOnceExecHistoryMgr.Update(OnceExecHistory.OnceExecRecord data)
            {
                this.update(data);
            }
            /// <summary>
            /// Builds a JSON object with the keys in walk-through, deriv-tab, coach-marks order,
            /// and the coach marks become an array of strings. For example, (true, false, ["x"])
            /// renders as an object mapping _kFinWalkThrough to true, _kFinDerivTab to false and
            /// _kFinCoachMarks to ["x"].
            /// </summary>
            internal JsonRenderUtil.JRVal toJson(OnceExecHistory.OnceExecRecord p)
            {
                return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>(this._kFinWalkThrough, JsonRenderUtil.JRVal.NewJRBool(p.finWalkThrough)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>(this._kFinDerivTab, JsonRenderUtil.JRVal.NewJRBool(p.finDerivTab)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>(this._kFinCoachMarks, JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<string, JsonRenderUtil.JRVal>(new OnceExecHistory.StringToJRVal(), p.finCoachMarks))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty))));
            }
            /// <summary>
            /// Loads and decodes the stored record without touching _data, so the caller decides
            /// whether to keep the result.
            /// </summary>
            internal OnceExecHistory.OnceExecRecord read()
            {
                // The storage manager is looked up through Services on each call. A null option is
                // F#'s None, meaning no text was found, and it leads straight to initial.
                FSharpOption<string> text = ((Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr))).ReadAsString(this._fileName);
                OnceExecHistory.OnceExecRecord value;
                if (text != null)
                {
                    string value2 = text.Value;
                    // Malformed JSON text, like content of the wrong shape, takes the JParseError
                    // branch.
                    JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord> jsonParseResult;
                    try
                    {
                        jsonParseResult = this.jsonParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(value2));
                    }
                    catch (JsonException ex)
                    {
                        // Reader exceptions become the same error result as parser errors, so one
                        // branch below handles both. The error's second field is left null.
                        jsonParseResult = JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.NewJParseError(ex.Message, null);
                    }
                    if (jsonParseResult is JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.JParseError)
                    {
                        JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.JParseError jParseError = (JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.JParseError)jsonParseResult;
                        string item = jParseError.item1;
                        // Both the error message and the raw stored text go into the logged line,
                        // and then the fallback record is returned.
                        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("failed to parse OnceExecHistory.\n%s\njson=%s"));
                        // StringCurryWrapper adapts the curried formatter so InvokeFast can supply
                        // the message and the raw text in one call.
                        string str = FSharpFunc<string, string>.InvokeFast<string>(new OnceExecHistory.StringCurryWrapper(format), item, value2);
                        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, str);
                        value = this.initial;
                    }
                    else
                    {
                        JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.JParseSuccess jParseSuccess = (JsonParseUtil.JsonParseResult<OnceExecHistory.OnceExecRecord>.JParseSuccess)jsonParseResult;
                        value = jParseSuccess.item1;
                    }
                }
                else
                {
                    value = this.initial;
                }
                return value;
            }
            /// <summary>
            /// Sets _data before writing, so Data already returns the new record even if the
            /// storage write throws. The whole record is rendered and written as a single string.
            /// </summary>
            internal void update(OnceExecHistory.OnceExecRecord data)
            {
                this._data = data;
                string json = JsonRenderUtil.renderJson(this.toJson(data));
                string fileName = this._fileName;
                Storage.IStorageMgr storageMgr = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
                storageMgr.WriteAsString(fileName, json);
            }
        }

        /// <summary>
        /// Reads a JToken as a bool with Json.NET's explicit conversion, which throws when the
        /// token can't be converted.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToBool : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal JTokenToBool()
            {
            }
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Converter that DerivTabParser uses for the deriv-tab key, with the same conversion as
        /// JTokenToBool.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToBoolValue : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal JTokenToBoolValue()
            {
            }
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Exposes a token's children as a sequence. For a JSON array these are its elements, which
        /// CoachMarksParserFactory reads as coach marks.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal JTokenToSequence()
            {
            }
            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return Operators.CreateSequence<JToken>(sequence);
            }
        }

        /// <summary>
        /// Converts each coach-mark token to a string with ToObject&lt;string&gt;.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenToString()
            {
            }
            public override string Invoke(JToken x)
            {
                return x.ToObject<string>();
            }
        }

        /// <summary>
        /// Last step of the parse chain. It holds the two flags read earlier and, given the
        /// coach-mark tokens, returns a parser yielding the finished record. The tokens are mapped
        /// to strings and collected into an F# list in array order.
        /// </summary>
        [Serializable]
        internal sealed class CoachMarksRecordParser : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool finWalkThrough;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool finDerivTab;
            [DebuggerNonUserCode]
            internal CoachMarksRecordParser(bool finWalkThrough, bool finDerivTab)
            {
                this.finWalkThrough = finWalkThrough;
                this.finDerivTab = finDerivTab;
            }
            public override JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord> Invoke(IEnumerable<JToken> coachMarks)
            {
                return JsonParseUtil.jparser.Return<OnceExecHistory.OnceExecRecord>(new OnceExecHistory.OnceExecRecord(this.finWalkThrough, this.finDerivTab, SeqModule.ToList<string>(SeqModule.Map<JToken, string>(new OnceExecHistory.JTokenToString(), coachMarks))));
            }
        }

        [Serializable]
        internal sealed partial class CoachMarksParserFactory : FSharpFunc<bool, JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord>>
        {
            /// <summary>
            /// Supplies the key names, read through owner when Invoke builds the parser.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OnceExecHistory.OnceExecHistoryMgr owner;
            /// <summary>
            /// Walk-through flag carried over from the earlier step.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool finWalkThrough;

            internal CoachMarksParserFactory(OnceExecHistoryMgr owner, bool finWalkThrough)
            {
                this.owner = owner;
                this.finWalkThrough = finWalkThrough;
            }
            /// <summary>
            /// Given the deriv-tab flag, reads the key named by owner._kFinCoachMarks as a token
            /// sequence, with an empty sequence as the alternative given to &lt;|&gt;. It then
            /// binds the result into CoachMarksRecordParser along with both flags.
            /// </summary>
            public override JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord> Invoke(bool finDerivTab)
            {
                JsonParseUtil.JsonParser<IEnumerable<JToken>> coachMarksParser = JsonParseUtil.atAs<IEnumerable<JToken>>(this.owner._kFinCoachMarks, new OnceExecHistory.JTokenToSequence());
                return JsonParseUtil.jparser.Bind<IEnumerable<JToken>, OnceExecHistory.OnceExecRecord>(FSharpFunc<JsonParseUtil.JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast<JsonParseUtil.JsonParser<IEnumerable<JToken>>>(JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(), coachMarksParser, SeqModule.Empty<JToken>()), new OnceExecHistory.CoachMarksRecordParser(this.finWalkThrough, finDerivTab));
            }
        }

        /// <summary>
        /// Step that starts from the walk-through flag. It reads the owner's deriv-tab key as a
        /// bool, with false as the alternative given to &lt;|&gt;, and binds the value into
        /// CoachMarksParserFactory.
        /// </summary>
        [Serializable]
        internal sealed class DerivTabParser : FSharpFunc<bool, JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OnceExecHistory.OnceExecHistoryMgr owner;
            public override JsonParseUtil.JsonParser<OnceExecHistory.OnceExecRecord> Invoke(bool finWalkThrough)
            {
                JsonParseUtil.JsonParser<bool> derivTabParser = JsonParseUtil.atAs<bool>(this.owner._kFinDerivTab, new OnceExecHistory.JTokenToBoolValue());
                return JsonParseUtil.jparser.Bind<bool, OnceExecHistory.OnceExecRecord>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), derivTabParser, false), new OnceExecHistory.CoachMarksParserFactory(this.owner, finWalkThrough));
            }
        }

        /// <summary>
        /// Wraps each coach-mark string as a JSON string value for toJson.
        /// </summary>
        [Serializable]
        internal sealed class StringToJRVal : FSharpFunc<string, JsonRenderUtil.JRVal>
        {
            [DebuggerNonUserCode]
            internal StringToJRVal()
            {
            }
            public override JsonRenderUtil.JRVal Invoke(string x)
            {
                return JsonRenderUtil.JRVal.NewJRStr(x);
            }
        }

        /// <summary>
        /// Passes a one-argument string function through unchanged, and StringCurryWrapper returns
        /// it as the second half of a curried call.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunc;
            [DebuggerNonUserCode]
            internal StringFuncWrapper(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }
            public override string Invoke(string value)
            {
                return this.InnerFunc.Invoke(value);
            }
        }

        /// <summary>
        /// Applies the inner formatter to its first string and wraps the partial result, so the
        /// formatter can be invoked as a two-argument function. In read's log line the first
        /// argument is the parse message and the second is the raw JSON.
        /// </summary>
        [Serializable]
        internal sealed class StringCurryWrapper : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;
            [DebuggerNonUserCode]
            internal StringCurryWrapper(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }
            public override FSharpFunc<string, string> Invoke(string first)
            {
                FSharpFunc<string, string> rest = this.Inner.Invoke(first);
                return new OnceExecHistory.StringFuncWrapper(rest);
            }
        }
    }
}
