/*
 * Lets the order list view be built without arguments, using the shared resource instance.
 */
using System;
using System.Reactive.Linq;



namespace ElnoRex.Views
{
	public partial class OrderListPageView : AppCommon.Views.OrderListPageViewBase, IDisposable
	{
		public OrderListPageView() : this(ElnoRexResource.Instance)
		{
			// Runs only after the chained constructor finishes.
			InitializeComponent();
		}
	}
}
