/*
 * Navigation bar button that copies its text, background colour, icon and optional template onto a
 * button item during OnInit. Colours are stored as functions, so each resource lookup happens when
 * the function is invoked.
 */
using AppCommon.Controls;
using System;

using Xamarin.Forms;

namespace ElnoRex.Views
{
    using AppCommon;
    using AppCommon.Views;

    public class TORVATRANavigateBarImageButton : NavigateBarButton
    {
        public Func<Color> BackColor { get; set; }

        public Func<Color> BorderColor { get; set; }

        public Func<Color> TitleColor { get; set; }

        public ControlTemplate Template { get; set; }

        public TORVATRANavigateBarImageButton()
        {
            TitleColor = () => UIUtil.ToColor("NavBarTitleColor");
            BackColor = () => UIUtil.ToColor("NavBarBgColor");
            BorderColor = () => UIUtil.ToColor("AccentColor");
            
            TextColor = Color.Transparent;
        }

        public override void OnInit(CustomNavBtnItem btn)
        {
            btn.Text = Text;
            // The colour is resolved here, so it reflects the resource value when the item is
            // initialised.
            btn.BackColor = BackColor();
            btn.NormalImage = Icon;
            // When no template is set, the item keeps its existing template.
            if (Template != null)
                btn.ControlTemplate = Template;
        }
    }
}
