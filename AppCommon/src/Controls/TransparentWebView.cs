/*
 * Extends WebViewFix with a bindable EnableScroll flag that is true by default. This class only
 * stores the value and attaches no change callback to it.
 */
using Xamarin.Forms;

namespace AppCommon.Controls
{
	public class TransparentWebView : WebViewFix
	{
		#region BindableProperty

		// スクロール可能かどうか.
		public static readonly BindableProperty EnableScrollProperty = BindableProperty.Create (
			                                                               propertyName:"EnableScroll",
			                                                               returnType:typeof(bool),
			                                                               declaringType:typeof(TransparentWebView),
			                                                               defaultValue:true
		                                                               );
		#endregion

		#region Public

		/// <summary>
		/// Reads and writes the value held in EnableScrollProperty.
		/// </summary>
		public bool EnableScroll
		{
			get{ return (bool)GetValue (EnableScrollProperty); }
			set{ SetValue (EnableScrollProperty, value); }
		}
		#endregion
	}
}
