/*
 * Named group of option symbols sharing one security type, with equality and hashing over its
 * name, type and symbol list. Both Equals overloads compare the same three fields, and the object
 * overload forwards to the typed one.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;

namespace MELSALIN.Model
{
    [Serializable]
    public sealed class OPSymbolGrp : IEquatable<OPSymbolGrp>, IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string groupName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly BaseDef.SecT securityType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Items.ObservableItems<OPSymbol> symbolList;
        public string Name => groupName;
        public BaseDef.SecT SecT => securityType;
        public Items.ObservableItems<OPSymbol> Symbols => symbolList;
        public OPSymbolGrp(string name, BaseDef.SecT secT, Items.ObservableItems<OPSymbol> symbols)
        {
            groupName = name; securityType = secT; symbolList = symbols;
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPSymbolGrp, string>>(new PrintfFormat<FSharpFunc<OPSymbolGrp, string>, Unit, string, string, OPSymbolGrp>("%+A")).Invoke(this);
        }
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Fields are folded in a fixed order: symbol list, then security type, then name.
                // Each step adds the constant, the field hash and the running value shifted left 6
                // and right 2, so reordering the steps changes every hash.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.symbolList) + ((num << 6) + (num >> 2)));
                // The enum contributes its underlying integer value.
                num = -1640531527 + ((int)this.securityType + ((num << 6) + (num >> 2)));
                int seed = -1640531527;
                string text = this.groupName;
                // A null name hashes as 0, so a nameless group still gets a hash from the other
                // two fields.
                int textHash = (text != null) ? text.GetHashCode() : 0;
                num = (seed + textHash + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }
        public override int GetHashCode()
        {
            // Hashes with F#'s generic equality comparer, so this overload and the comparer
            // overload follow the same folding steps.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null) return obj == null;
            if (obj is OPSymbolGrp OPSymbolGrp)
            {
                // Checks run cheapest first: an ordinal name comparison, then the type, and only
                // then the symbol list.
                if (string.Equals(this.groupName, OPSymbolGrp.groupName))
                {
                    if (this.securityType == OPSymbolGrp.securityType)
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.symbolList, OPSymbolGrp.symbolList);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        public bool Equals(OPSymbolGrp obj)
        {
            if (this == null) return obj == null;
            if (obj != null)
            {
                if (string.Equals(this.groupName, obj.groupName))
                {
                    if (this.securityType == obj.securityType)
                    {
                        // Unlike the comparer overload, the list is compared with F#'s ER
                        // equality, under which NaN equals itself.
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.symbolList, obj.symbolList);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            // An argument that is not an OPSymbolGrp becomes null here and compares false.
            return this.Equals(obj as OPSymbolGrp);
        }
    }
}
