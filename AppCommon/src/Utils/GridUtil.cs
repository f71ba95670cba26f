/*
 * Lays items into a Grid left to right, row by row, building each child view through a factory.
 * The overloads default to OPTBtnView children and rows 60 units high.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using MELSALIN.Model;
using static MELSALIN.Model.ModelCommonUtil;
using MELSALIN.Common;
using AppCommon.Views;

namespace AppCommon.Utils
{
    public static class GridUtil
    {
        public static void ItemsToGrid(this Grid grid, int col, MELSALIN.Model.Items.ObservableItems<ModelCommonUtil.OPTBtnVM> items)
        {
            ItemsToGrid(grid, col, items.Items, item => new OPTBtnView { BindingContext = item });
        }

        public static void ItemsToGrid<T>(this Grid grid, int col, IEnumerable<T> items, Func<object, View> factory)
        {
            ItemsToGrid(grid, col, items, factory, new GridLength(60));

        }
        public static void ItemsToGrid<T>(this Grid grid, int col, IEnumerable<T> items, Func<object, View> factory, GridLength rowHeight)
        {
            // The row count is the ceiling of items/col, so 7 items in 3 columns give 2+1 = 3
            // rows; col of zero throws DivideByZeroException, and items is enumerated more than
            // once.
            int d = (items.Count() % col == 0) ? 0 : 1;
            int row = items.Count() / col + d;

            // Existing children, row and column definitions are replaced.
            grid.Children.Clear();
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            for (int i = 1; i < col + 1; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            grid.RowDefinitions = new RowDefinitionCollection();
            for (int i = 1; i < row + 1; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = rowHeight });
            }

            int c = 0;
            int r = 0;

            foreach (var elem in items)
            {
                grid.Children.Add(factory(elem), c, r);
                if (c < col - 1) c++;
                else
                {
                    c = 0;
                    // Because the row count covers every item, r reaches the last row only as the
                    // final items are placed.
                    if (r < row - 1) r++;
                }
            }
        }
    }
}
