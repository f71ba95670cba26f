/*
 * Page view that gives its base the XAML header container and a factory for the order/registration
 * bar button.
 */
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;
using System;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	public partial class SymbolInfoContainerPageView : SymbolInfoContainerPageViewBase
	{
		protected override ViewContainerWithHeaderPageViewBase ViewContainerWH => this.viewContainerWH;

		/// <summary>
		/// Each call builds a new button and reads the command from BindingContext at that moment,
		/// so it is null unless the context is a SymbolInfoContainerVM.
		/// </summary>
		protected override Func<NavigateBarButton> OrdRegBtnF =>
			() => new TORVATRANavigateBarImageButton
			{
				Text = "注文・登録",
				Command = (this.BindingContext as SymbolInfoContainerVM)?.ShowOrdTypeSeleCmd,
				TitleColor = () => UIUtil.ToColor("OrdRegBtnColor"),
				BackColor = () => UIUtil.ToColor("OrdRegBtnBgColor"),
				BorderColor = () => UIUtil.ToColor("OrdRegBtnBdColor"),
				Template = Application.Current.Resources["orderedWrapTempl"] as ControlTemplate
			};

		public SymbolInfoContainerPageView()
		{
			// Assigns viewContainerWH from the XAML.
			this.InitializeComponent();
		}
	}
}
