/*
 * Keeps every calculated output as a pair of series: a processing series that the calculation
 * writes, and a display series that changes only later. CalculateSet drives the calculation. Each
 * CalculateSet method runs the calculation closure against the processing series, then maps every
 * ValueSeries to a deferred action through its DataF closures. The processing data is read while
 * that list is built, and the display series is written only when the caller runs the actions.
 * TypedSeriesPair tags a pair with one of four element types, and static helpers unwrap those
 * cases, read typed parameters by key, and count or shift several sources together.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo;
using MisaNo.SeriesData;
using Trading;
using Trading.SeriesData;


namespace Trading.Chart
{
	public static partial class ProcessorBase
	{
		
		/// <summary>
		/// Unwraps the ChDatum case, tag 1. A pair of any other case makes it throw an Exception
		/// with the text "invalid type" instead of returning a null or a converted pair.
		/// </summary>
		public static SeriesPair<ChDatum> toChSeriesPair(TypedSeriesPair pair)
		{
			if (pair.Tag == 1) {
				return ((TypedSeriesPair.ChDatumSerPair)pair).item;
			}
			else {
				throw new Exception("invalid type");
			}
		}
		
		/// <summary>
		/// Same check for the TickDatum case, tag 2, with the same failure rule as toChSeriesPair.
		/// </summary>
		public static SeriesPair<TickDatum> toTickSeriesPair(TypedSeriesPair pair)
		{
			if (pair.Tag == 2) {
				return ((TypedSeriesPair.TickDatumSerPair)pair).item;
			}
			else {
				throw new Exception("invalid type");
			}
		}
		
		/// <summary>
		/// Tag 0 is the double case, and any other tag throws "invalid type".
		/// </summary>
		public static SeriesPair<double> toDoubleSerPair(TypedSeriesPair pair)
		{
			if (pair.Tag == 0) {
				return ((TypedSeriesPair.DoubleSerPair)pair).item;
			}
			else {
				throw new Exception("invalid type");
			}
		}
		
		/// <summary>
		/// Tag 3 is the DateTime case, and any other tag throws "invalid type".
		/// </summary>
		public static SeriesPair<DateTime> toDateTimeSerPair(TypedSeriesPair pair)
		{
			if (pair.Tag == 3) {
				return ((TypedSeriesPair.DateTimeSerPair)pair).item;
			}
			else {
				throw new Exception("invalid type");
			}
		}
		
		/// <summary>
		/// Finds the first entry whose key equals key by string.Equals, so with duplicate keys the
		/// earlier entry wins, and passes that entry's (value, type) pair to vf. List.find raises
		/// KeyNotFoundException when no entry matches, so a missing parameter fails here before vf
		/// runs.
		/// </summary>
		public static a toParam<a>(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, FSharpFunc<Tuple<object, TypeOfValue>, a> vf, string key)
		{
			return vf.Invoke(Microsoft.FSharp.Collections.ListModule.Find(new KeyMatcher(key), prms).Item2);
		}
		
		/// <summary>
		/// Reads a parameter whose TypeOfValue tag must be 0. For a key "n" tagged otherwise the
		/// error text is "param[n] isn't int". The key is passed twice: once for the lookup and
		/// once for that message.
		/// </summary>
		public static int toInt(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, string k)
		{
			return toParam<int>(prms, new IntParamExtractor(k), k);
		}
		
		/// <summary>
		/// Same as toInt for a parameter tagged 1. A boxed value of another runtime type under that
		/// tag still fails in the unboxing cast with InvalidCastException.
		/// </summary>
		public static double toDbl(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, string k)
		{
			return toParam<double>(prms, new DoubleParamExtractor(k), k);
		}
		
		/// <summary>
		/// Returns the smallest Count among the given series, so a caller iterates only over
		/// indices that every source has. For example, counts 5, 3 and 7 give 3. A null array
		/// throws ArgumentNullException and an empty array throws ArgumentException. The unit
		/// argument is not used.
		/// </summary>
		/// <summary>A double series pair published under key, with its copy and count tasks.</summary>
		public static ProcessorBase.ValueSeries toDblVSer(string key, ProcessorBase.SeriesPair<double> sPair)
		{
			// sPair.DataF builds new closures on each access, so this ValueSeries keeps the one
			// DataF set made here. Its closures hold sPair itself and read the series when
			// invoked, not when created.
			return new ProcessorBase.ValueSeries(key, ProcessorBase.TypedSeriesPair.NewDoubleSerPair(sPair), sPair.DataF);
		}
		
		public static int multiSerCntF(MisaNo.SeriesData.ISeries[] sers, Unit unitVar0)
		{
			if (sers == null) {
				throw new ArgumentNullException("array");
			}
			// Counts are gathered before the emptiness check, so for an empty array this loop does
			// nothing and the exception comes from the check below. A null element throws
			// NullReferenceException when its Count is read.
			int[] counts = new int[sers.Length];
			for (int i = 0; i < sers.Length; i++) {
				counts[i] = sers[i].Count;
			}
			if (counts.Length == 0) {
				throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
			}
			int min = counts[0];
			for (int i = 1; i < counts.Length; i++) {
				if (counts[i] < min) {
					min = counts[i];
				}
			}
			return min;
		}
		
		/// <summary>
		/// Gives every source series the same IndexerShiftCount so they are all read at one shift.
		/// A null array throws ArgumentNullException, an empty array does nothing, and a null
		/// element throws NullReferenceException.
		/// </summary>
		public static void multiSetIndSCntF(MisaNo.SeriesData.ISeries[] sers, int i)
		{
			if (sers == null) {
				throw new ArgumentNullException("array");
			}
			for (int idx = 0; idx < sers.Length; idx++) {
				sers[idx].IndexerShiftCount = i;
			}
		}
		
		/// <summary>
		/// Six closures over one SeriesPair, built by SeriesPair.DataF. AppendDefault, Clear and
		/// Count act on the processing series. The three copy members work in two stages: the first
		/// call reads the processing series at once and returns an action that writes the display
		/// series when it is invoked later.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class DataF
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, Unit> appendDefault;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, Unit> clear;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyAll;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyUpdate;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyAppend;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, int> count;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public FSharpFunc<Unit, Unit> AppendDefault
			{
				get
				{
					return this.appendDefault;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public FSharpFunc<Unit, Unit> Clear
			{
				get
				{
					return this.clear;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
			public FSharpFunc<Unit, FSharpFunc<Unit, Unit>> CopyAll
			{
				get
				{
					return this.copyAll;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
			public FSharpFunc<Unit, FSharpFunc<Unit, Unit>> CopyUpdate
			{
				get
				{
					return this.copyUpdate;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
			public FSharpFunc<Unit, FSharpFunc<Unit, Unit>> CopyAppend
			{
				get
				{
					return this.copyAppend;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
			public FSharpFunc<Unit, int> Count
			{
				get
				{
					return this.count;
				}
				
			}
			
			public DataF(FSharpFunc<Unit, Unit> appendDefault, FSharpFunc<Unit, Unit> clear, FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyAll, FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyUpdate, FSharpFunc<Unit, FSharpFunc<Unit, Unit>> copyAppend, FSharpFunc<Unit, int> count)
			{
				this.appendDefault = appendDefault;
				this.clear = clear;
				this.copyAll = copyAll;
				this.copyUpdate = copyUpdate;
				this.copyAppend = copyAppend;
				this.count = count;
			}
			
		}
		
		/// <summary>
		/// Typed closures over one SeriesPair's processing series. Set replaces its stored values
		/// from an array, SetLast overwrites its last value and Append adds one value. ToShrinked
		/// returns the last count values with a new value added, without changing the series.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class TypedDataF<a>
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<a[], Unit> setAll;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<a, Unit> setLast;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<a, Unit> append;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<a, FSharpFunc<int, a[]>> toShrinked;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public FSharpFunc<a[], Unit> Set
			{
				get
				{
					return this.setAll;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public FSharpFunc<a, Unit> SetLast
			{
				get
				{
					return this.setLast;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
			public FSharpFunc<a, Unit> Append
			{
				get
				{
					return this.append;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
			public FSharpFunc<a, FSharpFunc<int, a[]>> ToShrinked
			{
				get
				{
					return this.toShrinked;
				}
				
			}
			
			public TypedDataF(FSharpFunc<a[], Unit> @set, FSharpFunc<a, Unit> setLast, FSharpFunc<a, Unit> append, FSharpFunc<a, FSharpFunc<int, a[]>> toShrinked)
			{
				this.setAll = @set;
				this.setLast = setLast;
				this.append = append;
				this.toShrinked = toShrinked;
			}
			
		}
		
		/// <summary>
		/// Pairs a processing series, which the calculation and TypedDataF write, with a display
		/// series, which only the copy actions write. Equality and hashing go by the two series as
		/// Series&lt;a&gt; defines them.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class SeriesPair<a> : IEquatable<SeriesPair<a>>, IStructuralEquatable
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal MisaNo.SeriesData.Series<a> procSeries;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal MisaNo.SeriesData.Series<a> series;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public MisaNo.SeriesData.Series<a> ProcSeries
			{
				get
				{
					return this.procSeries;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public MisaNo.SeriesData.Series<a> Series
			{
				get
				{
					return this.series;
				}
				
			}
			
			public SeriesPair(MisaNo.SeriesData.Series<a> procSeries, MisaNo.SeriesData.Series<a> series)
			{
				this.procSeries = procSeries;
				this.series = series;
			}
			
			/// <summary>
			/// Mixes the display series hash into the running value first and the processing series
			/// hash second. Each step adds the element hash and shifted copies of the running value
			/// to a fixed constant, so the order of the two fields is part of the result.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null) {
					int hsh = 0;
					hsh = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MisaNo.SeriesData.Series<a>>(comp, this.series) + ((hsh << 6) + (hsh >> 2))));
					hsh = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MisaNo.SeriesData.Series<a>>(comp, this.procSeries) + ((hsh << 6) + (hsh >> 2))));
					return hsh;
				}
				else {
					return 0;
				}
			}
			
			public override sealed int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			
			/// <summary>
			/// A non-SeriesPair&lt;a&gt; argument gives false. The processing series are compared
			/// first, and the display series only when those match.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null) {
					ProcessorBase.SeriesPair<a> other;
					other = (obj as ProcessorBase.SeriesPair<a>);
					if(other != null) {
						if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MisaNo.SeriesData.Series<a>>(comp, this.procSeries, other.procSeries)) {
							return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MisaNo.SeriesData.Series<a>>(comp, this.series, other.series);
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
					return object.ReferenceEquals(obj, null);
				}
			}
			
			/// <summary>
			/// Builds a fresh DataF on every access. Each closure captures this pair, so all of
			/// them act on whatever its series hold when they are invoked.
			/// </summary>
			public ProcessorBase.DataF DataF
			{
				get
				{
					return new ProcessorBase.DataF(new ProcessorBase.ProcSeriesAppendDefault<a>(this), new ProcessorBase.ClearProcSeries<a>(this), new ProcessorBase.SnapshotProcSeries<a>(this), new ProcessorBase.CopyUpdateFirst<a>(this), new ProcessorBase.CopyAppendFirst<a>(this), new ProcessorBase.ProcSeriesCount<a>(this));
				}
				
			}
			
			/// <summary>
			/// Also fresh on each access; all four closures touch only the processing series.
			/// </summary>
			public ProcessorBase.TypedDataF<a> TypedDataF
			{
				get
				{
					return new ProcessorBase.TypedDataF<a>(new ProcessorBase.SetProcData<a>(this), new ProcessorBase.SetProcLast<a>(this), new ProcessorBase.AppendProc<a>(this), new ProcessorBase.ToShrinkedProc<a>(this));
				}
				
			}
			
			/// <summary>
			/// Write-only: puts the same value into the shift count field of both series in one
			/// step.
			/// </summary>
			public int BothShiftCount
			{
				set
				{
					this.procSeries._shiftCnt = value;
					this.series._shiftCnt = value;
				}
				
			}
			
			/// <summary>
			/// The two sides get separate Series&lt;a&gt; objects, so writing the processing series
			/// does not change the display series object.
			/// </summary>
			public static ProcessorBase.SeriesPair<a> New()
			{
				return new ProcessorBase.SeriesPair<a>(new MisaNo.SeriesData.Series<a>(), new MisaNo.SeriesData.Series<a>());
			}
			
			/// <summary>
			/// Typed equality behind IEquatable, with the same order as the comparer version:
			/// processing series first, then display series.
			/// </summary>
			public bool Equals(ProcessorBase.SeriesPair<a> obj)
			{
				if (this != null) {
					if (obj != null) {
						if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MisaNo.SeriesData.Series<a>>(this.procSeries, obj.procSeries)) {
							return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MisaNo.SeriesData.Series<a>>(this.series, obj.series);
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
					return object.ReferenceEquals(obj, null);
				}
			}
			
			/// <summary>
			/// Any object that is not a SeriesPair&lt;a&gt;, null included, is unequal.
			/// </summary>
			public override sealed bool Equals(object obj)
			{
				ProcessorBase.SeriesPair<a> other;
				other = (obj as ProcessorBase.SeriesPair<a>);
				if(other != null) {
					return this.Equals(other);
				}
				else {
					return false;
				}
			}
			
		}
		
		internal partial class ProcSeriesAppendDefault<a> : FSharpFunc<Unit, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal ProcSeriesAppendDefault(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Adds a default element to the processing series only when it already holds at least
			/// one element. On an empty processing series it does nothing.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				if (this.@this.procSeries.count() > 0) {
					this.@this.procSeries.appendDefault();
					return null;
				}
				else {
					return null;
				}
			}
			
		}
		
		internal partial class ClearProcSeries<a> : FSharpFunc<Unit, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal ClearProcSeries(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Empties the processing series by setting its storage count to zero. The display
			/// series keeps its contents until a copy action replaces them.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				MisaNo.SeriesData.Series<a> proc;
				proc = this.@this.procSeries;
				proc._values._cnt = 0;
				return null;
			}
			
		}
		
		internal partial class CopyAllToSeries<a> : FSharpFunc<Unit, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			public a[] vals;
			internal CopyAllToSeries(ProcessorBase.SeriesPair<a> @this, a[] vals)
			{
				this.@this = @this;
				this.vals = vals;
			}
			/// <summary>
			/// Second stage of CopyAll: copyFromArray puts the array captured by SnapshotProcSeries
			/// into the display series' storage.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				MisaNo.SeriesData.Series<a> target;
				target = this.@this.series;
				target._values.copyFromArray(this.vals);
				return null;
			}
			
		}
		
		internal partial class SnapshotProcSeries<a> : FSharpFunc<Unit, FSharpFunc<Unit, Unit>>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal SnapshotProcSeries(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// First stage of CopyAll: reads the processing values into an array when this stage
			/// runs and hands that array to the action it returns.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(Unit unitVar0)
			{
				a[] vals;
				MisaNo.SeriesData.Series<a> proc;
				proc = this.@this.procSeries;
				vals = proc._values.ToArray();
				return new ProcessorBase.CopyAllToSeries<a>(this.@this, vals);
			}
			
		}
		
		internal partial class SetSeriesLast<a> : FSharpFunc<Unit, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			public a v;
			internal SetSeriesLast(ProcessorBase.SeriesPair<a> @this, a v)
			{
				this.@this = @this;
				this.v = v;
			}
			public override Unit Invoke(Unit unitVar0)
			{
				// Overwrites the display series' last element with the value CopyUpdateFirst read
				// from the processing series.
				this.@this.series.setLast(this.v);
				return null;
			}
			
		}
		
		/// <summary>
		/// Returned by CopyUpdateFirst when the processing series is empty, so that update leaves
		/// the display series as it is.
		/// </summary>
		internal class NoOpUnit : FSharpFunc<Unit, Unit>
		{
			internal NoOpUnit()
			{
			}
			
			public override Unit Invoke(Unit unitVar0)
			{
				return null;
			}
			
		}
		
		internal partial class CopyUpdateFirst<a> : FSharpFunc<Unit, FSharpFunc<Unit, Unit>>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal CopyUpdateFirst(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// When the processing series has any element, reads its item at index 0 without the
			/// shift and returns an action that writes it as the display series' last value.
			/// Example: processing count 0 gives NoOpUnit, and count 5 gives a SetSeriesLast
			/// carrying noShiftItem(0).
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(Unit unitVar0)
			{
				a v;
				if (this.@this.procSeries.count() > 0) {
					v = this.@this.procSeries.noShiftItem(0);
					return new ProcessorBase.SetSeriesLast<a>(this.@this, v);
				}
				else {
					return new ProcessorBase.NoOpUnit();
				}
			}
			
		}
		
		internal partial class AppendToSeries<a> : FSharpFunc<Unit, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			public a v;
			internal AppendToSeries(ProcessorBase.SeriesPair<a> @this, a v)
			{
				this.@this = @this;
				this.v = v;
			}
			/// <summary>
			/// Adds the captured value to the display series as one new element.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				this.@this.series.append(this.v);
				return null;
			}
			
		}
		
		/// <summary>
		/// Returned by CopyAppendFirst when the processing series has nothing to append.
		/// </summary>
		internal class NoOpAction : FSharpFunc<Unit, Unit>
		{
			internal NoOpAction()
			{
			}
			
			public override Unit Invoke(Unit unitVar0)
			{
				return null;
			}
			
		}
		
		internal partial class CopyAppendFirst<a> : FSharpFunc<Unit, FSharpFunc<Unit, Unit>>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal CopyAppendFirst(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Same test as CopyUpdateFirst, but the returned action appends noShiftItem(0) to the
			/// display series instead of overwriting its last element. Each append round with a
			/// non-empty processing series therefore grows the display series by one.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(Unit unitVar0)
			{
				a v;
				if (this.@this.procSeries.count() > 0) {
					v = this.@this.procSeries.noShiftItem(0);
					return new ProcessorBase.AppendToSeries<a>(this.@this, v);
				}
				else {
					return new ProcessorBase.NoOpAction();
				}
			}
			
		}
		
		internal partial class ProcSeriesCount<a> : FSharpFunc<Unit, int>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal ProcSeriesCount(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Reports the processing series count, not the display series count.
			/// </summary>
			public override int Invoke(Unit unitVar0)
			{
				return this.@this.procSeries.count();
			}
			
		}
		
		internal partial class SetProcData<a> : FSharpFunc<a[], Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal SetProcData(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Replaces the processing series values from data through copyFromArray; the display
			/// series is not touched.
			/// </summary>
			public override Unit Invoke(a[] data)
			{
				MisaNo.SeriesData.Series<a> proc;
				proc = this.@this.procSeries;
				proc._values.copyFromArray(data);
				return null;
			}
			
		}
		
		internal partial class SetProcLast<a> : FSharpFunc<a, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal SetProcLast(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			public override Unit Invoke(a datum)
			{
				this.@this.procSeries.setLast(datum);
				return null;
			}
			
		}
		
		internal partial class AppendProc<a> : FSharpFunc<a, Unit>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal AppendProc(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			public override Unit Invoke(a datum)
			{
				this.@this.procSeries.append(datum);
				return null;
			}
			
		}
		
		internal partial class ToShrinkedProc<a> : OptimizedClosures.FSharpFunc<a, int, a[]>
		{
			public ProcessorBase.SeriesPair<a> @this;
			internal ToShrinkedProc(ProcessorBase.SeriesPair<a> @this)
			{
				this.@this = @this;
			}
			/// <summary>
			/// Joins the processing values with datum at the end and keeps the last cnt elements,
			/// leaving the processing series unchanged. Example: values [1, 2, 3], datum 4 and cnt
			/// 2 give appended [1, 2, 3, 4], start 2 and result [3, 4]. With cnt 5, start is -1 and
			/// the method throws; with cnt 0 the result is an empty array.
			/// </summary>
			public override a[] Invoke(a datum, int cnt)
			{
				a[] vals = this.@this.procSeries._values.ToArray();
				a[] appended = ArrayModule.Append<a>(vals, new a[] { datum });
				int start = appended.Length - cnt;
				if (start < 0) {
					throw new Exception("length is less than count");
				}
				// appended.Length - start equals cnt. Max keeps a negative cnt, where start lies
				// past the end, from giving a negative length, so that case yields an empty array.
				int len = Math.Max(appended.Length - start, 0);
				a[] shrinked = new a[len];
				for (int k = 0; k < len; k++) {
					shrinked[k] = appended[start + k];
				}
				return shrinked;
			}
			
		}
		
		/// <summary>
		/// Union of four cases, each wrapping a SeriesPair of one element type. _tag is set by each
		/// case's internal constructor, so outside code builds instances through the New factories.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
		public abstract class TypedSeriesPair : IEquatable<ProcessorBase.TypedSeriesPair>, IStructuralEquatable
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly int _tag;
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal TypedSeriesPair(int _tag)
			{
				this._tag = _tag;
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
			/// <summary>The case tags: double, ChDatum, TickDatum and DateTime series pairs.</summary>
			public static class Tags
			{
				public const int DoubleSerPair = 0;
				public const int ChDatumSerPair = 1;
				public const int TickDatumSerPair = 2;
				public const int DateTimeSerPair = 3;
			}
			
			public static ProcessorBase.TypedSeriesPair NewDoubleSerPair(ProcessorBase.SeriesPair<double> item)
			{
				return new ProcessorBase.TypedSeriesPair.DoubleSerPair(item);
			}
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public bool IsDoubleSerPair
			{
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				get
				{
					return Tag == 0;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
			public static ProcessorBase.TypedSeriesPair NewChDatumSerPair(ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> item)
			{
				return new ProcessorBase.TypedSeriesPair.ChDatumSerPair(item);
			}
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public bool IsChDatumSerPair
			{
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				get
				{
					return Tag == 1;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
			public static ProcessorBase.TypedSeriesPair NewTickDatumSerPair(ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> item)
			{
				return new ProcessorBase.TypedSeriesPair.TickDatumSerPair(item);
			}
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public bool IsTickDatumSerPair
			{
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				get
				{
					return Tag == 2;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
			public static ProcessorBase.TypedSeriesPair NewDateTimeSerPair(ProcessorBase.SeriesPair<System.DateTime> item)
			{
				return new ProcessorBase.TypedSeriesPair.DateTimeSerPair(item);
			}
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public bool IsDateTimeSerPair
			{
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				get
				{
					return Tag == 3;
				}
				
			}
			
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			public int Tag
			{
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				get
				{
					return this._tag;
				}
				
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerNonUserCodeAttribute]
			internal object __DebugDisplay()
			{
				// Feeds the DebuggerDisplay attributes by formatting the whole value with the
				// structured "%+0.8A" format.
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProcessorBase.TypedSeriesPair, string>>(new PrintfFormat<FSharpFunc<ProcessorBase.TypedSeriesPair, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
			}
			
			/// <summary>
			/// Seeds the running hash with the case tag, 0 to 3, before mixing in the wrapped
			/// pair's hash, so the case takes part in the result. The default branch serves tag 3.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this != null) {
					int hsh;
					switch (this.Tag) {
						case 0:
							{
								ProcessorBase.TypedSeriesPair.DoubleSerPair self;
								self = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)this);
								hsh = 0;
								hsh = (-1640531527 + (self.item.GetHashCode(comp) + ((hsh << 6) + (hsh >> 2))));
								return hsh;
							}
						case 1:
							{
								ProcessorBase.TypedSeriesPair.ChDatumSerPair self;
								self = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)this);
								hsh = 1;
								hsh = (-1640531527 + (self.item.GetHashCode(comp) + ((hsh << 6) + (hsh >> 2))));
								return hsh;
							}
						case 2:
							{
								ProcessorBase.TypedSeriesPair.TickDatumSerPair self;
								self = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)this);
								hsh = 2;
								hsh = (-1640531527 + (self.item.GetHashCode(comp) + ((hsh << 6) + (hsh >> 2))));
								return hsh;
							}
						default:
							{
								ProcessorBase.TypedSeriesPair.DateTimeSerPair self;
								self = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)this);
								hsh = 3;
								hsh = (-1640531527 + (self.item.GetHashCode(comp) + ((hsh << 6) + (hsh >> 2))));
								return hsh;
							}
					}
				}
				else {
					return 0;
				}
			}
			
			public override sealed int GetHashCode()
			{
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			
			/// <summary>
			/// Both sides must carry the same tag before their items are compared. The default
			/// branch is reached only by tag 3, because the other three case constructors set tags
			/// 0 to 2.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp)
			{
				if (this != null) {
					ProcessorBase.TypedSeriesPair other;
					other = (obj as ProcessorBase.TypedSeriesPair);
					if(other != null) {
						if (this._tag == other._tag) {
							switch (this.Tag) {
								case 0:
									{
										ProcessorBase.TypedSeriesPair.DoubleSerPair self;
										ProcessorBase.TypedSeriesPair.DoubleSerPair that;
										ProcessorBase.SeriesPair<double> x;
										ProcessorBase.SeriesPair<double> y;
										self = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)other);
										x = self.item;
										y = that.item;
										return x.Equals(y, comp);
									}
								case 1:
									{
										ProcessorBase.TypedSeriesPair.ChDatumSerPair self;
										ProcessorBase.TypedSeriesPair.ChDatumSerPair that;
										ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> x;
										ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> y;
										self = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)other);
										x = self.item;
										y = that.item;
										return x.Equals(y, comp);
									}
								case 2:
									{
										ProcessorBase.TypedSeriesPair.TickDatumSerPair self;
										ProcessorBase.TypedSeriesPair.TickDatumSerPair that;
										ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> x;
										ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> y;
										self = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)other);
										x = self.item;
										y = that.item;
										return x.Equals(y, comp);
									}
								default:
									{
										ProcessorBase.TypedSeriesPair.DateTimeSerPair self;
										ProcessorBase.TypedSeriesPair.DateTimeSerPair that;
										ProcessorBase.SeriesPair<System.DateTime> x;
										ProcessorBase.SeriesPair<System.DateTime> y;
										self = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)other);
										x = self.item;
										y = that.item;
										return x.Equals(y, comp);
									}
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
					return object.ReferenceEquals(obj, null);
				}
			}
			
			/// <summary>
			/// Count of the display series of whichever case this is; ProcSerCount reads the
			/// processing series instead.
			/// </summary>
			public int SerCount
			{
				get
				{
					switch (this.Tag) {
						case 0:
							{
								ProcessorBase.TypedSeriesPair.DoubleSerPair casePair;
								ProcessorBase.SeriesPair<double> series;
								casePair = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)this);
								series = casePair.item;
								return series.series.count();
							}
						case 1:
							{
								ProcessorBase.TypedSeriesPair.ChDatumSerPair casePair;
								ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> series;
								casePair = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)this);
								series = casePair.item;
								return series.series.count();
							}
						case 2:
							{
								ProcessorBase.TypedSeriesPair.TickDatumSerPair casePair;
								ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> series;
								casePair = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)this);
								series = casePair.item;
								return series.series.count();
							}
						default:
							{
								ProcessorBase.TypedSeriesPair.DateTimeSerPair casePair;
								ProcessorBase.SeriesPair<System.DateTime> series;
								casePair = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)this);
								series = casePair.item;
								return series.series.count();
							}
					}
				}
				
			}
			
			public int ProcSerCount
			{
				get
				{
					switch (this.Tag) {
						case 0:
							{
								ProcessorBase.TypedSeriesPair.DoubleSerPair casePair;
								ProcessorBase.SeriesPair<double> series;
								casePair = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)this);
								series = casePair.item;
								return series.procSeries.count();
							}
						case 1:
							{
								ProcessorBase.TypedSeriesPair.ChDatumSerPair casePair;
								ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> series;
								casePair = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)this);
								series = casePair.item;
								return series.procSeries.count();
							}
						case 2:
							{
								ProcessorBase.TypedSeriesPair.TickDatumSerPair casePair;
								ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> series;
								casePair = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)this);
								series = casePair.item;
								return series.procSeries.count();
							}
						default:
							{
								ProcessorBase.TypedSeriesPair.DateTimeSerPair casePair;
								ProcessorBase.SeriesPair<System.DateTime> series;
								casePair = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)this);
								series = casePair.item;
								return series.procSeries.count();
							}
					}
				}
				
			}
			
			/// <summary>
			/// Typed equality behind IEquatable. Once the tags match, SeriesPair equality decides.
			/// </summary>
			public bool Equals(ProcessorBase.TypedSeriesPair obj)
			{
				if (this != null) {
					if (obj != null) {
						if (this._tag == obj._tag) {
							switch (this.Tag) {
								case 0:
									{
										ProcessorBase.TypedSeriesPair.DoubleSerPair self;
										ProcessorBase.TypedSeriesPair.DoubleSerPair that;
										self = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.DoubleSerPair)obj);
										return self.item.Equals(that.item);
									}
								case 1:
									{
										ProcessorBase.TypedSeriesPair.ChDatumSerPair self;
										ProcessorBase.TypedSeriesPair.ChDatumSerPair that;
										self = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.ChDatumSerPair)obj);
										return self.item.Equals(that.item);
									}
								case 2:
									{
										ProcessorBase.TypedSeriesPair.TickDatumSerPair self;
										ProcessorBase.TypedSeriesPair.TickDatumSerPair that;
										self = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.TickDatumSerPair)obj);
										return self.item.Equals(that.item);
									}
								default:
									{
										ProcessorBase.TypedSeriesPair.DateTimeSerPair self;
										ProcessorBase.TypedSeriesPair.DateTimeSerPair that;
										self = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)this);
										that = ((ProcessorBase.TypedSeriesPair.DateTimeSerPair)obj);
										return self.item.Equals(that.item);
									}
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
					return object.ReferenceEquals(obj, null);
				}
			}
			
			/// <summary>
			/// Non-TypedSeriesPair arguments, null included, are unequal.
			/// </summary>
			public override sealed bool Equals(object obj)
			{
				ProcessorBase.TypedSeriesPair other;
				other = (obj as ProcessorBase.TypedSeriesPair);
				if(other != null) {
					return this.Equals(other);
				}
				else {
					return false;
				}
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ProcessorBase.TypedSeriesPair.DoubleSerPairDebugView))]
			[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class DoubleSerPair : ProcessorBase.TypedSeriesPair
			{
				
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly ProcessorBase.SeriesPair<double> item;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				internal DoubleSerPair(ProcessorBase.SeriesPair<double> item) : base(0)
				{
					this.item = item;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<double> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this.item;
					}
					
				}
				
			}
			
			/// <summary>
			/// Case with tag 1, unwrapped by toChSeriesPair.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ProcessorBase.TypedSeriesPair.ChDatumSerPairDebugView))]
			[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class ChDatumSerPair : ProcessorBase.TypedSeriesPair
			{
				
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> item;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				internal ChDatumSerPair(ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> item) : base(1)
				{
					this.item = item;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this.item;
					}
					
				}
				
			}
			
			/// <summary>
			/// Case with tag 2, unwrapped by toTickSeriesPair.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ProcessorBase.TypedSeriesPair.TickDatumSerPairDebugView))]
			[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class TickDatumSerPair : ProcessorBase.TypedSeriesPair
			{
				
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> item;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				internal TickDatumSerPair(ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> item) : base(2)
				{
					this.item = item;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this.item;
					}
					
				}
				
			}
			
			/// <summary>
			/// Case with tag 3, the one the default branches of the switch statements handle.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ProcessorBase.TypedSeriesPair.DateTimeSerPairDebugView))]
			[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
			public class DateTimeSerPair : ProcessorBase.TypedSeriesPair
			{
				
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal readonly ProcessorBase.SeriesPair<System.DateTime> item;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				internal DateTimeSerPair(ProcessorBase.SeriesPair<System.DateTime> item) : base(3)
				{
					this.item = item;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<System.DateTime> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this.item;
					}
					
				}
				
			}
			
			/// <summary>
			/// Debugger proxy that shows only the wrapped pair of the double case; the next three
			/// do the same for their cases.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal class DoubleSerPairDebugView
			{
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal ProcessorBase.TypedSeriesPair.DoubleSerPair _obj;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public DoubleSerPairDebugView(ProcessorBase.TypedSeriesPair.DoubleSerPair obj)
				{
					this._obj = obj;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<double> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this._obj.item;
					}
					
				}
				
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			internal class ChDatumSerPairDebugView
			{
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal ProcessorBase.TypedSeriesPair.ChDatumSerPair _obj;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ChDatumSerPairDebugView(ProcessorBase.TypedSeriesPair.ChDatumSerPair obj)
				{
					this._obj = obj;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this._obj.item;
					}
					
				}
				
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			internal class TickDatumSerPairDebugView
			{
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal ProcessorBase.TypedSeriesPair.TickDatumSerPair _obj;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public TickDatumSerPairDebugView(ProcessorBase.TypedSeriesPair.TickDatumSerPair obj)
				{
					this._obj = obj;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this._obj.item;
					}
					
				}
				
			}
			
			[System.Runtime.CompilerServices.SpecialName]
			internal class DateTimeSerPairDebugView
			{
				[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
				internal ProcessorBase.TypedSeriesPair.DateTimeSerPair _obj;
				
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public DateTimeSerPairDebugView(ProcessorBase.TypedSeriesPair.DateTimeSerPair obj)
				{
					this._obj = obj;
				}
				
				[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
				[System.Diagnostics.DebuggerNonUserCodeAttribute]
				public ProcessorBase.SeriesPair<System.DateTime> Item
				{
					[System.Diagnostics.DebuggerNonUserCodeAttribute]
					get
					{
						return this._obj.item;
					}
					
				}
				
			}
			
		}
		
		/// <summary>
		/// One named output of a calculation: its key, its typed pair, and the DataF closures the
		/// CalculateSet methods use to clear, extend, count and copy it. The stored DataF stays
		/// tied to the pair it was made from.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class ValueSeries
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal string key2;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal ProcessorBase.TypedSeriesPair seriesPair;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal ProcessorBase.DataF dataF;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public string Key
			{
				get
				{
					return this.key2;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public ProcessorBase.TypedSeriesPair SeriesPair
			{
				get
				{
					return this.seriesPair;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
			public ProcessorBase.DataF DataF
			{
				get
				{
					return this.dataF;
				}
				
			}
			
			public ValueSeries(string key, ProcessorBase.TypedSeriesPair seriesPair, ProcessorBase.DataF dataF)
			{
				this.key2 = key;
				this.seriesPair = seriesPair;
				this.dataF = dataF;
			}
			
		}
		
		/// <summary>
		/// Record holding one closure that adds a default element.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class SeriesF
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, Unit> appendDefault;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public FSharpFunc<Unit, Unit> AppendDefault
			{
				get
				{
					return this.appendDefault;
				}
				
			}
			
			public SeriesF(FSharpFunc<Unit, Unit> appendDefault)
			{
				this.appendDefault = appendDefault;
			}
			
		}
		
		/// <summary>
		/// What one calculation needs: its parameter list and its outputs, calcF (the calculation,
		/// called with true or false by CalculateSet), srcCntF for the number of steps of a full
		/// pass, setSrcIndSftCnt to move the sources, and calcWhole. When calcWhole is set, every
		/// CalculateSet method takes the whole-calculation path.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class CalcSetInner
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> paramList;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpList<ProcessorBase.ValueSeries> valueSeriesList;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<bool, Unit> calcF;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<Unit, int> srcCntF;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<int, Unit> setSrcIndSftCnt;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal bool calcWhole;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> Params
			{
				get
				{
					return this.paramList;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public FSharpList<ProcessorBase.ValueSeries> ValueSeriesList
			{
				get
				{
					return this.valueSeriesList;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
			public FSharpFunc<bool, Unit> CalcF
			{
				get
				{
					return this.calcF;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
			public FSharpFunc<Unit, int> SrcCntF
			{
				get
				{
					return this.srcCntF;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
			public FSharpFunc<int, Unit> SetSrcIndSftCnt
			{
				get
				{
					return this.setSrcIndSftCnt;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
			public bool CalcWhole
			{
				get
				{
					return this.calcWhole;
				}
				
			}
			
			/// <summary>
			/// Stores the arguments as given; nothing is checked or called here.
			/// </summary>
			public CalcSetInner(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> @params, FSharpList<ProcessorBase.ValueSeries> valueSeriesList, FSharpFunc<bool, Unit> calcF, FSharpFunc<Unit, int> srcCntF, FSharpFunc<int, Unit> setSrcIndSftCnt, bool calcWhole)
			{
				this.paramList = @params;
				this.valueSeriesList = valueSeriesList;
				this.calcF = calcF;
				this.srcCntF = srcCntF;
				this.setSrcIndSftCnt = setSrcIndSftCnt;
				this.calcWhole = calcWhole;
			}
			
		}
		
		/// <summary>
		/// Predicate for toParam: a case-sensitive ordinal comparison of the entry key, under which
		/// a null key matches only a null entry key.
		/// </summary>
		internal class KeyMatcher : FSharpFunc<Tuple<string, Tuple<object, TypeOfValue>>, bool>
		{
			public string key;
			internal KeyMatcher(string key)
			{
				this.key = key;
			}
			
			public override bool Invoke(Tuple<string, Tuple<object, TypeOfValue>> x)
			{
				return string.Equals(this.key, x.Item1);
			}
			
		}
		
		internal class IntParamExtractor : FSharpFunc<Tuple<object, TypeOfValue>, int>
		{
			public string k;
			internal IntParamExtractor(string k)
			{
				this.k = k;
			}
			
			/// <summary>
			/// Accepts only TypeOfValue tag 0, then unboxes Item1 to int. k is kept only to name
			/// the key in the error text.
			/// </summary>
			public override int Invoke(Tuple<object, TypeOfValue> param)
			{
				if (param.Item2.Tag == 0) {
					return ((int)param.Item1);
				}
				else {
					string message;
					message = string.Concat(string.Concat("param[", this.k), "] isn\'t int");
					throw new Exception(message);
				}
			}
			
		}
		
		internal class DoubleParamExtractor : FSharpFunc<Tuple<object, TypeOfValue>, double>
		{
			public string k;
			internal DoubleParamExtractor(string k)
			{
				this.k = k;
			}
			
			/// <summary>
			/// Accepts only tag 1, then unboxes Item1 to double, with the same error pattern as
			/// IntParamExtractor.
			/// </summary>
			public override double Invoke(Tuple<object, TypeOfValue> param)
			{
				if (param.Item2.Tag == 1) {
					return ((double)param.Item1);
				}
				else {
					string message;
					message = string.Concat(string.Concat("param[", this.k), "] isn\'t double");
					throw new Exception(message);
				}
			}
			
		}
		
		/// <summary>
		/// Runs one CalcSetInner in one of three modes and returns one display-writing action per
		/// output. ParamsToCalcI takes a parameter list and yields a CalcSetInner.
		/// </summary>
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		public sealed class CalculateSet
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal ProcessorBase.CalcSetInner calcSetInner;
			
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner> paramsToCalcI;
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public ProcessorBase.CalcSetInner CalcSetInner
			{
				get
				{
					return this.calcSetInner;
				}
				
			}
			
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner> ParamsToCalcI
			{
				get
				{
					return this.paramsToCalcI;
				}
				
			}
			
			public CalculateSet(ProcessorBase.CalcSetInner calcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner> paramsToCalcI)
			{
				this.calcSetInner = calcSetInner;
				this.paramsToCalcI = paramsToCalcI;
			}
			
			/// <summary>
			/// Full recalculation. It clears each processing series, asks srcCntF for the step
			/// count, runs IndexedCalcStep for shift counts srcN - 1 down to 0, and then builds
			/// CopyAll actions. Example: srcN 3 gives steps at shifts 2, 1 and 0; srcN 0 gives no
			/// steps and copies the processing series as they are after the clear.
			/// </summary>
			public FSharpList<FSharpFunc<Unit, Unit>> CalcAll_Tasks()
			{
				ProcessorBase.CalcSetInner calcI;
				ProcessorBase.CalculateSet self;
				self = this;
				if (this.calcSetInner.calcWhole) {
					return self.CalcWhole_Tasks();
				}
				else {
					int srcN;
					calcI = this.calcSetInner;
					// The clear comes before srcCntF and before any step, so the steps fill
					// emptied processing series rather than the results of an earlier pass.
					Microsoft.FSharp.Collections.ListModule.Iterate<ProcessorBase.ValueSeries>(new ProcessorBase.ClearTask(), calcI.valueSeriesList);
					srcN = calcI.srcCntF.Invoke(null);
					try {
						// The descending range, ending at 0, is turned into a list before
						// iterating. Errors inside calcF are logged by IndexedCalcStep, so the
						// loop goes on after a failing step.
						Microsoft.FSharp.Collections.ListModule.Iterate<int>(new ProcessorBase.IndexedCalcStep(calcI), SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(srcN - 1, -1, 0))));
					}
					finally {
						// Runs even when a step throws outside calcF, so the sources are put back
						// at shift 0 whatever happens in the loop.
						calcI.setSrcIndSftCnt.Invoke(0);
					}
					// Map builds the list now, so each processing series is read into its array
					// here. The display series change only when the caller runs the returned
					// actions.
					return Microsoft.FSharp.Collections.ListModule.Map<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>(new ProcessorBase.CopyAllTask(), calcI.valueSeriesList);
				}
			}
			
			/// <summary>
			/// Update pass: calls calcF(false) without clearing or appending. It then builds
			/// CopyUpdate actions that overwrite each display series' last element with processing
			/// item 0, read without the shift.
			/// </summary>
			public FSharpList<FSharpFunc<Unit, Unit>> CalcUpdate_Tasks()
			{
				ProcessorBase.CalculateSet self;
				self = this;
				if (this.calcSetInner.calcWhole) {
					return self.CalcWhole_Tasks();
				}
				else {
					ProcessorBase.CalcSetInner calcI;
					this.calcSetInner.calcF.Invoke(false);
					calcI = this.calcSetInner;
					return Microsoft.FSharp.Collections.ListModule.Map<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>(new ProcessorBase.CopyUpdateTask(), calcI.valueSeriesList);
				}
			}
			
			/// <summary>
			/// Append pass: first grows every non-empty processing series by a default element and
			/// then runs calcF(true). The CopyAppend actions it returns add processing item 0 to
			/// each display series.
			/// </summary>
			public FSharpList<FSharpFunc<Unit, Unit>> CalcAppend_Tasks()
			{
				ProcessorBase.CalculateSet self;
				self = this;
				if (this.calcSetInner.calcWhole) {
					return self.CalcWhole_Tasks();
				}
				else {
					ProcessorBase.CalcSetInner calcI;
					calcI = this.calcSetInner;
					Microsoft.FSharp.Collections.ListModule.Iterate<ProcessorBase.ValueSeries>(new ProcessorBase.AppendDefaultPreTask(), calcI.valueSeriesList);
					this.calcSetInner.calcF.Invoke(true);
					calcI = this.calcSetInner;
					return Microsoft.FSharp.Collections.ListModule.Map<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>(new ProcessorBase.CopyAppendTask(), calcI.valueSeriesList);
				}
			}
			
			/// <summary>
			/// Path for calcWhole sets, returned by all three public methods in that case. It calls
			/// calcF(true) once, with no clearing, appending or shifting here, then copies every
			/// output in full.
			/// </summary>
			internal FSharpList<FSharpFunc<Unit, Unit>> CalcWhole_Tasks()
			{
				ProcessorBase.CalcSetInner calcI;
				this.calcSetInner.calcF.Invoke(true);
				calcI = this.calcSetInner;
				return Microsoft.FSharp.Collections.ListModule.Map<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>(new ProcessorBase.CopyAllWholeTask(), calcI.valueSeriesList);
			}
			
			/// <summary>
			/// The same list as CalcSetInner.ValueSeriesList, exposed without going through the
			/// inner record.
			/// </summary>
			public FSharpList<ProcessorBase.ValueSeries> ValSeriesList
			{
				get
				{
					return this.calcSetInner.valueSeriesList;
				}
				
			}
			
		}
		
		/// <summary>
		/// Used by CalcAll_Tasks to empty each processing series before the stepwise recalculation.
		/// </summary>
		internal class ClearTask : FSharpFunc<ProcessorBase.ValueSeries, Unit>
		{
			internal ClearTask()
			{
			}
			
			public override Unit Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.clear.Invoke(null);
			}
			
		}
		
		/// <summary>
		/// Used once per IndexedCalcStep, before calcF, to add a default element to each non-empty
		/// processing series.
		/// </summary>
		internal class AppendDefaultTask : FSharpFunc<ProcessorBase.ValueSeries, Unit>
		{
			internal AppendDefaultTask()
			{
			}
			
			public override Unit Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.appendDefault.Invoke(null);
			}
			
		}
		
		internal class IndexedCalcStep : FSharpFunc<int, Unit>
		{
			public ProcessorBase.CalcSetInner calcI;
			internal IndexedCalcStep(ProcessorBase.CalcSetInner calcI)
			{
				this.calcI = calcI;
			}
			
			/// <summary>
			/// One step of the full recalculation: move the sources to shift i, extend each
			/// processing series, then call calcF(true). An exception from calcF is written through
			/// MisaNo.Log.logF with an "[Error]" prefix and the step returns normally, so one
			/// failing index does not stop the others. Exceptions from the shift setter or the
			/// append still propagate.
			/// </summary>
			public override Unit Invoke(int i)
			{
				Unit result;
				this.calcI.setSrcIndSftCnt.Invoke(i);
				Microsoft.FSharp.Collections.ListModule.Iterate<ProcessorBase.ValueSeries>(new ProcessorBase.AppendDefaultTask(), this.calcI.valueSeriesList);
				try {
					result = this.calcI.calcF.Invoke(true);
				}
				catch (Exception ex) {
					result = MisaNo.Log.logF.Invoke(string.Concat("[Error]", ex.ToString()));
				}
				return result;
			}
			
		}
		
		internal class CopyAllTask : FSharpFunc<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>
		{
			internal CopyAllTask()
			{
			}
			
			/// <summary>
			/// Runs the first stage of CopyAll, which reads the processing series now and returns
			/// the display-writing action.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.copyAll.Invoke(null);
			}
			
		}
		
		internal class CopyUpdateTask : FSharpFunc<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>
		{
			internal CopyUpdateTask()
			{
			}
			
			/// <summary>
			/// First stage of CopyUpdate, which yields a no-op action when the processing series is
			/// empty.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.copyUpdate.Invoke(null);
			}
			
		}
		
		internal class AppendDefaultPreTask : FSharpFunc<ProcessorBase.ValueSeries, Unit>
		{
			internal AppendDefaultPreTask()
			{
			}
			
			/// <summary>
			/// Used by CalcAppend_Tasks before calcF; it makes the same appendDefault call as
			/// AppendDefaultTask.
			/// </summary>
			public override Unit Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.appendDefault.Invoke(null);
			}
			
		}
		
		internal class CopyAppendTask : FSharpFunc<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>
		{
			internal CopyAppendTask()
			{
			}
			
			/// <summary>
			/// First stage of CopyAppend, which yields a no-op action when the processing series is
			/// empty.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.copyAppend.Invoke(null);
			}
			
		}
		
		internal class CopyAllWholeTask : FSharpFunc<ProcessorBase.ValueSeries, FSharpFunc<Unit, Unit>>
		{
			internal CopyAllWholeTask()
			{
			}
			
			/// <summary>
			/// The same CopyAll first stage, used by CalcWhole_Tasks.
			/// </summary>
			public override FSharpFunc<Unit, Unit> Invoke(ProcessorBase.ValueSeries vSer)
			{
				return vSer.dataF.copyAll.Invoke(null);
			}
			
		}
		
	}
	
}
