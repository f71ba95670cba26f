/*
 * Builds a DItemKey of the DIIndKey case from a string, pairing it with the fixed tag "PFView" and
 * the owning view's _dataType, which is read at call time.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class DataItemKeyFactory : FSharpFunc<string, DItemKey>
        {
            public PFView @this;
            internal DataItemKeyFactory(PFView @this)
            {
                this.@this = @this;
            }

            public override DItemKey Invoke(string str)
            {
                return DItemKey.NewDIIndKey(new DIIndKeyValue(str, "PFView", this.@this._dataType));
            }
        }
    }
}
