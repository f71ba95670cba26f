/*
 * Two-case mode value with one shared instance per case, where tag 0 selects datum-width viewport
 * sizing and tag 1 selects none. Equality, hashing and ordering all go by the tag, so two
 * instances with the same tag compare equal even if they are different references.
 */
using System;
using System.Collections;

namespace Trading.Chart
{
    public class ViewportMode : IEquatable<ViewportMode>, IStructuralEquatable, IComparable<ViewportMode>, IComparable, IStructuralComparable
    {
        internal readonly int _tag;
        internal static readonly ViewportMode _unique_VPMUseDatumWidth = new ViewportMode(0);
        internal static readonly ViewportMode _unique_VPMNone = new ViewportMode(1);

        internal ViewportMode(int tag)
        {
            this._tag = tag;
        }

        public static ViewportMode VPMUseDatumWidth { get { return _unique_VPMUseDatumWidth; } }
        public bool IsVPMUseDatumWidth { get { return Tag == 0; } }
        public static ViewportMode VPMNone { get { return _unique_VPMNone; } }
        public bool IsVPMNone { get { return Tag == 1; } }
        public int Tag { get { return _tag; } }

        public int CompareTo(ViewportMode obj)
        {
            if (obj == null) return 1;
            if (_tag == obj._tag) return 0;
            // Orders by tag, putting VPMUseDatumWidth (0) before VPMNone (1). Comparing VPMNone to
            // VPMUseDatumWidth returns 1, and any instance sorts after null.
            return _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((ViewportMode)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return CompareTo((ViewportMode)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // Returns 0 for tag 0 and 1 for every other tag, which matches Tag for both shared
            // instances.
            return IsVPMUseDatumWidth ? 0 : 1;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            ViewportMode other = obj as ViewportMode;
            return other != null && _tag == other._tag;
        }

        public bool Equals(ViewportMode obj)
        {
            return obj != null && _tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            ViewportMode other = obj as ViewportMode;
            if (other != null) return Equals(other);
            return false;
        }
    }
}
