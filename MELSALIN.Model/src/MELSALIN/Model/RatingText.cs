/*
 * Converts the Rating token to text for RatingBinder. Null gives "", IFormattable tokens are
 * formatted with the invariant culture, and other tokens use ToString.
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
        internal sealed class RatingText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal RatingText()
            {
            }

            public override string Invoke(JToken value)
            {
                return value == null ? "" : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
