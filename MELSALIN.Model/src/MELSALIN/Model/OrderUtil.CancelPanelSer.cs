/*
 * Builds the asynchronous workflows behind cancelling and replacing an order and behind the cancel
 * confirmation panel. CancelOrderAsync and ReplaceThenConfirmAsync send the request through
 * doCancel or doRep. On success they run afterOrdAction and end with true; on error they run
 * handleOrdErr and end with false. CancelConfirmContinuation turns the result of the row check
 * into an OrderConfirmVM, or into an error message. It picks the enabled side from the rows and
 * stores a CancelPanelSer record, serialized to JSON, as the panel's edit values. The small
 * activation classes wrap F# async Bind and immediate-return steps so these results can be
 * chained.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using Newtonsoft.Json;
using DORes = MELSALIN.Model.OrderUtil.ExecResult<Microsoft.FSharp.Collections.FSharpList<MELSALIN.Model.OrderUtil.ConfirmRowVM>, MELSALIN.Model.OrderUtil.ORErrorValue>;
using MisaNo.UI.Primitive;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Immutable record of the six values that identify an order in the cancel panel:
        /// commodity, name, security type, cash/margin kind, order id and symbol code.
        /// CancelConfirmContinuation serializes it to JSON under the key "CancelPanel". Equality
        /// and hashing cover all six fields, while ordering starts with commodity and then name.
        /// Fields are compared directly, so two records built from the same values are equal and
        /// hash alike.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CancelPanelSer : IEquatable<CancelPanelSer>, IComparable<CancelPanelSer>, IComparable, System.Collections.IStructuralEquatable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// The constructor is the only shown code that assigns these backing fields, and every
            /// public property only reads them, so a record does not change after it is built.
            /// </summary>
            internal MELSALIN.Model.BaseDef.Commodity commodity;
            internal string name2;
            internal MELSALIN.Model.BaseDef.SecT secType;
            internal MELSALIN.Model.BaseDef.CashMrgn cashMargin;
            internal string ordId3;
            internal string symbolCode2;

            /// <summary>
            /// Three of the parameters are strings (name, ordId and symbolCode), so a caller that
            /// swaps them still compiles but builds a different record. CancelConfirmContinuation
            /// passes (commodity, sName, secT, cMrgn, ordId, sCode) in this exact order.
            /// </summary>
            public CancelPanelSer(MELSALIN.Model.BaseDef.Commodity commodity, string name, MELSALIN.Model.BaseDef.SecT secT, MELSALIN.Model.BaseDef.CashMrgn cashMrgn, string ordId, string symbolCode)
            {
                this.commodity = commodity;
                this.name2 = name;
                this.secType = secT;
                this.cashMargin = cashMrgn;
                this.ordId3 = ordId;
                this.symbolCode2 = symbolCode;
            }

            /// <summary>
            /// The Field indices 0 to 5 fix the record's field order as F# reflection and printing
            /// see it; keep them matching the constructor's parameter order.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public MELSALIN.Model.BaseDef.Commodity Commodity
            {
                get
                {
                    return this.commodity;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Name
            {
                get
                {
                    return this.name2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public MELSALIN.Model.BaseDef.SecT SecT
            {
                get
                {
                    return this.secType;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public MELSALIN.Model.BaseDef.CashMrgn CashMrgn
            {
                get
                {
                    return this.cashMargin;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public string OrdId
            {
                get
                {
                    return this.ordId3;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public string SymbolCode
            {
                get
                {
                    return this.symbolCode2;
                }
            }

            /// <summary>
            /// Formats the record with the F# structured "%+A" printf pattern; a new format object
            /// is built on every call, so avoid this in hot paths.
            /// </summary>
            public override string ToString()
            {
                PrintfFormat<FSharpFunc<CancelPanelSer, string>, Unit, string, string> arg00 = new PrintfFormat<FSharpFunc<CancelPanelSer, string>, Unit, string, string, CancelPanelSer>("%+A");
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CancelPanelSer, string>>(arg00).Invoke(this);
            }

            /// <summary>
            /// Orders a null record before a non-null one and two nulls as equal. Next it compares
            /// commodity by its underlying integer, so commodities 1 and 3 give -1 right away. When
            /// the commodities match, it compares the names ordinally and returns a negative result
            /// directly; a zero or positive name result is handed on with both records.
            /// </summary>
            public int CompareTo(CancelPanelSer obj)
            {
                CancelPanelSer orderUtil = this;

                if (orderUtil == null)
                {
                    if (obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }
                else
                {
                    if (obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int num;

                        // Casting to int makes the order follow the enum's numeric values, not the
                        // order of its member names.
                        int left = (int)orderUtil.commodity;
                        int right = (int)obj.commodity;

                        int order;
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }

                        num = order;

                        if (num < 0)
                        {
                            return num;
                        }
                        else if (num > 0)
                        {
                            return num;
                        }
                        else
                        {
                            // Ordinal comparison uses raw character codes and ignores culture: "a"
                            // against "B" compares 97 with 66 and gives a positive value, so that
                            // pair goes on to CompareCancelPanelSer.
                            int num2 = string.CompareOrdinal(orderUtil.name2, obj.name2);

                            if (num2 < 0)
                            {
                                return num2;
                            }
                            else
                            {
                                return CompareCancelPanelSer(orderUtil, obj, num2, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Casts the argument first, so an object of another type throws InvalidCastException;
            /// a null argument casts to null and this record sorts after it with 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((CancelPanelSer)obj);
            }

            /// <summary>
            /// Structural comparison overload used by F# collections. It follows the same
            /// commodity-then-name steps as the typed overload and passes the zero-or-positive name
            /// result to CompareCancelPanelSerOrdinal.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                CancelPanelSer orderUtil = this;

                // The cast happens before the null checks, so an argument of the wrong type throws
                // before any comparison is made.
                CancelPanelSer other = (CancelPanelSer)obj;

                if (orderUtil == null)
                {
                    if ((CancelPanelSer)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
                else
                {
                    if ((CancelPanelSer)obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int num;
                        int left = (int)orderUtil.commodity;
                        int right = (int)other.commodity;

                        int order;
                        if (left < right)
                        {
                            order = -1;
                        }
                        else
                        {
                            order = ((left > right) ? 1 : 0);
                        }

                        num = order;

                        if (num < 0)
                        {
                            return num;
                        }
                        else if (num > 0)
                        {
                            return num;
                        }
                        else
                        {
                            int num2 = string.CompareOrdinal(orderUtil.name2, other.name2);

                            if (num2 < 0)
                            {
                                return num2;
                            }
                            else
                            {
                                return CompareCancelPanelSerOrdinal(orderUtil, other, num2, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Mixes all six fields in reverse declaration order: symbol code, order id,
            /// cash/margin, security type, name, then commodity. Each step computes acc = constant
            /// + (fieldHash + (acc &lt;&lt; 6) + (acc &gt;&gt; 2)), starting from acc = 0. Because
            /// it uses the same fields as Equals, equal records get equal hashes.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                CancelPanelSer orderUtil = this;

                if (orderUtil != null)
                {
                    CancelPanelSer obj = orderUtil;
                    int acc = 0;
                    int hashCode;
                    int num = acc;
                    string text = obj.symbolCode2;

                    // A null string adds 0. With acc still 0, a null symbol code makes this first
                    // step produce exactly the added constant.
                    if (text != null)
                    {
                        hashCode = text.GetHashCode();
                    }
                    else
                    {
                        hashCode = 0;
                    }
                    // The shifts and additions can exceed int range; in an unchecked context they
                    // wrap around rather than throw. On runtimes that randomize string hashing,
                    // the result can differ between processes, so it should not be stored.
                    acc = -1640531527 + (hashCode + ((num << 6) + (num >> 2)));
                    int num2 = acc;
                    text = obj.ordId3;
                    int num3;

                    if (text != null)
                    {
                        num3 = text.GetHashCode();
                    }
                    else
                    {
                        num3 = 0;
                    }
                    acc = -1640531527 + (num3 + ((num2 << 6) + (num2 >> 2)));
                    // The enum fields add their integer values straight into the hash, with no
                    // null case.
                    acc = -1640531527 + ((int)obj.cashMargin + ((acc << 6) + (acc >> 2)));
                    acc = -1640531527 + ((int)obj.secType + ((acc << 6) + (acc >> 2)));
                    int num4 = acc;
                    text = obj.name2;
                    int num5;

                    if (text != null)
                    {
                        num5 = text.GetHashCode();
                    }
                    else
                    {
                        num5 = 0;
                    }
                    acc = -1640531527 + (num5 + ((num4 << 6) + (num4 >> 2)));
                    acc = -1640531527 + ((int)obj.commodity + ((acc << 6) + (acc >> 2)));
                    return acc;
                }
                return 0;
            }

            /// <summary>
            /// Delegates to the structural overload with F#'s generic equality comparer. That
            /// overload's body never reads its comparer argument, so both overloads give the same
            /// number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for null or for an object of another type. Otherwise it compares the
            /// fields in declaration order and stops at the first mismatch. Strings use ordinal
            /// string.Equals, so two null names count as equal while a null name and "" do not.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                CancelPanelSer orderUtil = this;

                if (orderUtil == null)
                {
                    if (obj != null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    CancelPanelSer cancelPanelSer = obj as CancelPanelSer;

                    if (cancelPanelSer != null)
                    {
                        if (this.commodity == cancelPanelSer.commodity)
                        {
                            if (string.Equals(name2, cancelPanelSer.name2))
                            {
                                if (this.secType == cancelPanelSer.secType)
                                {
                                    if (this.cashMargin == cancelPanelSer.cashMargin)
                                    {
                                        if (string.Equals(ordId3, cancelPanelSer.ordId3))
                                        {
                                            if (string.Equals(symbolCode2, cancelPanelSer.symbolCode2))
                                            {
                                                return true;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality with the same field-by-field rules; a null argument gives false.
            /// </summary>
            public bool Equals(CancelPanelSer obj)
            {
                CancelPanelSer orderUtil = this;

                if (orderUtil == null)
                {
                    if (obj != null)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (obj == null)
                    {
                        return false;
                    }
                    else
                    {
                        if (this.commodity == obj.commodity)
                        {
                            if (string.Equals(name2, obj.name2))
                            {
                                if (this.secType == obj.secType)
                                {
                                    if (this.cashMargin == obj.cashMargin)
                                    {
                                        if (string.Equals(ordId3, obj.ordId3))
                                        {
                                            if (string.Equals(symbolCode2, obj.symbolCode2))
                                            {
                                                return true;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                }
            }

            /// <summary>
            /// Tries the typed overload; an object that is not a CancelPanelSer, including null,
            /// gives false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                CancelPanelSer cancelPanelSer = obj as CancelPanelSer;

                if (cancelPanelSer != null)
                {
                    return this.Equals(cancelPanelSer);
                }

                return false;
            }
        }

        internal sealed partial class CancelOrderContinuation : FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>>
        {
            /// <summary>
            /// Values captured by CancelOrderAsync: the commodity and symbol for afterOrdAction,
            /// plus the order source and view-message callback that it passes through unchanged.
            /// </summary>
            public BaseDef.Commodity com;
            public string symbol;
            public OrderSrc oSrc;
            public FSharpFunc<ViewMessage, Unit> vMsgF;

            internal CancelOrderContinuation(BaseDef.Commodity com, string symbol, OrderSrc oSrc, FSharpFunc<ViewMessage, Unit> vMsgF)
            {
                this.com = com;
                this.symbol = symbol;
                this.oSrc = oSrc;
                this.vMsgF = vMsgF;
            }

            /// <summary>
            /// Continuation that runs after doCancel returns. A success runs afterOrdAction with
            /// the label "取消" and the flag true, then completes with true. Any other result is
            /// treated as ERError: its error value goes to handleOrdErr, then the workflow
            /// completes with false.
            /// </summary>
            public override FSharpAsync<bool> Invoke(ExecResult<ORSuccessValue, ORErrorValue> result)
            {
                Log.logF.Invoke(Log.LogType.LTINFO, "doCanceled-----");
                if (result is ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess)
                {
                    // afterOrdAction is called here only to build its async; that async runs when
                    // the returned workflow is started, and CancelSuccessBinder runs only after it
                    // finishes.
                    FSharpAsync<Unit> computation = afterOrdAction(com, symbol, "取消", oSrc, true, vMsgF);

                    FSharpFunc<Unit, FSharpAsync<bool>> binder = new CancelSuccessBinder();

                    return AsyncPrimitives.MakeAsync<bool>(new UnitBindActivation(computation, binder));
                }

                else
                {
                    // The direct cast assumes ExecResult has only the success and error cases; any
                    // other case would throw InvalidCastException.
                    ExecResult<ORSuccessValue, ORErrorValue>.ERError error = (ExecResult<ORSuccessValue, ORErrorValue>.ERError)result;

                    ORErrorValue err = error.item;

                    FSharpAsync<Unit> computation = OrderUtil.handleOrdErr(err);

                    FSharpFunc<Unit, FSharpAsync<bool>> binder = new CancelErrorBinder();

                    return AsyncPrimitives.MakeAsync<bool>(new ErrorBindActivation(computation, binder));
                }
            }
        }

        /// <summary>The cancel was accepted: the workflow ends with true.</summary>
        [Serializable]
        internal sealed class CancelSuccessBinder : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// Each call builds a new async, completed by ReturnTrueContinuation.
            /// </summary>
            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<bool>(new ReturnTrueContinuation());
            }
        }

        /// <summary>The cancel failed and its error was shown: the workflow ends with false.</summary>
        [Serializable]
        internal sealed class CancelErrorBinder : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// Each call builds a new async, completed by ReturnFalseContinuation.
            /// </summary>
            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<bool>(new ReturnFalseContinuation());
            }
        }

        /// <summary>Runs the after-order step, then the binder that gives the result.</summary>
        [Serializable]
        internal sealed class UnitBindActivation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<bool>> binder;

            internal UnitBindActivation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                // Bind runs the unit computation in the caller's async context, then passes its
                // result to the binder and continues with the async the binder returns. If the
                // computation fails or is cancelled, that outcome goes up through the context and
                // the binder never runs.
                return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>Runs the error alert, then the binder that gives the result.</summary>
        [Serializable]
        internal sealed class ErrorBindActivation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<bool>> binder;

            internal ErrorBindActivation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                // Same binding as UnitBindActivation, here wrapping the handleOrdErr computation,
                // so the false result comes only after the error handling has finished.
                return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Binds the async that sends the order request to the continuation that reads its result;
        /// CancelOrderAsync pairs doCancel with CancelOrderContinuation through this class.
        /// </summary>
        [Serializable]
        internal sealed class ExecResultBindActivation : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation;
            public FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>> binder;

            internal ExecResultBindActivation(FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> computation, FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.Bind<bool, ExecResult<ORSuccessValue, ORErrorValue>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Sends a replace without confirmation; on success the usual post-order actions run with
        /// the label 訂正 and the result is true, on failure the error is shown and it is false.
        /// </summary>
        [Serializable]
        internal sealed class ReplaceThenConfirmAsync : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            /// <summary>
            /// ordId and replace go only to doRep; com, code, oSrc and vMsgF are used for
            /// afterOrdAction after a successful replace.
            /// </summary>
            public string ordId;
            public BaseDef.Commodity com;
            public string code;
            public OrderSrc oSrc;
            public FSharpFunc<ViewMessage, Unit> vMsgF;
            public Replace replace;

            internal ReplaceThenConfirmAsync(string ordId, BaseDef.Commodity com, string code, OrderSrc oSrc, FSharpFunc<ViewMessage, Unit> vMsgF, Replace replace)
            {
                this.ordId = ordId;
                this.com = com;
                this.code = code;
                this.oSrc = oSrc;
                this.vMsgF = vMsgF;
                this.replace = replace;
            }

            /// <summary>
            /// Logs when the thunk is invoked, before the returned async starts. doRep is called
            /// here to build its async, and Bind on the default async builder chains it to a lambda
            /// that reads the result once it arrives.
            /// </summary>
            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                Log.logF.Invoke(Log.LogType.LTINFO, "replacing----");
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                return builder.Bind(doRep(this.com, this.ordId, this.replace), FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>>.FromConverter(result =>
                {
                    // Reuses the cancel binders, so a replace reports true or false by the same
                    // rules as a cancel, only with the label "訂正" for afterOrdAction.
                    if (result is ExecResult<ORSuccessValue, ORErrorValue>.ERSuccess)
                    {
                        return AsyncPrimitives.MakeAsync<bool>(new UnitBindActivation(afterOrdAction(this.com, this.code, "訂正", this.oSrc, true, this.vMsgF), new CancelSuccessBinder()));
                    }
                    // As in CancelOrderContinuation, a result that is not a success is cast to
                    // ERError before its error value goes to handleOrdErr.
                    ORErrorValue err = ((ExecResult<ORSuccessValue, ORErrorValue>.ERError)result).item;
                    return AsyncPrimitives.MakeAsync<bool>(new ErrorBindActivation(handleOrdErr(err), new CancelErrorBinder()));
                }));
            }
        }

        /// <summary>
        /// Thunk that starts a cancel. Nothing is sent until Invoke is called. Invoke builds
        /// doCancel from com, ordId and cancel, and hands the result to a CancelOrderContinuation
        /// that holds com, symbol, oSrc and vMsgF.
        /// </summary>
        [Serializable]
        internal sealed class CancelOrderAsync : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public BaseDef.Commodity com;
            public string symbol;
            public string ordId;
            public OrderSrc oSrc;
            public FSharpFunc<ViewMessage, Unit> vMsgF;

            public Cancel cancel;

            internal CancelOrderAsync(BaseDef.Commodity com, string symbol, string ordId, OrderSrc oSrc, FSharpFunc<ViewMessage, Unit> vMsgF, Cancel cancel)
            {
                this.com = com;
                this.symbol = symbol;
                this.ordId = ordId;
                this.oSrc = oSrc;
                this.vMsgF = vMsgF;
                this.cancel = cancel;
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                // This log line is written when the thunk is invoked, not when the returned async
                // runs.
                Log.logF.Invoke(Log.LogType.LTINFO, "cancering----");

                FSharpAsync<ExecResult<ORSuccessValue, ORErrorValue>> e = doCancel(com, ordId, cancel);
                FSharpFunc<ExecResult<ORSuccessValue, ORErrorValue>, FSharpAsync<bool>> binder = new OrderUtil.CancelOrderContinuation(com, symbol, oSrc, vMsgF);

                return AsyncPrimitives.MakeAsync<bool>(new ExecResultBindActivation(e, binder));
            }
        }

        /// <summary>
        /// Two-argument function that fixes the six panel values and forwards a pass string and an
        /// execution mode to ExecCancelPanelRows. Because it derives from F#'s optimized
        /// two-argument closure, it also fits the curried execF type in CancelConfirmContinuation
        /// and can be called with both arguments at once.
        /// </summary>
        [Serializable]
        internal sealed class ConfirmRowsExecutor : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<string, BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>
        {
            public BaseDef.Commodity commodity;
            public string sCode;
            public string sName;
            public BaseDef.SecT secT;
            public BaseDef.CashMrgn cMrgn;
            public string ordId;
            internal ConfirmRowsExecutor(BaseDef.Commodity commodity, string sCode, string sName, BaseDef.SecT secT, BaseDef.CashMrgn cMrgn, string ordId)
            {
                this.commodity = commodity;
                this.sCode = sCode;
                this.sName = sName;
                this.secT = secT;
                this.cMrgn = cMrgn;
                this.ordId = ordId;
            }
            /// <summary>
            /// Argument order for ExecCancelPanelRows: commodity, symbol code, name, security type,
            /// cash/margin, order id, then pass and execMode.
            /// </summary>
            public override FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>> Invoke(string pass, BaseDef.ExecM execMode)
            {
                return ExecCancelPanelRows(this.commodity, this.sCode, this.sName, this.secT, this.cMrgn, this.ordId, pass, execMode);
            }
        }

        /// <summary>
        /// Chooser for ListModule.Choose over confirm rows. It turns each side row into its Side
        /// and, as a side effect, sets titleSub to the panel title plus "(取消)". Every side row
        /// overwrites the title, so with rows [Sell, Buy] the enabled side is Sell (the head) while
        /// the title comes from Buy (the last).
        /// </summary>
        [Serializable]
        internal sealed class CancelSideResolver : FSharpFunc<ConfirmRowVM, FSharpOption<BaseDef.Side>>
        {
            public BaseDef.Commodity commodity;
            public BaseDef.CashMrgn cMrgn;
            public CommonUtil.Subject<string> titleSub;

            internal CancelSideResolver(BaseDef.Commodity commodity, BaseDef.CashMrgn cMrgn, CommonUtil.Subject<string> titleSub)
            {
                this.commodity = commodity;
                this.cMrgn = cMrgn;
                this.titleSub = titleSub;
            }
            public override FSharpOption<BaseDef.Side> Invoke(ConfirmRowVM row)
            {
                // Tag 2 is matched and then cast to CRSide; if a different case ever used tag 2,
                // the cast would throw.
                if (row.Tag == 2)
                {

                    bool isBuy = ((ConfirmRowVM.CRSide)row)._isBuy;
                    BaseDef.Side side = isBuy ? BaseDef.Side.Buy : BaseDef.Side.Sell;
                    titleSub.Value = OrderUtil.oPanelTitle(this.commodity, side, this.cMrgn, true) + "(取消)";
                    return FSharpOption<BaseDef.Side>.Some(side);
                }

                // null is how FSharpOption represents None, so Choose drops every row that is not
                // a side row.
                return null;

            }
        }

        /// <summary>
        /// Completes the async at once with the stored row list, with no waiting and no copy.
        /// </summary>
        [Serializable]
        internal sealed class ReturnRowsActivation : FSharpFunc<AsyncActivation<FSharpList<ConfirmRowVM>>, AsyncReturn>
        {
            public FSharpList<ConfirmRowVM> vms;
            internal ReturnRowsActivation(FSharpList<ConfirmRowVM> vms)
            {
                this.vms = vms;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpList<ConfirmRowVM>> ctxt)
            {
                return ctxt.OnSuccess(this.vms);
            }
        }

        /// <summary>
        /// Each Invoke returns a new async that yields the same stored list instance.
        /// </summary>
        [Serializable]
        internal sealed class RowsAsyncFactory : FSharpFunc<Unit, FSharpAsync<FSharpList<ConfirmRowVM>>>
        {
            public FSharpList<ConfirmRowVM> vms;
            internal RowsAsyncFactory(FSharpList<ConfirmRowVM> vms)
            {
                this.vms = vms;
            }
            public override FSharpAsync<FSharpList<ConfirmRowVM>> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<FSharpList<ConfirmRowVM>>(new OrderUtil.ReturnRowsActivation(this.vms));
            }
        }

        [Serializable]
        internal sealed partial class CancelConfirmContinuation : FSharpFunc<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>, FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>>>
        {
            /// <summary>
            /// Product is the commodity. execF is handed to OrderConfirmVM unchanged; the other
            /// fields fill in the CancelPanelSer record.
            /// </summary>
            public BaseDef.Commodity Product;
            public string sCode;
            public string sName;
            public BaseDef.SecT secT;
            public BaseDef.CashMrgn cMrgn;
            public string ordId;
            public FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF;
            internal CancelConfirmContinuation(BaseDef.Commodity product, string sCode, string sName, BaseDef.SecT secT, BaseDef.CashMrgn cMrgn, string ordId, FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF)
            {
                this.Product = product;
                this.sCode = sCode;
                this.sName = sName;
                this.secT = secT;
                this.cMrgn = cMrgn;
                this.ordId = ordId;
                this.execF = execF;
            }

            /// <summary>
            /// After the check run: a success becomes the cancel confirmation view model, an error
            /// its message text.
            /// </summary>
            public override FSharpAsync<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> Invoke(ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue> x)
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                var c = this.Product;
                // The ERSuccess case carries the confirm rows from the check run.
                if (x is DORes.ERSuccess t2)
                {
                    var confirmRows = t2.Item;
                    // This subject starts empty. CancelSideResolver writes the panel title into it
                    // while the rows are scanned, and the same subject is then passed to
                    // OrderConfirmVM.
                    var errSubject = new CommonUtil.Subject<String>("");
                    var sides = ListModule.Choose(new CancelSideResolver(c, cMrgn, errSubject), confirmRows);
                    // The first side row in list order becomes the enabled side; with no side rows
                    // the option is None.
                    var enabledSide = sides.IsEmpty ? null : FSharpOption<Side>.Some(sides.Head);
                    var ISO = new CommonUtil.Subject<FSharpOption<Side>>(enabledSide);
    
                    // The record's constructor takes the name before the order id and the symbol
                    // code last, while this class stores sCode first; keep this argument order.
                    var osc = new CancelPanelSer(c, sName, secT, cMrgn, ordId, sCode);
                    // Json.NET with default settings writes the public read-only properties
                    // (Commodity, Name, SecT, CashMrgn, OrdId, SymbolCode), not the internal
                    // backing fields.
                    var json = JsonConvert.SerializeObject(osc, Formatting.Indented);
                    var editValues = new Tuple<String, String>("CancelPanel", json);
                    // Delay makes an async that returns the rows already fetched each time it
                    // runs, so loading the panel does not repeat the check.
                    var loadRows = builder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpList<ConfirmRowVM>>>.FromConverter(__ => builder.Return(confirmRows)));
    
                    // The view model is wrapped twice: Choice1Of2 marks success and Some holds the
                    // panel. The edit values are double-wrapped as Some(Some(("CancelPanel",
                    // json))).
                    return builder.Return(FSharpChoice<FSharpOption<OrderConfirmVM>, String>.NewChoice1Of2(FSharpOption<OrderConfirmVM>.Some(new OrderConfirmVM(loadRows,
                        ISO, null, execF, MakeVMsgMapper<ConfirmResult, Unit>(), errSubject, "取消", "", true, FSharpOption<FSharpOption<Tuple<String, String>>>.Some(FSharpOption<Tuple<String, String>>.Some(editValues))))));
                }
                else
                {
                    // A result that is not a success is cast to ERError; only its message text
                    // goes back, as Choice2Of2.
                    var errs = (DORes.ERError)x;
                    return builder.Return(FSharpChoice<FSharpOption<OrderConfirmVM>, String>.NewChoice2Of2(errs.Item.messageText));
                }
            }
        }

        /// <summary>
        /// Completes the async at once with the stored choice, which is either a confirm view model
        /// or an error message.
        /// </summary>
        [Serializable]
        internal sealed class ReturnConfirmResult : FSharpFunc<AsyncActivation<FSharpChoice<FSharpOption<OrderConfirmVM>, string>>, AsyncReturn>
        {
            public FSharpChoice<FSharpOption<OrderConfirmVM>, string> value;

            internal ReturnConfirmResult(FSharpChoice<FSharpOption<OrderConfirmVM>, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
        }

        /// <summary>
        /// Same immediate completion as ReturnConfirmResult, for the same choice type.
        /// </summary>
        [Serializable]
        internal sealed class ReturnConfirmValue : FSharpFunc<AsyncActivation<FSharpChoice<FSharpOption<OrderConfirmVM>, string>>, AsyncReturn>
        {
            public FSharpChoice<FSharpOption<OrderConfirmVM>, string> value;

            internal ReturnConfirmValue(FSharpChoice<FSharpOption<OrderConfirmVM>, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpChoice<FSharpOption<OrderConfirmVM>, string>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
        }
    }
}
