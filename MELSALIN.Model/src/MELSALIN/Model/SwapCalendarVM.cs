/*
 * Backs the swap calendar screen. On activation it checks whether the current user has the account
 * type for the selected commodity. If so, it fetches a symbol list, seeds the symbol and month
 * pick buttons, and requests the calendar for the picked symbol and month. Each calendar reply is
 * loaded into the shared contents, and its YearMonthMin and YearMonthMax values rebuild the month
 * choices, newest first. The steps share the self-reference @this, the pick subjects and the
 * cached _symbols and _months lists.
 */
namespace MELSALIN.Model{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Input;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Newtonsoft.Json.Linq;
  using Newtonsoft.Json;
  using static RestUtil;
  using static MELSALIN.Model.ModelCommonUtil;
  using MELSALIN.Common;
  using static MELSALIN.Common.CommonUtil;
  using static MELSALIN.Model.CommonServices;
  using static MELSALIN.Model.JsonParseUtil;
  using Trading.Orders;

  using Commodity = MELSALIN.Model.BaseDef.Commodity;

  /// <summary>
  /// スワップカレンダー画面用 VM
  /// </summary>
  [Serializable]
  public partial class SwapCalendarVM : ListKVVM {

    internal string title; //タイトル
    internal Commodity selectedCommodity; //商
    internal FSharpRef<SwapCalendarVM> @this;

    internal ILoginMgr _loginMgr;
    internal OPTBtnVM _symbolPickVM;
    internal OPTBtnVM _monthPickVM;

    internal Subject<Boolean> _openAcVis;

    public override void OnActivate() {
      setOpenAcVis();
      // Symbols, and with them the calendar request, are fetched only while the prompt is hidden.
      // With useAcPrdType off, the flag keeps whatever value it already had.
      if(!_openAcVis.Value) { this.getSymbols(); }
    }

    /// <summary>
    /// 商
    /// </summary>
    public Commodity Commodity { get { return selectedCommodity; } }

    /// <summary>
    /// 画面タイトル
    /// </summary>
    public string Title {
      get {
        return title;
      }
    }

    /// <summary>
    /// 銘柄選択 Button VM
    /// </summary>
    public OPTBtnVM SymbolPickVM {
      get {
        return _symbolPickVM;
      }
    }

    /// <summary>
    /// 年月選択 Button VM
    /// </summary>
    public OPTBtnVM MonthPickVM {
      get {
        return _monthPickVM;
      }
    }

    /// <summary>
    /// 口座情報指定を促すメッセージ表示フラグ Subj
    /// </summary>
    public Subject<Boolean> OpenAcVisSub {
      get {
        return _openAcVis;
      }
    } 

    #region CalenderData

    /// <summary>
    /// min から max までの経過月数を返す
    /// </summary>
    /// <param name="min">起点</param>
    /// <param name="max">終点</param>
    internal int getElapsedMonths(DateTime min, DateTime max) {
      // An inverted range is only logged and the computation goes on; the negative count makes
      // monthLabels yield nothing.
      if(max<min) { Log.logF.Invoke(Log.LogType.LTERR,"swapCalendar:min,max反転"); }
      // Example: min 2023-11, max 2024-02 gives 1*12 + (2-11) = 3.
      var monthDiff = (max.Year - min.Year) * 12 + (max.Month - min.Month);
      if(min.Day<=max.Day) { 
        return monthDiff; } else {
        // A month-end max counts as a full month: min Jan 31 and max Feb 28 (non-leap) keeps 1
        // rather than dropping to 0, while min Jan 15 and max Feb 10 falls through to 0.
        if(max.Day==DateTime.DaysInMonth(max.Year,max.Month)&&max.Day<=min.Day) { return monthDiff; }
        return monthDiff -1 ; }
    }

    /// <summary>
    /// 文字列の start から end までを切り出す (範囲外は切り詰め)
    /// </summary>
    private static string sliceStr(string s, int start, int end) {
      // end is an inclusive index clamped to the last character: for "202403", (0,3) gives "2024"
      // and (4,5) gives "03", and a start past the end gives an empty string.
      var last = end < s.Length ? end : s.Length - 1;
      var count = last - start + 1;
      return count <= 0 ? string.Empty : s.Substring(start, count);
    }

