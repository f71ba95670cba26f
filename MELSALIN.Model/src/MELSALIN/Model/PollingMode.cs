/*
 * Models a choice among six polling modes as a tagged union. An integer tag in the base class says
 * which case a value is, and five nested subclasses carry the data for the cases that have any.
 * Every constructor is internal, so callers build values only through the static NoPolling
 * property and the New* factories. They read values back by checking Tag or an Is* property, then
 * casting to the matching nested class to reach its Item properties. Each subclass fixes its own
 * tag in its base call, so tags, factories, Is* tests and CompilationMapping indexes must stay in
 * step.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    /// <summary>
    /// The SumType mapping marks this class and its nested case classes as one F# union, which lets
    /// F# reflection and %A formatting find the cases. Auto layout leaves field order to the
    /// runtime.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class PollingMode
    {
        /// <summary>
        /// Case number from 0 to 5, set once in the constructor and readonly after that. Tag and
        /// every Is* property read only this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// NoPolling carries no data, so one shared instance with tag 0 stands for that case. Every
        /// read of NoPolling returns this same object instead of allocating a new one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PollingMode _unique_NoPolling = new PollingMode(0);
        /// <summary>
        /// Tag 0 goes to the base class itself, for the shared NoPolling instance. Tags 1 to 5 come
        /// from the nested case classes, each passing its own constant.
        /// </summary>
        [DebuggerNonUserCode]
        internal PollingMode(int _tag)
        {
            this._tag = _tag;
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static PollingMode NoPolling 
        {
            // UnionCase index 0 matches the tag stored in the cached instance; keep the two equal
            // if cases are reordered.
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_NoPolling; }
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNoPolling 
        {
            // NoPolling has no subclass of its own, so the case is identified by comparing Tag
            // rather than by a type test.
            [DebuggerNonUserCode]
            get { return this.Tag == 0; }
        }
        /// <summary>
        /// Wraps the int in a URLPolling, whose constructor stamps tag 1. The value is stored as
        /// given with no range check: NewURLPolling(30) yields Tag 1 and Item 30.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static PollingMode NewURLPolling(int item)
        {
            return new PollingMode.URLPolling(item);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsURLPolling 
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 1; }
        }
        /// <summary>
        /// The second argument is an F# function from a Newtonsoft JToken to unit, so it returns no
        /// value and any effect it has is a side effect. Both arguments are stored unchanged in a
        /// tag-2 QueryParamPolling.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static PollingMode NewQueryParamPolling(int item1, FSharpFunc<JToken, Unit> item2)
        {
            return new PollingMode.QueryParamPolling(item1, item2);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsQueryParamPolling 
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 2; }
        }
        /// <summary>
        /// Takes the same three argument types as NewQutPollingEx and NewWebsyncPolling. Only the
        /// resulting tag (3, 4 or 5) records which factory was used, so consumers must branch on
        /// Tag or the subclass, never on which fields are present.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static PollingMode NewQutPolling(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3)
        {
            return new PollingMode.QutPolling(item1, item2, item3);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsQutPolling 
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 3; }
        }
        /// <summary>
        /// Builds tag 4. The arguments are identical in type and order to NewQutPolling, so calling
        /// the wrong factory still compiles and only changes the case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static PollingMode NewQutPollingEx(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3)
        {
            return new PollingMode.QutPollingEx(item1, item2, item3);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsQutPollingEx 
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 4; }
        }
        /// <summary>
        /// Builds tag 5, again with the same three argument types as the two Qut factories.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static PollingMode NewWebsyncPolling(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3)
        {
            return new PollingMode.WebsyncPolling(item1, item2, item3);
        }
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsWebsyncPolling 
        {
            [DebuggerNonUserCode]
            get { return this.Tag == 5; }
        }
        /// <summary>
        /// Numbering follows the second argument of each UnionCase mapping, from 0 for NoPolling to
        /// 5 for WebsyncPolling. A switch on Tag needs one branch for each of those six values.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag 
        {
            [DebuggerNonUserCode]
            get { return this._tag; }
        }
        /// <summary>
        /// Target of the DebuggerDisplay attributes on the base and on every case class; nq drops
        /// the quotes around the returned text. It builds an F# printer from the "%+0.8A" format
        /// and applies it to this value.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PollingMode, string>>(new PrintfFormat<FSharpFunc<PollingMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Builds an F# printer from the "%+A" structured format and applies it to this value. The
        /// text names the case and shows its fields the way F# formatting renders them.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PollingMode, string>>(new PrintfFormat<FSharpFunc<PollingMode, string>, Unit, string, string, PollingMode>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Case 1, holding a single int. The DebuggerTypeProxy swaps in URLPollingDebugProxy when
        /// the value is inspected in a debugger.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(PollingMode.URLPollingDebugProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class URLPolling : PollingMode
        {
            /// <summary>
            /// Hidden from the debugger, so the proxy's Item property is what appears there
            /// instead.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;
            [DebuggerNonUserCode]
            internal URLPolling(int item) : base(1)
            {
                this.item = item;
            }
                              /// <summary>
                              /// Field mapping (1, 0) means case 1, field 0. The first number must
                              /// equal the case's tag and the second the field's position for F#
                              /// reflection to match values to fields.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int Item 
            {
                [DebuggerNonUserCode]
                get { return this.item; }
            }
        }
        /// <summary>
        /// Case 2, holding an int and a function from JToken to unit, in that order.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(PollingMode.QueryParamPollingDebugProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class QueryParamPolling : PollingMode
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<JToken, Unit> item2;
            [DebuggerNonUserCode]
            internal QueryParamPolling(int item1, FSharpFunc<JToken, Unit> item2) : base(2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this.item1; }
            }
                              /// <summary>
                              /// Returns the stored function itself without invoking it; calling it
                              /// is left to whoever reads this case.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item2 
            {
                [DebuggerNonUserCode]
                get { return this.item2; }
            }
        }
        /// <summary>
        /// Case 3, holding an int, a RestUtil.QueryParam and a function from JToken to unit. It has
        /// the same field types as QutPollingEx and WebsyncPolling.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(PollingMode.QutPollingDebugProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class QutPolling : PollingMode
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly RestUtil.QueryParam item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<JToken, Unit> item3;
            [DebuggerNonUserCode]
            internal QutPolling(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3) : base(3)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this.item2; }
            }
                              /// <summary>
                              /// Field mapping (3, 2) is the third field of case 3, the function
                              /// passed as the factory's last argument.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this.item3; }
            }
        }
        /// <summary>
        /// Case 4, with the same three fields as QutPolling. Only the class and tag 4 tell the two
        /// apart.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(PollingMode.QutPollingExDebugProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class QutPollingEx : PollingMode
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly RestUtil.QueryParam item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<JToken, Unit> item3;
            [DebuggerNonUserCode]
            internal QutPollingEx(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3) : base(4)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this.item2; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this.item3; }
            }
        }
        /// <summary>
        /// Case 5, the last and highest tag, again holding an int, a RestUtil.QueryParam and a
        /// function from JToken to unit.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(PollingMode.WebsyncPollingDebugProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class WebsyncPolling : PollingMode
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly RestUtil.QueryParam item2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<JToken, Unit> item3;
            [DebuggerNonUserCode]
            internal WebsyncPolling(int item1, RestUtil.QueryParam item2, FSharpFunc<JToken, Unit> item3) : base(5)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
                              /// <summary>
                              /// The mapping indexes (5, 0), (5, 1) and (5, 2) follow the tag and
                              /// field order, like the other cases.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this.item2; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this.item3; }
            }
        }
        /// <summary>
        /// The debugger builds this around a URLPolling through DebuggerTypeProxy and shows its
        /// public properties in place of the object's hidden fields. It reads the internal field
        /// directly rather than the public Item.
        /// </summary>
        [SpecialName]
        internal class URLPollingDebugProxy
        {
            /// <summary>
            /// Hidden so the inspected object is not listed a second time beside its own fields.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PollingMode.URLPolling _obj;
            [DebuggerNonUserCode]
            public URLPollingDebugProxy(PollingMode.URLPolling obj)
            {
                this._obj = obj;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int Item 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item; }
            }
        }
        /// <summary>
        /// Debugger view of case 2. Its two properties mirror the case class and read its internal
        /// fields.
        /// </summary>
        [SpecialName]
        internal class QueryParamPollingDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PollingMode.QueryParamPolling _obj;
            [DebuggerNonUserCode]
            public QueryParamPollingDebugProxy(PollingMode.QueryParamPolling obj)
            {
                this._obj = obj;
            }
                              /// <summary>
                              /// The mapping indexes copy those on QueryParamPolling, so the
                              /// proxy's fields line up with the case's.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item2 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item2; }
            }
        }
        /// <summary>
        /// Debugger view of case 3, exposing the int, the RestUtil.QueryParam and the function in
        /// field order.
        /// </summary>
        [SpecialName]
        internal class QutPollingDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PollingMode.QutPolling _obj;
            [DebuggerNonUserCode]
            public QutPollingDebugProxy(PollingMode.QutPolling obj)
            {
                this._obj = obj;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item2; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item3; }
            }
        }
        /// <summary>
        /// Debugger view of case 4, identical in shape to the QutPolling proxy but bound to
        /// QutPollingEx.
        /// </summary>
        [SpecialName]
        internal class QutPollingExDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PollingMode.QutPollingEx _obj;
            [DebuggerNonUserCode]
            public QutPollingExDebugProxy(PollingMode.QutPollingEx obj)
            {
                this._obj = obj;
            }
                              /// <summary>
                              /// Mapping (4, 0) matches QutPollingEx.Item1; keep these in step if
                              /// that case's fields change.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
               	get { return this._obj.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item2; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item3; }
            }
        }
        /// <summary>
        /// Debugger view of case 5, mirroring WebsyncPolling's three fields through its internal
        /// members.
        /// </summary>
        [SpecialName]
        internal class WebsyncPollingDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PollingMode.WebsyncPolling _obj;
            [DebuggerNonUserCode]
            public WebsyncPollingDebugProxy(PollingMode.WebsyncPolling obj)
            {
                this._obj = obj;
            }
                              [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [DebuggerNonUserCode]
            public int Item1 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item1; }
            }
                              [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            [DebuggerNonUserCode]
            public RestUtil.QueryParam Item2 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item2; }
            }
                              /// <summary>
                              /// Returns the stored function unchanged, so inspecting it in the
                              /// debugger does not run it.
                              /// </summary>
                              [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            [DebuggerNonUserCode]
            public FSharpFunc<JToken, Unit> Item3 
            {
                [DebuggerNonUserCode]
                get { return this._obj.item3; }
            }
        }
    }
}
