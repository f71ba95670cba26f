/*
 * Pairs each view-model type with a factory that builds the Xamarin.Forms view shown for it, and
 * hands every pairing to a ViewMgr. SetVMToView runs all registrations inside one Task.Run body,
 * so they happen in listed order on a thread-pool thread while the caller carries on without
 * waiting. The factories are lambdas, so no view is built during registration; each call to a
 * factory makes a new view instance. Some views receive an Environment value through their
 * constructor, and a few view classes serve more than one view-model type with different
 * arguments. EndRegistVMKeyToView closes the sequence after the last pairing.
 */
using System.Threading.Tasks;
using AppCommon;
using MELSALIN.Model;
using static MELSALIN.Model.WalkThroug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex
{
    public partial class App : AppBase
    {
		/// <summary>
		/// The vMgr passed in is captured by the task's lambda, so it may still be in use on
		/// another thread after this method has returned to its caller.
		/// </summary>
		private static void SetVMToView(ViewMgr vMgr)
		{
			// The returned Task is not kept, so the caller gets no completion signal. An exception
			// thrown by any registration stays inside that Task instead of reaching the caller,
			// and it also skips every later line, including EndRegistVMKeyToView.
			Task.Run(() =>
			{
                // The key is the System.Type from typeof, not an instance. The lambda body runs
                // only when the factory is invoked, so the view constructor and its Environment
                // argument are evaluated at that point rather than during registration.
                vMgr.RegistVMKeyToView(typeof(SymbolKeywordSearchVM), () => new Views.SymbolSearchView(Environment.VN_SymbolSearch));
                vMgr.RegistVMKeyToView(typeof(SymbolSearchResultSelectorViewModel), () => new Views.SymbolSearchResultSelectorView());
                vMgr.RegistVMKeyToView(typeof(SymbolInfoContainerVM), () => new Views.SymbolInfoContainerPageView());
                vMgr.RegistVMKeyToView(typeof(SymbolDetailViewModel), () => new Views.SymbolDetailPageView());
                vMgr.RegistVMKeyToView(typeof(SymbolInfoDetailViewModel), () => new Views.SymbolInfoDetailView());
                vMgr.RegistVMKeyToView(typeof(SymbolInfoRecordViewModel), () => new Views.SymbolInfoRecordView());
                vMgr.RegistVMKeyToView(typeof(SymbolInfoMarginViewModel), () => new Views.SymbolInfoMarginView());
                vMgr.RegistVMKeyToView(typeof(SpecialBenefitDetailViewModel), () => new Views.SpecialBenefitDetailView());
                // IndividualBrandNewsDetailViewModel here and NewsListViewModel further down both
                // get a fresh NewsView, so that one view class serves two view-model types.
                vMgr.RegistVMKeyToView(typeof(IndividualBrandNewsDetailViewModel), () => new Views.NewsView());
                // Order and position views take the Environment value for their screen. Views
                // built with no argument rely on whatever their parameterless constructors set.
                vMgr.RegistVMKeyToView(typeof(OrderListViewModel), () => new Views.OrderListPageView(Environment.VN_OrderList));
                vMgr.RegistVMKeyToView(typeof(OrderDetailViewModel), () => new Views.OrderDetailPageView(Environment.VN_OrderDetail));
                vMgr.RegistVMKeyToView(typeof(OrderRefineSearchViewModel), () => new Views.OrderRefineSearchView());
                vMgr.RegistVMKeyToView(typeof(PositionListViewModel), () => new Views.PositionListView(Environment.VN_PositionList));
                vMgr.RegistVMKeyToView(typeof(PositionDetailListViewModel), () => new Views.PositionDetailListView(Environment.VN_PositionDetail));
                // PositionRepaymentSpecifiedView receives the same VN_PositionDetail value as
                // PositionDetailListView on the line above, so both views are constructed with an
                // identical argument.
                vMgr.RegistVMKeyToView(typeof(PositionRepaymentSpecifiedViewModel), () => new Views.PositionRepaymentSpecifiedView(Environment.VN_PositionDetail));
                vMgr.RegistVMKeyToView(typeof(PositionDetailMarginViewModel), () => new Views.PositionDetailMarginView(Environment.VN_PositionDetailMargin));
                vMgr.RegistVMKeyToView(typeof(PositionRefineSearchViewModel), () => new Views.PositionRefineSearchView());
                vMgr.RegistVMKeyToView(typeof(PositionMenuViewModel), () => new Views.PositionMenuView());
                vMgr.RegistVMKeyToView(typeof(IndexSymbolListVM), () => new Views.IndexPageView(Environment.VN_Index));
                vMgr.RegistVMKeyToView(typeof(ForexSymbolListVM), () => new Views.ForexPageView());
                vMgr.RegistVMKeyToView(typeof(InformationViewModel), () => new Views.InformationPageView());
                // DetailContainerPageView is shared. The Information container gets VN_Information
                // here, while NewsDetailContainerVM two lines down gets VN_NewsDetail, so the
                // argument is the only thing that distinguishes the two instances.
                vMgr.RegistVMKeyToView(typeof(InformationDetailContainerVM), () => new Views.DetailContainerPageView(Environment.VN_Information));
				vMgr.RegistVMKeyToView(typeof(InformationDetailVM), () => new Views.InformationDetailView());
				vMgr.RegistVMKeyToView(typeof(NewsDetailContainerVM), () => new Views.DetailContainerPageView(Environment.VN_NewsDetail));
				vMgr.RegistVMKeyToView(typeof(NewsDetailVM), () => new Views.NewsDetailView());
                // Types written with a prefix such as AppCommon.Views, FS or MELSALIN.Model.Core
                // are qualified at the call. The rest resolve through the file's using directives
                // or its enclosing namespace.
                vMgr.RegistVMKeyToView(typeof(AppCommon.Views.EditableListVM), () => new Views.EditableListView());
                vMgr.RegistVMKeyToView(typeof(RankingContainerViewModel), () => new Views.RankingContainerPageView());
                vMgr.RegistVMKeyToView(typeof(NewsListViewModel), () => new Views.NewsView());
                vMgr.RegistVMKeyToView(typeof(NewsSymbolListViewModel), () => new Views.NewsSymbolListView());
                vMgr.RegistVMKeyToView(typeof(NewsCategoryViewModel), () => new Views.NewsCategoryPageView());
				// Each symbol-list sheet view-model maps to its own view. In this group only the
				// sheet list page takes an Environment value (VN_SymbolList).
				vMgr.RegistVMKeyToView(typeof(SymbolListSheetListVM), () => new Views.SymbolListSheetListPageView(Environment.VN_SymbolList));
                vMgr.RegistVMKeyToView(typeof(SymbolListSheetSelectorVM), () => new Views.SymbolListSheetSelectorView());
                vMgr.RegistVMKeyToView(typeof(SymbolListSheetVM), () => new Views.SymbolListSheetView());
				vMgr.RegistVMKeyToView(typeof(SymbolListSheetEditVM), () => new Views.SymbolListSheetEditPageView());
				vMgr.RegistVMKeyToView(typeof(SymbolListItemAddVM), () => new Views.SymbolListItemAddPageView());
                vMgr.RegistVMKeyToView(typeof(SymbolListRegisterViewModel), () => new Views.SymbolListRegisterView());
                vMgr.RegistVMKeyToView(typeof(IndexSymbolSearchVM), () => new Views.IndexSymbolSearchView());
                vMgr.RegistVMKeyToView(typeof(OPViewListVM), () => new Views.OPPageView());
                vMgr.RegistVMKeyToView(typeof(OPViewViewModel), () => new Views.OPView());
                vMgr.RegistVMKeyToView(typeof(OPViewDetailViewModel), () => new Views.OPViewDetailView());
                vMgr.RegistVMKeyToView(typeof(SpecialBenefitViewModel), () => new Views.SpecialBenefitPageView());
                vMgr.RegistVMKeyToView(typeof(SpecialBenefitResultViewModel), () => new Views.SpecialBenefitResultPageView());
                vMgr.RegistVMKeyToView(typeof(SpecialBenefitConditionViewModel), () => new Views.SpecialBenefitConditionPageView());
                vMgr.RegistVMKeyToView(typeof(LoginVM), () => new Views.LoginPageView());
                vMgr.RegistVMKeyToView(typeof(FutureListViewModel), () => new Views.FutureListPageView());
                // Names such as SettingUtil.SettingVM are reached through an outer type or
                // namespace. Only the resulting Type value matters as the key.
                vMgr.RegistVMKeyToView(typeof(SettingUtil.SettingVM), () => new Views.SettingPageView());
                vMgr.RegistVMKeyToView(typeof(FutureListDetailViewModel), () => new Views.FutureListDetailView());
                vMgr.RegistVMKeyToView(typeof(DerivSymbolFilterSettingVM), () => new Views.DerivSymbolFilterSettingView());
                vMgr.RegistVMKeyToView(typeof(WebViewVM), () => new Views.WebPageView());
                vMgr.RegistVMKeyToView(typeof(ChartVM), () => new Views.ChartPageView());
                vMgr.RegistVMKeyToView(typeof(ChartSeleIndSettingVM), () => new Views.ChartSeleIndSettingPageView());
                vMgr.RegistVMKeyToView(typeof(ChartIndSettingVM), () => new Views.ChartIndSettingPageView());
                // Order panel views come from the Views.OrderPanels namespace, while OrderPanelVM
                // two lines down maps to a page in Views itself.
                vMgr.RegistVMKeyToView(typeof(OrderFullBoardVM), () => new Views.OrderPanels.OrderFullBoardPageView());
                vMgr.RegistVMKeyToView(typeof(Order2WayVM), () => new Views.OrderPanels.Order2WayPageView());
                vMgr.RegistVMKeyToView(typeof(OrderPanelVM), () => new Views.OrderPanelPageView());
                vMgr.RegistVMKeyToView(typeof(OrderUtil.OrderConfirmVM), () => new Views.OrderPanels.OrderConfirmPageView());
                vMgr.RegistVMKeyToView(typeof(OrderSelectMenuViewModel), () => new Views.OrderPanels.OrderSelectMenuPageView());
                vMgr.RegistVMKeyToView(typeof(OrderTypeSelectViewModel), () => new Views.OrderPanels.OrderTypeSelectPageView());
                vMgr.RegistVMKeyToView(typeof(ReplacePanelVM), () => new Views.OrderPanels.ReplacePanelPageView());
                vMgr.RegistVMKeyToView(typeof(BoardInputVM), () => new Views.OrderPanels.BoardInputPageView());
                vMgr.RegistVMKeyToView(typeof(ModelCommonUtil.NumPadVM), () => new Views.OrderPanels.NumPadPageView());
                vMgr.RegistVMKeyToView(typeof(BoardVM), () => new Views.BoardView());
                vMgr.RegistVMKeyToView(typeof(SettingUtil.SettingSelectVM), () => new Views.Setting.SettengSelectPageView());
                vMgr.RegistVMKeyToView(typeof(PassSaveVM), () => new Views.PassSavePageView());
                vMgr.RegistVMKeyToView(typeof(ViewContainerVM), () => new Views.ViewContainerPageView());
                vMgr.RegistVMKeyToView(typeof(ViewContainerWithHeaderKVVM), () => new Views.ViewContainerWithHeaderPageView());
                vMgr.RegistVMKeyToView(typeof(AppCommon.Views.TabOrderEditVM), () => new Views.TabOrderEditPage());
                // These three container models come from MELSALIN.Model.Core and are paired with
                // screens from AppCommon rather than this app's Views.
                vMgr.RegistVMKeyToView(typeof(MELSALIN.Model.Core.MvxVCont1VM), () => new AppCommon.Views.MvxVCont1View());
                vMgr.RegistVMKeyToView(typeof(MELSALIN.Model.Core.MvxVCont2VM), () => new AppCommon.Views.MvxVCont2View());
                vMgr.RegistVMKeyToView(typeof(MELSALIN.Model.Core.MvxVCont3VM), () => new AppCommon.Views.MvxVCont3View());
                vMgr.RegistVMKeyToView(typeof(HomeViewModel), () => new Views.HomeView());
                vMgr.RegistVMKeyToView(typeof(FS.Model.HomeKantanVM), () => new Views.HomeKantanView());
                // WalkThrougVM and WalkThrougLastVM are written without a prefix. The using static
                // import of MELSALIN.Model.WalkThroug lets that type's static members and nested
                // types be named here without qualification.
                vMgr.RegistVMKeyToView(typeof(WalkThrougVM), () => new Views.WalkThroughContainerView());
                vMgr.RegistVMKeyToView(typeof(WalkThrougLastVM), () => new Views.WalkThroughLastView());
                vMgr.RegistVMKeyToView(typeof(FS.SymbolSearchThemeVM), () => new Views.SymbolSearchThemePageView(Environment.VN_SymbolSearchTheme));
                vMgr.RegistVMKeyToView(typeof(SymbolSearchThemeResultVM), () => new Views.SymbolSearchThemeResultPageView(Environment.VN_SymbolSearchThemeResult));
                vMgr.RegistVMKeyToView(typeof(RelatedThemeListVM), () => new Views.RelatedThemeListView());
                vMgr.RegistVMKeyToView(typeof(SymbolRefineSearchVM), () => new Views.SymbolRefineSearchPageView(Environment.VN_SymbolRefineSearch));
                vMgr.RegistVMKeyToView(typeof(SymbolRefineSearchResultVM), () => new Views.SymbolRefineSearchResultPageView());
                vMgr.RegistVMKeyToView(typeof(SLTOUListVM), () => new Views.SLTOUListPageView(Environment.VN_SLTOU));
                vMgr.RegistVMKeyToView(typeof(SLTOUConfirmVM), () => new Views.SLTOUConfirmPageView(Environment.VN_SLTOUConfirm));
                vMgr.RegistVMKeyToView(typeof(AccountPLVM), () => new Views.AccountPLPageView(Environment.VN_AccountPL));
                vMgr.RegistVMKeyToView(typeof(AccountPLDetailVM), () => new Views.AccountPLDetailPageView(Environment.VN_AccountPLDetail));
                vMgr.RegistVMKeyToView(typeof(ChartOrderVM), () => new Views.OrderPanels.ChartOrderPageView());
                // The log screen pairs an AppCommon view-model with an AppCommon view, like the
                // three container models registered above.
                vMgr.RegistVMKeyToView(typeof(AppCommon.Views.LogViewModel), () => new AppCommon.Views.LogView());
                vMgr.RegistVMKeyToView(typeof(TradeHistoryVM), () => new Views.TradeHistoryPageView(Environment.VN_TradeHistory));
                vMgr.RegistVMKeyToView(typeof(SymbolRegulationVM), () => new Views.SymbolRegulationView());
                vMgr.RegistVMKeyToView(typeof(DividedReceiveSettingVM), () => new Views.DividedReceiveSettingPageView());
                vMgr.RegistVMKeyToView(typeof(PassChangeVM), () => new Views.PassChangePageView());
                vMgr.RegistVMKeyToView(typeof(MailSettingVM), () => new Views.MailSettingPageView());
                vMgr.RegistVMKeyToView(typeof(AccountCommissionSettingVM), () => new Views.AccountCommissionSettingPageView());
                // AccountAssetSummaryPageView here and CapacityPageView on the next line are both
                // built with VN_Capacity.
                vMgr.RegistVMKeyToView(typeof(AccountAssetSummaryVM), () => new Views.AccountAssetSummaryPageView(Environment.VN_Capacity));
                vMgr.RegistVMKeyToView(typeof(CapacityViewModel), () => new Views.CapacityPageView(Environment.VN_Capacity));
                // QuarterlyVM maps to ShikihoPageView with VM_Shikiho. The type names differ, so
                // this line is the only place that fixes the pairing.
                vMgr.RegistVMKeyToView(typeof(QuarterlyVM), () => new Views.ShikihoPageView(Environment.VM_Shikiho));
                vMgr.RegistVMKeyToView(typeof(EnterpriseInfoVM), () => new Views.EnterpriseInfoView());
                vMgr.RegistVMKeyToView(typeof(AccountCommissionVM), () => new Views.AccountCommissionPageView());
                vMgr.RegistVMKeyToView(typeof(MELSALIN.Model.CoachMark.CoachMarkVM), () => new Views.CoachMarkView());
                vMgr.RegistVMKeyToView(typeof(SetJrNISAVM), () => new Views.SetJrNISAPageView());
                vMgr.RegistVMKeyToView(typeof(SymbolHistoryVM), () => new Views.SymbolHistoryPageView());
                vMgr.RegistVMKeyToView(typeof(FS.OrderSymbolSelectVM), () => new Views.OrderSymbolSelectPageView());
                // VisualClosingVM is shown through WebViewByUrlView, which is a different view
                // from the WebPageView that WebViewVM gets above.
                vMgr.RegistVMKeyToView(typeof(VisualClosingVM), () => new Views.WebViewByUrlView());
                vMgr.RegistVMKeyToView(typeof(NewsRefineVM), () => new Views.NewsRefineView());

                // The FS.Simple* view-models from here on get views of their own. These are
                // separate from the views paired with the unprefixed order, position and symbol
                // models earlier in the list.
                vMgr.RegistVMKeyToView(typeof(FS.SimpleOrderListViewModel), () => new Views.SimpleOrderListPageView());
                vMgr.RegistVMKeyToView(typeof(FS.SimpleOrderVM), () => new Views.OrderPanels.SimpleOrderView());
                vMgr.RegistVMKeyToView(typeof(FS.SimpleCancelVM), () => new Views.OrderPanels.SimpleCancelView());
                vMgr.RegistVMKeyToView(typeof(FS.SimpleSymbolDetailVM), () => new Views.SimpleSymbolDetailView());

                // Kantan search models use views from the Views.Kantan namespace.
                // FS.SimpleAccountPL further down is the only other key that maps into that
                // namespace.
                vMgr.RegistVMKeyToView(typeof(KantanSearchVM), () => new Views.Kantan.KantanSearchView());
                vMgr.RegistVMKeyToView(typeof(KantanThemeSearchVM), () => new Views.Kantan.KantanThemeSearchView());
                vMgr.RegistVMKeyToView(typeof(KantanThemeDetailVM), () => new Views.Kantan.KantanThemeDetailView());
                vMgr.RegistVMKeyToView(typeof(KantanConditionSearchVM), () => new Views.Kantan.KantanConditionSearchView());
                vMgr.RegistVMKeyToView(typeof(KantanSearchResultVM), () => new Views.Kantan.KantanSearchResultView());

                // The simple order history tab and position list map to views in Views directly,
                // not in Views.Kantan or Views.OrderPanels.
                vMgr.RegistVMKeyToView(typeof(FS.SimpleOrderHistoryTabVM), () => new Views.SimpleOrderHistoryTabView());
                vMgr.RegistVMKeyToView(typeof(FS.SimplePositionListViewModel), () => new Views.SimplePositionListView());

                //銘柄一覧
                vMgr.RegistVMKeyToView(typeof(FS.SimpleSymbolListVM), () => new Views.SimpleSymbolListPageView());
                vMgr.RegistVMKeyToView(typeof(FS.SimpleSymbolListSheetEditVM), () => new Views.SimpleSymbolListSheetEditPageView());

                //もっと見る
                vMgr.RegistVMKeyToView(typeof(FS.SimpleMorePageVM), () => new Views.SimpleMorePageView());

                //口座損益
                vMgr.RegistVMKeyToView(typeof(FS.SimpleAccountPL), () => new Views.Kantan.SimpleAccountPLView());
                // FS.SimpleAccountPL on the line above has no VM suffix, unlike this detail key.
                // typeof accepts any type, so the key is simply whatever type that name resolves
                // to.
                vMgr.RegistVMKeyToView(typeof(FS.SimpleAccountPLDetailVM), () => new Views.SimpleAccountPLDetailPageView());

                //設定
                vMgr.RegistVMKeyToView(typeof(FS.SimpleMailSettingVM), () => new Views.SimpleMailSettingPageView());
                // These three registrations follow the settings heading but use unprefixed keys.
                // Their position in the list changes nothing except the order in which they are
                // registered.
                vMgr.RegistVMKeyToView(typeof(StockPriceAnalysisVM), () => new Views.StockPriceAnalysisView());
                vMgr.RegistVMKeyToView(typeof(SetPasswordTradeVM), () => new Views.SetPasswordTradeView());
                vMgr.RegistVMKeyToView(typeof(ForceNotifyVM), () => new Views.ForceNotifyView());

                //注文一覧
                vMgr.RegistVMKeyToView(typeof(FS.SimpleOrderListFilterVM), () => new Views.SimpleOrderRefineSearchView());

                // SymbolSearchVM maps to EquitySymbolSearchView. This is distinct from the
                // SymbolSearchView that SymbolKeywordSearchVM gets at the top of the list.
                vMgr.RegistVMKeyToView(typeof(SymbolSearchVM), () => new Views.EquitySymbolSearchView());
                vMgr.RegistVMKeyToView(typeof(ThemeRefineCondVM), () => new Views.ThemeRefineCondView());
                // ForeignSettingView takes VM_MarketSetting, an Environment value whose name does
                // not match the view's own name.
                vMgr.RegistVMKeyToView(typeof(ForeignSetting.ForeignSettingVM), () => new Views.ForeignSettingView(Environment.VM_MarketSetting));
                vMgr.RegistVMKeyToView(typeof(TradeHistoryRefineVM), () => new Views.TradeHistoryRefineCondView());
                vMgr.RegistVMKeyToView(typeof(KaigaiKabuDisclaimerVM), () => new Views.KaigaiKabuDisclaimerPageView());
                // One view class serves two keys here. The Jp and Us models both get
                // ChangedSymbolPageView and are told apart only by the Environment value passed to
                // it.
                vMgr.RegistVMKeyToView(typeof(ChangedSymbolVMJp), () => new Views.ChangedSymbolPageView(Environment.VM_ChangedSymbolJp));
                vMgr.RegistVMKeyToView(typeof(ChangedSymbolVMUs), () => new Views.ChangedSymbolPageView(Environment.VM_ChangedSymbolUs));
                vMgr.RegistVMKeyToView(typeof(ModelCommonUtil.ExRateVM), () => new Views.ExRatePageView());
                vMgr.RegistVMKeyToView(typeof(FS.ExchangeSymbolListVM), () => new Views.ExchangeSymbolPageView());
                vMgr.RegistVMKeyToView(typeof(CfdRateSymbolListVM), () => new Views.CfdRateSymbolPageView());
                vMgr.RegistVMKeyToView(typeof(SettlementSymbolListVM), () => new Views.SettlementSymbolListView());
                vMgr.RegistVMKeyToView(typeof(ModelCommonUtil.BalloonTextVM), () => new Views.BalloonTextView());
                // Called last inside the same task, after every pairing above has returned. If any
                // earlier registration throws, this line is never reached.
                vMgr.EndRegistVMKeyToView();
            });
		}
    }
}
