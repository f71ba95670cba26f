/*
 * Reads the CompanyName token as text for the header parser. Null yields "", IFormattable tokens
 * are formatted with the invariant culture, and other tokens use ToString.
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
        internal sealed class CompanyNameText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal CompanyNameText()
            {
            }

            public override string Invoke(JToken value)
            {
                return value == null ? "" : value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
