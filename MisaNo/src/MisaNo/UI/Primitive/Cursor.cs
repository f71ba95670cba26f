/*
 * Models a closed set of 28 cursor shapes as shared instances, each holding a fixed integer tag
 * from 0 to 27. Callers pick a shape through the static properties and test one through the Is
 * properties, which look only at the tag. Equality and ordering also use only the tag, so two
 * instances built with the same tag act as the same shape. Hashing is handed to
 * MouseEventComparison.GetCursorIndex.
 */
using System;
using System.Collections;
using App.MouseEvents;
using Microsoft.FSharp.Core;

namespace MisaNo.UI.Primitive
{
    public class Cursor : IEquatable<Cursor>, IStructuralEquatable, IComparable<Cursor>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag is the only state. Every comparison, equality test and Is property reads it, and
        /// it never changes after construction.
        /// </summary>
        private readonly int _tag;

        /// <summary>
        /// Each static instance is created once at type initialization with its own tag, and its
        /// static property returns that same object on every access.
        /// </summary>
        private static readonly Cursor _curCurAppStarting = new Cursor(0);
        private static readonly Cursor _curArrow = new Cursor(1);
        private static readonly Cursor _curCross = new Cursor(2);
        private static readonly Cursor _curDefault = new Cursor(3);
        private static readonly Cursor _curIBeam = new Cursor(4);
        private static readonly Cursor _curNo = new Cursor(5);
        private static readonly Cursor _curSizeAll = new Cursor(6);
        private static readonly Cursor _curSizeNESW = new Cursor(7);
        private static readonly Cursor _curSizeNS = new Cursor(8);
        private static readonly Cursor _curSizeNWSE = new Cursor(9);
        private static readonly Cursor _curSizeWE = new Cursor(10);
        private static readonly Cursor _curUpArrow = new Cursor(11);
        private static readonly Cursor _curWaitCursor = new Cursor(12);
        private static readonly Cursor _curHelp = new Cursor(13);
        private static readonly Cursor _curHSplit = new Cursor(14);
        private static readonly Cursor _curVSplit = new Cursor(15);
        private static readonly Cursor _curNoMove2D = new Cursor(16);
        private static readonly Cursor _curNoMoveHoriz = new Cursor(17);
        private static readonly Cursor _curNoMoveVert = new Cursor(18);
        private static readonly Cursor _curPanEast = new Cursor(19);
        private static readonly Cursor _curPanNE = new Cursor(20);
        private static readonly Cursor _curPanNorth = new Cursor(21);
        private static readonly Cursor _curPanNW = new Cursor(22);
        private static readonly Cursor _curPanSE = new Cursor(23);
        private static readonly Cursor _curPanSouth = new Cursor(24);
        private static readonly Cursor _curPanSW = new Cursor(25);
        private static readonly Cursor _curPanWest = new Cursor(26);
        private static readonly Cursor _curHand = new Cursor(27);

        /// <summary>
        /// Internal, so other code in the assembly can build a Cursor with any tag, even one
        /// outside 0 to 27. Such an instance matches no Is property but still compares and equals
        /// by tag.
        /// </summary>
        internal Cursor(int tag)
        {
            _tag = tag;
        }

        public int Tag => _tag;

        public static Cursor CurCurAppStarting => _curCurAppStarting;
        /// <summary>
        /// The Is properties test the tag, not reference identity, so any instance with tag 0
        /// counts here.
        /// </summary>
        public bool IsCurCurAppStarting => Tag == 0;

        public static Cursor CurArrow => _curArrow;
        public bool IsCurArrow => Tag == 1;

        public static Cursor CurCross => _curCross;
        public bool IsCurCross => Tag == 2;

        public static Cursor CurDefault => _curDefault;
        public bool IsCurDefault => Tag == 3;

        public static Cursor CurIBeam => _curIBeam;
        public bool IsCurIBeam => Tag == 4;

        public static Cursor CurNo => _curNo;
        public bool IsCurNo => Tag == 5;

        public static Cursor CurSizeAll => _curSizeAll;
        public bool IsCurSizeAll => Tag == 6;

