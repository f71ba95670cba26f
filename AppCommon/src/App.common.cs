/*
 * Configures the shared app layer before the model starts. PreInit reads one PreInitParam, with
 * order panel callbacks nested in OrderPanelPrm, and copies its options into static fields and
 * delegates on Environment, OrderUtil, ChartUtil and other classes. Along the way it turns arrays
 * and tuples into F# lists, sets and maps. After that it creates fresh startup completion sources,
 * binds the storage hooks to StorageUtil and registers services in dependency order. Its last step
 * calls the model's startStartup, so everything set above is in place before the model runs.
 */
namespace AppCommon
{
  using System;
  using System.IO;
  using System.Collections.Generic;
  using System.Configuration.Assemblies;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using System.Runtime.Versioning;
  using System.Net.Http;
  using System.Net.Http.Headers;
  using System.Security.Cryptography.X509Certificates;
  using System.Threading;
  using System.Threading.Tasks;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Quotations;
  using System.Linq;
  using Xamarin.Forms;
  using Util;
  using AppCommon.Controls;
  using AppCommon.Views;
  using Trading.Chart;
  using MELSALIN.Common;
  using MELSALIN.Model.Core;
  using MrgnTT = MELSALIN.Model.BaseDef.MarginTerm;
  using MELSALIN.Model;
  using System.Diagnostics;
  using O2WayCashMrgnMode = MELSALIN.Model.O2WayCashMrgnMode;
  using Environment = MELSALIN.Model.Environment;
  using static PerfDef;
  using Microsoft.FSharp.Control;
  using MELSALIN.Model.BaseDef;
  using AppCommon.Views.OrderPanels;
  using static MELSALIN.Services;
  using static MELSALIN.Model.Storage;
  using static MELSALIN.Model.Services;
  using static MELSALIN.Model.CommonServices;
  using static MELSALIN.Model.Setting;
  using static MELSALIN.Model.OPanelUtil;

  /// <summary>
  /// Order panel callbacks. PreInit gives ComToOPanelVMPrmF to OPanelUtil and SJVMToViewF to
  /// OrderPanelPageViewBase, then invokes OtherActionF once if it is set.
  /// </summary>
  public class OrderPanelPrm
  {
    public Func<Commodity, OrderPanelVMPrm> ComToOPanelVMPrmF {get; set;}
    public Func<ISettableVM, View> SJVMToViewF {get; set;}
    public Action OtherActionF {get; set;}
  }

