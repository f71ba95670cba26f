/*
 * Two screen models for browsing market themes and their symbols. SymbolSearchThemeVM loads themes
 * for the chosen tab (keyword or parent themes, popularity ranking, rising ranking) and shows them
 * as a flat list and in pairs; ToDetail pushes a SymbolSearchThemeResultVM for one theme. The
 * result model sends a theme id to GetThemeSymbolList on activation and fills its ResultList in
 * convF. It rebuilds that query when a refine run brings a price range and sort order, or when a
 * related theme is opened. Tapped rows either push a symbol detail or go to the onTapF callback
 * that both models share, and OPT supplies the tab captions and bindTabs, which keeps tab buttons
 * and a selection subject in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.RestUtil;

namespace MELSALIN.Model
{
    /// <summary>
    /// The result page of one theme: a list tab (mode 0) with symbols and a detail tab (mode 1)
    /// with related themes; request sends _reqQp, which a refine run or a related-theme pick
    /// rebuilds from _themeQp.
    /// </summary>
    [Serializable]
    public class SymbolSearchThemeResultVM : ListKVVM, IDisposable
    {
        private readonly ThemeObj theme;
        /// <summary>
        /// Callback for a tapped row; OnTapF passes it this model, the security type, symbol,
        /// symbol code, exchange and short name, in that order.
        /// </summary>
        internal readonly FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF;
        /// <summary>
        /// Set only in the constructor, so it stays the page's own theme even while a related
        /// theme's symbols are listed.
        /// </summary>
        private ThemeObj _currentTheme;
        /// <summary>
        /// Read by the first and second shortcuts, the related-theme overlay and the related-theme
        /// count.
        /// </summary>
        private FSharpList<ThemeRelationObj> _relatedThemes = FSharpList<ThemeRelationObj>.Empty;
        private readonly CommonUtil.Subject<string> _resultCntSub = new CommonUtil.Subject<string>();
        private readonly CommonUtil.Subject<int> _relatedThemeCntSub = new CommonUtil.Subject<int>();
        private readonly CommonUtil.Subject<FSharpOption<ThemeRelationObj>> _firstTheme = new CommonUtil.Subject<FSharpOption<ThemeRelationObj>>();
        private readonly CommonUtil.Subject<FSharpOption<ThemeRelationObj>> _secondTheme = new CommonUtil.Subject<FSharpOption<ThemeRelationObj>>();
        private readonly CommonUtil.Subject<bool> _nothingVisible = new CommonUtil.Subject<bool>();
        private readonly ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        /// <summary>
        /// The selected tab: 0 is the symbol list and 1 the theme detail, matching the positions in
        /// _bvms.
        /// </summary>
        private readonly CommonUtil.Subject<int> _mode = new CommonUtil.Subject<int>(0);
        /// <summary>
        /// Array order fixes the tab values: element 0 is the list tab, initially on, and element 1
        /// is the detail tab.
        /// </summary>
        private readonly ModelCommonUtil.OPTBtnVM[] _bvms = { new ModelCommonUtil.OPTBtnVM(OPT.List, true), new ModelCommonUtil.OPTBtnVM(OPT.One, false) };
        /// <summary>
        /// Stays empty in this class, so a refine run appends nothing for it.
        /// </summary>
        private string _select = "";
        private ThemeRefineCondVM _refineCondVM = new ThemeRefineCondVM();
        /// <summary>
        /// The query part request actually sends, before the security-type parameters are added.
        /// </summary>
        private string _reqQp = "";
        // the theme whose list is shown (the page's own, or a related theme opened from its detail)
        private string _themeQp = "";
        private IDisposable _refineEvt = null;

        public SymbolSearchThemeResultVM(ThemeObj theme, FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) }))
        {
            this.theme = theme;
            this.onTapF = onTapF;
            _currentTheme = theme;
            _needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            postVMsg = new Trading.Orders.ThemeParsers.SearchResultPoster(this);
            // Identity mappings: the mode value is the tab index, so pressing the detail button
            // sets _mode to 1.
            OPT.bindTabs(_bvms, _mode, m => m, i => i);
            // the detail's related themes are the theme's own (nothing else fills them)
            _relatedThemes = theme.relatedThemes;
            // TryItem gives None past the end, so a theme with one related theme leaves the second
            // shortcut None.
            _firstTheme.Value = ListModule.TryItem(0, _relatedThemes);
            _secondTheme.Value = ListModule.TryItem(1, _relatedThemes);
            _relatedThemeCntSub.Value = _relatedThemes.Length;
            // the theme's symbols, until a refine rebuilds the query
            _themeQp = $"ThemeID={theme.key}";
            _reqQp = _themeQp;
            // The same refine conditions model is shown each time the refine overlay opens, and
            // its run event is subscribed once here, the subscription kept in _refineEvt.
            _refineEvt = ObservableModule.Subscribe(new Trading.Orders.ThemeParsers.ForwardRefineExec { @this = this }, _refineCondVM.RefineExecEvt);
        }

        internal readonly FSharpFunc<ViewMessage, Unit> postVMsg;

        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay => _needLoginDelay;

        public override void OnActivate()
        {
            // Each activation reloads with the current _reqQp, so a refined or related-theme query
            // is kept when the page is shown again.
            request();
        }

        /// <summary>
        /// Reads the row's symbol, exchange, security type and short name and pushes that symbol's
        /// detail screen directly, without going through onTapF.
        /// </summary>
        public void ToSymbolDetail(KVOwner kvOwner)
        {
            IKVOwner owner = kvOwner;
            var symbol = owner.KeyValues["Symbol"];
            var ex = ModelCommonUtil.sToEx(owner.KeyValues["Exchange"]);
            var secT = ModelCommonUtil.kvSecT(kvOwner);
            var symbolNames = owner.KeyValues["SymbolNameS"];
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(navUtil.getSymbolDetailVM.Invoke(secT, symbol, ex, symbolNames, null)));
        }

        /// <summary>
        /// Takes the same row fields as ToSymbolDetail plus the symbol code and hands them, with
        /// this model, to the caller's onTapF, which decides what a tap does.
        /// </summary>
        public void OnTapF(KVOwner kvOwner)
        {
            IKVOwner owner = kvOwner;
            var symbol = owner.KeyValues["Symbol"];
            var symbolCode = ModelCommonUtil.kvSymbolCode(kvOwner);
            var ex = ModelCommonUtil.sToEx(owner.KeyValues["Exchange"]);
            var secT = ModelCommonUtil.kvSecT(kvOwner);
            var symbolNames = owner.KeyValues["SymbolNameS"];
            onTapF.Invoke(new Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>(this, secT, symbol, symbolCode, ex, symbolNames));
        }

        public CommonUtil.Subject<int> RelatedThemeCntSub => _relatedThemeCntSub;
        public CommonUtil.Subject<int> Mode => _mode;
        public ModelCommonUtil.OPTBtnVM ListBtnVM => _bvms[0];
        public ModelCommonUtil.OPTBtnVM DetailBtnVM => _bvms[1];
        public CommonUtil.Subject<string> ResultCnt => _resultCntSub;
        public CommonUtil.Subject<bool> NothingVisible => _nothingVisible;
        public ThemeObj CurrentTheme => _currentTheme;
        public CommonUtil.Subject<FSharpOption<ThemeRelationObj>> FirstTheme => _firstTheme;
        public CommonUtil.Subject<FSharpOption<ThemeRelationObj>> SecondTheme => _secondTheme;

        /// <summary>
        /// Each read of these command properties builds a new command wrapping the matching method.
        /// </summary>
        public ICommand FirstThemeCmd =>
            Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => toFirstTheme()));

        public ICommand SecondThemeCmd =>
            Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => toSecondTheme()));

        public ICommand RelatedThemeCmd =>
            Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => toRelatedTheme()));

        public ICommand RefineViewShowCmd =>
            Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => refineViewShow()));

        /// <summary>
        /// Reply handler for GetThemeSymbolList: SetKVList fills ResultList from the JSON, then the
        /// count text, empty flag and loading state follow; for 12 rows the text reads 検索結果：12件.
        /// </summary>
        internal void convF(JToken jt)
        {
            SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
            _resultCntSub.Value = $"検索結果：{ResultList.Count}件";
            _nothingVisible.Value = (ResultList.Count == 0);
            LoadingVM.Receive();
            // Only the first row sets the login-delay flag; an empty list leaves the flag's
            // previous value.
            var jar = (JArray)jt["ResultList"];
            if (jar.Count > 0)
            {
                var needLogin = JsonParseUtil.parse<bool>(ModelCommonUtil.asDelayParser, jar[0]);
                _needLoginDelay._asDelaySub.Value = needLogin;
            }
        }

        void IDisposable.Dispose()
        {
            ((IDisposable)_needLoginDelay).Dispose();
        }

        internal void request()
        {
            // _currentTheme never changes, so this checks the page's own theme even after
            // toSymbolList switched the query to a related theme; a theme with no symbols skips
            // the request and shows the empty state.
            if (_currentTheme.symbols.Length > 0)
            {
                var log = "theme qp:" + _reqQp;
                Log.logF.Invoke(Log.LogType.LTDEBUG, log);
                LoadingVM.Init();
                LoadingVM.Start();
                // _reqQp names the theme (ThemeID) and, after a refine run, its range and order.
                var req = _reqQp + ForeignSetting.toParam(ForeignSetting.getSecTs(), null);
                // The symbol list is requested on the Kabushiki security type's path, whichever
                // security types the parameters above carry.
                var path = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Kabushiki, "GetThemeSymbolList");
                // convF receives the reply, with no polling.
                RequestWithUrl(RestUtil.QueryParam.NewQ(req), FuncConvert.FromAction<JToken>(convF), PollingMode.NoPolling, path, FSharpOption<bool>.Some(true));
            }
            else
            {
                _nothingVisible.Value = true;
            }
        }

        /// <summary>
        /// Rebuilds the query from a refine run's price range and sort text, then reloads through
        /// request.
        /// </summary>
        internal void _evtRefineExec(RefineExecMsg msg)
        {
            // The query string is rebuilt from the shown theme on each refine run, so earlier
            // filter and sort terms never pile up.
            _reqQp = _themeQp;
            // A missing bound is null; the lower bound is inclusive and the upper exclusive. With
            // 100000 and 300000 the query becomes ThemeID=<id>&_where=(MinimumTradeValue >= 100000
            // and MinimumTradeValue < 300000); with neither bound no _where term is added.
            var lower = msg.amountRange.Item1;
            var higher = msg.amountRange.Item2;
            string where;
            if (lower != null && higher != null)
                where = $"&_where=(MinimumTradeValue >= {lower.Value} and MinimumTradeValue < {higher.Value})";
            else if (lower == null && higher != null)
                where = $"&_where=(MinimumTradeValue < {higher.Value})";
            else if (lower != null && higher == null)
                where = $"&_where=(MinimumTradeValue >= {lower.Value})";
            else
                where = "";
            _reqQp = _reqQp + where;
            // A null or empty sort text adds no _orderby term.
            _reqQp = _reqQp + (string.IsNullOrEmpty(msg.sortText) ? "" : $"&_orderby={msg.sortText}");
            _reqQp = _reqQp + _select;
            request();
        }

        /// <summary>
        /// Shows the refine conditions as a bottom overlay; a failure while posting it is logged as
        /// an error instead of reaching the command.
        /// </summary>
        internal void refineViewShow()
        {
            try
            {
                postVMsg.Invoke(ViewMessage.NewVMOverwrap(_refineCondVM, new BottomOverwrapVM()));
            }
            catch (Exception ex)
            {
                var log = ex.ToString();
                Log.logF.Invoke(Log.LogType.LTERR, log);
            }
        }

        /// <summary>
        /// Switches to the list tab and loads a related theme's symbols, dropping any refine terms;
        /// it sends the same request as request but without its symbol-count check or debug log.
        /// </summary>
        internal void toSymbolList(ThemeRelationObj themeObj)
        {
            _mode.Value = 0;
            // Loading runs inside an async block started immediately, so the work up to the first
            // real asynchronous step runs on the calling thread.
            // The related theme's symbols load into this list through the same request as the
            // theme's own, keyed by the related theme's id.
            _themeQp = $"ThemeID={themeObj.id}";
            _reqQp = _themeQp;
            LoadingVM.Init();
            LoadingVM.Start();
            var req = _reqQp + ForeignSetting.toParam(ForeignSetting.getSecTs(), null);
            var path = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Kabushiki, "GetThemeSymbolList");
            RequestWithUrl(RestUtil.QueryParam.NewQ(req), FuncConvert.FromAction<JToken>(convF), PollingMode.NoPolling, path, FSharpOption<bool>.Some(true));
        }

        /// <summary>
        /// An index outside _relatedThemes (the theme's related themes) fails on lookup.
        /// </summary>
        internal void toSymDVM(int i)
        {
            toSymbolList(_relatedThemes[i]);
        }

        internal void toFirstTheme()
        {
            toSymDVM(0);
        }

        internal void toSecondTheme()
        {
            toSymDVM(1);
        }

        internal void toRelatedTheme()
        {
            // Opens an overlay listing every related theme; a pick arriving on its ToSymLst loads
            // that theme's symbols into this page, and the returned subscription is not kept.
            var rellatedThemeListVM = new RelatedThemeListVM(_relatedThemes);
            var _ = CommonExtensions.SubscribeToObservable<ThemeRelationObj>(rellatedThemeListVM.ToSymLst, FuncConvert.FromAction<ThemeRelationObj>(jth => toSymbolList(jth)));
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(rellatedThemeListVM, new BottomOverwrapVM()));
        }
    }

    /// <summary>
    /// The tab buttons of the theme screens, each case giving its button's name.
    /// </summary>
    internal static class OPT
    {
        /// <summary>
        /// Expression-bodied, so each read creates a fresh subject and every button gets its own
        /// caption subject.
        /// </summary>
        internal static CommonUtil.Subject<string> List => new CommonUtil.Subject<string>("銘柄一覧");
        internal static CommonUtil.Subject<string> One => new CommonUtil.Subject<string>("テーマ詳細");
        internal static CommonUtil.Subject<string> All => new CommonUtil.Subject<string>("すべて");
        internal static CommonUtil.Subject<string> Popularity => new CommonUtil.Subject<string>("人気");
        /// <summary>The hot themes' tab; a mark, when given, follows the name.</summary>
        internal static CommonUtil.Subject<string> NewHot(FSharpOption<string> mark) => new CommonUtil.Subject<string>(mark == null ? "急上昇" : "急上昇" + mark.Value);

        /// <summary>
        /// Makes the tabs choose sel: pressing tab i sets sel to valueOf(i), and whenever sel
        /// changes only the tab at indexOf(sel) is on.
        /// </summary>
        internal static void bindTabs<T>(ModelCommonUtil.OPTBtnVM[] bvms, CommonUtil.Subject<T> sel, Func<T, int> indexOf, Func<int, T> valueOf)
        {
            // idx copies i because the handler would otherwise capture the one loop variable and
            // see bvms.Length once the loop ends.
            for (int i = 0; i < bvms.Length; i++)
            {
                int idx = i;
                bvms[i].OnSub.Changed += (sender, on) =>
                {
                    // Only a button turning on moves the selection, and not when sel already
                    // points to it, so the update coming back from the sel handler below, which
                    // turns the chosen button on, stops here.
                    if (on && indexOf(sel.Value) != idx)
                        sel.Value = valueOf(idx);
                };
            }
            sel.Changed += (sender, v) =>
            {
                // With three buttons and sel moved to the value at index 2, buttons 0 and 1 go off
                // and button 2 goes on.
                for (int j = 0; j < bvms.Length; j++)
                    bvms[j].OnSub.Value = j == indexOf(v);
            };
        }
    }

    /// <summary>
    /// The theme list screen: a category tab picks the request, convF turns the reply into a flat
    /// list, pairs and an array, and ToDetail opens one theme's result page.
    /// </summary>
    [Serializable]
    public class SymbolSearchThemeVM : KVVM
    {
        /// <summary>
        /// Passed unchanged to each result page that ToDetail opens.
        /// </summary>
        private readonly FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF;
        /// <summary>
        /// Holds the array of the last non-empty reply; an empty reply does not reset it.
        /// </summary>
        private readonly CommonUtil.Subject<ThemeObj[]> _themesSub = new CommonUtil.Subject<ThemeObj[]>();
        internal readonly ObservableCollection<ThemeObj> _themeList = new ObservableCollection<ThemeObj>();
        internal readonly ObservableCollection<ThemePair> _themePairList = new ObservableCollection<ThemePair>();
        /// <summary>
        /// Every category's list shows its themes in pairs (the theme page's lists and the simple
        /// search's theme tab bind ThemePairList); the flat list feeds the simple home's cards.
        /// </summary>
        private readonly Func<ThemeCategory, bool> _usePairListF = arg => true;
        private readonly CommonUtil.Subject<ThemeCategory> _ctgr = new CommonUtil.Subject<ThemeCategory>(ThemeCategory.All);
        /// <summary>
        /// Button i stands for the category whose integer value is i, so the enum's values must
        /// follow this order.
        /// </summary>
        private readonly ModelCommonUtil.OPTBtnVM[] _bvms = { new ModelCommonUtil.OPTBtnVM(OPT.All, true), new ModelCommonUtil.OPTBtnVM(OPT.Popularity, false), new ModelCommonUtil.OPTBtnVM(OPT.NewHot(null), false) };
        private readonly CommonUtil.Subject<string> _keywordSub = new CommonUtil.Subject<string>();
        internal readonly CommonUtil.Subject<bool> _isRankVis = new CommonUtil.Subject<bool>(false);
        private readonly CommonUtil.Subject<bool> _nothingVisible = new CommonUtil.Subject<bool>();

        public SymbolSearchThemeVM(FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF)
        {
            this.onTapF = onTapF;
            // The casts map a category to its button index and back.
            OPT.bindTabs(_bvms, _ctgr, c => (int)c, i => (ThemeCategory)i);
            // A new category loads its themes.
            _ctgr.Changed += (sender, c) => request();
        }

        /// <summary>
        /// As above, opening on initCtgr and with initKeyword typed in when given; None keeps All
        /// and no keyword.
        /// </summary>
        public SymbolSearchThemeVM(FSharpFunc<Tuple<SymbolSearchThemeResultVM, BaseDef.SecT, string, string, BaseDef.ExchangeCode, string>, Unit> onTapF, FSharpOption<ThemeCategory> initCtgr, FSharpOption<string> initKeyword)
            : this(onTapF)
        {
            // These sets run after the first constructor has attached its handlers, so a new
            // category here also updates the buttons and runs request.
            if (initCtgr != null) _ctgr.Value = initCtgr.Value;
            if (initKeyword != null) _keywordSub.Value = initKeyword.Value;
        }

        public override void OnActivate()
        {
            // Each activation reloads the themes for the current category and keyword.
            request();
        }

        public CommonUtil.Subject<bool> IsRankVisSub => _isRankVis;
        public CommonUtil.Subject<ThemeCategory> ThemeCategorySub => _ctgr;
        public CommonUtil.Subject<string> KeywordSub => _keywordSub;
        public ModelCommonUtil.OPTBtnVM AllVM => _bvms[0];
        public ModelCommonUtil.OPTBtnVM PopVM => _bvms[1];
        public ModelCommonUtil.OPTBtnVM HotVM => _bvms[2];

        public ICommand SearchCmd =>
            Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => request()));

        public CommonUtil.Subject<ThemeObj[]> ThemesSub => _themesSub;
        public ObservableCollection<ThemeObj> ThemeList => _themeList;
        public ObservableCollection<ThemePair> ThemePairList => _themePairList;
        public CommonUtil.Subject<bool> NothingVisibleSub => _nothingVisible;

        public void ToDetail(ThemeObj theme)
        {
            GlobalDef.postVMsg<SymbolSearchThemeVM, ViewMessage>(this, ViewMessage.NewVMShowAsNavPush(new SymbolSearchThemeResultVM(theme, onTapF)));
        }

        /// <summary>
        /// Public entry to convF; request passes its reply here.
        /// </summary>
        public void BaseConvF(JToken jt)
        {
            convF(jt);
        }

        /// <summary>
        /// True when ForeignSetting gives more than one security type; both the parser and the
        /// blank filler theme receive it.
        /// </summary>
        internal bool flagVisible() => ForeignSetting.getSecTs().Length > 1;

        internal void convF(JToken jt)
        {
            // Both collections are cleared first, so an empty reply leaves them empty while
            // _themesSub keeps its previous array.
            _themePairList.Clear();
            _themeList.Clear();
            var jo = (JObject)jt;
            var parser = ThemeParseUtil.themeParser(FSharpOption<ThemeCategory>.Some(_ctgr.Value), flagVisible());
            FSharpList<ThemeObj> themeObjs = JsonParseUtil.parse(parser, (JToken)jo);
            if (themeObjs.Length == 0)
            {
                _nothingVisible.Value = true;
                return;
            }
            _nothingVisible.Value = false;
            // The paired layout and the flat list below are filled for every category.
            if (_usePairListF(_ctgr.Value))
            {
                FSharpList<ThemeObj> themeObjs2;
                // An odd count gets a blank theme appended so the last real theme still has a
                // partner.
                if (themeObjs.Length % 2 == 0)
                {
                    themeObjs2 = themeObjs;
                }
                else
                {
                    var new_tmp = new ThemeObj("", "", "", "", FSharpList<ThemeSymbolObj>.Empty, FSharpList<ThemeRelationObj>.Empty, FSharpList<ThemeImageObj>.Empty, "", "", false, flagVisible());
                    themeObjs2 = ListModule.Append(themeObjs, FSharpList<ThemeObj>.Cons(new_tmp, FSharpList<ThemeObj>.Empty));
                }
                // Pairwise yields overlapping neighbours and keeping every other one gives
                // disjoint pairs: five themes padded to six give five tuples, and i = 0, 2, 4 keep
                // (t0,t1), (t2,t3) and (t4,blank).
                var ls = SeqModule.Pairwise(themeObjs2);
                var i = 0;
                foreach (var tpl in ls)
                {
                    if (i % 2 == 0)
                    {
                        var left = tpl.Item1;
                        var right = tpl.Item2;
                        _themePairList.Add(new ThemePair(left, right));
                    }
                    i++;
                }
            }
            // The flat list and the array use the unpadded themes, so the blank filler appears
            // only in the pairs.
            foreach (var v in themeObjs)
            {
                _themeList.Add(v);
            }
            _themesSub.Value = themeObjs.ToArray();
        }

        internal void request()
        {
            string req;
            // Popularity and Hot fetch the top 30 by their rankings and ignore the keyword; any
            // other category searches by keyword, or asks for parent themes only when the keyword
            // is empty, capped at 20.
            switch (_ctgr.Value)
            {
                case ThemeCategory.Popularity:
                    req = "RankedOnly=1&_orderby=ThemeRanking asc&_take=30";
                    break;
                case ThemeCategory.Hot:
                    req = "RankedOnly=2&_orderby=ThemeIncreseRanking asc&_take=30";
                    break;
                default:
                    var keyword = string.IsNullOrEmpty(_keywordSub.Value)
                        ? "OnlyParent=true"
                        : $"Keywords={Uri.EscapeDataString(_keywordSub.Value)}";
                    req = keyword + "&_take=20";
                    break;
            }
            // The security-type parameters and a fixed _select field list are appended for every
            // category.
            var q1 = req + ForeignSetting.toParam(ForeignSetting.getSecTs(), null) + "&_select=ChangedRatio,Description,Key,Name,ThemeSymbols,ThemeRelations,ThemeImages,ThemeRanking,ThemeIncreseRanking,ThemeSymbolsCount";
            var path = ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Kabushiki, "GetTheme");
            // The reply goes to BaseConvF, with no polling.
            RequestWithUrl(RestUtil.QueryParam.NewQ(q1), FuncConvert.FromAction<JToken>(BaseConvF), PollingMode.NoPolling, path, FSharpOption<bool>.Some(true));
        }
    }
}
