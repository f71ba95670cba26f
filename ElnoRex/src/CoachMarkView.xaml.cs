/*
 * Walks the user through the coach-mark cases in CoachMarkVM, placing _balloon over the case at
 * _currentIndex. A case can point at a view path, a navigation-bar button or a fixed point. Each
 * layout change recomputes the nav bar's bottom and redraws the current case; a tap advances the
 * index and finishes the tour once past the last case. Each placement is stored in _setBaloonF so
 * it can be replayed when the target moves or resizes, or when the iOS wrap page lays out its
 * subviews. OnClose detaches those handlers, and exceptions caught in the handlers end the tour
 * and are logged.
 */
using System;
using AppCommon.Views;
using MELSALIN.Common;
using static MELSALIN.Model.CoachMark;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CoachMarkView : CoachMarkViewBase, IOnClose
	{
		int _currentIndex;
		double _navBarEndYPos;
		/// <summary>
		/// Holds the most recent placement and is replaced on each SetBaloon or SetToNavBarForiOs
		/// call; property-change and iOS layout handlers replay it.
		/// </summary>
		Action _setBaloonF;
		VisualElement _targetItem;
		WrapPage _wrapPage;

		public CoachMarkView()
		{
			InitializeComponent();
			_currentIndex = 0;

			LayoutChanged += (sender, e) => {
				try
				{
					// Recomputed on every layout pass because the nav bar's bottom can shift; it
					// is 0 when GetHasNavigateBarItem yields no WrapPage.
					_navBarEndYPos = GetNavBarEndYPos();

					SetCoachMarkByIndex();
				}
				catch (Exception ex)
				{
					OnException(ex);
				}
			};
		}

		/// <summary>
		/// Ends the tour before logging so a failing case doesn't leave the balloon on screen; a
		/// failure inside DoFinish is logged separately so the original exception is still logged.
		/// </summary>
		void OnException(Exception ex)
		{
			try { DoFinish(); }
			catch (Exception ex2) { Log.error(ex2.ToString()); }

			Log.error(ex.ToString());
		}

		void SetCoachMarkByIndex()
		{
			_balloon.IsVisible = true;
			// An index at or past Cases.Length leaves the balloon visible but unmoved; hiding it
			// is left to DoFinish.
			if (CoachMarkVM != null && _currentIndex < CoachMarkVM.Cases.Length)
			{
				SetCoachMark(CoachMarkVM.Cases[_currentIndex]);
			}
		}

		void SetCoachMark(CoachCase coachCase)
		{
			_swipeAnimV.IsVisible = false;
			View target;
			switch (coachCase.TargetType)
			{
				case "NaviBarItem":
					SetToNavBar(coachCase);
					break;
				case "ID":
					target = GetTarget(coachCase.Target);
					if (target != null)
					{
						// The ID case's DirectionType may carry a second entry, e.g.
						// "Bottom,SwipeAnim" gives direction "Bottom" with the swipe hint on; any
						// other second value, or a third entry, turns it off.
						var directionTypes = coachCase.DirectionType.Split(',');
						var directionType = directionTypes[0];
						bool isSwipeAnim = directionTypes.Length == 2 ? directionTypes[1] == "SwipeAnim" : false;

						SetBaloon(directionType, coachCase.Text, target, _navBarEndYPos, isSwipeAnim);
					}
					else
					{
						Log.error("Targetが見つかりませんでした。" + coachCase.Target);
						// An unresolvable target skips to the next case, and this recurses through
						// SetCoachMarkByIndex, so consecutive missing targets are all skipped.
						NextCoachMarkIndex();
					}
					break;
				case "Location":
					// Target is either "x,y" parsed as floats or "Center" for the middle of this
					// view; any other form places nothing.
					var cords = coachCase.Target.Split(',');
					if(cords.Length == 2)
					{
						_balloon.SetToLocation(coachCase.DirectionType, coachCase.Text, float.Parse(cords[0]), float.Parse(cords[1]));
					}
					else if(cords.Length == 1)
					{
						if (cords[0] == "Center")
						{
							_balloon.SetToLocation(coachCase.DirectionType, coachCase.Text, this.Width / 2, this.Height / 2);
						}
					}
					break;
				default:
					Log.error("存在しない指定方法です。" + coachCase.TargetType);
					NextCoachMarkIndex();
					break;
			}
		}

		/// <summary>
		/// Advances first, then finishes only if the new index is past the last case, so tapping
		/// the final mark ends the tour.
		/// </summary>
		void OnTapped(object sender, EventArgs e)
		{
			try
			{
				NextCoachMarkIndex();
				CheckFinish();
			}	
			catch (Exception ex)
			{
				OnException(ex);
			}
		}


		void NextCoachMarkIndex()
		{
			_currentIndex++;
			SetCoachMarkByIndex();
		}

		void CheckFinish()
		{
			if (CoachMarkVM != null && !(_currentIndex < CoachMarkVM.Cases.Length))
			{
				DoFinish();
			}
		}

		void DoFinish()
		{
			CoachMarkVM.FinishToShow();
			_balloon.IsVisible = false;
		}


		/// <summary>
		/// Resolves a comma-separated path one name per step, starting at TargetViewContainer. A
		/// ViewContainerPageViewBase step first looks the name up in itself, falling back to its
		/// CurrentView. The same name is then resolved again in the view reached, by
		/// ICoachMarkTarget.GetTarget or by FindByName. Reaching null before a step returns null.
		/// </summary>
		View GetTarget(string targetName)
		{
			var targetNames = targetName.Split(',');
			View t = TargetViewContainer;
			foreach(var name in targetNames)
			{
				if (t == null) return null;

				if (t is ViewContainerPageViewBase)
				{
					var parent = t;
					t = parent.FindByName<View>(name);
					if(t == null)
					{
						t = (parent as ViewContainerPageViewBase)?.CurrentView;
					}
				}

				if (t is ICoachMarkTarget)
				{
					t = (t as ICoachMarkTarget).GetTarget(name);
				}
				else
				{
					t = t.FindByName<View>(name);
				}
			}

			return t;
		}

		void SetToNavBar(CoachCase coachCase)
		{
			// "R,2" means the button at index 2 of the right stack; a bare name uses index 0; a
			// Target that splits into three or more parts places nothing.
			var navCords = coachCase.Target.Split(',');
			string navItemName = "";
			int navIndex = 0;
			if(navCords.Length == 2)
			{
				navItemName = navCords[0];
				navIndex = int.Parse(navCords[1]);
			}
			else if(navCords.Length == 1)
			{
				navItemName = coachCase.Target;
				navIndex = 0;
			}
			else
			{
				return;
			}
			
			// Only iOS and Android are handled; on any other platform a NaviBarItem case shows
			// nothing.
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					SetToNavBarForiOs(coachCase, navItemName, navIndex);
					break;
				case Device.Android:
					SetToNavBarForAndroid(coachCase, navItemName, navIndex);
					break;
			}
		}

		void SetToNavBarForAndroid(CoachCase coachCase, string navItemName, int index)
		{
			var parentItem = GetHasNavigateBarItem();
			if (parentItem == null) return;

			if(navItemName == "R" || navItemName == "L")
			{
				string stackName = navItemName == "R" ? "rightBtnStack" : "leftBtnStack";
				var stackItem = parentItem.FindByName<StackLayout>(stackName);
				if (stackItem != null && stackItem.Children != null && stackItem.Children.Count > 0)
				{
					// Passes an adjustY of 0, so nav-bar items don't get the _navBarEndYPos offset
					// that ID targets get.
					SetBaloon(coachCase.DirectionType, coachCase.Text, stackItem.Children[index], 0);
				}
			}
			else if(navItemName == "Hamburger")
			{
				var hambItem = parentItem.FindByName<VisualElement>("hamburgerBtnItem");
				if (hambItem == null) return;

				SetBaloon(coachCase.DirectionType, coachCase.Text, hambItem, 0);
			}
		}

		void SetToNavBarForiOs(CoachCase coachCase, string navItemName, int index)
		{
			var parentItem = GetHasNavigateBarItem() as WrapPage;
			if (parentItem == null) return;
			_wrapPage = parentItem;

			var rightOrLeft = navItemName;
			// On iOS the hamburger button is requested as the left button at the given index.
			if (navItemName == "Hamburger")
				rightOrLeft = "L";

			_setBaloonF = () =>
			{
				var rect = parentItem.GetNavBarBtnRectangle(rightOrLeft, index);
				// A zero-width or zero-height rectangle means the native button has no size yet; a
				// later OnViewDidLayoutSubviews call places the balloon.
				if (rect.Width != 0 && rect.Height != 0)
				{
					_balloon.SetToView(coachCase.DirectionType, coachCase.Text, rect, null);
				}
			};

			//IOSのみ特別な対応が必要です。
			_wrapPage.OnViewDidLayoutSubviews -= wrapPage_OnViewDidLayoutSubviews;
			// Unsubscribing first keeps a single subscription when several nav-bar cases run on
			// the same page.
			_wrapPage.OnViewDidLayoutSubviews += wrapPage_OnViewDidLayoutSubviews;
			_setBaloonF();
		}

		void wrapPage_OnViewDidLayoutSubviews(object sender, EventArgs e)
		{
			try 
			{ 
				_setBaloonF(); 
			}
			catch (Exception ex)
			{
				OnException(ex);
			}
		}


		/// <summary>
		/// Returns TargetViewContainer's parent if it is a CustomNavigationViewBase or WrapPage.
		/// Otherwise it climbs and returns the ancestor directly below the first such type, or null
		/// at the root.
		/// </summary>
		VisualElement GetHasNavigateBarItem()
		{
			var parentItem = TargetViewContainer.Parent as VisualElement;
			if(parentItem is CustomNavigationViewBase || parentItem is WrapPage)
			{
				return parentItem;
			}
			else
			{
				while (parentItem != null)
				{
					var tempParent = (parentItem as VisualElement).Parent as VisualElement;
					if (tempParent is CustomNavigationViewBase || tempParent is WrapPage)
					{
						return parentItem;
					}

					parentItem = tempParent;
				}

				return null;
			}
		}


		double GetNavBarEndYPos()
		{
			var parentItem = GetHasNavigateBarItem() as WrapPage;
			if (parentItem == null) return 0;

			return parentItem.GetNavBarEndYPos();
		}

		void SetBaloon(string directionType, string text, VisualElement target, double adjustY = 0, bool isSwipeAnim = false)
		{
			// Detaches from the previous target and its parent so only the current target triggers
			// redraws.
			if(_targetItem != null)
			{
				if(_targetItem.Parent != null)
					((BindableObject)_targetItem.Parent).PropertyChanged -= TargetItem_PropertyChanged;

				((BindableObject)_targetItem).PropertyChanged -= TargetItem_PropertyChanged;
			}
			_targetItem = target;
			_setBaloonF = () => {
				// Placement is skipped while the target's Width equals 1; a later Width change
				// re-runs it through TargetItem_PropertyChanged.
				if (target.Width == 1) return;

				if (isSwipeAnim)
				{
					var swipeAnimAdjust = SwipeAnimAdjustY(directionType);
					// E.g. adjustY 44 with "Top" gives 44 + (-30) = 14.
					var adjustYSwipe = adjustY + swipeAnimAdjust;
					_balloon.SetToView(directionType, text, target, adjustYSwipe, () => { SetSwipeAnimV(swipeAnimAdjust); });
				}
				else
				{
					_balloon.SetToView(directionType, text, target, adjustY);
				}
			};

			// The parent is watched too, so a change in the parent's position or size also re-runs
			// placement.
			if (_targetItem.Parent != null)
				((BindableObject)_targetItem.Parent).PropertyChanged += TargetItem_PropertyChanged;

			((BindableObject)_targetItem).PropertyChanged += TargetItem_PropertyChanged;
			_setBaloonF();
		}


		/// <summary>
		/// Returns -30 for "Top", 30 for "Bottom" and 0 for any other direction.
		/// </summary>
		double SwipeAnimAdjustY(string directionType)
		{
			if(directionType == "Top")
			{
				return -30;
			}
			else if(directionType == "Bottom")
			{
				return 30;
			}
			else
				return 0;
		}

		void SetSwipeAnimV(double adjustY)
		{
			// Runs after the balloon is placed. For example, a balloon TranslationY of 200, hint Y
			// 50 and adjustY -30 give 200 - 50 + 30 = 180.
			_swipeAnimV.TranslationY = _balloon.TranslationY - _swipeAnimV.Y - adjustY;
			_swipeAnimV.IsVisible = true;
		}

		void TargetItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			try
			{
				// Only geometry properties trigger a replay; other property changes are ignored.
				if (e.PropertyName == VisualElement.XProperty.PropertyName ||
					e.PropertyName == VisualElement.YProperty.PropertyName ||
					e.PropertyName == VisualElement.WidthProperty.PropertyName ||
					e.PropertyName == VisualElement.HeightProperty.PropertyName ||
					e.PropertyName == VisualElement.TranslationXProperty.PropertyName ||
					e.PropertyName == VisualElement.TranslationYProperty.PropertyName)
				{
					_setBaloonF();
				}
			}
			catch (Exception ex)
			{
				OnException(ex);
			}
		}

		/// <summary>
		/// Removes every subscription made by SetBaloon and SetToNavBarForiOs, so the target and
		/// the page no longer hold references to this view.
		/// </summary>
		public void OnClose()
		{
			if (_targetItem != null)
			{
				if (_targetItem.Parent != null)
					((BindableObject)_targetItem.Parent).PropertyChanged -= TargetItem_PropertyChanged;

				((BindableObject)_targetItem).PropertyChanged -= TargetItem_PropertyChanged;
				_targetItem = null;
			}

			if (_wrapPage != null)
			{
				//IOSのみ特別な対応が必要です。
				_wrapPage.OnViewDidLayoutSubviews -= wrapPage_OnViewDidLayoutSubviews;
				_wrapPage = null;
			}
		}
	}
}
