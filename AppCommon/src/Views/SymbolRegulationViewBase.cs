/*
 * Base page whose only behaviour is to set a fixed title in its constructor.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Common;

namespace AppCommon.Views
{
	public abstract class SymbolRegulationViewBase : PageViewBase
	{
		public SymbolRegulationViewBase()
		{
			this._titleSub.Value = "規制情報";
		}
	}
}
