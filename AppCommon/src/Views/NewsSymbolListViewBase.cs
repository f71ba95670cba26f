/*
 * Lays out a NewsSymbolListViewModel's symbol items as a grid of command buttons, two per row,
 * whenever such a view model becomes the binding context. The grid is rebuilt from scratch each
 * time. Row height comes from the virtual SymbolBtnRowHeight, so subclasses can change it without
 * touching the layout code.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Effects;
using System.Linq;

namespace AppCommon.Views
{
    public abstract class  NewsSymbolListViewBase : ContentView
    {
        Grid _symbolLists => this.FindByName<Grid>(nameof(_symbolLists));

        /// <summary>
        /// Fixed 52-unit height for every button row built by BuildGrid; override it to change all
        /// rows at once.
        /// </summary>
        public virtual double SymbolBtnRowHeight
        {
            get => 52;
        }

        public NewsSymbolListViewBase()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context, including null, leaves the grid from the previous context
            // in place.
            if (!(BindingContext is NewsSymbolListViewModel vm))
                return;
            BuildGrid(_symbolLists, 2,vm.SymbolListItems);
        }

        void BuildGrid(Grid grid, int col, MELSALIN.Model.Items.ObservableItems<NewsSymbolListItem> items)
        {
            // Row count is the item count divided by the column count, rounded up: 5 items in 2
            // columns give 5/2 = 2 plus 1 = 3 rows, 4 items give 2 rows, and 0 items give 0 rows.
            int divmod = items.Items.Count() % col == 0 ? 0 : 1;
            int row = items.Items.Count() / col + divmod;
            // Children and both definition collections are replaced, so no button from an earlier
            // context survives a rebuild.
            grid.Children.Clear();
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            for (int c = 1; c < col + 1; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            grid.RowDefinitions = new RowDefinitionCollection();
            for (int r = 1; r < row + 1; r++)
            {
                grid.RowDefinitions.Add(
                    new RowDefinition { Height = SymbolBtnRowHeight });
            }
            int i = 0;
            int j = 0;
            foreach(NewsSymbolListItem nsli in items.Items)
            {
                // The style comes from this view's own resource dictionary, so the "symbolBtn" key
                // must be defined there or the lookup throws.
                var btn = new Button
                {
                    Text = nsli.Text,
                    Command = nsli.Cmd,
                    Style = (Style)Resources["symbolBtn"]
                };
                btn.Effects.Add(new AdjustButtonEffect());
                grid.Children.Add(btn, i, j);
                // Fills left to right, with i as the column and j as the row; after the last
                // column i wraps to 0 and j moves down. Five items land at (0,0), (1,0), (0,1),
                // (1,1) and (0,2).
                if (i < col - 1)
                {
                    ++i;
                }
                else
                {
                    i = 0;
                    // Caps j at the last row, which the rounded-up row count already makes large
                    // enough for every item.
                    if (j < row - 1)
                    {
                        ++j;
                    }
                }
            }
        }

    }
}
