/*
 * Page base that defers to a ViewContainerPageViewBase supplied by a subclass: its right nav
 * buttons and current view both come from that container.
 */
using System;

using MELSALIN.Model;
using MELSALIN.Model.Core;

using Xamarin.Forms;


//FSharp
using M = Microsoft.FSharp.Core;

namespace AppCommon.Views
{
	public abstract class SymbolContainerPageViewBase : PageViewBase, IContainerView
	{
		protected abstract ViewContainerPageViewBase VCont { get; }

		public SymbolContainerPageViewBase() : base()
		{
		}

		public SymbolContainerPageViewBase(string title) : base()
		{
			this._titleSub.Value = title;
		}

		IObservable<NavigateBarButton[]>	_navBtnsOb;
		public override IObservable<NavigateBarButton[]> RightBtnsOb => _navBtnsOb;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// The observable is taken from VCont only when the binding context changes, so
			// RightBtnsOb is null before the first change.
			this._navBtnsOb = this.VCont.RightBtnsOb;
		}

		public View CurrentView => VCont.CurrentView;
	}
}