  /// <summary>
  /// Options that PreInit reads once. Some reference members are used directly, such as
  /// OrderPanelPrm, DefineStrF, StartScreensF and SymbolContainerViewParamF. Others, such as
  /// MrgnTTTsInfo, ModReqByCommodity or CoachMarkVMParam, are skipped when null, so the target
  /// static keeps whatever value it already had.
  /// </summary>
  public class PreInitParam
  {
    public OrderPanelPrm OrderPanelPrm {get; set;}
    public Func<object, View> RepSJVMToViewF {get; set;}
    public Func<View, bool> IsLoginViewF {get; set;}
    public string APIVersion {get; set;}
    public string UserAgent {get;  set;}
    public Environment.CmdyMode CmdyMode {get; set;}
    public Action DefineStrF {get; set;}
    public Func<Tuple<string, string>[]> StartScreensF {get; set;}
    public CommonUtil.CapacityVMParam CapacityParam {get; set;}
    public bool Enable2WayOrd {get; set;}
    public O2WayCashMrgnMode O2WayCashMrgnMode {get; set;}
    public bool EnableBoardOrd {get; set;}
    public bool SetUnitNumForOrd {get; set;}
    public bool SetCurPriceForOrd {get; set;}
    public string StartViewKey {get; set;}
    public bool UseNISA {get; set;}
    public bool UseEnterpriseInfo {get; set;}
    public bool IsMultiSecT {get; set;}
    public Func<SettingUtil.SettingMenuPrm, SettingUtil.SectionVM[]> SettingMenuF {get; set;}
    public ModelCommonUtil.ShowNotReadDocMode ShowNotReadDocMode {get; set;}
    public Func<TaskCompletionSource<int>, ViewModelBase> SetTradePassVMF {get; set;}
    /// <summary>
    /// Stored as Environment.FLSort.
    /// </summary>
    public int FutureListSortMode {get; set;}
    public string ExecPassStr {get; set;}
    public string SymbolDetailInitView {get; set;}
    public string BaseURI {get; set;}
    public bool ForceLogin {get; set;}
    public bool OpenUserEnable {get; set;}
    public VMInfo[] AdditionalVMInfos {get; set;}
    public Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>[] CapacityToWebViewDic {get; set;}
    public bool UseOriginalChartColor {get; set;}
    public bool IsJipComplience {get; set;}
    public bool UseNoneSetting {get; set;}
    public Func<Tuple<string, string>[]> SymbolContainerViewParamF {get; set;}
    public bool ForexOnTapToChart {get; set;}
    public bool UseAcPrdType {get; set;}
    public bool UseSymbolAddKeyword {get; set;}
    public bool UseBoardViewToOrdTypeSele {get; set;}
    /// <summary>
    /// Converted to an F# set, so duplicate screen names collapse into one entry.
    /// </summary>
    public string[] DisableOnOpenUserScreens {get; set;}
    public CommonUtil.RankingVMParam RankingVMParam {get; set;}
    public FSharpFunc<SecT, CommonUtil.RankingVMParam> SecTtoRankingVMParamF {get; set;}
    public CommonUtil.SymbolListMgrParam SymbolListMgrParam {get; set;}
    public CommonUtil.CoachMarkVMParam CoachMarkVMParam {get; set;}
    public int NewsTake {get; set;}
    public bool PosNeedExp {get; set;}
    public Func<TaskCompletionSource<int>, ViewModelBase> ForceNotifyVMF {get; set;}
    public Func<Commodity, string, string> ModReqByCommodity {get; set;}
    public Func<SecT, string, string> ModReqBySecT {get; set;}
    public bool UseChartColorPattern {get; set;}
    public Func<string, ColorDef.ColorPattern> ToChartColorPatternF {get; set;}
    public Func<Tuple<ChartView2, View>> QuadChartViewF {get; set;}
    public bool EnableUniChCtrls {get; set;}
    public bool TurnOnReadVHandlerAtTheStart {get; set;}
    public FSharpOption<FSharpFunc<UserSetting, FSharpFunc<AccAttr, UserSetting>>> UserSettingAdjustFOpt {get; set;}
    public Tuple<Tuple<string, string>[], string> ColorPatternPrm {get; set;}
    /// <summary>
    /// PreInit turns each inner pair array into an F# list and keys the map by the outer string.
    /// </summary>
    public Tuple<string, Tuple<string, string>[]>[] TitleRDefFmtReplaceInfo {get; set;}
    /// <summary>
    /// The string arrays inside each inner tuple also become F# lists before the map is built.
    /// </summary>
    public Tuple<string, Tuple<string[], string>[]>[] SerPlotNameReplaceMap {get; set;}
    public double RMarginPlus {get; set;}
    /// <summary>
    /// When null, ChartUtil's title margin is left unchanged.
    /// </summary>
    public double? TitleSMargin {get; set;}
    public bool AllowRepMultiOrds {get; set;}
    public bool UseVisualClosing {get; set;}
    public bool UseStockPriceAnalysis {get; set;}
    public bool DisableFilterByTransition {get; set;}
    public bool IsPolCalc {get; set;}
    public bool UseSetTradePW {get; set;}
    public FSharpFunc<string, Tuple<bool, string>> SavePwValidateF {get; set;}
    /// <summary>
    /// When null or empty, ChartUtil keeps its current number font.
    /// </summary>
    public string IOSChartNumFont {get; set;}
    public bool AsTORVATRAOrderPanel {get; set;}
    public bool IsRefineSave {get; set;}
    public Func<View> CustomTabButtonContentF {get; set;}
    public Func<ViewContainerTempView> VContTempViewF {get; set;}
    public bool UseMultiGenMrgnTT {get; set;}
    /// <summary>
    /// PreInit splits each tuple into two maps keyed by the margin term. For example, (t, "a", "b",
    /// 2) gives t -&gt; ("a", "b") in mrgnTTToSMap and t -&gt; 2 in mrgnTTOrdMap.
    /// </summary>
    public Tuple<MrgnTT, string, string, int>[] MrgnTTTsInfo {get; set;}
    public Tuple<SecT, string>[] ForeignInfos {get; set;}
    public bool UseRequestReview {get; set;}
    public Dictionary<string, string> NewsRefineKeyName {get; set;}
    public Func<NewsRefineItemSetting, string> GetNewsRefineQuery {get; set;}
    public INewsRefineSaveControler NewsSaveDataControler {get; set;}
    public string SharedASPUri {get;  set;}
  }

