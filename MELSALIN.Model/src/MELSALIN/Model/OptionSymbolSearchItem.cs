/*
 * Holds one option symbol found by a search as five immutable values, with structural equality,
 * hashing and ordering. Equality compares symbol, name, strike price, put/call text and ATM flag
 * in that order. The hash mixes the same five values, so equal items hash alike and can serve as
 * dictionary or set keys. Ordering handles null first and leaves the comparison of two items to
 * helpers in SymbolSearchUtil.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
	[Serializable]
	public sealed class OptionSymbolSearchItem : IEquatable<OptionSymbolSearchItem>, System.Collections.IStructuralEquatable, IComparable<OptionSymbolSearchItem>, IComparable, System.Collections.IStructuralComparable {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly string SymbolText;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly string SymbolNameText;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly decimal StrikePriceValue;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly string PutCallText;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal readonly bool AtmFlag;
		[CompilationMapping(SourceConstructFlags.Field, 0)]
		public string Symbol {
			get { return this.SymbolText; }
		}

		[CompilationMapping(SourceConstructFlags.Field, 1)]
		public string SymbolName {
			get { return this.SymbolNameText; }
		}

		[CompilationMapping(SourceConstructFlags.Field, 2)]
		public decimal StrikePrice {
			get { return this.StrikePriceValue; }
		}

		[CompilationMapping(SourceConstructFlags.Field, 3)]
		public string PutCall {
			get { return this.PutCallText; }
		}

		[CompilationMapping(SourceConstructFlags.Field, 4)]
		public bool ATM {
			get { return this.AtmFlag; }
		}

		public OptionSymbolSearchItem(string symbol, string symbolName, decimal strikePrice, string putCall, bool aTM) {
			this.SymbolText = symbol;
			this.SymbolNameText = symbolName;
			this.StrikePriceValue = strikePrice;
			this.PutCallText = putCall;
			this.AtmFlag = aTM;
		}

		public override string ToString() {
			// Uses F# structured printf formatting with "%+A" rather than a hand-built string.
			return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<OptionSymbolSearchItem, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<OptionSymbolSearchItem, string>, Microsoft.FSharp.Core.Unit, string, string, OptionSymbolSearchItem>("%+A")).Invoke(this);
		}

		public int CompareTo(OptionSymbolSearchItem obj) {
			if (this == null) {
				if (obj == null) {
					return 0;
				}
				else {
					return -1;
				}
			}
			else {
				if (obj == null) {
					// A non-null item sorts after null.
					return 1;
				}
				else {
					return Trading.Orders.SymbolSearchUtil.CompareOptionItemsWithUnit(this, obj, null);
				}
			}
		}

		public int CompareTo(object obj) {
			// The cast throws InvalidCastException for an argument of another type. A null
			// argument casts to null and gives 1.
			return this.CompareTo((OptionSymbolSearchItem)obj);
		}

		/// <summary>
		/// Serves structural comparison; the IComparer passed in is not handed to the helper, which
		/// gets null.
		/// </summary>
		public int CompareTo(object obj, System.Collections.IComparer comp) {
			var otherObj = (OptionSymbolSearchItem)(obj);
			if (this == null) {
				if (otherObj == null) {
					return 0;
				}
				else {
					return -1;
				}
			}
			else {
				if (otherObj == null) {
					return 1;
				}
				else {
					return Trading.Orders.SymbolSearchUtil.CompareOptionItems(this, otherObj, null);
				}
			}
		}

		public int GetHashCode(System.Collections.IEqualityComparer comp) {
			if (this == null) {
				return 0;
			}
			else {
				var hashedValue = 0;
				// Each step computes h = constant + (fieldHash + (h << 6) + (h >> 2)), starting
				// from 0 with the ATM flag and ending with the symbol. With ATM true, the first
				// step gives the constant plus 1, since both shifts of 0 are 0.
				hashedValue = -1640531527 + (((this.AtmFlag ? (1) : (0))) + ((hashedValue<<6) + (hashedValue>>2)));
				// A null string adds 0, so items with null text still hash.
				hashedValue = -1640531527 + ((((this.PutCallText)!=null? ((this.PutCallText).GetHashCode()) : 0)) + ((hashedValue<<6) + (hashedValue>>2)));
				// Only the strike price is hashed through comp, so the comparer passed in affects
				// only this step.
				hashedValue = -1640531527 + ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.StrikePriceValue)) + ((hashedValue<<6) + (hashedValue>>2)));
				hashedValue = -1640531527 + ((((this.SymbolNameText)!=null? ((this.SymbolNameText).GetHashCode()) : 0)) + ((hashedValue<<6) + (hashedValue>>2)));
				hashedValue = -1640531527 + ((((this.SymbolText)!=null? ((this.SymbolText).GetHashCode()) : 0)) + ((hashedValue<<6) + (hashedValue>>2)));
				return hashedValue;
			}
		}

		public sealed override int GetHashCode() {
			// Uses F#'s generic equality comparer for the strike price step.
			return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
		}

		public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
			if (this == null) {
				return (obj == null);
			}
			// An object of another type, or null, is unequal. comp is not used by the field tests
			// below.
			var other = obj as OptionSymbolSearchItem;
			if (other != null) {
				// Static string.Equals compares ordinally and treats two nulls as equal.
				if (string.Equals(this.SymbolText, other.SymbolText)) {
					if (string.Equals(this.SymbolNameText, other.SymbolNameText)) {
						// Decimal == compares by value, so 1.0 and 1.00 count as equal.
						if ((this.StrikePriceValue==other.StrikePriceValue)) {
							if (string.Equals(this.PutCallText, other.PutCallText)) {
								return this.AtmFlag==other.AtmFlag;
							}
							else {
								return false;
							}
						}
						else {
							return false;
						}
					}
					else {
						return false;
					}
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}

		public bool Equals(OptionSymbolSearchItem obj) {
			if (this == null) {
				return (obj == null);
			}
			else {
				if (obj == null) {
					return false;
				}
				else {
					if (string.Equals(this.SymbolText, obj.SymbolText)) {
						if (string.Equals(this.SymbolNameText, obj.SymbolNameText)) {
							if ((this.StrikePriceValue==obj.StrikePriceValue)) {
								if (string.Equals(this.PutCallText, obj.PutCallText)) {
									return this.AtmFlag==obj.AtmFlag;
								}
								else {
									return false;
								}
							}
							else {
								return false;
							}
						}
						else {
							return false;
						}
					}
					else {
						return false;
					}
				}
			}
		}

		public sealed override bool Equals(object obj) {
			// Any non-item argument, including null, is unequal; otherwise the typed overload
			// decides.
			var other = obj as OptionSymbolSearchItem;
			if (other != null) {
				return this.Equals(other);
			}
			else {
				return false;
			}
		}
	}
}
