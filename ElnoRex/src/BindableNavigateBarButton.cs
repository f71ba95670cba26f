/*
 * Navigation bar button that hands its image observable to the button item on init and replaces
 * the item's control template only when one is set.
 */
using System;
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public class BindableNavigateBarButton : NavigateBarButton
    {
        public IObservable<FileImageSource> ImageOb { get; set; }
        public ControlTemplate Template { get; set; }

        public override void OnInit(CustomNavBtnItem btn)
        {
            btn.ImageSourceOb = ImageOb;

            if (Template != null)
                btn.ControlTemplate = Template;
        }
    }
}
