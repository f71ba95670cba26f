/*
 * List cell built from compiled XAML that offers two tap hooks: a CellTapped event, raised by
 * ToDetail, and a bindable TapCommand that markup or a view model can set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThemePairRankingViewCell : ViewCell
	{
		public ThemePairRankingViewCell()
		{
			InitializeComponent();
		}

		public event EventHandler CellTapped;

		public static readonly BindableProperty TapCommandProperty = BindableProperty.Create("TapCommand", typeof(ICommand), typeof(ThemePairRankingViewCell), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
		public ICommand TapCommand { get { return (ICommand)GetValue(TapCommandProperty); } set { SetValue(TapCommandProperty, value); } }

		void ToDetail(object sender, EventArgs e)
		{
			// Forwards the original sender and arguments, and the null-conditional call skips
			// raising the event when nothing is subscribed.
			CellTapped?.Invoke(sender, e);
		}
	}
}
