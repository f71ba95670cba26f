using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace ElnoRex.FS
{
    /// <summary>
    /// The sheet editor of the simple watch list: the editor of MELSALIN.Model (the page base reads
    /// its BindingContext as SymbolListSheetEditVM), under its own type so that App shows it with
    /// SimpleSymbolListSheetEditPageView.
    /// </summary>
    [Serializable]
    public class SimpleSymbolListSheetEditVM : SymbolListSheetEditVM
    {
        public SimpleSymbolListSheetEditVM(int sheetCode, FSharpFunc<Tuple<int, string>, Unit> compF)
            : base(sheetCode, compF)
        {
        }
    }
}
