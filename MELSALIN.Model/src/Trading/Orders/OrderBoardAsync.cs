/*
 * Builds a JSON parser for an order symbol as a chain of continuation objects. Each step receives
 * the value just parsed, keeps it with the earlier values and binds the next field parser through
 * JsonParseUtil.jparser. The chain starts from the parsed symbol info and exchange pairs, then
 * reads ExpireDay, SecurityType, CashSymbol, the decimal pair from pLimitParser, the four flags
 * from marginParser and the margin terms; the last step returns all of them in one tuple. The
 * other classes are callbacks bound to an OrderFullBoardVM: they restart it, clear its saved info,
 * push a settings view, check account settings, run its afterF, or fire its restart event twice
 * with a one-second wait.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System;
using System.Diagnostics;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.OrderUtil;
using MC = MELSALIN.Model.ModelCommonUtil;
using OU = MELSALIN.Model.OrderUtil;
using JPU = MELSALIN.Model.JsonParseUtil;
using MELSALIN.Model;
using MELSALIN.Common;
using CU = MELSALIN.Common.CommonUtil;

namespace Trading.Orders
{
	internal static partial class OrderBoardAsync
	{
		/// <summary>
		/// Last step of the chain: it receives the margin term pair from mrgnTTsParser and wraps
		/// every collected value in jparser.Return.
		/// </summary>
		[Serializable]
		internal sealed class MrgnTTsReturnStep : FSharpFunc<Tuple<MarginTerm[], MarginTerm[]>, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			/// <summary>
			/// Values gathered by earlier steps; each step passes them on to the next object so the
			/// final tuple can be built.
			/// </summary>
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			/// <summary>
			/// DebuggerBrowsable only hides the field from debugger views and has no effect on
			/// parsing.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int expireDay;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public SecT securityType;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool cashSymbol;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Tuple<decimal, decimal> priceLimits;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Tuple<bool, bool, bool, bool> marginFlags;

			[DebuggerNonUserCode]
			internal MrgnTTsReturnStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos, int expireDay, SecT securityType, bool cashSymbol, Tuple<decimal, decimal> priceLimits, Tuple<bool, bool, bool, bool> marginFlags)
			{
				this.info = info;
				this.exInfos = exInfos;
				this.expireDay = expireDay;
				this.securityType = securityType;
				this.cashSymbol = cashSymbol;
				this.priceLimits = priceLimits;
				this.marginFlags = marginFlags;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(Tuple<MarginTerm[], MarginTerm[]> marginTerms)
			{
				// Element order differs from parse order: expireDay comes before exInfos, and
				// cashSymbol before securityType, so code reading the result must index by this
				// layout. The eighth type argument of a System.Tuple must itself be a tuple, so
				// the margin term pair is wrapped in a one-element Tuple and is reached as
				// Rest.Item1.
				return JsonParseUtil.jparser.Return(new Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>(info, expireDay, exInfos, cashSymbol, securityType, priceLimits, marginFlags, new Tuple<Tuple<MarginTerm[], MarginTerm[]>>(marginTerms)));
			}
		}

		/// <summary>
		/// Receives the four booleans from marginParser as marginFlags and binds
		/// ModelCommonUtil.mrgnTTsParser, sending its result to MrgnTTsReturnStep along with every
		/// value held so far.
		/// </summary>
		[Serializable]
		internal sealed class FlagsMrgnTTsStep : FSharpFunc<Tuple<bool, bool, bool, bool>, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int expireDay;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public SecT securityType;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool cashSymbol;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Tuple<decimal, decimal> priceLimits;

			[DebuggerNonUserCode]
			internal FlagsMrgnTTsStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos, int expireDay, SecT securityType, bool cashSymbol, Tuple<decimal, decimal> priceLimits)
			{
				this.info = info;
				this.exInfos = exInfos;
				this.expireDay = expireDay;
				this.securityType = securityType;
				this.cashSymbol = cashSymbol;
				this.priceLimits = priceLimits;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(Tuple<bool, bool, bool, bool> marginFlags)
			{
				return JsonParseUtil.jparser.Bind(ModelCommonUtil.mrgnTTsParser, new MrgnTTsReturnStep(info, exInfos, expireDay, securityType, cashSymbol, priceLimits, marginFlags));
			}
		}

		/// <summary>
		/// Receives the decimal pair from pLimitParser, stored as priceLimits, and binds
		/// OrderUtil.marginParser, whose four-boolean result goes to FlagsMrgnTTsStep.
		/// </summary>
		[Serializable]
		internal sealed class MarginPairStep : FSharpFunc<Tuple<decimal, decimal>, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int expireDay;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public SecT securityType;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool cashSymbol;

			[DebuggerNonUserCode]
			internal MarginPairStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos, int expireDay, SecT securityType, bool cashSymbol)
			{
				this.info = info;
				this.exInfos = exInfos;
				this.expireDay = expireDay;
				this.securityType = securityType;
				this.cashSymbol = cashSymbol;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(Tuple<decimal, decimal> priceLimits)
			{
				return JsonParseUtil.jparser.Bind(OrderUtil.marginParser, new FlagsMrgnTTsStep(info, exInfos, expireDay, securityType, cashSymbol, priceLimits));
			}
		}

		/// <summary>
		/// Receives the CashSymbol boolean and binds OrderUtil.pLimitParser; the decimal pair it
		/// yields goes to MarginPairStep.
		/// </summary>
		[Serializable]
		internal sealed class PLimitFlagStep : FSharpFunc<bool, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int expireDay;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public SecT securityType;

			[DebuggerNonUserCode]
			internal PLimitFlagStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos, int expireDay, SecT securityType)
			{
				this.info = info;
				this.exInfos = exInfos;
				this.expireDay = expireDay;
				this.securityType = securityType;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(bool cashSymbol)
			{
				// The cashSymbol value is placed in the next step's constructor here, after
				// securityType, which matches that constructor's parameter order.
				return JsonParseUtil.jparser.Bind(OrderUtil.pLimitParser, new MarginPairStep(info, exInfos, expireDay, securityType, cashSymbol));
			}
		}

		/// <summary>
		/// Receives the parsed security type and binds a parser for the CashSymbol field, converted
		/// with JTokenToBool.
		/// </summary>
		[Serializable]
		internal sealed class SecTypeStep : FSharpFunc<SecT, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int expireDay;

			[DebuggerNonUserCode]
			internal SecTypeStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos, int expireDay)
			{
				this.info = info;
				this.exInfos = exInfos;
				this.expireDay = expireDay;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(SecT securityType)
			{
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<bool>("CashSymbol", new JTokenToBool()), new PLimitFlagStep(info, exInfos, expireDay, securityType));
			}
		}

		/// <summary>
		/// Receives the expiry day and binds a parser for the SecurityType field, converted by
		/// RepUtil.JTokenToSecurityType.
		/// </summary>
		[Serializable]
		internal sealed class ExpireDayStep : FSharpFunc<int, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			public OrderSymbolInfo2 info;

			public Tuple<string, ExchangeCode>[] exInfos;

			[DebuggerNonUserCode]
			internal ExpireDayStep(OrderSymbolInfo2 info, Tuple<string, ExchangeCode>[] exInfos)
			{
				this.info = info;
				this.exInfos = exInfos;
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(int expireDay)
			{
				return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<SecT>("SecurityType", new RepUtil.JTokenToSecurityType()), new SecTypeStep(info, exInfos, expireDay));
			}
		}

		/// <summary>
		/// Start of the chain: it takes an already parsed pair of symbol info and exchange pairs,
		/// so it is bound after a parser that yields that pair, and it holds no state of its own.
		/// </summary>
		[Serializable]
		internal sealed class OrderSymbolParseStep : FSharpFunc<Tuple<OrderSymbolInfo2, Tuple<string, ExchangeCode>[]>, JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>>>
		{
			[DebuggerNonUserCode]
			internal OrderSymbolParseStep()
			{
			}

			public override JsonParser<Tuple<OrderSymbolInfo2, int, Tuple<string, ExchangeCode>[], bool, SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<MarginTerm[], MarginTerm[]>>>> Invoke(Tuple<OrderSymbolInfo2, Tuple<string, ExchangeCode>[]> parsed)
			{
				// The pair is split here so both parts can travel through the later steps as
				// separate fields.
				OrderSymbolInfo2 info = parsed.Item1;
				Tuple<string, ExchangeCode>[] exInfos = parsed.Item2;
				// ExpireDay is read with JTokenToInt and combined with the value 1 through
				// JsonParseUtil's <|> operator, applied by InvokeFast as a curried two-argument
				// call; the resulting int is handed to ExpireDayStep.
				return JsonParseUtil.jparser.Bind(FSharpFunc<JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), JsonParseUtil.atAs<int>("ExpireDay", new JTokenToInt()), 1), new ExpireDayStep(info, exInfos));
			}
		}

		[Serializable]
		internal sealed class RestartOnObjectHandler : FSharpFunc<object, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(object sender)
			{
				@this.restartReq();
				// F# unit is represented as null in compiled code, so returning null is the unit
				// result.
				return null;
			}
		}

		[Serializable]
		internal sealed class ShowSettingsNavHandler : FSharpFunc<object, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(object sender)
			{
				// Wraps a new SettingVM in a navigation push message and hands it to the board's
				// postVMsg; the unit from that call becomes this handler's result.
				return @this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new MELSALIN.Model.SettingUtil.SettingVM()));
			}
		}

		/// <summary>
		/// Unit-argument form of the restart callback, for callers that pass unit instead of an
		/// event sender.
		/// </summary>
		[Serializable]
		internal sealed class RestartOnUnitHandler : FSharpFunc<Unit, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(Unit unit)
			{
				@this.restartReq();
				return null;
			}
		}

		[Serializable]
		internal sealed class ResetOsInfoHandler : FSharpFunc<Unit, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(Unit unit)
			{
				// Both fields change before restartReq, so any code it runs reads the cleared info
				// and the true flag.
				@this._osInfoOpt = null;
				@this._overWrapSub.Value = true;
				@this.restartReq();
				return null;
			}
		}

		/// <summary>
		/// Does the same as RestartOnUnitHandler: calls restartReq and returns unit.
		/// </summary>
		[Serializable]
		internal sealed class RestartOnUnitArgHandler : FSharpFunc<Unit, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(Unit unit)
			{
				@this.restartReq();
				return null;
			}
		}

		[Serializable]
		internal sealed partial class RestartEventAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			internal RestartEventAsync(OrderFullBoardVM @this)
			{
			    this.@this = @this;
			}

			/// <summary>
			/// Fires restartReqEvt with a null argument during Invoke itself, before the returned
			/// async runs, and returns an empty async that completes at once.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unit)
			{
				@this.restartReqEvt.Trigger(null);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Body of an async built by AsyncPrimitives.MakeAsync: once started with an activation
		/// context, it runs computation, passes its unit result to binder and continues with the
		/// async that binder returns.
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

			/// <summary>
			/// The activation context carries the continuations, so cancellation and errors from
			/// either part flow through AsyncPrimitives.Bind.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind(ctxt, computation, binder);
			}
		}

		[Serializable]
		internal sealed class RestartThenSleepAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			internal RestartThenSleepAsync(OrderFullBoardVM @this)
			{
			    this.@this = @this;
			}

			public override FSharpAsync<Unit> Invoke(Unit unit)
			{
				// The first trigger happens at Invoke time, not when the returned async is
				// started.
				@this.restartReqEvt.Trigger(null);
				// FSharpAsync.Sleep takes milliseconds, so the second trigger comes at least one
				// second after the async starts.
				FSharpAsync<Unit> computation = FSharpAsync.Sleep(1000);
				FSharpFunc<Unit, FSharpAsync<Unit>> binder = new RestartEventAsync(@this);
				// Nothing inside the returned async runs until it is started; if it is never
				// started, only the first trigger takes place.
				return AsyncPrimitives.MakeAsync(new AsyncBindStep(computation, binder));
			}
		}

		/// <summary>
		/// Account validation for one order side: for each account attribute passed in, it runs
		/// OrderUtil.settingValChk with the board's commodity, margin, omit-confirm and user
		/// setting values.
		/// </summary>
		[Serializable]
		internal sealed class AccountCheckFunc : FSharpFunc<AccAttr, CU.Check<AccountType>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public Side side;

			/// <summary>
			/// Passed unchanged to settingValChk as its sixth argument.
			/// </summary>
			public bool useSetAccTOnGenSellOrSinHensai;

			internal AccountCheckFunc(OrderFullBoardVM @this, Side side, bool useSetAccTOnGenSellOrSinHensai)
			{
			    this.@this = @this;
			    this.side = side;
			    this.useSetAccTOnGenSellOrSinHensai = useSetAccTOnGenSellOrSinHensai;
			}

			public override CU.Check<AccountType> Invoke(AccAttr accAttr)
			{
				// Board values are read at call time, not at construction, so a check made later
				// sees any setting changed since this object was built; the last argument is
				// always false.
				return OU.settingValChk(@this.Commodity, @this._cMrgnSub.Value, side, accAttr, @this._omitConfirmSub.Value, useSetAccTOnGenSellOrSinHensai, @this._setMgr.UserSetting, false);
			}
		}

		[Serializable]
		internal sealed class AfterFHandler : FSharpFunc<Unit, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderFullBoardVM @this;

			public override Unit Invoke(Unit unit)
			{
				@this.afterF();
				return null;
			}
		}
	}
}
