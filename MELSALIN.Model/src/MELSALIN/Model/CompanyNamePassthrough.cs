/*
 * Final continuation of the header parser in stockAnaParser. It returns the CompanyName text
 * unchanged as the parser result, so StockHeaderBinder receives that text as the stock header.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class CompanyNamePassthrough : FSharpFunc<string, JsonParseUtil.JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal CompanyNamePassthrough()
            {
            }

            public override JsonParseUtil.JsonParser<string> Invoke(string companyName)
            {
                return jparser.Return(companyName);
            }
        }
    }
}
