/*
 * Builds the F# async steps of a symbol search view model as closure classes over a shared
 * SymbolSearchVMBase. SymbolSearchRequest assembles the query string, puts the loading view model
 * into its started state, blocks further searches and issues one REST request whose parsed (count,
 * cells) tuple goes to a result callback. SwitchToUiContextAndRefresh moves onto a given
 * SynchronizationContext before RefreshResultList rebuilds _resultList from _allList and then runs
 * ApplyResultState, which publishes count, visibility and register flags and may open the single
 * hit. The remaining classes are bind, return and append helpers that chain these steps, several
 * in identical pairs serving separate branches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;

namespace Trading.Orders
{
    static partial class SymbolSearchParsers
    {
        internal sealed partial class SuccessUnitNoOp : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Does nothing and returns unit; SymbolSearchRequest passes it to reqOnceBase in the
            /// fsaEnabled branch, in the slot that ErrorUnitNoOp fills in the other branch.
            /// </summary>
            public override Unit Invoke(Unit unused)
            {
                return null;
            }
        }

        /// <summary>
        /// Async body that completes at once with unit; AsyncUnitFactory wraps it so a request can
        /// be bound to a tail that just finishes.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSucceedUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncSucceedUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Unit is represented by null when called from C#, so this reports success with no
                // value.
                return ctxt.OnSuccess(null);
            }
        }

        [Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncUnitFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // A new immediate-success async is built on each call, so binding a request to
                // this factory yields a workflow that runs the request and then ends with unit.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSucceedUnit());
            }
        }

        /// <summary>
        /// Bind body for the fsaEnabled request: runs computation, then the async produced by
        /// binder.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind hands the unit result of computation to binder on the same activation, so
                // the second step starts only after the first completes.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class SearchResultsCallback : FSharpFunc<Tuple<int, SymbolSearchCellVM[]>, Unit>
        {
            /// <summary>
            /// View model whose compF receives the parsed search results in the default branch.
            /// </summary>
            public SymbolSearchVMBase @this;

            internal SearchResultsCallback(SymbolSearchVMBase @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Tuple<int, SymbolSearchCellVM[]> tupledArg)
            {
                // Item1 is the count and Item2 the cell array; for (3, [a; b; c]) compF is called
                // with 3 and the three cells as an IEnumerable.
                int count = tupledArg.Item1;
                IEnumerable<SymbolSearchCellVM> cells = tupledArg.Item2;
                this.@this.compF<int, SymbolSearchCellVM>(count, cells);
                return null;
            }
        }

        /// <summary>
        /// Does nothing; fills the reqOnceBase slot next to SearchResultsCallback in the default
        /// branch.
        /// </summary>
        [Serializable]
        internal sealed class ErrorUnitNoOp : FSharpFunc<Unit, Unit>
        {
            internal ErrorUnitNoOp()
            {
            }

            public override Unit Invoke(Unit unused)
            {
                return null;
            }
        }

        /// <summary>
        /// Immediate unit completion used by the default branch, same behavior as AsyncSucceedUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSucceedUnitAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal AsyncSucceedUnitAlt()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Produces the trailing immediate async for the default branch.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactoryAlt : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal AsyncUnitFactoryAlt()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSucceedUnitAlt());
            }
        }

        /// <summary>
        /// Bind body for the default branch request, same shape as AsyncBindUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnitAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnitAlt(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
        internal sealed partial class SymbolSearchRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SymbolSearchVMBase @this;
            /// <summary>
            /// Text the user searched for, sent as the value of the keyword parameter.
            /// </summary>
            public string searchWord;

            internal SymbolSearchRequest(SymbolSearchVMBase @this, string searchWord)
            {
                this.@this = @this;
                this.searchWord = searchWord;
            }

            /// <summary>
            /// Every side effect here (loading start, search lock) happens when this Invoke runs,
            /// that is when the surrounding workflow reaches this step, not when the object is
            /// built.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Curried formatter over "%s=%s" that takes the name and then the value.
                FSharpFunc<string, FSharpFunc<string, string>> formatter =
                    PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s=%s"));
                // With a keyword of "q" and a searchWord of "abc" the two strings fill the format,
                // giving "q=abc".
                string keywordParam = FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFunction(formatter), this.@this.keyword, searchWord);
                // Security-type parameter taken from ForeignSetting's configured values; it is
                // appended right after the keyword pair.
                string secTParam = ForeignSetting.toParam(ForeignSetting.getSecTs(), null);
                string selectParam;
                // A null or empty sele adds nothing; otherwise, for example, sele "x" appends
                // "&_select=x".
                if (string.IsNullOrEmpty(this.@this.sele))
                {
                    selectParam = "";
                }
                else
                {
                    selectParam = string.Concat("&_select=", this.@this.sele);
                }
                // Init is called before Start so the loader begins from a reset state;
                // ApplyResultState later calls Receive on the same object.
                this.@this._loadingVm.Init();
                this.@this._loadingVm.Start();
                // Searching is disabled while the request is in flight; only ApplyResultState sets
                // this flag again.
                this.@this._canSearchSub.Value = false;
                // The fsaEnabled branch rewrites the endpoint through modReqBySecT with
                // SecT.Kabushiki, routes results to ComposeResultsAction and passes true as the
                // last flag.
                if (this.@this.fsaEnabled)
                {
                    string url = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, this.@this.api);
                    FSharpAsync<Unit> request = RestUtil.reqOnceBase<Tuple<int, SymbolSearchCellVM[]>>(url, string.Concat(keywordParam, secTParam, selectParam), this.@this.equitySymbolSearchParser, new ComposeResultsAction(this.@this), new SuccessUnitNoOp(), true);
                    // Binding to AsyncUnitFactory turns the request into a workflow that runs it
                    // and then finishes with unit.
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnit(request, new AsyncUnitFactory()));
                }
                // The default branch calls api unchanged, sends results to compF through
                // SearchResultsCallback and passes false as the last flag.
                FSharpAsync<Unit> defaultRequest = RestUtil.reqOnceBase<Tuple<int, SymbolSearchCellVM[]>>(this.@this.api, string.Concat(keywordParam, secTParam, selectParam), this.@this.equitySymbolSearchParser, new SearchResultsCallback(this.@this), new ErrorUnitNoOp(), false);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnitAlt(defaultRequest, new AsyncUnitFactoryAlt()));
            }
        }

        /// <summary>
        /// Bind body with the same behavior as AsyncBindUnit, kept as its own type.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnitLate : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnitLate(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Appends each visited cell to the target collection; used when dispAllEx keeps every
        /// cell.
        /// </summary>
        [Serializable]
        internal sealed class CellAppender : FSharpFunc<SymbolSearchCellVM, Unit>
        {
            public ObservableCollection<SymbolSearchCellVM> collection;

            internal CellAppender(ObservableCollection<SymbolSearchCellVM> collection)
            {
                this.collection = collection;
            }

            public override Unit Invoke(SymbolSearchCellVM cell)
            {
                collection.Add(cell);
                return null;
            }
        }

        /// <summary>
        /// Same append as CellAppender, used on the de-duplicated sequence.
        /// </summary>
        [Serializable]
        internal sealed class CellAppenderAlt : FSharpFunc<SymbolSearchCellVM, Unit>
        {
            public ObservableCollection<SymbolSearchCellVM> collection;

            internal CellAppenderAlt(ObservableCollection<SymbolSearchCellVM> collection)
            {
                this.collection = collection;
            }

            public override Unit Invoke(SymbolSearchCellVM cell)
            {
                collection.Add(cell);
                return null;
            }
        }

        /// <summary>
        /// Key for DistinctBy, so cells are treated as duplicates when their Symbol strings are
        /// equal.
        /// </summary>
        [Serializable]
        internal sealed class CellSymbolSelector : FSharpFunc<SymbolSearchCellVM, string>
        {
            internal CellSymbolSelector()
            {
            }

            public override string Invoke(SymbolSearchCellVM cell)
            {
                return cell.Symbol;
            }
        }

        [Serializable]
        internal sealed partial class ApplyResultState : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SymbolSearchVMBase @this;
            public bool canAutoTransition;

            internal ApplyResultState(SymbolSearchVMBase @this, bool canAutoTransition)
            {
                this.@this = @this;
                this.canAutoTransition = canAutoTransition;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Count is read after RefreshResultList has refilled the list, so it reflects the
                // filtered or unfiltered result.
                int count = this.@this._resultList.Count;
                // With count 0 the empty-result view is shown, registering is disabled and
                // _canSearchSub remains false; with count 5 the opposite holds for all three.
                this.@this.setNothingVisible.Invoke(count == 0);
                this.@this._loadingVm.Receive();
                this.@this.setResultCount.Invoke(count);
                this.@this.setCanRegister.Invoke(count != 0);
                // Fired after setCanRegister so listeners see the new register state; null is the
                // unit argument.
                this.@this.canRegE.Invoke(null);
                this.@this._canSearchSub.Value = count != 0;
                // Navigation happens only for exactly one result with auto transition allowed:
                // count 1 opens _resultList[0], count 2 stays on the list.
                if (count == 1 && canAutoTransition)
                {
                    this.@this.transitionPage(this.@this._resultList[0]);
                }
                // Returns an already completed async so this step fits into the bind chain.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores its unit input and returns the captured computation, letting a finished step be
        /// followed by a prebuilt async.
        /// </summary>
        [Serializable]
        internal sealed class ComputationReturner : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ComputationReturner(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequences computation1 and then the async returned by part2.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSequenceUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal AsyncSequenceUnit(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        [Serializable]
        internal sealed partial class RefreshResultList : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SymbolSearchVMBase @this;
            public bool canAutoTransition;

            internal RefreshResultList(SymbolSearchVMBase @this, bool canAutoTransition)
            {
                this.@this = @this;
                this.canAutoTransition = canAutoTransition;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Cleared first so the list holds only entries from the current _allList.
                this.@this._resultList.Clear();
                FSharpAsync<Unit> fill;
                // dispAllEx shows every cell; otherwise DistinctBy keeps the first cell for each
                // Symbol in original order, so symbols A, B, A become A, B.
                if (this.@this.dispAllEx)
                {
                    SeqModule.Iterate<SymbolSearchCellVM>(new CellAppender(this.@this._resultList), this.@this._allList);
                    // The append has already happened synchronously, so fill is only a completed
                    // async placed before the state update.
                    fill = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    CellAppenderAlt appender = new CellAppenderAlt(this.@this._resultList);
                    SeqModule.Iterate<SymbolSearchCellVM>(appender, SeqModule.DistinctBy<SymbolSearchCellVM, string>(new CellSymbolSelector(), this.@this._allList));
                    fill = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay postpones ApplyResultState until the workflow reaches it, after fill,
                // instead of running it here.
                FSharpAsync<Unit> applyState = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ApplyResultState(this.@this, canAutoTransition));
                // Runs fill and then applyState, so the flags are computed from the rebuilt list.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSequenceUnit(fill, new ComputationReturner(applyState)));
            }
        }

        /// <summary>
        /// Bind body that runs the context switch and then the refresh.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindUnitSecond : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal AsyncBindUnitSecond(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
        internal sealed partial class SwitchToUiContextAndRefresh : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SymbolSearchVMBase @this;
            /// <summary>
            /// Context the refresh must run on, typically the one that owns the bound collections.
            /// </summary>
            public SynchronizationContext uiCtx;
            public bool canAutoTransition;

            internal SwitchToUiContextAndRefresh(SymbolSearchVMBase @this, SynchronizationContext uiCtx, bool canAutoTransition)
            {
                this.@this = @this;
                this.uiCtx = uiCtx;
                this.canAutoTransition = canAutoTransition;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                // Switching first means RefreshResultList and ApplyResultState modify _resultList
                // and the view flags on uiCtx rather than on a pool thread.
                FSharpAsync<Unit> switchToUi = FSharpAsync.SwitchToContext(uiCtx);
                FSharpFunc<Unit, FSharpAsync<Unit>> refresh = new RefreshResultList(this.@this, canAutoTransition);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnitSecond(switchToUi, refresh));
            }
        }

        /// <summary>
        /// Same as ComputationReturner: returns the captured computation whatever its input.
        /// </summary>
        [Serializable]
        internal sealed class ComputationReturnerAlt : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ComputationReturnerAlt(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unused)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequencing body with the same behavior as AsyncSequenceUnit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSequenceUnitAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal AsyncSequenceUnitAlt(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        [Serializable]
        internal sealed partial class DebouncedSearchWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SymbolSearchVMBase @this;
            public object searchCmdParam;
            public SynchronizationContext uiCtx;
            /// <summary>
            /// Captures the view model, the search command parameter and the UI context that the
            /// search workflow uses.
            /// </summary>
            internal DebouncedSearchWorkflow(SymbolSearchVMBase @this, object searchCmdParam, SynchronizationContext uiCtx)
            {
                this.@this = @this; this.searchCmdParam = searchCmdParam; this.uiCtx = uiCtx;
            }
        }
    }
}
