/*
 * Supports a panel that changes an existing order. It holds ordering, hashing and equality helpers
 * for RepTrgOrdCond, JSON parsers built once in the static constructor, adapters that expose a
 * Subject's Changed event as an F# event, and the async steps that load the panel and submit a
 * replacement. RepInfoLoadAsync parses the response only while the panel's _rInfoOpt is None,
 * fills the panel's subjects from the parsed RepPanelInfo, and then sets the rate option.
 * Submitting runs OrderingAsyncWorkflow, then OrderingNavAsync, then ReplaceFlowAsync, which
 * builds the Replace in BuildReplaceWithSj and passes it to ConfirmOrReplaceAsync. _orderingSub is
 * raised for the whole submit and cleared in a finally step. Most nested classes keep the
 * ReplacePanelVM in a field named @this and work on its subjects and methods, so all state lives
 * on the panel and none is owned here.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.OrderUtil;
using static MELSALIN.Model.RepUtil;
using static MELSALIN.Model.Setting;

namespace Trading.Orders
{
	internal static partial class ReplaceOrderHelpers
	{
		/// <summary>
		/// Set form of RepUtil.CantChangeSJList, filled by the static constructor; being a set,
		/// duplicates in the source list collapse and lookups go by DiagnosticCode comparison.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpSet<DiagnosticCode> LusSjSet;

		/// <summary>
		/// Four codes in cons order: CodeE0003, CodeE0006, CodeD0003, CodeC0000; the static
		/// constructor fills it before any member of this class is used.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<DiagnosticCode> SjListBase;

		/// <summary>
		/// Set form of RepUtil.CantChangeNumList, built in the static constructor in the same way
		/// as LusSjSet.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpSet<DiagnosticCode> LutSjSet;

		/// <summary>
		/// Seven codes in cons order: CodeE0005, CodeD0005, CodeE0007, CodeD0007, CodeC0000,
		/// CodeE0009, CodeE0011; CodeC0000 appears in both this list and SjListBase.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<DiagnosticCode> SjListExtended;

		/// <summary>
		/// Turns a JSON object into a RepTrgOrdCond by first reading its "OrdCondition" member as a
		/// string and then handing that string to RepUtil.OrdTypeParser.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly JsonParser<RepTrgOrdCond> OrdConditionParser;

		/// <summary>
		/// Reads the integer "Result" member and lets RepUtil.ResultSelector decide whether a
		/// success or an error ResultCommon follows.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly JsonParser<ResultCommon<RepPanelInfo, string>> ResultPanelInfoParser;

		/// <summary>
		/// Runs OrderUtil.info_ExParser for the symbol info and feeds its OrderSymbolInfo2 into
		/// RepUtil.ExpireDayCaptionStep to get the RepPanelInfo.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly JsonParser<RepPanelInfo> PanelInfoParser;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int Counter;

		/// <summary>
		/// Orders two conditions by trgPrice, then trgPriceUnit, trgSign and afterOrdCondS, and
		/// last by afterPriceT; the first key that differs decides and the Unit argument is
		/// ignored. The string keys use string.CompareOrdinal, so null sorts before any string and
		/// digits compare as characters. For example, trgPrice "100" against "99" is negative at
		/// the first key because '1' is below '9', even though 100 is the larger number.
		/// </summary>
		internal static int CompareOrdCondWithPrice(RepTrgOrdCond @this, RepTrgOrdCond obj, Unit unitVar)
		{
			int num = string.CompareOrdinal(@this.trgPrice, obj.trgPrice);
			int result;
			// A negative result is returned as it is. The following num <= 0 branch can only be
			// reached when the keys are equal, so only a tie moves on to the next key.
			if (num < 0)
			{
				result = num;
			}
			else if (num <= 0)
			{
				int num2 = string.CompareOrdinal(@this.trgPriceUnit, obj.trgPriceUnit);
				if (num2 < 0)
				{
					result = num2;
				}
				else if (num2 <= 0)
				{
					int num3 = string.CompareOrdinal(@this.trgSign, obj.trgSign);
					if (num3 < 0)
					{
						result = num3;
					}
					else if (num3 <= 0)
					{
						int num4 = string.CompareOrdinal(@this.afterOrdCondS, obj.afterOrdCondS);
						if (num4 < 0)
						{
							result = num4;
						}
						else if (num4 <= 0)
						{
							// afterPriceT is compared with PriceT's own < and > operators, which
							// reduces the last step to -1, 0 or 1 rather than an ordinal
							// difference.
							PriceT b = @this.afterPriceT;
							PriceT priceT = obj.afterPriceT;
							if (b < priceT)
							{
								result = -1;
							}
							else
							{
								result = ((b > priceT) ? 1 : 0);
							}
						}
						else
						{
							result = num4;
						}
					}
					else
					{
						result = num3;
					}
				}
				else
				{
					result = num2;
				}
			}
			else
			{
				result = num;
			}
			return result;
		}

		/// <summary>
		/// Continues an earlier comparison result n. Only a positive n is returned unchanged. When
		/// n is zero or negative, the result comes from ordPriceUnit, ordSession, trgType and
		/// trgElem, and then from the price keys of CompareOrdCondWithPrice. So with n = -2 and
		/// ordPriceUnit "A" against "B", the result is the ordinal difference of "A" and "B", not
		/// -2.
		/// </summary>
		internal static int CompareOrdCondWithSeq(RepTrgOrdCond @this, RepTrgOrdCond obj, int n, Unit unitVar)
		{
			int result;
			if (n > 0)
			{
				result = n;
			}
			else
			{
				// Ordinal string comparison again: a null ordPriceUnit sorts before any non-null
				// value, and two nulls tie and fall through to ordSession.
				int num = string.CompareOrdinal(@this.ordPriceUnit, obj.ordPriceUnit);
				if (num < 0)
				{
					result = num;
				}
				else if (num <= 0)
				{
					int num2 = string.CompareOrdinal(@this.ordSession, obj.ordSession);
					if (num2 < 0)
					{
						result = num2;
					}
					else if (num2 <= 0)
					{
						int num3 = string.CompareOrdinal(@this.trgType, obj.trgType);
						if (num3 < 0)
						{
							result = num3;
						}
						else if (num3 <= 0)
						{
							int num4 = string.CompareOrdinal(@this.trgElem, obj.trgElem);
							if (num4 < 0)
							{
								result = num4;
							}
							else if (num4 <= 0)
							{
								// The four order and trigger keys all tie, so the price keys and
								// afterPriceT settle the order.
								result = ReplaceOrderHelpers.CompareOrdCondWithPrice(@this, obj, null);
							}
							else
							{
								result = num4;
							}
						}
						else
						{
							result = num3;
						}
					}
					else
					{
						result = num2;
					}
				}
				else
				{
					result = num;
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same key order and tie handling as CompareOrdCondWithPrice: trgPrice,
		/// trgPriceUnit, trgSign and afterOrdCondS ordinally, then afterPriceT. For two given
		/// conditions both methods return the same value, and the Unit argument is unused.
		/// </summary>
		internal static int CompareOrdCondOrdinal(RepTrgOrdCond @this, RepTrgOrdCond objTemp, Unit unitVar)
		{
			int num = string.CompareOrdinal(@this.trgPrice, objTemp.trgPrice);
			int result;
			if (num < 0)
			{
				result = num;
			}
			else if (num <= 0)
			{
				int num2 = string.CompareOrdinal(@this.trgPriceUnit, objTemp.trgPriceUnit);
				if (num2 < 0)
				{
					result = num2;
				}
				else if (num2 <= 0)
				{
					int num3 = string.CompareOrdinal(@this.trgSign, objTemp.trgSign);
					if (num3 < 0)
					{
						result = num3;
					}
					else if (num3 <= 0)
					{
						int num4 = string.CompareOrdinal(@this.afterOrdCondS, objTemp.afterOrdCondS);
						if (num4 < 0)
						{
							result = num4;
						}
						else if (num4 <= 0)
						{
							// Example: afterPriceT 5 against 7 gives -1 and 7 against 5 gives 1.
							// Equal prices give 0, and then the two conditions tie on every key
							// read here.
							PriceT b = @this.afterPriceT;
							PriceT priceT = objTemp.afterPriceT;
							int result2;
							if (b < priceT)
							{
								result2 = -1;
							}
							else if (b > priceT)
							{
								result2 = 1;
							}
							else
							{
								result2 = 0;
							}
							result = result2;
						}
						else
						{
							result = num4;
						}
					}
					else
					{
						result = num3;
					}
				}
				else
				{
					result = num2;
				}
			}
			else
			{
				result = num;
			}
			return result;
		}

		/// <summary>
		/// Works like CompareOrdCondWithSeq: a positive n returns at once, and otherwise
		/// ordPriceUnit, ordSession, trgType and trgElem are compared before CompareOrdCondOrdinal
		/// settles the remaining keys.
		/// </summary>
		internal static int CompareOrdCondSeqOrdinal(RepTrgOrdCond @this, RepTrgOrdCond objTemp, int n, Unit unitVar)
		{
			int result;
			if (n > 0)
			{
				result = n;
			}
			else
			{
				int num = string.CompareOrdinal(@this.ordPriceUnit, objTemp.ordPriceUnit);
				if (num < 0)
				{
					result = num;
				}
				else if (num <= 0)
				{
					int num2 = string.CompareOrdinal(@this.ordSession, objTemp.ordSession);
					if (num2 < 0)
					{
						result = num2;
					}
					else if (num2 <= 0)
					{
						int num3 = string.CompareOrdinal(@this.trgType, objTemp.trgType);
						if (num3 < 0)
						{
							result = num3;
						}
						else if (num3 <= 0)
						{
							int num4 = string.CompareOrdinal(@this.trgElem, objTemp.trgElem);
							if (num4 < 0)
							{
								result = num4;
							}
							else if (num4 <= 0)
							{
								result = ReplaceOrderHelpers.CompareOrdCondOrdinal(@this, objTemp, null);
							}
							else
							{
								result = num4;
							}
						}
						else
						{
							result = num3;
						}
					}
					else
					{
						result = num2;
					}
				}
				else
				{
					result = num;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a hash by folding, in a fixed order, afterPriceT and then ten string fields into
		/// one running int. Each step is num = C + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt;
		/// 2)), where C is the same constant every time and a null string counts as 0. C#
		/// arithmetic is unchecked by default, so overflow wraps instead of throwing. The Unit
		/// argument is ignored.
		/// </summary>
		internal static int HashOrdCond(RepTrgOrdCond @this, Unit unitVar)
		{
			int num = 0;
			// Example of the first step: num starts at 0, so with afterPriceT cast to 5 it becomes
			// -1640531527 + 5 = -1640531522. Each later field shifts that value left by 6 and
			// right by 2 before adding its own hash.
			num = -1640531527 + ((int)@this.afterPriceT + (num << 6) + (num >> 2));
			int num2 = -1640531527;
			string text = @this.afterOrdCondS;
			int num3;
			// A null field adds 0 rather than calling GetHashCode, so a null field and a field
			// whose string hash happens to be 0 affect the result in the same way.
			if (text != null)
			{
				// string.GetHashCode can differ between processes on .NET Core, so these hash
				// values should only be compared within one run.
				num3 = text.GetHashCode();
			}
			else
			{
				num3 = 0;
			}
			num = num2 + (num3 + (num << 6) + (num >> 2));
			int num4 = -1640531527;
			text = @this.trgSign;
			int num5;
			if (text != null)
			{
				num5 = text.GetHashCode();
			}
			else
			{
				num5 = 0;
			}
			num = num4 + (num5 + (num << 6) + (num >> 2));
			int num6 = -1640531527;
			text = @this.trgPriceUnit;
			int num7;
			if (text != null)
			{
				num7 = text.GetHashCode();
			}
			else
			{
				num7 = 0;
			}
			num = num6 + (num7 + (num << 6) + (num >> 2));
			int num8 = -1640531527;
			text = @this.trgPrice;
			int num9;
			if (text != null)
			{
				num9 = text.GetHashCode();
			}
			else
			{
				num9 = 0;
			}
			num = num8 + (num9 + (num << 6) + (num >> 2));
			int num10 = -1640531527;
			text = @this.trgElem;
			int num11;
			if (text != null)
			{
				num11 = text.GetHashCode();
			}
			else
			{
				num11 = 0;
			}
			num = num10 + (num11 + (num << 6) + (num >> 2));
			int num12 = -1640531527;
			text = @this.trgType;
			int num13;
			if (text != null)
			{
				num13 = text.GetHashCode();
			}
			else
			{
				num13 = 0;
			}
			num = num12 + (num13 + (num << 6) + (num >> 2));
			int num14 = -1640531527;
			text = @this.ordSession;
			int num15;
			if (text != null)
			{
				num15 = text.GetHashCode();
			}
			else
			{
				num15 = 0;
			}
			num = num14 + (num15 + (num << 6) + (num >> 2));
			int num16 = -1640531527;
			text = @this.ordPriceUnit;
			int num17;
			if (text != null)
			{
				num17 = text.GetHashCode();
			}
			else
			{
				num17 = 0;
			}
			num = num16 + (num17 + (num << 6) + (num >> 2));
			int num18 = -1640531527;
			// The last three fields folded in are ordPrice, ordType and ordCondS. Reordering any
			// step changes every resulting hash.
			text = @this.ordPrice;
			int num19;
			if (text != null)
			{
				num19 = text.GetHashCode();
			}
			else
			{
				num19 = 0;
			}
			num = num18 + (num19 + (num << 6) + (num >> 2));
			int num20 = -1640531527;
			text = @this.ordType;
			int num21;
			if (text != null)
			{
				num21 = text.GetHashCode();
			}
			else
			{
				num21 = 0;
			}
			num = num20 + (num21 + (num << 6) + (num >> 2));
			int num22 = -1640531527;
			text = @this.ordCondS;
			int num23;
			if (text != null)
			{
				num23 = text.GetHashCode();
			}
			else
			{
				num23 = 0;
			}
			return num22 + (num23 + (num << 6) + (num >> 2));
		}

		/// <summary>
		/// Returns true only when ordPriceUnit, ordSession, trgType, trgElem, trgPrice,
		/// trgPriceUnit, trgSign and afterOrdCondS are all equal by string.Equals and afterPriceT
		/// matches by ==. It stops at the first mismatch. Two nulls count as equal, but null and ""
		/// do not.
		/// </summary>
		internal static bool EqualsOrdCondAll(RepTrgOrdCond @this, RepTrgOrdCond that, Unit unitVar)
		{
			bool result;
			if (string.Equals(@this.ordPriceUnit, that.ordPriceUnit))
			{
				if (string.Equals(@this.ordSession, that.ordSession))
				{
					if (string.Equals(@this.trgType, that.trgType))
					{
						if (string.Equals(@this.trgElem, that.trgElem))
						{
							if (string.Equals(@this.trgPrice, that.trgPrice))
							{
								if (string.Equals(@this.trgPriceUnit, that.trgPriceUnit))
								{
									if (string.Equals(@this.trgSign, that.trgSign))
									{
										if (string.Equals(@this.afterOrdCondS, that.afterOrdCondS))
										{
											result = (@this.afterPriceT == that.afterPriceT);
										}
										else
										{
											result = false;
										}
									}
									else
									{
										result = false;
									}
								}
								else
								{
									result = false;
								}
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Checks the same fields as EqualsOrdCondAll with ordPrice tested first, so conditions
		/// that differ only in ordPrice are equal there but not here.
		/// </summary>
		internal static bool EqualsOrdCondExt(RepTrgOrdCond @this, RepTrgOrdCond obj, Unit unitVar)
		{
			bool result;
			if (string.Equals(@this.ordPrice, obj.ordPrice))
			{
				if (string.Equals(@this.ordPriceUnit, obj.ordPriceUnit))
				{
					if (string.Equals(@this.ordSession, obj.ordSession))
					{
						if (string.Equals(@this.trgType, obj.trgType))
						{
							if (string.Equals(@this.trgElem, obj.trgElem))
							{
								if (string.Equals(@this.trgPrice, obj.trgPrice))
								{
									if (string.Equals(@this.trgPriceUnit, obj.trgPriceUnit))
									{
										if (string.Equals(@this.trgSign, obj.trgSign))
										{
											if (string.Equals(@this.afterOrdCondS, obj.afterOrdCondS))
											{
												result = (@this.afterPriceT == obj.afterPriceT);
											}
											else
											{
												result = false;
											}
										}
										else
										{
											result = false;
										}
									}
									else
									{
										result = false;
									}
								}
								else
								{
									result = false;
								}
							}
							else
							{
								result = false;
							}
						}
						else
						{
							result = false;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Runs once before first use of the class and fills every static list, set and parser
		/// above. An exception here, for example from the RepUtil lists, would make the type
		/// unusable for the rest of the process.
		/// </summary>
		static ReplaceOrderHelpers()
		{
			// FSharpList.Cons puts each element in front of the list built so far, so the list
			// reads in the order the codes appear in this line.
			SjListBase = FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0003, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0006, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeD0003, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeC0000, FSharpList<DiagnosticCode>.Empty))));
			LusSjSet = new FSharpSet<DiagnosticCode>(RepUtil.CantChangeSJList);
			SjListExtended = FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0005, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeD0005, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0007, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeD0007, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeC0000, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0009, FSharpList<DiagnosticCode>.Cons(DiagnosticCode.CodeE0011, FSharpList<DiagnosticCode>.Empty)))))));
			LutSjSet = new FSharpSet<DiagnosticCode>(RepUtil.CantChangeNumList);
			JsonParserBuilder builder = JsonParseUtil.jparser;
			JsonParser<string> ordCondition = JsonParseUtil.atAs<string>("OrdCondition", new RepUtil.JTokenToStringConverter());
			// The "OrdCondition" string parser and an empty string are combined through
			// JsonParseUtil's <|> operator, and the jparser builder binds the result to
			// RepUtil.OrdTypeParser, which produces the RepTrgOrdCond.
			OrdConditionParser = builder.Bind<string, RepTrgOrdCond>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), ordCondition, ""), new RepUtil.OrdTypeParser());
			PanelInfoParser = JsonParseUtil.jparser.Bind<OrderSymbolInfo2, RepPanelInfo>(OrderUtil.info_ExParser, new RepUtil.ExpireDayCaptionStep());
			// The "Result" member is converted with RepUtil.JTokenToIntConverter before
			// RepUtil.ResultSelector sees it, so a "Result" token that cannot become an int fails
			// here and does not reach the selector.
			ResultPanelInfoParser = JsonParseUtil.jparser.Bind<int, ResultCommon<RepPanelInfo, string>>(JsonParseUtil.atAs<int>("Result", new RepUtil.JTokenToIntConverter()), new RepUtil.ResultSelector());
		}

		/// <summary>
		/// Reacts to a Sasi/Nari choice on the order-type view model by turning buttons in
		/// ptOrdTBVMs on or off and moving ptOrdTSub back to Zaraba when the current sub-type can
		/// no longer be used. Invoke indexes ptOrdTBVMs up to 3 and vm.ptBVMs at 1, so those arrays
		/// need at least four and two entries.
		/// </summary>
		[Serializable]
		internal class OrdTypeEnabler : FSharpFunc<FSharpChoice<Sasi, Nari>, Unit>
		{
			public override Unit Invoke(FSharpChoice<Sasi, Nari> pt)
			{
				// For SecT.US_Kabushiki, buttons 1 to 3 are always turned off and the method
				// returns before the account and side checks below are reached.
				if (this.secT == SecT.US_Kabushiki)
				{
					this.@this.ptOrdTBVMs[1].Enable = false;
					this.@this.ptOrdTBVMs[2].Enable = false;
					this.@this.ptOrdTBVMs[3].Enable = false;
					bool flag = pt.Equals(FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance));
					if (flag)
					{
						// With Sasi chosen, a sub-type of Yori (second case) or Hike (third case)
						// falls back to Zaraba; any other sub-type is kept.
						bool flag2 = this.@this.ptOrdTSub.Value.Equals(FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice2Of4(OrderType.Yori)) || this.@this.ptOrdTSub.Value.Equals(FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice3Of4(OrderType.Hike));
						if (flag2)
						{
							this.@this.ptOrdTSub.Value = FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice1Of4(OrderType.Zaraba);
						}
					}
					// With Nari chosen, only Hunari (fourth case) is reset to Zaraba.
					bool flag3 = pt.Equals(FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance));
					if (flag3)
					{
						bool flag4 = this.@this.ptOrdTSub.Value.Equals(FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice4Of4(OrderType.Hunari));
						if (flag4)
						{
							this.@this.ptOrdTSub.Value = FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice1Of4(OrderType.Zaraba);
						}
					}
					return null;
				}
				// A buy in a NISA_GROWTH or NISA account turns off button 3 and button 1 of
				// vm.ptBVMs whatever the choice, and ptOrdTSub is left as it is.
				bool flag5 = (this.AccountType == AccountType.NISA_GROWTH || this.AccountType == AccountType.NISA) && this.side == Side.Buy;
				Unit result;
				if (flag5)
				{
					this.@this.ptOrdTBVMs[3].Enable = false;
					this.@this.vm.ptBVMs[1].Enable = false;
					result = null;
				}
				else
				{
					// In every other case button 3 is enabled exactly when the choice is not Nari,
					// so switching from Nari back to Sasi turns it on again.
					this.@this.ptOrdTBVMs[3].Enable = !pt.Equals(FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance));
					bool flag6 = pt.Equals(FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance));
					if (flag6)
					{
						bool flag7 = this.@this.ptOrdTSub.Value.Equals(FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice4Of4(OrderType.Hunari));
						if (flag7)
						{
							this.@this.ptOrdTSub.Value = FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice1Of4(OrderType.Zaraba);
						}
					}
					result = null;
				}
				return result;
			}

			/// <summary>
			/// Order-type view model whose buttons and sub-type this handler changes.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderTypeVM @this;

			/// <summary>
			/// Security type checked first; only US_Kabushiki takes the early branch.
			/// </summary>
			public SecT secT;

			/// <summary>
			/// Account type read together with side to choose the NISA buy branch.
			/// </summary>
			public AccountType AccountType;

			public Side side;
		}

		/// <summary>
		/// Adds a handler to the captured Subject's Changed event. SjChangedRemoveHandler and
		/// SjChangedHandlerFactory complete the add, remove and create functions that FSharp.Core's
		/// RuntimeHelpers.CreateEvent takes to present that event as an F# event over Sasi/Nari
		/// choices.
		/// </summary>
		[Serializable]
		internal class SjChangedAddHandler : FSharpFunc<FSharpHandler<FSharpChoice<Sasi, Nari>>, Unit>
		{
			[DebuggerNonUserCode]
			internal SjChangedAddHandler(Subject<FSharpChoice<Sasi, Nari>> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<FSharpChoice<Sasi, Nari>> eventDelegate)
			{
				this.eventTarget.Changed += eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<FSharpChoice<Sasi, Nari>> eventTarget;
		}

		/// <summary>
		/// Removes a handler added by SjChangedAddHandler. Removal finds the handler by delegate
		/// equality, so it must be given the same handler instance that was added.
		/// </summary>
		[Serializable]
		internal class SjChangedRemoveHandler : FSharpFunc<FSharpHandler<FSharpChoice<Sasi, Nari>>, Unit>
		{
			[DebuggerNonUserCode]
			internal SjChangedRemoveHandler(Subject<FSharpChoice<Sasi, Nari>> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<FSharpChoice<Sasi, Nari>> eventDelegate)
			{
				this.eventTarget.Changed -= eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<FSharpChoice<Sasi, Nari>> eventTarget;
		}

		/// <summary>
		/// Wraps a curried callback, which takes the sender first and then the value, as the
		/// two-argument method that FSharpHandler needs.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Closure)]
		[SpecialName]
		internal sealed class SjChangedDelegateInvoker
		{
			public SjChangedDelegateInvoker(FSharpFunc<object, FSharpFunc<FSharpChoice<Sasi, Nari>, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, FSharpChoice<Sasi, Nari> delegateArg1)
			{
				// InvokeFast passes both arguments in one call when the callback supports that,
				// and otherwise applies them one after the other.
				FSharpFunc<object, FSharpChoice<Sasi, Nari>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<FSharpChoice<Sasi, Nari>, Unit>> callback;
		}

		/// <summary>
		/// The create function for CreateEvent: turns a curried callback into an FSharpHandler
		/// through a new SjChangedDelegateInvoker each time.
		/// </summary>
		[Serializable]
		internal sealed class SjChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpChoice<Sasi, Nari>, Unit>>, FSharpHandler<FSharpChoice<Sasi, Nari>>>
		{
			[DebuggerNonUserCode]
			internal SjChangedHandlerFactory()
			{
			}

			public override FSharpHandler<FSharpChoice<Sasi, Nari>> Invoke(FSharpFunc<object, FSharpFunc<FSharpChoice<Sasi, Nari>, Unit>> callback)
			{
				return new FSharpHandler<FSharpChoice<Sasi, Nari>>(new ReplaceOrderHelpers.SjChangedDelegateInvoker(callback).Invoke);
			}
		}

		/// <summary>
		/// Lets code that only knows a ViewMessage callback post messages as coming from the
		/// captured panel, through GlobalDef.postVMsg.
		/// </summary>
		[Serializable]
		internal sealed class ViewMessagePoster : FSharpFunc<ViewMessage, Unit>
		{
			[DebuggerNonUserCode]
			internal ViewMessagePoster(ReplacePanelVM sender)
			{
				this.sender = sender;
			}

			public override Unit Invoke(ViewMessage vMsg)
			{
				GlobalDef.postVMsg<ReplacePanelVM, ViewMessage>(this.sender, vMsg);
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM sender;
		}

		/// <summary>
		/// Throws an Exception with the message "_priceByTick not initialized" on every call. A
		/// price-by-tick function holding this object cannot be used until it is replaced by
		/// something like PriceByTickCalculator, which has the same int and decimal to decimal
		/// shape.
		/// </summary>
		[Serializable]
		internal class PriceByTickUninitialized : OptimizedClosures.FSharpFunc<int, decimal, decimal>
		{
			[DebuggerNonUserCode]
			internal PriceByTickUninitialized()
			{
			}

			public override decimal Invoke(int p, decimal t)
			{
				throw new Exception("_priceByTick not initialized");
			}
		}

		/// <summary>
		/// Writes each value at LTINFO with a "diff-" prefix; for example, v = "abc" is logged as
		/// "diff-abc".
		/// </summary>
		[Serializable]
		internal sealed class DiffLogger : FSharpFunc<string, Unit>
		{
			[DebuggerNonUserCode]
			internal DiffLogger()
			{
			}

			public override Unit Invoke(string v)
			{
				string arg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("diff-%s")).Invoke(v);
				Log.logF.Invoke(LogType.LTINFO, arg);
				return null;
			}
		}

		/// <summary>
		/// Same add, remove and create scheme as the Sasi/Nari adapters, here over a
		/// Subject&lt;string&gt;. NumDiffUpdater uses this set to subscribe DiffLogger to
		/// _numDiffSub.
		/// </summary>
		[Serializable]
		internal class StringChangedAddHandler : FSharpFunc<FSharpHandler<string>, Unit>
		{
			[DebuggerNonUserCode]
			internal StringChangedAddHandler(Subject<string> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<string> eventDelegate)
			{
				this.eventTarget.Changed += eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<string> eventTarget;
		}

		/// <summary>
		/// Removes by delegate equality, so the exact instance given to StringChangedAddHandler
		/// must be passed back.
		/// </summary>
		[Serializable]
		internal class StringChangedRemoveHandler : FSharpFunc<FSharpHandler<string>, Unit>
		{
			[DebuggerNonUserCode]
			internal StringChangedRemoveHandler(Subject<string> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<string> eventDelegate)
			{
				this.eventTarget.Changed -= eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<string> eventTarget;
		}

		/// <summary>
		/// Lets a curried callback, taking the sender first and then the string, be called through
		/// the two-argument FSharpHandler&lt;string&gt; method.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Closure)]
		[SpecialName]
		internal sealed class StringChangedDelegateInvoker
		{
			public StringChangedDelegateInvoker(FSharpFunc<object, FSharpFunc<string, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, string delegateArg1)
			{
				FSharpFunc<object, string>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<string, Unit>> callback;
		}

		/// <summary>
		/// Builds a new handler and StringChangedDelegateInvoker for each callback that CreateEvent
		/// passes in.
		/// </summary>
		[Serializable]
		internal sealed class StringChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<string, Unit>>, FSharpHandler<string>>
		{
			[DebuggerNonUserCode]
			internal StringChangedHandlerFactory()
			{
			}

			public override FSharpHandler<string> Invoke(FSharpFunc<object, FSharpFunc<string, Unit>> callback)
			{
				return new FSharpHandler<string>(new ReplaceOrderHelpers.StringChangedDelegateInvoker(callback).Invoke);
			}
		}

		/// <summary>
		/// Runs when the edited quantity option changes and describes the reduction from the
		/// order's original quantity in _numDiffSub. It needs both the panel's RepPanelInfo and a
		/// new quantity; if either option is None nothing is logged or set.
		/// </summary>
		[Serializable]
		internal class NumDiffUpdater : FSharpFunc<FSharpOption<decimal>, Unit>
		{
			public override Unit Invoke(FSharpOption<decimal> newNOpt)
			{
				FSharpOption<RepPanelInfo> rInfoOpt = this.@this._rInfoOpt;
				if (rInfoOpt != null && newNOpt != null)
				{
					RepPanelInfo rInfo = rInfoOpt.Value;
					decimal newN = newNOpt.Value;
					// The %M format prints the decimal itself, so 200 is logged as "newN-200".
					string text = PrintfModule.PrintFormatToStringThen<FSharpFunc<decimal, string>>(new PrintfFormat<FSharpFunc<decimal, string>, Unit, string, string, decimal>("newN-%M")).Invoke(newN);
					Log.logF.Invoke(LogType.LTINFO, text);
					decimal quantity = rInfo.Quantity;
					string unitName = rInfo.SymbolInfo.qtyUnitName;
					// Example: Quantity 300, newN 200 and unit name U give "300U → 200U(100U削減)".
					// The last figure is Quantity minus newN, so a larger new quantity shows a
					// negative number.
					this.@this._numDiffSub.Value = string.Format("{0}{1} → {2}{1}({3}{1}削減)", new object[] { quantity, unitName, newN, quantity - newN });
					FSharpFunc<string, Unit> logger = new ReplaceOrderHelpers.DiffLogger();
					Subject<string> numDiffSub = this.@this._numDiffSub;
					// Builds an F# event over _numDiffSub's Changed event from the three string
					// adapters and attaches DiffLogger to it with
					// CommonExtensions.AddToObservable.
					CommonExtensions.AddToObservable<string>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<string>, string>(new ReplaceOrderHelpers.StringChangedAddHandler(numDiffSub), new ReplaceOrderHelpers.StringChangedRemoveHandler(numDiffSub), new ReplaceOrderHelpers.StringChangedHandlerFactory()), logger);
				}
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		/// <summary>
		/// Adds a handler to the Changed event of a Subject holding an optional decimal, for use as
		/// the add function in CreateEvent.
		/// </summary>
		[Serializable]
		internal class NumOptChangedAddHandler : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
		{
			[DebuggerNonUserCode]
			internal NumOptChangedAddHandler(Subject<FSharpOption<decimal>> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
			{
				this.eventTarget.Changed += eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<FSharpOption<decimal>> eventTarget;
		}

		/// <summary>
		/// Removes a handler from the optional-decimal Subject; it matches by delegate equality
		/// like the other remove adapters.
		/// </summary>
		[Serializable]
		internal class NumOptChangedRemoveHandler : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
		{
			[DebuggerNonUserCode]
			internal NumOptChangedRemoveHandler(Subject<FSharpOption<decimal>> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
			{
				this.eventTarget.Changed -= eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<FSharpOption<decimal>> eventTarget;
		}

		/// <summary>
		/// Calls a curried sender-then-value callback through the two-argument FSharpHandler method
		/// for optional decimals.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Closure)]
		[SpecialName]
		internal sealed class NumOptChangedDelegateInvoker
		{
			public NumOptChangedDelegateInvoker(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, FSharpOption<decimal> delegateArg1)
			{
				FSharpFunc<object, FSharpOption<decimal>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback;
		}

		/// <summary>
		/// The create function for the optional-decimal event: a new handler and invoker for each
		/// callback.
		/// </summary>
		[Serializable]
		internal sealed class NumOptChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>>, FSharpHandler<FSharpOption<decimal>>>
		{
			[DebuggerNonUserCode]
			internal NumOptChangedHandlerFactory()
			{
			}

			public override FSharpHandler<FSharpOption<decimal>> Invoke(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
			{
				return new FSharpHandler<FSharpOption<decimal>>(new ReplaceOrderHelpers.NumOptChangedDelegateInvoker(callback).Invoke);
			}
		}

		/// <summary>
		/// Ignores the flag value it is given and recomputes the change-SJ label from the panel
		/// state through setChangeSJLbl.
		/// </summary>
		[Serializable]
		internal class ChangeSjLabelUpdater : FSharpFunc<bool, Unit>
		{
			public override Unit Invoke(bool _arg1)
			{
				this.@this.setChangeSJLbl();
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		/// <summary>
		/// Add function over a Subject&lt;bool&gt;. FlagChangedRemoveHandler and
		/// FlagChangedHandlerFactory complete the set used with CreateEvent.
		/// </summary>
		[Serializable]
		internal class FlagChangedAddHandler : FSharpFunc<FSharpHandler<bool>, Unit>
		{
			[DebuggerNonUserCode]
			internal FlagChangedAddHandler(Subject<bool> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<bool> eventDelegate)
			{
				this.eventTarget.Changed += eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<bool> eventTarget;
		}

		/// <summary>
		/// Removes a bool handler by delegate equality.
		/// </summary>
		[Serializable]
		internal class FlagChangedRemoveHandler : FSharpFunc<FSharpHandler<bool>, Unit>
		{
			[DebuggerNonUserCode]
			internal FlagChangedRemoveHandler(Subject<bool> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<bool> eventDelegate)
			{
				this.eventTarget.Changed -= eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<bool> eventTarget;
		}

		/// <summary>
		/// Calls a curried sender-then-flag callback through the two-argument
		/// FSharpHandler&lt;bool&gt; method.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Closure)]
		[SpecialName]
		internal sealed class FlagChangedDelegateInvoker
		{
			public FlagChangedDelegateInvoker(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, bool delegateArg1)
			{
				FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;
		}

		/// <summary>
		/// Makes a new FSharpHandler&lt;bool&gt; and FlagChangedDelegateInvoker for each callback.
		/// </summary>
		[Serializable]
		internal sealed class FlagChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
		{
			[DebuggerNonUserCode]
			internal FlagChangedHandlerFactory()
			{
			}

			public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
			{
				return new FSharpHandler<bool>(new ReplaceOrderHelpers.FlagChangedDelegateInvoker(callback).Invoke);
			}
		}

		/// <summary>
		/// Reads only omitConfirm from saved panel data; the other members of ReplacePanelSaveData
		/// are not used here.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceSaveFlagGetter : FSharpFunc<ReplacePanelSaveData, bool>
		{
			[DebuggerNonUserCode]
			internal ReplaceSaveFlagGetter()
			{
			}

			public override bool Invoke(ReplacePanelSaveData d)
			{
				return d.omitConfirm;
			}
		}

		/// <summary>
		/// Ignores its argument, so the answer depends only on the panel's canRep at the time of
		/// the call.
		/// </summary>
		[Serializable]
		internal class CanRepQuery : FSharpFunc<object, bool>
		{
			public override bool Invoke(object _arg3)
			{
				return this.@this.canRep();
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		/// <summary>
		/// Ignores its argument and starts the panel's doReplace.
		/// </summary>
		[Serializable]
		internal class DoReplaceHandler : FSharpFunc<object, Unit>
		{
			public override Unit Invoke(object _arg4)
			{
				this.@this.doReplace();
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		/// <summary>
		/// Ignores the bool it is given and calls the panel's _repCanE with a Unit, so any change
		/// of the watched flag triggers a new evaluation.
		/// </summary>
		[Serializable]
		internal class RepCanEnabler : FSharpFunc<bool, Unit>
		{
			public override Unit Invoke(bool _arg5)
			{
				return this.@this._repCanE.Invoke(null);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		/// <summary>
		/// A second add, remove and create set over Subject&lt;bool&gt;, built the same way as the
		/// Flag adapters but kept as separate types.
		/// </summary>
		[Serializable]
		internal class ReadyChangedAddHandler : FSharpFunc<FSharpHandler<bool>, Unit>
		{
			[DebuggerNonUserCode]
			internal ReadyChangedAddHandler(Subject<bool> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<bool> eventDelegate)
			{
				this.eventTarget.Changed += eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<bool> eventTarget;
		}

		/// <summary>
		/// Removes a bool handler by delegate equality, like FlagChangedRemoveHandler.
		/// </summary>
		[Serializable]
		internal class ReadyChangedRemoveHandler : FSharpFunc<FSharpHandler<bool>, Unit>
		{
			[DebuggerNonUserCode]
			internal ReadyChangedRemoveHandler(Subject<bool> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<bool> eventDelegate)
			{
				this.eventTarget.Changed -= eventDelegate;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Subject<bool> eventTarget;
		}

		/// <summary>
		/// Calls a curried callback through the two-argument bool handler method, the same as
		/// FlagChangedDelegateInvoker.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.Closure)]
		[SpecialName]
		internal sealed class ReadyChangedDelegateInvoker
		{
			public ReadyChangedDelegateInvoker(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, bool delegateArg1)
			{
				FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;
		}

		/// <summary>
		/// Builds a handler and ReadyChangedDelegateInvoker for each callback passed in by
		/// CreateEvent.
		/// </summary>
		[Serializable]
		internal sealed class ReadyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
		{
			[DebuggerNonUserCode]
			internal ReadyChangedHandlerFactory()
			{
			}

			public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
			{
				return new FSharpHandler<bool>(new ReplaceOrderHelpers.ReadyChangedDelegateInvoker(callback).Invoke);
			}
		}

		/// <summary>
		/// Ignores its argument and asks the panel to restart its request.
		/// </summary>
		[Serializable]
		internal class RestartRequestHandler : FSharpFunc<object, Unit>
		{
			public override Unit Invoke(object _arg7)
			{
				this.@this.restartReq();
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		[Serializable]
		internal class PullRefreshRestarter : FSharpFunc<object, Unit>
		{
			public override Unit Invoke(object _arg8)
			{
				// The flag is raised before restartReq, and RepInfoLoadAsync lowers it again when
				// it runs, so it covers the reload that follows a pull-to-refresh.
				this.@this._pullRefreshingSub.Value = true;
				this.@this.restartReq();
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		[Serializable]
		internal class SettingsNavigator : FSharpFunc<object, Unit>
		{
			public override Unit Invoke(object _arg9)
			{
				// Pushes a new SettingVM on every call, so repeated calls push more than one
				// settings page.
				return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SettingUtil.SettingVM()));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		[Serializable]
		internal partial class ComplianceNavigator : FSharpFunc<RepPanelInfo, Unit>
		{
			/// <summary>
			/// Pushes the compliance view model for the order's symbol, chosen by its symbolText
			/// and exchangeKind.
			/// </summary>
			public override Unit Invoke(RepPanelInfo rInfo)
			{
				SymbolInfo symbol = rInfo.SymbolInfo.symbolInfo;
				return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(ComplianceUtil.GetComplVM(symbol.symbolText, symbol.exchangeKind)));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal ComplianceNavigator(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal class RInfoIterator : FSharpFunc<Unit, Unit>
		{
			public override Unit Invoke(Unit _arg10)
			{
				// Option.iter does nothing while _rInfoOpt is None, so before the panel info has
				// loaded this command pushes no page.
				OptionModule.Iterate<RepPanelInfo>(new ReplaceOrderHelpers.ComplianceNavigator(this.@this), this.@this._rInfoOpt);
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;
		}

		[Serializable]
		internal partial class OmitConfirmCheck : FSharpFunc<AccAttr, Check<Unit>>
		{
			/// <summary>
			/// Ignores the account attributes and checks only the panel's current omit-confirm
			/// value through OrderUtil.omitConfirmPassChk.
			/// </summary>
			public override Check<Unit> Invoke(AccAttr _arg2)
			{
				return OrderUtil.omitConfirmPassChk(this.@this._omitConfirmSub.Value);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal OmitConfirmCheck(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal class UnitNoOp : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal UnitNoOp()
			{
			}

			/// <summary>
			/// Does nothing and returns Unit; ConfirmOrReplaceAsync passes it to confirmOrRep as
			/// its Unit-to-Unit function argument.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				return null;
			}
		}

		[Serializable]
		internal sealed partial class ConfirmOrReplaceAsync : FSharpFunc<Tuple<RepPanelInfo, Replace>, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Takes the RepPanelInfo and Replace made by BuildReplaceWithSj and hands them to
			/// OrderUtil.confirmOrRep with the order id, commodity, symbol texts, side and
			/// cash-margin from the panel info, and OrderSrc.OSReplace. doWithOverWrap wraps that
			/// call using the panel's _overWrapSub. The omit-confirm value is read when Invoke
			/// runs, not when this object is created.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Tuple<RepPanelInfo, Replace> tupledArg)
			{
				return OrderUtil.doWithOverWrap(this.@this._overWrapSub, OrderUtil.confirmOrRep<ReplacePanelVM>(this.@this._omitConfirmSub.Value, this.@this.ordId, tupledArg.Item2, this.@this.commodity, tupledArg.Item1.SymbolInfo.symbolInfo.symbolText, tupledArg.Item1.SymbolInfo.symbolInfo.symbolCodeText, tupledArg.Item1.SymbolInfo.symbolInfo.displayName, tupledArg.Item1.SideValue, tupledArg.Item1.CashMargin, OrderSrc.OSReplace, OCType.NewOCTReplaceNav(OrderSrc.OSReplace), new ReplaceOrderHelpers.UnitNoOp(), LanguagePrimitives.IntrinsicFunctions.CheckThis<ReplacePanelVM>(this.@this.@this.contents), this.@this.postVMsg));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal ConfirmOrReplaceAsync(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		/// <summary>
		/// Forwards a Replace to the wrapped check function; BuildReplaceWithSj uses it in its
		/// default case around the result of the failing format call.
		/// </summary>
		[Serializable]
		internal class ReplaceCheckForwarder : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceCheckForwarder(FSharpFunc<Replace, Check<Replace>> clo2)
			{
				this.clo2 = clo2;
			}

			public override Check<Replace> Invoke(Replace arg20)
			{
				return this.clo2.Invoke(arg20);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Replace, Check<Replace>> clo2;
		}

		/// <summary>
		/// Holds the panel info and the SJ view model cast to ExecutionPriceRepVM and applies
		/// RepUtil.x0001rep to a Replace. BuildReplaceWithSj picks it for original-code tags 0 and
		/// 11, and the ReplaceBy classes below follow the same pattern with other view model types.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByX0001 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByX0001(RepPanelInfo rInfo, ExecutionPriceRepVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.x0001rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ExecutionPriceRepVM vm;
		}

		/// <summary>
		/// Picked for tag 1; applies RepUtil.e0002rep with a GenPriceRepHostVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0002 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0002(RepPanelInfo rInfo, GenPriceRepHostVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0002rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public GenPriceRepHostVM vm;
		}

		/// <summary>
		/// Picked for tag 3; applies RepUtil.e0004rep with an ElementSignConditionVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0004 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0004(RepPanelInfo rInfo, ElementSignConditionVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0004rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ElementSignConditionVM vm;
		}

		/// <summary>
		/// Picked for tag 9; applies RepUtil.BuildReplaceCheck with an OrderTypeVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0102 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0102(RepPanelInfo rInfo, OrderTypeVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.BuildReplaceCheck(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public OrderTypeVM vm;
		}

		/// <summary>
		/// Picked for tag 10; applies RepUtil.e0106rep with a TriggerOrderCondVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0106 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0106(RepPanelInfo rInfo, TriggerOrderCondVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0106rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TriggerOrderCondVM vm;
		}

		/// <summary>
		/// Picked for tag 13; applies RepUtil.d0004rep with a PriceTriggerConditionVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByD0004 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByD0004(RepPanelInfo rInfo, PriceTriggerConditionVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.d0004rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceTriggerConditionVM vm;
		}

		/// <summary>
		/// Picked for tags 4 and 14; applies RepUtil.x0005rep with an ExecutionPriceRepAltVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByX0005 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByX0005(RepPanelInfo rInfo, ExecutionPriceRepAltVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.x0005rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ExecutionPriceRepAltVM vm;
		}

		/// <summary>
		/// Picked for tag 6; applies RepUtil.e0007rep with a PriceConditionVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0007 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0007(RepPanelInfo rInfo, PriceConditionVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0007rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceConditionVM vm;
		}

		/// <summary>
		/// Picked for tag 15; applies RepUtil.d0007rep with a PriceTriggerEntryVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByD0007 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByD0007(RepPanelInfo rInfo, PriceTriggerEntryVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.d0007rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceTriggerEntryVM vm;
		}

		/// <summary>
		/// Picked for tag 7; applies RepUtil.e0009rep with a PriceConditionAltVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0009 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0009(RepPanelInfo rInfo, PriceConditionAltVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0009rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceConditionAltVM vm;
		}

		/// <summary>
		/// Picked for tag 8; applies RepUtil.e0011rep, here with RepPanelInfo as its type argument,
		/// and a TriggerCondVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByE0011 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByE0011(RepPanelInfo rInfo, TriggerCondVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.e0011rep<RepPanelInfo>(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TriggerCondVM vm;
		}

		/// <summary>
		/// Picked for tag 16; applies RepUtil.t0001rep with a PriceRepContainerVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByT0001 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByT0001(RepPanelInfo rInfo, PriceRepContainerVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.t0001rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceRepContainerVM vm;
		}

		/// <summary>
		/// Picked for tag 17; applies RepUtil.t0004rep with a TriggerConditionRepVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByT0004 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByT0004(RepPanelInfo rInfo, TriggerConditionRepVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.t0004rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TriggerConditionRepVM vm;
		}

		/// <summary>
		/// Picked for tag 18; applies RepUtil.t0005rep with a PriceRepHostVM.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceByT0005 : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceByT0005(RepPanelInfo rInfo, PriceRepHostVM vm)
			{
				this.rInfo = rInfo;
				this.vm = vm;
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return RepUtil.t0005rep(this.rInfo, this.vm, rep);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo rInfo;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PriceRepHostVM vm;
		}

		/// <summary>
		/// Forwards a Replace to the wrapped function; BuildReplaceWithSj uses it in the branch
		/// where _sjVMOptSub is None.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceCheckPipe : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceCheckPipe(FSharpFunc<Replace, Check<Replace>> clo1)
			{
				this.clo1 = clo1;
			}

			public override Check<Replace> Invoke(Replace arg10)
			{
				return this.clo1.Invoke(arg10);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Replace, Check<Replace>> clo1;
		}

		/// <summary>
		/// Wraps the Replace in a successful Check unchanged. It is used when the SJ is not being
		/// changed, so only the quantity change from repNum is sent.
		/// </summary>
		[Serializable]
		internal sealed class ReplaceCheckReturn : FSharpFunc<Replace, Check<Replace>>
		{
			[DebuggerNonUserCode]
			internal ReplaceCheckReturn()
			{
			}

			public override Check<Replace> Invoke(Replace rep)
			{
				return check.Return<Replace>(rep);
			}
		}

		/// <summary>
		/// Ends the check chain by pairing the captured panel info with the checked Replace, which
		/// is the tuple that ConfirmOrReplaceAsync takes apart.
		/// </summary>
		[Serializable]
		internal sealed class PairWithReplaceCheck : FSharpFunc<Replace, Check<Tuple<RepPanelInfo, Replace>>>
		{
			[DebuggerNonUserCode]
			internal PairWithReplaceCheck(RepPanelInfo _arg1)
			{
				this._arg1 = _arg1;
			}

			public override Check<Tuple<RepPanelInfo, Replace>> Invoke(Replace _arg2)
			{
				return check.Return<Tuple<RepPanelInfo, Replace>>(new Tuple<RepPanelInfo, Replace>(this._arg1, _arg2));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public RepPanelInfo _arg1;
		}

		[Serializable]
		internal partial class BuildReplaceWithSj : FSharpFunc<RepPanelInfo, Check<Tuple<RepPanelInfo, Replace>>>
		{
			/// <summary>
			/// Builds the Replace for submission. It starts from a base for the security kind with
			/// OrdRoute.Replace, sets the quantity from the original Quantity and the number box
			/// value, and then, when the SJ is being changed, runs a check chosen by the original
			/// code's tag. A failed check stops the bind, so no pair is produced.
			/// </summary>
			public override Check<Tuple<RepPanelInfo, Replace>> Invoke(RepPanelInfo _arg1)
			{
				CheckBuilder checkBuilder = check;
				Replace o = OrderUtil.repBase(_arg1.SecurityKind, OrdRoute.Replace);
				// The original Quantity and the edited NumOpt are both passed to OrderUtil.repNum,
				// and CommonUtil.someValue is used to get the edited value out of NumOpt.
				Replace arg = OrderUtil.repNum(_arg1.Quantity, CommonUtil.someValue<decimal>(this.@this._numNBox.NumOpt), o);
				FSharpFunc<Replace, Check<Replace>> arg2;
				// _changeSJSub says whether this replacement also changes the SJ; when it is false
				// the code below is skipped and ReplaceCheckReturn is used.
				if (this.@this._changeSJSub.Value)
				{
					FSharpOption<object> fsharpOption = this.@this._sjVMOptSub.Value;
					// The SJ view model is stored as an object, so each case below casts it to the
					// type its tag expects. If the stored object has a different type, the cast
					// throws InvalidCastException before any check runs.
					if (fsharpOption != null)
					{
						object value = fsharpOption.Value;
						DiagnosticCode orgSJ = this.@this._orgSJ;
						// Tag is the case index of the DiagnosticCode union for the order's
						// original SJ. Tags 0 and 11 share one builder, as do 4 and 14. Tags 2, 5,
						// 12 and any tag above 18 go to the default case.
						switch (orgSJ.Tag)
						{
						case 0:
						case 11:
						{
							RepPanelInfo _arg = _arg1;
							ExecutionPriceRepVM vm = (ExecutionPriceRepVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByX0001(_arg, vm);
							break;
						}
						case 1:
						{
							RepPanelInfo _arg = _arg1;
							GenPriceRepHostVM vm2 = (GenPriceRepHostVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0002(_arg, vm2);
							break;
						}
						case 3:
						{
							RepPanelInfo _arg = _arg1;
							ElementSignConditionVM vm3 = (ElementSignConditionVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0004(_arg, vm3);
							break;
						}
						case 4:
						case 14:
						{
							RepPanelInfo _arg = _arg1;
							ExecutionPriceRepAltVM vm4 = (ExecutionPriceRepAltVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByX0005(_arg, vm4);
							break;
						}
						case 6:
						{
							RepPanelInfo _arg = _arg1;
							PriceConditionVM vm5 = (PriceConditionVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0007(_arg, vm5);
							break;
						}
						case 7:
						{
							RepPanelInfo _arg = _arg1;
							PriceConditionAltVM vm6 = (PriceConditionAltVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0009(_arg, vm6);
							break;
						}
						case 8:
						{
							RepPanelInfo _arg = _arg1;
							TriggerCondVM vm7 = (TriggerCondVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0011(_arg, vm7);
							break;
						}
						case 9:
						{
							RepPanelInfo _arg = _arg1;
							OrderTypeVM vm8 = (OrderTypeVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0102(_arg, vm8);
							break;
						}
						case 10:
						{
							RepPanelInfo _arg = _arg1;
							TriggerOrderCondVM vm9 = (TriggerOrderCondVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByE0106(_arg, vm9);
							break;
						}
						case 13:
						{
							RepPanelInfo _arg = _arg1;
							PriceTriggerConditionVM vm10 = (PriceTriggerConditionVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByD0004(_arg, vm10);
							break;
						}
						case 15:
						{
							RepPanelInfo _arg = _arg1;
							PriceTriggerEntryVM vm11 = (PriceTriggerEntryVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByD0007(_arg, vm11);
							break;
						}
						case 16:
						{
							RepPanelInfo _arg = _arg1;
							PriceRepContainerVM vm12 = (PriceRepContainerVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByT0001(_arg, vm12);
							break;
						}
						case 17:
						{
							RepPanelInfo _arg = _arg1;
							TriggerConditionRepVM vm13 = (TriggerConditionRepVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByT0004(_arg, vm13);
							break;
						}
						case 18:
						{
							RepPanelInfo _arg = _arg1;
							PriceRepHostVM vm14 = (PriceRepHostVM)value;
							arg2 = new ReplaceOrderHelpers.ReplaceByT0005(_arg, vm14);
							break;
						}
						default:
						{
							// A failwith-style format raises an exception once its arguments are
							// supplied, so applying it to orgSJ raises with "unknown sj=" and the
							// code shown by %A.
							FSharpFunc<DiagnosticCode, FSharpFunc<Replace, Check<Replace>>> func = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<DiagnosticCode, FSharpFunc<Replace, Check<Replace>>>, FSharpFunc<Replace, Check<Replace>>>(new PrintfFormat<FSharpFunc<DiagnosticCode, FSharpFunc<Replace, Check<Replace>>>, Unit, string, FSharpFunc<Replace, Check<Replace>>, DiagnosticCode>("unknown sj=%A"));
							FSharpFunc<Replace, Check<Replace>> clo = func.Invoke(orgSJ);
							arg2 = new ReplaceOrderHelpers.ReplaceCheckForwarder(clo);
							break;
						}
						}
					}
					else
					{
						// The format has no arguments, so this call raises at once with "sjVMOpt
						// must be Some". A change-SJ request therefore needs the SJ view model to
						// be set.
						FSharpFunc<Replace, Check<Replace>> clo2 = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<Replace, Check<Replace>>, FSharpFunc<Replace, Check<Replace>>>(new PrintfFormat<FSharpFunc<Replace, Check<Replace>>, Unit, string, FSharpFunc<Replace, Check<Replace>>, Unit>("sjVMOpt must be Some"));
						arg2 = new ReplaceOrderHelpers.ReplaceCheckPipe(clo2);
					}
				}
				else
				{
					arg2 = new ReplaceOrderHelpers.ReplaceCheckReturn();
				}
				// The chosen check runs here on the quantity-adjusted Replace, so every SJ branch
				// sees the new quantity.
				Check<Replace> arg3 = arg2.Invoke(arg);
				FSharpFunc<Replace, Check<Tuple<RepPanelInfo, Replace>>> func2 = new ReplaceOrderHelpers.PairWithReplaceCheck(_arg1);
				// CheckBuilder.Bind calls PairWithReplaceCheck only when the check succeeded;
				// otherwise the failure is passed on unchanged.
				return checkBuilder.Bind<Replace, Tuple<RepPanelInfo, Replace>>(arg3, func2);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal BuildReplaceWithSj(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal partial class ReplaceFlowAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Builds the replace request and submits it. A missing _rInfoOpt fails through
			/// OrderUtil.optChkFatal with the name "_rInfoOpt", the Replace is built by
			/// BuildReplaceWithSj, and OrderUtil.ifChkOK hands the pair to ConfirmOrReplaceAsync
			/// when the check passes.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return OrderUtil.ifChkOK<Tuple<RepPanelInfo, Replace>>(new ReplaceOrderHelpers.ConfirmOrReplaceAsync(this.@this), check.Bind<RepPanelInfo, Tuple<RepPanelInfo, Replace>>(OrderUtil.optChkFatal<RepPanelInfo>(this.@this._rInfoOpt, "_rInfoOpt"), new ReplaceOrderHelpers.BuildReplaceWithSj(this.@this)));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal ReplaceFlowAsync(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		/// <summary>
		/// Completes the async activation with Unit straight away; it is the body of the empty
		/// computation made by AsyncUnitStart.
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
		/// Ignores the Unit result of the previous step and returns an async that finishes at once.
		/// OrderingNavAsync uses it as the step after its main computation.
		/// </summary>
		[Serializable]
		internal class AsyncUnitStart : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal AsyncUnitStart()
			{
			}

			public override FSharpAsync<Unit> Invoke(Unit _arg3)
			{
				return AsyncPrimitives.MakeAsync<Unit>(new ReplaceOrderHelpers.AsyncSuccessReturn());
			}
		}

		/// <summary>
		/// Runs the stored computation and then passes its result to binder within the same
		/// activation, using FSharp.Core's AsyncPrimitives.Bind.
		/// </summary>
		[Serializable]
		internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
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

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
		}

		[Serializable]
		internal partial class OrderingNavAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Raises _orderingSub, then builds the submit computation with
			/// OrderUtil.navToSetIfNeedBe. The omit-confirm check, the view-message poster and
			/// ReplaceFlowAsync are passed to it, and its result is followed by an empty step.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Because OrderingAsyncWorkflow wraps this in Delay, the flag is raised only when
				// the async starts, not when the workflow object is built.
				this.@this._orderingSub.Value = true;
				FSharpAsync<Unit> computation = OrderUtil.navToSetIfNeedBe<Unit>(new ReplaceOrderHelpers.OmitConfirmCheck(this.@this), this.@this.postVMsg, new ReplaceOrderHelpers.ReplaceFlowAsync(this.@this));
				FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ReplaceOrderHelpers.AsyncUnitStart();
				return AsyncPrimitives.MakeAsync<Unit>(new ReplaceOrderHelpers.AsyncBindStep(computation, binder));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal OrderingNavAsync(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal partial class OrderingFlagReset : FSharpFunc<Unit, Unit>
		{
			/// <summary>
			/// Lowers _orderingSub; OrderingAsyncWorkflow runs it as the finally step of the
			/// submit.
			/// </summary>
			public override Unit Invoke(Unit unitVar)
			{
				this.@this._orderingSub.Value = false;
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal OrderingFlagReset(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		/// <summary>
		/// Runs the computation and then the compensation through AsyncPrimitives.TryFinally, so
		/// the compensation runs whether the computation succeeds or throws.
		/// </summary>
		[Serializable]
		internal sealed class AsyncTryFinallyStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal AsyncTryFinallyStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
			{
				this.computation = computation;
				this.compensation = compensation;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, Unit> compensation;
		}

		[Serializable]
		internal class OrderingAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Wraps the whole submit in try/finally: OrderingNavAsync raises _orderingSub when it
			/// starts and OrderingFlagReset lowers it at the end. Without the finally step, an
			/// exception during the submit would leave the flag raised.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReplaceOrderHelpers.OrderingNavAsync(this.@this));
				FSharpFunc<Unit, Unit> compensation = new ReplaceOrderHelpers.OrderingFlagReset(this.@this);
				return AsyncPrimitives.MakeAsync<Unit>(new ReplaceOrderHelpers.AsyncTryFinallyStep(computation, compensation));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal OrderingAsyncWorkflow(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal class PriceByTickCalculator : OptimizedClosures.FSharpFunc<int, decimal, decimal>
		{
			[DebuggerNonUserCode]
			internal PriceByTickCalculator(TickSizeInfo[] tsInfos)
			{
				this.tsInfos = tsInfos;
			}

			/// <summary>
			/// The parameters here are named t then p and passed to ModelCommonUtil.priceByTick in
			/// that order, after the leading true and the tick-size table this object holds.
			/// </summary>
			public override decimal Invoke(int t, decimal p)
			{
				return ModelCommonUtil.priceByTick(true, this.tsInfos, t, p);
			}

			/// <summary>
			/// Tick-size table captured when the calculator is created; every call uses this same
			/// array.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TickSizeInfo[] tsInfos;
		}

		/// <summary>
		/// Passes a received JSON token to the panel's convSAF together with the panel info
		/// captured when this handler was made, not the panel's current _rInfoOpt.
		/// </summary>
		[Serializable]
		internal class ConvertSafHandler : FSharpFunc<JToken, Unit>
		{
			public override Unit Invoke(JToken jt)
			{
				this.@this.convSAF(jt, this.rInfo);
				return null;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			public RepPanelInfo rInfo;

			internal ConvertSafHandler(ReplacePanelVM @this, RepPanelInfo rInfo)
			{
			    this.@this = @this;
			    this.rInfo = rInfo;
			}
		}

		[Serializable]
		internal class UnitIgnore : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal UnitIgnore()
			{
			}

			/// <summary>
			/// Ignores its input and returns Unit.
			/// </summary>
			public override Unit Invoke(Unit _arg6)
			{
				return null;
			}
		}

		[Serializable]
		internal class RInfoNumGetter : FSharpFunc<Unit, decimal>
		{
			[DebuggerNonUserCode]
			internal RInfoNumGetter(RepPanelInfo rInfo)
			{
				this.rInfo = rInfo;
			}

			/// <summary>
			/// Returns the symbol's tradingUnit, not the order quantity. RepInfoLoadAsync gives it
			/// to OrderUtil.setNBoxF as that function's first argument.
			/// </summary>
			public override decimal Invoke(Unit unitVar0)
			{
				return this.rInfo.SymbolInfo.tradingUnit;
			}

			public RepPanelInfo rInfo;
		}

		/// <summary>
		/// Forwards a string to the wrapped function. It is the last link of the curried chain that
		/// StringComposeFour starts.
		/// </summary>
		[Serializable]
		internal sealed class StringComposeOne : FSharpFunc<string, string>
		{
			[DebuggerNonUserCode]
			internal StringComposeOne(FSharpFunc<string, string> clo4)
			{
				this.clo4 = clo4;
			}

			public override string Invoke(string arg40)
			{
				return this.clo4.Invoke(arg40);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, string> clo4;
		}

		/// <summary>
		/// Takes one string, applies it to the wrapped two-string function and wraps the rest in
		/// StringComposeOne.
		/// </summary>
		[Serializable]
		internal sealed class StringComposeTwo : FSharpFunc<string, FSharpFunc<string, string>>
		{
			[DebuggerNonUserCode]
			internal StringComposeTwo(FSharpFunc<string, FSharpFunc<string, string>> clo3)
			{
				this.clo3 = clo3;
			}

			public override FSharpFunc<string, string> Invoke(string arg30)
			{
				return new ReplaceOrderHelpers.StringComposeOne(this.clo3.Invoke(arg30));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, string>> clo3;
		}

		/// <summary>
		/// Takes one string, applies it, and wraps the remaining two-string function in
		/// StringComposeTwo.
		/// </summary>
		[Serializable]
		internal sealed class StringComposeThree : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
		{
			[DebuggerNonUserCode]
			internal StringComposeThree(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo2)
			{
				this.clo2 = clo2;
			}

			public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg20)
			{
				return new ReplaceOrderHelpers.StringComposeTwo(this.clo2.Invoke(arg20));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo2;
		}

		/// <summary>
		/// Curries a four-string format one argument at a time. With the format
		/// "%sが%s%s%sになったら下記条件で発注" and the strings "E", "100", "U" and "S" in turn, the result is
		/// "Eが100USになったら下記条件で発注".
		/// </summary>
		[Serializable]
		internal sealed class StringComposeFour : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
		{
			[DebuggerNonUserCode]
			internal StringComposeFour(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo1)
			{
				this.clo1 = clo1;
			}

			public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg10)
			{
				return new ReplaceOrderHelpers.StringComposeThree(this.clo1.Invoke(arg10));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo1;
		}

		[Serializable]
		internal partial class TtRateOptSetter : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Copies CcRate from the loaded panel info into _ttRateOptSub as Some. When _rInfoOpt
			/// is None, for example after a failed parse, the subject is left unchanged. Both paths
			/// finish with an empty async.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpOption<RepPanelInfo> rInfoOpt = this.@this._rInfoOpt;
				FSharpAsync<Unit> result;
				if (rInfoOpt != null)
				{
					RepPanelInfo value = rInfoOpt.Value;
					this.@this._ttRateOptSub.Value = FSharpOption<decimal>.Some(value.CcRate);
					result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				else
				{
					result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				return result;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal TtRateOptSetter(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal sealed class ComputationPassThrough : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ComputationPassThrough(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}

			/// <summary>
			/// Returns the same async instance on every call, ignoring the Unit it is given;
			/// AsyncSequenceStep uses it to run that async second.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return this.computation2;
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
		}

		[Serializable]
		internal sealed class AsyncSequenceStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal AsyncSequenceStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}

			/// <summary>
			/// Runs computation1 and then the async that part2 returns, so the two steps run
			/// strictly one after the other.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
		}

		[Serializable]
		internal class RepInfoLoadAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Loads the panel from a response token. The parse and every subject update below run
			/// when Invoke is called; only the rate step is deferred, through Delay, into the
			/// returned async. The parse is skipped whenever _rInfoOpt already holds a value, so a
			/// second call keeps the first panel info.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Lowers the pull-refresh flag that PullRefreshRestarter raised, whether or not
				// the parse below runs.
				this.@this._pullRefreshingSub.Value = false;
				bool flag = this.@this._rInfoOpt == null;
				FSharpAsync<Unit> fsharpAsync;
				if (flag)
				{
					// RepUtil.repInfoParser gives either a Success holding RepPanelInfo or an
					// Error holding a message string. The code treats anything that is not a
					// Success as an Error.
					ResultCommon<RepPanelInfo, string> resultCommon = JsonParseUtil.parse<ResultCommon<RepPanelInfo, string>>(RepUtil.repInfoParser, this.jObj);
					if (resultCommon is ResultCommon<RepPanelInfo, string>.Success)
					{
						ResultCommon<RepPanelInfo, string>.Success success = (ResultCommon<RepPanelInfo, string>.Success)resultCommon;
						RepPanelInfo item = success.item;
						// _rInfoOpt is set before any subject is updated, so handlers triggered by
						// these updates, such as NumDiffUpdater, already see the loaded info.
						this.@this._rInfoOpt = FSharpOption<RepPanelInfo>.Some(item);
						this.@this._overWrapSub.Value = false;
						// Example: if OrderUtil.rPanelTitle returns "T", the title becomes
						// "T(訂正)".
						this.@this._titleSub.Value = OrderUtil.rPanelTitle(this.@this.commodity, item.SideValue, item.CashMargin) + "(訂正)";
						this.@this._sellingShortSub.Value = item.SellShort;
						this.@this._sideOptSub.Value = FSharpOption<Side>.Some(item.SideValue);
						this.@this._setExName.Invoke(item.SymbolInfo.symbolInfo.exchangeLabel);
						this.@this._setOrdCondS.Invoke(item.OrdCondText);
						this.@this._setExDayS.Invoke(item.ExDayText);
						var tuple = ModelCommonUtil.numNPadInfo;
						// ModelCommonUtil.numNPadInfo is a three-part tuple whose items are passed
						// to OrderUtil.setNBoxF in order, together with tradingUnit, which is
						// given twice, the Quantity, the unit name and 0.
						OrderUtil.setNBoxF(new ReplaceOrderHelpers.RInfoNumGetter(item), item.SymbolInfo.tradingUnit, item.Quantity, item.SymbolInfo.tradingUnit, tuple.Item1, tuple.Item2, tuple.Item3, item.SymbolInfo.qtyUnitName, 0, this.@this._numNBox);
						this.@this._numNBox.NumOpt = FSharpOption<decimal>.Some(item.Quantity);
						// The cast to int truncates toward zero, so a Quantity of 100.9 gives 100,
						// and a value outside the int range throws OverflowException.
						this.@this._qtySub.Value = (int)item.Quantity;
						// The quantity can be edited only when the order's PatternValue is not in
						// RepUtil.cantChangeNumSet. The same flag drives both the number box and
						// _changeQtyEnableSub.
						bool flag2 = !RepUtil.cantChangeNumSet.Contains(item.PatternValue);
						this.@this._numNBox.EnableSub.Value = flag2;
						this.@this._qtyUnitNameSub.Value = item.SymbolInfo.qtyUnitName;
						this.@this._changeQtyEnableSub.Value = flag2;
						RepTrgOrdCond triggerOrdCond = item.TriggerOrdCond;
						string text;
						// Pattern tag 8 shows only trgSign in the trigger text; every other
						// pattern shows trgElem, trgPrice, trgPriceUnit and trgSign in that order.
						if (item.PatternValue.Tag == 8)
						{
							text = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%sになったら下記条件で発注")).Invoke(triggerOrdCond.trgSign);
						}
						else
						{
							FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>("%sが%s%s%sになったら下記条件で発注"));
							text = FSharpFunc<string, string>.InvokeFast<string, string, string>(new ReplaceOrderHelpers.StringComposeFour(format), triggerOrdCond.trgElem, triggerOrdCond.trgPrice, triggerOrdCond.trgPriceUnit, triggerOrdCond.trgSign);
						}
						string arg = text;
						this.@this._trgCondSub.Value = arg;
						// reqSA is called last, after all subjects hold the new order's values.
						this.@this.reqSA(item);
					}
					else
					{
						ResultCommon<RepPanelInfo, string>.Error error = (ResultCommon<RepPanelInfo, string>.Error)resultCommon;
						string arg = error.item;
						// On a parse error the pending request in _reqDOpt is disposed, _rInfoOpt
						// stays None, and the rate step later leaves _ttRateOptSub unchanged.
						CommonUtil.disposeOpt(this.@this._reqDOpt);
						FSharpAsync<Unit> computation = ViewInteraction.showOKAlertThenClose(arg, this.@this.postVMsg);
						// StartImmediate starts the alert on the current thread and does not wait
						// for it, so this method continues without waiting for the user to close
						// the alert.
						FSharpAsync.StartImmediate(computation, null);
					}
					fsharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				else
				{
					fsharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				FSharpAsync<Unit> computation2 = fsharpAsync;
				FSharpAsync<Unit> computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReplaceOrderHelpers.TtRateOptSetter(this.@this));
				FSharpFunc<Unit, FSharpAsync<Unit>> part = new ReplaceOrderHelpers.ComputationPassThrough(computation3);
				// Runs the parse outcome first, which is always an empty async here, and then the
				// delayed TtRateOptSetter, so the rate is set only after _rInfoOpt has been filled
				// in the same call.
				return AsyncPrimitives.MakeAsync<Unit>(new ReplaceOrderHelpers.AsyncSequenceStep(computation2, part));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			/// <summary>
			/// Response token read by the parse; it is set once in the constructor.
			/// </summary>
			public JToken jObj;

			internal RepInfoLoadAsync(ReplacePanelVM @this, JToken jObj)
			{
			    this.@this = @this;
			    this.jObj = jObj;
			}
		}

		/// <summary>
		/// Forwards a string to the wrapped function, ending the two-string curried chain that
		/// StringComposeOuter starts.
		/// </summary>
		[Serializable]
		internal sealed class StringComposeWrap : FSharpFunc<string, string>
		{
			[DebuggerNonUserCode]
			internal StringComposeWrap(FSharpFunc<string, string> clo2)
			{
				this.clo2 = clo2;
			}

			public override string Invoke(string arg20)
			{
				return this.clo2.Invoke(arg20);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, string> clo2;
		}

		/// <summary>
		/// Curries a two-string function one argument at a time: it applies the first string and
		/// wraps the remaining function in StringComposeWrap.
		/// </summary>
		[Serializable]
		internal sealed class StringComposeOuter : FSharpFunc<string, FSharpFunc<string, string>>
		{
			[DebuggerNonUserCode]
			internal StringComposeOuter(FSharpFunc<string, FSharpFunc<string, string>> clo1)
			{
				this.clo1 = clo1;
			}

			public override FSharpFunc<string, string> Invoke(string arg10)
			{
				return new ReplaceOrderHelpers.StringComposeWrap(this.clo1.Invoke(arg10));
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, string>> clo1;
		}

		[Serializable]
		internal sealed class AsPollingQuery : FSharpFunc<Unit, bool>
		{
			/// <summary>
			/// Ignores its Unit argument and returns the panel's asPolling result at the time of
			/// the call.
			/// </summary>
			public override bool Invoke(Unit a)
			{
				return this.@this.asPolling();
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal AsPollingQuery(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}

		[Serializable]
		internal sealed class JObjFetcher : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Passes the polling flag and the token on to the panel's jObjF, using bool as its
			/// type argument.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(bool asPoll, JToken jObj)
			{
				return this.@this.jObjF<bool>(asPoll, jObj);
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ReplacePanelVM @this;

			internal JObjFetcher(ReplacePanelVM @this)
			{
			    this.@this = @this;
			}
		}
	}
}