    /// <summary>
    /// 起点から diff か月分の (J年MM月, yyyyMM) を新しい月から順に返す
    /// </summary>
    private static IEnumerable<Tuple<String,String>> monthLabels(DateTime start, int diff) {
      // Counting down puts the newest month first and yields diff+1 entries: start 2024-01 with
      // diff 2 gives 2024年03月/202403, 2024年02月/202402, 2024年01月/202401.
      for(var i = diff; i >= 0; i--) {
        var dt = start.AddMonths(i);
        yield return new Tuple<string, string>(dt.ToString("yyyy年MM月"), dt.ToString("yyyyMM"));
      }
    }
    
    /// <summary>
    /// DateList変換
    /// </summary>
    /// <param name="min">yyyyMM</param>
    /// <param name="max">yyyyMM</param>
    internal FSharpList<Tuple<String,String>> toYearMonthRange(String min, String max) {
      // Any parse or date failure is logged at info level and replaced by a one-item list holding
      // the current month.
      try {
        // Both dates are pinned to day 1, so getElapsedMonths always returns the plain month
        // difference.
        DateTime dtmin = new DateTime(LanguagePrimitives.ParseInt32(sliceStr(min,0,3)) , LanguagePrimitives.ParseInt32(sliceStr(min,4,5)) ,1) ;
        DateTime dtmax = new DateTime(LanguagePrimitives.ParseInt32(sliceStr(max,0,3)) , LanguagePrimitives.ParseInt32(sliceStr(max,4,5)) ,1) ;
        var diff = getElapsedMonths(dtmin, dtmax) ;
        return SeqModule.ToList(monthLabels(dtmin, diff));
      }
      catch(Exception e) { Log.logF.Invoke(Log.LogType.LTINFO, e.ToString()); return FSharpList<Tuple<String,String>>.Cons((new Tuple<String,String>(
        DateTime.Now.ToString("yyyy年MM月"), DateTime.Now.ToString("yyyyMM"))),FSharpList<Tuple<String,String>>.Empty); }
    }

    #endregion

    internal void convF(JToken jt) {
      // The reply is loaded first so that ResultObj holds the month bounds read below.
      this.@this.contents.SetKVList(jt, Enumerable.Empty<Tuple<String,String>>(),null,MapModule.Empty<string,ICommand>(),true);
      var nowYM = DateTime.Now.ToString("yyyyMM");
      // TryFind gives null for a missing key (F# None), so ?? falls back to the current yyyyMM; a
      // reply lacking both keys yields just the current month.
      var min = (@this.contents.ResultObj.KV.map.TryFind("YearMonthMin") ?? FSharpOption<string>.Some(nowYM)).Value;
      var max = (@this.contents.ResultObj.KV.map.TryFind("YearMonthMax") ?? FSharpOption<string>.Some(nowYM)).Value;
      this._months = this.toYearMonthRange(min, max); //月は反転
    }

    internal void RequestSwapCalendar() {
      // No request is sent until a symbol is picked.
      if (string.IsNullOrEmpty(_symbolPickSub.Value.Item2)) { return; }
      // Example: symbol ABC, month 202403 and commodity value 1 give
      // Symbol=ABC&YearMonth=202403&Commodity=1; the invariant culture keeps the number free of
      // locale formatting.
      var para = RestUtil.QueryParam.NewQ(
        string.Format("Symbol={0}&YearMonth={1}&Commodity={2}",
          _symbolPickSub.Value.Item2, _monthPickSub.Value.Item2, ((int) selectedCommodity).ToString(System.Globalization.CultureInfo.InvariantCulture))
      );
      // Fetched once without polling. The reply goes to convF, which rebuilds _months but does not
      // re-Init the month pick.
      this.@this.contents.RequestWithUrl(para, FSharpFunc<JToken, Unit>.FromConverter(jToken => { convF(jToken); return null; }), PollingMode.NoPolling, ModelCommonUtil.modReqByCom.Invoke(selectedCommodity,"SwapCalendar"), null);
    }

