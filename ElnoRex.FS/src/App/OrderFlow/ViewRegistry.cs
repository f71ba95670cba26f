/*
 * Builds, once per process, a fixed catalogue of 32 view entries and publishes it as the AllViews
 * array in declaration order. Each entry pairs a string key, a title string and a newly created
 * factory object. Three of the entries are tab containers, and each of those has an F# list of
 * child view keys published in its own static field. All of this is assigned in the static
 * constructor, so the first read of any field runs the whole build.
 */
namespace App.OrderFlow
{
	using System.Diagnostics;
	using Microsoft.FSharp.Collections;
	using Factories = ElnoRex_FS.VMInfos;

	/// <summary>
	/// Static with no instance state: readers reach the data only through the fields below, and the
	/// type initializer fills all of them before any of them can be read.
	/// </summary>
	internal static class ViewRegistry
	{
		/// <summary>
		/// Holds 32 entries. onlineDeposit is at index 0 and orderSymbolSelect is at index 31,
		/// matching the nesting order below. Readonly fixes only the array reference, so code
		/// holding it can still overwrite individual slots.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly MELSALIN.Model.VMInfo[] AllViews;

		/// <summary>
		/// Child keys for the "TradeInfoViewTab" container, in display-list order. IndexView and
		/// NewsView are not keys of any entry built in this class.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<string> TradeInfoTabViews;

		/// <summary>
		/// Child keys for the "AccountViewTab" container. Of its four keys, only
		/// AccountAssetSummaryView is also the key of an entry registered here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<string> AccountTabViews;

		/// <summary>
		/// Child keys for the "SymbolSearchTab" container. EquitySymbolSearchView,
		/// SettlementSymbolListView and SymbolSearchThemeView are also keys of entries in AllViews;
		/// the other four are not registered here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<string> SymbolSearchTabViews;

		/// <summary>
		/// Not readonly and never assigned in this class, so it starts at 0 and any code in the
		/// assembly can change it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int Revision;

