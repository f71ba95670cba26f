/*
 * Converts one token to text for FirstStringValue, which applies it only to the head of a
 * sequence.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed partial class TokenToStringMapper : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenToStringMapper()
            {
            }

            // A null token gives ""; values are formatted with the invariant culture.
            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                // JValue implements IFormattable, so scalar values take the first branch. Arrays
                // and objects are not IFormattable and use ToString, which gives their JSON text.
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
