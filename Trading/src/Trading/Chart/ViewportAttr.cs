/*
 * Holds three boolean viewport options, fixed in the constructor and read through read-only
 * properties. Equality compares all three fields, ordering compares them one after another, and
 * the hash mixes all three, so values that are equal also compare as 0 and hash the same. The
 * overloads that take an IEqualityComparer or IComparer never use that argument.
 */
using System;

using System.Collections;


using static Trading.Chart.BaseTypes;

using MisaNo;

using MisaNo.UI;

using Microsoft.FSharp.Core;

namespace Trading.Chart
{
	/// <summary>
	/// Immutable record of viewport options with structural equality and ordering over all three
	/// fields.
	/// </summary>
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class ViewportAttr : IEquatable<ViewportAttr>, IStructuralEquatable, IComparable<ViewportAttr>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// The backing fields are readonly, so a value never changes after construction and its
		/// hash stays stable while it is used as a key.
		/// </summary>
		internal readonly bool KeepDatumWidthValue;
		internal readonly bool AutoScrollValue;
		internal readonly bool ShowAllValue;
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public bool KeepDatumWidth
		{
			get
			{
				return KeepDatumWidthValue;
			}
		}
		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public bool AutoScroll
		{
			get
			{
				return AutoScrollValue;
			}
		}
		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public bool ShowAll
		{
			get
			{
				return ShowAllValue;
			}
		}
		public ViewportAttr(bool keepDatumWidth, bool autoScroll, bool showAll)
		{
			KeepDatumWidthValue = keepDatumWidth;
			AutoScrollValue = autoScroll;
			ShowAllValue = showAll;
		}

		/// <summary>
		/// Orders fields in declaration order, KeepDatumWidth, then AutoScroll, then ShowAll, with
		/// false before true. A null argument sorts before this instance.
		/// </summary>
		public int CompareTo(ViewportAttr obj)
		{
			if (obj == null)
			{
				return 1;
			}
			int cmp;
			var mine = KeepDatumWidthValue;
			var theirs = obj.KeepDatumWidthValue;
			// Each flag becomes 0 or 1 before comparing. The method returns at the first field
			// that differs, so (true, false, false) against (false, true, true) gives 1 from
			// KeepDatumWidth alone.
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				cmp = -1;
			}
			else
			{
				cmp = (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
			}
			if (cmp != 0)
			{
				return cmp;
			}
			mine = AutoScrollValue;
			theirs = obj.AutoScrollValue;
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				cmp = -1;
			}
			else
			{
				cmp = (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
			}
			if (cmp != 0)
			{
				return cmp;
			}
			mine = ShowAllValue;
			theirs = obj.ShowAllValue;
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				return -1;
			}
			// Reaching this line means the first two fields tie, so the result for ShowAll is the
			// whole result and is 0 only when all three match.
			return (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
		}
		public int CompareTo(object obj)
		{
			// The cast throws InvalidCastException for a non-ViewportAttr argument. A null
			// argument gives 1.
			var vx = (ViewportAttr)obj;
			return CompareTo(vx);
		}

		/// <summary>
		/// The comparer argument is not used, so the result is the same as CompareTo(ViewportAttr).
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			var vx = (ViewportAttr)obj;
			if (vx == null)
			{
				return 1;
			}

			// This body repeats CompareTo(ViewportAttr) step by step, so any change to the
			// ordering has to be made in both to keep them agreeing.
			int cmp;
			var mine = KeepDatumWidthValue;
			var theirs = vx.KeepDatumWidthValue;
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				cmp = -1;
			}
			else
			{
				cmp = (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
			}
			if (cmp != 0)
			{
				return cmp;
			}
			mine = AutoScrollValue;
			theirs = vx.AutoScrollValue;
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				cmp = -1;
			}
			else
			{
				cmp = (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
			}
			if (cmp != 0)
			{
				return cmp;
			}
			mine = ShowAllValue;
			theirs = vx.ShowAllValue;
			if ((mine ? 1 : 0) < (theirs ? 1 : 0))
			{
				return -1;
			}
			return (mine ? 1 : 0) > (theirs ? 1 : 0) ? 1 : 0;
		}
		public int GetHashCode(IEqualityComparer comp)
		{
			var hash = 0;
			// Fields are mixed in reverse order, with constant -1640531527 plus shifts of the
			// previous value. Equal records always hash equal.
			hash = -1640531527 + ((ShowAllValue ? 1 : 0) + ((hash << 6) + (hash >> 2)));
			hash = -1640531527 + ((AutoScrollValue ? 1 : 0) + ((hash << 6) + (hash >> 2)));
			hash = -1640531527 + ((KeepDatumWidthValue ? 1 : 0) + ((hash << 6) + (hash >> 2)));
			return hash;
		}
		public sealed override int GetHashCode()
		{
			var c = LanguagePrimitives.GenericEqualityComparer;
			// The comparer is ignored by GetHashCode(IEqualityComparer), so both overloads return
			// the same number.
			return GetHashCode(c);
		}
		public bool Equals(object obj, IEqualityComparer comp)
		{
			// The comparer is not used; null or any other type gives false.
			var vpA = obj as ViewportAttr;
			if (vpA != null)
			{
				if (KeepDatumWidthValue == vpA.KeepDatumWidthValue)
				{
					if (AutoScrollValue == vpA.AutoScrollValue)
					{
						return ShowAllValue == vpA.ShowAllValue;
					}
					return false;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// All three fields must match, the same condition under which CompareTo returns 0, which
		/// keeps equality and ordering consistent.
		/// </summary>
		public bool Equals(ViewportAttr obj)
		{
			if (obj != null)
			{
				if (KeepDatumWidthValue == obj.KeepDatumWidthValue)
				{
					if (AutoScrollValue == obj.AutoScrollValue)
					{
						return ShowAllValue == obj.ShowAllValue;
					}
					return false;
				}
				return false;
			}
			return false;
		}
		public sealed override bool Equals(object obj)
		{
			// Unlike CompareTo(object), a value of another type returns false here instead of
			// throwing.
			var vx = obj as ViewportAttr;
			if (vx != null)
			{
				return Equals(vx);
			}
			return false;
		}
	}
}
