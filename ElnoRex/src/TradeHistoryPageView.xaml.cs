/*
 * Trade history page: once its binding context is a TradeHistoryVM, it puts a refine button wired
 * to the model's refine command on the navigation bar and subscribes to the static color pattern
 * event. OnClose removes that subscription, and tapping a list row clears the selection right
 * away.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;
using FFImageLoading.Work;

using MELSALIN.Model;


using AppCommon.Controls;
using AppCommon.Utils;
using AppCommon.Views;

using MELSALIN.Common.Util;

namespace ElnoRex.Views
{
	public partial class TradeHistoryPageView : TradeHistoryPageViewBase
	{
		Entry _input;
		RButton search;


		ListView _list;

		public TradeHistoryPageView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes the title to the base page before the XAML-defined controls are built.
		/// </summary>
		public TradeHistoryPageView(string title)
			: base(title)
		{
			InitializeComponent();
		}

		void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var list = sender as ListView;
			// Set the SelectedItem to null to deselect an item in the ListView
			list.SelectedItem = null;
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var vm = this.BindingContext as TradeHistoryVM;
			// Any other context, including null, leaves the nav bar and the event subscription
			// unchanged.
			if (vm == null) return;



			// Runs on every matching context change; the handler is removed first so only one stays attached.
			ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
			ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
			// Assigns a new one-button array each time, so repeated context changes never pile up
			// refine buttons.
			this._navBtnSub.Value = new []
			{
				new NavigateBarButton {
					Command = vm.RefineViewShowCmd ,
					Icon = new FileImageSource{File = "refine.png"}
				},
			};
		}

		public override void OnClose()
		{
			base.OnClose();
			// The event is reached through the type, so a handler left attached would keep this
			// page referenced after it closes.
			ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
		}

		void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
		{
			if (Device.RuntimePlatform == Device.iOS)
			{
			}
		}
	}
}