        public static Cursor CurSizeNESW => _curSizeNESW;
        public bool IsCurSizeNESW => Tag == 7;

        public static Cursor CurSizeNS => _curSizeNS;
        public bool IsCurSizeNS => Tag == 8;

        public static Cursor CurSizeNWSE => _curSizeNWSE;
        public bool IsCurSizeNWSE => Tag == 9;

        public static Cursor CurSizeWE => _curSizeWE;
        public bool IsCurSizeWE => Tag == 10;

        public static Cursor CurUpArrow => _curUpArrow;
        public bool IsCurUpArrow => Tag == 11;

        public static Cursor CurWaitCursor => _curWaitCursor;
        public bool IsCurWaitCursor => Tag == 12;

        public static Cursor CurHelp => _curHelp;
        public bool IsCurHelp => Tag == 13;

        public static Cursor CurHSplit => _curHSplit;
        public bool IsCurHSplit => Tag == 14;

        public static Cursor CurVSplit => _curVSplit;
        public bool IsCurVSplit => Tag == 15;

        public static Cursor CurNoMove2D => _curNoMove2D;
        public bool IsCurNoMove2D => Tag == 16;

        public static Cursor CurNoMoveHoriz => _curNoMoveHoriz;
        public bool IsCurNoMoveHoriz => Tag == 17;

        public static Cursor CurNoMoveVert => _curNoMoveVert;
        public bool IsCurNoMoveVert => Tag == 18;

        public static Cursor CurPanEast => _curPanEast;
        public bool IsCurPanEast => Tag == 19;

        public static Cursor CurPanNE => _curPanNE;
        public bool IsCurPanNE => Tag == 20;

        public static Cursor CurPanNorth => _curPanNorth;
        public bool IsCurPanNorth => Tag == 21;

        public static Cursor CurPanNW => _curPanNW;
        public bool IsCurPanNW => Tag == 22;

        public static Cursor CurPanSE => _curPanSE;
        public bool IsCurPanSE => Tag == 23;

        public static Cursor CurPanSouth => _curPanSouth;
        public bool IsCurPanSouth => Tag == 24;

        public static Cursor CurPanSW => _curPanSW;
        public bool IsCurPanSW => Tag == 25;

        public static Cursor CurPanWest => _curPanWest;
        public bool IsCurPanWest => Tag == 26;

        public static Cursor CurHand => _curHand;
        public bool IsCurHand => Tag == 27;

        public int CompareTo(Cursor obj)
        {
            if (obj == null)
            {
                return 1;
            }
            // Orders by tag difference, and with tags 0 to 27 the subtraction cannot overflow. For
            // example, CurArrow (1) against CurHand (27) gives -26. Any instance against null
            // gives 1, so null sorts first.
            return _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            // A null argument casts to a null Cursor and returns 1, while a non-Cursor argument
            // makes the cast throw InvalidCastException.
            return CompareTo((Cursor)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer is not used, so the result matches the one-argument overload.
            Cursor other = (Cursor)obj;
            if (other == null)
            {
                return 1;
            }
            return _tag - other._tag;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The comparer is ignored and the hash comes from MouseEventComparison.GetCursorIndex
            // rather than from the tag directly. Equals compares tags, so equal tags must keep
            // giving equal hashes.
            return MouseEventComparison.GetCursorIndex(this, null);
        }

        public sealed override int GetHashCode()
        {
            // Routes through the structural overload with the F# generic equality comparer, which
            // that overload ignores.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Returns false for null or non-Cursor objects instead of throwing. The comparer is
            // ignored.
            Cursor other = obj as Cursor;
            if (other == null)
            {
                return false;
            }
            return _tag == other._tag;
        }

        public bool Equals(Cursor obj)
        {
            if (obj == null)
            {
                return false;
            }
            return _tag == obj._tag;
        }

        /// <summary>
        /// Sealed, like GetHashCode, so derived types cannot split the tag-based pairing of
        /// equality and hashing.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Cursor other = obj as Cursor;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
