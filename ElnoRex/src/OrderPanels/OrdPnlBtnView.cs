/*
 * Order-panel button view that sets its text and background colours for normal, on, off and
 * disabled states, looked up by key through UIUtil.ToColor, before loading its XAML.
 */
namespace ElnoRex.Views.OrderPanels
{
	[Xamarin.Forms.Xaml.XamlCompilation (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class OrdPnlBtnView : AppCommon.Views.OPTBtnViewBase {

		public OrdPnlBtnView ()
		{
			this.NormalTxtColor = AppCommon.UIUtil.ToColor ("BtnTxtColor");
			this.DisableTxtColor = AppCommon.UIUtil.ToColor ("BtnDisableTxtColor");

			this.OnBtnColor = AppCommon.UIUtil.ToColor ("AccentColor");
			this.OffBtnColor = AppCommon.UIUtil.ToColor ("ContentMainColor");
			// Off and disabled backgrounds use the same key, so here only the text colour tells
			// them apart.
			this.DisableBtnColor = AppCommon.UIUtil.ToColor ("ContentMainColor");


			
			InitializeComponent ();
		}
	}
}
