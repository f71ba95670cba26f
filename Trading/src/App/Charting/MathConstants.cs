/*
 * Keeps the square root of three, computed once when the class is first used.
 */
using System;

namespace App.Charting
{
    
    
    internal static class MathConstants
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly double Sqrt3;

        static MathConstants()
        {
            Sqrt3 = Math.Sqrt(3);
        }
    }
}
