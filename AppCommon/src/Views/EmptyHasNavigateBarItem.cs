/*
 * Supplies a navigation-bar item source that contributes nothing: right buttons, bar color and
 * title image complete without a value, and the title comes from a subject constructed with an
 * empty string.
 */
using System;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;
using static MELSALIN.Common.CommonUtil;
using Xamarin.Forms;

namespace AppCommon.Views
{
    public class EmptyHasNavigateBarItem : IHasNavigateBarItem
    {
        public IObservable<NavigateBarButton[]> RightBtnsOb{get => Observable.Empty<NavigateBarButton[]>();}
        /// <summary>
        /// Unlike the right buttons, the left side emits one empty array before completing, so
        /// subscribers do receive an explicit empty list.
        /// </summary>
        public IObservable<NavigateBarButton[]> LeftBtnsOb { get => Observable.Return(new NavigateBarButton[0]); }
        public IObservable<string> TitleSub { get => this._titleSub.AsObservable(); }
		public IObservable<Func<Color>> BarColorOb {get => Observable.Empty<Func<Color>>();}
        public virtual bool HasOriginalCloseBtn {get => false;}
        public IObservable<string> TitleImagePathOb {get => Observable.Empty<string>();}
        public EmptyHasNavigateBarItem()
        {
        }
		private Subject<string> _titleSub = new Subject<string>("");    
	}
}
