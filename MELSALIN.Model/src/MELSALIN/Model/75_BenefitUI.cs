/*
 * Two perk-search screens share the stockholder benefit request in SpecialBenefitUtil.
 * SpecialBenefitViewModel takes a keyword. Its commands push either a results screen for that
 * keyword alone or a new SpecialBenefitConditionViewModel, and it can open a stock's detail screen
 * from a result row. SpecialBenefitConditionViewModel fetches the benefit list once, as it is
 * constructed, to build its sub-category toggles. It keeps each toggle's state in a Subject beside
 * its button, and on search it reads those Subjects into one StockHolderReqParam for a new
 * SpecialBenefitResultViewModel. In both classes every public property and method calls FailInit
 * while initFlag is below 1, and each navigation method catches and drops any exception.
 */
namespace MELSALIN.Model
{
  using JP = Newtonsoft.Json.Linq.Extensions;
  using SW = System.Windows;
  using TOption = Microsoft.FSharp.Core.FSharpOption<System.DateTime>;
  using System;
  using System.Linq;
  using Newtonsoft.Json.Linq;
  using Newtonsoft.Json;
  using System.Windows.Input;
  using static MELSALIN.Model.ModelCommonUtil;
  using static MELSALIN.Model.Core.VmUtil;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Quotations;
  using Microsoft.FSharp.Linq;
  using MELSALIN.Common;
  using static MELSALIN.Common.CommonUtil;
  using Trading.Orders;
  [Serializable]
  public class SpecialBenefitConditionViewModel : ListKVVM {
    /// <summary>
    /// Sends view messages through BindingHandlers.PostViewMessage bound to this instance; _search
    /// uses it to push the results screen.
    /// </summary>
    internal FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg;
    /// <summary>
    /// Each month entry pairs a Subject holding (month number, checked) with the button the view
    /// shows; _search reads only the Subject side.
    /// </summary>
    internal Tuple<Subject<Tuple<int, bool>>, OPTBtnVM>[] _monthSubVMs;
    internal Tuple<Subject<Tuple<string, bool>>, OPTBtnVM>[] _categorySubVMs;
    internal Tuple<Subject<Tuple<string, bool>>, OPTBtnVM>[] _subCategorySubVMs;
    /// <summary>
    /// Holds the current amount choice as (AmountType, Amount); both are null when nothing is
    /// chosen.
    /// </summary>
    internal Subject<Tuple<FSharpOption<int>, FSharpOption<int>>> _amountType;
    internal MELSALIN.Model.Items.ObservableItems<OPTBtnVM> _monthList;
    internal MELSALIN.Model.Items.ObservableItems<OPTBtnVM> _categoryList;
    internal MELSALIN.Model.Items.ObservableItems<OPTBtnVM> _subCategoryList;
    internal MELSALIN.Model.Items.ObservableItems<OPTBtnVM> _amountList;
    internal FSharpFunc<string, Unit> _setSearchWord;
    internal FSharpRef<string> _searchWord;
    internal FSharpFunc<bool, Unit> _setMarginNewSell;
    internal FSharpRef<bool> _marginNewSell;
    /// <summary>
    /// Stays 0 until the constructor sets it; while it is below 1, every guarded member calls
    /// FailInit and throws.
    /// </summary>
    internal int initFlag;
    /// <summary>
    /// The perk search's conditions: a toggle per vesting month (1月 to 12月), the minimum
    /// investment (one at most, tapped again to clear; AmountType 1 up to, 2 from the Amount), a
    /// toggle per category the benefits carry (SubCategoryName, asked once; the view's 優待カテゴリ
    /// shows SubCategoryList), a keyword and the margin-sell flag off.
    /// </summary>
    public SpecialBenefitConditionViewModel() {
      postVMsg = new BindingHandlers.PostViewMessage(this);
      // checkBtn2 yields one unchecked (Subject, button) pair per month, with values 1 to 12 and
      // labels 1月 to 12月.
      _monthSubVMs = Enumerable.Range(1, 12).Select(m => ModelCommonUtil.checkBtn2<int>(m + "月", m, false)).ToArray();
      // Both category arrays start empty, and only the sub-category one is refilled, by the
      // request at the end of the constructor.
      _categorySubVMs = new Tuple<Subject<Tuple<string, bool>>, OPTBtnVM>[0];
      _subCategorySubVMs = new Tuple<Subject<Tuple<string, bool>>, OPTBtnVM>[0];
      // Passed as both trailing arguments of toChoiceBtnVMWithNone; whenever the amount Subject
      // holds this pair, _search sends empty amount and type strings.
      var none = Tuple.Create<FSharpOption<int>, FSharpOption<int>>(null, null);
      // Item1 is the Subject carrying the chosen pair and Item2 the button list. For example,
      // picking 30万円以上 makes the Subject hold (2, 300000), so _search sends amount "300000" and
      // type "2".
      var amount = ViewHelper.toChoiceBtnVMWithNone(ListModule.OfArray(new[] {
        Tuple.Create(ChoiceSType.NewS("5万円以下"), Tuple.Create(FSharpOption<int>.Some(1), FSharpOption<int>.Some(50000))),
        Tuple.Create(ChoiceSType.NewS("10万円以下"), Tuple.Create(FSharpOption<int>.Some(1), FSharpOption<int>.Some(100000))),
        Tuple.Create(ChoiceSType.NewS("30万円以下"), Tuple.Create(FSharpOption<int>.Some(1), FSharpOption<int>.Some(300000))),
        Tuple.Create(ChoiceSType.NewS("30万円以上"), Tuple.Create(FSharpOption<int>.Some(2), FSharpOption<int>.Some(300000))) }), none, none);
      _amountType = amount.Item1;
      // The view lists are built from the button half of each pair, so they share button instances
      // with the arrays that _search reads.
      _monthList = new MELSALIN.Model.Items.ObservableItems<OPTBtnVM>(_monthSubVMs.Select(x => x.Item2).ToArray());
      _categoryList = new MELSALIN.Model.Items.ObservableItems<OPTBtnVM>(_categorySubVMs.Select(x => x.Item2).ToArray());
      _subCategoryList = new MELSALIN.Model.Items.ObservableItems<OPTBtnVM>(_subCategorySubVMs.Select(x => x.Item2).ToArray());
      _amountList = new MELSALIN.Model.Items.ObservableItems<OPTBtnVM>(ListModule.ToArray(amount.Item2));
      // toProp returns a ref cell and a setter that is given the property name; writes go through
      // the setter, and reads go through the cell's contents.
      var searchWord = toProp("", "SearchWord");
      _searchWord = searchWord.Item1;
      _setSearchWord = searchWord.Item2;
      var marginNewSell = toProp(false, "MarginNewSell");
      _marginNewSell = marginNewSell.Item1;
      _setMarginNewSell = marginNewSell.Item2;
      // Set before the request so the public members work from here on; the callback below writes
      // the fields directly.
      initFlag = 1;
      // The callback keeps the distinct SubCategoryName values in first-seen order, so names A, B,
      // A give two unchecked buttons, A and B. It replaces both _subCategorySubVMs and the view's
      // list, which keeps _search in step with what is shown. A response with no ResultList throws
      // inside the callback.
      SpecialBenefitUtil.reqStockholderBenefit(new SpecialBenefitUtil.StockHolderReqParam("", "", "", "", "", "", ""), null, FuncConvert.FromAction<JToken>(jt => {
        _subCategorySubVMs = jt["ResultList"].Select(r => (string)r["SubCategoryName"]).Distinct().Select(c => ModelCommonUtil.checkBtn2<string>(c, c, false)).ToArray();
        _subCategoryList.Items = _subCategorySubVMs.Select(x => x.Item2).ToArray();
      }));
    }
    /// <summary>
    /// A new command wrapping BindingHandlers.SearchTrigger is built on every read of this
    /// property.
    /// </summary>
    public System.Windows.Input.ICommand SearchCmd {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return MELSALIN.Model.Core.VmUtil.toEverCmd(new BindingHandlers.SearchTrigger(this));
      }
    }
    public string SearchWord {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _searchWord.contents;
      }
      set {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _setSearchWord.Invoke(value);
      }
    }
    public MELSALIN.Model.Items.ObservableItems<OPTBtnVM> MonthList {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _monthList;
      }
    }
    public MELSALIN.Model.Items.ObservableItems<OPTBtnVM> CategoryList {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _categoryList;
      }
    }
    public MELSALIN.Model.Items.ObservableItems<OPTBtnVM> SubCategoryList {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _subCategoryList;
      }
    }
    public MELSALIN.Model.Items.ObservableItems<OPTBtnVM> AmountList {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _amountList;
      }
    }
    public bool MarginNewSell {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _marginNewSell.contents;
      }
      set {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _setMarginNewSell.Invoke(value);
      }
    }
    public System.Windows.Input.ICommand ClearSearchWordCmd {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return MELSALIN.Model.Core.VmUtil.toEverCmd(new BindingHandlers.ClearSearchTrigger(this));
      }
    }
    /// <summary>
    /// Does nothing beyond the initialization check; the sub-category list is loaded in the
    /// constructor, not on activation.
    /// </summary>
    public override void OnActivate() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
    }
    /// <summary>
    /// Returns true unconditionally once initialized.
    /// </summary>
    public override bool HaveToLogin() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      return true;
    }
    /// <summary>
    /// Builds the search request from the current toggles and pushes a results screen. Any
    /// exception while building or posting is caught and dropped, so a failed search shows nothing.
    /// </summary>
    internal void _search() {
      Unit result;
      try {
        // Keywords over 50 characters are cut to their first 50 through the setter, so the view
        // shows the cut keyword; a 60-character keyword keeps characters 0 to 49.
        if (_searchWord.contents.Length > 50) {
          _setSearchWord.Invoke(_searchWord.contents.Substring(0, 50));
        }
        string searchSelectedMonth = string.Empty;
        // Walks the month Subjects in order from 1 to 12 and joins the checked ones as two-digit
        // numbers; March and December checked give "03,12", and none checked gives an empty
        // string.
        MELSALIN.Model.Items.ObservableItems<Subject<Tuple<int, bool>>> monthSubjects = new MELSALIN.Model.Items.ObservableItems<Subject<Tuple<int, bool>>>((from x in _monthSubVMs select x.Item1).ToArray());
        Subject<Tuple<int, bool>>[] monthItems = monthSubjects._items;
        for (int i = 0; i < monthItems.Length; i++) {
          Subject<Tuple<int, bool>> monthSubVM = monthItems[i];
          if ((monthSubVM.Value.Item2)) {
            if ((!string.Equals(searchSelectedMonth, ""))) {
              searchSelectedMonth += ",";
            }
            searchSelectedMonth += monthSubVM.Value.Item1.ToString("00");
          }
        }
        string searchSelectedCategory = string.Empty;
        // Categories are joined the same way, but as the values themselves, with no padding.
        MELSALIN.Model.Items.ObservableItems<Subject<Tuple<string, bool>>> categorySubjects = new MELSALIN.Model.Items.ObservableItems<Subject<Tuple<string, bool>>>((from x in _categorySubVMs select x.Item1).ToArray());
        Subject<Tuple<string, bool>>[] categoryItems = categorySubjects._items;
        for (int j = 0; j < categoryItems.Length; j++) {
          Subject<Tuple<string, bool>> subSubVM = categoryItems[j];
          if ((subSubVM.Value.Item2)) {
            if ((!string.Equals(searchSelectedCategory, ""))) {
              searchSelectedCategory += ",";
            }
            searchSelectedCategory += subSubVM.Value.Item1.ToString();
          }
        }
        string searchSelectedAmountType = string.Empty;
        // A null option means no choice and leaves the string empty; otherwise the inner int is
        // written in decimal.
        if ((_amountType.Value.Item1 != null)) {
          searchSelectedAmountType = _amountType.Value.Item1.Value.ToString();
        }
        string searchSelectedAmount = string.Empty;
        if ((_amountType.Value.Item2 != null)) {
          searchSelectedAmount = _amountType.Value.Item2.Value.ToString();
        }
        // The arguments run keyword, months, categories, sub-categories, amount, amount type,
        // margin flag, so the amount comes before its type. The sub-category field runs
        // _subCategorySubVMs through the BindingHandlers map, filter and map functions and joins
        // the resulting strings with commas. The margin flag becomes "True" or "False" from
        // bool.ToString.
        result = postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitResultViewModel(new SpecialBenefitUtil.StockHolderReqParam(_searchWord.contents, searchSelectedMonth, searchSelectedCategory, (string.Join(",", SeqModule.Map(new BindingHandlers.SearchWordSelector(), SeqModule.Filter(new BindingHandlers.SearchFlagSelector(), SeqModule.Map(new BindingHandlers.SubjectSelector(), _subCategorySubVMs))))), searchSelectedAmount, searchSelectedAmountType, ((_marginNewSell.contents)).ToString()))));
      } catch (System.Exception exception) {
        result = null;
      }
    }
  }
  [Serializable]
  public class SpecialBenefitViewModel : ListKVVM {
    /// <summary>
    /// Self-reference that convF reads through CheckThis, which fails if the reference is still
    /// null.
    /// </summary>
    internal FSharpRef<SpecialBenefitViewModel> @this;
    internal FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg;
    internal FSharpFunc<string, Unit> _setSearchWord;
    internal FSharpRef<string> _searchWord;
    internal int initFlag;
    /// <summary>
    /// The keyword perk search: an empty keyword; its buttons open the results or the condition
    /// screen.
    /// </summary>
    public SpecialBenefitViewModel() : base(null, Microsoft.FSharp.Collections.MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", Microsoft.FSharp.Collections.SeqModule.Empty<string>()) })) {
      // Filled before initFlag is set, so convF can reach the instance once the object is built.
      @this = new FSharpRef<SpecialBenefitViewModel>(this);
      // Unlike the condition screen, this screen posts its messages through
      // SpecialBenefitClosures.SpecialBenefitPostMessageFunc.
      postVMsg = new SpecialBenefitClosures.SpecialBenefitPostMessageFunc(this);
      var searchWord = toProp("", "SearchWord");
      _searchWord = searchWord.Item1;
      _setSearchWord = searchWord.Item2;
      initFlag = 1;
    }
    /// <summary>
    /// Opens a stock detail screen for a result row. Symbol, SymbolName and Exchange come from the
    /// row's KeyValues, with Exchange converted by sToEx, and the request is tagged
    /// "SpecialBenefitDetailView". Any exception is caught and dropped.
    /// </summary>
    public void SpecialBenefitDetailView(MELSALIN.Model.IKVOwner kvOwner) {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      Unit result;
      try {
        result = postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(navUtil.getSymbolDetailVM.Invoke(BaseDef.SecT.Kabushiki, kvOwner.KeyValues["Symbol"], ModelCommonUtil.sToEx(kvOwner.KeyValues["Exchange"]), kvOwner.KeyValues["SymbolName"], FSharpOption<string>.Some("SpecialBenefitDetailView"))));
      } catch (System.Exception exception) {
        result = null;
      }
    }
    public string SearchWord {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _searchWord.contents;
      }
      set {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        _setSearchWord.Invoke(value);
      }
    }
    public System.Windows.Input.ICommand SearchCmd {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Each read builds a new command around SpecialBenefitClosures.SearchWordTruncateHandler.
        return MELSALIN.Model.Core.VmUtil.toEverCmd(new SpecialBenefitClosures.SearchWordTruncateHandler(this));
      }
    }
    public System.Windows.Input.ICommand ConditionSearchCmd {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        // Each read builds a new command around ConditionViewHandler, which leads to the condition
        // screen.
        return MELSALIN.Model.Core.VmUtil.toEverCmd(new SpecialBenefitClosures.ConditionViewHandler(this));
      }
    }
    public System.Windows.Input.ICommand ClearSearchWordCmd {
      get {
        if (initFlag < 1) {
          Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return MELSALIN.Model.Core.VmUtil.toEverCmd(new SpecialBenefitClosures.ClearSearchWordHandler(this));
      }
    }
    public override bool HaveToLogin() {
      if (initFlag < 1) {
        Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      return true;
    }
    /// <summary>
    /// Sends only the keyword, as held, with the other six request fields left empty.
    /// </summary>
    internal void _specialBenefitResultView() {
      Unit result;
      try {
        result = postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitResultViewModel(new SpecialBenefitUtil.StockHolderReqParam(_searchWord.contents, "", "", "", "", "", ""))));
      } catch (System.Exception exception) {
        result = null;
      }
    }
    /// <summary>
    /// The new condition screen starts its own benefit request as it is constructed.
    /// </summary>
    internal void _specialBenefitConditionView() {
      Unit result;
      try {
        result = postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SpecialBenefitConditionViewModel()));
      } catch (System.Exception exception) {
        result = null;
      }
    }
    /// <summary>
    /// Loads the JSON into the row list with no extra keys and no row commands, then calls
    /// PTRVM.Receive, which therefore runs after the list is filled.
    /// </summary>
    internal void convF(Newtonsoft.Json.Linq.JToken jt) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SpecialBenefitViewModel>(@this.contents).SetKVList(jt, Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>(), null, Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<SpecialBenefitViewModel>(@this.contents).PTRVM.Receive();
    }
    /// <summary>
    /// Requests with all-empty parameters and 10 as the optional argument; the response goes to
    /// SpecialBenefitJsonConvertHandler.
    /// </summary>
    internal void RequestBenefits() {
      SpecialBenefitUtil.StockHolderReqParam stockReqParam = new SpecialBenefitUtil.StockHolderReqParam("", "", "", "", "", "", "");
      SpecialBenefitUtil.reqStockholderBenefit((stockReqParam), FSharpOption<int>.Some(10), new SpecialBenefitClosures.SpecialBenefitJsonConvertHandler(this));
    }
  }
}
