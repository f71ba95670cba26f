/*
 * Reorderable list editor for the bound ListEditorVM. For each item in StartItems it creates a row
 * lazily from ItemTemplate and places it in rootGrid by translation, at index × RowHeight. Rows
 * that fit the top page are added first, and more are added as the scroll view scrolls. On iOS, a
 * pan on a row's right-hand handle drives Begin, Move and End. Begin lifts the row into
 * holdingRelative, Move reorders _views around it with auto-scroll near the edges, and End drops
 * the row and publishes the new item order to EditedItemsSub. _views is the shared order that
 * every step reads and rewrites.
 */
using AppCommon.Effects;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Linq;
using System.Collections.Generic;
using AppCommon.Util;

namespace AppCommon.Views
{
	/// <summary>
	/// Id is the row's StartItems index and names its animation. View is the templated content, and
	/// PanView is the drag handle laid over its right edge.
	/// </summary>
	class LERowItem
	{
		public int Id { get; set; }
		public View View { get; set; }
		public View PanView { get; set; }
	}
	/// <summary>
	/// Delays building a row until Item is first read, while its binding context stays available
	/// for reordering and for the published order.
	/// </summary>
	class LERowItemContainer
	{
		Lazy<LERowItem> _lazyItem;
		public LERowItem Item { get => _lazyItem.Value; }
		public object BindingContext { get; }
		public LERowItemContainer(Func<LERowItem> viewCreater, object bindingContext)
		{
			_lazyItem = new Lazy<LERowItem>(viewCreater);
			BindingContext = bindingContext;
		}
	}
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListEditorView : Xamarin.Forms.ContentView
	{
		/// <summary>
		/// A template change rebuilds all rows through SetItems.
		/// </summary>
		public static readonly BindableProperty ItemTemplateProperty =
			BindableProperty.Create(nameof(ItemTemplate),
								typeof(DataTemplate),
								typeof(Xamarin.Forms.Button),
								null,
								BindingMode.OneWay,
								propertyChanged: (bindableObject, oldValue, newValue) =>
								{
									((ListEditorView)bindableObject).ItemTemplatePropertyChanged((DataTemplate)newValue);
								});

		LERowItem _holding;
		double _startY, _curY;
		double _startViewY;
		/// <summary>
		/// Each added row puts two children, View and PanView, into rootGrid. While a row is held,
		/// its View sits in holdingRelative, so one is added back before halving: 5 rows shown with
		/// one held gives 9 + 1 = 10, and 10 / 2 = 5.
		/// </summary>
		int showedCount
		{
			get
			{
				var showed = rootGrid.Children.Count;
				int holding = (_holding == null) ? 0 : 1;
				return (showed + holding) / 2;
			}
		}
		public double RowHeight { get; set; }
		public double ReOrderAreaWidth { get; set; }
		public double MaxThreshold { get; set; }
		public double MinThreshold { get; set; }
		public double MaxVelocity { get; set; }
		public double MinVelocity { get; set; }
		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			SetItems();
		}

		void ItemTemplatePropertyChanged(DataTemplate newValue)
		{
			SetItems();
		}

		List<LERowItemContainer> _views = new List<LERowItemContainer>();
		public ListEditorView()
		{
			this.Effects.Add(new ExclusiveTouchEffect());

			RowHeight = 40;
			ReOrderAreaWidth = 40;
			MaxVelocity = 800;
			MinVelocity = 10;
			MaxThreshold = 10;
			// MinThreshold is also the depth of the top and bottom bands in which dragging
			// auto-scrolls.
			MinThreshold = 80;

			InitializeComponent();

			// During a drag, scrolling changes the finger's content position even when the finger
			// is still, so the reorder runs again.
			scroll.Scrolled += (sender, e) =>
			{
				OnScrolledAddView();

				if (_holding != null)
					SetHolding();
			};
		}

		void OnScrolledAddView()
		{
			if (showedCount == _views.Count) return;
			// Gives the number of rows needed: ScrollY 100, Height 300 and RowHeight 40 give
			// floor(400/40) + 1 = 11, so rows from showedCount up to index 10 are added.
			int toShowMax = (int)Math.Floor((scroll.ScrollY + scroll.Height) / RowHeight) + 1;
			if (toShowMax > showedCount)
			{
				// Reading Item here creates each row on first use; rows are appended in _views
				// order.
				foreach (var item in
					_views.Skip(showedCount)
					.Take(toShowMax - showedCount)
					.Select(x => x.Item)
				)
				{
					AddView(item);
				}
			}
		}

