using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// The new/repay (新規/返済) picker of the margin and derivative order boards.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class MarginPickerPanelVM
    {
        /// <summary>The two choices, caption first, in picker order.</summary>
        public static Microsoft.FSharp.Collections.FSharpList<Tuple<string, BaseDef.CashMrgn>> cMrgnTpls()
        {
            return Microsoft.FSharp.Collections.ListModule.OfArray(new[] { Tuple.Create("新規", BaseDef.CashMrgn.Sinki), Tuple.Create("返済", BaseDef.CashMrgn.Hensai) });
        }

        /// <summary>The choice a board starts from and returns to when cleared: a new position.</summary>
        public static Tuple<string, BaseDef.CashMrgn> inquiringCMrgnTpl()
        {
            return cMrgnTpls().Head;
        }
    }
}
