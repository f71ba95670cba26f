/*
 * Builds a JSON parser, one field per step, that turns a symbol-search hit into an array of
 * SymbolSearchCellVM, and supplies small function objects that post-process search results and
 * back commands. Each chain class is an F# closure. Its Invoke takes the value parsed by the step
 * before, binds the next field with jparser.Bind, and builds the next closure with the captured
 * values plus the new one. The fields are read in this order: SymbolCode, SecurityType, Exchange,
 * ExchangeName, ExchangeDivisions, Division, SymbolName, SymbolNameS and MainExchange, after which
 * ExchangeCodeParser takes over. ResultCombiner flattens the per-hit arrays and pairs them with a
 * total count, and ComposeResultsAction hands that pair to the view model. The other closures back
 * commands: a predicate over a shared ref cell, a result popup, clearing the search word, and
 * string-function wrappers.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.JsonParseUtil;

namespace Trading.Orders
{
    internal static partial class SymbolSearchParsers
    {
        [Serializable]
        internal sealed partial class MainExchangeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            /// <summary>
            /// The owning search view model. It is handed on unchanged, so the parsers further down
            /// and ExchangeCodeParser all refer to the same instance.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            /// <summary>
            /// Callback for a tapped result. It takes a view model, a security type, two strings,
            /// an exchange code and a string; this step only forwards it.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            /// <summary>
            /// Reference cell holding the view model. The cell itself is forwarded, so code that
            /// reads its contents later sees the value at read time, not at capture time.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<ExchangeCode, string>[] _arg8;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken> _arg9;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg10;

            /// <summary>
            /// Only SymbolNameSParser.Invoke calls this, and it passes the newly parsed symbolName
            /// last. The parameter order must line up with that call, because several arguments
            /// share the type string.
            /// </summary>
            internal MainExchangeParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<Newtonsoft.Json.Linq.JToken> _arg9, string _arg10)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
                this._arg10 = _arg10;
            }

            /// <summary>
            /// Receives SymbolNameS and reads MainExchange as invariant text with
            /// JTokenToInvariantTextF. Bind passes that text to ExchangeCodeParser together with
            /// every captured value, so the chain carries on there.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(string symbolNameS)
            {
                return jparser.Bind(atAs("MainExchange", new JTokenToInvariantTextF()), new ExchangeCodeParser(@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, _arg10, symbolNameS));
            }
        }

        [Serializable]
        internal sealed partial class SymbolNameSParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            /// <summary>
            /// Same owning view model as in the other steps, passed along unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<ExchangeCode, string>[] _arg8;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken> _arg9;

            /// <summary>
            /// Built by SymbolNameParser.Invoke, which appends the Division child tokens as the
            /// last capture.
            /// </summary>
            internal SymbolNameSParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8, IEnumerable<Newtonsoft.Json.Linq.JToken> _arg9)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg8 = _arg8;
                this._arg9 = _arg9;
            }

            /// <summary>
            /// Receives SymbolName and reads SymbolNameS with JTokenToInvariantTextE. The
            /// symbolName it received becomes _arg10 of MainExchangeParser, after the captured
            /// values.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(string symbolName)
            {
                return jparser.Bind(atAs("SymbolNameS", new JTokenToInvariantTextE()), new MainExchangeParser(@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, _arg9, symbolName));
            }
        }

        [Serializable]
        internal sealed partial class SymbolNameParser : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken>, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            /// <summary>
            /// The chain passes the same view model reference through every step.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;
            /// <summary>
            /// The exchange/division pairs collected by ExchangeDivisionsParser, passed unchanged
            /// to the next step.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<ExchangeCode, string>[] _arg8;

            /// <summary>
            /// Built by DivisionParser.Invoke, with the parsed exchange divisions as the last
            /// argument.
            /// </summary>
            internal SymbolNameParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5, Tuple<ExchangeCode, string>[] _arg8)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
                this._arg8 = _arg8;
            }

            /// <summary>
            /// Receives the Division child tokens and reads SymbolName with JTokenToInvariantTextD.
            /// The token sequence moves into SymbolNameSParser as _arg9.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken> division)
            {
                return jparser.Bind(atAs("SymbolName", new JTokenToInvariantTextD()), new SymbolNameSParser(@this, OnTap, this0, _arg3, _arg4, _arg5, _arg8, division));
            }
        }

        [Serializable]
        internal sealed partial class DivisionParser : Microsoft.FSharp.Core.FSharpFunc<Tuple<ExchangeCode, string>[], MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            /// <summary>
            /// The owning view model. From this step on, exDivParser is no longer captured, because
            /// its only use was in the step before.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;

            /// <summary>
            /// Built by ExchangeDivisionsParser.Invoke; it takes the same six captures as that
            /// step, minus exDivParser.
            /// </summary>
            internal DivisionParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, string _arg3, string _arg4, SecT _arg5)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
            }

            /// <summary>
            /// Division goes through JTokenToChildSequence, which yields a sequence of child tokens
            /// rather than a string. The exchangeDivisions array received here becomes _arg8 of the
            /// next closure.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(Tuple<ExchangeCode, string>[] exchangeDivisions)
            {
                return jparser.Bind(atAs("Division", new JTokenToChildSequence()), new SymbolNameParser(@this, OnTap, this0, _arg3, _arg4, _arg5, exchangeDivisions));
            }
        }

        [Serializable]
        internal sealed partial class ExchangeDivisionsParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            /// <summary>
            /// Parser for a single exchange/division pair. arrayAs applies it to each element of
            /// ExchangeDivisions.
            /// </summary>
            public JsonParser<Tuple<ExchangeCode, string>> exDivParser;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;

            /// <summary>
            /// Built by ExchangeNameParser.Invoke with the same captures, including exDivParser.
            /// </summary>
            internal ExchangeDivisionsParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, JsonParser<Tuple<ExchangeCode, string>> exDivParser, string _arg3, string _arg4, SecT _arg5)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this.exDivParser = exDivParser;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
            }

            /// <summary>
            /// Receives the ExchangeName text and reads ExchangeDivisions as an array of pairs.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(string exchangeName)
            {
                // arrayAs lifts the single-pair parser to an array parser, and parseAt runs it on
                // the ExchangeDivisions field.
                var divisionsParser = parseAt("ExchangeDivisions", arrayAs(exDivParser));
                // Fallback value for the divisions parser. When the combined parser takes it,
                // DivisionParser receives a zero-length array instead of null, so later code can
                // enumerate it without a null check.
                var noDivisions = new Tuple<ExchangeCode, string>[0];
                // InvokeFast applies the curried <|> operator from JsonParseUtil to the parser and
                // the fallback in one call. Bind then feeds the array to DivisionParser.
                return jparser.Bind(FSharpFunc<JsonParser<Tuple<ExchangeCode, string>[]>, Tuple<ExchangeCode, string>[]>.InvokeFast(op_LessBarGreater<Tuple<ExchangeCode, string>[]>(), divisionsParser, noDivisions), new DivisionParser(@this, OnTap, this0, _arg3, _arg4, _arg5));
            }
        }

        [Serializable]
        internal sealed partial class ExchangeNameParser : Microsoft.FSharp.Core.FSharpFunc<ExchangeCode, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            /// <summary>
            /// Single-pair parser, carried unchanged until ExchangeDivisionsParser uses it.
            /// </summary>
            public JsonParser<Tuple<ExchangeCode, string>> exDivParser;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SecT _arg5;

            /// <summary>
            /// Built by ExchangeParser.Invoke, with the parsed security type stored as _arg5.
            /// </summary>
            internal ExchangeNameParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, JsonParser<Tuple<ExchangeCode, string>> exDivParser, string _arg3, string _arg4, SecT _arg5)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this.exDivParser = exDivParser;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
                this._arg5 = _arg5;
            }

            /// <summary>
            /// Receives the ExchangeCode parsed from Exchange and reads ExchangeName as invariant
            /// text with JTokenToInvariantTextC.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(ExchangeCode exchange)
            {
                var builder = jparser;
                var nameParser = atAs("ExchangeName", new JTokenToInvariantTextC());
                // The empty string is the fallback combined with the name parser through <|>. When
                // that fallback is taken, ExchangeDivisionsParser receives "" rather than null.
                return builder.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), nameParser, ""), new ExchangeDivisionsParser(@this, OnTap, this0, exDivParser, _arg3, _arg4, _arg5));
            }
        }

        [Serializable]
        internal sealed partial class ExchangeParser : Microsoft.FSharp.Core.FSharpFunc<SecT, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            /// <summary>
            /// Single-pair parser for ExchangeDivisions, passed through untouched at this step.
            /// </summary>
            public JsonParser<Tuple<ExchangeCode, string>> exDivParser;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg4;

            /// <summary>
            /// Built by SecurityTypeParser.Invoke; _arg3 is the original symbol and _arg4 is the
            /// parsed SymbolCode.
            /// </summary>
            internal ExchangeParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, JsonParser<Tuple<ExchangeCode, string>> exDivParser, string _arg3, string _arg4)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this.exDivParser = exDivParser;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
            }

            /// <summary>
            /// Receives the security type and reads Exchange with JTokenToExCodeB into an
            /// ExchangeCode. The securityType goes on to ExchangeNameParser as _arg5.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(SecT securityType)
            {
                return jparser.Bind(atAs("Exchange", new JTokenToExCodeB()), new ExchangeNameParser(@this, OnTap, this0, exDivParser, _arg3, _arg4, securityType));
            }
        }

        [Serializable]
        internal sealed partial class SecurityTypeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            /// <summary>
            /// Single-pair parser for ExchangeDivisions, carried from the start of the chain.
            /// </summary>
            public JsonParser<Tuple<ExchangeCode, string>> exDivParser;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string _arg3;

            /// <summary>
            /// Built by SymbolCodeParser.Invoke, which stores the incoming symbol as _arg3.
            /// </summary>
            internal SecurityTypeParser(SymbolSearchVMBase @this, FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> OnTap, FSharpRef<SymbolSearchVMBase> this0, JsonParser<Tuple<ExchangeCode, string>> exDivParser, string _arg3)
            {
                this.@this = @this;
                this.OnTap = OnTap;
                this.this0 = this0;
                this.exDivParser = exDivParser;
                this._arg3 = _arg3;
            }

            /// <summary>
            /// Receives the SymbolCode value and reads SecurityType with JTokenToSecTCode.
            /// symbolCode becomes _arg4, and _arg3 still holds the symbol passed at the start.
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(string symbolCode)
            {
                return jparser.Bind(atAs("SecurityType", new JTokenToSecTCode()), new ExchangeParser(@this, OnTap, this0, exDivParser, _arg3, symbolCode));
            }
        }

        [Serializable]
        internal sealed partial class SymbolCodeParser : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolSearchCellVM[]>>
        {
            /// <summary>
            /// Owning view model. The chain starts here and passes this value on to every later
            /// closure.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            public Microsoft.FSharp.Core.FSharpFunc<Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Microsoft.FSharp.Core.Unit> OnTap;
            public Microsoft.FSharp.Core.FSharpRef<SymbolSearchVMBase> this0;
            /// <summary>
            /// Single-pair parser supplied from outside the chain. No step uses it before
            /// ExchangeDivisionsParser.
            /// </summary>
            public JsonParser<Tuple<ExchangeCode, string>> exDivParser;

            /// <summary>
            /// Entry point of the chain. The incoming symbol is used twice: as the &lt;|&gt;
            /// fallback for SymbolCode and as _arg3 of SecurityTypeParser. For example, with symbol
            /// "S", a fallback result makes both _arg3 and _arg4 equal "S".
            /// </summary>
            public override JsonParser<SymbolSearchCellVM[]> Invoke(string symbol)
            {
                var builder = jparser;
                var codeParser = atAs("SymbolCode", new JTokenToInvariantTextB());
                return builder.Bind(FSharpFunc<JsonParser<string>, string>.InvokeFast(op_LessBarGreater<string>(), codeParser, symbol), new SecurityTypeParser(@this, OnTap, this0, exDivParser, symbol));
            }
        }

        /// <summary>
        /// Converts a JSON token to int with Newtonsoft's explicit JToken cast. Tokens the cast
        /// cannot convert make it throw, rather than producing a parser failure.
        /// </summary>
        [Serializable]
        internal sealed class IntConverter : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal IntConverter()
            {
            }

            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // Uses the explicit conversion operator of JToken, so conversion rules and
                // exceptions come from Newtonsoft.
                return (int)value;
            }
        }

        /// <summary>
        /// Final continuation after TotalCount has been read. It wraps the flattened cells and the
        /// count into a parser result.
        /// </summary>
        [Serializable]
        internal sealed class CountedResultFactory : Microsoft.FSharp.Core.FSharpFunc<int, MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<int, MELSALIN.Model.SymbolSearchCellVM[]>>>
        {
            /// <summary>
            /// Flattened cells from every hit, built once by ResultCombiner and returned as is.
            /// </summary>
            public SymbolSearchCellVM[] flatLst;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal CountedResultFactory(SymbolSearchCellVM[] flatLst)
            {
                this.flatLst = flatLst;
            }

            /// <summary>
            /// jparser.Return yields the pair without reading further JSON. Item1 is the total
            /// count and Item2 is the same array instance that was captured.
            /// </summary>
            public override JsonParser<Tuple<int, SymbolSearchCellVM[]>> Invoke(int totalCount)
            {
                return jparser.Return(new Tuple<int, SymbolSearchCellVM[]>(totalCount, flatLst));
            }
        }

        /// <summary>
        /// Takes one SymbolSearchCellVM array per hit and produces a parser for the pair (total
        /// count, all cells).
        /// </summary>
        [Serializable]
        internal sealed class ResultCombiner : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SymbolSearchCellVM[][], MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<int, MELSALIN.Model.SymbolSearchCellVM[]>>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResultCombiner()
            {
            }

            public override JsonParser<Tuple<int, SymbolSearchCellVM[]>> Invoke(SymbolSearchCellVM[][] groups)
            {
                // Concatenates in order. For example, groups [[a,b],[c]] give [a,b,c], and no
                // groups give a zero-length array.
                var flat = ArrayModule.Concat(groups);
                var builder = jparser;
                // TotalCount is read through IntConverter, so a value that cannot be cast throws,
                // as described there.
                var countParser = atAs("TotalCount", new IntConverter());
                var count = flat.Length;
                // The flattened length is the fallback count. With groups [[a,b],[c]], the pair is
                // (3, [a,b,c]) when the fallback is used, or (TotalCount, [a,b,c]) when the field
                // is read.
                return builder.Bind(FSharpFunc<JsonParser<int>, int>.InvokeFast(op_LessBarGreater<int>(), countParser, count), new CountedResultFactory(flat));
            }
        }

        /// <summary>
        /// Can-execute style predicate that ignores its parameter and reports a flag shared through
        /// an F# ref cell.
        /// </summary>
        [Serializable]
        internal sealed class CanRegisterPredicate : Microsoft.FSharp.Core.FSharpFunc<object, bool>
        {
            /// <summary>
            /// Shared ref cell. Whoever holds the same cell can flip it, and this predicate
            /// reflects the change on its next call.
            /// </summary>
            public FSharpRef<bool> _canRegister;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal CanRegisterPredicate(FSharpRef<bool> _canRegister)
            {
                this._canRegister = _canRegister;
            }

            public override bool Invoke(object parameter)
            {
                // Reads contents on every call instead of copying the value at construction, so
                // the answer tracks later writes to the cell.
                return _canRegister.contents;
            }
        }

        /// <summary>
        /// Maps a cell view model to a SymbolSearchResultObject for the result selector popup.
        /// </summary>
        [Serializable]
        internal sealed class ResultObjectMapper : Microsoft.FSharp.Core.FSharpFunc<SymbolSearchCellVM, SymbolSearchResultObject>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResultObjectMapper()
            {
            }

            public override SymbolSearchResultObject Invoke(SymbolSearchCellVM x)
            {
                var symbol = x.Symbol;
                var symbolCode = x.SymbolCode;
                var symbolName = x.SymbolName;
                var symbolNameS = x.SymbolNameS;
                var exchange = x.Exchange;
                // The exchange code is written as its underlying integer in invariant text, so the
                // string does not depend on the current culture. The other fields are copied as
                // they are.
                return new SymbolSearchResultObject(symbol, symbolCode, symbolName, symbolNameS, ToInvariantString((int)exchange), x.ExchangeName, x.SecurityType);
            }
        }

        [Serializable]
        internal sealed partial class ShowResultSelectorAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;
            /// <summary>
            /// Posts a view message, used here to ask the view to show a popup.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                var post = postVMsg;
                var allList = @this._allList;
                // SeqModule.Map is lazy, so ResultObjectMapper runs only when the selector view
                // model enumerates the sequence.
                return post.Invoke(ViewMessage.NewVMShowAsPopup(new SymbolSearchResultSelectorViewModel(SeqModule.Map(new ResultObjectMapper(), allList))));
            }
        }

        /// <summary>
        /// Extracts the selected register item of a cell; the result is None when GetSelected
        /// reports nothing.
        /// </summary>
        [Serializable]
        internal sealed class SelectedItemGetter : Microsoft.FSharp.Core.FSharpFunc<SymbolSearchCellVM, FSharpOption<RegisterItem>>
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SelectedItemGetter()
            {
            }

            public override FSharpOption<RegisterItem> Invoke(SymbolSearchCellVM x)
            {
                // Delegates entirely to the cell, so the selection logic lives in
                // SymbolSearchCellVM.
                return x.GetSelected();
            }
        }

        [Serializable]
        internal sealed partial class ClearSearchWordAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Owning view model whose search-word setter is called.
            /// </summary>
            public SymbolSearchVMBase @this;

            public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
            {
                // Ignores its parameter and sets the search word to the empty string through the
                // view model's setSearchWord function.
                return this.@this.setSearchWord.Invoke("");
            }
        }

        /// <summary>
        /// Wraps a one-argument string function and forwards each call to it unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunction : Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, string> Inner;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal ComposedStringFunction(Microsoft.FSharp.Core.FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string value)
            {
                // Returns exactly what Inner returns for the same input.
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Wraps a curried two-argument string function. Applying the first argument returns a
        /// ComposedStringFunction around the partially applied result.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFunction : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Inner;

            [System.Diagnostics.DebuggerNonUserCode()]
            internal CurriedStringFunction(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string value)
            {
                // Applies only the first argument. The second is supplied later to the returned
                // ComposedStringFunction.
                var applied = Inner.Invoke(value);
                return new ComposedStringFunction(applied);
            }
        }

        [Serializable]
        internal sealed partial class ComposeResultsAction : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, MELSALIN.Model.SymbolSearchCellVM[]>, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Target view model whose compF receives the parsed results.
            /// </summary>
            public SymbolSearchVMBase @this;

            internal ComposeResultsAction(SymbolSearchVMBase @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Unpacks the (total count, cells) pair built by CountedResultFactory and passes both
            /// parts to compF.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Tuple<int, SymbolSearchCellVM[]> tupledArg)
            {
                var totalCount = tupledArg.Item1;
                var items = tupledArg.Item2;
                // The array is passed as IEnumerable, which is what compF takes, without copying
                // the items.
                IEnumerable<SymbolSearchCellVM> cells = items;
                this.@this.compF(totalCount, cells);
                // F# represents unit as null, so returning null is the normal way to return unit
                // from this closure.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class SuccessUnitNoOp : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Holds no captured state, so any instance behaves the same as any other.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SuccessUnitNoOp()
            {
            }
        }
    }
}
