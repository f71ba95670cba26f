/*
 * Defines three market-data records: a price snapshot with optional open, high, low, close, bid,
 * ask, volume and SP values, a symbol registration entry, and a tick-size band. Each is marked as
 * an F# record, so F# code sees its fields as named record fields in constructor order. Every
 * record takes all its values in one constructor and exposes them publicly only through getters.
 * Each type offers two kinds of equality, ordering and hashing: plain overloads that use the F#
 * generic comparer, and structural overloads that take an IEqualityComparer or IComparer from the
 * caller. Parts of the ordering, equality and hashing for the first two records are handed to
 * ComparisonHelpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Trading.Orders;

namespace MELSALIN.Model.CommonType {
    #region	1.SymbolInfoPriceOHLC - Record  ① Class

    /// <summary>
    /// 종목의 OHLC + 가격정보를 Composite Record
    /// </summary>
    [Serializable]
    [CompilationMapping( SourceConstructFlags.RecordType )]
    public sealed class SymbolInfoPriceOHLC :
        IEquatable<SymbolInfoPriceOHLC>,
        IStructuralEquatable,
        IComparable<SymbolInfoPriceOHLC>,
        IComparable,
        IStructuralComparable {
        /// <summary>
        /// The base price snapshot. It is the first key for ordering and equality, and the last
        /// value folded into the hash.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal SymbolInfoPrice PriceSnapshot;
        /// <summary>
        /// This field and the eight option fields after it may each be absent. FSharpOption None is
        /// null at runtime, so read them through the F# option helpers or a null test rather than
        /// by dereferencing them directly.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> OpenValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> HighValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> LowValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> ClosingValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> BidValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> AskValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> BidVolumeValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> AskVolumeValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> SpValue;

        /// <summary>
        /// The index in each CompilationMapping attribute fixes the record field order from 0 to 9.
        /// It matches the constructor parameter order, so reordering either one changes how F# code
        /// sees the record.
        /// </summary>
        [CompilationMapping( SourceConstructFlags.Field, 0 )]
        public SymbolInfoPrice Price {
            get { return this.PriceSnapshot; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 1 )]
        public FSharpOption<decimal> OpenPriceOpt {
            get { return this.OpenValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 2 )]
        public FSharpOption<decimal> HighPriceOpt {
            get { return this.HighValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 3 )]
        public FSharpOption<decimal> LowPriceOpt {
            get { return this.LowValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 4 )]
        public FSharpOption<decimal> ClosingPriceOpt {
            get { return this.ClosingValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 5 )]
        public FSharpOption<decimal> BidPriceOpt {
            get { return this.BidValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 6 )]
        public FSharpOption<decimal> AskPriceOpt {
            get { return this.AskValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 7 )]
        public FSharpOption<decimal> BidVolumeOpt {
            get { return this.BidVolumeValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 8 )]
        public FSharpOption<decimal> AskVolumeOpt {
            get { return this.AskVolumeValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 9 )]
        public FSharpOption<decimal> SPOpt {
            get { return this.SpValue; }
        }

        /// <summary>
        /// Stores each argument as given, with no range or consistency checks. A null option
        /// argument becomes None, and a high below the low is accepted.
        /// </summary>
        public SymbolInfoPriceOHLC( SymbolInfoPrice price, FSharpOption<decimal> openPriceOpt, FSharpOption<decimal> highPriceOpt, FSharpOption<decimal> lowPriceOpt, FSharpOption<decimal> closingPriceOpt, FSharpOption<decimal> bidPriceOpt, FSharpOption<decimal> askPriceOpt, FSharpOption<decimal> bidVolumeOpt, FSharpOption<decimal> askVolumeOpt, FSharpOption<decimal> sPOpt ) {
            this.PriceSnapshot = price;
            this.OpenValue = openPriceOpt;
            this.HighValue = highPriceOpt;
            this.LowValue = lowPriceOpt;
            this.ClosingValue = closingPriceOpt;
            this.BidValue = bidPriceOpt;
            this.AskValue = askPriceOpt;
            this.BidVolumeValue = bidVolumeOpt;
            this.AskVolumeValue = askVolumeOpt;
            this.SpValue = sPOpt;
        }

        /// <summary>
        /// Renders the whole record through F# structured "%+A" printf formatting. The text
        /// therefore follows the F# record layout rather than a hand-written format.
        /// </summary>
        public override String ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SymbolInfoPriceOHLC, string>>(( PrintfFormat<FSharpFunc<SymbolInfoPriceOHLC, string>, Unit, string, string, SymbolInfoPriceOHLC> ) new PrintfFormat<FSharpFunc<SymbolInfoPriceOHLC, string>, Unit, string, string, SymbolInfoPriceOHLC>( "%+A"
                )).Invoke( this )!;
        }

        /// <summary>
        /// Orders first by the price snapshot, using the F# generic comparer so that nested values
        /// compare with F# semantics. An argument of null sorts first: a non-null instance compared
        /// with null returns 1.
        /// </summary>
        public Int32 CompareTo( SymbolInfoPriceOHLC obj ) {
            if ( this != null ) {
                if ( obj != null ) {
                    int num;
                    var genericComparer = LanguagePrimitives.GenericComparer;
                    var symbolInfoPrice = this.PriceSnapshot;
                    var symbolInfoPrice2 = obj.PriceSnapshot;
                    num = symbolInfoPrice.CompareTo( symbolInfoPrice2, genericComparer );
                    // Only a negative price result returns at once. A zero or positive result is
                    // passed on as num to ComparisonHelpers.CompareOhlc, which produces the final
                    // result.
                    if ( num < 0 ) {
                        return num;
                    }
                    return ComparisonHelpers.CompareOhlc( this, obj, num, null );
                }
                return 1;
            }
            if ( obj != null ) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The cast throws InvalidCastException for an object of another type. A null argument
        /// reaches the typed overload as null and yields 1.
        /// </summary>
        public Int32 CompareTo( object obj ) {
            return this.CompareTo( ( SymbolInfoPriceOHLC ) obj );
        }

        /// <summary>
        /// Same flow as the typed overload, except that the caller's comparer is threaded into the
        /// price comparison and into ComparisonHelpers.CompareOhlcWith. Results can therefore
        /// differ from the plain CompareTo when a custom comparer is supplied.
        /// </summary>
        public Int32 CompareTo( object obj, IComparer comp ) {
            var option = ( SymbolInfoPriceOHLC ) obj;
            if ( this != null ) {
                if ( ( SymbolInfoPriceOHLC ) obj != null ) {
                    int num;
                    var symbolInfoPrice = this.PriceSnapshot;
                    var symbolInfoPrice2 = option.PriceSnapshot;
                    num = symbolInfoPrice.CompareTo( symbolInfoPrice2, comp );
                    if ( num < 0 ) {
                        return num;
                    }
                    return ComparisonHelpers.CompareOhlcWith( comp, this, option, num, null );
                }
                return 1;
            }

            if ( ( SymbolInfoPriceOHLC ) obj != null ) {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Folds the ten field hashes one at a time from SpValue back to PriceSnapshot. Each step
        /// computes num = -1640531527 + hash + (num &lt;&lt; 6) + (num &gt;&gt; 2). For example, if
        /// num is 4 before a step, the shift part is 256 + 1 = 257. The additions wrap around in an
        /// unchecked context instead of failing.
        /// </summary>
        public Int32 GetHashCode( IEqualityComparer comp ) {
            if ( this != null ) {
                var num = 0;
                // Starting from num = 0, the first step reduces to the constant plus the SP hash.
                // Changing the field order here changes every hash value, so hashed collections
                // built with the old values would no longer find their entries.
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.SpValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.AskVolumeValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.BidVolumeValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.AskValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.BidValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.ClosingValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.LowValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.HighValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.OpenValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                // The price snapshot is hashed with the same comparer, so hashing stays consistent
                // with the structural Equals, which also passes comp to the price.
                num = -1640531527 + ( this.PriceSnapshot.GetHashCode( comp ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                return num;
            }
            return 0;
        }

        /// <summary>
        /// The plain hash uses the F# generic equality comparer, so it agrees with the plain Equals
        /// overloads for the same field values.
        /// </summary>
        public sealed override Int32 GetHashCode() {
            return this.GetHashCode( LanguagePrimitives.GenericEqualityComparer );
        }

        /// <summary>
        /// Structural equality checks the price snapshot and the open value here using the caller's
        /// comparer. The remaining fields are left to ComparisonHelpers.EqualOhlc. An argument of
        /// another type, or null, gives false.
        /// </summary>
        public bool Equals( object obj, IEqualityComparer comp ) {
            if ( this != null ) {
                if ( obj is SymbolInfoPriceOHLC lightweightPriceInfo ) {
                    var symbolInfoPrice = this.PriceSnapshot;
                    var symbolInfoPrice2 = lightweightPriceInfo.PriceSnapshot;
                    if ( symbolInfoPrice.Equals( symbolInfoPrice2, comp ) ) {
                        if ( LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic( comp, this.OpenValue, lightweightPriceInfo.OpenValue ) ) {
                            return ComparisonHelpers.EqualOhlc( this, lightweightPriceInfo, comp, null );
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Compares all ten fields in declaration order and stops at the first mismatch. The
        /// generic equality helpers handle None, the null option value, on either side: two Nones
        /// are equal, and None never equals Some.
        /// </summary>
        public bool Equals( SymbolInfoPriceOHLC obj ) {
            if ( this != null ) {
                if ( obj != null ) {
                    if ( this.PriceSnapshot.Equals( obj.PriceSnapshot ) ) {
                        if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.OpenValue, obj.OpenValue ) ) {
                            if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.HighValue, obj.HighValue ) ) {
                                if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.LowValue, obj.LowValue ) ) {
                                    if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.ClosingValue, obj.ClosingValue ) ) {
                                        if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.BidValue, obj.BidValue ) ) {
                                            if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.AskValue, obj.AskValue ) ) {
                                                if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.BidVolumeValue, obj.BidVolumeValue ) ) {
                                                    if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.AskVolumeValue, obj.AskVolumeValue ) ) {
                                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.SpValue, obj.SpValue );
                                                    }
                                                    return false;
                                                }
                                                return false;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Any null or non-SymbolInfoPriceOHLC argument returns false before the typed comparison
        /// runs.
        /// </summary>
        public sealed override bool Equals( object obj ) {
            var lightweightPriceInfo = obj as SymbolInfoPriceOHLC;
            if ( lightweightPriceInfo != null ) {
                return this.Equals( lightweightPriceInfo );
            }
            return false;
        }
    }

    #endregion

    #region	2.RegisterItem - Record  ② Class

    /// <summary>
    /// 종목정보
    /// </summary>
    [Serializable]
    [CompilationMapping( SourceConstructFlags.RecordType )]
    public sealed class RegisterItem :
        IEquatable<RegisterItem>,
        IStructuralEquatable,
        IComparable<RegisterItem>,
        IComparable,
        IStructuralComparable {

        /// <summary>
        /// The security type is the first sort key; its enum ordering decides ordering before any
        /// string is looked at.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal BaseDef.SecT SecurityTypeValue;
        /// <summary>
        /// This string and the other string fields may be null. The equality code uses
        /// string.Equals, which treats two nulls as equal and null against text as unequal.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal String SymbolText;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal String SymbolCodeText;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal String SymbolNameText;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal BaseDef.ExchangeCode ExchangeValue;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal String ExchangeNameText;

        /// <summary>
        /// The record field indices 0 to 5 match the constructor parameter order.
        /// </summary>
        [CompilationMapping( SourceConstructFlags.Field, 0 )]
        public BaseDef.SecT SecT => this.SecurityTypeValue; // 증권 거래구분

        [CompilationMapping( SourceConstructFlags.Field, 1 )]
        public String Symbol => this.SymbolText;

        [CompilationMapping( SourceConstructFlags.Field, 2 )]
        public String SymbolCode => this.SymbolCodeText;

        [CompilationMapping( SourceConstructFlags.Field, 3 )]
        public String SymbolName => this.SymbolNameText;

        [CompilationMapping( SourceConstructFlags.Field, 4 )]
        public BaseDef.ExchangeCode Exchange => this.ExchangeValue;

        [CompilationMapping( SourceConstructFlags.Field, 5 )]
        public String ExchangeName => this.ExchangeNameText;

        /// <summary>
        /// Stores the six values as given, with no checks on the strings' contents or nullness.
        /// </summary>
        public RegisterItem( BaseDef.SecT secT, String symbol, String symbolCode, String symbolName, BaseDef.ExchangeCode exchange, String exchangeName ) {
            this.SecurityTypeValue = secT;
            this.SymbolText = symbol;
            this.SymbolCodeText = symbolCode;
            this.SymbolNameText = symbolName;
            this.ExchangeValue = exchange;
            this.ExchangeNameText = exchangeName;
        }

        /// <summary>
        /// Produces the F# structured "%+A" text of the record.
        /// </summary>
        public override String ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RegisterItem, String>>(( PrintfFormat<FSharpFunc<RegisterItem, string>, Unit, string, string, RegisterItem> ) new PrintfFormat<FSharpFunc<RegisterItem, String>, Unit, string, string, RegisterItem>( "%+A" )).Invoke( this )!;
        }

        /// <summary>
        /// Compares the security type with an explicit three-way test. For example, if this value's
        /// enum is below the other's, the result is -1 at once. Only equal security types continue
        /// to ComparisonHelpers.CompareRegisterItem.
        /// </summary>
        public Int32 CompareTo( RegisterItem obj )
        {
            if ( this != null ) {
                if ( obj != null ) {
                    int num;
                    var genericComparer = LanguagePrimitives.GenericComparer;
                    var secT = this.SecurityTypeValue;
                    var secT2 = obj.SecurityTypeValue;

                    int num2;
                    if ( secT < secT2 ) {
                        num2 = -1;
                    } else if ( secT > secT2 ) {
                        num2 = 1;
                    } else {
                        num2 = 0;
                    }
                    num = num2;
                    // Both the negative and positive branches return the same num. Only a tie of 0
                    // falls through to the helper.
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }
                    return ComparisonHelpers.CompareRegisterItem( this, obj, null );
                }
                return 1;
            }
            if ( obj != null ) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The cast throws for a non-RegisterItem argument, and null reaches the typed overload as
        /// null.
        /// </summary>
        public Int32 CompareTo( object obj ) {
            return this.CompareTo( ( RegisterItem ) obj );
        }

        /// <summary>
        /// The enum step compares the underlying values directly whatever comparer is passed. On a
        /// tie, ComparisonHelpers.CompareRegisterItemDirect decides the result, and the comparer is
        /// not handed to it.
        /// </summary>
        public Int32 CompareTo( object obj, IComparer comp ) {
            var option = ( RegisterItem ) obj;
            if ( this != null ) {
                if ( ( RegisterItem ) obj != null ) {
                    int num;
                    var secT = this.SecurityTypeValue;
                    var secT2 = option.SecurityTypeValue;

                    int num2;
                    if ( secT < secT2 ) {
                        num2 = -1;
                    } else if ( secT > secT2 ) {
                        num2 = 1;
                    } else {
                        num2 = 0;
                    }
                    num = num2;
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }
                    return ComparisonHelpers.CompareRegisterItemDirect( this, option, null );
                }
                return 1;
            }
            if ( ( RegisterItem ) obj != null ) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash comes from ComparisonHelpers.HashRegisterItem. comp is not forwarded, so the
        /// result is the same for any comparer passed.
        /// </summary>
        public Int32 GetHashCode( IEqualityComparer comp ) {
            if ( this != null ) {
                return ComparisonHelpers.HashRegisterItem( this, null );
            }
            return 0;
        }

        /// <summary>
        /// Routes the plain hash through the structural overload with the F# generic equality
        /// comparer.
        /// </summary>
        public sealed override Int32 GetHashCode() {
            return this.GetHashCode( LanguagePrimitives.GenericEqualityComparer );
        }

        /// <summary>
        /// All six fields must match in declaration order. The strings are compared ordinally and
        /// case-sensitively, so "abc" and "ABC" differ. The comp argument takes no part in the
        /// result.
        /// </summary>
        public Boolean Equals( object obj, IEqualityComparer comp ) {
            if ( this != null ) {
                if ( obj is RegisterItem register ) {
                    if ( this.SecurityTypeValue == register.SecurityTypeValue ) { // 증권거래구분
                        if ( string.Equals( this.SymbolText, register.SymbolText ) ) {// 심볼
                            if ( string.Equals( this.SymbolCodeText, register.SymbolCodeText ) ) {// 심볼코드
                                if ( string.Equals( this.SymbolNameText, register.SymbolNameText ) ) {// 심볼명
                                    if ( this.ExchangeValue == register.ExchangeValue ) {// 거래소
                                        return string.Equals( this.ExchangeNameText, register.ExchangeNameText ); // 거래소명
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Same field-by-field chain as the structural overload. A null argument gives false.
        /// </summary>
        public bool Equals( RegisterItem obj ) {
            if ( this != null ) {
                if ( obj != null ) {
                    if ( this.SecurityTypeValue == obj.SecurityTypeValue ) {
                        if ( string.Equals( this.SymbolText, obj.SymbolText ) ) {
                            if ( string.Equals( this.SymbolCodeText, obj.SymbolCodeText ) ) {
                                if ( string.Equals( this.SymbolNameText, obj.SymbolNameText ) ) {
                                    if ( this.ExchangeValue == obj.ExchangeValue ) {
                                        return string.Equals( this.ExchangeNameText, obj.ExchangeNameText );
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// A null or other-typed argument returns false.
        /// </summary>
        public sealed override Boolean Equals( object obj ) {
            var register = obj as RegisterItem;
            if ( register != null ) {
                return this.Equals( register );
            }
            return false;
        }
    }

    #endregion

    #region	3.TickSizeInfo - Record  ③ Class

    /// <summary>
    /// 호가 TickSize 정보
    /// </summary>
    [Serializable]
    [CompilationMapping( SourceConstructFlags.RecordType )]
    public sealed class TickSizeInfo :
        IEquatable<TickSizeInfo>,
        IStructuralEquatable,
        IComparable<TickSizeInfo>,
        IComparable,
        IStructuralComparable {
        /// <summary>
        /// The lower bound is optional. Under the F# generic comparer used in CompareTo, None sorts
        /// before any Some value.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> LowerValue;
        /// <summary>
        /// The upper bound is optional in the same way as the lower bound.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal FSharpOption<decimal> UpperValue;
        /// <summary>
        /// The unit is always present, unlike the two bounds.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        internal decimal UnitValue;

        [CompilationMapping( SourceConstructFlags.Field, 0 )]
        public FSharpOption<decimal> Lower {
            get { return this.LowerValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 1 )]
        public FSharpOption<decimal> Upper {
            get { return this.UpperValue; }
        }

        [CompilationMapping( SourceConstructFlags.Field, 2 )]
        public decimal Unit {
            get { return this.UnitValue; }
        }

        /// <summary>
        /// Stores the bounds and unit as given. Nothing checks that lower is at most upper or that
        /// the unit is positive.
        /// </summary>
        public TickSizeInfo( FSharpOption<decimal> lower, FSharpOption<decimal> upper, decimal unit ) {
            this.LowerValue = lower;
            this.UpperValue = upper;
            this.UnitValue = unit;
        }

        /// <summary>
        /// Produces the F# structured "%+A" text of the record.
        /// </summary>
        public override String ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TickSizeInfo, string>>(( PrintfFormat<FSharpFunc<TickSizeInfo, string>, Microsoft.FSharp.Core.Unit, string, string, TickSizeInfo> ) new PrintfFormat<FSharpFunc<TickSizeInfo, string>, Microsoft.FSharp.Core.Unit, string, string, TickSizeInfo>( "%+A"
                )).Invoke( this )!;
        }

        /// <summary>
        /// Orders by Lower, then Upper, then Unit. For example, a record with Lower None sorts
        /// before one with Lower Some 1000, whatever their other fields. Two records with the same
        /// bounds are ordered by Unit alone.
        /// </summary>
        public Int32 CompareTo( TickSizeInfo obj ) {
            if ( this != null ) {
                if ( obj != null ) {
                    var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic( LanguagePrimitives.GenericComparer, this.LowerValue, obj.LowerValue );
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }

                    // Reached only when the lower bounds tie. The upper bound is the second sort
                    // key.
                    num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic( LanguagePrimitives.GenericComparer, this.UpperValue, obj.UpperValue );
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }
                    var genericComparer = LanguagePrimitives.GenericComparer;
                    // decimal.Compare compares numeric value, not scale, so units 0.5m and 0.50m
                    // give 0.
                    return decimal.Compare( this.UnitValue, obj.UnitValue );
                }
                return 1;
            }
            if ( obj != null ) {
                return -1;
            }
            return 0;
        }

        public Int32 CompareTo( object obj ) {
            return this.CompareTo( ( TickSizeInfo ) obj );
        }

        /// <summary>
        /// Same three keys as the typed overload, but the two option comparisons use the caller's
        /// comparer. The Unit step always uses decimal.Compare.
        /// </summary>
        public Int32 CompareTo( object obj, IComparer comp ) {
            var option = ( TickSizeInfo ) obj;
            if ( this != null ) {
                if ( ( TickSizeInfo ) obj != null ) {
                    var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic( comp, this.LowerValue, option.LowerValue );
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }

                    num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic( comp, this.UpperValue, option.UpperValue );
                    if ( num < 0 ) {
                        return num;
                    }

                    if ( num > 0 ) {
                        return num;
                    }
                    return decimal.Compare( this.UnitValue, option.UnitValue );
                }
                return 1;
            }
            if ( ( TickSizeInfo ) obj != null ) {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Folds the hashes of Unit, then Upper, then Lower, with the same mixing step as the price
        /// record. For example, the first step gives the constant plus the Unit hash, because num
        /// starts at 0.
        /// </summary>
        public Int32 GetHashCode( IEqualityComparer comp ) {
            if ( this != null ) {
                var num = 0;
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.UnitValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.UpperValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                num = -1640531527 + ( LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic( comp, this.LowerValue ) + ( ( num << 6 ) + ( num >> 2 ) ) );
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Routes through the structural overload with the F# generic equality comparer.
        /// </summary>
        public sealed override Int32 GetHashCode() {
            return this.GetHashCode( LanguagePrimitives.GenericEqualityComparer );
        }

        /// <summary>
        /// The bounds are compared with the caller's comparer, and the unit with decimal ==. Values
        /// of equal amount but different scale, such as 1.0m and 1.00m, count as equal.
        /// </summary>
        public bool Equals( object obj, IEqualityComparer comp ) {
            if ( this != null ) {
                if ( obj is TickSizeInfo tickSizeInfo ) {
                    if ( LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic( comp, this.LowerValue, tickSizeInfo.LowerValue ) ) {
                        if ( LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic( comp, this.UpperValue, tickSizeInfo.UpperValue ) ) {
                            return this.UnitValue == tickSizeInfo.UnitValue;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Checks Lower, then Upper, then Unit. Two None bounds are equal, and None never equals
        /// Some.
        /// </summary>
        public bool Equals( TickSizeInfo obj ) {
            if ( this != null ) {
                if ( obj != null ) {
                    if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.LowerValue, obj.LowerValue ) ) {
                        if ( LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic( this.UpperValue, obj.UpperValue ) ) {
                            return this.UnitValue == obj.UnitValue;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// A null or other-typed argument returns false without calling the typed overload.
        /// </summary>
        public sealed override bool Equals( object obj ) {
            var tickSizeInfo = obj as TickSizeInfo;
            if ( tickSizeInfo != null ) {
                return this.Equals( tickSizeInfo );
            }
            return false;
        }
    }
    #endregion


}
