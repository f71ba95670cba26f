/*
 * Base for coach-mark views. It reads the bound CoachMarkVM, which is null when the context is
 * another type, and keeps the view the mark is shown for, set through SetTarget.
 */
using Xamarin.Forms;
using static MELSALIN.Model.CoachMark;

namespace AppCommon.Views
{
    /// <summary>
    /// コーチマークのViewの親
    /// </summary>
    public class CoachMarkViewBase : ContentView
    {
        // ViewModel
        protected CoachMarkVM CoachMarkVM
        {
            get
            {
                return this.BindingContext as CoachMarkVM;
            }
        }

        /// <summary>
        /// Null until SetTarget is called; subclasses read it.
        /// </summary>
        protected Xamarin.Forms.View TargetViewContainer { get; private set; }

        public CoachMarkViewBase()
        {
        }


        /// <summary>
        /// コーチマークを表示するViewを設定する。
        /// </summary>
        public void SetTarget(Xamarin.Forms.View view)
        {
            this.TargetViewContainer = view;
        }
    }
}
