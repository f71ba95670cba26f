/*
 * Supplies an identity function over F# lists of drawing items, for places that take a list
 * transform where the items should pass through as they are.
 */
namespace App.Charting
{
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class IdentityDrawingListFunc : FSharpFunc<FSharpList<IDrawingItem>, FSharpList<IDrawingItem>>
        {
            internal IdentityDrawingListFunc()
            {
            }

            /// <summary>
            /// Leaves the drawing list unchanged.
            /// </summary>
            public override FSharpList<IDrawingItem> Invoke(FSharpList<IDrawingItem> x)
            {
                // Returns the same list instance rather than a copy.
                return x;
            }
        }
    }
}
