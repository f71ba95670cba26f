/*
 * Value-equality keys built from a symbol key and a view type, with the second type adding a
 * DataType. Both implement generic, structural and non-generic equality and ordering, so they can
 * serve as keys in hashed or sorted collections. Ordering is ordinal on symbolKey, then viewType,
 * then (for the second type) the DataType's own structural comparison. Equality checks the same
 * fields, and the hash mixes them in reverse order.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using DataType = Trading.Chart.BaseTypes.DataType;

namespace Trading.Chart
{
    /// <summary>
    /// Key of two strings, where equal instances always get equal hashes because Equals and
    /// GetHashCode read only these two fields.
    /// </summary>
    public sealed class DITSKeyValue : IEquatable<DITSKeyValue>, IStructuralEquatable, IComparable<DITSKeyValue>, IComparable, IStructuralComparable
    {
        internal string symbolKey;
        internal string viewType;

        public DITSKeyValue(string symbolKey, string viewType)
        {
            this.symbolKey = symbolKey;
            this.viewType = viewType;
        }

        public string SymbolKey { get { return symbolKey; } }
        public string ViewType { get { return viewType; } }

        public int CompareTo(DITSKeyValue obj)
        {
            // Any instance sorts after null. string.CompareOrdinal compares UTF-16 code units, so
            // "B" sorts before "a", and a null field sorts before any non-null string.
            if (obj == null) return 1;
            int result = string.CompareOrdinal(symbolKey, obj.symbolKey);
            if (result != 0) return result;
            return string.CompareOrdinal(viewType, obj.viewType);
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for a non-null object of another type, while a
            // null argument reaches the null check and yields 1.
            return CompareTo((DITSKeyValue)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer is not used, so both string fields are compared ordinally whatever
            // comparer is passed.
            return CompareTo((DITSKeyValue)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // Starting from 0, each step adds a fixed constant, the field's hash and shifted
            // copies of the running value, so the same two strings in swapped fields usually hash
            // differently. Null fields contribute 0. After the viewType step the hash is
            // -1640531527 plus the viewType hash, since shifts of 0 are 0. Arithmetic wraps on
            // overflow in the default unchecked context.
            int hash = 0;
            hash = -1640531527 + ((viewType != null ? viewType.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((symbolKey != null ? symbolKey.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            DITSKeyValue other = obj as DITSKeyValue;
            // string.Equals is ordinal and treats two null fields as equal.
            return other != null && string.Equals(symbolKey, other.symbolKey) && string.Equals(viewType, other.viewType);
        }

        public bool Equals(DITSKeyValue obj)
        {
            return obj != null && string.Equals(symbolKey, obj.symbolKey) && string.Equals(viewType, obj.viewType);
        }

        public sealed override bool Equals(object obj)
        {
            DITSKeyValue other = obj as DITSKeyValue;
            // Routes to the typed overload so both paths agree, and any other type or null gives
            // false.
            if (other != null) return Equals(other);
            return false;
        }
    }

    /// <summary>
    /// Same scheme as DITSKeyValue with a third field: the DataType breaks ties last when ordering
    /// but is hashed first.
    /// </summary>
    public sealed class DIIndKeyValue : IEquatable<DIIndKeyValue>, IStructuralEquatable, IComparable<DIIndKeyValue>, IComparable, IStructuralComparable
    {
        internal string symbolKey;
        internal string viewType;
        internal DataType dataType;

        public DIIndKeyValue(string symbolKey, string viewType, DataType dataType)
        {
            this.symbolKey = symbolKey;
            this.viewType = viewType;
            this.dataType = dataType;
        }

        public string SymbolKey { get { return symbolKey; } }
        public string ViewType { get { return viewType; } }
        public DataType DataType { get { return dataType; } }

        public int CompareTo(DIIndKeyValue obj)
        {
            // Delegates to the comparer overload with F#'s generic comparer, which is only used in
            // the DataType comparison.
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            return CompareTo((DIIndKeyValue)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // A null argument casts to null and sorts below this instance, while other types throw
            // InvalidCastException.
            DIIndKeyValue other = (DIIndKeyValue)obj;
            if (other == null) return 1;
            int result = string.CompareOrdinal(symbolKey, other.symbolKey);
            if (result != 0) return result;
            result = string.CompareOrdinal(viewType, other.viewType);
            if (result != 0) return result;
            return dataType.CompareTo(other.dataType, comp);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int hash = 0;
            // The DataType's structural hash, using the supplied comparer, seeds the chain before
            // the two strings.
            hash = -1640531527 + (dataType.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((viewType != null ? viewType.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((symbolKey != null ? symbolKey.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            DIIndKeyValue other = obj as DIIndKeyValue;
            // The supplied comparer is forwarded only to the DataType, while the strings use
            // ordinal equality.
            return other != null && string.Equals(symbolKey, other.symbolKey) && string.Equals(viewType, other.viewType) && dataType.Equals(other.dataType, comp);
        }

        public bool Equals(DIIndKeyValue obj)
        {
            return obj != null && string.Equals(symbolKey, obj.symbolKey) && string.Equals(viewType, obj.viewType) && dataType.Equals(obj.dataType);
        }

        public sealed override bool Equals(object obj)
        {
            DIIndKeyValue other = obj as DIIndKeyValue;
            if (other != null) return Equals(other);
            return false;
        }
    }
}
