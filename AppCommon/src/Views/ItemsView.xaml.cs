/*
 * Code-behind for a compiled XAML view that hands its named stack layout to the base class through
 * Stack.
 */
using System.Collections.Generic;
using AppCommon.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemsView : ItemsViewBase
	{
		public ItemsView()
		{
			InitializeComponent();
		}

		public override StackLayout Stack => _stack;
	}
}
