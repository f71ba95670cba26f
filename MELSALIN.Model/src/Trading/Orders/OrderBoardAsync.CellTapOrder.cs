/*
 * Builds the order board's cell-tap handling for OrderFullBoardVM as F# async closures written out
 * by hand. DelayedBoardAsync waits for one CellEvent from _cellE and hands it to CellEventHandler.
 * Any exception is turned into an error alert, and the flow then continues with normal<T>(). A
 * side tap goes through a chain of checks, each of which ends with an alert when it fails, before
 * waitOneMoreTap is run through asUnNormal. An order tap with a positive quantity colours the row,
 * looks up the grouped orders at the row's price and runs a correction step, and the colour is
 * cleared in a finally step. The other classes are small bind, try/with, try/finally and
 * unit-returning continuations that join these steps together.
 */
using BaseDef = MELSALIN.Model.BaseDef;
namespace Trading.Orders
{
    using System;
    using System.Diagnostics;
    using MELSALIN.Common;
    using MELSALIN.Model;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;

    internal static partial class OrderBoardAsync
    {
        internal sealed partial class BoardOrderState : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Runs when the delayed async starts. It sets the row's side background, then looks up
            /// the grouped orders for that side at the row's price. If a match is found it goes on
            /// to a CorrectionContext step. If none is found it logs an error and returns an empty
            /// async, and the caller's finally step still clears the background.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var targetRow = row;
                // Buy gets BuyOrderBk and every other side value gets SellOrderBk, because only
                // Buy is tested.
                var v = Side == BaseDef.Side.Buy ? BoardCellBk.BuyOrderBk : BoardCellBk.SellOrderBk;
                targetRow.SetSideBk(v);
                // The list follows the same rule as the background: Buy reads LastBuyOrds and any
                // other side reads LastSellOrds.
                GroupedOrds[] lastOrds = Side == BaseDef.Side.Buy ? @this._rowsVM.LastBuyOrds : @this._rowsVM.LastSellOrds;
                // TryFind returns the first element that matches the predicate built from the row
                // price. An F# None option is represented as null, and the null test below relies
                // on that.
                var a = ArrayModule.TryFind<GroupedOrds>(
                        new GroupedOrdsPredicate(new RowPriceMatcher(row.Price)),
                        lastOrds);
                if (a != null)
                {
                    FSharpOption<GroupedOrds> _arg2 = a;
                    var y = _arg2.Value;
                    FSharpAsync<Unit> ret0;
                    // oNum is the quantity that orderNum produced for this row. A mismatch with
                    // qtySumValue is only logged: both branches yield the same empty async, so the
                    // correction step runs either way.
                    if (!(oNum == y.qtySumValue))
                    {
                        Log.logF.Invoke(Log.LogType.LTERR, "row.ONum and GOrds.QSum is different");
                        ret0 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                    {
                        ret0 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }

                    FSharpAsync<Unit> g = ret0;
                    // Delay defers building the CorrectionContext work, with the found group y
                    // captured, until the bind below reaches it.
                    FSharpAsync<Unit> bs = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                        new CorrectionContext(@this, Side, row, y));
                    var part2 = new ConstantAsync<Unit>(bs);

                    // Bind runs g, which is an empty async, and then the deferred correction. The
                    // mismatch log has already been written synchronously while Invoke ran.
                    var ctxt = AsyncPrimitives.MakeAsync<Unit>(
                        new BindThenAsync<Unit>(g, part2));
                    return ctxt;
                }
                else
                {
                    // No grouped order is found at this price, so the handler logs and finishes;
                    // the surrounding try/finally still resets the background.
                    Log.logF.Invoke(Log.LogType.LTERR, "failed to find grouped ords");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Compensation for the order-tap try/finally. It resets the row's side background to
        /// NoneBk, undoing the SetSideBk done in BoardOrderState.Invoke. Returning null yields the
        /// Unit value.
        /// </summary>
        [Serializable]
        internal sealed class ClearRowSideBk : FSharpFunc<Unit, Unit>
        {
            public BoardRowVM row;

            [DebuggerNonUserCode]
            internal ClearRowSideBk(BoardRowVM row)
            {
                this.row = row;
            }

            public override Unit Invoke(Unit unitVar)
            {
                row.SetSideBk(BoardCellBk.NoneBk);
                return null;
            }
        }

        /// <summary>
        /// Async body for a try/finally: AsyncPrimitives.TryFinally runs compensation after
        /// computation whether computation succeeds, throws or is cancelled, so the row's
        /// background is reset on each of those outcomes.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyAsync2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> compensation;

            [DebuggerNonUserCode]
            internal TryFinallyAsync2(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation): base()
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
            }
        }

