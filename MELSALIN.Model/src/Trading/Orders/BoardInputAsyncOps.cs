/*
 * Implements the asynchronous parts of a board input view model as F# function objects that
 * capture the view model and are chained with FSharp.Core async primitives. PollThenNormal builds
 * a workflow that waits for one cell event. A side or price tap stores that row's price and posts
 * a close-popup message, and any exception is logged rather than propagated. The workflow then
 * continues with the view model's normal workflow. ProcessPriceUpdate applies price JSON to the
 * rows view model and then sets the polling flag, while the remaining closures forward to view
 * model members.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using FSharp.Control;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
	static partial class BoardInputAsyncOps
	{
		/// <summary>
		/// Logs the full exception text, including its stack trace through ToString, at error
		/// level. It returns an already-completed unit async, so it can serve as a handler result
		/// that ends the workflow normally.
		/// </summary>
		internal static FSharpAsync<Unit> LogException(Exception exn)
		{
			string message = exn.ToString();
			Log.logF.Invoke(Log.LogType.LTERR, message);
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
		}

		/// <summary>
		/// Clears the selected row price to None and then cancels the captured token source; the
		/// object argument is ignored.
		/// </summary>
		[Serializable]
		internal sealed class ClearPriceAndCancel : FSharpFunc<object, Unit>
		{
			public MELSALIN.Model.BoardInputVM @this;

			public System.Threading.CancellationTokenSource cancelSource;

			public override Unit Invoke(object _arg1)
			{
				this.@this.rowPriceOptF.Invoke(FSharpOption<MELSALIN.Model.RowPrice>.None);
				this.cancelSource.Cancel();
				// Null is how F# represents the unit value here.
				return null;
			}
		}

		/// <summary>
		/// Forwards to the view model's restartReq and ignores its unit argument.
		/// </summary>
		[Serializable]
		internal sealed class RestartRequest : FSharpFunc<Unit, Unit>
		{
			public MELSALIN.Model.BoardInputVM @this;

			public override Unit Invoke(Unit _arg2)
			{
				this.@this.restartReq();
				return null;
			}
		}

		/// <summary>
		/// A body that completes immediately with unit; wrapped by MakeAsync it acts as an async
		/// that returns unit without doing any work.
		/// </summary>
		[Serializable]
		internal sealed class SuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal SuccessReturn()
			{
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return ctxt.OnSuccess(null);
			}
		}


		[Serializable]
		internal sealed partial class CellEventHandler : FSharpFunc<MELSALIN.Model.CellEvent, FSharpAsync<Unit>>
		{
			public MELSALIN.Model.BoardInputVM @this;

			internal CellEventHandler(MELSALIN.Model.BoardInputVM @this)
			{
			    this.@this = @this;
			}

			/// <summary>
			/// Tag 0 is SideTap and tag 2 is PriceTap, as the casts show. Any other event, such as
			/// one with tag 1, ends the workflow with no effect. Only one event is handled per run,
			/// because nothing loops back to await another.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(MELSALIN.Model.CellEvent _arg1)
			{
				MELSALIN.Model.BoardRowVM vm;
				switch (_arg1.Tag)
				{
					case 0:
						vm = ((MELSALIN.Model.CellEvent.SideTap)_arg1)._vm;
						break;
					case 2:
						vm = ((MELSALIN.Model.CellEvent.PriceTap)_arg1)._vm;
						break;
					default:
						return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				// The tapped row's price is stored before the popup is closed. CheckThis raises if
				// the self reference held in the view model's reference cell is still unset.
				this.@this.rowPriceOptF.Invoke(FSharpOption<MELSALIN.Model.RowPrice>.Some(vm.Price));
				MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.BoardInputVM, MELSALIN.Model.ViewMessage>(LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.BoardInputVM>(this.@this.@this.contents), MELSALIN.Model.ViewMessage.VMClosePopup);
				return AsyncPrimitives.MakeAsync<Unit>(new BoardInputAsyncOps.SuccessReturn());
			}
		}



		/// <summary>
		/// Async body that runs computation and feeds its result to binder through
		/// AsyncPrimitives.Bind; errors and cancellation travel through ctxt.
		/// </summary>
		[Serializable]
		internal sealed class BindCellEvent : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public FSharpAsync<MELSALIN.Model.CellEvent> computation;

			public FSharpFunc<MELSALIN.Model.CellEvent, FSharpAsync<Unit>> binder;

			internal BindCellEvent(FSharpAsync<MELSALIN.Model.CellEvent> computation, FSharpFunc<MELSALIN.Model.CellEvent, FSharpAsync<Unit>> binder)
			{
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, MELSALIN.Model.CellEvent>(ctxt, this.computation, this.binder);
			}
		}

		[Serializable]
		internal sealed partial class ObserveCellEvents : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public MELSALIN.Model.BoardInputVM @this;

			internal ObserveCellEvents(MELSALIN.Model.BoardInputVM @this)
			{
			    this.@this = @this;
			}

			/// <summary>
			/// Each call builds a fresh workflow that awaits the next value of _cellE and passes it
			/// to CellEventHandler.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<MELSALIN.Model.CellEvent> nextEvent = FSharp.Control.ObservableExtensions.AwaitObservable<MELSALIN.Model.CellEvent>(this.@this._cellE);
				FSharpFunc<MELSALIN.Model.CellEvent, FSharpAsync<Unit>> handler = new BoardInputAsyncOps.CellEventHandler(this.@this);
				return AsyncPrimitives.MakeAsync<Unit>(
					new BoardInputAsyncOps.BindCellEvent(nextEvent, handler));
			}
		}

		/// <summary>
		/// It returns Some for every exception, so TryWith treats all of them as handled: each one
		/// is logged and the workflow completes with unit.
		/// </summary>
		[Serializable]
		internal sealed class ExceptionToOption : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			internal ExceptionToOption()
			{
			}

			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
			{
				return FSharpOption<FSharpAsync<Unit>>.Some(BoardInputAsyncOps.LogException(edi));
			}
		}
		/// <summary>
		/// Wraps the cell event workflow so that a failure while handling the tap does not stop the
		/// normal workflow that follows it.
		/// </summary>
		[Serializable]
		internal sealed class TryWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public FSharpAsync<Unit> computation;

			internal TryWithUnit(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new BoardInputAsyncOps.ExceptionToOption());
			}
		}

		[Serializable]
		internal sealed partial class NormalAsyncThunk<T> : FSharpFunc<Unit, FSharpAsync<T>>
		{
			public MELSALIN.Model.BoardInputVM @this;

			internal NormalAsyncThunk(MELSALIN.Model.BoardInputVM @this)
			{
			    this.@this = @this;
			}

			/// <summary>
			/// Because this thunk is passed to Delay, normal&lt;T&gt;() is called only when the
			/// delayed workflow starts, not when PollThenNormal is invoked.
			/// </summary>
			public override FSharpAsync<T> Invoke(Unit unitVar)
			{
				return this.@this.normal<T>();
			}
		}

		/// <summary>
		/// Ignores the unit result of the first step and hands back the same prebuilt computation,
		/// acting as Bind's continuation.
		/// </summary>
		[Serializable]
		internal sealed class ReturnComputation<T> : FSharpFunc<Unit, FSharpAsync<T>>
		{
			public FSharpAsync<T> computation2;

			internal ReturnComputation(FSharpAsync<T> computation2)
			{
				this.computation2 = computation2;
			}

			public override FSharpAsync<T> Invoke(Unit unitVar0)
			{
				return this.computation2;
			}
		}

		/// <summary>
		/// Runs computation1 to completion and then runs the async returned by part2, with the
		/// whole sequence typed by part2's result T.
		/// </summary>
		[Serializable]
		internal sealed class BindThenContinue<T> : FSharpFunc<AsyncActivation<T>, AsyncReturn>
		{
			public FSharpAsync<Unit> computation1;

			public FSharpFunc<Unit, FSharpAsync<T>> part2;

			internal BindThenContinue(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<T>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}

			public override AsyncReturn Invoke(AsyncActivation<T> ctxt)
			{
				return AsyncPrimitives.Bind<T, Unit>(ctxt, this.computation1, this.part2);
			}
		}

		[Serializable]
		internal sealed class PollThenNormal<T> : FSharpFunc<Unit, FSharpAsync<T>>
		{
			public MELSALIN.Model.BoardInputVM @this;
			[DebuggerNonUserCode]
			internal PollThenNormal(MELSALIN.Model.BoardInputVM @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// The order is: await and handle one cell event, log and swallow any error, then run
			/// normal. Both halves are delayed, so the event subscription and normal&lt;T&gt;() are
			/// created only when the returned async runs, and normal starts only after the first
			/// part finishes.
			/// </summary>
			public override FSharpAsync<T> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BoardInputAsyncOps.ObserveCellEvents(this.@this));
				FSharpAsync<Unit> computation1 = AsyncPrimitives.MakeAsync<Unit>(new BoardInputAsyncOps.TryWithUnit(computation));
				FSharpAsync<T> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new BoardInputAsyncOps.NormalAsyncThunk<T>(this.@this));
				FSharpFunc<Unit, FSharpAsync<T>> part2 = new BoardInputAsyncOps.ReturnComputation<T>(computation2);
				return AsyncPrimitives.MakeAsync<T>(new BoardInputAsyncOps.BindThenContinue<T>(computation1, part2));
			}
		}

		[Serializable]
		internal sealed partial class SetPollingFlag : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public MELSALIN.Model.BoardInputVM @this;

			internal SetPollingFlag(MELSALIN.Model.BoardInputVM @this)
			{
			    this.@this = @this;
			}

			/// <summary>
			/// Sets _asPolling to true when the delayed workflow runs, which places it after price
			/// processing.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.@this._asPolling = true;
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Unit counterpart of ReturnComputation, used to sequence the flag update after the price
		/// step.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public FSharpAsync<Unit> computation2;

			internal ReturnUnitComputation(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}

			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return this.computation2;
			}
		}

		[Serializable]
		internal sealed class BindUnitSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public FSharpAsync<Unit> computation1;

			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

			internal BindUnitSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
			}
		}

		[Serializable]
		internal sealed class ProcessPriceUpdate : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public MELSALIN.Model.BoardInputVM @this;

			public bool asPoll;
			
			public JToken jObj;
			[DebuggerNonUserCode]
			internal ProcessPriceUpdate(MELSALIN.Model.BoardInputVM @this, bool asPoll, JToken jObj)
			{
				this.@this = @this; this.asPoll = asPoll; this.jObj = jObj;
			}

			/// <summary>
			/// Everything except the flag update runs eagerly when Invoke is called, before the
			/// returned async starts. For asPoll true with jObj [a, b], ProcPrice(a) runs and no
			/// jump happens. For asPoll false with jObj a, ProcPrice(a) runs and then
			/// JumpToCurrent(false) is called.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.@this._rowsVM.PullRefreshingSub.Value = false;
				JToken ajO;
				if (this.asPoll)
				{
					// In poll mode jObj must be a JArray; only its first element is processed and
					// the rest are ignored.
					ajO = ((JArray)this.jObj).First;
				}
				else
				{
					ajO = this.jObj;
				}
				JToken priceToken = ajO;
				this.@this._rowsVM.ProcPrice(priceToken);
				FSharpAsync<Unit> part;
				// Both branches produce a completed async; the only difference is the jump to the
				// current row for non-poll updates.
				if (!this.asPoll)
				{
					this.@this._rowsVM.JumpToCurrent(false);
					part = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				else
				{
					part = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				FSharpAsync<Unit> computation = part;
				FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BoardInputAsyncOps.SetPollingFlag(this.@this));
				FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new BoardInputAsyncOps.ReturnUnitComputation(computation2);
				return AsyncPrimitives.MakeAsync<Unit>(new BoardInputAsyncOps.BindUnitSequence(computation, part2));
			}
		}

		[Serializable]
		internal sealed class IsPollingFunc : FSharpFunc<Unit, bool>
		{
			public MELSALIN.Model.BoardInputVM @this;
			[DebuggerNonUserCode]
			internal IsPollingFunc(MELSALIN.Model.BoardInputVM @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// Forwards to the view model's asPolling, so each call reads the flag's current value.
			/// </summary>
			public override bool Invoke(Unit a)
			{
				return this.@this.asPolling();
			}
		}
		/// <summary>
		/// A two-argument closure that lets F# callers pass both arguments at once; it forwards
		/// them to the view model's jObjF.
		/// </summary>
		[Serializable]
		internal sealed class PriceJsonHandler : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
		{
			public MELSALIN.Model.BoardInputVM @this;
			[DebuggerNonUserCode]
			internal PriceJsonHandler(MELSALIN.Model.BoardInputVM @this)
			{
				this.@this = @this;
			}

			public override FSharpAsync<Unit> Invoke(bool asPoll, JToken jObj)
			{
				return this.@this.jObjF(asPoll, jObj);
			}
		}
	}
}
