using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// State of a buy or sell button of the two-way order panel (Order2WayVM.toBtnState).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Order2WayBtnState
    {
        public static Order2WayBtnState O2BSNormal { get; } = new Order2WayBtnState(0);
        public static Order2WayBtnState O2BSDisable { get; } = new Order2WayBtnState(1);
        public static Order2WayBtnState O2BSOrdering { get; } = new Order2WayBtnState(2);

        internal Order2WayBtnState(int tag) { Tag = tag; }

        public int Tag { get; }
        public bool IsO2BSNormal => Tag == 0;
        public bool IsO2BSDisable => Tag == 1;
        public bool IsO2BSOrdering => Tag == 2;
    }
}
