/*
 * A tappable button view that takes its text and button colors from named app colors. On a tap it
 * runs the bound view model's command. If the button has a background color, it first plays a
 * brief brightened color flash back to a base color.
 */
using ElnoRex.Effects;
using AppCommon;
using AppCommon.Views;
using FFImageLoading.Forms;
using System;
using static MELSALIN.Model.ModelCommonUtil;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefBtnView : OPTBtnViewBase
    {
        /// <summary>
        /// Cached from GetBackColor on the first animated tap only and reused by later taps.
        /// </summary>
        Color orgColor = Color.Default;
        public DefBtnView()
        {
            InitializeComponent();
            NormalTxtColor = UIUtil.ToColor("BtnTxtColor");
            DisableTxtColor = UIUtil.ToColor("BtnDisableTxtColor");

            OnBtnColor = UIUtil.ToColor("AccentColor");
            OffBtnColor = UIUtil.ToColor("AccentOffColor");
            DisableBtnColor = UIUtil.ToColor("AccentDisableColor");
        }

        protected void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            OPTBtnVM vm = (OPTBtnVM)this.BindingContext;
            // Nothing happens without a binding context, with EnableSub false, or when the command
            // refuses to run.
            if (vm != null && vm.EnableSub.Value && vm.Command.CanExecute(null))
            {
                var c = GetBackColor(vm);
                // A button with a default background skips the animation and runs the command
                // immediately.
                if (_btn.BackgroundColor != Color.Default)
                {
                    if (orgColor == Color.Default)
                    {
                        orgColor = c;
                    }
                    // Fades from the current color plus 0.2 luminosity back to orgColor, with a
                    // length of 100.
                    ViewEffects.ColorTo(_btn, _btn.BackgroundColor.AddLuminosity(0.2), orgColor, color => _btn.BackgroundColor = color, 100,null,
                        ()=> {
                            // The animation assigns BackgroundColor directly, so its binding to
                            // this view's BackColor is set again before the command runs.
                            _btn.SetBinding(BackgroundColorProperty, new Binding {  Source =this ,Path ="BackColor"});
                            vm.Command?.Execute(null);
                        });
                }
                else
                    vm.Command?.Execute(null);

            }
        }


    }
}
