/*
 * Builds F# async workflows for an order board view model as function objects that keep their
 * inputs in public fields. One path clears _rowsVM.IsNormal, runs a caller's computation and then
 * StartPriceCorrectionAsync, and in a finally sets IsNormal back and calls ResetPriceQtyIfPart.
 * The other path waits on one board row: it runs PreAction, awaits whichever of a cell event or a
 * mode change comes first, and then either runs TapAction or re-enters waitCellE on the row now
 * holding the same price, with postF in a finally. Delay is used in both paths, so side effects
 * happen only when a workflow starts.
 */
using System;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using FSharp.Control;
using Microsoft.FSharp.Control;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    internal static partial class OrderBoardAsync
    {
        /// <summary>
        /// Body of the guarded run: switches normal mode off, then runs the supplied computation
        /// followed by the price-correction step.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DisableNormalThenRun : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// This view model's _rowsVM is the one whose IsNormal flag is cleared.
            /// GuardedNormalRun hands the same instance to RestoreNormalState, so the clear and the
            /// restore act on one rows view model.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// This workflow is bound into the returned async rather than started here, so it runs
            /// only when that async runs, and after IsNormal is already false.
            /// </summary>
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Computation;

            /// <summary>
            /// Only stores the pair. Nothing touches the board until Invoke, which Delay calls each
            /// time the outer workflow is started.
            /// </summary>
            internal DisableNormalThenRun(OrderFullBoardVM @this, FSharpAsync<Unit> Computation)
            {
                this.@this = @this;
                this.Computation = Computation;
            }

            /// <summary>
            /// The unit argument is ignored. Each call clears the flag again and builds a fresh
            /// bound workflow, so the same instance serves every start of the delayed async.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit unitVar)
            {
                // IsNormal is cleared before the correction computation is bound, so the whole
                // computation and the follow-up step run with normal mode off.
                this.@this._rowsVM.IsNormal = false;
                // A new StartPriceCorrectionAsync object is made on each call. It receives the
                // unit result of Computation and supplies the follow-up async.
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> binder = new global::Trading.Orders.OrderBoardAsync.StartPriceCorrectionAsync();
                // Computation runs first, then StartPriceCorrectionAsync; if Computation fails,
                // the follow-up step does not run.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.BindPriceCorrection(this.Computation, binder));
            }
        }

        /// <summary>
        /// Finally block of the guarded run; it runs on success, failure and cancellation alike, so
        /// normal mode is always restored once the body has started.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RestoreNormalState : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// This is the same view model the body cleared the flag on. The finally must act on
            /// this instance for the restore to match the clear.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// Only the view model is captured, because the cleanup needs nothing else.
            /// </summary>
            internal RestoreNormalState(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// TryFinally calls this once the body has ended, whatever the outcome.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(Unit unitVar)
            {
                // The flag is set before the reset, so normal mode comes back even if
                // ResetPriceQtyIfPart throws.
                this.@this._rowsVM.IsNormal = true;
                // Reset comes after IsNormal is set back to true; the rows see normal mode already
                // restored when it runs.
                this.@this._rowsVM.ResetPriceQtyIfPart();
                // null is the unit value, so the finally yields unit.
                return null;
            }
        }

        /// <summary>
        /// Adapts a computation and its compensation into an async step that runs the compensation
        /// in a finally.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TryFinallyAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Workflow run as the try body. In GuardedNormalRun it is the delayed
            /// DisableNormalThenRun.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

            /// <summary>
            /// Cleanup run after the body, on success, error or cancellation.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation;

            /// <summary>
            /// Only stores the pair. The try/finally is set up later, when Invoke receives an
            /// activation.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TryFinallyAsync(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            /// <summary>
            /// ctxt carries the success, error and cancellation continuations. TryFinally runs
            /// computation under it and calls compensation before passing the outcome on to ctxt.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryFinally<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.compensation);
            }
        }

        /// <summary>
        /// Runs Computation with normal mode off and restores it afterwards, even when Computation
        /// throws or is cancelled.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GuardedNormalRun : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Passed to both the body and the finally, so the flag cleared in one is restored in
            /// the other on the same instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// Runs while normal mode is off. Because it sits inside the try, a failure here still
            /// restores IsNormal.
            /// </summary>
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Computation;

            /// <summary>
            /// Captures inputs only. No board state changes until the returned async is started.
            /// </summary>
            internal GuardedNormalRun(OrderFullBoardVM @this, FSharpAsync<Unit> Computation)
            {
                this.@this = @this;
                this.Computation = Computation;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit unitVar)
            {
                // Delay defers clearing IsNormal until the workflow is started, so building this
                // value does not change the board state.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.DisableNormalThenRun(this.@this, this.Computation));
                // The restore runs after Computation and the price-correction step have both
                // finished, or after one of them fails. Price correction therefore still sees
                // IsNormal as false.
                global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation = new global::Trading.Orders.OrderBoardAsync.RestoreNormalState(this.@this);
                // MakeAsync turns the activation function into an FSharpAsync. Nothing runs until
                // that async is started, and each start repeats the clear, the run and the
                // restore.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.TryFinallyAsync(computation, compensation));
            }
        }

        /// <summary>
        /// Tags a cell event as the first case of the merged event stream.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CellEventToChoice : global::Microsoft.FSharp.Core.FSharpFunc<CellEvent, global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>
        {
            /// <summary>
            /// Holds no state. WaitForCellOrModeAsync creates a new instance for each wait.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CellEventToChoice()
            {
            }

            /// <summary>
            /// Wraps the event unchanged, so RouteCellOrModeEvent can tell a tap from a mode change
            /// by the case alone and still read the cell event out of Item.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode> Invoke(CellEvent arg0)
            {
                return global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>.NewChoice1Of2(arg0);
            }
        }

        /// <summary>
        /// Tags a board-mode change as the second case of the merged event stream.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BoardModeToChoice : global::Microsoft.FSharp.Core.FSharpFunc<BoardMode, global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>
        {
            /// <summary>
            /// Holds no state, like CellEventToChoice.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BoardModeToChoice()
            {
            }

            /// <summary>
            /// The router tests only for this case and never reads the BoardMode value. Any mode
            /// change, whatever its value, triggers the same price re-lookup.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode> Invoke(BoardMode arg0)
            {
                return global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>.NewChoice2Of2(arg0);
            }
        }

        /// <summary>
        /// Completes at once with unit; used when no matching row is found after a mode change.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompleteSilently : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Holds no state. It only signals completion.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompleteSilently()
            {
            }

            /// <summary>
            /// Calls the success continuation directly with the unit value (null), without waiting
            /// on anything, so the row wait ends at once.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Completes at once with unit. ReturnEmptyAsync uses it to end the tap branch.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompleteNoop : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Holds no state.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompleteNoop()
            {
            }

            /// <summary>
            /// null is unit. The continuation is called without any wait or event.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Follow-up that finishes the tap branch with unit, so the result of TapAction is dropped.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnEmptyAsync : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Holds no state, so the router makes a fresh one per tap.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnEmptyAsync()
            {
            }

            /// <summary>
            /// The argument is the unit result of TapAction and is ignored.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit _arg14)
            {
                // Builds a new CompleteNoop on each call. The resulting async succeeds at once.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.CompleteNoop());
            }
        }

        /// <summary>
        /// Runs computation, then the async returned by binder.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Runs first. In the tap branch this is the async produced by TapAction for the event
            /// and row.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

            /// <summary>
            /// Called with the unit result of computation to get the next workflow. It is skipped
            /// when computation fails or is cancelled.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;

            /// <summary>
            /// Only stores the pair. Sequencing happens in Invoke.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindAsync(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs computation under ctxt, passes its result to binder and continues with the
            /// async that binder returns.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Handles the first event that arrives while waiting on a row, either a cell tap or a mode
        /// change.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RouteCellOrModeEvent : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model whose _rowsVM lookup and waitCellE method are used to restart the wait
            /// after a mode change.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// Carried unchanged into a restarted wait, where it runs again on the new row.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> PreAction;

            /// <summary>
            /// Curried: it takes the cell event first, then the row, and yields the workflow for
            /// the tap.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<CellEvent, global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> TapAction;

            /// <summary>
            /// Passed on to a restarted wait. This router never calls it; the row wait's finally
            /// does.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> postF;

            /// <summary>
            /// Side used to look up the row for a price after a mode change.
            /// </summary>
            public BaseDef.Side side;

            /// <summary>
            /// The row the wait was entered with. Its Price is read only when a mode change
            /// arrives, not when the wait began.
            /// </summary>
            public BoardRowVM row;

            /// <summary>
            /// Captures the row wait's inputs so both branches can reuse them.
            /// </summary>
            internal RouteCellOrModeEvent(OrderFullBoardVM @this, FSharpFunc<BoardRowVM, Unit> PreAction, FSharpFunc<CellEvent, FSharpFunc<BoardRowVM, FSharpAsync<Unit>>> TapAction, FSharpFunc<BoardRowVM, Unit> postF, BaseDef.Side side, BoardRowVM row)
            {
                this.@this = @this;
                this.PreAction = PreAction;
                this.TapAction = TapAction;
                this.postF = postF;
                this.side = side;
                this.row = row;
            }

            /// <summary>
            /// _arg13 is the first merged event. Exactly one of its two cases is handled on each
            /// call.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode> _arg13)
            {
                // A mode change does not run TapAction; it re-enters the wait on the row now
                // holding this row's price, so the highlight follows the price when the board
                // shifts.
                if (_arg13 is global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>.Choice2Of2)
                {
                    // The old row's price becomes the lookup key, so the wait follows a price
                    // rather than a row position.
                    RowPrice price = this.row.Price;
                    RowPrice rPNari = RowPrice.RPNari;
                    // The RPNari row is not looked up by price; the wait restarts on the same row
                    // object.
                    if (price.Equals(rPNari, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
                    {
                        // The returned async runs inside the try of the current row wait. This
                        // row's postF therefore runs only after the restarted wait ends, and each
                        // mode change adds one more nested level.
                        return this.@this.waitCellE(this.PreAction, this.TapAction, this.postF, this.side, this.row);
                    }
                    // The lookup is by side and price. The result is null when there is no match,
                    // because F# represents None as null.
                    FSharpOption<BoardRowVM> fSharpOption = this.@this._rowsVM.FindRowVMByPrice(this.side, price);
                    // A non-null option here means a row on this side holds the price.
                    if (fSharpOption != null)
                    {
                        FSharpOption<BoardRowVM> fSharpOption2 = fSharpOption;
                        // The found row may differ from this.row. PreAction then runs on the found
                        // row, while this row's postF waits for the outer finally.
                        return this.@this.waitCellE(this.PreAction, this.TapAction, this.postF, this.side, fSharpOption2.Value);
                    }
                    // If no row on this side carries the price any more, the wait ends with
                    // success and nothing tapped; the enclosing finally still runs postF on the
                    // original row.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.CompleteSilently());
                }
                // Only a cell event reaches this point; the cast relies on the Choice2Of2 test
                // above.
                CellEvent item = ((global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>.Choice1Of2)(object)_arg13).Item;
                // TapAction gets the current row, not a re-looked-up one; its result is discarded
                // after it completes.
                FSharpAsync<Unit> computation = global::Microsoft.FSharp.Core.FSharpFunc<CellEvent, BoardRowVM>.InvokeFast<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(this.TapAction, item, row);
                // Drops TapAction's unit result and completes. The wait does not loop after a tap,
                // so one tap ends this row wait.
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new global::Trading.Orders.OrderBoardAsync.ReturnEmptyAsync();
                // If TapAction throws, the bind fails and the error passes through the enclosing
                // finally, which still runs postF on the row.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.BindAsync(computation, binder));
            }
        }

        /// <summary>
        /// Awaits the merged event, then hands the choice to the router.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindChoiceAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Async that yields the first merged event, either a cell tap or a mode change.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>> computation;

            /// <summary>
            /// RouteCellOrModeEvent, which picks the next step from that event.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;

            /// <summary>
            /// Only stores the pair. The await starts in Invoke.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindChoiceAsync(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind feeds the Choice to binder. Cancellation or failure while waiting ends this
            /// step without calling binder.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Body of one row wait: runs PreAction, then waits for the next cell or mode event.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WaitForCellOrModeAsync : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Supplies _cellE and _modeE, which are merged afresh on each wait entry.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// Runs on row at the start of each wait entry.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> PreAction;

            /// <summary>
            /// Not called here. It is forwarded so the router can run it on a tap.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<CellEvent, global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> TapAction;

            /// <summary>
            /// Not called here. It is forwarded so a restarted wait keeps the same cleanup.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> postF;

            public BaseDef.Side side;

            /// <summary>
            /// The row PreAction acts on. The router keeps it for taps and for price lookups.
            /// </summary>
            public BoardRowVM row;

            /// <summary>
            /// Captures inputs only. PreAction and the subscription wait until Invoke.
            /// </summary>
            internal WaitForCellOrModeAsync(OrderFullBoardVM @this, FSharpFunc<BoardRowVM, Unit> PreAction, FSharpFunc<CellEvent, FSharpFunc<BoardRowVM, FSharpAsync<Unit>>> TapAction, FSharpFunc<BoardRowVM, Unit> postF, BaseDef.Side side, BoardRowVM row)
            {
                this.@this = @this;
                this.PreAction = PreAction;
                this.TapAction = TapAction;
                this.postF = postF;
                this.side = side;
                this.row = row;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit unitVar)
            {
                // PreAction runs on every entry, including each re-entry after a mode change, so
                // it must be safe to repeat on the same row.
                this.PreAction.Invoke(this.row);
                // Both sources are mapped to one Choice type so a single await takes whichever
                // fires first: Choice1Of2 for a cell event, Choice2Of2 for a mode change.
                IEvent<FSharpHandler<FSharpChoice<CellEvent, BoardMode>>, FSharpChoice<CellEvent, BoardMode>> observable = global::Microsoft.FSharp.Control.EventModule.Merge<global::Microsoft.FSharp.Control.FSharpHandler<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>, Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>, Microsoft.FSharp.Control.FSharpHandler<Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>>(global::Microsoft.FSharp.Control.EventModule.Map<CellEvent, FSharpChoice<CellEvent, BoardMode>, global::Microsoft.FSharp.Control.FSharpHandler<CellEvent>>(new global::Trading.Orders.OrderBoardAsync.CellEventToChoice(), this.@this._cellE), global::Microsoft.FSharp.Control.EventModule.Map<BoardMode, FSharpChoice<CellEvent, BoardMode>, global::Microsoft.FSharp.Control.FSharpHandler<BoardMode>>(new global::Trading.Orders.OrderBoardAsync.BoardModeToChoice(), this.@this._modeE));
                // Awaits one firing of the merged event; events raised before this subscription
                // are not seen.
                FSharpAsync<FSharpChoice<CellEvent, BoardMode>> computation = global::FSharp.Control.ObservableExtensions.AwaitObservable<global::Microsoft.FSharp.Core.FSharpChoice<CellEvent, BoardMode>>(observable);
                // The router gets the same callbacks, side and row, so it can either restart the
                // wait or run TapAction.
                FSharpFunc<FSharpChoice<CellEvent, BoardMode>, FSharpAsync<Unit>> binder = new global::Trading.Orders.OrderBoardAsync.RouteCellOrModeEvent(this.@this, this.PreAction, this.TapAction, this.postF, this.side, this.row);
                // The await is set up only after PreAction has returned, so an event raised
                // synchronously inside PreAction is not seen by this wait.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.BindChoiceAsync(computation, binder));
            }
        }

        /// <summary>
        /// Compensation that runs postF on the captured row.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InvokePostAction : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Cleanup callback. A restarted wait receives the same function.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> postF;

            /// <summary>
            /// The row captured when the row wait was built. It is not updated to any row reached
            /// later through mode changes.
            /// </summary>
            public BoardRowVM row;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InvokePostAction(global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, Microsoft.FSharp.Core.Unit> postF, BoardRowVM row)
            {
                this.postF = postF;
                this.row = row;
            }

            /// <summary>
            /// Runs as the finally of the row wait. Its unit result becomes the compensation's
            /// result.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(Unit unitVar)
            {
                return this.postF.Invoke(this.row);
            }
        }

        /// <summary>
        /// Try/finally adapter for the row wait: it runs computation under the activation, then
        /// compensation, whatever the outcome.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TryFinallyUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The delayed row-wait body, which holds PreAction, the await and the routing.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

            /// <summary>
            /// InvokePostAction for the starting row.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation;

            /// <summary>
            /// Only stores the pair. The try/finally is set up in Invoke.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TryFinallyUnitAsync(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            /// <summary>
            /// TryFinally calls compensation before continuing with the body's success, error or
            /// cancellation.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryFinally<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.compensation);
            }
        }

        /// <summary>
        /// Wraps the wait for one row in try/finally: PreAction and the wait run in the body, postF
        /// in the finally.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RowWaitWorkflow : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// View model that supplies the events, the row lookup and waitCellE to the body.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            /// <summary>
            /// Forwarded to the body, which calls it first on row.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> PreAction;

            /// <summary>
            /// Forwarded to the body and then to the router for the tap branch.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<CellEvent, global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> TapAction;

            /// <summary>
            /// Used twice: as this wait's finally and forwarded so restarted waits have the same
            /// cleanup.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit> postF;

            /// <summary>
            /// Side used by the router for price lookups.
            /// </summary>
            public BaseDef.Side side;

            /// <summary>
            /// The starting row. Both PreAction's first call and this wait's postF use it.
            /// </summary>
            public BoardRowVM row;

            /// <summary>
            /// Captures inputs only. Building this object does not touch the board.
            /// </summary>
            internal RowWaitWorkflow(OrderFullBoardVM @this, FSharpFunc<BoardRowVM, Unit> PreAction, FSharpFunc<CellEvent, FSharpFunc<BoardRowVM, FSharpAsync<Unit>>> TapAction, FSharpFunc<BoardRowVM, Unit> postF, BaseDef.Side side, BoardRowVM row)
            {
                this.@this = @this;
                this.PreAction = PreAction;
                this.TapAction = TapAction;
                this.postF = postF;
                this.side = side;
                this.row = row;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit unitVar)
            {
                // Delay keeps PreAction and the subscription from running until the workflow is
                // started, and places them inside the try so the compensation covers them.
                FSharpAsync<Unit> computation = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.WaitForCellOrModeAsync(this.@this, this.PreAction, this.TapAction, this.postF, this.side, this.row));
                // postF runs on the row this workflow was started with, whether the body succeeds,
                // fails or is cancelled; rows reached later through mode changes get their own
                // postF from their nested wait.
                FSharpFunc<Unit, Unit> compensation = new global::Trading.Orders.OrderBoardAsync.InvokePostAction(this.postF, this.row);
                // Nothing runs until the returned async is started. Starting it twice repeats
                // PreAction, the wait and postF.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.TryFinallyUnitAsync(computation, compensation));
            }
        }

        /// <summary>
        /// Applies the captured side background to a row; usable as PreAction or postF.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplySideBk : global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Background applied to each row passed in. It is fixed when the object is made.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public BoardCellBk SideCells;

            /// <summary>
            /// Stores the background only.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ApplySideBk(BoardCellBk s)
            {
                this.SideCells = s;
            }

            /// <summary>
            /// Delegates to the row's SetSideBk and returns unit (null), so it fits the PreAction
            /// and postF signature.
            /// </summary>
            public override Unit Invoke(BoardRowVM r)
            {
                r.SetSideBk(this.SideCells);
                return null;
            }
        }

        /// <summary>
        /// Same as ApplySideBk; both set the captured background on the row given.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplySideBkToRow : global::Microsoft.FSharp.Core.FSharpFunc<BoardRowVM, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Background applied to each row passed in. It is fixed at construction.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public BoardCellBk SideCells;

            /// <summary>
            /// Stores the background only.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ApplySideBkToRow(BoardCellBk s)
            {
                this.SideCells = s;
            }

            /// <summary>
            /// Delegates to SetSideBk and returns unit (null), matching the BoardRowVM-to-unit
            /// callback shape.
            /// </summary>
            public override Unit Invoke(BoardRowVM r)
            {
                r.SetSideBk(this.SideCells);
                return null;
            }
        }

        /// <summary>
        /// Completes at once with unit. ReturnEmptyUnitAsync wraps it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompleteEmptyUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Holds no state.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompleteEmptyUnit()
            {
            }

            /// <summary>
            /// Calls the success continuation directly with null, the unit value.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Async that completes at once with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnEmptyUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Holds no state.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnEmptyUnitAsync()
            {
            }

            /// <summary>
            /// Ignores its unit argument and returns an async that succeeds with unit, so it can
            /// end a bind chain.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Unit _arg16)
            {
                // Builds a fresh CompleteEmptyUnit on each call.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new global::Trading.Orders.OrderBoardAsync.CompleteEmptyUnit());
            }
        }

        [global::System.Serializable]
        internal sealed partial class BindStepAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Workflow run first.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

            /// <summary>
            /// Gives the next workflow from the unit result. It is not called when the first
            /// workflow fails or is cancelled.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;

            /// <summary>
            /// Only stores the pair. Sequencing happens in Invoke.
            /// </summary>
            internal BindStepAsync(global::Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs computation under ctxt, then binder's async, and completes with that
            /// async's result.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
            }
        }
    }
}
