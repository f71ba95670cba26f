/*
 * Registers the model layer's view-model factories. Each nested factory is an F# function object
 * that takes an optional JSON token and returns a ViewModelBase, and each navigator forwards a
 * selected row to a navToDetail helper. Opening a symbol starts at SymbolInfoDetailFactory.Invoke,
 * which makes one ticket ref cell and one two-way subject, then returns either a standalone chart
 * or the result of CreateSymbolInfoContainer. That method makes one SymbolInfoExVM, picks the
 * detail tabs by security type and Environment flags, and gets the leading tabs from
 * CreateSymbolDetailViews. Every tab factory captures the same three objects, so all views of one
 * container share that state, and the SecTFormatter chain builds the error text for an unsupported
 * type.
 */
namespace MELSALIN.Model.Core {

using static MELSALIN.Common.CommonUtil;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.BaseDef;

public static partial class RegistVM {
  /// <summary>
  /// The value is not stored here. Both the getter and the setter go straight to
  /// CompletionState.PendingCompletion, so a set here replaces the instance everyone else reads.
  /// </summary>
  public static System.Threading.Tasks.TaskCompletionSource<int> registVMTaskCmplSrc {
    // A read returns whatever instance is current at that moment, so a caller that keeps the
    // returned reference still holds the old source after a later set.
    get => global::Trading.Orders.CompletionState.PendingCompletion;
    // Assigning null here also clears the value for every other reader of
    // CompletionState.PendingCompletion.
    set => global::Trading.Orders.CompletionState.PendingCompletion = value;
  }

  /// <summary>
  /// Builds the shared leading tabs of a symbol detail container, in this order: order book, chart,
  /// then the detail tab from sDetailVMF. The order book is left out for TFX/CFD types and for
  /// US_Kabushiki, so those lists start with the chart. Every factory gets the same ticketRef,
  /// enable2WaySub and symbolInfoVM, so all tabs of one container share these objects.
  /// </summary>
  internal static FSharpList<VMInfo> CreateSymbolDetailViews(SecT st, FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM, FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, ViewModelBase> sDetailVMF) =>
  ListModule.Append(
  (BaseDefUtil.isTFXCFDSecT(st))?FSharpList<VMInfo>.Empty:(
    (st == SecT.US_Kabushiki)?FSharpList<VMInfo>.Empty:(
    FSharpList<VMInfo>.Cons(
    new VMInfo("OrderBookView","板情報",new BoardFactory(ticketRef, enable2WaySub, symbolInfoVM)),
    FSharpList<VMInfo>.Empty)
    )
  ),
      FSharpList<VMInfo>.Cons(
      new VMInfo("ChartView","チャート",new ChartFactory(ticketRef, enable2WaySub, symbolInfoVM)),
      FSharpList<VMInfo>.Cons(
      new VMInfo("SymbolDetailView","銘柄詳細",sDetailVMF),
      FSharpList<VMInfo>.Empty
    )
  ));

