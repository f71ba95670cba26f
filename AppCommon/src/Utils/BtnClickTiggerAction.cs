/*
 * Gives a button press visual feedback: the background is set to the DefColorName resource
 * darkened by 0.2 luminosity, then an animation restores it.
 */
using Xamarin.Forms;

namespace AppCommon.Utils
{
    public class BtnClickTiggerAction : TriggerAction<Button>
    {
        public string DefColorName { get; set; }

        protected override void Invoke(Button sender)
        {
            Color col = UIUtil.ToColor(DefColorName);
            sender.BackgroundColor = col.AddLuminosity(-0.2);

            // The value runs from 1 to 0 over 400 ms with a 200 ms step, and the color is restored
            // only when the value reaches 0.
            Animation an = new Animation((d) =>
            {
                if (d == 0)
                {
                    sender.BackgroundColor = UIUtil.ToColor(DefColorName);
                }
            }, 1, 0);
            sender.Animate("Click", an, 200, 400);
        }
    }
}