    internal void getSymbols() {
      // Tfx uses the forex list; every other commodity uses the CFD list.
      var symbListKey = selectedCommodity == Commodity.Tfx ? "ForexSymbolList" : "CFDSymbolList";
      FSharpFunc<FSharpList<Tuple<String,String>>,Unit> func = FSharpFunc<FSharpList<Tuple<String,String>>, Unit>.FromConverter(s => {
          // Runs when the list arrives: it caches the list, selects its first entry, prepares the
          // month choices and only then sends the calendar request.
          _symbols = s;
          //一覧がある場合は、デフォルトの先頭選択肢入れる
          if(!_symbols.IsEmpty) { _symbolPickVM.Init(_symbols.Head, _symbols); }
          // The current yyyyMM is chosen; before the first calendar reply fills _months it holds
          // the current month alone.
          var nowYM = DateTime.Now.ToString("yyyyMM");
          if(_months.IsEmpty) { _months = this.toYearMonthRange(nowYM, nowYM); }
          _monthPickVM.Init(_months.First(t => t.Item2 == nowYM), _months);
          this.RequestSwapCalendar(); //リクエスト投げる
          return null; });
      // The list is fetched under symbListKey, parsed by slParser and handed to func; the other
      // function argument is a no-op.
      FSharpAsync<Unit> task = RestUtil.reqOnceBase<FSharpList<Tuple<String,String>>>(symbListKey, "", this.slParser, func, FSharpFunc<Unit, Unit>.FromConverter(_ => null), false); //一覧を取得
      // StartImmediate begins the request on the calling thread.
      FSharpAsync.StartImmediate(task, null);
    }

    internal void setOpenAcVis() {
      // The flag becomes true when isFXKouza (for Tfx) or isCFDKouza (otherwise) is false for the
      // current user.
      if(Environment.useAcPrdType) {
        _openAcVis.Value = selectedCommodity == Commodity.Tfx ? !ModelCommonUtil.isFXKouza(_loginMgr.CurrentUser) :
          !ModelCommonUtil.isCFDKouza(_loginMgr.CurrentUser); }
    }

    /// <summary>
    /// A pick button over (label, value) pairs: it shows the picked label, a press opens the picker
    /// on the current choices, and the pick goes to pickSub. The choices come with Init.
    /// </summary>
    internal sealed class PickBtnVM : OPTBtnVM {
      internal readonly Subject<Tuple<string, string>> pickSub;
      internal readonly FSharpRef<FSharpList<Tuple<string, string>>> nameVs;

      /// <summary>
      /// Private, so instances come only from Create, which builds the shared subject and ref.
      /// </summary>
      private PickBtnVM(Subject<string> nameSub, FSharpAsync<Unit> pickF, Subject<Tuple<string, string>> pickSub, FSharpRef<FSharpList<Tuple<string, string>>> nameVs) : base(nameSub, pickF) {
        this.pickSub = pickSub;
        this.nameVs = nameVs;
      }

      internal static PickBtnVM Create(Subject<Tuple<string, string>> pickSub, FSharpFunc<PickSet, Unit> pickMsgF) {
        var nameVs = new FSharpRef<FSharpList<Tuple<string, string>>>(FSharpList<Tuple<string, string>>.Empty);
        // The label subject follows pickSub through a map to Item1, and it is seeded with the
        // label already held so the button shows it before any new pick.
        var nameSub = CommonUtil.strongObToSub(ObservableModule.Map(FSharpFunc<Tuple<string, string>, string>.FromConverter(nv => nv.Item1), pickSub.AsObservable())).Item1;
        nameSub.Value = pickSub.Value.Item1;
        // nameVs.contents is read inside the lambda, so each press uses the choices from the
        // latest Init rather than the empty list present at creation.
        var pickF = FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => ModelCommonUtil.pickWithSub<string, FSharpFunc<PickSet, Unit>>(pickSub, nameVs.contents, pickMsgF).Invoke(pickMsgF));
        // Delay makes the async call pickF afresh on every run.
        return new PickBtnVM(nameSub, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(pickF), pickSub, nameVs);
      }

      /// <summary>The choices become nameVs and initNV is picked.</summary>
      internal void Init(Tuple<string, string> initNV, FSharpList<Tuple<string, string>> nameVs) {
        this.nameVs.contents = nameVs;
        this.pickSub.Value = initNV;
      }
    }

  }

  /// <summary>
  /// Lets callers holding an OPTBtnVM set its choices. The button must be a PickBtnVM, or the cast
  /// throws InvalidCastException.
  /// </summary>
  internal static class SwapCalendarPickBtn {
    /// <summary>Init of the screen's pick buttons (made by SwapCalendarVM.PickBtnVM.Create).</summary>
    internal static void Init(this OPTBtnVM btn, Tuple<string, string> initNV, FSharpList<Tuple<string, string>> nameVs) {
      ((SwapCalendarVM.PickBtnVM)btn).Init(initNV, nameVs);
    }
  }
}
