/*
 * Models a fixed set of diagnostic codes as a class in which each instance carries an integer tag.
 * Static properties hand out one shared instance per tag, created when the type initializes. The
 * tag is the only state. It indexes CaseNames for the text form, orders codes in CompareTo, and
 * serves as both hash and equality key. Two instances with the same tag therefore behave as the
 * same code, even if one was built through the internal constructor rather than taken from a
 * static property.
 */
using System;
using System.Collections;

namespace MELSALIN.Model
{
    [Serializable]
    public sealed class DiagnosticCode : IEquatable<DiagnosticCode>, IStructuralEquatable, IComparable<DiagnosticCode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Position i holds the text for tag i, so the order here must match the tags below. For
        /// example, tag 7 gives "E0009", because the list jumps from E0007 to E0009. A new code
        /// needs a name appended here, an instance with the next tag, and a matching Is property.
        /// </summary>
        private static readonly string[] CaseNames =
        {
            "E0001",
            "E0002",
            "E0003",
            "E0004",
            "E0005",
            "E0006",
            "E0007",
            "E0009",
            "E0011",
            "E0102",
            "E0106",
            "D0001",
            "D0003",
            "D0004",
            "D0005",
            "D0007",
            "T0001",
            "T0004",
            "T0005",
            "C0000",
            "C0001"
        };

        /// <summary>
        /// Each shared instance gets its position in CaseNames as its tag. Because the Code
        /// properties return these same objects, codes obtained through them are also
        /// reference-equal.
        /// </summary>
        private static readonly DiagnosticCode UniqueE0001 = new DiagnosticCode(0);
        private static readonly DiagnosticCode UniqueE0002 = new DiagnosticCode(1);
        private static readonly DiagnosticCode UniqueE0003 = new DiagnosticCode(2);
        private static readonly DiagnosticCode UniqueE0004 = new DiagnosticCode(3);
        private static readonly DiagnosticCode UniqueE0005 = new DiagnosticCode(4);
        private static readonly DiagnosticCode UniqueE0006 = new DiagnosticCode(5);
        private static readonly DiagnosticCode UniqueE0007 = new DiagnosticCode(6);
        private static readonly DiagnosticCode UniqueE0009 = new DiagnosticCode(7);
        private static readonly DiagnosticCode UniqueE0011 = new DiagnosticCode(8);
        private static readonly DiagnosticCode UniqueE0102 = new DiagnosticCode(9);
        private static readonly DiagnosticCode UniqueE0106 = new DiagnosticCode(10);
        private static readonly DiagnosticCode UniqueD0001 = new DiagnosticCode(11);
        private static readonly DiagnosticCode UniqueD0003 = new DiagnosticCode(12);
        private static readonly DiagnosticCode UniqueD0004 = new DiagnosticCode(13);
        private static readonly DiagnosticCode UniqueD0005 = new DiagnosticCode(14);
        private static readonly DiagnosticCode UniqueD0007 = new DiagnosticCode(15);
        private static readonly DiagnosticCode UniqueT0001 = new DiagnosticCode(16);
        private static readonly DiagnosticCode UniqueT0004 = new DiagnosticCode(17);
        private static readonly DiagnosticCode UniqueT0005 = new DiagnosticCode(18);
        private static readonly DiagnosticCode UniqueC0000 = new DiagnosticCode(19);
        private static readonly DiagnosticCode UniqueC0001 = new DiagnosticCode(20);

        /// <summary>
        /// Set once in the constructor. ToString uses it as an array index, so only values 0 to 20
        /// produce text.
        /// </summary>
        internal readonly int _tag;

        /// <summary>
        /// Does no range check, so a tag outside 0 to 20 is accepted here and only fails later,
        /// when ToString indexes CaseNames.
        /// </summary>
        internal DiagnosticCode(int tag)
        {
            _tag = tag;
        }

        public int Tag
        {
            get { return _tag; }
        }

        public static DiagnosticCode CodeE0001 { get { return UniqueE0001; } }
        /// <summary>
        /// Each Is property tests the tag rather than the reference. It is therefore also true for
        /// an equal instance built elsewhere with the same tag.
        /// </summary>
        public bool IsCodeE0001 { get { return Tag == 0; } }

        public static DiagnosticCode CodeE0002 { get { return UniqueE0002; } }
        public bool IsCodeE0002 { get { return Tag == 1; } }

