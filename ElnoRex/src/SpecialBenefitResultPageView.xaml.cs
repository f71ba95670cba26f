/*
 * A compiled-XAML page that builds its layout from markup when constructed and passes list item
 * selections unchanged to its base page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
	// http://developer.xamarin.com/guides/xamarin-forms/xaml/xamlc/
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SpecialBenefitResultPageView:AppCommon.Views.SpecialBenefitResultPageViewBase
	{
		/// <summary>
		/// Adds no handling of its own beyond the base page's.
		/// </summary>
		void ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e) {
			base.ItemSelected (sender, e);
		}
		public SpecialBenefitResultPageView()
		{
			// Loads the XAML-defined controls, which are unset until this runs.
			InitializeComponent ();
		}
	}
}
