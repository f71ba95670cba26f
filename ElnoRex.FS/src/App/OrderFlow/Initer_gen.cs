/*
 * Builds read-only parameter objects and lookup tables for the ranking, capacity, symbol-list and
 * coach-mark view models, and defines small function objects that let C# code hand behaviour to F#
 * APIs as FSharpFunc values. The static constructor of RankingParamDefaults assigns every readonly
 * field in one pass, so reading any field first runs that whole constructor. KeyAdder and
 * SettingValueCopier write into a Dictionary<string,bool> supplied at construction. The
 * OrderSelectHandlers classes wrap a view model or a utility call as a callback. Every Invoke here
 * returns null, which is how F# unit is represented on the C# side.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model;
using ElnoRex.FS;
using OrderSymbolSelectVM = ElnoRex.FS.OrderSymbolSelectVM;
namespace App.OrderFlow
{
	/// <summary>
	/// Holds shared defaults as static readonly fields, so they are set once and cannot be
	/// reassigned after the static constructor finishes. SettingIndex is the only field left
	/// writable.
	/// </summary>
	internal static class RankingParamDefaults
	{
		internal static readonly CommonUtil.CapacityVMParam CapacityParam;
		/// <summary>
		/// Pairs an int key with a list of capacity detail rows. It is filled with a single entry
		/// under key 1.
		/// </summary>
		internal static readonly FSharpList<Tuple<int, FSharpList<CommonUtil.CapacityVMParamDetail>>> CapacityDetailsList;
		internal static readonly CommonUtil.RankingVMParam RankingParamMain;
		/// <summary>
		/// Each tuple is (ranking category, market label, code string). Every category here also
		/// appears as the first element of a RankingDisplayList entry, which is how a code can be
		/// matched to its display row.
		/// </summary>
		internal static readonly FSharpList<Tuple<string, string, string>> RankingCodeList;
		/// <summary>
		/// Each tuple is (ranking category, primary field name, secondary field name, unit label,
		/// composite format string). An empty secondary field name means only one value is shown
		/// for that category.
		/// </summary>
		internal static readonly FSharpList<Tuple<string, string, string, string, string>> RankingDisplayList;
		internal static readonly CommonUtil.RankingVMParam RankingParamAlt;
		internal static readonly FSharpList<Tuple<string, string, string>> OverseasRankingCodeList;
		internal static readonly FSharpList<Tuple<string, string, string, string, string>> OverseasDisplayList;
		/// <summary>
		/// Maps a security type to the ranking parameters to use for it. The mapping itself lives
		/// in VMParamUtil.RankingParamSelector.
		/// </summary>
		internal static readonly FSharpFunc<MELSALIN.Model.BaseDef.SecT, CommonUtil.RankingVMParam> SecTRankingSelector;
		internal static readonly CommonUtil.SymbolListMgrParam SymbolListParam;
		internal static readonly CommonUtil.CoachMarkVMParam CoachMarkParam;
		/// <summary>
		/// Takes a string paired with a callback that receives ViewMessage values, matching the
		/// shape of ViewMessageForwarder below.
		/// </summary>
		internal static readonly FSharpFunc<Tuple<string, FSharpFunc<ViewMessage, Unit>>, Unit> ViewMessageHandler;
		/// <summary>
		/// Takes a string and returns a bool paired with a string.
		/// </summary>
		internal static readonly FSharpFunc<string, Tuple<bool, string>> LookupFlagFunc;
		internal static int SettingIndex;
		/// <summary>
		/// The runtime runs this once, before the first access to any static member, and guarantees
		/// it runs only once even with concurrent readers. If it throws, every later access to the
		/// class throws TypeInitializationException.
		/// </summary>
		static RankingParamDefaults()
		{
			// Holds exactly one entry: key 1, with a single "AssetStock" detail row whose second
			// argument is empty and whose flag is false.
			CapacityDetailsList = ListModule.OfArray(new[]
			{
				Tuple.Create(1, ListModule.OfArray(new[] { new CommonUtil.CapacityVMParamDetail("AssetStock", "", false) }))
			});
			CapacityParam = new CommonUtil.CapacityVMParam(VMParamUtil.CapacityDetailRows, 1, false);
			// Codes are compared as strings, not numbers, so they must match the caller's keys
			// exactly, with no leading zeros added or removed.
			RankingCodeList = ListModule.OfArray(new[]
			{
				Tuple.Create("値上がり率", "全市場", "101"),
				Tuple.Create("値上がり率", "東証全体", "102"),
				Tuple.Create("値上がり率", "東証P", "103"),
				Tuple.Create("値上がり率", "東証S", "104"),
				Tuple.Create("値上がり率", "東証G", "105"),
				Tuple.Create("値上がり率", "名証", "111"),
				Tuple.Create("値上がり率", "福証", "112"),
				Tuple.Create("値上がり率", "札証", "113"),
				Tuple.Create("値下がり率", "全市場", "201"),
				Tuple.Create("値下がり率", "東証全体", "202"),
				Tuple.Create("値下がり率", "東証P", "203"),
				Tuple.Create("値下がり率", "東証S", "204"),
				Tuple.Create("値下がり率", "東証G", "205"),
				Tuple.Create("値下がり率", "名証", "211"),
				Tuple.Create("値下がり率", "福証", "212"),
				Tuple.Create("値下がり率", "札証", "213"),
				Tuple.Create("出来高", "全市場", "301"),
				Tuple.Create("出来高", "東証全体", "302"),
				Tuple.Create("出来高", "東証P", "303"),
				Tuple.Create("出来高", "東証S", "304"),
				Tuple.Create("出来高", "東証G", "305"),
				Tuple.Create("出来高", "名証", "311"),
				Tuple.Create("出来高", "福証", "312"),
				Tuple.Create("出来高", "札証", "313"),
				Tuple.Create("売買代金", "全市場", "401"),
				Tuple.Create("売買代金", "東証全体", "402"),
				Tuple.Create("売買代金", "東証P", "403"),
				Tuple.Create("売買代金", "東証S", "404"),
				Tuple.Create("売買代金", "東証G", "405"),
				Tuple.Create("売買代金", "名証", "411"),
				Tuple.Create("売買代金", "福証", "412"),
				Tuple.Create("売買代金", "札証", "413"),
				Tuple.Create("TICK回数", "全市場", "501"),
				Tuple.Create("TICK回数", "東証全体", "502"),
				Tuple.Create("TICK回数", "東証P", "503"),
				Tuple.Create("TICK回数", "東証S", "504"),
				Tuple.Create("TICK回数", "東証G", "505"),
				Tuple.Create("TICK回数", "名証", "511"),
				Tuple.Create("TICK回数", "福証", "512"),
				Tuple.Create("TICK回数", "札証", "513"),
				Tuple.Create("出来高急増", "全市場", "601"),
				Tuple.Create("出来高急増", "東証全体", "602"),
				Tuple.Create("出来高急増", "東証P", "603"),
				Tuple.Create("出来高急増", "東証S", "604"),
				Tuple.Create("出来高急増", "東証G", "605"),
				Tuple.Create("出来高急増", "名証", "611"),
				Tuple.Create("出来高急増", "福証", "612"),
				Tuple.Create("出来高急増", "札証", "613"),
				Tuple.Create("売買代金急増", "全市場", "701"),
				Tuple.Create("売買代金急増", "東証全体", "702"),
				Tuple.Create("売買代金急増", "東証P", "703"),
				Tuple.Create("売買代金急増", "東証S", "704"),
				Tuple.Create("売買代金急増", "東証G", "705"),
				Tuple.Create("売買代金急増", "名証", "711"),
				Tuple.Create("売買代金急増", "福証", "712"),
				Tuple.Create("売買代金急増", "札証", "713"),
				Tuple.Create("信用売残増", "全市場", "10001"),
				Tuple.Create("信用売残増", "東証全体", "10002"),
				Tuple.Create("信用売残増", "東証P", "10007"),
				Tuple.Create("信用売残増", "東証S", "10008"),
				Tuple.Create("信用売残増", "東証G", "10009"),
				Tuple.Create("信用売残増", "名証", "10006"),
				Tuple.Create("信用売残減", "全市場", "10011"),
				Tuple.Create("信用売残減", "東証全体", "10012"),
				Tuple.Create("信用売残減", "東証P", "10017"),
				Tuple.Create("信用売残減", "東証S", "10018"),
				Tuple.Create("信用売残減", "東証G", "10019"),
				Tuple.Create("信用売残減", "名証", "10016"),
				Tuple.Create("信用買残増", "全市場", "10101"),
				Tuple.Create("信用買残増", "東証全体", "10102"),
				Tuple.Create("信用買残増", "東証P", "10107"),
				Tuple.Create("信用買残増", "東証S", "10108"),
				Tuple.Create("信用買残増", "東証G", "10109"),
				Tuple.Create("信用買残増", "名証", "10106"),
				Tuple.Create("信用買残減", "全市場", "10201"),
				Tuple.Create("信用買残減", "東証全体", "10202"),
				Tuple.Create("信用買残減", "東証P", "10207"),
				Tuple.Create("信用買残減", "東証S", "10208"),
				Tuple.Create("信用買残減", "東証G", "10209"),
				Tuple.Create("信用買残減", "名証", "10206"),
				Tuple.Create("信用高倍率", "全市場", "10301"),
				Tuple.Create("信用高倍率", "東証全体", "10302"),
				Tuple.Create("信用高倍率", "東証P", "10307"),
				Tuple.Create("信用高倍率", "東証S", "10308"),
				Tuple.Create("信用高倍率", "東証G", "10309"),
				Tuple.Create("信用高倍率", "名証", "10306"),
				Tuple.Create("信用低倍率", "全市場", "10401"),
				Tuple.Create("信用低倍率", "東証全体", "10402"),
				Tuple.Create("信用低倍率", "東証P", "10407"),
				Tuple.Create("信用低倍率", "東証S", "10408"),
				Tuple.Create("信用低倍率", "東証G", "10409"),
				Tuple.Create("信用低倍率", "名証", "10406"),
				Tuple.Create("業種別指数", "値上がり率", "801"),
				Tuple.Create("業種別指数", "値下がり率", "802")
			});
			// The explicit plus sign in "{0:+#,0.00;-#,0.00;0.00}" plus the section separators
			// give these results: 1234.5 becomes "+1,234.50", -0.5 becomes "-0.50", and 0 becomes
			// "0.00". "{0:N0}" rounds to whole numbers with group separators, so 12345.6 becomes
			// "12,346" in a culture that uses commas. "{0:#,0.000}" keeps three decimals, so 1.5
			// becomes "1.500".
			RankingDisplayList = ListModule.OfArray(new[]
			{
				Tuple.Create("値上がり率", "ChangedRatio", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("値下がり率", "ChangedRatio", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("出来高", "TradVolume", "", "千株", "{0:N0}"),
				Tuple.Create("売買代金", "TradValue", "", "百万円", "{0:N0}"),
				Tuple.Create("TICK回数", "TickCount", "", "回", "{0:N0}"),
				Tuple.Create("出来高急増", "EstrangeFromTradVolume", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("売買代金急増", "EstrangeFromTradValue", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("信用売残増", "MarginSellQty", "MarginDiffFromLastSellQty", "千株", "{0:#,0.000}"),
				Tuple.Create("信用売残減", "MarginSellQty", "MarginDiffFromLastSellQty", "千株", "{0:#,0.000}"),
				Tuple.Create("信用買残増", "MarginBuyQty", "MarginDiffFromLastBuyQty", "千株", "{0:#,0.000}"),
				Tuple.Create("信用買残減", "MarginBuyQty", "MarginDiffFromLastBuyQty", "千株", "{0:#,0.000}"),
				Tuple.Create("信用高倍率", "MarginRatio", "", "倍", "{0:#,0.00}"),
				Tuple.Create("信用低倍率", "MarginRatio", "", "倍", "{0:#,0.00}"),
				Tuple.Create("業種別指数", "ChangedRatio", "", "%", "{0:+#,0.00;-#,0.00;0.00}")
			});
			RankingParamMain = new CommonUtil.RankingVMParam(VMParamUtil.KantanRankingRows, VMParamUtil.RankingDetailRows);
			// Same tuple shape as RankingCodeList. Each of its five categories has a matching row
			// in OverseasDisplayList.
			OverseasRankingCodeList = ListModule.OfArray(new[]
			{
				Tuple.Create("値上がり率", "米国", "120"),
				Tuple.Create("値下がり率", "米国", "220"),
				Tuple.Create("出来高", "米国", "320"),
				Tuple.Create("TICK回数", "米国", "520"),
				Tuple.Create("出来高急増", "米国", "620")
			});
			OverseasDisplayList = ListModule.OfArray(new[]
			{
				Tuple.Create("値上がり率", "ChangedRatio", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("値下がり率", "ChangedRatio", "", "%", "{0:+#,0.00;-#,0.00;0.00}"),
				Tuple.Create("出来高", "TradVolume", "", "千株", "{0:N0}"),
				Tuple.Create("TICK回数", "TickCount", "", "回", "{0:N0}"),
				Tuple.Create("出来高急増", "EstrangeFromTradVolume", "", "%", "{0:+#,0.00;-#,0.00;0.00}")
			});
			RankingParamAlt = new CommonUtil.RankingVMParam(VMParamUtil.ExtraRankingRows, VMParamUtil.ExtraDetailRows);
			SecTRankingSelector = new VMParamUtil.RankingParamSelector();
			SymbolListParam = new CommonUtil.SymbolListMgrParam(new VMParamUtil.ShouldShowWalkThrough());
			CoachMarkParam = new CommonUtil.CoachMarkVMParam(new VMParamUtil.KeyIfStandardMode());
			ViewMessageHandler = new VMParamUtil.ApplyKantanSettingFunc();
			LookupFlagFunc = new VMParamUtil.ValidatePasswordFunc();
		}
		/// <summary>
		/// Adds every incoming key to targetDictionary with the value false. The pair's string
		/// value is not used.
		/// </summary>
		[Serializable]
		internal sealed class KeyAdder : FSharpFunc<KeyValuePair<string, string>, Unit>
		{
			public Dictionary<string, bool> targetDictionary;
			[DebuggerNonUserCode]
			internal KeyAdder(Dictionary<string, bool> targetDictionary)
			{
				this.targetDictionary = targetDictionary;
			}
			public override Unit Invoke(KeyValuePair<string, string> kv)
			{
				// Dictionary.Add throws ArgumentException if the key is already present, so the
				// source must not repeat a key and the dictionary must not already hold it.
				targetDictionary.Add(kv.Key, false);
				return null;
			}
		}
		/// <summary>
		/// Copies the boolean for a key from the stored setting into targetValues, but only when
		/// the setting has an item for that key. Otherwise targetValues keeps whatever value it
		/// held.
		/// </summary>
		[Serializable]
		internal sealed class SettingValueCopier : FSharpFunc<KeyValuePair<string, string>, Unit>
		{
			/// <summary>
			/// Must be Some when Invoke runs. The F# None value is null in C#, so reading .Value on
			/// None throws.
			/// </summary>
			public FSharpOption<NewsRefineItemSetting> setting;
			public Dictionary<string, bool> targetValues;
			[DebuggerNonUserCode]
			internal SettingValueCopier(FSharpOption<NewsRefineItemSetting> setting, Dictionary<string, bool> targetValues)
			{
				this.setting = setting;
				this.targetValues = targetValues;
			}
			public override Unit Invoke(KeyValuePair<string, string> kv)
			{
				if (setting.Value.Items.ContainsKey(kv.Key))
				{
					// Indexer assignment overwrites an existing entry or inserts a new one. This
					// step therefore works whether or not the key was added beforehand.
					targetValues[kv.Key] = setting.Value.Items[kv.Key];
					return null;
				}
				return null;
			}
		}
	}
	internal static class OrderSelectHandlers
	{
		/// <summary>
		/// Captures one view model and forwards each ViewMessage to it through GlobalDef.postVMsg.
		/// The same sender is used for the lifetime of the instance.
		/// </summary>
		[Serializable]
		internal sealed class ViewMessageForwarder : FSharpFunc<ViewMessage, Unit>
		{
			public OrderSymbolSelectVM sender;
			[DebuggerNonUserCode]
			internal ViewMessageForwarder(OrderSymbolSelectVM sender)
			{
				this.sender = sender;
			}
			public override Unit Invoke(ViewMessage vMsg)
			{
				GlobalDef.postVMsg<OrderSymbolSelectVM, ViewMessage>(sender, vMsg);
				return null;
			}
		}
		[Serializable]
		internal sealed class ThemeSearchInvoker : FSharpFunc<object, Unit>
		{
			/// <summary>
			/// The view model whose toThemeSearch is called on every Invoke.
			/// </summary>
			public OrderSymbolSelectVM viewModel;
			internal ThemeSearchInvoker(OrderSymbolSelectVM viewModel) { this.viewModel = viewModel; }
			/// <summary>
			/// The argument is ignored; the theme search opens from viewModel.
			/// </summary>
			public override Unit Invoke(object _arg1)
			{
				viewModel.toThemeSearch();
				return null;
			}
		}
		/// <summary>
		/// Holds no state, so a single instance can serve any number of calls. It exists to turn a
		/// six-element tuple argument into the separate parameters that overwrapOrdTypeSele
		/// expects.
		/// </summary>
		[Serializable]
		internal sealed class OrderTypeSelectInvoker : FSharpFunc<Tuple<SymbolSearchThemeResultVM, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string>, Unit>
		{
			[DebuggerNonUserCode]
			internal OrderTypeSelectInvoker()
			{
			}
			public override Unit Invoke(Tuple<SymbolSearchThemeResultVM, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> tupledArg)
			{
				SymbolSearchThemeResultVM resultVM = tupledArg.Item1;
				MELSALIN.Model.BaseDef.SecT secType = tupledArg.Item2;
				string item3 = tupledArg.Item3;
				string item4 = tupledArg.Item4;
				MELSALIN.Model.BaseDef.ExchangeCode exchange = tupledArg.Item5;
				string item6 = tupledArg.Item6;
				// Arguments are passed in the same order as the tuple items, Item1 through Item6.
				// Reordering the tuple type would silently swap the two pairs of strings, because
				// each pair has the same type.
				OrderTypeSeleUtil.overwrapOrdTypeSele<SymbolSearchThemeResultVM>(resultVM, secType, item3, item4, exchange, item6);
				return null;
			}
		}
	}
}
