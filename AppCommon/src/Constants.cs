/*
 * Shared app-wide values: the tab counts (four regular tabs plus the More tab, five in all), the
 * More-tab key, a label, and the mutable screen scale and safe-area inset.
 */
using Xamarin.Forms;

namespace AppCommon
{
	public static class Constants
	{
		public static double ScreenScale;
		public static readonly int NonMoreTabNum = 4;
		public static readonly int TabNum = NonMoreTabNum + 1;
		public static readonly string MoreTabkey = "_More";
		public static readonly string TeiseimaeSikkoujouken = "訂正前\r\n執行条件";
		public static Thickness SafeAreaInset =  new Thickness(0, 0, 0, 0);
		public static readonly string AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
	}
}