  /// <summary>
  /// The invariant culture keeps the numeric text the same under any user locale.
  /// </summary>
  internal static string ExchangeToString(int value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
  
  /// <summary>
  /// Same conversion as ExchangeToString, applied to the security-type slot of the register tuple;
  /// for example a type value of 12 becomes "12" under any locale.
  /// </summary>
  internal static string SecTypeToString(int value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
  
  /// <summary>
  /// Returns a SymbolInfoContainerVM whose inner ViewContainerVM is keyed SymbolInfoDetailTab.
  /// SymbolInfoDetailFactory filters out SecT.None and Index before calling here and passes null
  /// for unitVar. Worked example: Kabushiki with useStockPriceAnalysis, UseEnterpriseInfo and
  /// useVisualClosing all on gives OrderBookView, ChartView, SymbolDetailView, StockPriceAnalysis,
  /// EnterpriseInfo, VisualClosing, SpecialBenefitDetailView and IndividualBrandNewsDetailView,
  /// eight tabs. US_Kabushiki with every flag off gives ChartView, SymbolDetailView, Shikiho and
  /// IndividualBrandNewsDetailView, four tabs. A TFX or CFD type gets only ChartView and
  /// SymbolDetailView.
  /// </summary>
  internal static ViewModelBase CreateSymbolInfoContainer(SecT st, string s, ExchangeCode ex, string sn, string initVKey, FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, Unit unitVar) {
    // The first flag is true for derivative, TFX and CFD types and false for stock types.
    var symbolInfoExVM = new SymbolInfoExVM((BaseDefUtil.isDerivSecT(st) || BaseDefUtil.isTFXCFDSecT(st)), SymbolInfoLayout.SILA);
    // One empty list serves every ViewContainerVM built here, and F# lists are immutable, so
    // sharing it lets no container change another's. In the non-stock branch the type checks run
    // in the order future, option, TFX, CFD. The first one that is true picks the detail factory,
    // so a type that satisfies two predicates gets the earlier one. All four branches still put
    // that factory under the key SymbolDetailView.
    var noParams = FSharpList<System.Tuple<string, Newtonsoft.Json.Linq.JToken>>.Empty;

    // Only Kabushiki and US_Kabushiki fall through to the stock layout below. Every other type
    // must match one of the four branches, or the ternary chain throws.
    if (st != SecT.Kabushiki && st != SecT.US_Kabushiki) {
      // Each branch differs only in the factory that fills the third tab. An unmatched type ends
      // in an exception whose message names the type, symbol and exchange.
      var container =
         BaseDefUtil.isFutureSecT(st)?
           new ViewContainerVM("SymbolInfoDetailTab", CreateSymbolDetailViews(st, ticketRef, enable2WaySub, symbolInfoExVM, new FutureListDetailFactory(ticketRef, enable2WaySub, symbolInfoExVM)), initVKey, true, noParams, null, null):
             BaseDefUtil.isOptSecT(st)?
               new ViewContainerVM("SymbolInfoDetailTab", CreateSymbolDetailViews(st, ticketRef, enable2WaySub, symbolInfoExVM, new OPViewDetailFactory(ticketRef, enable2WaySub, symbolInfoExVM)), initVKey, true, noParams, null, null):
                 BaseDefUtil.isTFXSecT(st)?
                   new ViewContainerVM("SymbolInfoDetailTab", CreateSymbolDetailViews(st, ticketRef, enable2WaySub, symbolInfoExVM, new ForexDetailFactory(ticketRef, enable2WaySub, symbolInfoExVM)), initVKey, true, noParams, null, null):
                     BaseDefUtil.isCFDSecT(st)?
                       new ViewContainerVM("SymbolInfoDetailTab", CreateSymbolDetailViews(st, ticketRef, enable2WaySub, symbolInfoExVM, new CFDDetailFactory(ticketRef, enable2WaySub, symbolInfoExVM)), initVKey, true, noParams, null, null):
                     throw new System.Exception(
                       FSharpFunc<SecT, string>.InvokeFast<ExchangeCode, string>(
                         new SecTFormatter(PrintfModule.PrintFormatToStringThen<FSharpFunc<SecT, FSharpFunc<string, FSharpFunc<ExchangeCode, string>>>>(
                           new PrintfFormat<FSharpFunc<SecT, FSharpFunc<string, FSharpFunc<ExchangeCode, string>>>, Unit, string, string, System.Tuple<SecT, string, ExchangeCode>>("存在しない指定方法です(SymbolType: %A, Symbol: %s, Exchange: %A)"))),
                         st, s, ex));
      // The outer container takes the same symbolInfoExVM that its tabs were built with.
      return new SymbolInfoContainerVM(ticketRef, enable2WaySub, container, symbolInfoExVM);
    }

    // Stock-only tabs, built from environment flags. The chain of Append calls fixes the order:
    // price analysis, company info (企業情報 where Environment.UseEnterpriseInfo is on, else
    // Shikiho), visual closing, shareholder benefit, then news, which is always present and always
    // last.
    var registerContainer = ListModule.Append(((Environment.useStockPriceAnalysis) ? 
                             FSharpList<VMInfo>.Cons(
                             new VMInfo("StockPriceAnalysis","株価分析",new StockPriceAnalysisFactory(ticketRef, enable2WaySub, symbolInfoExVM)),
                             FSharpList<VMInfo>.Empty) : FSharpList<VMInfo>.Empty),
                            ListModule.Append(
                             (Environment.UseEnterpriseInfo) ? (
                             FSharpList<VMInfo>.Cons(
                             new VMInfo("EnterpriseInfo", "企業情報", new EnterpriseInfoFactory(ticketRef, enable2WaySub, symbolInfoExVM)),
                             FSharpList<VMInfo>.Empty)
                             ) : (
                             FSharpList<VMInfo>.Cons(
                             new VMInfo("Shikiho", (st == SecT.US_Kabushiki) ? "企業情報" : "四季報", new QuarterlyFactory(ticketRef, enable2WaySub, symbolInfoExVM)),
                             FSharpList<VMInfo>.Empty)
                             ),
                            ListModule.Append(
                             (Environment.useVisualClosing)? (
                             FSharpList<VMInfo>.Cons(
                              new VMInfo("VisualClosing","ビジュアル決算",new VisualClosingFactory(ticketRef,enable2WaySub,symbolInfoExVM)),
                              FSharpList<VMInfo>.Empty)
                              ):(FSharpList<VMInfo>.Empty),
                            ListModule.Append(
                             (st == SecT.US_Kabushiki)? (
                             FSharpList<VMInfo>.Empty
                             ) : (
                             FSharpList<VMInfo>.Cons(
                             new VMInfo("SpecialBenefitDetailView","株主優待",new SpecialBenefitDetailFactory(ticketRef, enable2WaySub,symbolInfoExVM)),
                             FSharpList<VMInfo>.Empty)
                             ),
                             FSharpList<VMInfo>.Cons(
                             new VMInfo("IndividualBrandNewsDetailView","個別銘柄ニュース", new IndividualBrandNewsDetailFactory(sn,ticketRef,enable2WaySub,symbolInfoExVM)),
                             FSharpList<VMInfo>.Empty)
                           ))));
    // The shared detail views come first and the stock tabs are appended after them. initVKey
    // picks which tab opens first, so it should be a key that is in this list.
    return new SymbolInfoContainerVM(ticketRef, enable2WaySub, new ViewContainerVM("SymbolInfoDetailTab", ListModule.Append(CreateSymbolDetailViews(st, ticketRef, enable2WaySub, symbolInfoExVM, new SymbolDetailFactory(sn, ticketRef, enable2WaySub, symbolInfoExVM)), registerContainer), initVKey, true, noParams, null, null), symbolInfoExVM);
  }
  
  /// <summary>
  /// Navigator handed to SymbolSearchThemeVM. Its six-item tuple is the view model, security type,
  /// symbol, symbol name, exchange and a sixth string, in the same order as the parameters of
  /// ModelCommonUtil.navToDetail.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolSearchThemeNavigator : FSharpFunc<global::System.Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string>, Unit> {
    /// <summary>
    /// The constructor captures nothing, so every instance of this navigator behaves the same.
    /// </summary>
    internal SymbolSearchThemeNavigator() { }
    /// <summary>
    /// Unpacks the tuple and forwards it unchanged to navToDetail. Returning null is F# unit.
    /// </summary>
    public override Unit Invoke(global::System.Tuple<SymbolSearchThemeResultVM, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      // The sixth item is passed through untouched as the last navToDetail argument; this
      // navigator never inspects it.
      var know = tupledArg.Item6;
      // The type argument is SymbolSearchThemeResultVM, narrower than the ViewModelBase used by
      // SymbolSearchNavigator, so only that view model type fits the first tuple item.
      ModelCommonUtil.navToDetail<SymbolSearchThemeResultVM>(vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  /// <summary>
  /// Theme search factory. The optional token is never read, so opening from saved JSON gives the
  /// same view model as a fresh open.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolSearchThemeFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SymbolSearchThemeFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      // The navigator is created fresh for each view and sends detail navigation to navToDetail
      // for the theme result view model.
      var clautifier = new SymbolSearchThemeNavigator();
      // Both trailing constructor arguments are passed as null.
      return new SymbolSearchThemeVM(clautifier, null, null);
    }
  }
  
  /// <summary>
  /// Like the other parameterless factories below, each Invoke builds a new view model and drops
  /// the token, so two opens never share one instance.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolRefineSearchFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SymbolRefineSearchFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SymbolRefineSearchVM();
  }
  
  /// <summary>
  /// Returns a new SLTOUListVM on every call; nothing is captured and jt is not read.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SLTOUListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SLTOUListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SLTOUListVM();
  }
  
