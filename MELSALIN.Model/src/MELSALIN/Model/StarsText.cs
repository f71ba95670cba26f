/*
 * Converts the Stars token to text for StarsBinder. Null yields "", IFormattable tokens use the
 * invariant culture, and other tokens use ToString.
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
        internal sealed class StarsText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal StarsText()
            {
            }

            public override string Invoke(JToken value)
            {
                return value == null ? "" : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
