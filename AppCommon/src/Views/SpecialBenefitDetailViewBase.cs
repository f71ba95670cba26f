/*
 * Empty ContentView base; subclasses provide the whole detail layout.
 */
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class SpecialBenefitDetailViewBase : ContentView
	{
		public SpecialBenefitDetailViewBase() : base()
		{
		}
	}
}