        /// <summary>
        /// Handles one CellEvent by its union tag. Tag 0 (SideTap) goes through the checks and then
        /// waitOneMoreTap, tag 1 (SideOrderTap) runs BoardOrderState inside a try/finally, and any
        /// other tag yields an empty async.
        /// </summary>
        [Serializable]
        internal sealed class CellEventHandler : FSharpFunc<CellEvent, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal CellEventHandler(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(CellEvent _arg15)
            {
                switch (_arg15.Tag)
                {
                    case 0:
                        {
                            CellEvent.SideTap _arg16;
                            _arg16 = (CellEvent.SideTap)_arg15;
                            
                            var side = _arg16._sb;
                            var row = _arg16._vm;
                            
                            // The checks run in a fixed order. The first one that fails shows its
                            // alert and ends the handler, and the later checks are not evaluated.
                            if (@this.isNariCashSym(row.Price))
                            {
                                var computation_3 = ViewInteraction.showAlert("即日現金預託規制銘柄は成行の指定はできません。", "OK");
                                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnEmptyUnitAsync();
                                var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                  new BindStepAsync(computation_3, binder));
                                return newBuilder;
                            }
                            else
                            {
                                if (@this.isNariHidosi(row.Price))
                                {
                                    var computation_3 = ViewInteraction.showAlert("日通し注文の場合は、成行の指定はできません。", "OK");
                                    FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnUnitAsync();
                                    var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                      new BindUnitAsync2(computation_3, binder));
                                    return newBuilder;
                                }
                                else
                                {
                                    // The account-type check is skipped entirely when the
                                    // cash account type setting is None.
                                    if (@this._setMgr.UserSetting.GenAccT != BaseDef.AccountType.None && @this.isHensaiGenBuyDiffAcc(side))
                                    {
                                        var computation_3 = ViewInteraction.showAlert("システム設定の口座区分と異なります。", "OK");
                                        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnUnitAsync();
                                        var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                          new BindUnitAsync2(computation_3, binder));
                                            return newBuilder;
                                    }
                                    else
                                    {
                                            // Item1 of the toSellBuyEnableSub result gates Sell
                                            // and Item2 gates Buy. Both checks apply only when
                                            // _cMrgnSub holds Sinki; any other value skips them.
                                            if (
                                                @this._cMrgnSub.Value == BaseDef.CashMrgn.Sinki
                                                && side == BaseDef.Side.Sell
                                                && OrderUtil.toSellBuyEnableSub(@this._mrgnTTSetV).Value.Item1 == false
                                               )
                                            {
                                                var computation_3 = ViewInteraction.showAlert("この銘柄は選択された信用区分での信用新規売発注を行うことができません。", "OK");
                                                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnUnitAsync();
                                                var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                                  new BindUnitAsync2(computation_3, binder));

                                                return newBuilder;
                                            }
                                            else
                                            {
                                                if (
                                                @this._cMrgnSub.Value == BaseDef.CashMrgn.Sinki
                                                && side == BaseDef.Side.Buy
                                                && OrderUtil.toSellBuyEnableSub(@this._mrgnTTSetV).Value.Item2 == false
                                               )
                                                {
                                                    var computation_3 = ViewInteraction.showAlert("この銘柄は選択された信用区分での信用新規買発注を行うことができません。", "OK");
                                                    FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnUnitAsync();
                                                    var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                                      new BindUnitAsync2(computation_3, binder));

                                                    return newBuilder;
                                                }
                                                else
                                                {
                                                    // Only price tags 0 and 1 go on to waitOneMoreTap.
                                                    // Any other tag ends with an empty async even though
                                                    // every check passed, so no alert is shown.
                                                    switch (row.Price.Tag)
                                                    {
                                                        case 0:
                                                        case 1:
                                                            {
                                                                // asUnNormal wraps the wait, and ReturnUnitAsync
                                                                // discards its result.
                                                                var computation_3_11 = @this.asUnNormal(@this.waitOneMoreTap(row, side));
                                                                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReturnUnitAsync();
                                                                var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                                                  new BindUnitAsync2(computation_3_11, binder));

                                                                return newBuilder;
                                                            }
                                                        default:
                                                            {
                                                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                                            }
                                                    }
                                                }
                                            }
                                    }
                                }
                            }
                        }
                    case 1:
                        {
                            var _arg17 = (CellEvent.SideOrderTap)_arg15;
                            var side = _arg17._sb;
                            var row = _arg17._vm;
                            // orderNum gives the quantity for this row and side. With zero or less
                            // nothing runs, so no background is set and nothing needs clearing.
                            // For example, num = 300 runs BoardOrderState with 300 as its oNum.
                            var num = @this.orderNum(row, side);
                        
                            if (num > 0M)
                            {
                                // Delay keeps BoardOrderState from running, and so from setting
                                // the background, until the try/finally has started, so that the
                                // compensation covers it.
                                var computation_2_10 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                                    new BoardOrderState(@this, side, row, num));
                                FSharpFunc<Unit, Unit> compensation = new ClearRowSideBk(row);

                                var newBuilder = AsyncPrimitives.MakeAsync<Unit>(
                                  new TryFinallyAsync2(computation_2_10, compensation));

                                return newBuilder;
                            }
                            else
                            {
                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }
                        }
                    // Tag 2 and any other tag are ignored.
                    case 2:
                        {
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                    default:
                        {
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                }
            }
        }

        /// <summary>
        /// Waits for the CellEvent that computation produces, passes it to binder, and continues
        /// with the async that binder returns. An exception in computation skips binder.
        /// </summary>
        [Serializable]
        internal sealed class BindCellEventAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CellEvent> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CellEvent, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindCellEventAsync(FSharpAsync<CellEvent> computation, FSharpFunc<CellEvent, FSharpAsync<Unit>> binder): base()
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, CellEvent>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Each run awaits one event from _cellE through AwaitObservable and then handles it with
        /// CellEventHandler. Handling a further event needs another run of this step.
        /// </summary>
        [Serializable]
        internal sealed class CellEventSubscription : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal CellEventSubscription(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var computation_4 = FSharp.Control.ObservableExtensions.AwaitObservable<CellEvent>(@this._cellE);
                FSharpFunc<CellEvent, FSharpAsync<Unit>> binder = new CellEventHandler(@this);
                var newBuilder_2 = AsyncPrimitives.MakeAsync<Unit>(
                  new BindCellEventAsync(computation_4, binder));

                return newBuilder_2;
            }
        }

        /// <summary>
        /// Exception filter for TryWithAsync. It returns Some for every exception, so each one is
        /// handled by the ShowErrorAlert async for that exception instead of being rethrown.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionToAsyncOption : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            [DebuggerNonUserCode]
            internal ExceptionToAsyncOption(): base()
            {
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(ShowErrorAlert(edi));
            }
        }

        /// <summary>
        /// Wraps the event-handling computation so that an exception raised while awaiting or
        /// handling an event becomes an alert. The surrounding sequence can then still move on to
        /// its next step.
        /// </summary>
        [Serializable]
        internal sealed class TryWithAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal TryWithAsync(FSharpAsync<Unit> computation): base()
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ExceptionToAsyncOption());
            }
        }

        [Serializable]
        internal sealed class NormalAsyncFactory<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal NormalAsyncFactory(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<T> Invoke(Unit unitVar)
            {
                return @this.normal<T>();
            }
        }

        /// <summary>
        /// Continuation that ignores its unit argument and returns the same captured computation on
        /// every call. This lets an async that is already built serve as the second half of a Bind.
        /// </summary>
        [Serializable]
        internal sealed class ConstantAsync<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<T> computation2;

            [DebuggerNonUserCode]
            internal ConstantAsync(FSharpAsync<T> computation2): base()
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<T> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequencing step that runs computation1 and, once it succeeds with unit, runs the async
        /// from part2 and delivers part2's T result to ctxt. If computation1 throws, part2 is
        /// skipped and the exception goes to ctxt's handlers.
        /// </summary>
        [Serializable]
        internal sealed class BindThenAsync<T> : FSharpFunc<AsyncActivation<T>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<T>> part2;

            [DebuggerNonUserCode]
            internal BindThenAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<T>> part2): base()
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<T> ctxt)
            {
                return AsyncPrimitives.Bind<T, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Builds one cycle: a single cell event is handled inside try/with, and then the flow
        /// continues with normal&lt;T&gt;(). Because ExceptionToAsyncOption handles every
        /// exception, normal&lt;T&gt;() is reached after an event that failed as well.
        /// </summary>
        [Serializable]
        internal sealed class DelayedBoardAsync<T> : FSharpFunc<Unit, FSharpAsync<T>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal DelayedBoardAsync(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<T> Invoke(Unit unitVar)
            {
                var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                  new CellEventSubscription(@this));

                FSharpAsync<Unit> matchValue;
                var computation1L = AsyncPrimitives.MakeAsync<Unit>(
                  new TryWithAsync(computation1));

                matchValue = computation1L;
                var part2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(
                  new NormalAsyncFactory<T>(@this));

                var part2L = new ConstantAsync<T>(part2);
                var ctxt = AsyncPrimitives.MakeAsync<T>(
                  new BindThenAsync<T>(matchValue, part2L));

                return ctxt;
            }
        }

        /// <summary>
        /// Completes at once with unit, where null is the Unit value.
        /// </summary>
        [Serializable]
        internal sealed class CompleteUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal CompleteUnitAsync(): base()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder used after showAlert and after the asUnNormal wait: it ignores the incoming
        /// result and ends with unit through CompleteUnitAsync.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitAsync(): base()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg24)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new CompleteUnitAsync());
            }
        }

        /// <summary>
        /// Runs computation and then the async that binder builds from computation's unit result.
        /// CellEventHandler uses it to chain an alert or the wait with ReturnUnitAsync.
        /// </summary>
        [Serializable]
        internal sealed class BindUnitAsync2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindUnitAsync2(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder): base()
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class SetBkForSide : FSharpFunc<BaseDef.Side, FSharpFunc<BoardRowVM, Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal SetBkForSide(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }
            public override FSharpFunc<BoardRowVM, Unit> Invoke(BaseDef.Side side)
            {
                return @this.setBk(side);
            }
        }

        /// <summary>
        /// Returns Zero, an async that does nothing and completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class EmptyAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal EmptyAsync(): base()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Completes at once with unit, in the same way as CompleteUnitAsync.
        /// </summary>
        [Serializable]
        internal sealed class CompleteUnitActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal CompleteUnitActivation(): base()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Binder that ignores its input and finishes with unit through CompleteUnitActivation.
        /// </summary>
        [Serializable]
        internal sealed class ReturnEmptyAsync2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnEmptyAsync2(): base()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg25)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new CompleteUnitActivation());
            }
        }

    }
}
