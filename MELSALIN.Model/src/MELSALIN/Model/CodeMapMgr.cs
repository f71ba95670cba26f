using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace MELSALIN.Model
{
    /// <summary>
    /// Turns a broker code into the word shown on screen, through the code tables of
    /// ReferenceCodes (for example "CashMargin" "2" gives "新規").
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class CodeMapMgr
    {
        /// <summary>
        /// The word under code in the table named key; null when the table or the code is not
        /// there.
        /// </summary>
        public static object getWord(string key, string code)
        {
            FSharpOption<Tuple<string, FSharpList<Tuple<string, string>>>> table = ListModule.TryFind(FuncConvert.FromFunc<Tuple<string, FSharpList<Tuple<string, string>>>, bool>(t => string.Equals(t.Item1, key)), Trading.Orders.ReferenceCodes.Tables);
            if (table == null)
                return null;
            FSharpOption<Tuple<string, string>> row = ListModule.TryFind(FuncConvert.FromFunc<Tuple<string, string>, bool>(r => string.Equals(r.Item1, code)), table.Value.Item2);
            return row == null ? null : row.Value.Item2;
        }
    }
}
