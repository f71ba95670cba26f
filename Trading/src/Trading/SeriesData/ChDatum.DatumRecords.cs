/*
 * Defines two immutable market-data records: ChDatum for bars with open, high, low, close, volume,
 * VWAP and margin figures, and TickDatum for single trades with price, volume and VWAP. Each is
 * filled once by its constructor and read through properties whose mapping attributes number the
 * fields in declaration order. Both implement equality, hashing and ordering the way F# records
 * do, checking datumTime first, then realTime, then datumType, and only then the remaining values.
 * The overloads that take a comparer run the same steps with the supplied comparer. ChDatum hands
 * the value part of these checks to DatumComparers, while TickDatum does part of its hashing and
 * equality inline.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.FSharp.Core;

using App.Charting;

/// FSharp-like record
namespace Trading.SeriesData {
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ChDatum
                : IEquatable<ChDatum> //equatable - ok
                , System.Collections.IStructuralEquatable // equatable struct
                , IComparable<ChDatum> // comparable
                , IComparable // comparable any
                , System.Collections.IStructuralComparable
{
  // constructor
  public ChDatum(
         DateTime datumTime,
         DateTime realTime,
         DatumType datumType,
         double open,
         double high,
         double low,
         double close,
         double volume,
         double vwap,
         double marginBuying,
         double marginSelling
     ){
    // Fields are assigned only here and the properties have no setters, so outside this assembly a
    // ChDatum cannot change after construction.
    this.datumTime = datumTime;
    this.realTime = realTime;
    this.datumType = datumType;

    this.open = open;
    this.high = high;
    this.low = low;
    this.close = close;
    this.volume = volume;
    this.vwap = vwap;
    this.marginBuying = marginBuying;
    this.marginSelling = marginSelling;
  }

  internal DateTime datumTime;
  internal DateTime realTime;
  internal DatumType datumType;
  internal double open;
  internal double high;
  internal double low;
  internal double close;
  internal double volume;
  internal double vwap;
  internal double marginBuying;
  internal double marginSelling;

  /// <summary>
  /// The number in each mapping attribute is the field's position in the record, 0 to 10, matching
  /// the constructor parameter order.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public DateTime DatumTime {get{ return this.datumTime; }}
  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public DateTime RealTime { get { return this.realTime; }}
  [CompilationMapping(SourceConstructFlags.Field, 2)]
  public DatumType DatumType { get { return this.datumType; }}
  [CompilationMapping(SourceConstructFlags.Field, 3)]
  public double Open { get { return this.open; }}
  [CompilationMapping(SourceConstructFlags.Field, 4)]
  public double High { get { return this.high; }}
  [CompilationMapping(SourceConstructFlags.Field, 5)]
  public double Low { get { return this.low; }}
  [CompilationMapping(SourceConstructFlags.Field, 6)]
  public double Close { get { return this.close; }}
  [CompilationMapping(SourceConstructFlags.Field, 7)]
  public double Volume { get { return this.volume; }}
  [CompilationMapping(SourceConstructFlags.Field, 8)]
  public double Vwap { get { return this.vwap; }}
  [CompilationMapping(SourceConstructFlags.Field, 9)]
  public double MarginBuying { get { return this.marginBuying; }}
  [CompilationMapping(SourceConstructFlags.Field, 10)]
  public double MarginSelling { get { return this.marginSelling; }}

  #region auto generated

  /// <summary>
  /// Ordering is lexicographic: an earlier datumTime sorts first whatever the other fields hold,
  /// realTime breaks ties, and then datumType by its integer value. Only ties on all three reach
  /// DatumComparers.
  /// </summary>
  public int CompareTo(ChDatum obj) {
    if (this == null) {
      return obj == null ? 0 : -1;
    }
    else {
      if ((object)obj != null) {
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(LanguagePrimitives.GenericComparer, this.datumTime, obj.datumTime);
        if (num != 0) {
          return num;
        }
        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(LanguagePrimitives.GenericComparer, this.realTime, obj.realTime);
        if (num2 != 0) {
          return num2;
        }
        int num3 = ((int)this.datumType).CompareTo((int)obj.datumType);
        if (num3 != 0) {
          return num3;
        }
        return DatumComparers.CompareChDatumFull(this, obj, null);
      }
      // Any non-null datum sorts after null.
      return 1;
    }
  }

  public int CompareTo(object obj) {
    // An argument that is not a ChDatum throws InvalidCastException here instead of returning a
    // result; null passes the cast, and this instance sorts after it.
    ChDatum datum = (ChDatum)obj;
    return this.CompareTo(datum);
  }

  /// <summary>
  /// Same order as CompareTo(ChDatum), but the supplied comparer is used for both DateTime fields
  /// and is passed on to DatumComparers.
  /// </summary>
  public int CompareTo(object obj, IComparer comp) {
    ChDatum datum = (ChDatum)obj;
    if (this == null) {
      return (object)obj == null ? 0 : -1;
    }
    else {
      if ((object)((ChDatum)obj) != null) {
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(comp, this.datumTime, datum.datumTime);
        if (num != 0) {
          return num;
        }
        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(comp, this.realTime, datum.realTime);
        if (num2 != 0) {
          return num2;
        }
        int num3 = ((int)this.datumType).CompareTo((int)datum.datumType);
        if (num3 != 0) {
          return num3;
        }
        return DatumComparers.CompareChDatumFullWith(comp, this, datum, null);
      }
      return 1;
    }
  }

  public int GetHashCode(IEqualityComparer comp) {
    if (this == null) {
      return 0;
    }
    // The hash is computed entirely by DatumComparers; the parameterless override below calls this
    // with the F# generic equality comparer.
    return DatumComparers.ChDatumHashCode(comp, this, null);
  }

  public sealed override int GetHashCode() {
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  public bool Equals(object obj, IEqualityComparer comp) {
    if (this == null) {
      return obj == null;
    }
    ChDatum datum = obj as ChDatum;
    if (datum == null) {
      return false;
    }
    // Both timestamps must match under the supplied comparer before DatumComparers checks the
    // values, and evaluation stops at the first mismatch.
    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.DateTime>(comp, this.datumTime, datum.datumTime) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.DateTime>(comp, this.realTime, datum.realTime) && DatumComparers.ChDatumValuesEqual(this, datum, null);
  }

  public bool Equals(ChDatum obj) {
    if (this == null) {
      return obj == null;
    }
    if (obj == null) {
      return false;
    }
    // Checks the timestamps, then datumType, then the rest through DatumComparers, stopping at the
    // first difference.
    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.DateTime>(this.datumTime, obj.datumTime) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.DateTime>(this.realTime, obj.realTime) && (this.datumType == obj.datumType && DatumComparers.ChDatumFullEquals(this, obj, null));
  }

  public sealed override bool Equals(object obj) {
    // Any object that is not a ChDatum, including null, gives false, so a foreign type never
    // throws here.
    ChDatum other = obj as ChDatum;
    if (other != null) {
      return this.Equals(other);
    }
    return false;
  }
  #endregion
}// class


/// FSharp-like record
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class TickDatum
                : IEquatable<TickDatum> //equatable - ok
                , System.Collections.IStructuralEquatable // equatable struct
                , IComparable<TickDatum> // comparable
                , IComparable // comparable any
                , System.Collections.IStructuralComparable
{
  // constructor
  public TickDatum(
         DateTime datumTime,
         DateTime realTime,
         DatumType datumType,
         double price,
         double volume,
         double vwap
     ){
    // As with ChDatum, the fields are set only in the constructor.
    this.datumTime = datumTime;
    this.realTime = realTime;
    this.datumType = datumType;

    this.price = price;
    this.volume = volume;
    this.vwap = vwap;
  }

  internal DateTime datumTime;
  internal DateTime realTime;
  internal DatumType datumType;
  internal double price;
  internal double volume;
  internal double vwap;

  [CompilationMapping(SourceConstructFlags.Field, 0)]
  public DateTime DatumTime {get{ return this.datumTime; }}
  [CompilationMapping(SourceConstructFlags.Field, 1)]
  public DateTime RealTime { get { return this.realTime; }}
  [CompilationMapping(SourceConstructFlags.Field, 2)]
  public DatumType DatumType { get { return this.datumType; }}
  [CompilationMapping(SourceConstructFlags.Field, 3)]
  public double Price { get { return this.price; }}
  [CompilationMapping(SourceConstructFlags.Field, 4)]
  public double Volume { get { return this.volume; }}
  [CompilationMapping(SourceConstructFlags.Field, 5)]
  public double Vwap { get { return this.vwap; }}

  #region auto generated

  /// <summary>
  /// Uses the same order as ChDatum: datumTime, realTime, then the integer datumType, and only then
  /// DatumComparers for the rest.
  /// </summary>
  public int CompareTo(TickDatum obj) {
    if (this == null) {
      return obj == null ? 0 : -1;
    }
    else {
      if ((object)obj != null) {
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(LanguagePrimitives.GenericComparer, this.datumTime, obj.datumTime);
        if (num != 0) {
          return num;
        }
        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(LanguagePrimitives.GenericComparer, this.realTime, obj.realTime);
        if (num2 != 0) {
          return num2;
        }
        int num3 = ((int)this.datumType).CompareTo((int)obj.datumType);
        if (num3 != 0) {
          return num3;
        }
        return DatumComparers.CompareTickDatum(this, obj, null);
      }
      return 1;
    }
  }

  public int CompareTo(object obj) {
    // A non-TickDatum argument throws InvalidCastException; null sorts before this instance.
    TickDatum datum = (TickDatum)obj;
    return this.CompareTo(datum);
  }

  public int CompareTo(object obj, IComparer comp) {
    TickDatum datum = (TickDatum)obj;
    if (this == null) {
      return (object)obj == null ? 0 : -1;
    }
    else {
      if ((object)((TickDatum)obj) != null) {
        int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(comp, this.datumTime, datum.datumTime);
        if (num != 0) {
          return num;
        }
        int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.DateTime>(comp, this.realTime, datum.realTime);
        if (num2 != 0) {
          return num2;
        }
        int num3 = ((int)this.datumType).CompareTo((int)datum.datumType);
        if (num3 != 0) {
          return num3;
        }
        return DatumComparers.CompareTickDatumWith(comp, this, datum, null);
      }
      return 1;
    }
  }

  public int GetHashCode(IEqualityComparer comp) {
    if (this == null) {
      return 0;
    }
    int num = 0;
    // Folds each field into a running value: new num = constant + field hash + (num << 6) + (num
    // >> 2), so each step mixes in everything hashed before it. Starting from 0, the first step is
    // just the constant plus the vwap hash. Fields go in reverse declaration order, with vwap
    // first and datumTime last.
    num = ((int)(-1640531527)) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.vwap) + ((num << 6) + (num >> 2)));
    num = ((int)(-1640531527)) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.volume) + ((num << 6) + (num >> 2)));
    num = ((int)(-1640531527)) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.price) + ((num << 6) + (num >> 2)));
    // datumType adds its integer value directly rather than a hash from the comparer.
    num = ((int)(-1640531527)) + ((int)this.datumType + ((num << 6) + (num >> 2)));
    num = ((int)(-1640531527)) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.DateTime>(comp, this.realTime) + ((num << 6) + (num >> 2)));
    num = ((int)(-1640531527)) + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.DateTime>(comp, this.datumTime) + ((num << 6) + (num >> 2)));
    return num;
  }

  public sealed override int GetHashCode() {
    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  public bool Equals(object obj, IEqualityComparer comp) {
    if (this == null) {
      return obj == null;
    }
    TickDatum datum = obj as TickDatum;
    if (datum == null) {
      return false;
    }
    // Compares every field: both timestamps through the comparer, then datumType and the three
    // doubles with ==.
    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.DateTime>(comp, this.datumTime, datum.datumTime) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.DateTime>(comp, this.realTime, datum.realTime) && (this.datumType == datum.datumType && (this.price == datum.price && (this.volume == datum.volume && this.vwap == datum.vwap)));
  }

  public bool Equals(TickDatum obj) {
    if (this == null) {
      return obj == null;
    }
    if (obj == null) {
      return false;
    }
    // Only datumTime is checked inline; DatumComparers.TickDatumEquals decides the remaining
    // fields.
    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.DateTime>(this.datumTime, obj.datumTime) && DatumComparers.TickDatumEquals(this, obj, null);
  }

  public sealed override bool Equals(object obj) {
    // Null or any type other than TickDatum gives false.
    TickDatum other = obj as TickDatum;
    if (other != null) {
      return this.Equals(other);
    }
    return false;
  }
  #endregion
}// class
}//namespace
