/*
 * Ranking screens share this base view, which takes a view model as binding context and passes the
 * item behind a tapped grid to that view model's OnTapF.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;

namespace ElnoRex.Views.Ranking
{
    public class RankingViewBase:ContentView
    {
        public RankingViewBase()
        {

	}

        // A ranking view made for a view model shows it.
        public RankingViewBase(object vm)
        {
            BindingContext = vm;
        }

	protected void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var vm = BindingContext as RankingViewModelBase;
            // The tapped Grid carries its own BindingContext, the row item, separate from this
            // view's view model; rows not bound to a KVOwner are ignored.
            var igh = ((Grid)sender).BindingContext as KVOwner;
            if (!(igh is null))
            {
                vm.OnTapF(igh);
            }
        }
    }
}
