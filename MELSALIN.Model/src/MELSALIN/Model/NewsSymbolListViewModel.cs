/*
 * Lists the symbols attached to one NewsItem as rows. Each NewsSymbol becomes a NewsSymbolListItem
 * whose text combines the code and short name with "%s %s", and whose command is built from
 * NavigateToSymbolDetail. Every read of SymbolListItems rebuilds the rows from news.symbolList,
 * and CloseCmd wraps CloseOverwrapPost.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using System.Windows.Input;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Items;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class NewsSymbolListViewModel : ViewModelBase {
        internal NewsItem news;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal ObservableItems<NewsSymbolListItem> _symbolListItems;

        /// <summary>
        /// Set to 1 as the last step of the constructor; members call FailInit while it is below 1.
        /// </summary>
        internal int symbolInitCounter;

        public NewsSymbolListViewModel(NewsItem news)
        {
            this.news = news;
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg(this, vMsg));
            _symbolListItems = new ObservableItems<NewsSymbolListItem>();
            symbolInitCounter = 1;
        }

        /// <summary>
        /// Each read creates a new command bound to this view model.
        /// </summary>
        public ICommand CloseCmd {
            get {
                if (this.symbolInitCounter < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return VmUtil.toEverCmd(new NewsFunctions.CloseOverwrapPost(this));
            }
        }

        public ObservableItems<NewsSymbolListItem> SymbolListItems {
            get {
                if (this.symbolInitCounter < 1) {
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                // Each read replaces the items with a fresh conversion of news.symbolList and
                // triggers the change event with null, so the rows always reflect the current
                // array.
                ObservableItems<NewsSymbolListItem> items = this._symbolListItems;
                NewsSymbolListItem[] value = this.symbolListToItems<NewsSymbol>(this.news.symbolList);
                items._items = value;
                items._itemsChgdEvt.Trigger(null);
                return this._symbolListItems;
            }
        }

        /// <summary>
        /// The row text comes from the "%s %s" format applied through CurriedStringStepD to
        /// symbolCode and symbolNameS; the command captures this symbol for navigation.
        /// </summary>
        internal NewsSymbolListItem toItem(NewsSymbol ns) {
            FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s %s"));
            return new NewsSymbolListItem(FSharpFunc<string, string>.InvokeFast<string>(new NewsFunctions.CurriedStringStepD(format), ns.symbolCode, ns.symbolNameS), VmUtil.toEverCmd(new NewsFunctions.NavigateToSymbolDetail(this, ns)));
        }

        /// <summary>
        /// A null array throws ArgumentNullException with parameter name "array"; otherwise the
        /// result has the same length and order as sl.
        /// </summary>
        internal NewsSymbolListItem[] symbolListToItems<TSymbol>(TSymbol[] sl) where TSymbol : NewsSymbol {
            if (sl == null) {
                throw new ArgumentNullException("array");
            }
            NewsSymbolListItem[] array = new NewsSymbolListItem[sl.Length];
            for (int num = 0; num < array.Length; num++) {
                array[num] = this.toItem(sl[num]);
            }
            return array;
        }
    }
}
