/*
 * Gives YonhonnePositionr records a lexicographic order in which the first field that differs
 * decides the result and later fields act only as tie-breakers. The two compare methods walk the
 * same field order: one uses each field's own CompareTo and the other sends every field through a
 * caller-supplied IComparer. EqualsKeys covers only the four price fields.
 */
using System.Collections;
using Microsoft.FSharp.Core;
using Trading.Chart;

namespace App.Charting
{
    /// <summary>Record comparisons of YonhonnePositionr: fields in order x, open, high, low, close.</summary>
    internal static partial class PositionComparers
    {
        internal static int CompareOrdered(YonhonnePositionr a, YonhonnePositionr b, Unit unitVar)
        {
            // A null b sorts below any a. Only b is tested, so a must be non-null or the first
            // field read throws.
            if (b == null) return 1;
            int c = a.xPos.CompareTo(b.xPos);
            if (c == 0) c = a.openPos.CompareTo(b.openPos);
            if (c == 0) c = a.highPos.CompareTo(b.highPos);
            if (c == 0) c = a.lowPos.CompareTo(b.lowPos);
            if (c == 0) c = a.closePos.CompareTo(b.closePos);
            return c;
        }

        /// <summary>
        /// The obj argument is never read. Only a and b reach the comparer, so the result depends
        /// on comp's ordering of each field pair.
        /// </summary>
        internal static int CompareOrderedWith(IComparer comp, YonhonnePositionr a, object obj, YonhonnePositionr b, Unit unitVar)
        {
            if (b == null) return 1;
            int c = comp.Compare(a.xPos, b.xPos);
            if (c == 0) c = comp.Compare(a.openPos, b.openPos);
            if (c == 0) c = comp.Compare(a.highPos, b.highPos);
            if (c == 0) c = comp.Compare(a.lowPos, b.lowPos);
            if (c == 0) c = comp.Compare(a.closePos, b.closePos);
            return c;
        }

        /// <summary>Open, high, low and close equal, NaN equal to NaN (x is checked by the caller).</summary>
        internal static bool EqualsKeys(YonhonnePositionr a, YonhonnePositionr b, Unit unitVar)
        {
            return a.openPos.Equals(b.openPos) && a.highPos.Equals(b.highPos) && a.lowPos.Equals(b.lowPos) && a.closePos.Equals(b.closePos);
        }
    }
}
