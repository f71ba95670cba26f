/*
 * A circle whose gradient shows the sign of the bindable decimal UpDown. Setting UpDown runs the
 * property-changed callback, which passes the new value to the private SetValue. SetValue then
 * chooses the up, down or zero colour pair on the main thread and invalidates the layout.
 */
namespace ElnoRex.Controls;

using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using MELSALIN;

using AppCommon.Views;
using System.Collections.ObjectModel;

    public partial class UpDownCircle : ContentView
{

	public decimal UpDown
	{
		get { return (decimal)GetValue(UpDownProperty); }
		set { SetValue(UpDownProperty, value); }
	}

	/// <summary>
	/// The changed callback runs only when the value actually changes, so the default of zero never
	/// reaches SetValue until a different value is bound.
	/// </summary>
	public static readonly BindableProperty UpDownProperty =
		   BindableProperty.Create("UpDown", typeof(decimal), typeof(UpDownCircle), decimal.Zero, BindingMode.OneWay, null,
			(bindableObject, oldValue, newValue) =>
			{
				var control = bindableObject as UpDownCircle;
				control.SetValue((decimal)newValue);
			});

	ObservableCollection<Color> _upColor = new
	ObservableCollection<Color>()
	{
		Color.FromHex("#fbb6cf"),
		Color.FromHex("#f1085a")
	};
	ObservableCollection<Color> _downColor = new
	ObservableCollection<Color>()
	{
		Color.FromHex("#91d6ff"),
		Color.FromHex("#0d0eff")
	};
	ObservableCollection<Color> _zeroColor = new
	ObservableCollection<Color>()
	{
		Color.FromHex("#999999"),
		Color.FromHex("#222222")
	};

	public UpDownCircle()
	{
		InitializeComponent();
	}

	void SetValue(decimal val)
	{
		// The gradient is swapped on the main thread whichever thread set the property.
		Device.BeginInvokeOnMainThread(() =>
		{
			// Zero is the fallback that the sign tests override. For example, 1.5 ends on
			// _upColor, -2 on _downColor, and 0 or 0.00 stays on _zeroColor.
			_circle.GradientColors = _zeroColor;
			if (val > 0)
			{
				_circle.GradientColors = _upColor;
			}
			else if (val < 0)
			{
				_circle.GradientColors = _downColor;
			}
			this.InvalidateLayout();
		});
	}
}
