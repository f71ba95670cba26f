/*
 * Uses UpDownColorTemplate for the three total rows identified by ValUnitRowVM Id, and
 * DefaultTemplate for every other row or item.
 */
using AppCommon.Views;
using MELSALIN.Model;
using Xamarin.Forms;

namespace ElnoRex.Views
{
	public class TotalValListTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DefaultTemplate { get; set; }
		public DataTemplate UpDownColorTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var valVM = item as ValUnitRowVM;
			if(valVM != null)
			{
				switch (valVM.Id)
				{
					case "StockTotalPol":
					case "MarginTotalPol":
					case "GrandTotalPol":
						return UpDownColorTemplate;
				}
			}

			return DefaultTemplate;
		}
	}
}
