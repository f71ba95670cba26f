/*
 * Small view-level contracts: close and appearing hooks, composite and container views, coach-mark
 * display and target lookup, and navigation-bar contents.
 */
using System;
using System.Collections.Generic;
using MELSALIN.Model;
using Xamarin.Forms;
using Lazy = System.Lazy<Xamarin.Forms.View[]>;
using System.Reactive.Linq;

namespace AppCommon.Views
{


    public interface IOnClose
    {
        void OnClose();
    }

    public interface IAppearing {

        void OnAppearing();

    }

    public interface ICompositeView
    {
        /// <summary>
        /// Exposes the objects a composite view offers as candidate view models.
        /// </summary>
        IEnumerable<object> CandidateVMs { get; }
    }

    public interface ICoachMarkNavigatable
    {
        void CoachMarkShow(MELSALIN.Model.CoachMark.CoachMarkVM coachMarkVM);

        void CoachMarkClose();
    }

    public interface ICoachMarkTarget
    {
        View GetTarget(string name);
    }

    public interface IContainerView
    {
        View CurrentView { get; }
    }

    public interface IHasNavigateBarItem
    {
        /// <summary>
        /// Bar buttons, title, bar color and title image are observables, so the bar can change
        /// while the view is shown.
        /// </summary>
        IObservable<NavigateBarButton[]> LeftBtnsOb { get; }

        IObservable<NavigateBarButton[]> RightBtnsOb { get; }

        IObservable<string> TitleSub { get; }

        IObservable<Func<Color>> BarColorOb { get; }

        bool HasOriginalCloseBtn { get; }

        IObservable<string> TitleImagePathOb { get; }
    }





 
}