		void SetItems()
		{
			var editor = BindingContext as ListEditorVM;
			var vMgr = MELSALIN.Services.resolve<ViewMgr>();
			// Nothing is built until both the view model and the template are set, whichever
			// arrives last.
			if (editor != null && ItemTemplate != null)
			{
				Log.debug($"##### begin {nameof(SetItems)} {editor.StartItems.Length}");
				rootGrid.Children.Clear();

				// Each index i is captured by its factory, so Id equals the item's StartItems
				// position.
				_views = editor.StartItems.SelectI((i, item) =>
				 new LERowItemContainer(
					 () =>
					 {
						 var view = (View)ItemTemplate.CreateContent();
						 view.BindingContext = item;
						 var vProvider = new ContentView();
						 return new LERowItem() { Id = i, View = view, PanView = vProvider };
					 }
					 ,
					 item)
				).ToList();
				Log.debug("##### views comp");

				// Enough rows to fill the top page: a page 700 high with RowHeight 40 gives
				// ceil(17.5) = 18.
				int canShow = (int)Math.Ceiling((UIUtil.GetTopPage().Height / RowHeight));
				foreach (var item in _views.Take(canShow).Select(x => x.Item))
				{
					AddView(item);
				}

				// The grid is sized for every row up front, so the full scroll range exists before
				// later rows are created.
				rootGrid.HeightRequest = RowHeight * _views.Count;
				Log.debug("##### end SetItems");
			}
		}

		void AddView(LERowItem tpl)
		{
			AddToRoot(rootGrid, tpl.View);
			// Rows are placed by translation instead of grid rows, so animations can move them.
			tpl.View.TranslationY = RowHeight * tpl.Id;
			tpl.PanView.TranslationY = RowHeight * tpl.Id;
			AddPanViewToRoot(rootGrid, tpl.PanView);

			// Only iOS gets a pan recognizer here; elsewhere a drag starts only through the public
			// Begin, Move and End.
			if (Device.OS == TargetPlatform.iOS)
			{
				var panGesture = new PanGestureRecognizer();
				panGesture.PanUpdated += (sender, e) =>
				{
					var view = (View)sender;
					if (e.StatusType == GestureStatus.Started)
					{
						var viewYOnRoot = view.TranslationY;
						// Converts to a viewport y at the row's middle: row 3 with RowHeight 40
						// and ScrollY 50 gives 120 + 20 − 50 = 90.
						Begin(viewYOnRoot + RowHeight / 2 - scroll.ScrollY);
					}
					else if (e.StatusType == GestureStatus.Running)
					{
						// TotalY is measured from the pan start, so it is added to the saved start
						// y.
						Move(_startY + e.TotalY);
					}
					else if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
					{
						End();
					}
				};
				tpl.PanView.GestureRecognizers.Add(panGesture);
				tpl.PanView.Effects.Add(new ExclusiveTouchEffect());
			}
		}

		void AddToRoot(Xamarin.Forms.Grid r, View v2)
		{
			v2.WidthRequest = r.Width;
			v2.HeightRequest = RowHeight;
			v2.VerticalOptions = LayoutOptions.Start;
			r.Children.Add(v2);
		}
		void AddPanViewToRoot(Xamarin.Forms.Grid r, View v2)
		{
			v2.WidthRequest = ReOrderAreaWidth;
			v2.HeightRequest = RowHeight;
			v2.HorizontalOptions = LayoutOptions.End;
			v2.VerticalOptions = LayoutOptions.Start;
			r.Children.Add(v2);
		}

		void SetHolding()
		{
			var y = _curY;
			var pos = AdjustedPosFromScrollY(y);
			// The held view is in holdingRelative, where y is in viewport terms; End adds ScrollY
			// when it goes back to rootGrid.
			_holding.View.TranslationY = _startViewY + (_curY - _startY);
			var vs = Math.Min(showedCount, _views.Count);

			// Rows are matched by binding-context reference; the held item is removed and then
			// reinserted at the slot under the finger.
			var newViewList = _views.Where(tpl2 =>
				tpl2.BindingContext != _holding.View.BindingContext
			).ToList();
			// The container returns the existing held row, so no view is recreated.
			newViewList.Insert(pos, new LERowItemContainer(() => _holding, _holding.View.BindingContext));

			// Among the first vs slots, a row animates only when its slot now has a different
			// view. The held view is skipped because it follows the finger.
			Enumerable.Range(0, vs).ForEach(i =>
			{
				var v2 = newViewList[i].Item;
				if (v2.View != _holding.View && v2.View != _views[i].Item.View)
				{
					DoRowAnimation(v2, i);
				}
			});
			_views = newViewList;

			DoScrollIfNeedBe(_curY);
		}

		/// <summary>
		/// ReturnRange 0...Count -1 in _views
		/// </summary>
		int AdjustedPosFromScrollY(double y)
		{
			// Clamps to a valid index: with 5 rows, −1 becomes 0 and 7 becomes 4. With no rows it
			// still returns 0.
			int o = Math.Max(0, Math.Min(_views.Count - 1, PosFromScrollY(y)));
			return o;
		}

