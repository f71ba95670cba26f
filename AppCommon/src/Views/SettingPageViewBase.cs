/*
 * Page base that only sets the settings page subtitle; subclasses supply the content.
 */
using Xamarin.Forms;

using MELSALIN.Model;

//FSharp
using M = Microsoft.FSharp.Core;

namespace AppCommon.Views
{
	public abstract class SettingPageViewBase : PageViewBase
	{
		public SettingPageViewBase() : base()
		{
			_titleSub.Value = "設定";
		}
	}
}
