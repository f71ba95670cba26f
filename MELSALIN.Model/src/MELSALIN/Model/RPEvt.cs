using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// Events of the replace panel (ReplacePanelVM.RPEvt); RPEInit is raised once the panel is set
    /// up.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class RPEvt
    {
        public static RPEvt RPEInit { get; } = new RPEvt(0);

        internal RPEvt(int tag) { Tag = tag; }

        public int Tag { get; }
        public bool IsRPEInit => Tag == 0;
    }
}
