/*
 * Converts the Change token to text for ChangeBinder, returning "" for a null token.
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
        internal sealed class ChangeText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ChangeText()
            {
            }

            public override string Invoke(JToken value)
            {
                // IFormattable tokens are formatted with the invariant culture, so 1234.5 becomes
                // "1234.5" rather than a comma-decimal form; other tokens fall back to ToString.
                return value == null ? "" : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