        public static DiagnosticCode CodeE0003 { get { return UniqueE0003; } }
        public bool IsCodeE0003 { get { return Tag == 2; } }

        public static DiagnosticCode CodeE0004 { get { return UniqueE0004; } }
        public bool IsCodeE0004 { get { return Tag == 3; } }

        public static DiagnosticCode CodeE0005 { get { return UniqueE0005; } }
        public bool IsCodeE0005 { get { return Tag == 4; } }

        public static DiagnosticCode CodeE0006 { get { return UniqueE0006; } }
        public bool IsCodeE0006 { get { return Tag == 5; } }

        public static DiagnosticCode CodeE0007 { get { return UniqueE0007; } }
        public bool IsCodeE0007 { get { return Tag == 6; } }

        public static DiagnosticCode CodeE0009 { get { return UniqueE0009; } }
        public bool IsCodeE0009 { get { return Tag == 7; } }

        public static DiagnosticCode CodeE0011 { get { return UniqueE0011; } }
        public bool IsCodeE0011 { get { return Tag == 8; } }

        public static DiagnosticCode CodeE0102 { get { return UniqueE0102; } }
        public bool IsCodeE0102 { get { return Tag == 9; } }

        public static DiagnosticCode CodeE0106 { get { return UniqueE0106; } }
        public bool IsCodeE0106 { get { return Tag == 10; } }

        public static DiagnosticCode CodeD0001 { get { return UniqueD0001; } }
        public bool IsCodeD0001 { get { return Tag == 11; } }

        public static DiagnosticCode CodeD0003 { get { return UniqueD0003; } }
        public bool IsCodeD0003 { get { return Tag == 12; } }

        public static DiagnosticCode CodeD0004 { get { return UniqueD0004; } }
        public bool IsCodeD0004 { get { return Tag == 13; } }

        public static DiagnosticCode CodeD0005 { get { return UniqueD0005; } }
        public bool IsCodeD0005 { get { return Tag == 14; } }

        public static DiagnosticCode CodeD0007 { get { return UniqueD0007; } }
        public bool IsCodeD0007 { get { return Tag == 15; } }

        public static DiagnosticCode CodeT0001 { get { return UniqueT0001; } }
        public bool IsCodeT0001 { get { return Tag == 16; } }

        public static DiagnosticCode CodeT0004 { get { return UniqueT0004; } }
        public bool IsCodeT0004 { get { return Tag == 17; } }

        public static DiagnosticCode CodeT0005 { get { return UniqueT0005; } }
        public bool IsCodeT0005 { get { return Tag == 18; } }

        public static DiagnosticCode CodeC0000 { get { return UniqueC0000; } }
        public bool IsCodeC0000 { get { return Tag == 19; } }

        public static DiagnosticCode CodeC0001 { get { return UniqueC0001; } }
        public bool IsCodeC0001 { get { return Tag == 20; } }

        public override string ToString()
        {
            // Throws IndexOutOfRangeException if the tag has no entry in CaseNames.
            return CaseNames[_tag];
        }

        public int CompareTo(DiagnosticCode obj)
        {
            // A null argument sorts first, so any code compared with null yields 1.
            if (obj == null)
            {
                return 1;
            }
            // Order follows tag position, not alphabetical text. D0001 (tag 11) sorts after E0106
            // (tag 10), and E0001 against C0001 gives 0 - 20 = -20. Tags stay small, so the
            // subtraction cannot overflow.
            return _tag == obj._tag ? 0 : _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            // A non-DiagnosticCode argument makes the cast throw InvalidCastException. A null
            // argument passes the cast and returns 1.
            return CompareTo((DiagnosticCode)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The supplied comparer is not used; ordering is always by tag.
            return CompareTo((DiagnosticCode)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // Ignores the comparer and returns the tag, matching GetHashCode so structural and
            // ordinary hashing agree.
            return _tag;
        }

        public override int GetHashCode()
        {
            return _tag;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as DiagnosticCode;
            // Equal only when the other object is a DiagnosticCode with the same tag. Null and
            // other types give false.
            return other != null && _tag == other._tag;
        }

        public bool Equals(DiagnosticCode obj)
        {
            // Compares tags, not references, so equality matches the hash and CompareTo returning
            // 0.
            return obj != null && _tag == obj._tag;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DiagnosticCode;
            // Uses the as-cast so that null or a non-DiagnosticCode argument yields false rather
            // than throwing, then defers to the typed overload.
            return other != null && Equals(other);
        }
    }
}
