/*
 * Xamarin.Forms code-behind for a chart page. It supplies the navigation bar's single right-hand
 * button, bound to the view model's order/register command, and builds sub-control content once a
 * ChartVM becomes the binding context. Which sub-controls are built depends on the layout's
 * IsCLFull flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ChartPageView : ChartPageViewBase
    {
        #region コンストラクタ

        public ChartPageView ()
        {
            InitializeComponent();
        }
        #endregion

        #region オーバーライド

        /// <summary>
        /// [ナビゲートバー]右ボタン
        /// </summary>
        protected override NavigateBarButton[] CreateRightButton (ChartVM vm)
        {
            //注文登録ボタン
            return new TORVATRANavigateBarImageButton[]{
                new TORVATRANavigateBarImageButton {
                    // Shows "登録" (register) when the ticket's SecT still equals its default value,
                    // and "注文・登録" (order/register) otherwise.
                    Text = (vm.Ticket.SecT == default(SecT)) ? "登録" : "注文・登録",
                    Command = vm.OrdRegCmd,
                    TitleColor = () => "OrdRegBtnColor".ToColor(),
                    BackColor = () => "OrdRegBtnBgColor".ToColor(),
                    BorderColor = () => "OrdRegBtnBdColor".ToColor(),
                    Template = App.Current.Resources["orderedWrapTempl"] as ControlTemplate,
                },
            };
        }
        protected override void OnBindingContextChanged ()
        {
            base.OnBindingContextChanged ();

            // Any binding context that is not a ChartVM, including null, yields null here, so no
            // sub-control content is created.
            var vm = BindingContext as ChartVM;
            if (vm != null) {
                // The full layout builds both the full and rotated sub-controls, while any other
                // layout builds only the in-tab one.
                if (vm.Layout.IsCLFull) {
                    //ビュー生成
                    fullSubCtrl.CreateContent(); //文字サイズ決定のため事前に呼ぶ
                    rotateFullSubCtrl.CreateContent();
                }
                else {
                    //ビュー生成
                    inTabFullSubCtrl.CreateContent();                   
                }
            }
        }
        #endregion
    }
}
