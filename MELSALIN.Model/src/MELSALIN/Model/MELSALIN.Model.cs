/*
 * Defines three immutable value types for an order board: GroupedOrds holds one price row with a
 * quantity sum and the orders behind it, BoardPrices holds the buy and sell rows plus optional
 * price fields and two flag strings, and OrderFullBoardMessage carries a request to jump to a row
 * index, with or without animation. Each type is filled once through its constructor and only read
 * afterwards through getters. Each one compares field by field in declaration order, hashes by
 * folding every field into one integer, and formats itself with F# "%+A" printing. BoardPrices
 * passes most of its comparison, hashing and equality to BoardFunctions.
 */
namespace MELSALIN.Model
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Core;
	using Trading.Orders;
	#nullable disable warnings
	
	/// <summary>
	/// One price level of the board: the price row, the summed quantity at that level, and the list
	/// of orders grouped under it. Equality, ordering and hashing cover all three fields.
	/// </summary>
	[Serializable]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class GroupedOrds : IEquatable<GroupedOrds>, IStructuralEquatable, IComparable<GroupedOrds>, IComparable, IStructuralComparable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal RowPrice priceValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal decimal qtySumValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpList<CommonType.Ordering> ordsValue;

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public RowPrice Price
		{
			get
			{
				return this.priceValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public decimal QtySum
		{
			get
			{
				return this.qtySumValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public FSharpList<CommonType.Ordering> Ords
		{
			get
			{
				return this.ordsValue;
			}
		}

		/// <summary>
		/// Stores the arguments as given. It does not check that qtySum matches the quantities in
		/// ords, so callers must keep the two consistent.
		/// </summary>
		public GroupedOrds(RowPrice price, decimal qtySum, FSharpList<CommonType.Ordering> ords)
		{
			this.priceValue = price;
			this.qtySumValue = qtySum;
			this.ordsValue = ords;
		}

		/// <summary>
		/// Formats the record with F# structured printing ("%+A"), so the output lists field names
		/// and values, including the whole order list.
		/// </summary>
		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GroupedOrds, string>>(new PrintfFormat<FSharpFunc<GroupedOrds, string>, Unit, string, string, GroupedOrds>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Orders by price first, then by quantity sum, then by the order lists, stopping at the
		/// first difference. A null argument sorts before this instance, so the result is 1.
		/// </summary>
		public int CompareTo(GroupedOrds obj)
		{
			if (obj == null)
			{
				return 1;
			}
			int num = this.priceValue.CompareTo(obj.priceValue, LanguagePrimitives.GenericComparer);
			if (num != 0)
			{
				return num;
			}
			num = decimal.Compare(this.qtySumValue, obj.qtySumValue);
			if (num != 0)
			{
				return num;
			}
			return this.ordsValue.CompareTo(obj.ordsValue, LanguagePrimitives.GenericComparer);
		}

		/// <summary>
		/// The cast throws InvalidCastException for a non-null object of another type. A null
		/// argument becomes a null GroupedOrds and yields 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((GroupedOrds)obj);
		}

		/// <summary>
		/// Same order as the typed CompareTo, but the caller's comparer is used for price and
		/// orders while decimals are always compared with decimal.Compare.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp)
		{
			GroupedOrds groupedOrds = (GroupedOrds)obj;
			if (groupedOrds == null)
			{
				return 1;
			}
			int num = this.priceValue.CompareTo(groupedOrds.priceValue, comp);
			if (num != 0)
			{
				return num;
			}
			num = decimal.Compare(this.qtySumValue, groupedOrds.qtySumValue);
			if (num != 0)
			{
				return num;
			}
			return this.ordsValue.CompareTo(groupedOrds.ordsValue, comp);
		}

		/// <summary>
		/// Starts from 0 and folds the fields in reverse order (orders, quantity, price), each step
		/// adding the constant, the field hash and the running value shifted left by 6 and right by
		/// 2. Because of the shifts, the field order changes the result, so keep it in step with
		/// Equals if fields change.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp)
		{
			int num = 0;
			num = -1640531527 + (this.ordsValue.GetHashCode(comp) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.qtySumValue) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (this.priceValue.GetHashCode(comp) + ((num << 6) + (num >> 2)));
			return num;
		}

		/// <summary>
		/// Uses the F# generic equality comparer, so the hash agrees with Equals(GroupedOrds),
		/// which compares the order lists structurally.
		/// </summary>
		override public int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Uses a type test instead of a cast, so an object of another type gives false rather than
		/// throwing.
		/// </summary>
		public bool Equals(object obj, System.Collections.IEqualityComparer comp)
		{
			GroupedOrds groupedOrds = obj as GroupedOrds;
			if (groupedOrds == null)
			{
				return false;
			}
			return this.priceValue.Equals(groupedOrds.priceValue, comp) && this.qtySumValue == groupedOrds.qtySumValue && this.ordsValue.Equals(groupedOrds.ordsValue, comp);
		}

		public bool Equals(GroupedOrds obj)
		{
			if (obj == null)
			{
				return false;
			}
			// The order lists are compared with F# structural equality (ER semantics), element by
			// element, not by reference.
			return this.priceValue.Equals(obj.priceValue) && this.qtySumValue == obj.qtySumValue && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<CommonType.Ordering>>(this.ordsValue, obj.ordsValue);
		}

		override public bool Equals(object obj)
		{
			return (obj is GroupedOrds) ? this.Equals((GroupedOrds)obj) : false;
		}
	}
	
	/// <summary>
	/// Snapshot of a board: buy and sell rows as (int, RowPrice, decimal) tuples, optional prices
	/// where None means no value, and two flag strings. Ordering, hashing and equality after the
	/// buy and sell lists are done in BoardFunctions.
	/// </summary>
	[Serializable]
	[CompilationMapping(SourceConstructFlags.RecordType)]
	public sealed class BoardPrices : IEquatable<BoardPrices>, IStructuralEquatable, IComparable<BoardPrices>, IComparable, IStructuralComparable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpList<Tuple<int, RowPrice, decimal>> buysValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpList<Tuple<int, RowPrice, decimal>> sellsValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> curOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> highOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> lowOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> nariBuyOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> nariSellOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> overOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FSharpOption<decimal> underOptValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string buyQFlagValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string sellQFlagValue;

		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public FSharpList<Tuple<int, RowPrice, decimal>> Buys
		{
			get
			{
				return this.buysValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public FSharpList<Tuple<int, RowPrice, decimal>> Sells
		{
			get
			{
				return this.sellsValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public FSharpOption<decimal> CurOpt
		{
			get
			{
				return this.curOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 3)]
		public FSharpOption<decimal> HighOpt
		{
			get
			{
				return this.highOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 4)]
		public FSharpOption<decimal> LowOpt
		{
			get
			{
				return this.lowOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 5)]
		public FSharpOption<decimal> NariBuyOpt
		{
			get
			{
				return this.nariBuyOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 6)]
		public FSharpOption<decimal> NariSellOpt
		{
			get
			{
				return this.nariSellOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 7)]
		public FSharpOption<decimal> OverOpt
		{
			get
			{
				return this.overOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 8)]
		public FSharpOption<decimal> UnderOpt
		{
			get
			{
				return this.underOptValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 9)]
		public string BuyQFlag
		{
			get
			{
				return this.buyQFlagValue;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 10)]
		public string SellQFlag
		{
			get
			{
				return this.sellQFlagValue;
			}
		}

		/// <summary>
		/// Stores every argument as given without validation. An option field can be null, which is
		/// how FSharpOption represents None.
		/// </summary>
		public BoardPrices(FSharpList<Tuple<int, RowPrice, decimal>> buys, FSharpList<Tuple<int, RowPrice, decimal>> sells, FSharpOption<decimal> curOpt, FSharpOption<decimal> highOpt, FSharpOption<decimal> lowOpt, FSharpOption<decimal> nariBuyOpt, FSharpOption<decimal> nariSellOpt, FSharpOption<decimal> overOpt, FSharpOption<decimal> underOpt, string buyQFlag, string sellQFlag)
		{
			this.buysValue = buys;
			this.sellsValue = sells;
			this.curOptValue = curOpt;
			this.highOptValue = highOpt;
			this.lowOptValue = lowOpt;
			this.nariBuyOptValue = nariBuyOpt;
			this.nariSellOptValue = nariSellOpt;
			this.overOptValue = overOpt;
			this.underOptValue = underOpt;
			this.buyQFlagValue = buyQFlag;
			this.sellQFlagValue = sellQFlag;
		}

		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BoardPrices, string>>(new PrintfFormat<FSharpFunc<BoardPrices, string>, Unit, string, string, BoardPrices>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Compares the buy lists first and returns on any difference. Then it compares the sell
		/// lists, but returns only a negative result. A zero or positive sell result is passed into
		/// BoardFunctions.CompareBoardPricesFrom, which decides the final value.
		/// </summary>
		public int CompareTo(BoardPrices obj)
		{
			if (obj == null)
			{
				return 1;
			}
			int num = this.buysValue.CompareTo(obj.buysValue, LanguagePrimitives.GenericComparer);
			if (num != 0)
			{
				return num;
			}
			num = this.sellsValue.CompareTo(obj.sellsValue, LanguagePrimitives.GenericComparer);
			if (num < 0)
			{
				return num;
			}
			return BoardFunctions.CompareBoardPricesFrom(this, obj, num, null);
		}

		public int CompareTo(object obj)
		{
			return this.CompareTo((BoardPrices)obj);
		}

		/// <summary>
		/// Follows the same steps as the typed overload, but uses the caller's comparer and passes
		/// it on to BoardFunctions.CompareBoardPricesWithFrom.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp)
		{
			BoardPrices boardPrices = (BoardPrices)obj;
			if (boardPrices == null)
			{
				return 1;
			}
			int num = this.buysValue.CompareTo(boardPrices.buysValue, comp);
			if (num != 0)
			{
				return num;
			}
			num = this.sellsValue.CompareTo(boardPrices.sellsValue, comp);
			if (num < 0)
			{
				return num;
			}
			return BoardFunctions.CompareBoardPricesWithFrom(comp, this, boardPrices, num, null);
		}

		/// <summary>
		/// The whole hash comes from BoardFunctions.HashBoardPrices, so any change to Equals must
		/// be matched there.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp)
		{
			return BoardFunctions.HashBoardPrices(comp, this, null);
		}

		override public int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Checks buys and sells with the given comparer, then leaves the remaining fields to
		/// BoardFunctions.BoardPricesEquals. The &amp;&amp; short-circuits, so that call runs only
		/// when both lists are equal.
		/// </summary>
		public bool Equals(object obj, System.Collections.IEqualityComparer comp)
		{
			BoardPrices boardPrices = obj as BoardPrices;
			if (boardPrices == null)
			{
				return false;
			}
			return this.buysValue.Equals(boardPrices.buysValue, comp) && this.sellsValue.Equals(boardPrices.sellsValue, comp) && BoardFunctions.BoardPricesEquals(this, boardPrices, comp, null);
		}

		/// <summary>
		/// Builds a new instance on every access: both lists empty, every option None, and both
		/// flags set to empty strings rather than null.
		/// </summary>
		public static BoardPrices Empty
		{
			get
			{
				return new BoardPrices(FSharpList<Tuple<int, RowPrice, decimal>>.Empty, FSharpList<Tuple<int, RowPrice, decimal>>.Empty, null, null, null, null, null, null, null, "", "");
			}
		}

		public bool Equals(BoardPrices obj)
		{
			if (obj == null)
			{
				return false;
			}
			// Checks buys structurally here and leaves every other field to
			// BoardFunctions.BoardPricesStructEquals.
			return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Tuple<int, RowPrice, decimal>>>(this.buysValue, obj.buysValue) && BoardFunctions.BoardPricesStructEquals(this, obj, null);
		}

		override public bool Equals(object obj)
		{
			return (obj is BoardPrices) ? this.Equals((BoardPrices)obj) : false;
		}
	}
	
	/// <summary>
	/// A message type with one case, OFMJumpTo, which carries a row index and an animation flag.
	/// Tag is therefore always 0, and the factory method is the public way to build one.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	[DebuggerDisplay("{__DebugDisplay(),nq}")]
	[CompilationMapping(SourceConstructFlags.SumType)]
	public sealed class OrderFullBoardMessage : IEquatable<OrderFullBoardMessage>, IStructuralEquatable, IComparable<OrderFullBoardMessage>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// Read-only, so a message cannot change after it is built and its hash stays stable.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly int _rowIndex;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly bool _anim;

		/// <summary>
		/// Public constructor for the only case. Both values are stored unchanged; the index is not
		/// checked against any board size.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
		public static OrderFullBoardMessage NewOFMJumpTo(int _rowIndex, bool _anim)
		{
			return new OrderFullBoardMessage(_rowIndex, _anim);
		}

		[DebuggerNonUserCode]
		internal OrderFullBoardMessage(int _rowIndex, bool _anim)
		{
			this._rowIndex = _rowIndex;
			this._anim = _anim;
		}

		[CompilationMapping(SourceConstructFlags.Field, 0, 0)]
		[DebuggerNonUserCode]
		public int rowIndex
		{
			[DebuggerNonUserCode]
			get
			{
				return this._rowIndex;
			}
		}

		[CompilationMapping(SourceConstructFlags.Field, 0, 1)]
		[DebuggerNonUserCode]
		public bool anim
		{
			[DebuggerNonUserCode]
			get
			{
				return this._anim;
			}
		}

		/// <summary>
		/// Constant 0 because only one case exists. Code that branches on Tag sees only this value.
		/// </summary>
		[DebuggerNonUserCode]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Tag
		{
			[DebuggerNonUserCode]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Text shown in the debugger, via DebuggerDisplay: the same structured printing as
		/// ToString but with the "%+0.8A" format.
		/// </summary>
		[DebuggerNonUserCode]
		[SpecialName]
		internal object __DebugDisplay()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderFullBoardMessage, string>>(new PrintfFormat<FSharpFunc<OrderFullBoardMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		public override string ToString()
		{
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderFullBoardMessage, string>>(new PrintfFormat<FSharpFunc<OrderFullBoardMessage, string>, Unit, string, string, OrderFullBoardMessage>("%+A")).Invoke(this);
		}

		/// <summary>
		/// Orders by rowIndex, then by anim, where false sorts before true. For example, JumpTo(3,
		/// true) against JumpTo(3, false) ties on the index and returns a positive value from
		/// bool.CompareTo.
		/// </summary>
		public int CompareTo(OrderFullBoardMessage obj)
		{
			if (obj == null)
			{
				return 1;
			}
			int num = this._rowIndex.CompareTo(obj._rowIndex);
			if (num != 0)
			{
				return num;
			}
			return this._anim.CompareTo(obj._anim);
		}

		public int CompareTo(object obj)
		{
			return this.CompareTo((OrderFullBoardMessage)obj);
		}

		/// <summary>
		/// The comparer argument is ignored, since both fields are primitives compared directly.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp)
		{
			OrderFullBoardMessage orderFullBoardMessage = (OrderFullBoardMessage)obj;
			if (orderFullBoardMessage == null)
			{
				return 1;
			}
			int num = this._rowIndex.CompareTo(orderFullBoardMessage._rowIndex);
			if (num != 0)
			{
				return num;
			}
			return this._anim.CompareTo(orderFullBoardMessage._anim);
		}

		/// <summary>
		/// Folds anim as 0 or 1 first, then rowIndex. With anim true the first step gives the
		/// constant plus 1, and rowIndex is then added to that value's shifted terms plus the
		/// constant. The comparer argument is not used.
		/// </summary>
		public int GetHashCode(System.Collections.IEqualityComparer comp)
		{
			int num = 0;
			num = -1640531527 + ((this._anim ? 1 : 0) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (this._rowIndex + ((num << 6) + (num >> 2)));
			return num;
		}

		override public int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		public bool Equals(object obj, System.Collections.IEqualityComparer comp)
		{
			OrderFullBoardMessage orderFullBoardMessage = obj as OrderFullBoardMessage;
			if (orderFullBoardMessage == null)
			{
				return false;
			}
			// Direct field comparison, matching the fields used by GetHashCode, so equal messages
			// hash alike.
			return this._rowIndex == orderFullBoardMessage._rowIndex && this._anim == orderFullBoardMessage._anim;
		}

		public bool Equals(OrderFullBoardMessage obj)
		{
			if (obj == null)
			{
				return false;
			}
			return this._rowIndex == obj._rowIndex && this._anim == obj._anim;
		}

		override public bool Equals(object obj)
		{
			return (obj is OrderFullBoardMessage) ? this.Equals((OrderFullBoardMessage)obj) : false;
		}
	}

}
