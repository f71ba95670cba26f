/*
 * Defines a two-case key that is either a DITSKey wrapping a DITSKeyValue or a DIIndKey wrapping a
 * DIIndKeyValue, laid out as an F# union through CompilationMapping. Outside code creates keys
 * through NewDITSKey and NewDIIndKey, because the base and case constructors are internal.
 * Equality, ordering and hashing first tell the cases apart by a 0/1 case number. They then hand
 * off to the wrapped value's own Equals, CompareTo or GetHashCode, so a key behaves only as well
 * as those value types do. Two nested proxy classes let the debugger show just the wrapped Item.
 */
namespace Trading.Chart
{
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Abstract with an internal constructor, so code outside this assembly cannot derive new cases
    /// and each key is one of the nested case classes.
    /// </summary>
    [DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class DItemKey : IEquatable<DItemKey>, IStructuralEquatable, IComparable<DItemKey>, IComparable, IStructuralComparable
    {
        [DebuggerNonUserCode]
        internal DItemKey()
        {
        }

        /// <summary>
        /// Builds case 0, storing the given value unchanged in a new DITSKey.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static DItemKey NewDITSKey(DITSKeyValue item)
        {
            return new DITSKey(item);
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDITSKey
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is DITSKey);
            }
        }

        /// <summary>
        /// Builds case 1, storing the given value unchanged in a new DIIndKey.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static DItemKey NewDIIndKey(DIIndKeyValue item)
        {
            return new DIIndKey(item);
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDIIndKey
        {
            [DebuggerNonUserCode]
            get
            {
                return (this is DIIndKey);
            }
        }

        /// <summary>
        /// Worked out from the runtime type rather than stored: a DIIndKey gives 1 and any other
        /// instance, such as a DITSKey, gives 0. The trailing + 0 changes nothing.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                DItemKey DItemKey = this;
                return (((DItemKey is DItemKey.DIIndKey) ? 1 : 0) + 0);
            }
        }

        /// <summary>
        /// Formats the key with F#'s %A structured printing; the DebuggerDisplay attributes call
        /// this to render keys in the debugger.
        /// </summary>
        [DebuggerNonUserCode, CompilerGenerated]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DItemKey, string>>(new PrintfFormat<FSharpFunc<DItemKey, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by case number, then within one case by the wrapped values using F#'s
        /// GenericComparer. For example, a DITSKey against a DIIndKey gives 0 - 1 = -1, so every
        /// DITSKey sorts before every DIIndKey whatever the values. A null argument sorts lower,
        /// giving 1.
        /// </summary>
        public int CompareTo(DItemKey obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    DItemKey DItemKey = this;
                    int num = ((DItemKey is DItemKey.DIIndKey) ? 1 : 0) + 0;
                    DItemKey key2 = obj;
                    int num2 = (((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0);
                    // Only when both case numbers match does comparison reach the wrapped values,
                    // and both keys are cast to the same case class.
                    if (num == num2)
                    {
                        if (this is DITSKey)
                        {
                            DITSKey key3 = (DITSKey) this;
                            DITSKey key4 = (DITSKey) obj;
                            IComparer genericComparer = LanguagePrimitives.GenericComparer;
                            DITSKeyValue item = key3.item;
                            DITSKeyValue objB = key4.item;
                            return item.CompareTo(objB, genericComparer);
                        }
                        DIIndKey key5 = (DIIndKey) this;
                        DIIndKey key6 = (DIIndKey) obj;
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        DIIndKeyValue value2 = key5.item;
                        DIIndKeyValue value3 = key6.item;
                        return value2.CompareTo(value3, comparer);
                    }
                    return (num - num2);
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// A non-null argument that is not a DItemKey makes the cast throw InvalidCastException;
        /// null passes through and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((DItemKey) obj);
        }

        /// <summary>
        /// Keeps the same ordering as CompareTo(DItemKey) but passes the caller's comparer down to
        /// the wrapped values instead of GenericComparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            DItemKey key = (DItemKey) obj;
            if (this != null)
            {
                if ((DItemKey) obj != null)
                {
                    DItemKey key2 = this;
                    int num = ((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0;
                    key2 = key;
                    int num2 = (((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0);
                    if (num == num2)
                    {
                        if (this is DITSKey)
                        {
                            DITSKey key3 = (DITSKey) this;
                            DITSKey key4 = (DITSKey) key;
                            return key3.item.CompareTo(key4.item, comp);
                        }
                        DIIndKey key5 = (DIIndKey) this;
                        DIIndKey key6 = (DIIndKey) key;
                        return key5.item.CompareTo(key6.item, comp);
                    }
                    return (num - num2);
                }
                return 1;
            }
            if ((DItemKey) obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Mixes the case number into the wrapped value's hash h so that equal values in different
        /// cases tend to hash apart. For DITSKey the case number 0 adds (0 &lt;&lt; 6) + (0
        /// &gt;&gt; 2) = 0, giving -1640531527 + h. For DIIndKey, 1 adds 64 + 0 = 64, giving
        /// -1640531527 + h + 64. Overflow wraps, since C# arithmetic is unchecked by default.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is DITSKey)
                {
                    DITSKey key = (DITSKey) this;
                    num = 0;
                    num = -1640531527 + (key.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return num;
                }
                DIIndKey key2 = (DIIndKey) this;
                num = 1;
                num = -1640531527 + (key2.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Delegates to the structural overload with F#'s GenericEqualityComparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Gives false when obj is null, is not a DItemKey, or is of the other case. Otherwise the
        /// result is the wrapped values' Equals using the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                DItemKey key = obj as DItemKey;
                if (key != null)
                {
                    DItemKey key2 = this;
                    int num = ((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0;
                    key2 = key;
                    int num2 = (((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0);
                    if (num == num2)
                    {
                        if (this is DITSKey)
                        {
                            DITSKey key3 = (DITSKey) this;
                            DITSKey key4 = (DITSKey) key;
                            DITSKeyValue item = key3.item;
                            DITSKeyValue objB = key4.item;
                            return item.Equals(objB, comp);
                        }
                        DIIndKey key5 = (DIIndKey) this;
                        DIIndKey key6 = (DIIndKey) key;
                        DIIndKeyValue value2 = key5.item;
                        DIIndKeyValue value3 = key6.item;
                        return value2.Equals(value3, comp);
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        /// <summary>
        /// Unlike the structural overload, this compares the wrapped values with their own
        /// one-argument Equals and passes no comparer.
        /// </summary>
        public bool Equals(DItemKey obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    DItemKey DItemKey = this;
                    int num = ((DItemKey is DItemKey.DIIndKey) ? 1 : 0) + 0;
                    DItemKey key2 = obj;
                    int num2 = (((key2 is DItemKey.DIIndKey) ? 1 : 0) + 0);
                    if (num == num2)
                    {
                        if (this is DITSKey)
                        {
                            DITSKey key3 = (DITSKey) this;
                            DITSKey key4 = (DITSKey) obj;
                            return key3.item.Equals(key4.item);
                        }
                        DIIndKey key5 = (DIIndKey) this;
                        DIIndKey key6 = (DIIndKey) obj;
                        return key5.item.Equals(key6.item);
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        /// <summary>
        /// Anything that is not a DItemKey, null included, is unequal; otherwise the typed Equals
        /// decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            DItemKey key = obj as DItemKey;
            if (key != null)
            {
                return this.Equals(key);
            }
            return false;
        }

        /// <summary>
        /// Case 0. Its value sits in a readonly field assigned only in the constructor, so the key
        /// cannot be pointed at a different value later.
        /// </summary>
        [DebuggerTypeProxy(typeof(Trading.Chart.DItemKey.DITSKeyProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DITSKey : DItemKey
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DITSKeyValue item;

            [DebuggerNonUserCode]
            internal DITSKey(DITSKeyValue item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public DITSKeyValue Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Case 1, built the same way as DITSKey but around a DIIndKeyValue.
        /// </summary>
        [DebuggerTypeProxy(typeof(Trading.Chart.DItemKey.DIIndKeyProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DIIndKey : DItemKey
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DIIndKeyValue item;

            [DebuggerNonUserCode]
            internal DIIndKey(DIIndKeyValue item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public DIIndKeyValue Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger view of a DITSKey that shows only the wrapped Item and hides the raw field.
        /// </summary>
        [CompilerGenerated]
        internal class DITSKeyProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DItemKey.DITSKey _obj;

            [DebuggerNonUserCode]
            public DITSKeyProxy(DItemKey.DITSKey obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public DITSKeyValue Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Debugger view of a DIIndKey that shows only the wrapped Item and hides the raw field.
        /// </summary>
        [CompilerGenerated]
        internal class DIIndKeyProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal DItemKey.DIIndKey _obj;

            [DebuggerNonUserCode]
            public DIIndKeyProxy(DItemKey.DIIndKey obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public DIIndKeyValue Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
    }
}
