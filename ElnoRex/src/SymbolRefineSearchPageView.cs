using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Grid = Xamarin.Forms.Grid;
using AppCommon.Controls;
using FFImageLoading.Forms;
using FFImageLoading;

namespace ElnoRex.Views
{
    public partial class SymbolRefineSearchPageView : AppCommon.Views.SymbolRefineSearchPageViewBase
    {
        public SymbolRefineSearchPageView ()
        {
            this.InitializeComponent ();
        }

        public SymbolRefineSearchPageView (string title) : base(title)
        {
            // Each option item is shown as a CheckBtnView bound to that item.
            _btnFactory = item => new CheckBtnView(){ BindingContext = item };
            this.InitializeComponent ();
        }

        /// <summary>
        /// The XAML tap handlers forward to the base implementation.
        /// </summary>
        protected void OnDispOrderTapped(object sender, EventArgs e)
        {
            base.OnDispOrderTapped(sender, e);	
        }

        protected void OnAmountTapped(object sender, EventArgs e)
        {
            base.OnAmountTapped(sender, e);	
        }

        protected void OnSpecialBeneTapped(object sender, EventArgs e)
        {
            base.OnSpecialBeneTapped(sender, e);	
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Sets the initial state from the text already bound: a keyword needs at least two
            // characters, so one-character text disables search; without one (null or empty, as
            // the XAML's trigger has it) the conditions alone search (SymbolRefineSearchVM._search).
            search.IsEnabled = (_input.Text?.Length ?? 0) != 1;
            _input.TextChanged += (s,e) =>
                {
                    // Re-checked on every edit, e.g. typing "AB" enables search and deleting back
                    // to "A" disables it.
                    search.IsEnabled = (_input.Text?.Length ?? 0) != 1;
                };
        }
	}
}
