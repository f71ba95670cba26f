/*
 * Describes one position-organize order as an immutable record with value equality, ordering and
 * hashing, renders it as the JSON body of a PositionOrganize request, and parses the reply into
 * success or an error message. The reply parser reads the integer at "Result" through
 * IntTokenConverter and hands it to ResultStatusParser, which on a nonzero value reads "Message"
 * through StringTokenConverter and ErrorResultParser. SubmitPosOrganizeOrder ties these together
 * for a view model: it builds the record from the view model's password cell, number box and
 * close-type subject, renders it, and returns an async that posts it through
 * OrderUtil.postWithAlert and then completes with unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model;
using Newtonsoft.Json.Linq;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.JsonParseUtil;


namespace MELSALIN.Model
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class PosOrganizeUtil
    {
        /// <summary>
        /// Reads a JSON token as int through Newtonsoft's explicit conversion, which throws when
        /// the token holds a value that cannot be read as an integer; the reply parser uses it for
        /// the "Result" field.
        /// </summary>
        [Serializable]
        internal sealed class IntTokenConverter : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntTokenConverter()
            {
            }

            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        /// <summary>
        /// Turns a JSON token into text for the "Message" field. Formattable tokens such as JValue
        /// are printed with the invariant culture, so a string value comes back without JSON quotes
        /// and a number such as 1.5 keeps its dot; other tokens, such as objects, fall back to
        /// ToString, which gives their JSON text.
        /// </summary>
        [Serializable]
        internal sealed class StringTokenConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal StringTokenConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object obj = value;
                if (obj != null)
                {
                    IFormattable formattable = obj as IFormattable;
                    if (formattable == null)
                    {
                        return obj.ToString();
                    }
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                }
                // A null token maps to an empty string instead of null.
                return "";
            }
        }

        /// <summary>
        /// Final step for a failed reply: wraps the message text in an Error result and returns a
        /// parser that yields it without reading anything more.
        /// </summary>
        [Serializable]
        internal sealed class ErrorResultParser : FSharpFunc<string, JsonParser<ResultCommon<Unit, string>>>
        {
            [DebuggerNonUserCode]
            internal ErrorResultParser()
            {
            }

            public override JsonParser<ResultCommon<Unit, string>> Invoke(string _arg2)
            {
                return jparser.Return<ResultCommon<Unit, string>>(ResultCommon<Unit, string>.NewError(_arg2));
            }
        }

        /// <summary>
        /// Chooses the rest of the reply parse from the "Result" value. Zero produces Success
        /// carrying unit, written as null; any other value, for example 3 with "Message" "x", goes
        /// on to read "Message" and produces Error "x".
        /// </summary>
        [Serializable]
        internal sealed class ResultStatusParser : FSharpFunc<int, JsonParser<ResultCommon<Unit, string>>>
        {
            [DebuggerNonUserCode]
            internal ResultStatusParser()
            {
            }

            public override JsonParser<ResultCommon<Unit, string>> Invoke(int _arg1)
            {
                if (_arg1 != 0)
                {
                    return jparser.Bind<string, ResultCommon<Unit, string>>(atAs<string>("Message", new StringTokenConverter()), new ErrorResultParser());
                }
                return jparser.Return<ResultCommon<Unit, string>>(ResultCommon<Unit, string>.NewSuccess(null));
            }
        }

        /// <summary>
        /// Tail of PosOrganize.CompareTo once mode, pass and symbol are equal: exchange, security
        /// type, quantity, then the closing order, in the record's order.
        /// </summary>
        internal static int CompareRemainingFields(PosOrganizeUtil.PosOrganize @this, PosOrganizeUtil.PosOrganize obj, Unit unitVar)
        {
            // Enum CompareTo orders by underlying numeric value, so exchange codes with values 1
            // and 2 give -1 whatever their names are.
            int c = @this.exchangeKind.CompareTo(obj.exchangeKind);
            if (c != 0)
                return c;
            c = @this.securityType.CompareTo(obj.securityType);
            if (c != 0)
                return c;
            // Decimal comparison is by numeric value, so quantities 1.0 and 1.00 compare as 0 and
            // the close-position type decides.
            c = @this.quantity.CompareTo(obj.quantity);
            if (c != 0)
                return c;
            return @this.closePosPolicy.CompareTo(obj.closePosPolicy);
        }

        /// <summary>The same tail for the structural CompareTo.</summary>
        internal static int CompareRemainingFieldsStructural(PosOrganizeUtil.PosOrganize @this, PosOrganizeUtil.PosOrganize obj, Unit unitVar)
        {
            // The IComparer handed to CompareTo(object, IComparer) never reaches this point, so
            // structural ordering matches the plain ordering field for field.
            return CompareRemainingFields(@this, obj, unitVar);
        }

        /// <summary>
        /// The PositionOrganize request body, in the order requests' keys: CheckMode,
        /// TradePassword, Symbol, Exchange, SecurityType, Qty, ClosePositionType.
        /// </summary>
        internal static string posOrgToJ(PosOrganizeUtil.PosOrganize p)
        {
            // Enums go out as their integer values, so renumbering ExecM, ExchangeCode, SecT or
            // ClosePosT changes what the request carries; Qty keeps the decimal as stored.
            return JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                Tuple.Create("CheckMode", JsonRenderUtil.JRVal.NewJRInt((int)p.execMode)),
                Tuple.Create("TradePassword", JsonRenderUtil.JRVal.NewJRStr(p.passCode)),
                Tuple.Create("Symbol", JsonRenderUtil.JRVal.NewJRStr(p.symbolText)),
                Tuple.Create("Exchange", JsonRenderUtil.JRVal.NewJRInt((int)p.exchangeKind)),
                Tuple.Create("SecurityType", JsonRenderUtil.JRVal.NewJRInt((int)p.securityType)),
                Tuple.Create("Qty", JsonRenderUtil.JRVal.NewJRDec(p.quantity)),
                Tuple.Create("ClosePositionType", JsonRenderUtil.JRVal.NewJRInt((int)p.closePosPolicy)),
            })));
        }

        /// <summary>
        /// Folds all seven fields into one hash, starting from 0 with closePosPolicy first and
        /// execMode last; each step computes the constant plus the field's hash plus (hash &lt;&lt;
        /// 6) plus (hash &gt;&gt; 2). Example: with closePosPolicy 0 the first step gives
        /// -1640531527 + 0 + 0 = -1640531527, which then feeds the shifts of the next step. Only
        /// the decimal goes through the supplied comparer; enums add their integer value and
        /// strings use string.GetHashCode.
        /// </summary>
        internal static int GetPosOrganizeHash(IEqualityComparer comp, PosOrganizeUtil.PosOrganize @this, Unit unitVar)
        {
            int hash = 0;
            hash = -1640531527 + ((int)@this.closePosPolicy + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.quantity) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((int)@this.securityType + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((int)@this.exchangeKind + ((hash << 6) + (hash >> 2)));
            int symbolSeed = -1640531527;
            string text = @this.symbolText;
            int symbolHash;
            // A null symbol or password adds 0, in line with Equals, where two nulls count as
            // equal.
            if (text != null)
            {
                symbolHash = text.GetHashCode();
            }
            else
            {
                symbolHash = 0;
            }
            hash = symbolSeed + (symbolHash + ((hash << 6) + (hash >> 2)));
            int passSeed = -1640531527;
            text = @this.passCode;
            int passHash;
            if (text != null)
            {
                passHash = text.GetHashCode();
            }
            else
            {
                passHash = 0;
            }
            hash = passSeed + (passHash + ((hash << 6) + (hash >> 2)));
            return -1640531527 + ((int)@this.execMode + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// Immutable order record: fields are set only by the constructor and read through the
        /// properties. Equality and ordering cover all seven fields, and passwords and symbols
        /// compare ordinally and case-sensitively, so symbols "abc" and "ABC" make two different
        /// orders.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class PosOrganize : IEquatable<PosOrganizeUtil.PosOrganize>, IStructuralEquatable, IComparable<PosOrganizeUtil.PosOrganize>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ExecM execMode;

            /// <summary>
            /// Trading password, sent as TradePassword; it takes part in equality, hashing and
            /// ordering like the other fields.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string passCode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string symbolText;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal BaseDef.ExchangeCode exchangeKind;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SecT securityType;

            /// <summary>
            /// Order quantity; equality uses decimal ==, so 1.0 and 1.00 are the same quantity.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal decimal quantity;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ClosePosT closePosPolicy;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public ExecM ExecM
            {
                get
                {
                    return this.execMode;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Pass
            {
                get
                {
                    return this.passCode;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string Symbol
            {
                get
                {
                    return this.symbolText;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public BaseDef.ExchangeCode Exchange
            {
                get
                {
                    return this.exchangeKind;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public SecT SecT
            {
                get
                {
                    return this.securityType;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public decimal Qty
            {
                get
                {
                    return this.quantity;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public ClosePosT ClosePosT
            {
                get
                {
                    return this.closePosPolicy;
                }
            }

            /// <summary>
            /// Stores the arguments as given with no checks: null strings and any quantity,
            /// including zero or negative, are accepted.
            /// </summary>
            public PosOrganize(ExecM execM, string pass, string symbol, BaseDef.ExchangeCode exchange, SecT secT, decimal qty, ClosePosT closePosT)
            {
                this.execMode = execM;
                this.passCode = pass;
                this.symbolText = symbol;
                this.exchangeKind = exchange;
                this.securityType = secT;
                this.quantity = qty;
                this.closePosPolicy = closePosT;
            }

            /// <summary>
            /// Formats through F#'s %+A printing, which lists the record's fields by property name.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PosOrganizeUtil.PosOrganize, string>>(
                    new PrintfFormat<FSharpFunc<PosOrganizeUtil.PosOrganize, string>, Unit, string, string,
                        PosOrganizeUtil.PosOrganize>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by execMode, then password, then symbol, then exchange, security type,
            /// quantity and close type via CompareRemainingFields. A null argument sorts before
            /// this instance, giving 1. Example: two orders equal except Symbol "A" and "B" give a
            /// negative result at the symbol step.
            /// </summary>
            public int CompareTo(PosOrganizeUtil.PosOrganize obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        ExecM thisMode = this.execMode;
                        ExecM otherMode = obj.execMode;
                        int modeComparison;
                        if (thisMode < otherMode)
                        {
                            modeComparison = -1;
                        }
                        else
                        {
                            modeComparison = ((thisMode > otherMode) ? 1 : 0);
                        }
                        int modeOrder = modeComparison;
                        if (modeOrder != 0)
                        {
                            return modeOrder;
                        }
                        // CompareOrdinal compares UTF-16 code units and puts null before any
                        // string, so a null password sorts first.
                        int passOrder = string.CompareOrdinal(this.passCode, obj.passCode);
                        if (passOrder != 0)
                        {
                            return passOrder;
                        }
                        int symbolOrder = string.CompareOrdinal(this.symbolText, obj.symbolText);
                        if (symbolOrder != 0)
                        {
                            return symbolOrder;
                        }
                        return PosOrganizeUtil.CompareRemainingFields(this, obj, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException when obj is of another type; a null obj passes
            /// through and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((PosOrganizeUtil.PosOrganize)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(PosOrganize); comp is not consulted for any field.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                PosOrganizeUtil.PosOrganize pos = (PosOrganizeUtil.PosOrganize)obj;
                if (this != null)
                {
                    if ((PosOrganizeUtil.PosOrganize)obj != null)
                    {
                        ExecM thisMode = this.execMode;
                        ExecM otherMode = pos.execMode;
                        int modeComparison;
                        if (thisMode < otherMode)
                        {
                            modeComparison = -1;
                        }
                        else
                        {
                            modeComparison = ((thisMode > otherMode) ? 1 : 0);
                        }
                        int modeOrder = modeComparison;
                        if (modeOrder != 0)
                        {
                            return modeOrder;
                        }
                        int passOrder = string.CompareOrdinal(this.passCode, pos.passCode);
                        if (passOrder != 0)
                        {
                            return passOrder;
                        }
                        int symbolOrder = string.CompareOrdinal(this.symbolText, pos.symbolText);
                        if (symbolOrder != 0)
                        {
                            return symbolOrder;
                        }
                        return PosOrganizeUtil.CompareRemainingFieldsStructural(this, pos, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((PosOrganizeUtil.PosOrganize)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Every field that Equals compares is folded in by GetPosOrganizeHash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    return PosOrganizeUtil.GetPosOrganizeHash(comp, this, null);
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses the F# generic equality comparer, so this hash equals the structural hash
                // taken with that comparer.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality ignores comp and checks all seven fields; null or an object of
            /// another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    PosOrganizeUtil.PosOrganize posOrganize = obj as PosOrganizeUtil.PosOrganize;
                    return posOrganize != null && this.execMode == posOrganize.execMode &&
                           string.Equals(this.passCode, posOrganize.passCode) &&
                           string.Equals(this.symbolText, posOrganize.symbolText) && this.exchangeKind == posOrganize.exchangeKind &&
                           this.securityType == posOrganize.securityType && this.quantity == posOrganize.quantity && this.closePosPolicy == posOrganize.closePosPolicy;
                }
                return obj == null;
            }

            public bool Equals(PosOrganizeUtil.PosOrganize obj)
            {
                if (this != null)
                {
                    return obj != null && this.execMode == obj.execMode && string.Equals(this.passCode, obj.passCode) &&
                           string.Equals(this.symbolText, obj.symbolText) && this.exchangeKind == obj.exchangeKind && this.securityType == obj.securityType &&
                           this.quantity == obj.quantity && this.closePosPolicy == obj.closePosPolicy;
                }
                return obj == null;
            }

            /// <summary>
            /// Null or another type gives false; otherwise the typed Equals decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                PosOrganizeUtil.PosOrganize posOrganize = obj as PosOrganizeUtil.PosOrganize;
                return posOrganize != null && this.Equals(posOrganize);
            }
        }

        /// <summary>
        /// Reply parser for position-organize requests, served from the shared field in
        /// PosOrganizeParsers.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<ResultCommon<Unit, string>> posOrgResParser
        {
            get
            {
                return Trading.Orders.PosOrganizeParsers.posOrgResultParser;
            }
        }
    }
}

namespace Trading.Orders {
    internal static class PosOrganizeParsers {
        /// <summary>
        /// Built once at type initialization and shared by every caller; it reads "Result" before
        /// touching "Message".
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParser<ResultCommon<Unit, string>> posOrgResultParser = jparser.Bind<int, ResultCommon<Unit, string>>(atAs<int>("Result", new MELSALIN.Model.PosOrganizeUtil.IntTokenConverter()), new MELSALIN.Model.PosOrganizeUtil.ResultStatusParser());

        /// <summary>
        /// Posts a view message on behalf of one fixed view model, so a plain ViewMessage-to-unit
        /// function can reach it; returns null as unit.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessage : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PositionOrganizeVM sender;

            [DebuggerNonUserCode]
            internal PostViewMessage(PositionOrganizeVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<PositionOrganizeVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns the decimal 1 with scale 0.
        /// </summary>
        [Serializable]
        internal sealed class UnitQuantityProvider : FSharpFunc<Unit, decimal>
        {
            [DebuggerNonUserCode]
            internal UnitQuantityProvider()
            {
            }

            public override decimal Invoke(Unit _arg1)
            {
                return new decimal(1, 0, 0, false, 0);
            }
        }

        /// <summary>
        /// Ignores its own argument and runs the captured updPassSaveSetting once per call;
        /// SubmitPosOrganizeOrder hands it to postWithAlert.
        /// </summary>
        [Serializable]
        internal sealed class PassSaveSettingInvoker : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Unit, Unit> updPassSaveSetting;

            [DebuggerNonUserCode]
            internal PassSaveSettingInvoker(FSharpFunc<Unit, Unit> updPassSaveSetting)
            {
                this.updPassSaveSetting = updPassSaveSetting;
            }

            public override Unit Invoke(Unit _arg2)
            {
                return this.updPassSaveSetting.Invoke(null);
            }
        }

        /// <summary>
        /// Async body that completes at once by reporting success with unit to its continuation
        /// context.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessReturn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Each call builds a new async that completes immediately; it is the follow-up step after
        /// the order post, so the whole computation ends with unit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSuccessReturn());
            }
        }

        /// <summary>
        /// Async body that runs computation and, on success, passes its unit result to binder and
        /// continues with the async binder returns, inside the caller's activation context.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Submits the order for the view model. The JSON body is built when Invoke runs, so it
        /// captures the password cell, the number box and the close type held at that moment, not
        /// later edits.
        /// </summary>
        [Serializable]
        internal sealed class SubmitPosOrganizeOrder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PositionOrganizeVM @this;

            public SecT secT;

            public string symbol;

            public ExchangeCode exchange;

            public FSharpFunc<ViewMessage, Unit> postVMsg;

            public Subject<ClosePosT> _cPosTSub;

            public FSharpFunc<Unit, Unit> updPassSaveSetting;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Check mode is fixed to ExecM.Normal. NumOpt must hold a value, because reading
                // Value of an empty F# option throws NullReferenceException.
                string text = PosOrganizeUtil.posOrgToJ(new PosOrganizeUtil.PosOrganize(ExecM.Normal, this.@this._pass.contents, symbol, exchange, secT, this.@this.nBox.NumOpt.Value, this._cPosTSub.Value));
                // postWithAlert receives the security type, the request name "PositionOrganize",
                // the body, a fixed message string, the password-setting callback and the
                // view-message poster.
                FSharpAsync<Unit> computation =
                    OrderUtil.postWithAlert(secT, "PositionOrganize", text, "注文を受け付けました",
                        new PassSaveSettingInvoker(updPassSaveSetting), postVMsg);
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new AsyncUnitFactory();
                // Wrapping the bind in MakeAsync means the post computation runs only when the
                // returned async is started.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindStep(computation, binder));
            }
        }

        /// <summary>
        /// Ignores its argument and returns the stored async each time, so every call gives back
        /// the same computation object.
        /// </summary>
        [Serializable]
        internal sealed class AsyncConstant : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> exec;

            [DebuggerNonUserCode]
            internal AsyncConstant(FSharpAsync<Unit> exec)
            {
                this.exec = exec;
            }

            public override FSharpAsync<Unit> Invoke(object _arg3)
            {
                return this.exec;
            }
        }
    }
}
