using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
#if CFD_RATE_EXPANDER_LAYOUT // another layout's module: no ViewUC stands anywhere, and nothing here uses the alias
    using vmUC = AppCommon.Views.ViewUC;
#endif
	using dVal = MELSALIN.Model.DelaySwitchInfo;
	using static MELSALIN.Model.GlobalDef;

	public partial class CfdRateSymbolPageView : AppCommon.Views.PageViewBase
	{
		/// <summary>
		/// Builds the delayed switch that opens the symbol-list editor as a popup; dVal gets 1000
		/// and the callback, and the switch starts off.
		/// </summary>
		public CfdRateSymbolPageView()
		{
			InitializeComponent();
			_titleSub.Value = "CFD";

			MELSALIN.Common.Log.func(() =>
			{
				_cvOn = new dVal(1000, () =>
				{
					// With no display list there is nothing to edit, so no popup is opened.
					if(dispList != null)
					{
						editableListVM = new EditableListVM(dispList);
						editableListVM.OnClosing += OnEditClosing;
						postVMsg(this.BindingContext, MELSALIN.Model.ViewMessage.NewVMShowAsPopup(editableListVM));
					}
				});
				// Start switched off so the editor does not open on construction.
				_cvOn.SetValue(false);
			});
		}


#if CFD_RATE_EXPANDER_LAYOUT // another layout's binding (a rate check box, a setting button, a view model with
		// IsRateEnabled and SearchedAndSelectedSymbolIndexInfoVms, endEdit); none of it stands in this program
		protected override void OnBindingContextChanged()
		{
			// Any other binding context is ignored, so no bindings are set.
			if(!(this.BindingContext is MELSALIN.Model.CfdRateSymbolListVM vm))
				return;

			list.SetBinding(ListView.ItemsSourceProperty, nameof(vm.SearchedAndSelectedSymbolIndexInfoVms));

			isExpanded.SetBinding<MELSALIN.Model.CfdRateSymbolListVM>(CheckBox.IsCheckedProperty, x => x.IsRateEnabled);
			isExpanded.SetBinding<MELSALIN.Model.CfdRateSymbolListVM>(CheckBox.IsEnabledProperty, x => x.IsEnabledSub.Value);
			btnSetting.SetBinding<MELSALIN.Model.CfdRateSymbolListVM>(AppCommon.Views.ImageButton.IsEnableProperty, x => x.IsEnabledSub.Value);

			// Editing stops when the feature is unavailable.
			if(vm.IsEnabledSub.Value == false)
				this.endEdit();

			base.OnBindingContextChanged();
		}
#endif

	}
}
