/*
 * Shows the order list under a header that switches between two layouts; each tap swaps the header
 * and the list's cell index together. The default constructor subscribes to a static color-pattern
 * event that redraws the list, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using AppCommon;
using AppCommon.Utils;

namespace ElnoRex.Views
{
    /// <summary>
    /// 注文の一覧画面
    /// (注文の一覧画面の XAML に，新設計用のヘッダを追加)
    /// </summary>
    public partial class OrderListPageView : AppCommon.Views.OrderListPageViewBase, IDisposable
    {
        /// <summary>
        /// True while _header1 is shown.
        /// </summary>
        bool isView1 = true;

        public OrderListPageView()
        {
            InitializeComponent();
            ColorPatternUtil.ColorPatternChanged += new ColorPatternUtil.del_ColorPatternChanged(ColorPatternUtil_ColorPatternChange);
        }

        void ColorPatternUtil_ColorPatternChange(string patternName, Dictionary<string, Color> pattern)
        {
            if (this._list != null)
            {
                // The Begin/End pair makes the list redraw its cells with the new colors.
                this._list.BeginRefresh();
                this._list.EndRefresh();
            }
        }

        public OrderListPageView(string title)

        {
            // The title is set before InitializeComponent, and this constructor does not subscribe
            // to color changes.
            this.SetTitle(title);
            InitializeComponent();
        }

        protected void HeaderTapped(object sender, EventArgs e)
        {
            isView1 = !isView1;
            this._switchViewHeader.CurrentView = isView1 ? _header1 : _header2 ;
            // "0" becomes "1"; any other value becomes "0".
            this._list.CurrentCellIndex = (this._list.CurrentCellIndex == "0") ? "1" : "0" ;
        }
        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
            return;
        }

        public void Dispose()
        {
            // A new delegate for the same method and instance still removes the earlier
            // subscription, because delegates compare equal by target and method.
            ColorPatternUtil.ColorPatternChanged -= new ColorPatternUtil.del_ColorPatternChanged(ColorPatternUtil_ColorPatternChange);
        }
    }
}
