/*
 * Converts the ChangeRate token to text for ChangeRateBinder. A null token gives "", IFormattable
 * tokens use the invariant culture, and any other token uses its ToString.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class ChangeRateText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ChangeRateText()
            {
            }

            public override string Invoke(JToken value)
            {
                // Invariant formatting keeps a value such as 0.5 as "0.5" whatever the current
                // culture is.
                return value == null ? "" : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
