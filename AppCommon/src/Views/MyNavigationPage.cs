/*
 * Navigation page that, once detached from its parent, walks its stack from top to bottom and
 * removes each WrapPage from its parent.
 */
using System;
using System.Linq;

using Xamarin.Forms;

namespace AppCommon.Views
{
	public class MyNavigationPage : NavigationPage
	{
		public MyNavigationPage(Page page) : base(page)
		{
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			if (this.Parent == null)
			{
				foreach (var page in Navigation.NavigationStack.Reverse())
				{
					(page as WrapPage)?.RemoveFromParent();
				}
			}
		}
	}
}
