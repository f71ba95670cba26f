/*
 * Base view that sets up a parameter slider from the bound ChPrmVM's range, then has the view
 * model apply the parameter value.
 */
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views
{
    public abstract class ChartPrmViewBase : ContentView
    {
        protected virtual Slider slider_ { get; }

        public ChartPrmViewBase()
            : base()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = (ChPrmVM)BindingContext;
            if (vm != null)
            {
                // Widens the range first so the new Minimum is never checked against a smaller old
                // Maximum; for example, moving from 0–10 to 20–30 would otherwise fail.
                slider_.Minimum = double.MinValue;
                slider_.Maximum = double.MaxValue;

                slider_.Minimum = vm.PrmInfo.Min;
                slider_.Maximum = vm.PrmInfo.Max;
                vm.SetPrmVToVal();
            }
        }
    }
}
