/*
 * NavigationPage around one root page that implements the view handler and hamburger menu
 * interfaces. It does this by forwarding pushes, popups, overlays, notifications and menu calls to
 * a PageTypeRootPageImpl. The impl reaches back through delegates: it sees this page as its only
 * child and reads the base CurrentPage and Navigation at the moment of each call. As a result, its
 * operations act on the navigation stack as it stands then.
 */
using System;
using System.Threading.Tasks;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views
{
	public class SingleRootPage : NavigationPage, IViewHandler, IHasHamburgerMenu
	{
		/// <summary>
		/// Created once in the constructor and never replaced; every forwarding member below
		/// depends on it.
		/// </summary>
		PageTypeRootPageImpl _pageImpl;

		public View CurrentPageView => _pageImpl.CurrentPageView;
		public View CurrentPageViewExceptTopmost => _pageImpl.CurrentPageViewExceptTopmost;
		public ViewMgr ViewMgr { get; set; }

		private bool _useHMenu;

		public SingleRootPage(Page page, bool useHamburgerMenu, bool showNabBar = true) : base(page)
		{
			_useHMenu = useHamburgerMenu;
			// Lambdas are used instead of captured values so that CurrentPage and Navigation
			// reflect pushes and pops made after construction.
			_pageImpl = new PageTypeRootPageImpl()
			{
				ChildrenF = () => new SingleRootPage[] { this },
				OwnerPage = this,
				CurrentPageF = () => base.CurrentPage,
				NavigationF = () => base.Navigation
			};
			// Sets the attached HasNavigationBar value on this page itself from showNabBar, which
			// defaults to true.
			NavigationPage.SetHasNavigationBar(this, showNabBar);
		}

		public void SetTabs(Tuple<TabInfo, Lazy<View[]>>[] tabs)
		{
		}

		public void NavigateTo(string[] navStrs)
		{
		}

		public void ActivateAfterSetTabs()
		{
		}

		public Task ShowAsNavPush(View pView, bool animate = true, bool ignoreTopmost = false)
		{
			return _pageImpl.ShowAsNavPush(pView, animate, ignoreTopmost);
		}

		public Task PopToRoot()
		{
			return _pageImpl.PopToRoot();
		}

		public Task RewindAll()
		{
			return _pageImpl.RewindAll();
		}

		public async Task ShowAsPopup(View pView, bool wrapByNav, bool animate)
		{
			await _pageImpl.ShowAsPopup(pView, wrapByNav, animate);
		}

		public void Test()
		{
		}

		public Task ClosePopup()
		{
			return _pageImpl.ClosePopup();
		}

		public Task CloseAllPopup()
		{
			return _pageImpl.CloseAllPopup();
		}

		public Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate)
		{
			return _pageImpl.ShowAsTopmostPopup(pView, wrapByNav, disableCloseByBackBtn, animate);
		}

		public Task CloseTopmostPopup(bool animate, Func<View, bool> predicate = null)
		{
			return _pageImpl.CloseTopmostPopup(animate, predicate);
		}

		public void DoIfNotTopmostPopup(Action doF)
		{
			_pageImpl.DoIfNotTopmostPopup(doF);
		}

		public void ShowOverwrap(OverwrapContainerView cView)
		{
			_pageImpl.ShowOverwrap(cView);
		}
		public Task CloseOverwrap()
		{
			return _pageImpl.CloseOverwrap();
		}

		//通知を表示する
		public void ShowNotify(string msg, NotifyType nType)
		{
			_pageImpl.ShowNotify(msg, nType);
		}

		public void HideNotify()
		{
			_pageImpl.HideNotify();
		}

		/// <summary>
		/// Fixed at construction from the useHamburgerMenu argument.
		/// </summary>
		public bool UseHMenu => _useHMenu;

		public void ShowHMenu(bool animate = true)
		{
			_pageImpl.ShowHamburgerMenu(animate);
		}

		public void CloseHMenu(bool animate = true)
		{
			_pageImpl.CloseHamburgerMenu(animate);
		}

		public View HMenuContent => null;

		public void CloneHMenuContent(View otherMenu)
		{
		}
	}
}
