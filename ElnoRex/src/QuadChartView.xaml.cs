/*
 * A XAML chart view exposes its named chart element to outside code, and a binding converter turns
 * a DataType value into display text through dtToName, for one-way bindings only.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using static Trading.Chart.BaseTypes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using MisaNo.UI.Primitive;
using ElnoRex.FS;
using System;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuadChartView : ContentView
	{
		public AppCommon.Views.ChartView2 ChartView { get => chView; }

		public QuadChartView()
		{
			InitializeComponent();
		}

	}
	class DTypeToNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var vv = (DataType)value;
			// The direct cast means a value of any other type throws InvalidCastException.
			return vv.dtToName();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any binding that pushes values back from the target throws here.
			throw new NotImplementedException();
		}
	}
}
