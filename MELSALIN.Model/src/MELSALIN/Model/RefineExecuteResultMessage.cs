/*
 * Immutable record of a refine choice: four product-kind flags, a symbol, a sort item and order,
 * an account type and a side as a plain int. The constructor stores the values once and the
 * read-only properties expose them. Ordering compares stockSelected first and hands ties to
 * PositionListHelpers; equality and hashing are delegated to helpers there as well, and ToString
 * prints the record with F#'s structured format.
 */
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using MELSALIN;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Model.BaseDef;
using Trading.Orders;

[assembly: System.Reflection.AssemblyVersionAttribute("1.0.0.0")]

namespace MELSALIN.Model
{
	[System.Serializable]
	public sealed class RefineExecuteResultMessage
       : IEquatable<RefineExecuteResultMessage>, System.Collections.IStructuralEquatable, IComparable<RefineExecuteResultMessage>, System.IComparable, System.Collections.IStructuralComparable
	{
		/// <summary>
		/// No setters exist, so these keep their constructor values for the object's life.
		/// </summary>
		internal bool stockSelected;
		internal bool marginSelected;
		internal bool futureSelected;
		internal bool optionSelected;
		internal string selectedSymbol;
		internal SortItem sortItem;
		internal SortOrder sortOrder;
		internal AccountType accountType;
		/// <summary>
		/// Kept as an int with no conversion to an enum.
		/// </summary>
		internal int side;

		public bool selStock
		{
			get
			{
				return stockSelected;
			}
		}

		public bool selMaergin
		{
			get
			{
				return marginSelected;
			}
		}

		public bool selFuture
		{
			get
			{
				return futureSelected;
			}
		}

		public bool selOption
		{
			get
			{
				return optionSelected;
			}
		}

		public string selSymbol
		{
			get
			{
				return selectedSymbol;
			}
		}

		public SortItem selSortItem
		{
			get
			{
				return sortItem;
			}
		}

		public SortOrder selSortOrder
		{
			get
			{
				return sortOrder;
			}
		}

		public AccountType selAccType
		{
			get
			{
				return accountType;
			}
		}

		public int selSide
		{
			get
			{
				return side;
			}
		}

		public override string ToString()
		{
			// %+A prints every field by name in F# record style.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RefineExecuteResultMessage, string>>((Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RefineExecuteResultMessage, string>, Unit, string, string>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<RefineExecuteResultMessage, string>, Microsoft.FSharp.Core.Unit, string, string, RefineExecuteResultMessage>("%+A")).Invoke(this);
		}

		public RefineExecuteResultMessage(bool selStock, bool selMaergin, bool selFuture, bool selOption, string selSymbol, SortItem selSortItem, SortOrder selSortOrder, AccountType selAccType, int selSide)
		{
			stockSelected = selStock;
			marginSelected = selMaergin;
			futureSelected = selFuture;
			optionSelected = selOption;
			selectedSymbol = selSymbol;
			sortItem = selSortItem;
			sortOrder = selSortOrder;
			accountType = selAccType;
			side = selSide;
		}

		/// <summary>
		/// Ordering: a non-null value sorts after null. Otherwise stockSelected decides first,
		/// false before true (false against true gives a negative result); on a tie the rest of the
		/// comparison is left to CompareFlagsThenName.
		/// </summary>
		public int CompareTo(RefineExecuteResultMessage obj)
		{
			int result;
			if (this != null)
			{
				if (obj != null)
				{
					int num = global::System.Collections.Generic.Comparer<bool>.Default.Compare(stockSelected, obj.stockSelected);
					if (num < 0)
					{
						result = num;
						return result;
					}
					if (num > 0)
					{
						result = num;
						return result;
					}
					result = PositionListHelpers.CompareFlagsThenName(this, obj, null);
					return result;
				}
				else
				{
					result = 1;
				}
			}
			else if (obj != null)
			{
				result = -1;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public int CompareTo(object obj)
		{
			// The cast throws for an object of another type; null passes through and yields 1.
			return CompareTo((RefineExecuteResultMessage)obj);
		}

		/// <summary>
		/// Same steps as the typed overload, but ties go to CompareFlagsThenNameCopy.
		/// </summary>
		public int CompareTo(object obj, global::System.Collections.IComparer comp)
		{
			RefineExecuteResultMessage refineExecuteResultMessage = (RefineExecuteResultMessage)obj;
			int result;
			if (this != null)
			{
				if ((RefineExecuteResultMessage)obj != null)
				{
					int num = global::System.Collections.Generic.Comparer<bool>.Default.Compare(stockSelected, refineExecuteResultMessage.stockSelected);
					if (num < 0)
					{
						result = num;
						return result;
					}
					if (num > 0)
					{
						result = num;
						return result;
					}
					result = PositionListHelpers.CompareFlagsThenNameCopy(this, refineExecuteResultMessage, null);
					return result;
				}
				else
				{
					result = 1;
				}
			}
			else if ((RefineExecuteResultMessage)obj != null)
			{
				result = -1;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public int GetHashCode(global::System.Collections.IEqualityComparer comp)
		{
			int result;
			if (this != null)
			{
				// The hash comes wholly from HashRefineResult, which has to stay consistent with
				// the Equals helpers.
				result = PositionListHelpers.HashRefineResult(this, null);
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public sealed override int GetHashCode()
		{
			// Uses F#'s generic equality comparer, so both hash overloads give the same value.
			return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// An object of another type or null gives false; a matching type is compared by
		/// EqualsRefineResult.
		/// </summary>
		public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
		{
			bool result;
			if (this != null)
			{
				RefineExecuteResultMessage refineExecuteResultMessage = obj as RefineExecuteResultMessage;
				if (refineExecuteResultMessage != null)
				{
					result = PositionListHelpers.EqualsRefineResult(this, refineExecuteResultMessage, null);
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = (obj == null);
			}
			return result;
		}

		public bool Equals(RefineExecuteResultMessage obj)
		{
			bool result;
			if (this != null)
			{
				// obj may be null here; EqualsRefineResultNullable receives it as is.
				result = PositionListHelpers.EqualsRefineResultNullable(this, obj, null);
			}
			else
			{
				result = (obj == null);
			}
			return result;
		}

		public sealed override bool Equals(object obj)
		{
			// Null and objects of other types give false; otherwise the typed Equals decides.
			RefineExecuteResultMessage refineExecuteResultMessage = obj as RefineExecuteResultMessage;
			bool result;
			if (refineExecuteResultMessage != null)
			{
				result = Equals(refineExecuteResultMessage);
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
