/*
 * Base content view for balloon text that exposes its binding context as a BalloonTextVM (null for
 * any other type) and keeps the target view passed to SetTarget.
 */
using Xamarin.Forms;
using AppCommon.Controls;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public class BalloonTextViewBase : ContentView
    {
        protected MELSALIN.Model.ModelCommonUtil.BalloonTextVM BalloonTextVM
        {
            get { return BindingContext as MELSALIN.Model.ModelCommonUtil.BalloonTextVM; }
        }

        protected View TargetViewContainer { get; private set; }

        public void SetTarget(View view)
        {
            TargetViewContainer = view;
        }
    }
}
