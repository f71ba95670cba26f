/*
 * Defines RenderType, a three-valued render request with one shared instance per value, and
 * MouseHandleContext, which mouse handlers change to ask for a redraw. RenderType equality,
 * hashing and ordering all use only its integer tag. MouseHandleContext keeps the strongest
 * request it has seen: once a render is forced it stays forced, and any other call replaces the
 * earlier choice.
 */
using System;
using System.Collections.Generic;

namespace MisaNo.UI.Primitive
{
    #region MouseEvents

    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class RenderType : IEquatable<RenderType>, System.Collections.IStructuralEquatable, IComparable<RenderType>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Case number: 0 for RTForce, 1 for RTNormal, 2 for RTNone.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// There is one instance per case, so the static properties always return the same object.
        /// SetNeedRender relies on this when it compares by reference.
        /// </summary>
        internal static readonly RenderType _unique_RTForce = new RenderType(0);
        internal static readonly RenderType _unique_RTNormal = new RenderType(1);
        internal static readonly RenderType _unique_RTNone = new RenderType(2);

        internal RenderType(int tag)
        {
            _tag = tag;
        }

        public static RenderType RTForce { get { return _unique_RTForce; } }
        /// <summary>
        /// These checks test the tag, not the reference, so any instance with tag 0 counts as
        /// RTForce.
        /// </summary>
        public bool IsRTForce { get { return Tag == 0; } }
        public static RenderType RTNormal { get { return _unique_RTNormal; } }
        public bool IsRTNormal { get { return Tag == 1; } }
        public static RenderType RTNone { get { return _unique_RTNone; } }
        public bool IsRTNone { get { return Tag == 2; } }
        public int Tag { get { return _tag; } }

        /// <summary>
        /// Named constants for tags 0, 1 and 2, in the same order as RTForce, RTNormal and RTNone.
        /// </summary>
        public static class Tags
        {
            public const int MustRender = 0;
            public const int ConditionalRender = 1;
            public const int DontNeedRender = 2;
        }

        internal object __DebugDisplay()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<RenderType, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<RenderType, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference, so RTForce &lt; RTNormal &lt; RTNone; comparing RTForce with
        /// RTNone returns 0 - 2 = -2. A null argument ranks below any instance.
        /// </summary>
        public int CompareTo(RenderType obj)
        {
            if (obj == null) return 1;
            return _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((RenderType)obj);
        }

        /// <summary>
        /// Same ordering as above; the comparer argument is not used.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            var other = (RenderType)obj;
            if (other == null) return 1;
            return _tag - other._tag;
        }

        /// <summary>
        /// The tag itself is the hash, and the comparer is ignored, so equal tags always give equal
        /// hashes.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            return Tag;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Any non-RenderType object, including null, is unequal.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            var other = obj as RenderType;
            if (other == null) return false;
            return _tag == other._tag;
        }

        public bool Equals(RenderType obj)
        {
            if (obj == null) return false;
            return _tag == obj._tag;
        }

        public sealed override bool Equals(object obj)
        {
            var other = obj as RenderType;
            if (other != null) return Equals(other);
            return false;
        }
    }

    public class MouseHandleContext
    {
        /// <summary>
        /// Null until SetNeedRender is first called.
        /// </summary>
        internal RenderType _rType;

        public void SetNeedRender(bool force)
        {
            // Example: calling SetNeedRender(true) and then SetNeedRender(false) leaves RTForce.
            // Calling false twice leaves RTNormal, and a later true call upgrades it to RTForce.
            if (_rType == RenderType.RTForce) return;
            _rType = force ? RenderType.RTForce : RenderType.RTNormal;
        }
    }

    #endregion
}
