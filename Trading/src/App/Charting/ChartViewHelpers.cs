/*
 * Holds small F# function objects used by the chart view. One draws a fallback "unknown view"
 * screen, two pass a force flag on to a chart's raiseRender, and one tests indicator dictionary
 * entries against a calc key. Each subclasses FSharpFunc so F# code can call it like a lambda, and
 * returning null is how an F# unit result looks from C#.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;

namespace App.Charting
{
    internal static class ChartViewHelpers
    {
        internal class UnknownViewRenderer : FSharpFunc<IGraphics, Unit>
        {
            internal UnknownViewRenderer()
            {
            }

            public override Unit Invoke(IGraphics g)
            {
                // The UI context is read from the ref cell's contents on every call, so drawing
                // uses whatever context is current at that moment.
                IUIContext uiContext = Trading.Chart.Environment._uiContext.contents;
                // The filled rectangle is a fixed 3000 by 3000 from the origin and is not taken
                // from the bounds of g.
                g.FillRectangle((Brush)uiContext.CreateSolidBrush(new Color(255, 0, 0, 0)), 0d, 0d, 3000d, 3000d);
                g.DrawString("unknown view", new Font("AriaAl", 10d, FontType.FTRegular),
                    (Brush)uiContext.CreateSolidBrush(new Color(255, 255, 255, 255)), 20d, 20d);
                return null;
            }
        }

        internal class RaiseRenderHandler : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// No constructor sets this field, so whoever creates the handler must assign it before
            /// Invoke runs, or raiseRender is called on a null reference.
            /// </summary>
            public Trading.Chart.Chart @this;

            public override Unit Invoke(bool force)
            {
                this.@this.raiseRender(force);
                return null;
            }
        }

        internal class RaiseRenderCallback : FSharpFunc<bool, Unit>
        {
            public Trading.Chart.Chart @this;
            internal RaiseRenderCallback(Trading.Chart.Chart @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(bool force)
            {
                this.@this.raiseRender(force);
                return null;
            }
        }

        internal class IndicatorKeyMatcher : FSharpFunc<KeyValuePair<object, Trading.Chart.BaseTypes.IndicatorInfo>, bool>
        {
            public string key;

            internal IndicatorKeyMatcher(string key)
            {
                this.key = key;
            }

            public override bool Invoke(KeyValuePair<object, Trading.Chart.BaseTypes.IndicatorInfo> kv)
            {
                // Compares the entry's calcKeyValue with the stored key through string.Equals,
                // which is ordinal and treats two nulls as equal.
                return string.Equals(kv.Value.calcKeyValue, key);
            }
        }
    }
}
