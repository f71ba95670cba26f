/*
 * Turns a fixed list of related themes into a bindable list of items, each pairing a theme's name
 * with a command built from this view model and that theme. The list is rebuilt from the
 * constructor's themes on every read of ThemeListItems, which also fires the items' change event.
 * ToSymLst publishes an event whose trigger stays inside this class, and CloseCmd wraps a new
 * close message on each read.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using MELSALIN.Common;
    using MELSALIN.Model.Core;

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class RelatedThemeListVM : ViewModelBase
    {
        internal FSharpList<ThemeRelationObj> relatedThemes;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpEvent<ThemeRelationObj> _toSymLst;
        internal Items.ObservableItems<RelatedThemeListItem> _themeItems;

        public RelatedThemeListVM(FSharpList<ThemeRelationObj> relatedThemes)
        {
            this.relatedThemes = relatedThemes;
            this.postVMsg = new Trading.Orders.ThemeParsers.RelatedThemeListPoster(this);
            this._toSymLst = new FSharpEvent<ThemeRelationObj>();
            this._themeItems = new Items.ObservableItems<RelatedThemeListItem>();
        }

        public ICommand CloseCmd =>
            VmUtil.toEverCmd(new Trading.Orders.ThemeParsers.RelatedCloseMessage(this));

        public IEvent<FSharpHandler<ThemeRelationObj>, ThemeRelationObj> ToSymLst => 
            this._toSymLst.Publish;

        public Items.ObservableItems<RelatedThemeListItem> ThemeListItems
        {
            get
            {
                // Each read builds new item objects, replaces the stored array and raises the
                // change event with a null argument, so reading this property twice rebuilds
                // twice.
                RelatedThemeListItem[] items = this.themeListToItems<ThemeRelationObj>(ListModule.ToArray<ThemeRelationObj>(this.relatedThemes));
                this._themeItems._items = items;
                this._themeItems._itemsChgdEvt.Trigger(null);
                return this._themeItems;
            }
        }

        internal RelatedThemeListItem toItem(ThemeRelationObj themeObj) => 
            new RelatedThemeListItem(themeObj.name, VmUtil.toEverCmd(new Trading.Orders.ThemeParsers.RelatedToSymbolThenClose(this, themeObj)));

        internal RelatedThemeListItem[] themeListToItems<a>(a[] sl) where a: ThemeRelationObj
        {
            if (sl == null)
            {
                // Null input is rejected with the parameter name "array", and an empty array gives
                // an empty result. Otherwise the output has one item per theme, in input order.
                throw new ArgumentNullException("array");
            }
            RelatedThemeListItem[] itemArray2 = new RelatedThemeListItem[sl.Length];
            for (int i = 0; i < itemArray2.Length; i++)
            {
                itemArray2[i] = this.toItem((ThemeRelationObj) sl[i]);
            }
            return itemArray2;
        }
    }
}
