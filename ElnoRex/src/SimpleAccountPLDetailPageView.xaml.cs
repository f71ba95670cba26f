/*
 * Xamarin.Forms view that loads its XAML layout and, on each resize, sizes list rows to half its
 * width.
 */
using Xamarin.Forms;

namespace ElnoRex.Views
{
	public partial class SimpleAccountPLDetailPageView : ContentView
	{
		public SimpleAccountPLDetailPageView()
		{
			InitializeComponent();
		}

		protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Integer division after truncation, so a width of 375.6 gives 375 / 2 = 187.
            _list1.RowHeight = (int)Width / 2;
        }
    }
}