  /// <summary>
  /// Profit-and-loss factories: the list view model takes no arguments, and the detail one below
  /// takes a single argument.
  /// </summary>
  [global::System.Serializable]
  internal sealed class AccountPLFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal AccountPLFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new AccountPLVM();
  }
  
  [global::System.Serializable]
  internal sealed class AccountPLDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal AccountPLDetailFactory() { }
    /// <summary>
    /// AccountPLDetailVM receives null as its only argument; the token is not turned into it.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new AccountPLDetailVM(null);
  }
  
  /// <summary>
  /// Returns a new TradeHistoryVM each call with nothing captured.
  /// </summary>
  [global::System.Serializable]
  internal sealed class TradeHistoryFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal TradeHistoryFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new TradeHistoryVM();
  }
  
  /// <summary>
  /// Same shape as SymbolSearchThemeNavigator, but typed on ViewModelBase, so any view model may be
  /// the first tuple item.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolSearchNavigator : FSharpFunc<global::System.Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> {
    internal SymbolSearchNavigator() { }
    public override Unit Invoke(global::System.Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      var know = tupledArg.Item6;
      // The generic argument here is ViewModelBase, matching the tuple's first item type.
      ModelCommonUtil.navToDetail<ViewModelBase>(vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  /// <summary>
  /// Unlike most factories here, this one hands the optional token straight to the view model, so
  /// saved JSON reaches SymbolSearchVM unchanged and None arrives as null.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolSearchFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SymbolSearchFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new SymbolSearchNavigator();
      // The second argument is fixed to false for this entry, and a new navigator is paired with
      // each view model.
      return new SymbolSearchVM(jt, false, clautifier);
    }
  }
  
  /// <summary>
  /// Body matches SymbolSearchNavigator line for line. The two are separate types, so a change to
  /// one does not reach the other.
  /// </summary>
  [global::System.Serializable]
  internal sealed class KeywordSearchNavigator : FSharpFunc<global::System.Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> {
    internal KeywordSearchNavigator() { }
    public override Unit Invoke(global::System.Tuple<ViewModelBase, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      var know = tupledArg.Item6;
      ModelCommonUtil.navToDetail<ViewModelBase>(vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  [global::System.Serializable]
  internal sealed class SymbolKeywordSearchFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SymbolKeywordSearchFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new KeywordSearchNavigator();
      // Passes the token through like SymbolSearchFactory, with false in both the second and the
      // fourth positions.
      return new SymbolKeywordSearchVM(jt, false, clautifier, false);
    }
  }
  
  /// <summary>
  /// Takes nothing and captures nothing, unlike SpecialBenefitDetailFactory, which is bound to one
  /// symbol's ticket ref cell.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SpecialBenefitFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SpecialBenefitFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SpecialBenefitViewModel();
  }
  
  /// <summary>
  /// Returns a new condition view model each call; the token is not read.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SpecialBenefitConditionFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SpecialBenefitConditionFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SpecialBenefitConditionViewModel();
  }
  
  /// <summary>
  /// The first tuple item is typed SymbolListSheetVM, so navToDetail is called with that type
  /// argument.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolListSheetNavigator : FSharpFunc<global::System.Tuple<SymbolListSheetVM, SecT, string, string, ExchangeCode, string>, Unit> {
    internal SymbolListSheetNavigator() { }
    public override Unit Invoke(global::System.Tuple<SymbolListSheetVM, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      var know = tupledArg.Item6;
      ModelCommonUtil.navToDetail<SymbolListSheetVM>(vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  /// <summary>
  /// The navigator's tuple starts with a SymbolListSheetVM, while this factory returns a
  /// SymbolListSheetListVM that receives the navigator.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolListSheetListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SymbolListSheetListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new SymbolListSheetNavigator();
      return new SymbolListSheetListVM(clautifier);
    }
  }
  
  [global::System.Serializable]
  internal sealed class CapacityFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal CapacityFactory() { }
    /// <summary>
    /// Environment.capacityParam is read on every Invoke, so a view opened later sees the value
    /// current at that time rather than at registration.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new CapacityViewModel(Environment.capacityParam);
  }
  
  /// <summary>
  /// The order list, position list and asset factories below each build a new view model with no
  /// arguments.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OrderListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new OrderListViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class PositionListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal PositionListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new PositionListViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class AssetFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal AssetFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new AssetViewModel();
  }
  
  /// <summary>
  /// The index, forex and CFD symbol list factories take no arguments and return a new list view
  /// model per call.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IndexSymbolListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal IndexSymbolListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new IndexSymbolListVM();
  }
  
  [global::System.Serializable]
  internal sealed class ForexSymbolListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal ForexSymbolListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new ForexSymbolListVM();
  }
  
  [global::System.Serializable]
  internal sealed class CFDSymbolListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal CFDSymbolListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new CFDSymbolListVM();
  }
  
  /// <summary>
  /// Unlike the tupled navigators above, this closure is curried over the category string. As an
  /// OptimizedClosures function, it can be called with both arguments at once or with the category
  /// alone, which returns a one-argument function.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RankingNavigator : OptimizedClosures.FSharpFunc<string, global::System.Tuple<RankingViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> {
    internal RankingNavigator() { }
    /// <summary>
    /// This is a two-argument closure: the ranking category comes in separately from the tupled
    /// selection and is passed on first.
    /// </summary>
    public override Unit Invoke(string cate, global::System.Tuple<RankingViewModelBase, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      var know = tupledArg.Item6;
      // The call goes to RankingUtil.navToDetail, not ModelCommonUtil, with cate first and the six
      // tuple items after it in order.
      RankingUtil.navToDetail<RankingViewModelBase>(cate, vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  /// <summary>
  /// A new RankingNavigator is paired with each RankingViewModel; the token is not read.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RankingFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal RankingFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new RankingNavigator();
      return new RankingViewModel(clautifier);
    }
  }
  
  /// <summary>
  /// Same body as RankingNavigator, as a separate type that only RankingContainerFactory uses.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RankingContainerNavigator : OptimizedClosures.FSharpFunc<string, global::System.Tuple<RankingViewModelBase, SecT, string, string, ExchangeCode, string>, Unit> {
    internal RankingContainerNavigator() { }
    public override Unit Invoke(string cate, global::System.Tuple<RankingViewModelBase, SecT, string, string, ExchangeCode, string> tupledArg) {
      var vm = tupledArg.Item1;
      var st = tupledArg.Item2;
      var s = tupledArg.Item3;
      var sn = tupledArg.Item4;
      var ex = tupledArg.Item5;
      var know = tupledArg.Item6;
      RankingUtil.navToDetail<RankingViewModelBase>(cate, vm, st, s, sn, ex, know);
      return null;
    }
  }
  
  /// <summary>
  /// Builds the ranking container with its own navigator on every call; jt is ignored.
  /// </summary>
  [global::System.Serializable]
  internal sealed class RankingContainerFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal RankingContainerFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new RankingContainerNavigator();
      return new RankingContainerViewModel(clautifier);
    }
  }
  
  [global::System.Serializable]
  internal sealed class NewsListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal NewsListFactory() { }
    /// <summary>
    /// NewsListViewModel receives null as its only argument.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new NewsListViewModel(null);
  }
  
  /// <summary>
  /// The indicator and information factories take no arguments and capture nothing.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IndicatorFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal IndicatorFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new IndicatorViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class InformationFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal InformationFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new InformationViewModel();
  }
  
  /// <summary>
  /// The tuple type has five items, one fewer than the search navigators, so FutureListViewModel
  /// cannot supply a sixth string here.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FutureListNavigator : FSharpFunc<global::System.Tuple<FutureListViewModel, SecT, string, string, ExchangeCode>, Unit> {
    internal FutureListNavigator() { }
    public override Unit Invoke(global::System.Tuple<FutureListViewModel, SecT, string, string, ExchangeCode> x) {
      var vm = x.Item1;
      var st = x.Item2;
      var s = x.Item3;
      var sn = x.Item4;
      var ex = x.Item5;
      // The future-list tuple has only five items, so the sixth navToDetail argument is passed as
      // an empty string.
      ModelCommonUtil.navToDetail<FutureListViewModel>(vm, st, s, sn, ex, "");
      return null;
    }
  }
  
  [global::System.Serializable]
  internal sealed class FutureListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal FutureListFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) {
      var clautifier = new FutureListNavigator();
      // Environment.VN_Future is read at call time and passed first, with the navigator second.
      return new FutureListViewModel(Environment.VN_Future, clautifier);
    }
  }
  
  [global::System.Serializable]
  internal sealed class OPViewListFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OPViewListFactory() { }
    /// <summary>
    /// The option list opens with no security type and an empty string.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new OPViewListVM(SecT.None, string.Empty);
  }
  
  /// <summary>
  /// Returns a new option symbol selector each call.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OPSymbolSelectorFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OPSymbolSelectorFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new OPSymbolSelectorVM();
  }
  
  /// <summary>
  /// SettingVM is nested inside SettingUtil; a new instance is made per call.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SettingFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SettingFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SettingUtil.SettingVM();
  }
  
  /// <summary>
  /// Holds the tab keys given at registration, and every container built by Invoke receives this
  /// same list.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IndexViewFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    /// <summary>
    /// Public and assignable. A list assigned later is used by containers built afterwards, while
    /// containers already built keep the list they were given.
    /// </summary>
    public FSharpList<string> keys;
    internal IndexViewFactory(FSharpList<string> keys) {
      this.keys = keys;
    }
    /// <summary>
    /// The key list is captured when the factory is built. Each call passes the optional JSON token
    /// through to toContainerF with an empty first argument.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => ContainerUtil.toContainerF("", this.keys, "IndexView", jtOpt);
  }
  
  [global::System.Serializable]
  internal sealed class PositionListViewFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpList<string> keys;
    internal PositionListViewFactory(FSharpList<string> keys) {
      this.keys = keys;
    }
    /// <summary>
    /// Same as IndexViewFactory except for the PositionListView third argument.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => ContainerUtil.toContainerF("", this.keys, "PositionListView", jtOpt);
  }
  
  /// <summary>
  /// The three collect menu factories each return a new menu view model and never read arg00.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OrderPositionCollectMenuFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderPositionCollectMenuFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => new OrderPositionCollectMenuViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class CapacityCollectMenuFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal CapacityCollectMenuFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => new CapacityCollectMenuViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class SpecialBenefitCollectMenuFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SpecialBenefitCollectMenuFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => new SpecialBenefitCollectMenuViewModel();
  }
  
  /// <summary>
  /// The TFX calendar pairs Commodity.Tfx with Environment.VN_SwapCalendar, and the CFD one below
  /// pairs Commodity.CFD with VN_InterestDividend; keep each pair together when editing.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SwapCalendarTfxFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SwapCalendarTfxFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SwapCalendarVM(Commodity.Tfx, Environment.VN_SwapCalendar);
  }
  
  [global::System.Serializable]
  internal sealed class SwapCalendarCfdFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal SwapCalendarCfdFactory() { }
    /// <summary>
    /// Both values are read from Environment at call time, not when the factory is created.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SwapCalendarVM(Commodity.CFD, Environment.VN_InterestDividend);
  }
  
  [global::System.Serializable]
  internal sealed class FutureListContainerFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal FutureListContainerFactory() { }
    /// <summary>
    /// Environment.SymbolContainerViewParam is read per call, and FutureListView is passed as the
    /// second argument.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SymbolContainerVM(Environment.SymbolContainerViewParam, "FutureListView");
  }
  
  [global::System.Serializable]
  internal sealed class OrderSymbolSelectFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderSymbolSelectFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new OrderSymbolSelectVM();
  }
  
  [global::System.Serializable]
  internal sealed class MvxTabFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    /// <summary>
    /// Same capture rule as IndexViewFactory.keys: the list is passed by reference to toContainerF
    /// on each call.
    /// </summary>
    public FSharpList<string> keys;
    internal MvxTabFactory(FSharpList<string> keys) {
      this.keys = keys;
    }
    /// <summary>
    /// Unlike the other container factories, this one passes "MvxTab" as the first argument to
    /// toContainerF.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => ContainerUtil.toContainerF("MvxTab", this.keys, "MvxVCont1", jtOpt);
  }
  
  [global::System.Serializable]
  internal sealed class IndicatorViewFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpList<string> keys;
    internal IndicatorViewFactory(FSharpList<string> keys) {
      this.keys = keys;
    }
    /// <summary>
    /// Empty first argument and IndicatorView third, the same pattern as IndexViewFactory.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => ContainerUtil.toContainerF("", this.keys, "IndicatorView", jtOpt);
  }
  
  [global::System.Serializable]
  internal sealed class CommoditySelectFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal CommoditySelectFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new CommoditySelectVM();
  }
  
  /// <summary>
  /// The two-way list factory and the order-type selector factory below take no arguments and
  /// ignore the token.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FutureList2WayFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal FutureList2WayFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new FutureList2WayViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class FutureListOrdTypeSeleFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal FutureListOrdTypeSeleFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new FutureListOrdTypeSeleViewModel();
  }
  
  [global::System.Serializable]
  internal sealed class ChartSerFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal ChartSerFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) {
      // In F#, option None is null, so a missing token reaches the throw. The token is turned back
      // into JSON text and deserialized as ChartSer.
      if (jtOpt != null) {
        var b = jtOpt.Value;
        // JToken.ToString writes the token back as JSON text, which JsonConvert parses into
        // ChartSer. Any exception from DeserializeObject leaves this method before serToChartVM
        // runs.
        return ChartUtil2.serToChartVM(Newtonsoft.Json.JsonConvert.DeserializeObject<ChartSer>(b.ToString()));
      }
      // Thrown for None only; the fixed message carries no detail of the caller.
      throw new System.Exception("Chart.VMF:jtOpt must be Some");
    }
  }
  [global::System.Serializable]
  internal sealed class ForeignSettingFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal ForeignSettingFactory() { }
    /// <summary>
    /// ForeignSettingVM is nested in ForeignSetting; a new instance is made per call.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new ForeignSetting.ForeignSettingVM();
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont1Factory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont1Factory() { }
    /// <summary>
    /// The MvxVCont1, 2 and 3 factories pass the token straight to the matching New method, so the
    /// view model itself decides how to read it, including None.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont1VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont2Factory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont2Factory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont2VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont3Factory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont3Factory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont3VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class DefaultBoardFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal DefaultBoardFactory() { }
    /// <summary>
    /// Builds a board for a fixed ticket string, with a fresh subject set to false. Nothing from jt
    /// is used.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> _arg1) => new BoardVM(new FSharpRef<Ticket>(Ticket.New("1@6758@1")), new SymbolInfoExVM(false, SymbolInfoLayout.SILA), new Subject<bool>(false));
  }
  
  [global::System.Serializable]
  internal sealed class OrderFullBoardFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderFullBoardFactory() { }
    /// <summary>
    /// Some(null) is Some(None): an inner option that is given explicitly but is empty. This is not
    /// the same as an outer None.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => new OrderFullBoardVM(Commodity.Genbutsu, Ticket.New("1@6758@1"), FSharpOption<FSharpOption<System.Tuple<AccountType, MarginTerm>>>.Some(null));
  }
  
  [global::System.Serializable]
  internal sealed class OrderPanelFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderPanelFactory() { }
    /// <summary>
    /// Both optional settings are passed as Some(None), and the side is fixed to Buy.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) => new OrderPanelVM(Commodity.Genbutsu, Ticket.New("E@8703@T"), FSharpOption<Side>.Some(Side.Buy), CashMrgn.Genbutsu, FSharpOption<FSharpOption<System.Tuple<AccountType, MarginTerm>>>.Some(null), FSharpOption<FSharpOption<System.Tuple<string, int>[]>>.Some(null), null);
  }
  
  /// <summary>
  /// Each Alt, Second and Third factory below repeats the body of MvxVCont1Factory, 2 or 3 for the
  /// digit in its name. MvxContainerFactory builds one of each for its entries.
  /// </summary>
  [global::System.Serializable]
  internal sealed class MvxVCont3AltFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont3AltFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont3VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont1AltFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont1AltFactory() { }
    /// <summary>
    /// Calls MvxVCont1VM.New just as MvxVCont1Factory does.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont1VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont2AltFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont2AltFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont2VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont1SecondFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont1SecondFactory() { }
    /// <summary>
    /// Calls MvxVCont1VM.New with the token unchanged.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont1VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont2SecondFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont2SecondFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont2VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont1ThirdFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont1ThirdFactory() { }
    /// <summary>
    /// Calls MvxVCont1VM.New with the token unchanged.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont1VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont2ThirdFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont2ThirdFactory() { }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont2VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxVCont3SecondFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxVCont3SecondFactory() { }
    /// <summary>
    /// Calls MvxVCont3VM.New with the token unchanged, like MvxVCont3AltFactory.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> arg00) => MELSALIN.Model.Core.MvxVCont3VM.New(arg00);
  }
  
  [global::System.Serializable]
  internal sealed class MvxContainerFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal MvxContainerFactory() { }
    /// <summary>
    /// jtOpt is not passed to the container or to any of its entries.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jtOpt) {
      // New factory objects are made on every Invoke, so two containers built here never share a
      // factory instance.
      var cont3Alt = new MvxVCont3AltFactory();
      var cont1Alt = new MvxVCont1AltFactory();
      var cont2Alt = new MvxVCont2AltFactory();
      var cont1Second = new MvxVCont1SecondFactory();
      var cont2Second = new MvxVCont2SecondFactory();
      var cont1Third = new MvxVCont1ThirdFactory();
      var cont2Third = new MvxVCont2ThirdFactory();
      var cont3Second = new MvxVCont3SecondFactory();
      // The container has eight entries. The keys MvxVCont1, MvxVCont2 and MvxVCont3 appear more
      // than once, each entry with its own factory instance. The initial key is MvxVCont2.
      return new ViewContainerVM("", FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont3", "詳細", cont3Alt),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont1", "詳細", cont1Alt),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont2", "詳細", cont2Alt),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont1", "詳細", cont1Second),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont2", "詳細", cont2Second),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont1", "詳細", cont1Third),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont2", "詳細", cont2Third),
     FSharpList<VMInfo>.Cons(
     new VMInfo("MvxVCont3", "詳細", cont3Second),
     FSharpList<VMInfo>.Empty)))))))), "MvxVCont2", true, FSharpList<System.Tuple<string, Newtonsoft.Json.Linq.JToken>>.Empty, null, null);
    }
  }
  
  [global::System.Serializable]
  internal sealed class OrderTypeSelectFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderTypeSelectFactory() { }
    /// <summary>
    /// Builds the order type selector for a fixed ticket string, with true as the second argument
    /// and null as the third; the token is not read.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> _arg2) => new OrderTypeSelectViewModel(Ticket.New("1@6758@1"), true, null);
  }
  
  [global::System.Serializable]
  internal sealed class OrderTypeSelectOeFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal OrderTypeSelectOeFactory() { }
    /// <summary>
    /// Differs from OrderTypeSelectFactory only in its fixed ticket string.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> _arg3) => new OrderTypeSelectViewModel(Ticket.New("G@160030018@OE"), true, null);
  }
  
  [global::System.Serializable]
  internal sealed class DefaultChartFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    internal DefaultChartFactory() { }
    /// <summary>
    /// Builds an in-tab chart for a fixed ticket, with two-way off. It passes Some(None) for the
    /// chart data instead of None.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> _arg4) {
      // Has its own SymbolInfoExVM, shared with no other view, with the first flag false and the
      // SILA layout.
      var symbolInfoExVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILA);
      // ChartFactory passes null as the last argument where this passes Some(None), so the two
      // in-tab charts differ in that argument even though both use CLInTab.
      return new ChartVM(new FSharpRef<Ticket>(Ticket.New("1@6758@1")), ChartUtil.ChartLayout.CLInTab, symbolInfoExVM, new Subject<bool>(false), null, true, FSharpOption<FSharpOption<ChartData>>.Some(null));
    }
  }

  /// <summary>
  /// A static entry point rather than an FSharpFunc, so it is called directly with five arguments
  /// instead of through Invoke on a token.
  /// </summary>
  internal static class SymbolInfoDetailFactory {
    /// <summary>
    /// Entry point for opening a symbol. When tmpInitVKey is None (null), the first tab comes from
    /// Environment.SymbolDetailInitView.
    /// </summary>
    internal static ViewModelBase Invoke(SecT st, string s, ExchangeCode ex, string sn, FSharpOption<string> tmpInitVKey) {
      // Example: Some("ChartView") yields "ChartView", while None yields whatever
      // SymbolDetailInitView holds when this runs.
      var initVKey = (tmpInitVKey != null) ? tmpInitVKey.Value : Environment.SymbolDetailInitView;
      // A new ref cell on every call, so two symbol windows never share a ticket, while every tab
      // inside one window shares this one.
      var ticketRef = new FSharpRef<Ticket>(new Ticket(st, s, ex));
      // The subject starts at true, so two-way mode is on for every view built from this call.
      var enable2WaySub = new Subject<bool>(true);
      // SecT.None and an index do not get a tab container. They return a standalone full-layout
      // chart with the SILE layout.
      if (st == SecT.None || st == SecT.Index) {
        // The first flag is false, the same value CreateSymbolInfoContainer uses for stock types,
        // but with the SILE layout instead of SILA.
        var symbolInfoExVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILE);
        // Uses CLFull and null for the trailing chart argument, and no tab container wraps this
        // view.
        return new ChartVM(ticketRef, ChartUtil.ChartLayout.CLFull, symbolInfoExVM, enable2WaySub, null, true, null);
      }
      // The last argument is F# unit, which is null in C#.
      return CreateSymbolInfoContainer(st, s, ex, sn, initVKey, ticketRef, enable2WaySub, null);
    }
  }

  internal static class SymbolListRegisterFactory {
    /// <summary>
    /// Passes targets and closeWithOwner through unchanged. The sequence is neither copied nor
    /// checked here, so its tuple layout must match the one SymbolListRegisterFromTicketFactory
    /// builds.
    /// </summary>
    internal static ViewModelBase Invoke(System.Collections.Generic.IEnumerable<System.Tuple<string, string, string, string, string, string>> targets, bool closeWithOwner) => new SymbolListRegisterViewModel(targets, closeWithOwner);
  }

  internal static class SymbolListRegisterFromTicketFactory {
    /// <summary>
    /// Turns a ticket into the six-string tuple that SymbolListRegisterViewModel takes. The type
    /// and exchange become invariant integer strings, and slots 3, 4 and 6 are left empty. For
    /// example, a type value of 1 with code X and exchange 2 gives ("1", X, "", "", "2", "").
    /// </summary>
    internal static ViewModelBase Invoke(Ticket ticket, bool closeWithOwner) {
      // Casting the enum to int before formatting gives its numeric value, not its name.
      var secType = SecTypeToString((int)ticket.securityType);
      var exchange = ExchangeToString((int)ticket.exchangeKind);
      // A one-element list, so this path always gives the register view model exactly one target.
      return new SymbolListRegisterViewModel(
        FSharpList<System.Tuple<string, string, string, string, string, string>>.Cons(
          new System.Tuple<string, string, string, string, string, string>(secType, ticket.ticketCode, "", "", exchange, ""),
          FSharpList<System.Tuple<string, string, string, string, string, string>>.Empty),
        closeWithOwner);
    }
  }

  /// <summary>
  /// Two-argument closure that, unlike OrderTypeSelectFactory, takes both the ticket and the flag
  /// from the caller and fixes nothing but the null third argument.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OrderTypeSelectWithTicketFactory : OptimizedClosures.FSharpFunc<Ticket, bool, ViewModelBase> {
    internal OrderTypeSelectWithTicketFactory() { }
    public override ViewModelBase Invoke(Ticket ticket, bool enable2Way) => new OrderTypeSelectViewModel(ticket, enable2Way, null);
  }

  /// <summary>
  /// The detail factories keep references, not copies. Because ticketRef is an FSharpRef, a ticket
  /// swapped into it is seen by every view built later from the same container.
  /// </summary>
  [global::System.Serializable]
  internal sealed class FutureListDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal FutureListDetailFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    /// <summary>
    /// The view model takes symbolInfoVM before enable2WaySub, the reverse of this constructor's
    /// order. The types differ, so swapping them fails to compile rather than misbinding.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new FutureListDetailViewModel(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Detail factory for the option branch of CreateSymbolInfoContainer, with the same captured trio
  /// as FutureListDetailFactory.
  /// </summary>
  [global::System.Serializable]
  internal sealed class OPViewDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal OPViewDetailFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    /// <summary>
    /// Same argument order as FutureListDetailFactory: ticketRef, symbolInfoVM, enable2WaySub.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new OPViewDetailViewModel(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Detail factory for the TFX branch; its tab still uses the SymbolDetailView key.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ForexDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal ForexDetailFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new ForexDetailVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Detail factory for the CFD branch, the last branch tried before the exception.
  /// </summary>
  [global::System.Serializable]
  internal sealed class CFDDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal CFDDetailFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new CFDDetailVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  [global::System.Serializable]
  internal sealed class PartialExFormatter : FSharpFunc<ExchangeCode, string> {
    public FSharpFunc<ExchangeCode, string> exchangeFormatter;
    internal PartialExFormatter(FSharpFunc<ExchangeCode, string> exchangeFormatter) {
      this.exchangeFormatter = exchangeFormatter;
    }
    public override string Invoke(ExchangeCode exchange) => this.exchangeFormatter.Invoke(exchange);
  }

  [global::System.Serializable]
  internal sealed class SymbolExFormatter : FSharpFunc<string, FSharpFunc<ExchangeCode, string>> {
    /// <summary>
    /// Holds the printf closure after a SecT has been applied, waiting for the symbol.
    /// </summary>
    public FSharpFunc<string, FSharpFunc<ExchangeCode, string>> symbolFormatter;
    internal SymbolExFormatter(FSharpFunc<string, FSharpFunc<ExchangeCode, string>> symbolFormatter) {
      this.symbolFormatter = symbolFormatter;
    }
    /// <summary>
    /// Each stage of the formatter wraps the next curried stage: SecT, then symbol, then exchange.
    /// The chain yields a string only after all three arguments are applied.
    /// </summary>
    public override FSharpFunc<ExchangeCode, string> Invoke(string symbol) => new PartialExFormatter(this.symbolFormatter.Invoke(symbol));
  }

  /// <summary>
  /// Outer stage: CreateSymbolInfoContainer wraps the printf function in this and calls it with
  /// type, symbol and exchange. Trace: Invoke(st) returns a SymbolExFormatter, its Invoke(s)
  /// returns a PartialExFormatter, and that one's Invoke(ex) returns the text with all three values
  /// filled in.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SecTFormatter : FSharpFunc<SecT, FSharpFunc<string, FSharpFunc<ExchangeCode, string>>> {
    public FSharpFunc<SecT, FSharpFunc<string, FSharpFunc<ExchangeCode, string>>> secTFormatter;
    internal SecTFormatter(FSharpFunc<SecT, FSharpFunc<string, FSharpFunc<ExchangeCode, string>>> secTFormatter) {
      this.secTFormatter = secTFormatter;
    }
    public override FSharpFunc<string, FSharpFunc<ExchangeCode, string>> Invoke(SecT secType) => new SymbolExFormatter(this.secTFormatter.Invoke(secType));
  }

  /// <summary>
  /// Created only when Environment.useStockPriceAnalysis is on, so its tab is absent otherwise.
  /// </summary>
  [global::System.Serializable]
  internal sealed class StockPriceAnalysisFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal StockPriceAnalysisFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new StockPriceAnalysisVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Used for the Shikiho tab key when UseEnterpriseInfo is off. For US_Kabushiki the same factory
  /// sits under the 企業情報 label.
  /// </summary>
  [global::System.Serializable]
  internal sealed class QuarterlyFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal QuarterlyFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new QuarterlyVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Takes the place of QuarterlyFactory when UseEnterpriseInfo is on, so a container never holds
  /// both.
  /// </summary>
  [global::System.Serializable]
  internal sealed class EnterpriseInfoFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal EnterpriseInfoFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new EnterpriseInfoVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Created only when Environment.useVisualClosing is on.
  /// </summary>
  [global::System.Serializable]
  internal sealed class VisualClosingFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal VisualClosingFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new VisualClosingVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Never built for US_Kabushiki; every Kabushiki container gets one.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SpecialBenefitDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal SpecialBenefitDetailFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SpecialBenefitDetailViewModel(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// The only stock tab present for every stock type and flag setting. It also captures symbolName,
  /// which comes from sn.
  /// </summary>
  [global::System.Serializable]
  internal sealed class IndividualBrandNewsDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public string symbolName;
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal IndividualBrandNewsDetailFactory(string symbolName, FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.symbolName = symbolName;
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    /// <summary>
    /// symbolName goes second, between ticketRef and symbolInfoVM.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new IndividualBrandNewsDetailViewModel(this.ticketRef, this.symbolName, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Detail factory for stock types, passed by CreateSymbolInfoContainer as sDetailVMF; the other
  /// types use the future, option, forex or CFD detail factories.
  /// </summary>
  [global::System.Serializable]
  internal sealed class SymbolDetailFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public string symbolName;
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal SymbolDetailFactory(string symbolName, FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.symbolName = symbolName;
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new SymbolDetailViewModel(this.ticketRef, this.symbolName, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Made by CreateSymbolDetailViews for the OrderBookView tab, which TFX, CFD and US_Kabushiki
  /// containers leave out.
  /// </summary>
  [global::System.Serializable]
  internal sealed class BoardFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal BoardFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    /// <summary>
    /// Argument order is ticketRef, symbolInfoVM, enable2WaySub, the same order DefaultBoardFactory
    /// uses with its fixed values.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new BoardVM(this.ticketRef, this.symbolInfoVM, this.enable2WaySub);
  }

  /// <summary>
  /// Always created by CreateSymbolDetailViews, so every symbol container has a ChartView tab.
  /// </summary>
  [global::System.Serializable]
  internal sealed class ChartFactory : FSharpFunc<FSharpOption<Newtonsoft.Json.Linq.JToken>, global::MELSALIN.Model.Core.ViewModelBase> {
    public FSharpRef<Ticket> ticketRef;
    public Subject<bool> enable2WaySub;
    public SymbolInfoExVM symbolInfoVM;
    internal ChartFactory(FSharpRef<Ticket> ticketRef, Subject<bool> enable2WaySub, SymbolInfoExVM symbolInfoVM) {
      this.ticketRef = ticketRef;
      this.enable2WaySub = enable2WaySub;
      this.symbolInfoVM = symbolInfoVM;
    }
    /// <summary>
    /// In-tab layout with true and a null last argument, unlike the CLFull chart returned for
    /// indices.
    /// </summary>
    public override ViewModelBase Invoke(FSharpOption<Newtonsoft.Json.Linq.JToken> jt) => new ChartVM(this.ticketRef, ChartUtil.ChartLayout.CLInTab, this.symbolInfoVM, this.enable2WaySub, null, true, null);
  }
}
}
