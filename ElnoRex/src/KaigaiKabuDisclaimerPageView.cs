/*
 * Fills two labels from the bound view model whenever the binding context changes: s1 gets the TTB
 * and TTS rates, and s2 gets formula text with both margin percentages inserted.
 */
using AppCommon.Effects;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.Effects;
using MELSALIN.Model;

namespace ElnoRex.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class KaigaiKabuDisclaimerPageView : ContentView {

        public KaigaiKabuDisclaimerPageView ()
		{
			InitializeComponent ();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            //表示の調整
            var vm = BindingContext as KaigaiKabuDisclaimerVM;
            // A null or differently typed context leaves the labels as they were.
            if( vm != null ) {
                s1.Text = String.Format( "参考レート\r\nTTB:{0}\r\nTTS:{1}", vm.Info.TTB, vm.Info.TTS);
                var per1 = vm.Info.MarketOrderMarginPer.ToString();
                var per2 = vm.Info.HoldPriceMarginPer.ToString();
                // per1 appears only in the first two formulas, while per2 ends all three.
                s2.Text = "・成行<寄付前>" + "\r\n{前営業日終値×上乗せレート(" + per1 + "%)×株数+手数料}×参考レート×余裕率(" + per2 + "%)\r\n・成行<ザラ場中>\r\n{注文時直近価格×上乗せレート(" + per1 + "%)×株数+手数料}×参考レート×余裕率(" + per2 + "%)\r\n・指値\r\n(指値×株数+手数料)×参考レート×余裕率(" + per2 + "%)";
            }

        }
    }
}
