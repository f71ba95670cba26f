/*
 * Backs a detail popup for one symbol. It combines a header, a chart, a stock analysis with up to
 * two comparisons, news, company info, shareholder benefits, a reload command, and order and
 * visual-closing commands gated by the current user. The constructor builds the child view models,
 * commands and chart, and subscribes to the login manager's user stream. OnActivate runs LoadAll,
 * which starts every request. OnDeactivate stops only the chart's requests. The main analysis
 * result (slot 0) starts the two comparison requests, whose results land in slots 1 and 2. Dispose
 * releases the login delay, the user subscription and the toggle button.
 */
namespace ElnoRex.FS
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Windows.Input;
  using App.OrderFlow;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;
  using static MELSALIN.Model.Chart;
  using MELSALIN.Model.Core;
  using static MELSALIN.Model.Setting;
  using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimpleSymbolDetailVM : ViewModelBase, IDisposable
  {
    internal string symbolCode;
    internal string symbol;
    internal MELSALIN.Model.BaseDef.SecT secT;
    internal MELSALIN.Model.BaseDef.ExchangeCode ex;
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    internal ModelCommonUtil.NeedLoginDelay _needLoginDelay;
    internal ISettingMgr _settingMgr;
    internal SimpleNewsVM _newsVM;
    internal SymbolListToggleBtnVM _slToggleBtnVM;
    internal SimpleSpecialBenefitDetailVM _spBenefitDetailVM;
    internal MELSALIN.Common.CommonUtil.Subject<bool> _spBenefitDetailVisbleSub;
    internal MELSALIN.Common.CommonUtil.Subject<string> _stars;
    internal KVOwner _kvOwner;
    internal KVOwner _companyInfoKv;
    internal ICommand _showOrdVMCmd;
    internal ICommand _closeCmd;
    internal ICommand _toVisualClosingCmd;
    internal IDisposable disposable;
    internal KVOwner _stockAKVOwner;
    internal KVOwner _hikaku1;
    internal KVOwner _hikaku2;
    internal ChartSet _chSet;
    internal int initLevel;

    /// <summary>
    /// The simple detail popup of one symbol: header, chart, stock analysis with two comparisons,
    /// news, company info and (domestic stocks only) shareholder benefits. Ordering and the
    /// visual closing page are open to account users only.
    /// </summary>
    public SimpleSymbolDetailVM(MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, MELSALIN.Model.BaseDef.ExchangeCode ex, string symbolName)
    {
      this.symbolCode = symbolCode;
      this.symbol = symbol;
      this.secT = secT;
      this.ex = ex;
      // postVMsg is also handed to the news view model, so news-detail messages are posted through
      // this object.
      this.postVMsg = new SymbolDetailParsers.PostSymbolDetailMessage(this);
      this._needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
      // The setting manager is resolved once here. toVisualClosing reads its global setting to
      // pick the page theme.
      this._settingMgr = (ISettingMgr) MELSALIN.Services.resolveByType(typeof (ISettingMgr));
      this._newsVM = new SimpleNewsVM(FSharpOption<string>.Some(symbol), this.postVMsg);
      // The exchange is passed as its integer value in invariant-culture text; for example, an
      // enum value of 1 becomes "1".
      this._slToggleBtnVM = new SymbolListToggleBtnVM(symbol, symbolCode, symbolName, secT, ((int) ex).ToString(System.Globalization.CultureInfo.InvariantCulture), 0);
      this._spBenefitDetailVM = new SimpleSpecialBenefitDetailVM();
      // Shareholder benefits exist for domestic stocks only.
      this._spBenefitDetailVisbleSub = new MELSALIN.Common.CommonUtil.Subject<bool>(secT == MELSALIN.Model.BaseDef.SecT.Kabushiki);
      // The stars text starts empty until the main analysis result arrives in conpF.
      this._stars = new MELSALIN.Common.CommonUtil.Subject<string>("");
      this._kvOwner = new KVOwner();
      // The header is seeded from the constructor arguments, so name, symbol and code show before
      // any request returns.
      this._kvOwner.SetKV(new[] { Tuple.Create("Name", symbolName), Tuple.Create("Symbol", symbol), Tuple.Create("SymbolCode", symbolCode) });
      this._companyInfoKv = new KVOwner();
      // The ref starts false, so ordering is disabled until the user stream reports an account
      // user. The command's reader reads this ref.
      var canShowOrd = new FSharpRef<bool>(false);
      var showOrd = VmUtil.toCmd(new SymbolDetailParsers.CanShowOrdReader(canShowOrd), new SymbolDetailParsers.ShowOrdInvoker { owner = this });
      this._showOrdVMCmd = showOrd.Item1;
      this._closeCmd = VmUtil.toEverCmd(new SymbolDetailParsers.ClosePopupRequester { owner = this });
      var canToVisualClosing = new FSharpRef<bool>(false);
      var toVisualClosing = VmUtil.toCmd(new SymbolDetailParsers.CanToVisualClosingReader(canToVisualClosing), new SymbolDetailParsers.ToVisualClosingInvoker { owner = this });
      this._toVisualClosingCmd = toVisualClosing.Item1;
      // Follows logins and logouts: both commands are enabled for account users only.
      var lMgr = (MELSALIN.Model.CommonServices.ILoginMgr) MELSALIN.Services.resolveByType(typeof (MELSALIN.Model.CommonServices.ILoginMgr));
      // The subscription is kept in disposable and released by Dispose. UserAccessUpdater gets a
      // setter for each ref, along with each command's second result.
      this.disposable = CommonExtensions.SubscribeToObservable<User>(lMgr.CurrentUserOb, new SymbolDetailParsers.UserAccessUpdater(
        FuncConvert.FromAction<bool>(b => canShowOrd.contents = b), showOrd.Item2,
        FuncConvert.FromAction<bool>(b => canToVisualClosing.contents = b), toVisualClosing.Item2));
      this._stockAKVOwner = new KVOwner();
      this._hikaku1 = new KVOwner();
      this._hikaku2 = new KVOwner();
      // The chart uses the saved chart setting's bar interval, request kind and main indicator.
      var oSet = ChartUtil.savedSetting();
      this._chSet = new ChartSet(new FSharpRef<MELSALIN.Model.BaseDef.Ticket>(new MELSALIN.Model.BaseDef.Ticket(secT, symbol, ex)),
        new ChartSetPrm(null, oSet.Item4, oSet.Item5, oSet.Item1, null, false),
        new SymbolDetailParsers.NeedLoginDelaySetter(this._needLoginDelay), Tuple.Create(true, false));
      // A mini chart (isEx (true, false)) gets the mini style, as ChartUtil's mini chart sets get it;
      // without a style the chart cannot draw once the view binds it.
      this._chSet.ChartWrap.SetStyle(ChartUtil.miniStyle());
      this.initLevel = 1;
    }

    /// <summary>
    /// Each activation starts all requests again, so reopening the popup reloads every section.
    /// </summary>
    public override void OnActivate()
    {
      if (initLevel < 1)
        FailInit();
      this.LoadAll();
    }

    /// <summary>
    /// Only the chart is stopped here. Requests already started by LoadAll are not cancelled.
    /// </summary>
    public override void OnDeactivate()
    {
      if (initLevel < 1)
        FailInit();
      this.deactivate();
    }

    public ModelCommonUtil.NeedLoginDelay NeedLoginDelay
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._needLoginDelay;
      }
    }

    public ICommand ReloadCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        // A new command is built on every read. Its action is a ReqInvoker bound to this object.
        return VmUtil.toEverCmd(new SymbolDetailParsers.ReqInvoker(this));
      }
    }

    public ICommand ShowOrdVMCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._showOrdVMCmd;
      }
    }

    public ICommand CloseCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._closeCmd;
      }
    }

    public ICommand ToVisualClosingCmd
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._toVisualClosingCmd;
      }
    }

    public KVOwner KVOwner
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._kvOwner;
      }
    }

    public SimpleNewsVM NewsVM
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._newsVM;
      }
    }

    public ObservableCollection<KVOwner> NewsList
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        // This is the news view model's own ResultList, not a copy. It is cleared and refilled by
        // reqNews.
        return this._newsVM.ResultList;
      }
    }

    public SimpleSpecialBenefitDetailVM SpBenefitVM
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._spBenefitDetailVM;
      }
    }

    public MELSALIN.Model.Items.ObservableItems<KVOwner> SpBenefitItems
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._spBenefitDetailVM.Items;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<bool> SpBenefitVisibleSub
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._spBenefitDetailVisbleSub;
      }
    }

    public KVOwner StockAKVOwner
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._stockAKVOwner;
      }
    }

    public KVOwner Hikaku1KVOwner
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._hikaku1;
      }
    }

    public KVOwner Hikaku2KVOwner
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._hikaku2;
      }
    }

    public KVOwner CompanyInfoKV
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._companyInfoKv;
      }
    }

    public ChartSet ChartSet
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._chSet;
      }
    }

    public SymbolListToggleBtnVM SymbolListToggleBtnVM
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._slToggleBtnVM;
      }
    }

    public MELSALIN.Common.CommonUtil.Subject<string> StarsSub
    {
      get
      {
        if (initLevel < 1)
          FailInit();
        return this._stars;
      }
    }

    /// <summary>
    /// Dispose is an explicit interface member, so callers must go through IDisposable to reach it.
    /// </summary>
    void IDisposable.Dispose()
    {
      if (initLevel < 1)
        FailInit();
      ((IDisposable) this._needLoginDelay).Dispose();
      this.disposable.Dispose();
      ((IDisposable) this._slToggleBtnVM).Dispose();
    }

    internal void showOrdVM()
    {
      // Opens a buy-mode order popup for this symbol; position rows open the sell mode instead.
      this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup2(new SimpleOrderVM(SimpleOrdMode.SOMBuy, this.secT, this.symbol, this.ex), false, false));
    }

    internal void toVisualClosing()
    {
      var getThemeF = VisualClosingUtil.getThemeF;
      var openUrlByBrowser = navUtil.openURLByBrowser;
      // The URL is built from the security type, the symbol code (not the symbol) and the theme
      // taken from the global setting.
      string visualClosingUrl = VisualClosingUtil.getVisualClosingUrl(this.secT, this.symbolCode, getThemeF.Invoke(this._settingMgr.GlobalSetting));
      openUrlByBrowser.Invoke(visualClosingUrl);
    }

    internal void avoidOptimizeF()
    {
      this.disposable.Dispose();
    }

    /// <summary>
    /// The fetch is delayed and then started with StartImmediate. It runs on the calling thread up
    /// to its first asynchronous wait, then passes the fetched pairs to CompanyInfoKvSetter.
    /// </summary>
    internal void reqCompanyInfo(string sym)
    {
      FSharpFunc<IEnumerable<Tuple<string, string>>, Unit> fSharpFunc = new SymbolDetailParsers.CompanyInfoKvSetter(this);
      var asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      FSharpAsync<Unit> fSharpAsync = asyncBuilder.Delay<Unit>(new SymbolDetailParsers.CompanyInfoFetcher(sym, fSharpFunc));
      FSharpAsync.StartImmediate(fSharpAsync, null);
    }

    internal void reqNews(string sym)
    {
      // The old items are cleared first, so results from a previous load do not mix with the new
      // ones.
      _newsVM.ClearNewsList();
      FSharpFunc<string, FSharpFunc<int, string>> f = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, string>>, Unit, string, string, Tuple<string, int>>("WithDetail=true&Symbol=%s&DayCount=60&_take=%i"));
      // The format is filled with sym and 3. For sym "7203", the query is
      // "WithDetail=true&Symbol=7203&DayCount=60&_take=3".
      this._newsVM.Request(FSharpFunc<string, int>.InvokeFast<string>(new SymbolDetailParsers.CurriedStringIntFunc(f), sym, 3));
    }

    /// <summary>
    /// Shared by the main and comparison analyses. The fetcher gets the slot number as T, and compF
    /// gets the result tuple (KVOwner, symbol list, name, slot) together with the stars text.
    /// </summary>
    internal void reqStockAnalysisBase<T>(string sym, T no, FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, T>, string>, Unit> compF)
    {
      var asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      FSharpAsync<Unit> fSharpAsync = asyncBuilder.Delay<Unit>(new SymbolDetailParsers.StockAnalysisFetcher<T>(this, sym, no, compF));
      FSharpAsync.StartImmediate(fSharpAsync, null);
    }

    /// <summary>
    /// Only slots 1 and 2 are written; any other index is ignored. The result's name goes first,
    /// followed by all entries of the analysis map.
    /// </summary>
    internal void conpFSub<T>(Tuple<KVOwner, FSharpList<string>, string, int> analysis, T stars)
    {
      KVOwner kv = analysis.Item1;
      string name = analysis.Item3;
      int index = analysis.Item4;
      switch (index)
      {
        case 1:
          this._hikaku1.SetKV(SeqModule.Append<Tuple<string, string>>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Name", name), FSharpList<Tuple<string, string>>.Empty), MapModule.ToSeq<string, string>(kv.KV.Map)));
          break;
        case 2:
          this._hikaku2.SetKV(SeqModule.Append<Tuple<string, string>>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Name", name), FSharpList<Tuple<string, string>>.Empty), MapModule.ToSeq<string, string>(kv.KV.Map)));
          break;
      }
    }

    internal void reqStockAnalysisSub(string sym, int no)
    {
      FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>, Unit> fSharpFunc = new SymbolDetailParsers.SubConpInvoker(this);
      this.reqStockAnalysisBase<int>(sym, no, fSharpFunc);
    }

    /// <summary>
    /// Only slot 0, the main analysis, is handled. It fills the stock-analysis KV and the stars
    /// text, then requests the comparisons. With syms ["A", "B", "C"], "A" goes to slot 1 and "B"
    /// to slot 2, and "C" is unused. With fewer than two symbols, no comparison is requested.
    /// </summary>
    internal void conpF<T>(Tuple<KVOwner, FSharpList<string>, T, int> analysis, string stars)
    {
      SimpleSymbolDetailVM symbolDetailVM = this;
      FSharpList<string> syms = analysis.Item2;
      int num = analysis.Item4;
      KVOwner kv = analysis.Item1;
      switch (num)
      {
        case 0:
          this._stockAKVOwner.SetKV(MapModule.ToSeq<string, string>(kv.KV.Map));
          this._stars.Value = stars;
          if (syms.Length <= 1)
            break;
          string sym1 = syms[0];
          symbolDetailVM.reqStockAnalysisSub(sym1, 1);
          string sym2 = syms[1];
          this.reqStockAnalysisSub(sym2, 2);
          break;
      }
    }

    internal void reqStockAnalysisMain(string sym, int no)
    {
      FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>, Unit> fSharpFunc = new SymbolDetailParsers.ConpInvoker(this);
      this.reqStockAnalysisBase<int>(sym, no, fSharpFunc);
    }

    internal void reqSpBenefit(string symbol)
    {
      // The flag is set at construction to true only for Kabushiki securities. For other types, no
      // benefit request is sent.
      if (!this._spBenefitDetailVisbleSub.Value)
        return;
      this._spBenefitDetailVM.Request(symbol);
    }

    /// <summary>
    /// The requests start one after another, but each completes on its own. Results can arrive in
    /// any order, and each writes only to its own section.
    /// </summary>
    internal void LoadAll()
    {
      var symbolDetailVm = this;
      var loadingContentSymbol = symbolDetailVm.symbol;

      // Slot 0 marks the main analysis. Its result is the one that starts the comparison requests
      // in conpF.
      symbolDetailVm.reqStockAnalysisMain(loadingContentSymbol, 0);
      symbolDetailVm.reqNews(this.symbol);
      symbolDetailVm.reqCompanyInfo(this.symbol);
      symbolDetailVm.reqSpBenefit(this.symbol);
      this._chSet.StartReq();
    }

    internal void deactivate()
    {
      this._chSet.StopReq();
    }
  }
}
