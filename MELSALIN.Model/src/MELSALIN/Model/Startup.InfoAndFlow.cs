/*
 * Runs the application's startup login and defines the records and JSON parsers for the startup
 * summary. startStartup fires startup(), which wraps all of the work in one try-with. StartupBegin
 * logs and resolves the login manager. It then either completes modelSUpTaskCmplSrc at once when
 * ignoreStartup is set, or runs StartupLogin and hands the result to HandleStartupLogin. That
 * handler sets a function on the shared source, or leaves the source pending on a stop result, and
 * then logs the end. Any exception goes to HandleStartupFailure. The Bind* classes chain JSON
 * field reads into VerInfo and SUSumInfo.
 */
namespace MELSALIN.Model {
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static class Startup {
        /// <summary>
        /// The version record holds six read-only values behind properties over internal fields. It
        /// implements the structural interfaces so that F# equality, hashing and ordering treat it
        /// by value.
        /// </summary>
        [System.Serializable()]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class VerInfo : System.IEquatable<VerInfo>, System.Collections.IStructuralEquatable, System.IComparable<VerInfo>, System.IComparable, System.Collections.IStructuralComparable {
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public bool FrcLDown {
                get { return this.forceDown; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public int IsUpdate {
                get { return this.isUpdate; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string Msg {
                get { return this.message; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string UpdRelatURI {
                get { return this.updateRelatedUri; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public string RelatURI {
                get { return this.relatedUri; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public string UpdateMessage {
                get { return this.updateMessage; }
            }
            /// <summary>
            /// Parameter order is the F# field order: force flag, IsUpdate, message, update URI,
            /// related URI, update message. The JSON parser fills them in a different order, so
            /// keep the positions straight.
            /// </summary>
            public VerInfo(bool frcLDown, int isUpd, string msg, string updRelatURI, string relatURI, string updMsg) {
                this.forceDown = frcLDown;
                this.isUpdate = isUpd;
                this.message = msg;
                this.updateRelatedUri = updRelatURI;
                this.relatedUri = relatURI;
                this.updateMessage = updMsg;
            }
            public override string ToString() {
                // Formats the record through F#'s %A printer, so the text follows the field layout
                // and not a hand-written format.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<VerInfo, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<VerInfo, string>, Microsoft.FSharp.Core.Unit, string, string>("%+A")).Invoke(this);
            }
            /// <summary>
            /// The fields are internal so that CompareVerInfo, CompareVerInfoOrdinal and
            /// ComputeVerInfoHash on Startup can read them directly.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool forceDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int isUpdate;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string message;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string updateRelatedUri;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string relatedUri;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string updateMessage;
            /// <summary>
            /// Ordering: ForceDown first, false before true, then IsUpdate as a number, then the
            /// strings by ordinal in the order message, update URI, related URI, update message.
            /// </summary>
            public int CompareTo(VerInfo obj) {
                if (this != null) {
                    if ((object)obj != null) {
                        // For example, ForceDown false against true gives -1 at once. When both
                        // are false, CompareVerInfo decides: IsUpdate 1 against 2 gives -1 before
                        // any string is looked at.
                        int result = this.forceDown.CompareTo(obj.forceDown);
                        return result != 0 ? result : Startup.CompareVerInfo(this, obj, null);
                    }
                    else {
                        // A record sorts after a null record.
                        return 1;
                    }
                }
                else {
                    if ((object)obj != null) {
                        return -1;
                    }
                    else {
                        return 0;
                    }
                }
            }
            public int CompareTo(object obj) {
                // The cast throws InvalidCastException for an object that is not a VerInfo. A null
                // argument passes the cast and gives 1.
                return this.CompareTo((VerInfo)obj);
            }
            /// <summary>
            /// The comparer argument is ignored. The result is the same as CompareTo(VerInfo).
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp) {
                // As in the overload above, an argument that is not a VerInfo throws rather than
                // comparing.
                VerInfo other = (VerInfo)obj;
                if (this != null) {
                    if ((object)other != null) {
                        int result = this.forceDown.CompareTo(other.forceDown);
                        // CompareVerInfoOrdinal walks the same fields, in the same order and with
                        // the same tests, as CompareVerInfo, so both CompareTo overloads give the
                        // same result.
                        return result != 0 ? result : Startup.CompareVerInfoOrdinal(this, other, null);
                    }
                    else {
                        return 1;
                    }
                }
                else {
                    if ((object)other != null) {
                        return -1;
                    }
                    else {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// The comparer is ignored. The hash depends only on the six field values, so records
            /// that are equal hash the same.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if (this != null) {
                    // ComputeVerInfoHash reads only the fields, so two records that pass Equals
                    // get the same number.
                    return Startup.ComputeVerInfoHash(this, null);
                }
                else {
                    return 0;
                }
            }
            public sealed override int GetHashCode() {
                // Passes F#'s generic equality comparer to the overload above, which does not use
                // it, so both overloads return the same value.
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// This returns false for any object that is not a VerInfo, including null.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
                if (this != null) {
                    {
                        VerInfo other = obj as VerInfo;
                        if (other != null) {
                            // Fields are tested in declaration order and the test stops at the
                            // first mismatch. The static String.Equals treats two nulls as equal
                            // and treats null against text as unequal.
                            return this.forceDown.Equals(other.forceDown) && (this.isUpdate.Equals(other.isUpdate) && (System.String.Equals(this.message, other.message) && (System.String.Equals(this.updateRelatedUri, other.updateRelatedUri) && (System.String.Equals(this.relatedUri, other.relatedUri) && System.String.Equals(this.updateMessage, other.updateMessage)))));
                        }
                        else {
                            return false;
                        }
                    }
                }
                else {
                    return (object)obj == null;
                }
            }
            public bool Equals(VerInfo obj) {
                if (this != null) {
                    if ((object)obj != null) {
                        VerInfo other = obj;
                        // Applies the same field test as the comparer overload. The type check is
                        // skipped because the argument is already typed as VerInfo.
                        return this.forceDown.Equals(other.forceDown) && (this.isUpdate.Equals(other.isUpdate) && (System.String.Equals(this.message, other.message) && (System.String.Equals(this.updateRelatedUri, other.updateRelatedUri) && (System.String.Equals(this.relatedUri, other.relatedUri) && System.String.Equals(this.updateMessage, other.updateMessage)))));
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (object)obj == null;
                }
            }
            public sealed override bool Equals(object obj) {
                {
                    // as gives null for a null argument or one of another type, and either case
                    // returns false.
                    VerInfo other = obj as VerInfo;
                    if (other != null) {
                        return this.Equals(other);
                    }
                    else {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// The startup summary record: the version record, a sequence of (site id, URL) pairs, and
        /// two domain strings. It has equality and hashing but no ordering.
        /// </summary>
        [System.Serializable()]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class SUSumInfo : System.IEquatable<SUSumInfo>, System.Collections.IStructuralEquatable {
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public MELSALIN.Model.Startup.VerInfo VInfo {
                get { return this.verInfo; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public System.Collections.Generic.IEnumerable<System.Tuple<string, string>> WSList {
                // Returns the stored sequence object itself. When the record is built by
                // suSumParser, that object is an array.
                get { return this.webSites; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public string PollDom {
                get { return this.pollDomain; }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public string OpenDom {
                get { return this.openDomain; }
            }
            public SUSumInfo(MELSALIN.Model.Startup.VerInfo vInfo, System.Collections.Generic.IEnumerable<System.Tuple<string, string>> wSList, string pollDom, string openDom) {
                this.verInfo = vInfo;
                this.webSites = wSList;
                this.pollDomain = pollDom;
                this.openDomain = openDom;
            }
            public override string ToString() {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<SUSumInfo, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<SUSumInfo, string>, Microsoft.FSharp.Core.Unit, string, string, SUSumInfo>("%+A")).Invoke(this);
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal MELSALIN.Model.Startup.VerInfo verInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.Collections.Generic.IEnumerable<System.Tuple<string, string>> webSites;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string pollDomain;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string openDomain;
            /// <summary>
            /// Hashes the fields from last to first. Each step mixes the previous value with shifts
            /// and a fixed constant, with overflow wrapping. A null string counts as 0.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if (this != null) {
                    int hashR = 0;
                    // The first step starts from 0, so with a null openDomain it yields just the
                    // constant, (int)0x9e3779b9, which is -1640531527.
                    hashR = unchecked(((int)0x9e3779b9) + (this.openDomain == null ? 0 : this.openDomain.GetHashCode()) + (hashR << 6) + (hashR >> 2));
                    hashR = unchecked(((int)0x9e3779b9) + (this.pollDomain == null ? 0 : this.pollDomain.GetHashCode()) + (hashR << 6) + (hashR >> 2));
                    // The site list is hashed through the given comparer with F#'s generic
                    // structural hashing, so two arrays holding equal pairs hash alike.
                    hashR = unchecked(((int)0x9e3779b9) + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Collections.Generic.IEnumerable<System.Tuple<string, string>>>(comp, this.webSites) + (hashR << 6) + (hashR >> 2));
                    // This assumes verInfo is not null; a null version record throws here.
                    hashR = unchecked(((int)0x9e3779b9) + this.verInfo.GetHashCode(comp) + (hashR << 6) + (hashR >> 2));
                    return hashR;
                }
                else {
                    return 0;
                }
            }
            /// <summary>
            /// The parameterless override uses F#'s generic equality comparer for the site list.
            /// </summary>
            public sealed override int GetHashCode() {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
                if (this != null) {
                    {
                        SUSumInfo other = obj as SUSumInfo;
                        if (other != null) {
                            MELSALIN.Model.Startup.VerInfo mine = this.verInfo;
                            MELSALIN.Model.Startup.VerInfo theirs = other.verInfo;
                            // The VerInfo comparison dereferences mine, so a null verInfo throws
                            // instead of comparing as unequal.
                            return mine.Equals(theirs, comp) && (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Collections.Generic.IEnumerable<System.Tuple<string, string>>>(comp, this.webSites, other.webSites) && (System.String.Equals(this.pollDomain, other.pollDomain) && System.String.Equals(this.openDomain, other.openDomain)));
                        }
                        else {
                            return false;
                        }
                    }
                }
                else {
                    return (object)obj == null;
                }
            }
            public bool Equals(SUSumInfo obj) {
                if (this != null) {
                    if ((object)obj != null) {
                        SUSumInfo other = obj;
                        // VerInfo.Equals(VerInfo) returns false when other.verInfo is null. The
                        // site lists are compared with ER structural equality, so two arrays
                        // holding the same pairs in the same order are equal.
                        return this.verInfo.Equals(other.verInfo) && (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.Collections.Generic.IEnumerable<System.Tuple<string, string>>>(this.webSites, other.webSites) && (System.String.Equals(this.pollDomain, other.pollDomain) && System.String.Equals(this.openDomain, other.openDomain)));
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return (object)obj == null;
                }
            }
            public sealed override bool Equals(object obj) {
                {
                    // as gives null for a null argument or one of another type, and either case
                    // returns false.
                    SUSumInfo other = obj as SUSumInfo;
                    if (other != null) {
                        return this.Equals(other);
                    }
                    else {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Delay means that nothing runs until the returned async is started, and each start runs
        /// StartupDelayed afresh.
        /// </summary>
        public static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> startup() {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Startup.StartupDelayed());
        }
        /// <summary>
        /// Sets startup() going without waiting for it (AppCommon's PreInit calls it last).
        /// </summary>
        public static void startStartup() {
            // FSharpAsync.Start runs the async on the thread pool and returns at once. Failures
            // inside are turned into the retry alert by the try-with, so none reach this caller.
            Microsoft.FSharp.Control.FSharpAsync.Start(startup(), null);
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<VerInfo> verInfoParser {
            // The parser objects are held in StartupJsonParsers, and these properties return them.
            get { return Trading.Orders.StartupJsonParsers.VerInfoParser; }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<System.Tuple<string, string>> webSiteParser {
            get { return Trading.Orders.StartupJsonParsers.WebSiteIdParser; }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static JsonParseUtil.JsonParser<SUSumInfo> suSumParser {
            get { return Trading.Orders.StartupJsonParsers.SUSumInfoParser; }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static System.Threading.Tasks.TaskCompletionSource<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> modelSUpTaskCmplSrc {
            // Completion source that other code awaits to learn the outcome of startup. Assign a
            // fresh source before starting, because SetResult can succeed only once per source.
            get { return Trading.Orders.StartupJsonParsers.PendingCompletion; }
            // Replacing the source does not affect code already awaiting the previous source's
            // Task. That code keeps waiting on the old source.
            set { Trading.Orders.StartupJsonParsers.PendingCompletion = value; }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static bool ignoreStartup {
            // When true, startup skips the login and only completes the source.
            get { return Trading.Orders.StartupJsonParsers.IsInitialized; }
            // StartupBegin reads this flag once per run, after it has resolved the login manager.
            set { Trading.Orders.StartupJsonParsers.IsInitialized = value; }
        }
        /// <summary>
        /// Converts a token with the explicit bool conversion. It has no fallback value.
        /// </summary>
        [System.Serializable()]
        internal sealed class JTokenToBool : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, bool> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal JTokenToBool() {}
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt) {
                // Explicit JToken-to-bool conversion. A missing, null or non-boolean token throws
                // here and does not default to false.
                return ((bool)jt);
            }
        }
        /// <summary>
        /// Converts a token with the explicit int conversion. Used for IsUpdate in the VerInfo
        /// chain.
        /// </summary>
        [System.Serializable()]
        internal sealed class JTokenToInt : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, int> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal JTokenToInt() {}
            public override int Invoke(Newtonsoft.Json.Linq.JToken value) {
                // A token with no integer conversion, such as an object or an array, throws here.
                return ((int)value);
            }
        }
        [System.Serializable()]
        internal sealed class MessageText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal MessageText() {}
            /// <summary>
            /// Turns a JToken into text. A null reference gives an empty string; otherwise the
            /// token's ToString is used, in invariant culture if the object is IFormattable. The
            /// other *Text converters below do exactly the same.
            /// </summary>
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    // A JValue is IFormattable, so a string value comes back as its plain text and
                    // a number is formatted with invariant culture, giving 1.5 as "1.5" under any
                    // culture. Objects and arrays take the other branch and give their JSON text.
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    // A null token gives "" rather than throwing.
                    return "";
                }
            }
        }
        /// <summary>
        /// Text converter for the UpdateMessage key, used by BindUpdateMessage.
        /// </summary>
        [System.Serializable()]
        internal sealed class UpdateMessageText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UpdateMessageText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Text converter for the RelatedURI key, used by BindRelatedUri.
        /// </summary>
        [System.Serializable()]
        internal sealed class RelatedUriText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal RelatedUriText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Text converter for the UpdateRelatedURI key, used by BindUpdateRelatedUri.
        /// </summary>
        [System.Serializable()]
        internal sealed class UpdateRelatedUriText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal UpdateRelatedUriText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Last link of the VerInfo chain. It holds the five values read so far, and given the
        /// UpdateRelatedURI text it returns a parser that succeeds with the finished record without
        /// reading any further key.
        /// </summary>
        [System.Serializable()]
        internal sealed class BuildVerInfoFromUpdateUri : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool forceDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int isUpdate;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string message;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string updateMessage;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string relatedUri;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BuildVerInfoFromUpdateUri(bool forceDown, int isUpdate, string message, string updateMessage, string relatedUri) {
                this.forceDown = forceDown;
                this.isUpdate = isUpdate;
                this.message = message;
                this.updateMessage = updateMessage;
                this.relatedUri = relatedUri;
            }
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(string updateRelatedUri) {
                // UpdateRelatedURI is the last field read, and its value fills the fourth
                // constructor slot, between Msg and RelatedURI.
                return JsonParseUtil.jparser.Return<VerInfo>(new VerInfo(this.forceDown, this.isUpdate, this.message, updateRelatedUri, this.relatedUri, this.updateMessage));
            }
        }
        /// <summary>
        /// Each Bind* link stores the values read before it as fields. It reads one more key and
        /// passes the stored values plus the new one to the next link, so the stored set grows by
        /// one at each step.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindUpdateRelatedUri : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool forceDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int isUpdate;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string message;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string updateMessage;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindUpdateRelatedUri(bool forceDown, int isUpdate, string message, string updateMessage) {
                this.forceDown = forceDown;
                this.isUpdate = isUpdate;
                this.message = message;
                this.updateMessage = updateMessage;
            }
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(string relatedUri) {
                // Reads UpdateRelatedURI and hands the text to BuildVerInfoFromUpdateUri together
                // with the RelatedURI value just received.
                return JsonParseUtil.jparser.Bind<string, VerInfo>(JsonParseUtil.atAs<string>("UpdateRelatedURI", new Startup.UpdateRelatedUriText()), new Startup.BuildVerInfoFromUpdateUri(this.forceDown, this.isUpdate, this.message, this.updateMessage, relatedUri));
            }
        }
        [System.Serializable()]
        internal sealed class BindRelatedUri : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool forceDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int isUpdate;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string message;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindRelatedUri(bool forceDown, int isUpdate, string message) {
                this.forceDown = forceDown;
                this.isUpdate = isUpdate;
                this.message = message;
            }
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(string updateMessage) {
                // Reads RelatedURI. The UpdateMessage text received here moves into the next
                // link's fields.
                return JsonParseUtil.jparser.Bind<string, VerInfo>(JsonParseUtil.atAs<string>("RelatedURI", new Startup.RelatedUriText()), new Startup.BindUpdateRelatedUri(this.forceDown, this.isUpdate, this.message, updateMessage));
            }
        }
        [System.Serializable()]
        internal sealed class BindUpdateMessage : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool forceDown;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int isUpdate;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindUpdateMessage(bool forceDown, int isUpdate) {
                this.forceDown = forceDown;
                this.isUpdate = isUpdate;
            }
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(string message) {
                // Reads UpdateMessage. The JSON order up to here is IsUpdate, Message,
                // UpdateMessage, which differs from the record's field order.
                return JsonParseUtil.jparser.Bind<string, VerInfo>(JsonParseUtil.atAs<string>("UpdateMessage", new Startup.UpdateMessageText()), new Startup.BindRelatedUri(this.forceDown, this.isUpdate, message));
            }
        }
        /// <summary>
        /// Reads Message once IsUpdate is known, carrying along the force flag received earlier.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindMessage : Microsoft.FSharp.Core.FSharpFunc<int, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool forceDown;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindMessage(bool forceDown) {
                this.forceDown = forceDown;
            }
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(int isUpdate) {
                // The next link is built with the IsUpdate value received here.
                return JsonParseUtil.jparser.Bind<string, VerInfo>(JsonParseUtil.atAs<string>("Message", new Startup.MessageText()), new Startup.BindUpdateMessage(this.forceDown, isUpdate));
            }
        }
        /// <summary>
        /// The first link shown here. It is called with the force flag that has already been read
        /// and starts the reads that follow.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindIsUpdate : Microsoft.FSharp.Core.FSharpFunc<bool, JsonParseUtil.JsonParser<VerInfo>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindIsUpdate() {}
            public override JsonParseUtil.JsonParser<VerInfo> Invoke(bool forceDown) {
                // IsUpdate is read with an explicit int conversion of the token. A value that is
                // not an integer throws inside the parser at this point.
                return JsonParseUtil.jparser.Bind<int, VerInfo>(JsonParseUtil.atAs<int>("IsUpdate", new Startup.JTokenToInt()), new Startup.BindMessage(forceDown));
            }
        }
        /// <summary>
        /// Same text conversion as MessageText. Nothing in this file uses it for a key.
        /// </summary>
        [System.Serializable()]
        internal sealed class ValueToText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ValueToText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Text converter for the URL key of one WebSiteList element.
        /// </summary>
        [System.Serializable()]
        internal sealed class WebUrlText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal WebUrlText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Holds the site id while the URL is read, so that the pair can be built once both are
        /// known.
        /// </summary>
        [System.Serializable()]
        internal sealed class MakeWebSiteTuple : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<System.Tuple<string, string>>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string siteId;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal MakeWebSiteTuple(string siteId) {
                this.siteId = siteId;
            }
            /// <summary>
            /// Builds the (site id, URL) pair, with the id from the earlier field first and the URL
            /// second.
            /// </summary>
            public override JsonParseUtil.JsonParser<System.Tuple<string, string>> Invoke(string url) {
                return JsonParseUtil.jparser.Return<System.Tuple<string, string>>(new System.Tuple<string, string>(this.siteId, url));
            }
        }
        /// <summary>
        /// Called with the site id that has already been read. It reads URL from the same element
        /// and pairs the two.
        /// </summary>
        [System.Serializable()]
        internal sealed class ParseWebSite : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<System.Tuple<string, string>>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ParseWebSite() {}
            public override JsonParseUtil.JsonParser<System.Tuple<string, string>> Invoke(string siteId) {
                return JsonParseUtil.jparser.Bind<string, System.Tuple<string, string>>(JsonParseUtil.atAs<string>("URL", new Startup.WebUrlText()), new Startup.MakeWebSiteTuple(siteId));
            }
        }
        /// <summary>
        /// Text converter for the PollingDomain key, used by BindPollDomain.
        /// </summary>
        [System.Serializable()]
        internal sealed class PollingDomainText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal PollingDomainText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Text converter for the OpenDomain key, used by BindOpenDomain.
        /// </summary>
        [System.Serializable()]
        internal sealed class OpenDomainText : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal OpenDomainText() {}
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (!(boxed == null)) {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (!(formattable == null)) {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        return boxed.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Last link of the summary chain. Given the OpenDomain text, it returns a parser that
        /// yields the SUSumInfo.
        /// </summary>
        [System.Serializable()]
        internal sealed class BuildSUSumInfo : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<SUSumInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public VerInfo verInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Tuple<string, string>[] webSites;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string pollDomain;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BuildSUSumInfo(VerInfo verInfo, System.Tuple<string, string>[] webSites, string pollDomain) {
                this.verInfo = verInfo;
                this.webSites = webSites;
                this.pollDomain = pollDomain;
            }
            public override JsonParseUtil.JsonParser<SUSumInfo> Invoke(string openDomain) {
                // The array parsed from WebSiteList is stored as the IEnumerable field, so
                // equality and hashing of SUSumInfo go through F# generic structural comparison of
                // that value.
                return JsonParseUtil.jparser.Return<SUSumInfo>(new SUSumInfo(this.verInfo, this.webSites, this.pollDomain, openDomain));
            }
        }
        /// <summary>
        /// Holds the version record and the site array, and reads OpenDomain once PollingDomain is
        /// known.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindOpenDomain : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<SUSumInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public VerInfo verInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Tuple<string, string>[] webSites;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindOpenDomain(VerInfo verInfo, System.Tuple<string, string>[] webSites) {
                this.verInfo = verInfo;
                this.webSites = webSites;
            }
            public override JsonParseUtil.JsonParser<SUSumInfo> Invoke(string pollDomain) {
                return JsonParseUtil.jparser.Bind<string, SUSumInfo>(JsonParseUtil.atAs<string>("OpenDomain", new Startup.OpenDomainText()), new Startup.BuildSUSumInfo(this.verInfo, this.webSites, pollDomain));
            }
        }
        /// <summary>
        /// Holds the version record and reads PollingDomain after WebSiteList. The summary keys are
        /// read in the same order as the record's fields.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindPollDomain : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>[], JsonParseUtil.JsonParser<SUSumInfo>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public VerInfo verInfo;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindPollDomain(VerInfo verInfo) {
                this.verInfo = verInfo;
            }
            public override JsonParseUtil.JsonParser<SUSumInfo> Invoke(System.Tuple<string, string>[] webSites) {
                return JsonParseUtil.jparser.Bind<string, SUSumInfo>(JsonParseUtil.atAs<string>("PollingDomain", new Startup.PollingDomainText()), new Startup.BindOpenDomain(this.verInfo, webSites));
            }
        }
        /// <summary>
        /// Called with the version record that has already been parsed, and starts the summary
        /// reads with WebSiteList.
        /// </summary>
        [System.Serializable()]
        internal sealed class ParseWebSiteList : Microsoft.FSharp.Core.FSharpFunc<VerInfo, JsonParseUtil.JsonParser<SUSumInfo>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ParseWebSiteList() {}
            public override JsonParseUtil.JsonParser<SUSumInfo> Invoke(VerInfo verInfo) {
                // Each WebSiteList element is parsed by webSiteParser into a (site id, URL) pair.
                // The resulting array is kept as it is, in its original order.
                return JsonParseUtil.jparser.Bind<System.Tuple<string, string>[], SUSumInfo>(JsonParseUtil.parseAt<System.Tuple<string, string>[]>("WebSiteList", JsonParseUtil.arrayAs<System.Tuple<string, string>>(Startup.webSiteParser)), new Startup.BindPollDomain(verInfo));
            }
        }
        /// <summary>
        /// The function put on the completion source when ignoreStartup is set. Invoking it does
        /// nothing and returns unit, which is null.
        /// </summary>
        [System.Serializable()]
        internal sealed class SetStartupSourceDone : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SetStartupSourceDone() {}
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
                return null;
            }
        }
        /// <summary>
        /// The do-nothing function given to awaiters for login results other than stop and
        /// auto-login. It behaves exactly like SetStartupSourceDone.
        /// </summary>
        [System.Serializable()]
        internal sealed class SetStartupSourceNoop : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SetStartupSourceNoop() {}
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
                return null;
            }
        }
        /// <summary>
        /// Writes the end log line when the delayed computation runs, not when it is built, and
        /// then returns an empty async.
        /// </summary>
        [System.Serializable()]
        internal sealed class LogStartupEnd : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal LogStartupEnd() {}
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, "####^^^   end-startUp");
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Ignores its unit argument and returns the async captured at construction, so the Bind
        /// moves on to that computation.
        /// </summary>
        [System.Serializable()]
        internal sealed class ContinueWithComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ContinueWithComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
                this.computation2 = computation2;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
                return this.computation2;
            }
        }
        /// <summary>
        /// Runs computation1, then calls part2 with its unit result and continues with the async
        /// that part2 returns.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindStartupThen : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindStartupThen(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
            }
        }
        [System.Serializable()]
        internal sealed class HandleStartupLogin : Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal HandleStartupLogin() {}
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(CommonServices.StartupLoginResult loginResult) {
                // Logs the raw login result with %A before any branching, so every ending,
                // including stop, leaves a trace in the log.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, string>, Microsoft.FSharp.Core.Unit, string, string, CommonServices.StartupLoginResult>("end startupLogin.lr=%A")).Invoke(loginResult));
                {
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> next;
                    {
                        CommonServices.StartupLoginResult lret = loginResult;
                        // A stop result never completes modelSUpTaskCmplSrc, so anything awaiting
                        // its Task keeps waiting. Only the auto-login and the other cases below
                        // set a result.
                        bool isStopApp = lret.Tag == CommonServices.StartupLoginResult.Tags.SLRStopApp;
                        if (isStopApp) {
                            next = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        else {
                            bool isAutoLogin = lret.Tag == CommonServices.StartupLoginResult.Tags.SLRAutoLogin;
                            if (isAutoLogin) {
                                // The tag test above has selected this case, so the cast matches
                                // the SLRAutoLogin subclass and exposes _doOnStartF.
                                CommonServices.StartupLoginResult.SLRAutoLogin autoLogin = (CommonServices.StartupLoginResult.SLRAutoLogin)lret;
                                // For auto-login, the function carried by the login result is
                                // handed to whoever awaits the completion source, and that caller
                                // decides when to run it. It is not run here.
                                MELSALIN.Model.Startup.modelSUpTaskCmplSrc.SetResult(autoLogin._doOnStartF);
                                next = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                            else {
                                // Every result other than stop or auto-login still completes the
                                // source, with a function that does nothing, so awaiters move on
                                // without extra startup work.
                                MELSALIN.Model.Startup.modelSUpTaskCmplSrc.SetResult(new Startup.SetStartupSourceNoop());
                                next = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                        }
                    }
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2 = next;
                    // The end log is delayed and chained after the branch chosen above, so
                    // "end-startUp" is written after the completion source has been set, on all
                    // three branches.
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> c = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Startup.LogStartupEnd());
                    // Runs the branch result first, then the delayed end log. The branch result is
                    // always an empty computation, so this ordering only fixes where the log line
                    // falls.
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Startup.BindStartupThen(computation2, new Startup.ContinueWithComputation(c)));
                }
            }
        }
        /// <summary>
        /// Runs the StartupLogin async and passes its result to the binder, which is
        /// HandleStartupLogin here. The step that follows therefore sees the login's result.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindStartupLogin : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<CommonServices.StartupLoginResult> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindStartupLogin(Microsoft.FSharp.Control.FSharpAsync<CommonServices.StartupLoginResult> computation, Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, CommonServices.StartupLoginResult>(ctxt, this.computation, this.binder);
            }
        }
        [System.Serializable()]
        internal sealed class StartupBegin : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartupBegin() {}
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                Microsoft.FSharp.Control.FSharpAsync<CommonServices.StartupLoginResult> computation;
                // The begin line is written before the login manager is resolved, so a failing
                // resolve still leaves this line in the log before the failure line.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, "^^^begin-startUp");
                CommonServices.ILoginMgr loginMgr = default(CommonServices.ILoginMgr);
                // The login manager is resolved by type and unboxed to ILoginMgr. If the resolved
                // object is not an ILoginMgr, the unbox throws and the try-with handles it.
                loginMgr = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<CommonServices.ILoginMgr>(MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr)));
                // When ignoreStartup is set, the login manager is still resolved above but
                // StartupLogin is never called. The completion source receives a function that
                // does nothing and no "end-startUp" line is logged.
                if (MELSALIN.Model.Startup.ignoreStartup) {
                    // SetResult throws if the completion source already has a result. The source
                    // must be replaced through modelSUpTaskCmplSrc before each run, or a second
                    // run fails here and ends up in the retry alert.
                    MELSALIN.Model.Startup.modelSUpTaskCmplSrc.SetResult(new Startup.SetStartupSourceDone());
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else {
                    // The async from StartupLogin is bound to HandleStartupLogin, which receives
                    // its result when it completes.
                    computation = loginMgr.StartupLogin();
                    Microsoft.FSharp.Core.FSharpFunc<CommonServices.StartupLoginResult, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> c = new Startup.HandleStartupLogin();
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Startup.BindStartupLogin(computation, c));
                }
            }
        }
        /// <summary>
        /// Builds the failure async from the caught exception. Some tells TryWith to run that async
        /// in place of the computation that failed.
        /// </summary>
        [System.Serializable()]
        internal sealed class HandleStartupError : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal HandleStartupError() {}
            public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex) {
                return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Startup.HandleStartupFailure(ex));
            }
        }
        [System.Serializable()]
        internal sealed class TryStartupWith : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TryStartupWith(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) {
                this.computation = computation;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                // The handler always returns Some, so every exception counts as handled. The
                // startup async then completes normally after the alert and does not fault its
                // caller.
                return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new Startup.HandleStartupError());
            }
        }
        [System.Serializable()]
        internal sealed class StartupDelayed : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartupDelayed() {}
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                // The whole startup, from resolving the login manager to the end log, runs inside
                // the try-with. An exception from the resolve, from StartupLogin or from a
                // SetResult call is therefore routed to HandleStartupFailure.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new Startup.StartupBegin());
                // MakeAsync turns the try-with link into an async, and Delay above makes
                // StartupBegin run only when that async is started.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Startup.TryStartupWith(computation));
            }
        }
        /// <summary>
        /// Completes at once with unit, which is null, through the activation's success path.
        /// </summary>
        [System.Serializable()]
        internal sealed class CompleteSuccess : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CompleteSuccess() {}
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
        }
        /// <summary>
        /// Ignores the unit from the alert and returns an async that succeeds at once, so the
        /// failure path ends with unit.
        /// </summary>
        [System.Serializable()]
        internal sealed class StartupDelayedUnit : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal StartupDelayedUnit() {}
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Startup.CompleteSuccess());
            }
        }
        /// <summary>
        /// Has the same bind shape as BindStartupThen. It runs the alert first and then the
        /// continuation from the binder.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindStartupUnit : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindStartupUnit(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Field-by-field comparison after ForceDown. The first non-zero result decides, and
        /// strings use CompareOrdinal, so the result is case-sensitive and independent of culture.
        /// </summary>
        internal static int CompareVerInfo(MELSALIN.Model.Startup.VerInfo @this, MELSALIN.Model.Startup.VerInfo obj, Microsoft.FSharp.Core.Unit unitVar) {
            // Comparing with < and > instead of subtracting keeps the result at -1, 0 or 1 and
            // cannot overflow. For int.MinValue against int.MaxValue the result is -1.
            int result = @this.isUpdate < obj.isUpdate ? -1 : (@this.isUpdate > obj.isUpdate ? 1 : 0);
            if (result != 0) {
                return result;
            }
            // CompareOrdinal may return any signed number, not only -1, 0 or 1, and orders null
            // before any string. "a" against "b" gives a negative number.
            result = System.String.CompareOrdinal(@this.message, obj.message);
            if (result != 0) {
                return result;
            }
            result = System.String.CompareOrdinal(@this.updateRelatedUri, obj.updateRelatedUri);
            if (result != 0) {
                return result;
            }
            result = System.String.CompareOrdinal(@this.relatedUri, obj.relatedUri);
            if (result != 0) {
                return result;
            }
            return System.String.CompareOrdinal(@this.updateMessage, obj.updateMessage);
        }
        /// <summary>
        /// Takes the same steps, field for field, as CompareVerInfo. The CompareTo overload that
        /// takes a comparer calls this one.
        /// </summary>
        internal static int CompareVerInfoOrdinal(MELSALIN.Model.Startup.VerInfo @this, MELSALIN.Model.Startup.VerInfo objTemp, Microsoft.FSharp.Core.Unit unitVar) {
            int result = @this.isUpdate < objTemp.isUpdate ? -1 : (@this.isUpdate > objTemp.isUpdate ? 1 : 0);
            if (result != 0) {
                return result;
            }
            result = System.String.CompareOrdinal(@this.message, objTemp.message);
            if (result != 0) {
                return result;
            }
            result = System.String.CompareOrdinal(@this.updateRelatedUri, objTemp.updateRelatedUri);
            if (result != 0) {
                return result;
            }
            result = System.String.CompareOrdinal(@this.relatedUri, objTemp.relatedUri);
            if (result != 0) {
                return result;
            }
            return System.String.CompareOrdinal(@this.updateMessage, objTemp.updateMessage);
        }
        /// <summary>
        /// Hashes the fields in reverse order, from updateMessage down to the ForceDown flag, with
        /// the same wrapping shift-and-add step as SUSumInfo. Null strings add 0.
        /// </summary>
        internal static int ComputeVerInfoHash(MELSALIN.Model.Startup.VerInfo @this, Microsoft.FSharp.Core.Unit unitVar) {
            int hashR = 0;
            // With a null updateMessage the first step gives (int)0x9e3779b9 + 0 + 0, which is
            // -1640531527. The next step adds relatedUri's hash to that constant and to
            // -1640531527 shifted left by 6 and right by 2.
            hashR = unchecked(((int)0x9e3779b9) + (@this.updateMessage == null ? 0 : @this.updateMessage.GetHashCode()) + (hashR << 6) + (hashR >> 2));
            hashR = unchecked(((int)0x9e3779b9) + (@this.relatedUri == null ? 0 : @this.relatedUri.GetHashCode()) + (hashR << 6) + (hashR >> 2));
            hashR = unchecked(((int)0x9e3779b9) + (@this.updateRelatedUri == null ? 0 : @this.updateRelatedUri.GetHashCode()) + (hashR << 6) + (hashR >> 2));
            hashR = unchecked(((int)0x9e3779b9) + (@this.message == null ? 0 : @this.message.GetHashCode()) + (hashR << 6) + (hashR >> 2));
            // F#'s generic hash of an int is the int itself, so IsUpdate 3 adds 3 at this step.
            hashR = unchecked(((int)0x9e3779b9) + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashIntrinsic<int>(@this.isUpdate) + (hashR << 6) + (hashR >> 2));
            // A bool hashes to 1 for true and 0 for false, so the force flag decides only the last
            // addition.
            hashR = unchecked(((int)0x9e3779b9) + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashIntrinsic<bool>(@this.forceDown) + (hashR << 6) + (hashR >> 2));
            return hashR;
        }
        /// <summary>
        /// Logs the full exception text at info level, shows the retry alert with an "OK" button,
        /// and then finishes with unit. Nothing here restarts the startup; a retry has to come from
        /// the caller.
        /// </summary>
        internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> HandleStartupFailure(System.Exception ex) {
            // %s takes ex.ToString() whole, so the log line also carries the stack trace and any
            // inner exceptions.
            string message = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string, string>("#### startup failed.ex=%s")).Invoke(ex.ToString());
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTINFO, message);
            // ErrorDef.errRetryOrOther supplies the alert text. The alert runs as the first step
            // of the async returned below.
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> alert = ViewInteraction.showAlert(ErrorDef.errRetryOrOther, "OK");
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new Startup.StartupDelayedUnit();
            // The alert comes first and the empty success follows, so the failure async completes
            // only after the alert computation has finished.
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new Startup.BindStartupUnit(alert, next));
        }
    }
}
