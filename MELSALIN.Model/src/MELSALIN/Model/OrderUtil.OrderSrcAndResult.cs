/*
 * Defines equality for the order source union, whose two data cases are TwoWaySource and OSBoard,
 * each holding a Side. It also adds their debugger views and a set of FSharpFunc closure classes
 * that build the F# async steps run after an order request. OrderResultBindAsync awaits an order
 * result and hands it to a binder such as OrderResultHandler. On success that handler runs
 * afterOrdAction and then yields true; on error it runs handleOrdErr, whose alert choice is made
 * by ErrorAlertHandler, and then yields false. The remaining closures send a view message or post
 * a side notification when invoked.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using static MELSALIN.Common.Log;

namespace MELSALIN.Model {
	public static partial class OrderUtil {
		public partial class OrderSrc : System.IEquatable<OrderSrc>, System.Collections.IStructuralEquatable, System.IComparable<OrderSrc>, System.IComparable, System.Collections.IStructuralComparable {

			/// <summary>
			/// Typed equality compares the integer tags first, and only when they match does it
			/// compare the case payload. For example, a TwoWaySource and an OSBoard holding the
			/// same side have tags 1 and 2, so tagCompare is nonzero and the result is false.
			/// </summary>
			public bool Equals(MELSALIN.Model.OrderUtil.OrderSrc obj) {
				if (this != null) {
					if (obj != null) {
						var tagCompare = _tag.CompareTo(obj._tag);
						if (tagCompare == 0) {
							// Because the tags already match, obj is the same case as this, so
							// both casts give the case class and their _side fields can be
							// compared directly.
							switch (this.Tag) {
								case 1: {
									var _twoWaySource = this as MELSALIN.Model.OrderUtil.OrderSrc.TwoWaySource;
									var __twoWaySource = obj as MELSALIN.Model.OrderUtil.OrderSrc.TwoWaySource;
									return _twoWaySource._side.Equals(__twoWaySource._side);
								}

								case 2: {
									var _oSBoard = this as MELSALIN.Model.OrderUtil.OrderSrc.OSBoard;
									var _oSBoard_ = obj as MELSALIN.Model.OrderUtil.OrderSrc.OSBoard;
									return _oSBoard._side.Equals(_oSBoard_._side);
								}

								// Tags other than 1 and 2 carry no payload here, so a matching tag
								// alone is enough for equality.
								default: {
									return true;
								}
							}

						} else {
							return false;
						}

					} else {
						return false;
					}

				} else {
					return obj == null;
				}
			}

			/// <summary>
			/// An obj that is not an OrderSrc, including null, fails the as-cast and gives false;
			/// anything else defers to the typed overload above.
			/// </summary>
			public sealed override bool Equals(object obj) {
				var o = obj as OrderSrc;
				if (o != null) {
					return this.Equals(o);

				} else {
					return false;
				}

			}

			/// <summary>
			/// Case with tag 1, passed to the base constructor. The typed Equals relies on that tag
			/// to pick this class for its casts.
			/// </summary>
			[Serializable]
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(OS2WayDebugView)), System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class TwoWaySource : OrderSrc {
				/// <summary>
				/// The raw field is hidden from the debugger; OS2WayDebugView and the side property
				/// expose it instead.
				/// </summary>
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly BaseDef.Side _side;
				[System.Diagnostics.DebuggerNonUserCode]
				internal TwoWaySource(BaseDef.Side _side) : base(1) {
					this._side = _side;
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 0), System.Diagnostics.DebuggerNonUserCode]
				public BaseDef.Side side {
					[System.Diagnostics.DebuggerNonUserCode]
					get {
						return this._side;
					}

				}

			}

			/// <summary>
			/// Case with tag 2, passed to the base constructor. Equality and the debugger view
			/// reach its side in the same way as TwoWaySource.
			/// </summary>
			[Serializable]
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(OSBoardDebugView)), System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class OSBoard : OrderSrc {
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly BaseDef.Side _side;
				[System.Diagnostics.DebuggerNonUserCode]
				internal OSBoard(BaseDef.Side _side) : base(2) {
					this._side = _side;
				}

				[CompilationMapping(SourceConstructFlags.Field, 2, 0), System.Diagnostics.DebuggerNonUserCode]
				public BaseDef.Side side {
					[System.Diagnostics.DebuggerNonUserCode]
					get {
						return this._side;
					}

				}

			}

			/// <summary>
			/// Debugger proxy named in TwoWaySource's DebuggerTypeProxy attribute. It shows only
			/// the side of the wrapped instance.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal class OS2WayDebugView {
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal TwoWaySource _obj;
				[System.Diagnostics.DebuggerNonUserCode]
				public OS2WayDebugView(TwoWaySource obj) {
					this._obj = obj;
				}

				[CompilationMapping(SourceConstructFlags.Field, 1, 0), System.Diagnostics.DebuggerNonUserCode]
				public BaseDef.Side side {
					[System.Diagnostics.DebuggerNonUserCode]
					get {
						return this._obj._side;
					}

				}

			}

			/// <summary>
			/// Debugger proxy for OSBoard, mirroring OS2WayDebugView, and showing the wrapped
			/// instance's side.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal class OSBoardDebugView {
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal OSBoard _obj;
				[System.Diagnostics.DebuggerNonUserCode]
				public OSBoardDebugView(OSBoard obj) {
					this._obj = obj;
				}

				[CompilationMapping(SourceConstructFlags.Field, 2, 0), System.Diagnostics.DebuggerNonUserCode]
				public BaseDef.Side side {
					[System.Diagnostics.DebuggerNonUserCode]
					get {
						return this._obj._side;
					}

				}

			}

		}

		/// <summary>
		/// Captures the commodity, code and view-message sink so that navigation to the order list
		/// can be deferred behind a unit-to-unit callback. Invoke passes all three to
		/// navToOrderList.
		/// </summary>
		[Serializable]
		internal sealed class NavigateToOrderListClosure : FSharpFunc<Unit, Unit> {
			public BaseDef.Commodity com;

			public string code;

			public FSharpFunc<ViewMessage, Unit> vMsgF;
			[System.Diagnostics.DebuggerNonUserCode]
			internal NavigateToOrderListClosure(BaseDef.Commodity com, string code, FSharpFunc<ViewMessage, Unit> vMsgF) {
				this.com = com;
				this.code = code;
				this.vMsgF = vMsgF;
			}

			public override Unit Invoke(Unit unitVar0) {
				return navToOrderList<Unit>(this.com, this.code, this.vMsgF);

			}

		}

		/// <summary>
		/// Unit callback that, when invoked, sends VMPopToRoot through the captured view-message
		/// sink.
		/// </summary>
		[Serializable]
		internal sealed class ContinueAction : FSharpFunc<Unit, Unit> {
			public FSharpFunc<ViewMessage, Unit> vMsgF;
			[System.Diagnostics.DebuggerNonUserCode]
			internal ContinueAction(FSharpFunc<ViewMessage, Unit> vMsgF) {
				this.vMsgF = vMsgF;
			}

			public override Unit Invoke(Unit unitVar0) {
				return this.vMsgF.Invoke(ViewMessage.VMPopToRoot);

			}

		}

		/// <summary>
		/// Unit callback that, when invoked, sends VMClosePopup through the captured view-message
		/// sink.
		/// </summary>
		[Serializable]
		internal sealed class CloseAction : FSharpFunc<Unit, Unit> {
			public FSharpFunc<ViewMessage, Unit> vMsgF;
			[System.Diagnostics.DebuggerNonUserCode]
			internal CloseAction(FSharpFunc<ViewMessage, Unit> vMsgF) {
				this.vMsgF = vMsgF;
			}

			public override Unit Invoke(Unit unitVar0) {
				return this.vMsgF.Invoke(ViewMessage.VMClosePopup);

			}

		}

		/// <summary>
		/// Holds a message and a side for a deferred notification.
		/// </summary>
		[Serializable]
		internal sealed class DirectSideAction : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public string msg;

			public BaseDef.Side side;
			[System.Diagnostics.DebuggerNonUserCode]
			internal DirectSideAction(string msg, BaseDef.Side side) {
				this.msg = msg;
				this.side = side;
			}

			/// <summary>
			/// The notification is posted when Invoke runs, not when the returned async runs; the
			/// returned Zero async only completes with unit.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar) {
				Notify.notify(this.msg, NotifyType.NewNTSide(this.side));
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

			}

		}

		/// <summary>
		/// Continuation that finishes an activation at once with unit; F# represents the Unit value
		/// as null here.
		/// </summary>
		[Serializable]
		internal sealed class UnitSuccessContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal UnitSuccessContinuation() {
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}
		/// <summary>
		/// Binder used after the alert in ErrorAlertHandler's not-read-doc branch, so that branch's
		/// workflow ends with unit once the alert's async completes.
		/// </summary>
		[Serializable]
		internal sealed class UnitSuccessAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal UnitSuccessAsyncFactory() {
			}

			public override FSharpAsync<Unit> Invoke(Unit _arg1) {
				return AsyncPrimitives.MakeAsync<Unit>(new OrderUtil.UnitSuccessContinuation());

			}

		}
		/// <summary>
		/// Runs computation and then feeds its unit result to binder, so the binder's async decides
		/// when the whole step finishes.
		/// </summary>
		[Serializable]
		internal sealed class UnitBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			[System.Diagnostics.DebuggerNonUserCode]
			internal UnitBindContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);

			}
		}


		/// <summary>
		/// Same immediate unit completion as UnitSuccessContinuation, used by the generic alert
		/// path.
		/// </summary>
		[Serializable]
		internal sealed class UnitSuccessFinisher : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal UnitSuccessFinisher() {
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return ctxt.OnSuccess(null);
			}
		}
		/// <summary>
		/// Binder for the generic alert branch; it ends the workflow with unit after the alert
		/// completes.
		/// </summary>
		[Serializable]
		internal sealed class UnitSuccessAsyncStarter : FSharpFunc<Unit, FSharpAsync<Unit>> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal UnitSuccessAsyncStarter() {
			}

			public override FSharpAsync<Unit> Invoke(Unit _arg2) {
				return AsyncPrimitives.MakeAsync<Unit>(new OrderUtil.UnitSuccessFinisher());

			}

		}
		/// <summary>
		/// Sequences the generic alert's async before its unit binder, in the same way as
		/// UnitBindContinuation.
		/// </summary>
		[Serializable]
		internal sealed class BindUnitAfterAlertContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
			[System.Diagnostics.DebuggerNonUserCode]
			internal BindUnitAfterAlertContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
			}
		}

		/// <summary>
		/// Picks which user-facing reaction an order error gets, based on the captured error value.
		/// </summary>
		[Serializable]
		internal sealed class ErrorAlertHandler : FSharpFunc<Unit, FSharpAsync<Unit>> {
			public OrderUtil.ORErrorValue errorValue;
			[System.Diagnostics.DebuggerNonUserCode]
			internal ErrorAlertHandler(OrderUtil.ORErrorValue errorValue) {
				this.errorValue = errorValue;
			}

			public override FSharpAsync<Unit> Invoke(Unit unitVar) {
				var unAuthError = this.errorValue.unAuthError;
				var error = this.errorValue.resultText;
				// Errors flagged as unauthorized produce no alert from this handler and return an
				// already-completed async.
				if (unAuthError) {
					return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}

				// Exact string match against two result codes; these get a dedicated alert from
				// ModelCommonUtil instead of the error's message text.
				var isNotReadDoc = string.Equals(error, "10024") || string.Equals(error, "10023");
				if (isNotReadDoc) {
					return AsyncPrimitives.MakeAsync<Unit>(new OrderUtil.UnitBindContinuation(ModelCommonUtil.showNotReadDocAlert(), new OrderUtil.UnitSuccessAsyncFactory()));
				}

				// Any other error shows its messageText with a single OK button, and the workflow
				// completes after that alert's async completes.
				var alert = ViewInteraction.showAlert(this.errorValue.messageText, "OK");
				var binder = new OrderUtil.UnitSuccessAsyncStarter();
				return AsyncPrimitives.MakeAsync<Unit>(new OrderUtil.BindUnitAfterAlertContinuation(alert, binder));

			}

		}

		/// <summary>
		/// Continuation that completes a bool activation at once with true.
		/// </summary>
		[Serializable]
		internal sealed class TrueSuccessContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal TrueSuccessContinuation() {
			}

			public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
				return ctxt.OnSuccess(true);
			}
		}

		/// <summary>
		/// Binder for the success branch of OrderResultHandler, making the overall result true
		/// after afterOrdAction's async finishes.
		/// </summary>
		[Serializable]
		internal sealed class TrueAsyncFactory : FSharpFunc<Unit, FSharpAsync<bool>> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal TrueAsyncFactory() {
			}

			public override FSharpAsync<bool> Invoke(Unit _arg3) {
				return AsyncPrimitives.MakeAsync<bool>(new OrderUtil.TrueSuccessContinuation());

			}

		}

		/// <summary>
		/// Runs a unit computation and then the bool binder, so the binder's value becomes the
		/// result of the whole step.
		/// </summary>
		[Serializable]
		internal sealed class BindUnitToBoolAsync : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<bool>> binder;
			[System.Diagnostics.DebuggerNonUserCode]
			internal BindUnitToBoolAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder) {
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
				return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation, this.binder);
			}
		}

		/// <summary>
		/// Continuation that completes a bool activation at once with false.
		/// </summary>
		[Serializable]
		internal sealed class FalseSuccessContinuation : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal FalseSuccessContinuation() {
			}

			public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
				return ctxt.OnSuccess(false);
			}
		}

		/// <summary>
		/// Binder for the error branch of OrderResultHandler, making the overall result false after
		/// handleOrdErr's async finishes.
		/// </summary>
		[Serializable]
		internal sealed class FalseAsyncFactory : FSharpFunc<Unit, FSharpAsync<bool>> {
			[System.Diagnostics.DebuggerNonUserCode]
			internal FalseAsyncFactory() {
			}

			public override FSharpAsync<bool> Invoke(Unit _arg2) {
				return AsyncPrimitives.MakeAsync<bool>(new OrderUtil.FalseSuccessContinuation());

			}

		}

		/// <summary>
		/// Same unit-then-bool sequencing as BindUnitToBoolAsync, used on the error branch.
		/// </summary>
		[Serializable]
		internal sealed class BindBoolResultAsync : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<bool>> binder;
			[System.Diagnostics.DebuggerNonUserCode]
			internal BindBoolResultAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<bool>> binder) {
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
				return AsyncPrimitives.Bind<bool, Unit>(ctxt, this.computation, this.binder);
			}
		}

		/// <summary>
		/// Captures the commodity, order source, view-message sink and order so that the result of
		/// an order request can be handled once it arrives.
		/// </summary>
		[Serializable]
		internal sealed class OrderResultHandler : FSharpFunc<ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>, FSharpAsync<bool>> {
			public BaseDef.Commodity com;

			public OrderSrc oSrc;

			public FSharpFunc<ViewMessage, Unit> vMsgF;

			public OrderUtil.Order order;
			[System.Diagnostics.DebuggerNonUserCode]
			internal OrderResultHandler(
				BaseDef.Commodity com
			  , OrderSrc oSrc
			  , FSharpFunc<ViewMessage, Unit> vMsgF
			  , OrderUtil.Order order
			) {
				this.com = com;
				this.oSrc = oSrc;
				this.vMsgF = vMsgF;
				this.order = order;
			}

			/// <summary>
			/// Maps an order result to a bool async, true for success and false for error. The side
			/// effects of each branch run before that value is produced.
			/// </summary>
			public override FSharpAsync<bool> Invoke(ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue> _arg1) {
				logF.Invoke(LogType.LTINFO, "doOrdered-----");
				ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue> matchValue = _arg1;
				// On success, afterOrdAction receives the commodity, the order's symbol2, a fixed
				// label string, the order source, true and the view sink. Only after its async
				// completes does the result become true.
				if (matchValue is ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>.ERSuccess) {
					return AsyncPrimitives.MakeAsync<bool>(new OrderUtil.BindUnitToBoolAsync(afterOrdAction(this.com, this.order.symbol2, "注文", this.oSrc, true, this.vMsgF), new OrderUtil.TrueAsyncFactory()));

				} else {
					// The else branch takes the ERError case and hands its item to handleOrdErr,
					// then yields false once that async completes.
					var erError = matchValue as ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>.ERError;
					var oMError = erError.item;
					return AsyncPrimitives.MakeAsync<bool>(new OrderUtil.BindBoolResultAsync(handleOrdErr(oMError), new OrderUtil.FalseAsyncFactory()));

				}

			}

		}

		/// <summary>
		/// Top of the chain: awaits the order request's async result and then passes it to a
		/// binder, such as OrderResultHandler, that returns the final bool async.
		/// </summary>
		[Serializable]
		internal sealed class OrderResultBindAsync : FSharpFunc<AsyncActivation<bool>, AsyncReturn> {
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>> computation;

			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public FSharpFunc<ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>, FSharpAsync<bool>> binder;
			[System.Diagnostics.DebuggerNonUserCode]
			internal OrderResultBindAsync(FSharpAsync<ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>> computation, FSharpFunc<ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>, FSharpAsync<bool>> binder) {
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) {
				return AsyncPrimitives.Bind<bool, ExecResult<OrderUtil.ORSuccessValue, OrderUtil.ORErrorValue>>(ctxt, this.computation, this.binder);
			}
		}

	}

}
