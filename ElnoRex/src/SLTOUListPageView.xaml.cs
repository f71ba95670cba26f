/*
 * Code-behind for a list page whose header swaps between two views on tap, with the list's current
 * cell index flipped alongside. The list is refreshed whenever the app color pattern changes. The
 * parameterless constructor subscribes to that static event, and Dispose removes the handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using AppCommon;
using AppCommon.Views;
using AppCommon.Utils;
using System.Collections.Generic;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SLTOUListPageView : SLTOUListPageViewBase
	{
		private bool isView1 = true;
		
		public SLTOUListPageView ()
		{
			InitializeComponent ();
			ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChange;
		}
		public SLTOUListPageView (string title) : base (title)
		{
			InitializeComponent ();
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			// Shows the first header whenever the binding context changes, once that header
			// exists.
			if (_header1 != null)
				_svHeader.CurrentView = _header1;
		}

		protected void ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			base.ItemSelected (sender, e);
		}

		void HeaderTapped (object sender, EventArgs e)
		{
			isView1 = !isView1;
			_svHeader.CurrentView = isView1 ? _header1 : _header2;
			// Flips "0" and "1"; any other value becomes "0".
			_list.CurrentCellIndex = _list.CurrentCellIndex == "0" ? "1" : "0";
		}

		void ColorPatternUtil_ColorPatternChange (string patternName, Dictionary<string, Color> pattern)
		{
			if (_list != null) {
				_list.BeginRefresh ();
				_list.EndRefresh ();
			}
		}
		
		public void Dispose ()
		{
			ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChange;
		}
	}
}
