namespace MELSALIN.Model.Core {

using Microsoft.FSharp.Collections;

public static partial class RegistVM {
  /// <summary>
  /// Registers the screens the model builds, under the view keys the app's tabs, start screens
  /// and menus name, then the host's own (Environment.AdditionalVMInfos, registered last so a key
  /// of the host replaces the model's), and completes registVMTaskCmplSrc, which the first page
  /// waits on. Titles are the view names the host set at PreInit. A symbol's detail screen and the
  /// watch-list registration popups (navUtil's hooks) are built by the factories below.
  /// </summary>
  public static void registVM() {
    navUtil.getSymbolDetailVM = SymbolInfoDetailFactory.Invoke;
    navUtil.getSymbolListRegisterVM = SymbolListRegisterFactory.Invoke;
    navUtil.getSymbolListRegisterVMForTicket = SymbolListRegisterFromTicketFactory.Invoke;
    OrderUtil.toOrdTypeSeleVM = new OrderTypeSelectWithTicketFactory();
    VMInfoUtil.registVMInfos(ListModule.OfArray(new[] {
      new VMInfo("IndexView", Environment.VN_Index, new IndexSymbolListFactory()),
      new VMInfo("ForexView", Environment.VN_Forex, new ForexSymbolListFactory()),
      new VMInfo("NewsView", Environment.VN_News, new NewsListFactory()),
      new VMInfo("RankingView", Environment.VN_Ranking, new RankingFactory()),
      new VMInfo("RankingContainerView", Environment.VN_Ranking, new RankingContainerFactory()),
      new VMInfo("FutureListView", Environment.VN_Future, new FutureListFactory()),
      new VMInfo("OPView", Environment.VN_Option, new OPViewListFactory()),
      new VMInfo("PositionListView", Environment.VN_PositionList, new PositionListFactory()),
      new VMInfo("OrderListView", Environment.VN_OrderList, new OrderListFactory()),
      new VMInfo("TradeHistoryView", Environment.VN_TradeHistory, new TradeHistoryFactory()),
      new VMInfo("SymbolListView", Environment.VN_SymbolList, new SymbolListSheetListFactory()),
      new VMInfo("SymbolSearchView", Environment.VN_SymbolSearch, new SymbolSearchFactory()),
      new VMInfo("SymbolKeywordSearchView", Environment.VN_SymbolSearch, new SymbolKeywordSearchFactory()),
      new VMInfo("SymbolSearchThemeView", Environment.VN_SymbolSearchTheme, new SymbolSearchThemeFactory()),
      new VMInfo("SymbolRefineSearchView", Environment.VN_SymbolRefineSearch, new SymbolRefineSearchFactory()),
      new VMInfo("SpecialBenefitConditionViewModel", Environment.VN_SpecialBenefit, new SpecialBenefitConditionFactory()),
      new VMInfo("SLTOUView", Environment.VN_SLTOU, new SLTOUListFactory()),
      new VMInfo("CapacityView", Environment.VN_Capacity, new CapacityFactory()),
      new VMInfo("AccountPLView", Environment.VN_AccountPL, new AccountPLFactory()),
      new VMInfo("AccountPLDetailView", Environment.VN_AccountPLDetail, new AccountPLDetailFactory()),
      new VMInfo("SettingView", Environment.VN_Setting, new SettingFactory()),
      new VMInfo("ForeignSettingView", "", new ForeignSettingFactory()),
      new VMInfo("InfoListView", Environment.VN_Information, new InformationFactory()),
      new VMInfo("OrderSymbolSelect", Environment.VN_OrdTypeSeleSymbolList, new OrderSymbolSelectFactory()),
    }));
    VMInfoUtil.registVMInfos(Environment.AdditionalVMInfos);
    registVMTaskCmplSrc.TrySetResult(0);
  }
}
}
