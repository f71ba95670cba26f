/*
 * Backs the news category popup: it loads the category tree, holds the search symbol and title,
 * and on search raises a CategoryExecuteResultMessage with the symbol, the title and a
 * comma-joined list of selected categories. OnActivate starts RequestCategories.
 * OnCategoriesReceived fills ResultList with top-level cells from searchCategory and caches the
 * leaf cells in _leafCategories. SetInitialState stores the values that _cancel restores, and it
 * empties the result list, so calling it after categories arrive clears them until the next
 * activation. _search checks the symbol, fires _evtCategoryExecuteResult, keeps the selection in
 * _selectedCategories for getSelected, and closes the popup.
 */
using static MELSALIN.Model.JsonParseUtil;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Items;
using Trading.Orders;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System.Diagnostics;

namespace MELSALIN.Model
{
    /// <summary>
    /// Immutable search result of three strings (symbol, title, comma-joined categories), compared,
    /// hashed and tested for equality field by field.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class CategoryExecuteResultMessage : IEquatable<CategoryExecuteResultMessage>, System.Collections.IStructuralEquatable, IComparable<CategoryExecuteResultMessage>, IComparable, System.Collections.IStructuralComparable {
        /// <summary>
        /// These backing fields are set only in the constructor and are exposed read-only through
        /// searchSymbol, searchTitle and searchCategories.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string symbolValue;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string titleValue;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string categoriesValue;

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public string searchSymbol {
            get {
                return symbolValue;
            }
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public string searchTitle {
            get {
                return titleValue;
            }
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public string searchCategories {
            get {
                return categoriesValue;
            }
        }


        public CategoryExecuteResultMessage(string searchSymbol, string searchTitle, string searchCategories) {
            this.symbolValue = searchSymbol;
            this.titleValue = searchTitle;
            this.categoriesValue = searchCategories;
        }
        /// <summary>
        /// Formats with "%+A", the structured printer, so the output shows each field by name.
        /// </summary>
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CategoryExecuteResultMessage, string>>(
                new PrintfFormat<FSharpFunc<CategoryExecuteResultMessage, string>, Unit, string, string, CategoryExecuteResultMessage>("%+A")
            ).Invoke(this);
        }
        /// <summary>
        /// Orders by symbol, then title, then categories, each compared ordinally by character
        /// code, so "a" sorts after "B". A null argument sorts before this instance and returns 1.
        /// Example: ("7203","A","x") against ("7203","B","a") ties on symbol and returns a negative
        /// value from the title.
        /// </summary>
        public int CompareTo(CategoryExecuteResultMessage obj) {
                CategoryExecuteResultMessage categoryExecuteResultMessage = this;
            if (categoryExecuteResultMessage == null) {
                    return !(obj == null) ? -1 : 0;
            }
            if (obj == null) {
                return 1;
            }
            IComparer genericComparer;
            int num = String.CompareOrdinal(categoryExecuteResultMessage.symbolValue, obj.symbolValue);
            if (num < 0) {
                return num;
            }
            if (num > 0) {
                return num;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            int num2 = String.CompareOrdinal(categoryExecuteResultMessage.titleValue, obj.titleValue);
            if (num2 < 0) {
                return num2;
            }
            if (num2 > 0) {
                return num2;
            }
            genericComparer = LanguagePrimitives.GenericComparer;
            return String.CompareOrdinal(categoryExecuteResultMessage.categoriesValue, obj.categoriesValue);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException for a non-null object of another type;
        /// null gets through and returns 1.
        /// </summary>
        public int CompareTo(Object obj) {
                return CompareTo((CategoryExecuteResultMessage)obj);
        }

        /// <summary>
        /// Uses the same three-field ordinal order as the typed CompareTo; obj is cast first, so an
        /// argument of the wrong type throws before any comparison.
        /// </summary>
        public int CompareTo(Object obj, System.Collections.IComparer comp) {
                CategoryExecuteResultMessage categoryExecuteResultMessage = this;
                CategoryExecuteResultMessage categoryExecuteResultMessage2 = (CategoryExecuteResultMessage)obj;
            if (categoryExecuteResultMessage == null) {
                    return ((CategoryExecuteResultMessage)obj != null) ? -1 : 0;
            }
            if ((CategoryExecuteResultMessage)obj == null) {
                return 1;
            }
            int num = String.CompareOrdinal(categoryExecuteResultMessage.symbolValue, categoryExecuteResultMessage2.symbolValue);
            if (num < 0) {
                return num;
            }
            if (num > 0) {
                return num;
            }
            int num2 = String.CompareOrdinal(categoryExecuteResultMessage.titleValue, categoryExecuteResultMessage2.titleValue);
            if (num2 < 0) {
                return num2;
            }
            if (num2 > 0) {
                return num2;
            }
            return String.CompareOrdinal(categoryExecuteResultMessage.categoriesValue, categoryExecuteResultMessage2.categoriesValue);
        }

        /// <summary>
        /// Mixes the fields in the order categories, title, symbol. Each step adds a fixed
        /// constant, the field's string hash (0 when null), and the previous value shifted left by
        /// 6 plus shifted right by 2. Starting from 0, the first step is just the constant plus the
        /// categories hash. Because position matters, swapping the title and symbol values gives a
        /// different hash.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
                if (this == null) {
                        return 0;
                }
                var hashCode = 0;
                var num = -1640531527;
                var str = categoriesValue;
                hashCode = num + ((str?.GetHashCode() ?? 0) + ((hashCode << 6) + (hashCode >> 2)));
                var num2 = -1640531527;
                str = titleValue;
                hashCode = num2 + ((str?.GetHashCode() ?? 0) + ((hashCode << 6) + (hashCode >> 2)));
                var num3 = -1640531527;
                str = symbolValue;
                return num3 + ((str?.GetHashCode() ?? 0) + ((hashCode << 6) + (hashCode >> 2)));
        }

        /// <summary>
        /// Routes to the structural overload so both hash paths give the same value.
        /// </summary>
        public sealed override int GetHashCode() {
            return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares the fields with case-sensitive ordinal string equality, where two nulls match.
        /// A null obj or an object of any other type gives false.
        /// </summary>
        public bool Equals(Object obj, System.Collections.IEqualityComparer comp) {
                CategoryExecuteResultMessage categoryExecuteResultMessage = this;
                CategoryExecuteResultMessage categoryExecuteResultMessage2 = obj as CategoryExecuteResultMessage;
            if (categoryExecuteResultMessage == null) {
                return (obj == null);
            }
            if (categoryExecuteResultMessage2 == null) {
                return false;
            }
            if (!string.Equals(this.symbolValue, categoryExecuteResultMessage2.symbolValue)) {
                return false;
            }
            if (!string.Equals(this.titleValue, categoryExecuteResultMessage2.titleValue)) {
                return false;
            }
            return string.Equals(this.categoriesValue, categoryExecuteResultMessage2.categoriesValue);
        }

        /// <summary>
        /// Equal only when all three strings match exactly; a null field matches only a null field.
        /// </summary>
        public bool Equals(CategoryExecuteResultMessage obj) {
                CategoryExecuteResultMessage categoryExecuteResultMessage = this;
            if (categoryExecuteResultMessage == null) {
                        return (obj == null);
            }
            if (obj == null) {
                return false;
            }
            if (!string.Equals(this.symbolValue, obj.symbolValue)) {
                return false;
            }
            if (!string.Equals(this.titleValue, obj.titleValue)) {
                return false;
            }
            return string.Equals(this.categoriesValue, obj.categoriesValue);
        }

        /// <summary>
        /// Any argument that is not a CategoryExecuteResultMessage, including null, gives false.
        /// </summary>
        public sealed override bool Equals(Object obj) {
                CategoryExecuteResultMessage categoryExecuteResultMessage = obj as CategoryExecuteResultMessage;
            if (categoryExecuteResultMessage != null) {
                return this.Equals(categoryExecuteResultMessage);
            }
            return false;
        }
    }

    /// <summary>
    /// Keeps popup state in ref cells behind guarded properties and commands. Results leave through
    /// _evtCategoryExecuteResult, and view changes leave as ViewMessages through postVMsg.
    /// </summary>
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class NewsCategoryViewModel : MELSALIN.Model.Core.ViewModelBase {
        /// <summary>
        /// Sends a view message through GlobalDef.postVMsg with this view model as the sender.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;

        internal Microsoft.FSharp.Control.FSharpEvent<CategoryExecuteResultMessage> _evtCategoryExecuteResult;

        /// <summary>
        /// Top-level cells shown in the popup. The _items array is replaced whole each time, and
        /// the change event is then triggered with null.
        /// </summary>
        internal Items.ObservableItems<NewsCategoryCellVM> _resultList;

        /// <summary>
        /// Leaf cells collected from ResultList when categories arrive; checkF counts the selected
        /// ones.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM> _leafCategories;

        /// <summary>
        /// Category strings stored by the last search. While this equals an empty sequence,
        /// getSelected treats every category as selected.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<string> _selectedCategories;

        internal JsonParseUtil.JsonParser<NewsCategory> newsCategoryParser;

        /// <summary>
        /// With _initTitle, these are the values _cancel writes back into the search cells.
        /// </summary>
        internal string _initSymbol;

        internal string _initTitle;

        /// <summary>
        /// The setter and the ref cell below both come from toProp. Property setters go through the
        /// setter, while SetInitialState and _cancel write the cell contents directly.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setSearchSymbol;

        internal Microsoft.FSharp.Core.FSharpRef<string> _searchSymbol;

        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setSearchTitle;

        internal Microsoft.FSharp.Core.FSharpRef<string> _searchTitle;

        /// <summary>
        /// Set to 1 as the last step of the constructor. Every member calls FailInit while it is
        /// below 1, so any member reached before construction finishes fails.
        /// </summary>
        internal int initCounter;

        /// <summary>
        /// The category popup of the news list: no search word, every category selected until a
        /// search stores a selection; each search is raised to the list through
        /// _evtCategoryExecuteResult.
        /// </summary>
        public NewsCategoryViewModel() {
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            this._evtCategoryExecuteResult = new FSharpEvent<CategoryExecuteResultMessage>();
            this._resultList = new Items.ObservableItems<NewsCategoryCellVM>();
            this._leafCategories = FSharpList<NewsCategoryCellVM>.Empty;
            this._selectedCategories = SeqModule.Empty<string>();
            this.newsCategoryParser = NewsFunctions.NewsCategoryParser;
            this._initSymbol = "";
            this._initTitle = "";
            // toProp returns the ref cell that holds the value and a setter bound to the property
            // name; both properties start as an empty string.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> symbol = this.toProp("", "SearchSymbol");
            this._searchSymbol = symbol.Item1;
            this._setSearchSymbol = symbol.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> title = this.toProp("", "SearchTitle");
            this._searchTitle = title.Item1;
            this._setSearchTitle = title.Item2;
            this.initCounter = 1;
        }

        /// <summary>
        /// Each activation requests the categories again, so reopening the popup reloads the tree.
        /// </summary>
        public override void OnActivate() {
            if (this.initCounter < 1) {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            RequestCategories();
        }

        /// <summary>
        /// Always reports that a login is required for this view.
        /// </summary>
        public override bool HaveToLogin() {
            if (this.initCounter < 1) {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return true;
        }

        /// <summary>
        /// Each read builds a new command around SearchTrigger bound to this view model.
        /// </summary>
        public System.Windows.Input.ICommand SearchCmd {
            get {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return MELSALIN.Model.Core.VmUtil.toEverCmd(new NewsFunctions.SearchTrigger(this));
            }
        }

        /// <summary>
        /// Each read builds a new command around CancelTrigger bound to this view model.
        /// </summary>
        public System.Windows.Input.ICommand CancelCmd {
            get {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return MELSALIN.Model.Core.VmUtil.toEverCmd(new NewsFunctions.CancelTrigger(this));
            }
        }

        /// <summary>
        /// Reads come straight from the ref cell; writes go through the setter from toProp.
        /// </summary>
        public string SearchSymbol {
            get {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this._searchSymbol.contents;
            }

            set {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                this._setSearchSymbol.Invoke(value);
            }
        }

        public string SearchTitle {
            get {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this._searchTitle.contents;
            }

            set {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                this._setSearchTitle.Invoke(value);
            }
        }

        public Items.ObservableItems<NewsCategoryCellVM> ResultList {
            get {
                if (this.initCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this._resultList;
            }
        }

        public void SetInitialState(string _symbol, string _title) {
            if (this.initCounter < 1) {
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            // The new _symbol and _title are saved for _cancel to restore, so cancelling goes
            // back to the values the popup was opened with.
            this._initSymbol = _symbol;
            this._initTitle = _title;
            // Writes the ref cells directly rather than through the toProp setters.
            this._searchSymbol.contents = _symbol;
            this._searchTitle.contents = _title;
            Items.ObservableItems<NewsCategoryCellVM> resultItems = this._resultList;
            // Empties the list until categories arrive; the change event is triggered with null.
            NewsCategoryCellVM[] value = new NewsCategoryCellVM[0];
            resultItems._items = value;
            resultItems._itemsChgdEvt.Trigger(null);
        }

        /// <summary>
        /// True when targets has fewer cells than the leaf categories that pass SelectedPredicate.
        /// For example, 2 targets against 3 selected leaves gives true, and 3 against 3 gives
        /// false.
        /// </summary>
        internal bool checkF(Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM> targets) {
            return targets.Length < Microsoft.FSharp.Collections.ListModule.Filter<NewsCategoryCellVM>(new NewsFunctions.SelectedPredicate(), this._leafCategories).Length;
        }

        /// <summary>
        /// With no stored selection, every category counts as selected. Otherwise the result is
        /// true only when CategoryEqualsPredicate matches one of the stored strings.
        /// </summary>
        internal bool getSelected(string category) {
            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Collections.Generic.IEnumerable<string>>(this._selectedCategories, Microsoft.FSharp.Collections.SeqModule.Empty<string>())) {
                return true;
            }
            System.Collections.Generic.IEnumerable<string> selectedCategories = this._selectedCategories;
            Microsoft.FSharp.Core.FSharpFunc<string, bool> equalsCategory = new NewsFunctions.CategoryEqualsPredicate(category);
            return Microsoft.FSharp.Collections.SeqModule.Exists<string>(equalsCategory, selectedCategories);
        }

        /// <summary>
        /// Keeps the source entries that ParentCategoryPredicate accepts for targetCategory and
        /// turns each into a cell through CategoryCellFactory, which also receives this view model
        /// and the whole source. Returns the cells as a list in source order. OnCategoriesReceived
        /// passes "" for the top level.
        /// </summary>
        internal Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM> searchCategory(string targetCategory, System.Collections.Generic.IEnumerable<NewsCategory> source) {
            return Microsoft.FSharp.Collections.SeqModule.ToList<NewsCategoryCellVM>(Microsoft.FSharp.Collections.SeqModule.Map<NewsCategory, NewsCategoryCellVM>(new NewsFunctions.CategoryCellFactory(this, source), Microsoft.FSharp.Collections.SeqModule.Filter<NewsCategory>(new NewsFunctions.ParentCategoryPredicate(targetCategory), source)));
        }

        /// <summary>
        /// Replaces the list with the top-level cells. Then, starting from an empty list, it folds
        /// AppendLeafCellCategories over that same array to rebuild _leafCategories. The fold reads
        /// _items after the assignment, so the leaves come from the cells just shown.
        /// </summary>
        internal void OnCategoriesReceived(System.Collections.Generic.IEnumerable<NewsCategory> ret) {
            Items.ObservableItems<NewsCategoryCellVM> resultItems = this._resultList;
            NewsCategoryCellVM[] value = Microsoft.FSharp.Collections.ArrayModule.OfList<NewsCategoryCellVM>(searchCategory("", ret));
            resultItems._items = value;
            resultItems._itemsChgdEvt.Trigger(null);
            Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM> emptyLeaves = Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM>.Empty;
            NewsCategoryCellVM[] cells = this._resultList._items;
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM>, Microsoft.FSharp.Core.FSharpFunc<NewsCategoryCellVM, Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM>>> appendLeaves = new NewsFunctions.AppendLeafCellCategories();
            this._leafCategories = Microsoft.FSharp.Collections.ArrayModule.Fold<NewsCategoryCellVM, Microsoft.FSharp.Collections.FSharpList<NewsCategoryCellVM>>(appendLeaves, emptyLeaves, cells);
        }

        /// <summary>
        /// Delay defers building the request until it starts. StartImmediate runs it on the calling
        /// thread up to its first asynchronous wait, and passing null supplies no cancellation
        /// token.
        /// </summary>
        internal void RequestCategories() {
            FSharpAsync<Microsoft.FSharp.Core.Unit> async = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new NewsFunctions.RequestCategoriesAsync(this));
            Microsoft.FSharp.Control.FSharpAsync.StartImmediate(async, null);
        }

        /// <summary>
        /// Accepts only ASCII '0' to '9'; full-width digits and other Unicode digits return false.
        /// </summary>
        internal bool _isDigit(char c) {
            switch (c) {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return true;
            }
            return false;
        }

        /// <summary>
        /// The search runs only when every character of the symbol passes DigitCharPredicate. An
        /// empty symbol passes, since ForAll is true for an empty string. Otherwise an alert is
        /// posted and the search state is left as typed.
        /// </summary>
        internal void _search() {
            if (Microsoft.FSharp.Core.StringModule.ForAll(new NewsFunctions.DigitCharPredicate(this), this._searchSymbol.contents)) {
                // Logs the symbol and title at info level before they are truncated.
                string content = FSharpFunc<string, string>.InvokeFast<string>(new NewsFunctions.CurriedStringStepB(PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("*** search *** SearchSymbol[%s] SearchTitle[%s]"))), this._searchSymbol.contents, this._searchTitle.contents);
                Log.logF.Invoke(Log.LogType.LTINFO).Invoke(content);
                FSharpEvent<CategoryExecuteResultMessage> resultEvent = this._evtCategoryExecuteResult;
                // The symbol is cut to its first 4 characters and the title to its first 50; for
                // example, "12345" becomes "1234". Categories come from folding
                // AppendSelectedCategories over the cells and are joined with commas, so no
                // selection gives an empty string.
                CategoryExecuteResultMessage resultMessage = new CategoryExecuteResultMessage((this._searchSymbol.contents.Length > 4) ? this._searchSymbol.contents.Substring(0, 4) : this._searchSymbol.contents, (this._searchTitle.contents.Length > 50) ? this._searchTitle.contents.Substring(0, 50) : this._searchTitle.contents, string.Join(",", Microsoft.FSharp.Collections.SeqModule.Fold<NewsCategoryCellVM, Microsoft.FSharp.Collections.FSharpList<string>>(new NewsFunctions.AppendSelectedCategories(), Microsoft.FSharp.Collections.FSharpList<string>.Empty, this._resultList._items)));
                // The event fires before _selectedCategories is replaced, so a handler that calls
                // getSelected still sees the previous selection.
                resultEvent.Trigger(resultMessage);
                NewsCategoryCellVM[] cells = this._resultList._items;
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<string>, Microsoft.FSharp.Core.FSharpFunc<NewsCategoryCellVM, Microsoft.FSharp.Collections.FSharpList<string>>> collectSelected = new NewsFunctions.AppendAllSelectedCategories();
                // Stores the categories collected by AppendAllSelectedCategories for later
                // getSelected calls.
                this._selectedCategories = Microsoft.FSharp.Collections.SeqModule.Fold<NewsCategoryCellVM, Microsoft.FSharp.Collections.FSharpList<string>>(collectSelected, Microsoft.FSharp.Collections.FSharpList<string>.Empty, cells);
                // Closing the popup comes last, after the result is raised and the selection is
                // stored.
                this.postVMsg.Invoke(ViewMessage.VMClosePopup);
                return;
            }
            // Posts the alert text with a single "OK" label; no result event fires and the popup
            // stays open.
            this.postVMsg.Invoke(ViewMessage.NewVMAlert("銘柄コードは、半角数字のみ入力可能です。", "OK", new NewsFunctions.EmptyUnitFunctionB()));
        }

        /// <summary>
        /// Restores the values saved by SetInitialState by writing the ref cells directly, logs
        /// them, and closes the popup. ResultList and the stored selection are left unchanged.
        /// </summary>
        internal void _cancel() {
            this._searchSymbol.contents = this._initSymbol;
            this._searchTitle.contents = this._initTitle;
            string content = FSharpFunc<string, string>.InvokeFast<string>(new NewsFunctions.CurriedStringStepC(PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("*** cancel *** SearchSymbol[%s] SearchTitle[%s]"))), this._searchSymbol.contents, this._searchTitle.contents);
            Log.logF.Invoke(Log.LogType.LTINFO).Invoke(content);
            this.postVMsg.Invoke(ViewMessage.VMClosePopup);
        }
    }
}
