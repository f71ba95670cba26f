/*
 * Forwards tap and list-selection events to the base view's handlers, marking call taps with false
 * and put taps with true.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;

namespace ElnoRex.Views
{
    public partial class OPView : AppCommon.Views.OPViewBase
    {

        protected void OnCallTapped(object sender, EventArgs e)
        {
            base.OnTapped(sender, false);
        }

        protected void OnPutTapped(object sender, EventArgs e)
        {
            base.OnTapped(sender, true);
        }

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The base prefix is needed here, because without it this method would call itself
            // forever.
            base.ItemSelected(sender, e);
        }
    }
}