		/// <summary>
		/// The runtime runs this exactly once, before the first access to any static field, and
		/// blocks other threads until it finishes. If any factory constructor throws, the type
		/// stays unusable and every later access raises TypeInitializationException.
		/// </summary>
		static ViewRegistry()
		{
			// Each entry is built as (key, title, factory). A factory instance is created here for
			// every entry, eagerly, even if that view is never opened.
			MELSALIN.Model.VMInfo onlineDeposit = new MELSALIN.Model.VMInfo(
				"NyukinTORVATRA",
				"",
				new Factories.OnlineDepositViewFactory());

			MELSALIN.Model.VMInfo withdrawalRequest = new MELSALIN.Model.VMInfo(
				"ShukkinIraiTORVATRA",
				"",
				new Factories.WithdrawalRequestViewFactory());

			MELSALIN.Model.VMInfo depositWithdrawalInquiry = new MELSALIN.Model.VMInfo(
				"NyuuSyukkinSyoukaiTORVATRA",
				"",
				new Factories.DepositWithdrawalInquiryViewFactory());

			MELSALIN.Model.VMInfo transferDepositWithdraw = new MELSALIN.Model.VMInfo(
				"FurikaeNyushukkinTORVATRA",
				"",
				new Factories.TransferDepositWithdrawViewFactory());

			MELSALIN.Model.VMInfo simulator = new MELSALIN.Model.VMInfo(
				"SimulatorTORVATRA",
				"",
				new Factories.SimulatorViewFactory());

			MELSALIN.Model.VMInfo receiptTransferInquiry = new MELSALIN.Model.VMInfo(
				"SinaUkeSinaWatasiTORVATRA",
				"",
				new Factories.ReceiptTransferInquiryViewFactory());

			MELSALIN.Model.VMInfo transaction = new MELSALIN.Model.VMInfo(
				"TransactionTORVATRA",
				"",
				new Factories.TransactionViewFactory());

			MELSALIN.Model.VMInfo changePoint = new MELSALIN.Model.VMInfo(
				"ChangePointTORVATRA",
				"",
				new Factories.ChangePointViewFactory());

			MELSALIN.Model.VMInfo accountInfo = new MELSALIN.Model.VMInfo(
				"AccountInfoTORVATRA",
				"",
				new Factories.AccountInfoViewFactory());

			MELSALIN.Model.VMInfo ipoOffer = new MELSALIN.Model.VMInfo(
				"IpoOfferTORVATRA",
				"",
				new Factories.IpoOfferViewFactory());

			MELSALIN.Model.VMInfo ipoHistory = new MELSALIN.Model.VMInfo(
				"IpoHistoryTORVATRA",
				"",
				new Factories.IpoHistoryViewFactory());

			MELSALIN.Model.VMInfo investInfo = new MELSALIN.Model.VMInfo(
				"InvestInfo",
				"",
				new Factories.InvestInfoViewFactory());

			MELSALIN.Model.VMInfo secTransfer = new MELSALIN.Model.VMInfo(
				"SecTransfer",
				"",
				new Factories.SecTransferViewFactory());

			// From here on, several entries carry a non-empty title string. Entries built with ""
			// above get no title from this class.
			MELSALIN.Model.VMInfo accountAssetSummary = new MELSALIN.Model.VMInfo(
				"AccountAssetSummaryView",
				"預り資産照会",
				new Factories.AccountAssetSummaryViewFactory());

			MELSALIN.Model.VMInfo changedSymbolJp = new MELSALIN.Model.VMInfo(
				"ChangedSymbolViewJp",
				"銘柄異動(日本株)",
				new Factories.ChangedSymbolJpViewFactory());

			MELSALIN.Model.VMInfo changedSymbolUs = new MELSALIN.Model.VMInfo(
				"ChangedSymbolViewUs",
				"銘柄異動(米国株)",
				new Factories.ChangedSymbolUsViewFactory());

			MELSALIN.Model.VMInfo exchangeSymbolList = new MELSALIN.Model.VMInfo(
				"ExchangeSymbolList",
				"為替",
				new Factories.ExchangeSymbolListViewFactory());

			MELSALIN.Model.VMInfo cfdRateSymbolList = new MELSALIN.Model.VMInfo(
				"CfdRateSymbolList",
				"CFD",
				new Factories.CfdRateSymbolListViewFactory());

			// Tab containers keep the key and title in locals so the entry and its child list sit
			// together. All three tabs pass an empty title.
			string tradeInfoTabKey = "TradeInfoViewTab";
			string tradeInfoTabTitle = "";
			// Nested Cons builds the list head first, so the reading order is the list order:
			// IndexView is the head and ChangedSymbolViewUs is the last element. The field is
			// assigned before the container factory is created, so a factory constructor reading
			// it during type initialization sees the list rather than null.
			TradeInfoTabViews = FSharpList<string>.Cons("IndexView", FSharpList<string>.Cons("ExchangeSymbolList", FSharpList<string>.Cons("CfdRateSymbolList", FSharpList<string>.Cons("NewsView", FSharpList<string>.Cons("ChangedSymbolViewJp", FSharpList<string>.Cons("ChangedSymbolViewUs", FSharpList<string>.Empty))))));
			MELSALIN.Model.VMInfo tradeInfoTab = new MELSALIN.Model.VMInfo(
				tradeInfoTabKey,
				tradeInfoTabTitle,
				new Factories.IndexContainerFactory());

			string accountTabKey = "AccountViewTab";
			string accountTabTitle = "";
			// Same pattern for the account tab. The list holds four keys and is paired with the
			// position-list container factory. The list is stored on this class and is not passed
			// into the entry.
			AccountTabViews = FSharpList<string>.Cons("PositionListView", FSharpList<string>.Cons("OrderListView", FSharpList<string>.Cons("AccountAssetSummaryView", FSharpList<string>.Cons("TradeHistoryView", FSharpList<string>.Empty))));
			MELSALIN.Model.VMInfo accountTab = new MELSALIN.Model.VMInfo(
				accountTabKey,
				accountTabTitle,
				new Factories.PositionListContainerFactory());

			string symbolSearchTabKey = "SymbolSearchTab";
			string symbolSearchTabTitle = "";
			// The symbol search tab lists seven child keys. SpecialBenefitConditionViewModel is a
			// key string like the others, whatever its suffix suggests.
			SymbolSearchTabViews = FSharpList<string>.Cons("EquitySymbolSearchView", FSharpList<string>.Cons("SymbolKeywordSearchView", FSharpList<string>.Cons("SettlementSymbolListView", FSharpList<string>.Cons("SymbolSearchThemeView", FSharpList<string>.Cons("SymbolRefineSearchView", FSharpList<string>.Cons("SpecialBenefitConditionViewModel", FSharpList<string>.Cons("RankingContainerView", FSharpList<string>.Empty)))))));
			MELSALIN.Model.VMInfo symbolSearchTab = new MELSALIN.Model.VMInfo(
				symbolSearchTabKey,
				symbolSearchTabTitle,
				new Factories.SymbolSearchContainerFactory());

			// Reuses the keyword-search factory under its own key. The key
			// "SymbolKeywordSearchView" in SymbolSearchTabViews is therefore not the key of this
			// entry.
			MELSALIN.Model.VMInfo symbolSearchToOrder = new MELSALIN.Model.VMInfo(
				"SymbolSearchToOrderView",
				"",
				new Factories.SymbolKeywordSearchViewFactory());

			MELSALIN.Model.VMInfo accountCommission = new MELSALIN.Model.VMInfo(
				"AccountCommission",
				"",
				new Factories.AccountCommissionViewFactory());

			MELSALIN.Model.VMInfo settlementSymbolList = new MELSALIN.Model.VMInfo(
				"SettlementSymbolListView",
				"決算検索",
				new Factories.SettlementSymbolListViewFactory());

			MELSALIN.Model.VMInfo homeKantan = new MELSALIN.Model.VMInfo(
				"HomeKantanView",
				"ホーム",
				new Factories.HomeKantanViewFactory());

			MELSALIN.Model.VMInfo kantanSearch = new MELSALIN.Model.VMInfo(
				"KantanSearchView",
				"探す",
				new Factories.KantanSearchViewFactory());

			MELSALIN.Model.VMInfo simpleOrderHistoryTab = new MELSALIN.Model.VMInfo(
				"SimpleOrderHistoryTabView",
				"取引状況",
				new Factories.SimpleOrderHistoryTabViewFactory());

			MELSALIN.Model.VMInfo simpleSymbolList = new MELSALIN.Model.VMInfo(
				"SimpleSymbolListView",
				"お気に入り",
				new Factories.SimpleSymbolListViewFactory());

			MELSALIN.Model.VMInfo simpleMorePage = new MELSALIN.Model.VMInfo(
				"SimpleMorePageView",
				"その他",
				new Factories.SimpleMorePageViewFactory());

			// The key matches the head of SymbolSearchTabViews, but this entry uses the general
			// symbol search factory rather than the keyword one.
			MELSALIN.Model.VMInfo equitySymbolSearch = new MELSALIN.Model.VMInfo(
				"EquitySymbolSearchView",
				"銘柄検索",
				new Factories.SymbolSearchViewFactory());

			MELSALIN.Model.VMInfo symbolSearchTheme = new MELSALIN.Model.VMInfo(
				"SymbolSearchThemeView",
				"テーマ検索",
				new Factories.SymbolSearchThemeViewFactory());

			MELSALIN.Model.VMInfo orderSymbolSelect = new MELSALIN.Model.VMInfo(
				"OrderSymbolSelect",
				"",
				new Factories.OrderSymbolSelectViewFactory());

			// The innermost Cons ends with Empty, so the list has exactly the 32 entries named in
			// order. Nothing here checks keys for duplicates; the 32 keys are currently distinct,
			// and a new entry that reuses a key would be accepted silently.
			FSharpList<MELSALIN.Model.VMInfo> views = FSharpList<MELSALIN.Model.VMInfo>.Cons(
				onlineDeposit,
				FSharpList<MELSALIN.Model.VMInfo>.Cons(
					withdrawalRequest,
					FSharpList<MELSALIN.Model.VMInfo>.Cons(
						depositWithdrawalInquiry,
						FSharpList<MELSALIN.Model.VMInfo>.Cons(
							transferDepositWithdraw,
							FSharpList<MELSALIN.Model.VMInfo>.Cons(
								simulator,
								FSharpList<MELSALIN.Model.VMInfo>.Cons(
									receiptTransferInquiry,
									FSharpList<MELSALIN.Model.VMInfo>.Cons(
										transaction,
										FSharpList<MELSALIN.Model.VMInfo>.Cons(
											changePoint,
											FSharpList<MELSALIN.Model.VMInfo>.Cons(
												accountInfo,
												FSharpList<MELSALIN.Model.VMInfo>.Cons(
													ipoOffer,
													FSharpList<MELSALIN.Model.VMInfo>.Cons(
														ipoHistory,
														FSharpList<MELSALIN.Model.VMInfo>.Cons(
															investInfo,
															FSharpList<MELSALIN.Model.VMInfo>.Cons(
																secTransfer,
																FSharpList<MELSALIN.Model.VMInfo>.Cons(
																	accountAssetSummary,
																	FSharpList<MELSALIN.Model.VMInfo>.Cons(
																		changedSymbolJp,
																		FSharpList<MELSALIN.Model.VMInfo>.Cons(
																			changedSymbolUs,
																			FSharpList<MELSALIN.Model.VMInfo>.Cons(
																				exchangeSymbolList,
																				FSharpList<MELSALIN.Model.VMInfo>.Cons(
																					cfdRateSymbolList,
																					FSharpList<MELSALIN.Model.VMInfo>.Cons(
																						tradeInfoTab,
																						FSharpList<MELSALIN.Model.VMInfo>.Cons(
																							accountTab,
																							FSharpList<MELSALIN.Model.VMInfo>.Cons(
																								symbolSearchTab,
																								FSharpList<MELSALIN.Model.VMInfo>.Cons(
																									symbolSearchToOrder,
																									FSharpList<MELSALIN.Model.VMInfo>.Cons(
																										accountCommission,
																										FSharpList<MELSALIN.Model.VMInfo>.Cons(
																											settlementSymbolList,
																											FSharpList<MELSALIN.Model.VMInfo>.Cons(
																												homeKantan,
																												FSharpList<MELSALIN.Model.VMInfo>.Cons(
																													kantanSearch,
																													FSharpList<MELSALIN.Model.VMInfo>.Cons(
																														simpleOrderHistoryTab,
																														FSharpList<MELSALIN.Model.VMInfo>.Cons(
																															simpleSymbolList,
																															FSharpList<MELSALIN.Model.VMInfo>.Cons(
																																simpleMorePage,
																																FSharpList<MELSALIN.Model.VMInfo>.Cons(
																																	equitySymbolSearch,
																																	FSharpList<MELSALIN.Model.VMInfo>.Cons(
																																		symbolSearchTheme,
																																		FSharpList<MELSALIN.Model.VMInfo>.Cons(orderSymbolSelect, FSharpList<MELSALIN.Model.VMInfo>.Empty))))))))))))))))))))))))))))))));
			// ListModule.ToArray copies the list into a new array of the same length and order.
			// The intermediate F# list is then dropped, and only the array is kept.
			AllViews = ListModule.ToArray<MELSALIN.Model.VMInfo>(views);
		}
	}
}
