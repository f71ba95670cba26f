using System;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    // The cycle ordering with F#'s generic comparer, and the drawing of one cycle box.
    public static partial class CycleAnalysis
    {
        internal static int CompareCycleAnaVal(CycleAnaVal @this, CycleAnaVal obj, System.Collections.IComparer comp)
        {
            return @this.CompareTo((object)obj, comp ?? LanguagePrimitives.GenericComparer);
        }

        public partial class CycleAnaProc
        {
            /// <summary>
            /// One cycle's box in its row: from the start point's x to the end point's x, h high
            /// with its bottom y below the area's top, filled, outlined, and labelled in its middle
            /// with the cycle's length in bars.
            /// </summary>
            internal void renderCycleRect(IGraphics g, AreaInfo aInfo, CycleAnaVal startC, CycleAnaVal endC, double y, double h, Font font, Brush fillBrush, Pen pen, Brush textBrush)
            {
                double left = Math.Min(startC.X, endC.X), width = Math.Abs(endC.X - startC.X);
                double top = aInfo.Bounds.Top + y - h;
                g.FillRectangle(fillBrush, left, top, width, h);
                g.DrawRectangle(pen, left, top, width, h);
                string label = Math.Abs(endC.Index - startC.Index).ToString();
                SizeF size = g.MeasureString(label, font);
                if (size == null || size.Width <= width)
                    g.DrawString(label, font, textBrush, left + (width - (size == null ? 0 : size.Width)) / 2, top + (h - (size == null ? 0 : size.Height)) / 2);
            }
        }
    }
}
