/*
 * Tabbed root page whose code only passes the more-tab and hamburger-menu flags to
 * TabbedRootPageBase and then loads its markup.
 */
using System;

using Xamarin.Forms;

namespace AppCommon.Views
{
	public partial class TabbedRootPage : TabbedRootPageBase
	{
		public TabbedRootPage(Boolean useMore, Boolean useHamburgerMenu) : base(useMore, useHamburgerMenu)
		{
			InitializeComponent();
		}
	}
}
