/*
 * Shows the bound view model's selected position list in a showcase control and opens a position
 * list when an item is tapped or selected. Each new binding context of type
 * HomePositionListViewModel replaces the previous subscription, so only the latest model fills the
 * showcase. The title, the left and right bar buttons and the bar color are exposed as observables
 * for a host navigation bar.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using System.Collections.Concurrent;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using AppCommon;
using AppCommon.Views;

namespace ElnoRex.Views
{
	public partial class CirclePositionListView : PageViewBase
	{
		IDisposable _posListD;
		/// <summary>
		/// Starts with the given title text, and SetTitle replaces it, which TitleSub passes on.
		/// </summary>
		Subject<string> _titleSub = new Subject<string>("残高照会");
		Subject<NavigateBarButton[]> _navBtnSub = new Subject<NavigateBarButton[]>(new NavigateBarButton[] { });
		public CirclePositionListView()
		{
			InitializeComponent();
			_showcase.ItemTemplate = new ControlTemplate(LoadDataTemplate);

			_showcase.ItemTapped += ToPositionListView;
			_scaleChackGrid.SizeChanged += _scaleChackGrid_SizeChanged;
		}

		private void _scaleChackGrid_SizeChanged(object sender, EventArgs e)
		{
			// Items are square and sized to the smaller of grid height and half the page width;
			// grid height 300 and page width 500 give 250.
			_showcase.ViewWidth = _showcase.HeightRequest = Math.Min(_scaleChackGrid.Height, Width / 2);
		}

		protected void SetTitle(string title)
		{
			_titleSub.Value = title;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (!(this.BindingContext is HomePositionListViewModel vm)) return;
			// The old subscription is disposed first so a previous view model can no longer write
			// ItemsSource.
			_posListD?.Dispose();
			_posListD = null;
			_posListD = vm.SelectedPosListSub.AsObservable().WeakSubscribe(list =>
			{
				_showcase.ItemsSource = null;
				_showcase.ItemsSource = list;
			});
		}

		private void ToPositionListView(int ind)
		{
			if (!(this.BindingContext is HomePositionListViewModel vm)) return;
			// The index is checked against the current list length, so a tap on an index the list
			// no longer has does nothing.
			if (ind < vm.SelectedPosListSub.Value.Length)
				vm.ToPositionListView(vm.SelectedPosListSub.Value[ind]);
		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// clear selection 
			if (e.SelectedItem == null) return;
			if (!(this.BindingContext is HomePositionListViewModel vm)) return;
			if (!(e.SelectedItem is KVOwner p)) return;
			vm.ToPositionListView(p);
		}

		public IObservable<NavigateBarButton[]> RightBtnsOb => _navBtnSub.AsObservable();
		/// <summary>
		/// Left buttons are a single empty array, and the bar color observable completes without a
		/// value.
		/// </summary>
		public IObservable<NavigateBarButton[]> LeftBtnsOb => Observable.Return(new NavigateBarButton[] { });
		public IObservable<string> TitleSub => _titleSub.AsObservable();
		public IObservable<Color> BarColorOb => Observable.Empty<Color>();

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			base.LayoutChildren(x, y, width, height);
		}
	}
}
