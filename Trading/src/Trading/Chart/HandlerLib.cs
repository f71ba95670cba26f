using System;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    /// <summary>
    /// Hit tests shared by the mouse handler sources.
    /// </summary>
    public static class HandlerLib
    {
        /// <summary>
        /// Which end of the area's y range lies under the pointer's y. The area's YMaxMinRef holds
        /// the two ends as fractions of its height, the upper first. Choice1Of3 carries the upper
        /// end's y (its drag moves the first fraction), Choice2Of3 the lower end's y, Choice3Of3
        /// means neither lies within the handle margin.
        /// </summary>
        public static FSharpChoice<double, double, Unit> cfj(BaseTypes.AreaInfo area, double y)
        {
            MisaNo.UI.Primitive.RectangleF r = area.Bounds;
            Tuple<double, double> ft = area.YMaxMinRef.contents;
            double upper = r.Top + r.Height * ft.Item1;
            double lower = r.Top + r.Height * ft.Item2;
            double m = Environment._handlerMargin.contents;
            double du = Math.Abs(y - upper);
            double dl = Math.Abs(y - lower);
            if (du <= m && du <= dl)
                return FSharpChoice<double, double, Unit>.NewChoice1Of3(upper);
            if (dl <= m)
                return FSharpChoice<double, double, Unit>.NewChoice2Of3(lower);
            return FSharpChoice<double, double, Unit>.NewChoice3Of3(null);
        }
    }
}
