/*
 * Contract for the object that presents views: navigation pushes, popups, topmost popups, overlays
 * and notifications, plus access to the current page view. Most operations return a Task so
 * callers can await the transition.
 */
using AppCommon.Views;
using System;
using System.Threading.Tasks;
using MELSALIN.Model;

namespace AppCommon
{
    public interface IViewHandler
    {
        Task ShowAsNavPush(Xamarin.Forms.View pView , bool animate = true, bool ignoreTopmost = false);

        Task PopToRoot();

        Task RewindAll();

        Task ShowAsPopup(Xamarin.Forms.View pView ,bool wrapByNav , bool animate);

        Task ClosePopup();

        Task CloseAllPopup();

        Task ShowAsTopmostPopup(Xamarin.Forms.View pView, bool wrapByNav , bool disableCloseByBackBtn , bool animate);

        /// <summary>
        /// The optional predicate takes a view and returns a bool.
        /// </summary>
        Task CloseTopmostPopup(bool animate , Func<Xamarin.Forms.View , bool> predicate = null);

        void DoIfNotTopmostPopup(Action doF);

        void ShowOverwrap(OverwrapContainerView cView);

        Task CloseOverwrap();

        void ShowNotify(string msg , NotifyType nType);

        void HideNotify();

        ViewMgr ViewMgr { get; set; }

        Xamarin.Forms.View CurrentPageView { get; }

        Xamarin.Forms.View CurrentPageViewExceptTopmost { get; }

        void Test();
    }

}
