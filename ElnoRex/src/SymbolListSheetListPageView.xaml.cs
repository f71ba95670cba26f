/*
 * XAML-backed page whose constructors build the markup, which supplies the container the base
 * class uses. After each binding-context change it sets the first navigation-bar button's icon.
 */
using AppCommon.Views;
using Xamarin.Forms;

namespace ElnoRex.Views
{
	public partial class SymbolListSheetListPageView : SymbolListSheetListPageViewBase
	{
		protected override IContainerView ViewContainer => viewContainer;
		public SymbolListSheetListPageView()
		{
			InitializeComponent();
		}

		public SymbolListSheetListPageView(string title) : base(title)
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Runs after the base handler; the icon is set only when the value is a
			// NavigateBarButton array.
			if(_navBtnSub.Value is NavigateBarButton[] bs) {
				bs[0].Icon = new FileImageSource
				{
					File = "favedit.png"
				};
			}
		}
	}
}
