/*
 * Stores per-bar values in a growable append-only array and exposes them as series read backward
 * from the newest item. AppendArray owns a backing array and a count, and only the slots below the
 * count are live. Series wraps one AppendArray and turns an index into a storage slot using
 * ShiftCount and an indexer shift held in a reference cell. ConvertedSeries wraps another ISeries,
 * converts each value as it is read, and passes count and shift settings straight through to the
 * source.
 */
namespace MisaNo.SeriesData{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

/// append-only array for Series
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class AppendArray <a> {

  /// <summary>
  /// Builds a List from just the first _cnt slots, so the result is a snapshot that later appends
  /// do not change and stale slots beyond the count never appear.
  /// </summary>
  public IEnumerable<a> ToSeq {
    get {
      AppendArray<a> _this = this;
      return (
           from i in Enumerable.Range(0, _this._cnt)
           select _this._data[i]
          ).ToList();
    }
  }
  
  /// simple implementation
  public a[] ToArray(){
    return SeqModule.ToArray(
           this.ToSeq
        );
  }

  // write value copy
  [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
  internal void copy(a[] fromData, a[] toData, int cnt){
    // A negative count is clamped to zero, so nothing is copied; the destination must hold at
    // least cnt items.
    foreach(int i in Enumerable.Range(0, Math.Max(cnt, 0))){
      toData[i] = fromData[i];
    }
  }
  internal void checkI(int i){
    // Valid indexes run from 0 to _cnt - 1; slots past the count exist in storage but are
    // rejected, e.g. with _cnt 3, index 3 throws.
    if(i < 0 || this._cnt <= i){
      string msg = "invalid index.i=" + i;
      throw new Exception(msg);
    }
  }
  internal a getByI(int i){
    this.checkI(i);
    return this._data[i];
  }
  [CompilationArgumentCounts(new int[] { 1, 1 })]
  internal void setByI(int i, a v){
    this.checkI(i);
    this._data[i] = v;
  }

  internal  a[] _data;
  internal int  _cnt; // current count of items

  // The storage grows by doubling when an item is appended to a full array.
  public AppendArray(){
    this._data = new a[16];
    this._cnt = 0;
  }
  internal void add(a v){
    // Capacity grows only when the count reaches the array length: 16 items fit, and the 17th
    // copies them into a 32-slot array; Math.Max keeps the new size at least 1.
    if(this._cnt == this._data.Length){
      a[] newData = new a[Math.Max(1, this._data.Length * 2)];
      this.copy(this._data, newData, this._cnt);
      this._data = newData;
    }
    this._data[this._cnt] = v;
    this._cnt = this._cnt + 1;
  }
  // Replaces the contents with a copy of values.
  internal void copyFromArray(a[] values){
    // Storage is reallocated only when it is too small, so a shorter input leaves old values past
    // the new count, hidden by _cnt.
    if(this._data.Length < values.Length){
      this._data = new a[values.Length];
    }
    this.copy(values, this._data, values.Length);
    this._cnt = values.Length;
  }
}//class AppendArray


/// implementation of ISeries
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class Series<a> : ISeries<a>{

  /// min functionality

  // default constructor
  public Series(){
    _values = new AppendArray<a>();
    _shiftCnt = 0;
    _idxSCnt = new FSharpRef<int>(0);
  }


  public a[] Values {
    get{
      return _values.ToArray();
    }
  }
  a[] ISeries<a>.Values {
    get{
      return _values.ToArray();
    }
  }

  // implemented by interface
  public int Count {
    get{
      Series<a> _this = this;
      return _this.count();
    }
  }
  int ISeries.Count {
    get{
      Series<a> _this = this;
      return _this.count();
    }
  }

  public int ShiftCount {
    get { return _shiftCnt; }
    set { _shiftCnt = value; }
  }
  int ISeries.ShiftCount {
    get { return _shiftCnt; }
    set { _shiftCnt = value; }
  }

  int ISeries.IndexerShiftCount {
    get { return _idxSCnt.contents; }
    set { _idxSCnt.contents = value; }
  }


  // apply indexer shift
  public a this[int i] {
    get{
      Series<a> _this = this;
      return _this.item(i);
    }
  }
  a ISeries<a>.this[int i] {
    get{
      Series<a> _this = this;
      return _this.item(i);
    }
  }


  /// not apply indexer shift
  public a NoShiftValue(int i){
    Series<a> _this = this;
    return _this.noShiftItem(i);
  }


  // set value with copying
  public void Set(a[] values){
    this._values.copyFromArray(values);
  }
  public void SetLast(a v){
    Series<a> _this = this;
    _this.setLast(v);
  }

  public void Append(a v){
    Series<a> _this = this;
    _this.append(v);
  }
  public void AppendDefault(){
    Series<a> _this = this;
    _this.appendDefault();
  }

  /// <summary>
  /// Capacity and stored items stay; later appends overwrite from slot 0.
  /// </summary>
  public void Clear(){
    // just set count to 0
    this._values._cnt = 0;
  }

  /// internal methods

  // using shift
  internal a item(int i){
    // Counts back from the newest item: with 10 items and both shifts 0, i = 0 reads slot 9 and i
    // = 2 reads slot 7. Each unit of ShiftCount moves the read one slot newer, each unit of
    // indexer shift one slot older, and out-of-range slots throw in checkI.
    int idx = this._values._cnt - 1 + this._shiftCnt - (i + this._idxSCnt.contents);
    return this._values.getByI(idx);
  }

  // item without shifting
  internal a noShiftItem(int i){
    // Like item but ignores ShiftCount: with 10 items and indexer shift 2, i = 0 reads slot 7.
    int idx0 = this._values._cnt - 1 - (i + this._idxSCnt.contents);

    return this._values.getByI(idx0);
  }


  internal int count(){
    // The indexer shift is subtracted from the count; 3 items with shift 5 give 0 rather than a
    // negative value.
    int c = this._values._cnt - this._idxSCnt.contents;
    if(c > 0){
      return c;
    }else{
      return 0;
    }
  }

  internal void setLast(a v){
    // On an empty series this appends instead of overwriting, so it does not throw.
    if(this._values._cnt > 0){
      this._values.setByI(this._values._cnt - 1, v);
    }else{
      this._values.add(v);
    }
  }
  internal void append(a v){
    this._values.add(v);
  }
  internal void appendDefault(){
    a v = default(a); // use default(type)
    this.append(v);
  }


  internal AppendArray<a> _values;

  /// shift count indicates that the last bar may be changed
  internal int _shiftCnt;

  internal FSharpRef<int> _idxSCnt; // shift count making index zero fixed

}//class Series

/// converted series
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class ConvertedSeries<datum, srcDatum> : ISeries<datum> {
  /// implemented by interface
  datum[] ISeries<datum>.Values {
    get {
      // create from myself
      srcDatum[] _srcValues = this.src.Values;
      FSharpFunc<srcDatum,datum> fn = this.f;
      if(_srcValues == null) throw new ArgumentNullException("array");
      int cnt = _srcValues.Length;
      // create array and fill values
      datum[] newValues = new datum[cnt];

      // Values are converted again on every read of Values; no converted array is kept.
      foreach(int i in Enumerable.Range(0, cnt)){
        newValues[i] = fn.Invoke(_srcValues[i]);
      }

      return newValues;
    }
  }

  int ISeries.Count {
    get { return this.src.Count; }
  }

  /// <summary>
  /// Setting the shift here changes the source series itself.
  /// </summary>
  int ISeries.ShiftCount {
    get { return this.src.ShiftCount; }
    set { this.src.ShiftCount = value; }
  }

  int ISeries.IndexerShiftCount {
    get { return this.src.IndexerShiftCount; }
    set { this.src.IndexerShiftCount = value; }
  }

  datum ISeries<datum>.this[int i] {
    get {
      // use converted datum
      return this.f.Invoke(this.src[i]);
    }
  }

  internal ISeries<srcDatum> src;
  internal FSharpFunc<srcDatum,datum> f;
}//class ConvertedSeries

}//namespace MisaNo.SeriesData