  public static class AppBaseUtil
  {
    /// <summary>
    /// Order matters toward the end. The completion sources, storage hooks and services are all set
    /// up before startStartup is called. The perf marks around that call separate model startup
    /// time from the configuration above it.
    /// </summary>
    public static void PreInit(PreInitParam param)
    {
      var perf = PerfAnalyzer.NewPerfThread("App-PreInit");

      perf.Log("begin PreInit");

      // Routes the model's F# log function to LogMgr.Trace with an empty second argument. Adapt
      // wraps the curried function so F# can call it with both arguments at once.
      Log.logF = OptimizedClosures.FSharpFunc<Log.LogType, string, Unit>.Adapt(FuncConvert.FromAction<Log.LogType, string>((logT, s) => LogMgr.Instance.Trace(logT, "", s)));

      OrderUtil.useMultiGenMrgnTT = param.UseMultiGenMrgnTT;
      // The maps are only rebuilt when info is supplied. useMultiGenMrgnTT, by contrast, is set
      // whether or not info is supplied.
      if(param.MrgnTTTsInfo != null)
      {
        OrderUtil.mrgnTTToSMap = param.MrgnTTTsInfo.Select(tpl => Tuple.Create(tpl.Item1, Tuple.Create(tpl.Item2, tpl.Item3)))
          .toFSMap();
        OrderUtil.mrgnTTOrdMap = param.MrgnTTTsInfo.Select(tpl => Tuple.Create(tpl.Item1, tpl.Item4))
          .toFSMap();
      }

      CustomTabButton.ContentF = param.CustomTabButtonContentF;

      ViewContainerPageViewBase.TempViewF = param.VContTempViewF;

      VmUtil.showErrRetryOrOther = ViewInteraction.showErrRetryOrOther;

      OrderFullBoardUtil._allowRepMultiOrds = param.AllowRepMultiOrds;

      // ColorPatternPrm is replaced only when non-null, while userSettingAdjustFOpt on the next
      // line is assigned as given.
      if(param.ColorPatternPrm != null) Setting.colorPatternPrm = param.ColorPatternPrm;
      Setting.userSettingAdjustFOpt = param.UserSettingAdjustFOpt;

      Environment.useChartColorPattern = param.UseChartColorPattern;
      ChartView2.ToColorPatternF = param.ToChartColorPatternF;
      ChartPageViewBase.QuadChartViewF = param.QuadChartViewF;

      ChartUtil._enableUniChCtrls = param.EnableUniChCtrls; 
      ChartUtil._turnOnReadVHandlerAtTheStart = param.TurnOnReadVHandlerAtTheStart; 

      ChartUtil._rMarginPlus = param.RMarginPlus;
      if(param.TitleSMargin.HasValue) ChartUtil._tilteRenderSMargin = param.TitleSMargin.Value;
      if(!string.IsNullOrEmpty(param.IOSChartNumFont)) ChartUtil._numFont = param.IOSChartNumFont;

      if(param.TitleRDefFmtReplaceInfo != null)
        ChartUtil.titleRDefFmtReplaceMap = param.TitleRDefFmtReplaceInfo
          .Select(tpl => Tuple.Create(tpl.Item1, tpl.Item2.toFSharpList()))
          .toFSMap();
      if(param.SerPlotNameReplaceMap != null)
      ChartUtil.serPlotNameReplaceMap = param.SerPlotNameReplaceMap
        .Select(tpl => Tuple.Create(tpl.Item1, tpl.Item2.Select(tpl2 => Tuple.Create(tpl2.Item1.toFSharpList(), tpl2.Item2)).toFSharpList()))
        .toFSMap();

      if(param.ModReqByCommodity != null) ModelCommonUtil.modReqByCom = param.ModReqByCommodity;
      if(param.ModReqBySecT != null) ModelCommonUtil.modReqBySecT = param.ModReqBySecT;

      // This is a closure, so IsLoginViewF is called and ViewMgr is resolved each time the check
      // runs, not now. ViewMgr therefore does not have to be registered at this point.
      GlobalDef.isLoginViewShown = () => param.IsLoginViewF(resolve<ViewMgr>().CurrentPageView);

      Environment.apiVersion = param.APIVersion;

      Environment.userAgent = param.UserAgent;

      Environment.cmdyMode = param.CmdyMode;

      // DefineStrF runs synchronously here, before StartScreensF and SymbolContainerViewParamF are
      // evaluated below.
      param.DefineStrF();

      // StartScreensF is evaluated once, and its result is stored as an F# list.
      Environment.startScreens = param.StartScreensF().ToFSharpList();

      Environment.capacityParam = param.CapacityParam;

      Environment.enable2WayOrd = param.Enable2WayOrd;
      Order2WayUtil._cashMrgnMode = param.O2WayCashMrgnMode;

      Environment.enableBoardOrd = param.EnableBoardOrd;

      Environment.setUnitNumForOrd = param.SetUnitNumForOrd;

      Environment.setCurPriceForOrd = param.SetCurPriceForOrd;

      Environment.StartViewKey = param.StartViewKey;

      Environment.IsMultiSecT = param.IsMultiSecT;

      SettingUtil._settingMenuF = param.SettingMenuF;

      ModelCommonUtil.showNotReadDocMode = param.ShowNotReadDocMode;

      // Wrapped as Some only when given. When null, setTradePassVMFOpt keeps its previous value.
      if(param.SetTradePassVMF != null)
        ModelCommonUtil.setTradePassVMFOpt = param.SetTradePassVMF.AsSome();

      Environment.FLSort = param.FutureListSortMode;

      Environment.ExecPassStr = param.ExecPassStr;

      Environment.SymbolDetailInitView = param.SymbolDetailInitView;

      Environment.UseNISA = param.UseNISA;

      Environment.UseEnterpriseInfo = param.UseEnterpriseInfo;
      
      Environment.CapacityToWebViewDic = param.CapacityToWebViewDic;

      Environment.AdditionalVMInfos = param.AdditionalVMInfos.ToFSharpList();

      Environment.useOriginalChartColor = param.UseOriginalChartColor;

      Environment.IsJipComplience = param.IsJipComplience;

      Environment.UseNoneSetting = param.UseNoneSetting;

      Environment.SymbolContainerViewParam = param.SymbolContainerViewParamF().ToFSharpList();

      Environment.ForexOnTapToChart = param.ForexOnTapToChart;

      Environment.useAcPrdType = param.UseAcPrdType;

      Environment.useSymbolAddKeyword = param.UseSymbolAddKeyword;

      Environment.rankingVMParam = param.RankingVMParam;

      if(param.SecTtoRankingVMParamF != null) RankingUtil.secTtoRankingVMParamF = param.SecTtoRankingVMParamF;

      if(param.SymbolListMgrParam != null) Environment.symbolListMgrParam = param.SymbolListMgrParam;

      if(param.CoachMarkVMParam != null) Environment.coachMarkVMParam = param.CoachMarkVMParam;

      Environment.useBoardViewToOrdTypeSele = param.UseBoardViewToOrdTypeSele;

      if(param.DisableOnOpenUserScreens != null) 
        Environment.disableOnOpenUserScreens = param.DisableOnOpenUserScreens.toFSharpSet();

      Environment.newsTake = param.NewsTake;

      Environment.newsRefineKeyName = param.NewsRefineKeyName;
      NewsSettingControler.getNewsRefinParam = param.GetNewsRefineQuery;
      NewsSettingControler.SaveDataControler = param.NewsSaveDataControler;

      Environment.posNeedExp = param.PosNeedExp;

      Environment.useVisualClosing = param.UseVisualClosing;

      Environment.useStockPriceAnalysis = param.UseStockPriceAnalysis;

      // Same pattern as setTradePassVMFOpt: the function is wrapped as Some only when non-null.
      if(param.ForceNotifyVMF != null) ModelCommonUtil.forceNotifyVMFOpt = param.ForceNotifyVMF.AsSome();

      Environment.isPolCalc = param.IsPolCalc;
      Environment.useSetTradePW = param.UseSetTradePW;
      if(param.SavePwValidateF != null)
        Environment.savePwValidateF = param.SavePwValidateF;

      Environment.useRequestReview = param.UseRequestReview;

      Environment.disableFilterByTransition = param.DisableFilterByTransition;

      // On each call this builds a new TabOrderEditVM from the ViewMgr's current ordered tab infos
      // and posts it to obj as a popup message.
      Environment.showTabOrderEditF =
        obj => {
          var vmMgr = resolve<ViewMgr>();
          var vm = new TabOrderEditVM(vmMgr.CurOrdererdTabInfos);
          GlobalDef.postVMsg(obj, ViewMessage.NewVMShowAsPopup(vm));
        };

      OPanelUtil.comToOPanelVMPrm = param.OrderPanelPrm.ComToOPanelVMPrmF;
      OrderPanelPageViewBase.SJVMToViewF = param.OrderPanelPrm.SJVMToViewF;

      // Without RepSJVMToViewF, the fallback throws for every VM, so replace panels only render
      // through the caller's function.
      ReplacePanelPageViewBase.SJVMToViewF = param.RepSJVMToViewF ?? DefaultRepSJVMToView;

      // Runs after both order panel functions are installed.
      param.OrderPanelPrm.OtherActionF?.Invoke();

      Environment._asTORVATRAOrderPanel = param.AsTORVATRAOrderPanel;
      Environment.isRefineSave = param.IsRefineSave;

      // Each pair is deconstructed and rebuilt as a Tuple so toFSMap can key it by SecT.
      if(param.ForeignInfos != null)
      ForeignSetting.foreignSecTMap = 
        param.ForeignInfos.Select(x => {
          var (scdSecT, flag) = x;
          return Tuple.Create(scdSecT, flag);
        }).toFSMap();

      // This context posts to the platform main thread, so Login's UI work runs on the UI thread.
      var uiCtx = new MainThreadSyncContext();
      Login._uiCtx = uiCtx; 
      // New completion sources for each startup phase replace any earlier ones before startStartup
      // runs.
      GlobalDef.msgHandleTSrc = new TaskCompletionSource<int>();
      GlobalDef.allStartupComplSrc = new TaskCompletionSource<int>();
      MELSALIN.Model.Startup.modelSUpTaskCmplSrc = new TaskCompletionSource<FSharpFunc<Unit, Unit>>();
      MELSALIN.Model.Core.RegistVM.registVMTaskCmplSrc = new TaskCompletionSource<int>();

      // Set to true here; this method never clears it.
      Environment.ignorePolling = true;
      
      // Storage reads and writes are bound to StorageUtil before StorageMgr is registered and
      // before the model starts.
      Environment._readAsStringF = StorageUtil.ReadAsString;
      Storage._createUserDirIfNotExistF = StorageUtil.CreateUserDirIfNotExist;
      Storage._toUserFilePathF = StorageUtil.ToUserFilePath;
      Storage._readAsStringOptF = StorageUtil.ReadAsStrOpt;
      Storage._writeAsStringF = StorageUtil.WriteAsString;
      Storage._userReadAsStringOptF = StorageUtil.UserReadAsString;
      Storage._userWriteAsStringF = StorageUtil.UserWriteAsString;

      regist<IHttpClientHandlerFactory>(new HttpClientHandlerFactory());
      Environment._forceLogin = param.ForceLogin;

      Environment._openUserEnable = param.OpenUserEnable;

      // Each resolve below returns an instance registered on an earlier line. LoginMgr needs
      // IRestRequester, StorageMgr needs ILoginMgr, and SettingMgr needs both, so this order
      // cannot be rearranged freely.
      regist<IRestRequester>(new HttpRestRequester(param.BaseURI, param.SharedASPUri));
      regist<ILoginMgr>(new Login.LoginMgr(resolve<IRestRequester>()));
      regist<IStorageMgr>(new StorageMgr(resolve<ILoginMgr>()));
      regist<ISettingMgr>(new Setting.SettingMgr(resolve<IStorageMgr>(), resolve<ILoginMgr>()));
      regist<INetIndiMgr>(new NetIndiMgr());

      // The type argument is inferred, so InfoListMgr is registered under its own type.
      regist(new InfoList.InfoListMgr());

      perf.Log("begin modelStartup");
      MELSALIN.Model.Startup.startStartup();
      perf.Log("end modelStartup");
    }

    /// <summary>
    /// Fallback for replace panels that throws, naming the VM in the message.
    /// </summary>
    static View DefaultRepSJVMToView(object vm) =>
      throw new Exception($"unknown vm={vm}");

    /// <summary>
    /// Post queues the callback on the platform main thread and returns without waiting. Send is
    /// not overridden, so it keeps the base behaviour of running synchronously on the caller's
    /// thread. CreateCopy returns the same instance because the class holds no state.
    /// </summary>
    private sealed class MainThreadSyncContext : SynchronizationContext
    {
      public override void Post(SendOrPostCallback d, object state) =>
        Device.BeginInvokeOnMainThread(() => d(state));

      public override SynchronizationContext CreateCopy() => this;
    }
  }
}
