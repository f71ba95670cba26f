/*
 * Makes a button flash on each click: its background jumps 0.2 luminosity brighter, then animates
 * back to the original color. Afterwards, if the button's style sets the background from a
 * DynamicResource, that resource link is restored. Buttons with a default background color are
 * left alone.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace ElnoRex.Effects
{
    public class TapBehavior : Behavior<Button>
    {
        private Button _btn;

        protected override void OnAttachedTo(Button bindable)
        {
            bindable.Clicked += Bindable_Clicked;
            _btn = bindable;
        }

        private void Bindable_Clicked(object sender, EventArgs e)
        {
            ChangeColor(sender as Button);
        }

        /// <summary>
        /// org and style are captured on the first click only, so later clicks always fade back to
        /// the color seen at that first click.
        /// </summary>
        private Color org = Color.Default;
        private Style style = null;

        private void ChangeColor(Button btn)
        {
            if (btn != null)
            {
                if (btn.BackgroundColor == Color.Default) return;

                if (org == Color.Default)
                {
                    org = btn.BackgroundColor;
                    style = btn.Style;
                }

                ViewEffects.ColorTo(btn, btn.BackgroundColor.AddLuminosity(0.2), org, 
                    (Color c)=>btn.BackgroundColor=c,
                    finished:(()=>{
                        if(style!=null){
                            var setter = style.Setters.FirstOrDefault(s=>s.Property.PropertyName==VisualElement.BackgroundColorProperty.PropertyName);
                            var sval = setter?.Value;
                            var dr = sval as Xamarin.Forms.Internals.DynamicResource;
                            // The animation callback assigns literal colors, which override the
                            // style's dynamic value. Re-binding the resource key lets later
                            // resource changes reach the button again.
                            if (dr != null) _btn.SetDynamicResource(VisualElement.BackgroundColorProperty, dr.Key);
                        }
                    }));
            }
        }

        protected override void OnDetachingFrom(Button bindable)
        {
            bindable.Clicked -= Bindable_Clicked;
        }
    }
}