		/// <summary>
		/// ReturnRange 0 - Count -1 or beyond -1 or Count
		/// </summary>
		int PosFromScrollY(double y)
		{
			// Adds ScrollY to turn a viewport y into a content row: y 90, ScrollY 50 and RowHeight
			// 40 give floor(140/40) = 3.
			return (int)Math.Floor((y + scroll.ScrollY) / RowHeight);
		}

		public bool IsDraggable(double y)
		{
			var row = PosFromScrollY(y);
			return ((row >= 0) && (row < _views.Count));
		}

		void DoRowAnimation(LERowItem tpl2, int i, Action onEndF = null)
		{
			var v2 = tpl2.View;
			UIUtil.AnimateEx(this, "row" + tpl2.Id,
				(y) =>
				{
					v2.TranslationY = y;
					tpl2.PanView.TranslationY = y;
				},
				v2.TranslationY,
				i * RowHeight,
				300,
				Easing.CubicInOut,
				() =>
				{
					onEndF?.Invoke();
				}
			);
		}

		public void Begin(double yOnScroll)
		{
			// A second Begin while a row is held is ignored.
			if (_holding != null)
				return;
			int i = AdjustedPosFromScrollY(yOnScroll);

			_startY = yOnScroll;
			_curY = _startY;
			// Viewport y of the row's top, so the lifted view starts exactly where the row was.
			_startViewY = i * RowHeight - scroll.ScrollY;
			_holding = _views[i].Item;

			// Only View moves to holdingRelative; its PanView stays in rootGrid, which is why
			// showedCount adds one while holding.
			rootGrid.Children.Remove(_holding.View);
			_holding.View.TranslationY = _startViewY;
			AddToRoot(holdingRelative, _holding.View);
		}

		public void Move(double yOnScroll)
		{
			if (_holding == null)
				return;
			_curY = yOnScroll;
			SetHolding();
		}

		public void End()
		{
			if (_holding == null)
				return;
			// Auto-scroll stops first so ScrollY is fixed while the view is converted back to
			// content coordinates.
			this.AbortAnimation("scroll");
			var i = _views.ToList().FindIndex(t => t.Item.View == _holding.View);
			holdingRelative.Children.Remove(_holding.View);
			var viewYOnRoot = _holding.View.TranslationY + scroll.ScrollY;
			_holding.View.TranslationY = viewYOnRoot;
			_holding.PanView.TranslationY = viewYOnRoot;
			AddToRoot(rootGrid, _holding.View);
			// The row animates from its drop point to the slot that the last SetHolding gave it.
			DoRowAnimation(_holding, i, () =>
			{
				// The re-added View now lies above the PanViews, so lowering each shown View puts
				// the handles back on top.
				foreach (var item in _views.Take(showedCount))
				{
					rootGrid.LowerChild(item.Item.View);
				}
			});
			_holding = null;

			(BindingContext as ListEditorVM).EditedItemsSub.Value = _views.Select(t => t.BindingContext).ToArray();
		}

		public void DoScrollIfNeedBe(double yOnScroll)
		{
			double vel = 0;
			double toReachAbsolutely = 0;

			// Speed grows with depth into the edge band, capped at MaxVelocity. With the defaults,
			// a finger 35 into the band gives 35/70 × 790 + 10 = 405 per second.
			Func<double, double> velF = (thresholdDiff) =>
				Math.Min(MaxVelocity, thresholdDiff / (MinThreshold - MaxThreshold) * (MaxVelocity - MinVelocity) + MinVelocity);
			// In the top band, scroll toward 0 (toReachAbsolutely stays 0) unless already at the
			// top.
			if (yOnScroll < MinThreshold && scroll.ScrollY > 0)
			{
				vel = velF(MinThreshold - yOnScroll);
			}
			else if (yOnScroll > scroll.Height - MinThreshold && (scroll.ScrollY < (rootGrid.Height - scroll.Height)))
			{
				// In the bottom band, the target is the last offset, rootGrid.Height minus the
				// viewport height.
				vel = velF((yOnScroll - (scroll.Height - MinThreshold)));
				toReachAbsolutely = Math.Max(0, (rootGrid.Height - scroll.Height));
			}
			// Outside both bands, any running auto-scroll stops.
			if (vel == 0) { this.AbortAnimation("scroll"); return; }
			// The duration keeps speed constant: 600 units at 405 per second lasts about 1481 ms.
			UIUtil.AnimateEx(this, "scroll", async v =>
			{
				// NaN values are skipped and never passed to ScrollToAsync.
				if (double.IsNaN(v)) { return; }
				await scroll.ScrollToAsync(0, v, false);
			},
				scroll.ScrollY,
				toReachAbsolutely,
				(uint)(Math.Abs(toReachAbsolutely - scroll.ScrollY) / vel * 1000.0),
				Easing.Linear,
				() =>
				{
				});
		}
	}
}
