/*
 * Returns a white Color with all four components set to 0xff, building a new value on each call
 * and ignoring the unit argument.
 */
namespace App.Charting
{
    using MisaNo.UI.Primitive;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class WhiteColorProvider : FSharpFunc<Unit, Color>
        {
            internal WhiteColorProvider()
            {
            }

            public override Color Invoke(Unit _arg1)
            {
                Color color = new Color(0xff, 0xff, 0xff, 0xff);
                return color;
            }
        }
    }
}
