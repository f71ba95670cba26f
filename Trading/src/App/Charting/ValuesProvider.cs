/*
 * Exposes the view's _values array as an F# function, returning the array itself on each call, so
 * a PFDataRenderer built by NodeRendererFactory reads whatever array the view holds at that time.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal partial class ValuesProvider : FSharpFunc<Unit, Tuple<bool, DateTime, decimal, decimal, int>[]>
        {
            public PFView @this;
            internal ValuesProvider(PFView @this)
            {
                this.@this = @this;
            }

            public override Tuple<bool, DateTime, decimal, decimal, int>[] Invoke(Unit unitVar0)
            {
                return this.@this._values;
            }
        }
    }
}
