/*
 * Shared helpers for the view: a scale-factor search over candidate step sizes, and registration
 * of mouse handler sources.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using MisaNo.UI.Primitive;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        // Fields
        internal static readonly DateTime UnixEpoch;
        internal static int Counter;

        // Methods
        static PFViewHelpers()
        {
            UnixEpoch = new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Returns the first std times ratio for which diff divided by that product exceeds 20,
        /// dividing ratio by 10 until one matches. With stds [1; 2; 5], diff 10 and ratio 1 nothing
        /// matches, and the next pass with ratio 0.1 returns 0.1. The loop exits only on a match,
        /// so it needs a non-empty list and a positive diff.
        /// </summary>
        internal static double FindScaleFactor(FSharpList<double> stds, double diff, double ratio)
        {
            while (true)
            {
                FSharpOption<double> option = ListModule.TryFind<double>(new RatioThresholdPredicate(diff, ratio), stds);
                if (option != null)
                {
                    return (option.Value * ratio);
                }
                ratio /= 10.0;
            }
        }

        internal static void RegisterMouseHandlers(PFView @this, FSharpList<IMouseHandlerSource> list)
        {
            PFView view = @this;
            // The core's cup sources come first and the given list follows; the combined list is
            // registered in a single call.
            view._handlerSrcSet.RegistHandlerSrcs(Operators.op_Append<IMouseHandlerSource>(view.core._prop.cup, list));
        }
    }
}
