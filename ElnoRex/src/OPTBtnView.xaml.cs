/*
 * Runs the bound view model's command when the button is tapped, optionally after a brief color
 * flash. OnTapped takes the OPTBtnVM binding context and acts only when EnableSub is true and the
 * command can execute. If the tap effect is on and the inner button has a non-default back color,
 * it animates from a lighter shade back to the stored color and runs the command once the
 * animation completes. Otherwise it runs the command at once.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Util;
using static MELSALIN.Model.ModelCommonUtil;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OPTBtnView : AppCommon.Views.OPTBtnViewBase
	{
        /// <summary>
        /// Captured from GetBackColor on the first animated tap and reused on every later one.
        /// </summary>
        Color orgColor = Color.Default;
		public OPTBtnView ()
		{
			InitializeComponent();

            SetupPropertys();
        }

        /// <summary>
        /// Defaults to true, so taps animate unless this is turned off.
        /// </summary>
        public static readonly BindableProperty EnableTapEffectProperty = BindableProperty.Create("EnableTapEffect", typeof(bool), typeof(OPTBtnView), true, BindingMode.OneWay);
        public bool EnableTapEffect
        {
            get => (bool)GetValue(EnableTapEffectProperty);
            set => SetValue(EnableTapEffectProperty, value);
        }

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(OPTBtnView), null, BindingMode.OneWay);
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        protected override void OnTapped(object sender, EventArgs args)
        {
            OPTBtnVM vm = (OPTBtnVM)BindingContext;
            if(vm != null && vm.EnableSub.Value && vm.Command.CanExecute(null))
            {
                if(this.EnableTapEffect)
                {
                    Color org = GetBackColor(vm);
                    // With no explicit back color, the flash is skipped and the command runs
                    // immediately at the end of the method.
                    if (btn.BackColor != Color.Default)
                    {
                        if (orgColor == Color.Default)
                        {
                            orgColor = org;
                        }

                        ElnoRex.Effects.ViewEffects.ColorTo(btn, btn.BackColor.AddLuminosity(0.2), orgColor, color => btn.BackColor = color, 100, null,
                            () => { vm.Command?.Execute(null); });

                        // The animation's completion callback already runs the command, so
                        // returning here keeps it from running twice.
                        return;
                    }



                }

                vm.Command?.Execute(null);
            }

        }
    }
}
