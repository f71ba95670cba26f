/*
 * Provides the small function objects that the news category picker, its cells, the news list and
 * the related-symbol overlay pass to F# list, sequence and request helpers, together with two
 * shared settings and two JSON parsers. The cell closures fold over children or cells and use
 * ListModule.Append to collect leaf, all or selected categories in order. Command closures ignore
 * their parameter and forward to the screen's _search, _cancel or postVMsg. RequestCategoriesAsync
 * fetches the category list once and hands the parsed array to OnCategoriesReceived, and
 * CategoryCellFactory then builds each cell from the view model's selection state and child
 * lookup. ResultItemHandler appends parsed news items to the list model and records the id of the
 * last item as the oldest.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;

namespace Trading.Orders
{
    /// <summary>
    /// Function objects of the news screens (category picker, category cells, related-symbol
    /// list) and the shared news settings. Each one does what its caller's code says of it.
    /// </summary>
    internal static class NewsFunctions
    {
        /// <summary>Saves and reads the news refine settings; shared through NewsSettingControler.</summary>
        internal static INewsRefineSaveControler RefineSaveController { get; set; }

        /// <summary>Turns refine settings into search parameters; shared through NewsSettingControler.</summary>
        internal static Func<NewsRefineItemSetting, string> RefineKeyFormatter { get; set; }

        /// <summary>
        /// Projects a cell to its category key, for mapping a list of cells to their keys.
        /// </summary>
        [Serializable]
        internal sealed class CategorySelector : FSharpFunc<NewsCategoryCellVM, string>
        {
            /// <summary>
            /// Reads Category directly, so a cell whose Category is null yields null.
            /// </summary>
            public override string Invoke(NewsCategoryCellVM x) => x.Category;
        }

        /// <summary>
        /// Projects a cell to its selected flag, for mapping a list of cells to booleans.
        /// </summary>
        [Serializable]
        internal sealed class SelectedSelector : FSharpFunc<NewsCategoryCellVM, bool>
        {
            public override bool Invoke(NewsCategoryCellVM x) => x.Selected;
        }

        /// <summary>
        /// Same projection as CategorySelector, kept as a separate function object for a different
        /// caller.
        /// </summary>
        [Serializable]
        internal sealed class CategoryNameSelector : FSharpFunc<NewsCategoryCellVM, string>
        {
            public override string Invoke(NewsCategoryCellVM x) => x.Category;
        }

        /// <summary>
        /// Same projection as SelectedSelector, kept as its own function object.
        /// </summary>
        [Serializable]
        internal sealed class SelectedFlagSelector : FSharpFunc<NewsCategoryCellVM, bool>
        {
            public override bool Invoke(NewsCategoryCellVM x) => x.Selected;
        }

        /// <summary>
        /// Used as a filter predicate: it keeps the cells whose Selected is true.
        /// </summary>
        [Serializable]
        internal sealed class SelectedPredicate : FSharpFunc<NewsCategoryCellVM, bool>
        {
            public override bool Invoke(NewsCategoryCellVM x) => x.Selected;
        }

        /// <summary>Appends the leaves under one child to the cells gathered so far.</summary>
        [Serializable]
        internal sealed class AppendLeafCategories : OptimizedClosures.FSharpFunc<FSharpList<NewsCategoryCellVM>, NewsCategoryCellVM, FSharpList<NewsCategoryCellVM>>
        {
            /// <summary>
            /// The cell whose getLeafCategories walks each child. The child is passed per call, so
            /// one closure serves the whole fold.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryCellVM self;
            internal AppendLeafCategories(NewsCategoryCellVM self) { this.self = self; }
            /// <summary>
            /// Used as a fold step. acc grows left to right, so leaves come out in child order.
            /// Append copies acc on each step, so the cost grows with the total count gathered.
            /// </summary>
            public override FSharpList<NewsCategoryCellVM> Invoke(FSharpList<NewsCategoryCellVM> acc, NewsCategoryCellVM child)
            {
                // For example, acc [X] and a child whose leaves are [Y; Z] give [X; Y; Z].
                return ListModule.Append(acc, self.getLeafCategories(child));
            }
        }

        /// <summary>
        /// Appends one child and everything under it; a leaf child comes back from
        /// getAllCategories as itself, so it is not added twice.
        /// </summary>
        [Serializable]
        internal sealed class AppendAllCategories : OptimizedClosures.FSharpFunc<FSharpList<NewsCategoryCellVM>, NewsCategoryCellVM, FSharpList<NewsCategoryCellVM>>
        {
            /// <summary>
            /// The cell whose getAllCategories expands each child.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryCellVM self;
            internal AppendAllCategories(NewsCategoryCellVM self) { this.self = self; }
            public override FSharpList<NewsCategoryCellVM> Invoke(FSharpList<NewsCategoryCellVM> acc, NewsCategoryCellVM child)
            {
                // The child itself is not part of under. It is put in front only when it has
                // children of its own.
                FSharpList<NewsCategoryCellVM> under = self.getAllCategories(child);
                // For example, a child A with children B and C, where getAllCategories(A) is [B;
                // C], adds [A; B; C]. A leaf child adds getAllCategories' result unchanged.
                return ListModule.Append(acc, child.Children._items.Length == 0 ? under : FSharpList<NewsCategoryCellVM>.Cons(child, under));
            }
        }

        /// <summary>
        /// Fold step over sibling cells rather than children. Each cell's own GetLeafCategories
        /// result is appended in cell order.
        /// </summary>
        [Serializable]
        internal sealed class AppendLeafCellCategories : OptimizedClosures.FSharpFunc<FSharpList<NewsCategoryCellVM>, NewsCategoryCellVM, FSharpList<NewsCategoryCellVM>>
        {
            public override FSharpList<NewsCategoryCellVM> Invoke(FSharpList<NewsCategoryCellVM> acc, NewsCategoryCellVM cell)
            {
                // The cell supplies its own leaves, so this closure needs no captured state.
                return ListModule.Append(acc, cell.GetLeafCategories());
            }
        }

        /// <summary>
        /// Fold step that gathers category strings. Each cell's SelectedCategories are appended in
        /// cell order, and duplicates across cells are kept.
        /// </summary>
        [Serializable]
        internal sealed class AppendSelectedCategories : OptimizedClosures.FSharpFunc<FSharpList<string>, NewsCategoryCellVM, FSharpList<string>>
        {
            public override FSharpList<string> Invoke(FSharpList<string> acc, NewsCategoryCellVM cell)
            {
                return ListModule.Append(acc, cell.SelectedCategories());
            }
        }

        /// <summary>
        /// Same fold as AppendSelectedCategories, but each cell contributes
        /// GetAllSelectedCategories.
        /// </summary>
        [Serializable]
        internal sealed class AppendAllSelectedCategories : OptimizedClosures.FSharpFunc<FSharpList<string>, NewsCategoryCellVM, FSharpList<string>>
        {
            public override FSharpList<string> Invoke(FSharpList<string> acc, NewsCategoryCellVM cell)
            {
                return ListModule.Append(acc, cell.GetAllSelectedCategories());
            }
        }

        /// <summary>
        /// Matches a category key by exact, ordinal, case-sensitive comparison. A null key matches
        /// only null.
        /// </summary>
        [Serializable]
        internal sealed class CategoryEqualsPredicate : FSharpFunc<string, bool>
        {
            /// <summary>
            /// Key to match, fixed when the predicate is created.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string category;
            internal CategoryEqualsPredicate(string category) { this.category = category; }
            public override bool Invoke(string x) => string.Equals(x, category);
        }

        /// <summary>Keeps the categories whose parent is the given one ("" for the top level).</summary>
        [Serializable]
        internal sealed class ParentCategoryPredicate : FSharpFunc<NewsCategory, bool>
        {
            /// <summary>
            /// Parent key to match. Comparison is ordinal and case-sensitive, so keys must match
            /// exactly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string targetCategory;
            internal ParentCategoryPredicate(string targetCategory) { this.targetCategory = targetCategory; }
            /// <summary>
            /// NewsCategoryParser turns a missing ParentCategory into "", so such entries are
            /// compared against that value rather than against null.
            /// </summary>
            public override bool Invoke(NewsCategory x) => string.Equals(x.parentCategory, targetCategory);
        }

        /// <summary>
        /// Tests one character through the view model's _isDigit, for scanning text a character at
        /// a time.
        /// </summary>
        [Serializable]
        internal sealed class DigitCharPredicate : FSharpFunc<char, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryViewModel @this;
            internal DigitCharPredicate(NewsCategoryViewModel @this) { this.@this = @this; }
            public override bool Invoke(char c) => @this._isDigit(c);
        }

        /// <summary>
        /// Command body that ignores its parameter and calls the category screen's _search.
        /// </summary>
        [Serializable]
        internal sealed class SearchTrigger : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryViewModel @this;
            internal SearchTrigger(NewsCategoryViewModel @this) { this.@this = @this; }
            public override Unit Invoke(object _arg)
            {
                // Unit is null, so the command returns null after the search call.
                @this._search();
                return null;
            }
        }

        /// <summary>
        /// Command body that ignores its parameter and calls the category screen's _cancel.
        /// </summary>
        [Serializable]
        internal sealed class CancelTrigger : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryViewModel @this;
            internal CancelTrigger(NewsCategoryViewModel @this) { this.@this = @this; }
            public override Unit Invoke(object _arg)
            {
                @this._cancel();
                return null;
            }
        }

        /// <summary>The alert's OK button does nothing more than close it.</summary>
        [Serializable]
        internal sealed class EmptyUnitFunctionB : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Also used in RequestCategoriesAsync as the failure callback, where it does nothing.
            /// </summary>
            public override Unit Invoke(Unit _arg) => null;
        }

        /// <summary>Closes the related-symbol list shown as a bottom overlay.</summary>
        [Serializable]
        internal sealed class CloseOverwrapPost : FSharpFunc<object, Unit>
        {
            /// <summary>
            /// Overlay view model whose postVMsg carries the close message.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsSymbolListViewModel @this;
            internal CloseOverwrapPost(NewsSymbolListViewModel @this) { this.@this = @this; }
            public override Unit Invoke(object _arg)
            {
                // The command returns whatever postVMsg returns for VMCloseOverwrapFromContent.
                return @this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// A news item of the reply: "ID", "Title", "UpdTime" (as the list shows them), "Content",
        /// "Category", "CategoryName", "OpenMethod" and its stocks under "SymbolList".
        /// </summary>
        internal static JsonParseUtil.JsonParser<NewsItem> NewsItemParser =>
            JsonParseUtil.JsonParser<NewsItem>.NewJsonParser(FSharpFunc<Newtonsoft.Json.Linq.JToken, JsonParseUtil.JsonParseResult<NewsItem>>.FromConverter(jt =>
                JsonParseUtil.JsonParseResult<NewsItem>.NewJParseSuccess(new NewsItem
                {
                    id = (string)jt["ID"],
                    title = (string)jt["Title"],
                    updDateTime = (string)jt["UpdTime"],
                    content = (string)jt["Content"],
                    category = (string)jt["Category"],
                    categoryName = (string)jt["CategoryName"],
                    openMethod = (string)jt["OpenMethod"],
                    symbolList = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(jt["SymbolList"] ?? new Newtonsoft.Json.Linq.JArray(), s => new NewsSymbol
                    {
                        symbol = (string)s["Symbol"],
                        symbolCode = (string)s["SymbolCode"],
                        symbolNameS = (string)s["SymbolNameS"],
                        secT = (MELSALIN.Model.BaseDef.SecT)((int?)s["SecurityType"] ?? (int)MELSALIN.Model.BaseDef.SecT.Kabushiki),
                        exchange = (string)s["Exchange"],
                        exchangeName = (string)s["ExchangeName"],
                    })),
                }, jt)));

        /// <summary>A category of the reply: "ParentCategory" ("" at the top), "Category", "Name", "CanCheck".</summary>
        internal static JsonParseUtil.JsonParser<NewsCategory> NewsCategoryParser =>
            JsonParseUtil.JsonParser<NewsCategory>.NewJsonParser(FSharpFunc<Newtonsoft.Json.Linq.JToken, JsonParseUtil.JsonParseResult<NewsCategory>>.FromConverter(jt =>
                JsonParseUtil.JsonParseResult<NewsCategory>.NewJParseSuccess(new NewsCategory
                {
                    parentCategory = (string)jt["ParentCategory"] ?? "",
                    ownCategory = (string)jt["Category"],
                    name = (string)jt["Name"],
                    canCheck = (bool?)jt["CanCheck"] ?? true,
                }, jt)));

        /// <summary>
        /// One item of a news reply (its index in jarray, its JSON): parsed and kept in the list
        /// the details page through; the last one gives the oldest id.
        /// </summary>
        [Serializable]
        internal sealed class ResultItemHandler : OptimizedClosures.FSharpFunc<int, Newtonsoft.Json.Linq.JToken, Unit>
        {
            /// <summary>
            /// List view model that receives each parsed item and the oldest id.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsListViewModel @this;
            /// <summary>
            /// The whole reply array. It is kept only so the last index can be recognised.
            /// </summary>
            public Newtonsoft.Json.Linq.JArray jarray;
            internal ResultItemHandler(NewsListViewModel @this, Newtonsoft.Json.Linq.JArray jarray) { this.@this = @this; this.jarray = jarray; }
            /// <summary>
            /// Called with (index, item) for each element, in array order.
            /// </summary>
            public override Unit Invoke(int i, Newtonsoft.Json.Linq.JToken jt)
            {
                // Each item is parsed with the list model's idParser, not with NewsItemParser, and
                // then appended in reply order.
                NewsItem item = JsonParseUtil.parse(@this.idParser, jt);
                @this._newsList.Add(item);
                // Only index Count - 1 sets the oldest id. For a 20-item reply that is i == 19. An
                // empty reply never calls this, so the oldest id stays as it was.
                if (i == jarray.Count - 1)
                {
                    @this.setOldestId.Invoke(item.id);
                }
                return null;
            }
        }

        /// <summary>
        /// The cell of one category, over the cells of the categories under it in source; it starts
        /// selected as the last search left it.
        /// </summary>
        [Serializable]
        internal sealed class CategoryCellFactory : FSharpFunc<NewsCategory, NewsCategoryCellVM>
        {
            /// <summary>
            /// Category screen that supplies the check callback, the starting selection and the
            /// child lookup.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryViewModel @this;
            /// <summary>
            /// All categories of the reply. searchCategory looks up x's children in it.
            /// </summary>
            public System.Collections.Generic.IEnumerable<NewsCategory> source;
            /// <summary>
            /// The source is captured, so every cell made by this factory searches the same
            /// category set.
            /// </summary>
            internal CategoryCellFactory(NewsCategoryViewModel @this, System.Collections.Generic.IEnumerable<NewsCategory> source) { this.@this = @this; this.source = source; }
            public override NewsCategoryCellVM Invoke(NewsCategory x)
            {
                // checkF is wrapped as an F# function for each new cell. getSelected and
                // searchCategory are both keyed by x.Category.
                return new NewsCategoryCellVM(x, FSharpFunc<FSharpList<NewsCategoryCellVM>, bool>.FromConverter(@this.checkF), @this.getSelected(x.Category), @this.searchCategory(x.Category, source));
            }
        }

        /// <summary>
        /// Asks for the news categories once; the reply's "ResultList", each entry read by the
        /// screen's category parser, goes to OnCategoriesReceived. A failure leaves the list empty.
        /// </summary>
        [Serializable]
        internal sealed class RequestCategoriesAsync : FSharpFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsCategoryViewModel @this;
            /// <summary>
            /// Category screen whose parser and result handler the request uses.
            /// </summary>
            internal RequestCategoriesAsync(NewsCategoryViewModel @this) { this.@this = @this; }
            public override Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // parseAt selects the ResultList member, and arrayAs applies newsCategoryParser to
                // each of its elements, in array order.
                JsonParseUtil.JsonParser<NewsCategory[]> parser = JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(@this.newsCategoryParser));
                // modReqBySecT adapts the NewsCategory request for the Kabushiki security type.
                // The query is empty and the last flag is false. The failure callback ignores the
                // error.
                return RestUtil.reqOnceBase(ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "NewsCategory"), "", parser, FuncConvert.FromAction<NewsCategory[]>(ret => @this.OnCategoriesReceived(ret)), new EmptyUnitFunctionB(), false);
            }
        }

        /// <summary>Closes the related-symbol list and opens the detail screen of the tapped stock.</summary>
        [Serializable]
        internal sealed class NavigateToSymbolDetail : FSharpFunc<object, Unit>
        {
            /// <summary>
            /// Overlay view model whose postVMsg sends the close-then-push message.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NewsSymbolListViewModel @this;
            /// <summary>
            /// The tapped symbol, which is turned into detail parameters when the command fires.
            /// </summary>
            public NewsSymbol ns;
            internal NavigateToSymbolDetail(NewsSymbolListViewModel @this, NewsSymbol ns) { this.@this = @this; this.ns = ns; }
            public override Unit Invoke(object _arg)
            {
                // The tuple holds (security type, symbol text, exchange, text, optional text) in
                // the order getSymbolDetailVM takes them.
                Tuple<MELSALIN.Model.BaseDef.SecT, string, MELSALIN.Model.BaseDef.ExchangeCode, string, FSharpOption<string>> prm = ns.ToSymDetailPrm<string>();
                // The push is nested as the follow-up of the close message, so the overlay closes
                // first and the detail view is pushed after it.
                return @this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsNavPush(navUtil.getSymbolDetailVM(prm.Item1, prm.Item2, prm.Item3, prm.Item4, prm.Item5))));
            }
        }

        /// <summary>Steps of a two-argument sprintf: the first string, then the second.</summary>
        [Serializable]
        internal sealed class CurriedStringStepA : FSharpFunc<string, string>
        {
            /// <summary>
            /// Stage that already holds the first string and needs only the second.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> nextStage;
            internal CurriedStringStepA(FSharpFunc<string, string> nextStage) { this.nextStage = nextStage; }
            /// <summary>
            /// Passes the second string on and returns the finished text.
            /// </summary>
            public override string Invoke(string arg) => nextStage.Invoke(arg);
        }

        /// <summary>
        /// First stage of the two-argument formatter.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepB : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> firstStage;
            internal CurriedStringStepB(FSharpFunc<string, FSharpFunc<string, string>> firstStage) { this.firstStage = firstStage; }
            /// <summary>
            /// Applies the first string and wraps the partial result, so the second string can be
            /// applied later through CurriedStringStepA.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string arg) => new CurriedStringStepA(firstStage.Invoke(arg));
        }

        /// <summary>
        /// Same behaviour as CurriedStringStepB, kept as a separate function object.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepC : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> firstStage;
            internal CurriedStringStepC(FSharpFunc<string, FSharpFunc<string, string>> firstStage) { this.firstStage = firstStage; }
            /// <summary>
            /// Applies the first string and returns a stage that waits for the second.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string arg) => new CurriedStringStepA(firstStage.Invoke(arg));
        }

        /// <summary>
        /// Same behaviour as CurriedStringStepB, kept as a separate function object.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringStepD : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> firstStage;
            internal CurriedStringStepD(FSharpFunc<string, FSharpFunc<string, string>> firstStage) { this.firstStage = firstStage; }
            /// <summary>
            /// Applies the first string and returns a stage that waits for the second.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string arg) => new CurriedStringStepA(firstStage.Invoke(arg));
        }
    }
}
