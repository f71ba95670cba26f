/*
 * List cell built from compiled XAML with a CellTapped event, raised by ToDetail, and a bindable
 * TapCommand for attaching a command through bindings.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThemePairViewCell : ViewCell
	{
		public ThemePairViewCell()
		{
			InitializeComponent();
		}

		public event EventHandler CellTapped;

		/// <summary>
		/// Registered with a null default and one-way binding, so the value flows from the binding
		/// source into the cell but not back.
		/// </summary>
		public static readonly BindableProperty TapCommandProperty = BindableProperty.Create("TapCommand", typeof(ICommand), typeof(ThemePairViewCell), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
		public ICommand TapCommand { get { return (ICommand)GetValue(TapCommandProperty); } set { SetValue(TapCommandProperty, value); } }

		void ToDetail(object sender, EventArgs e)
		{
			CellTapped?.Invoke(sender, e);
		}
	}
}
