/*
 * Holds one immutable boolean flag as an F# record and gives it value equality, hashing and
 * ordering, so two instances with the same flag can stand in for each other as dictionary keys or
 * in sorted collections. The typed Equals and CompareTo hold the logic. The object and comparer
 * overloads either cast and delegate to them or repeat the same flag test, and GetHashCode goes
 * through the F# generic equality comparer.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class EnabledMessage : IEquatable<EnabledMessage>, IStructuralEquatable, IComparable<EnabledMessage>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal readonly bool enabled;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }

        public EnabledMessage(bool enabled)
        {
            this.enabled = enabled;
        }

        public override string ToString()
        {
            // Uses F# structured %A printing, so the text follows the record's field layout.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<EnabledMessage, string>, Unit, string, string, EnabledMessage>("%+A")).Invoke(this);
        }

        public int CompareTo(EnabledMessage obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    bool flag = enabled;
                    bool flag2 = obj.enabled;
                    // Flags compare as integers, so false sorts before true: false against true
                    // gives -1, true against false gives 1, and equal flags give 0.
                    if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                    {
                        return -1;
                    }
                    return ((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0;
                }
                // A non-null instance sorts after null.
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // An argument of any other type makes the cast throw InvalidCastException; null passes
            // through and sorts first.
            return CompareTo((EnabledMessage)obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(EnabledMessage obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return enabled == obj.enabled;
                }
                return false;
            }
            return obj == null;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type yields false here rather than throwing, unlike
            // CompareTo(object).
            EnabledMessage enabledMessage = obj as EnabledMessage;
            if (enabledMessage != null)
            {
                return Equals(enabledMessage);
            }
            return false;
        }

        public int CompareTo(object obj, IComparer comp)
        {
            EnabledMessage enabledMessage = (EnabledMessage)obj;
            if (this != null)
            {
                if ((EnabledMessage)obj != null)
                {
                    bool flag = enabled;
                    bool flag2 = enabledMessage.enabled;
                    if ((flag ? 1 : 0) < (flag2 ? 1 : 0))
                    {
                        return -1;
                    }
                    return ((flag ? 1 : 0) > (flag2 ? 1 : 0)) ? 1 : 0;
                }
                return 1;
            }
            if ((EnabledMessage)obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                int objectHashCode = comp.GetHashCode(enabled);
                // num is 0, so the shift term adds nothing and the result is the constant plus the
                // flag's hash; if comp hashes true as 1, true gives -1640531526.
                return -1640531527 + (objectHashCode + ((num << 6) + (num >> 2)));
            }
            return 0;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                EnabledMessage enabledMessage = obj as EnabledMessage;
                if (enabledMessage != null)
                {
                    // The flag comparison goes to comp, so a custom structural comparer decides
                    // equality.
                    return comp.Equals(enabled, enabledMessage.enabled);
                }
                return false;
            }
            return obj == null;
        }
    }
}
