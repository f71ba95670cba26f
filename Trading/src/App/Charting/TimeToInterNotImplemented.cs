/*
 * The view's time-to-inter function, which throws an Exception on every call whatever DateTime it
 * receives, so no caller ever gets a value back from it.
 */
namespace App.Charting
{
    using System;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class TimeToInterNotImplemented : FSharpFunc<DateTime, double>
        {
            internal TimeToInterNotImplemented()
            {
            }

            public override double Invoke(DateTime v)
            {
                throw new Exception("PFView:TimeToInter isn't implemented");
            }
        }
    }
}
