/*
 * Provides the comparison, equality and hashing routines for the chart's F# record and union
 * types, a lookup that picks a session schedule by date, and the TransformPair and MinMax records.
 * Hashes start from a seed of 0, or from the union case tag, and fold in one field at a time with
 * a shift-and-add step. Orderings check fields in a fixed priority. Numbers are compared with
 * plain < and >, and any pair that is neither less, greater nor equal (a NaN) goes to the generic
 * F# comparer. Union routines switch on the tag and cast both sides to the matching case, so
 * unless a routine compares tags itself, the caller must make sure both values share a case. None
 * of the routines keeps state between calls.
 */
using System;
using Microsoft.FSharp.Core;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    [Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    [Microsoft.FSharp.Core.AutoOpenAttribute]
    public static partial class BaseTypes
    {
        /// <summary>
        /// Combines the seven viewport fields into one hash. Each step folds the previous value in
        /// by shifting it left 6 and right 2 and adding a fixed offset, so the result depends on
        /// field order. Reordering these lines changes every hash, and any field added to viewport
        /// equality must also be hashed here or equal viewports may hash apart.
        /// </summary>
        internal static int ViewportHashCode(System.Collections.IEqualityComparer comp, Viewport @this, Unit unitVar)
        {
            // The running hash starts at 0. In the first step both shifts of 0 are 0, so that step
            // yields the fixed offset plus the hash of viewDatumWidth alone.
            int hashValue = 0;
            // Each step can overflow int. In C#'s default unchecked context the sum wraps around
            // rather than throwing, and the hash depends on that wrapping staying the same.
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewDatumWidth) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            // >> on a negative int is an arithmetic shift that copies the sign bit. The left and
            // right shifts together spread the previous step's bits before the next field's hash
            // is added.
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewLeftMargin) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewMargin) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewMax) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewMin) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewTo) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            // Fields are hashed from DatumWidth back to From, the reverse of the order the
            // comparison checks them. For agreement with equality only the set of fields must
            // match; the order here only fixes the hash values themselves.
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.viewFrom) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            return hashValue;
        }
        
        /// <summary>
        /// The rest of the viewport ordering after From and To: a positive result so far stands;
        /// otherwise Min, Max, Margin, LeftMargin and DatumWidth decide in that order, NaN through
        /// the comparer.
        /// </summary>
        internal static int CompareViewportTailWithComparer(System.Collections.IComparer comp, Viewport @this, Viewport obj, int num, Unit unitVar)
        {
            // num is the result already found for the fields before Min. Only a positive value
            // returns early. Zero or a negative value moves on to Min, so a caller that has
            // already found this smaller must return that result itself rather than pass it in.
            if (num > 0)
                return num;
            // The same five fields are listed in the same order in x and y, and this order is the
            // tie-break priority. Adding a field means adding it to both arrays at the same index.
            double[] x = { @this.viewMin, @this.viewMax, @this.viewMargin, @this.viewLeftMargin, @this.viewDatumWidth };
            double[] y = { obj.viewMin, obj.viewMax, obj.viewMargin, obj.viewLeftMargin, obj.viewDatumWidth };
            for (int i = 0; i < x.Length; i++)
            {
                // Example: Min 1.0 against 1.0 gives 0 and the loop goes on; Max 5.0 against 6.0
                // gives -1, which is returned without reading the remaining fields. When either
                // value is NaN, the <, > and == tests all fail and the comparer decides instead of
                // the pair counting as equal.
                int c = x[i] < y[i] ? -1 : x[i] > y[i] ? 1 : x[i] == y[i] ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x[i], y[i]);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        /// <summary>
        /// Runs the same tail ordering with the default F# generic comparer, for callers that have
        /// no comparer to pass.
        /// </summary>
        internal static int CompareViewportTail(Viewport @this, Viewport obj, int num, Unit unitVar)
        {
            return CompareViewportTailWithComparer(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, @this, obj, num, unitVar);
        }

        /// <summary>
        /// The rest of viewport equality after From, To and Min: Max, Margin, LeftMargin and
        /// DatumWidth, two NaN values counting as equal.
        /// </summary>
        internal static bool EqualsViewportTail(Viewport @this, Viewport obj, Unit unitVar)
        {
            // Min is not listed here, unlike the comparison tail. Any field added to this list
            // must also be folded into ViewportHashCode so that equal viewports keep equal hashes.
            double[] x = { @this.viewMax, @this.viewMargin, @this.viewLeftMargin, @this.viewDatumWidth };
            double[] y = { obj.viewMax, obj.viewMargin, obj.viewLeftMargin, obj.viewDatumWidth };
            // x != x is true only for NaN, so a pair passes when the numbers are equal or both are
            // NaN. A NaN against a number fails and ends the check at that field.
            for (int i = 0; i < x.Length; i++)
                if (!(x[i] == y[i] || (x[i] != x[i] && y[i] != y[i])))
                    return false;
            return true;
        }

        /// <summary>
        /// Orders two bar intervals of the same kind by their count. obj is cast to the same case
        /// as this, so both must share a tag; mixing kinds, such as seconds against minutes, throws
        /// an InvalidCastException instead of ordering them.
        /// </summary>
        internal static int CompareDataTypes(DataType @this, DataType obj, Unit unitVar)
        {
            // Going by the casts, tags 0 to 4 are seconds, minutes, days, weeks and months. Only
            // the tag of this is read, so obj's case is trusted to match. Example: BarMin 5
            // against BarMin 15 reaches case 1 and returns -1.
            switch (@this.Tag)
            {
                case 0:
                    {
                        DataType.BarSec arg00 = ((DataType.BarSec)@this);
                        DataType.BarSec arg10 = ((DataType.BarSec)obj);
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        // get and item are the interval counts. They are compared with < and >
                        // rather than subtracted, so extreme counts cannot overflow into a result
                        // with the wrong sign.
                        int get = arg00.item;
                        int item = arg10.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 1:
                    {
                        DataType.BarMin arg001 = ((DataType.BarMin)@this);
                        DataType.BarMin arg101 = ((DataType.BarMin)obj);
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int get = arg001.item;
                        int item = arg101.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 2:
                    {
                        DataType.BarDay arg002 = ((DataType.BarDay)@this);
                        DataType.BarDay arg102 = ((DataType.BarDay)obj);
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int get = arg002.item;
                        int item = arg102.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 3:
                    {
                        DataType.BarWeek arg003 = ((DataType.BarWeek)@this);
                        DataType.BarWeek arg103 = ((DataType.BarWeek)obj);
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int get = arg003.item;
                        int item = arg103.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 4:
                    {
                        DataType.BarMonth arg004 = ((DataType.BarMonth)@this);
                        DataType.BarMonth arg104 = ((DataType.BarMonth)obj);
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int get = arg004.item;
                        int item = arg104.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                // Tags outside the five bar kinds compare as equal.
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Same ordering as CompareDataTypes and the same rule that both values share one case.
        /// This overload takes an already cast argument.
        /// </summary>
        internal static int CompareDataTypesDirect(DataType @this, DataType objCast, Unit unitVar)
        {
            // Matches CompareDataTypes branch for branch apart from not fetching a comparer. A
            // change to the interval ordering must be made in both methods or the two will
            // disagree.
            switch (@this.Tag)
            {
                case 0:
                    {
                        DataType.BarSec arg00 = ((DataType.BarSec)@this);
                        DataType.BarSec arg10 = ((DataType.BarSec)objCast);
                        int get = arg00.item;
                        int item = arg10.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 1:
                    {
                        DataType.BarMin arg001 = ((DataType.BarMin)@this);
                        DataType.BarMin arg101 = ((DataType.BarMin)objCast);
                        int get = arg001.item;
                        int item = arg101.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 2:
                    {
                        DataType.BarDay arg002 = ((DataType.BarDay)@this);
                        DataType.BarDay arg102 = ((DataType.BarDay)objCast);
                        int get = arg002.item;
                        int item = arg102.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 3:
                    {
                        DataType.BarWeek arg003 = ((DataType.BarWeek)@this);
                        DataType.BarWeek arg103 = ((DataType.BarWeek)objCast);
                        int get = arg003.item;
                        int item = arg103.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                case 4:
                    {
                        DataType.BarMonth arg004 = ((DataType.BarMonth)@this);
                        DataType.BarMonth arg104 = ((DataType.BarMonth)objCast);
                        int get = arg004.item;
                        int item = arg104.item;
                        if (get < item)
                            return -1;
                        else
                            if (get > item)
                                return 1;
                            else
                                return 0;
                    }
                // As in CompareDataTypes, a tag outside the five bar kinds reports equality rather
                // than throwing.
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Walks the list from the head and returns the sessions of the first entry whose date is
        /// on or before dt. The first match wins, so the list must be ordered newest date first for
        /// dt to pick up the latest applicable schedule. For example, with entries for D2 then D1,
        /// where D2 is later, a dt between D1 and D2 skips D2 and returns D1's sessions.
        /// </summary>
        internal static Session[] FindSessionsForDate(DateTime dt, FSharpList<Tuple<DateTime, Session[]>> list)
        {
            // An empty F# list has a null tail, so the loop ends only after every entry has been
            // tried.
            while (list.TailOrNull != null)
            {
                // current keeps the node being examined, because list is moved to the tail only
                // after the head has been checked.
                FSharpList<Tuple<DateTime, Session[]>> current = list;
                FSharpList<Tuple<DateTime, Session[]>> tl = current.TailOrNull;
                // HeadOrDefault always holds an entry at this point, because the loop condition
                // has already ruled out the empty list.
                Tuple<DateTime, Session[]> head = current.HeadOrDefault;
                // F# generic less-or-equal on DateTime, so an entry dated exactly dt matches.
                // Example with entries for day 10 then day 1: dt on day 10 returns day 10's
                // sessions, dt on day 5 skips day 10 and returns day 1's, and a dt before day 1
                // runs off the list and throws.
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(head.Item1, dt))
                    return head.Item2;
                // Only the local parameter moves to the tail. F# lists are immutable, so the
                // caller's list is unchanged.
                list = tl;
            }
            // Reached when the list is empty or every entry starts after dt. Callers get an
            // exception, never an empty array.
            throw new Exception(String.Concat("failed to find session for ", dt.ToString()));
        }
        
        /// <summary>
        /// Orders indicator parameters by name using ordinal, culture-independent order, then by
        /// value type, then by decimal scale, then by the hidden flag. A visible parameter sorts
        /// before a hidden one when everything else ties.
        /// </summary>
        internal static int CompareIndicatorParams(IndicatorParamInfo @this, IndicatorParamInfo obj, Unit unitVar)
        {
            global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            int nameResult;
            // CompareOrdinal may return any negative or positive number, not only -1 or 1, and
            // that value is returned unchanged. Callers should test only the sign.
            nameResult = String.CompareOrdinal(@this.nameText, obj.nameText);
            if (nameResult < 0)
                return nameResult;
            else
                if (nameResult > 0)
                    return nameResult;
                else
                    {
                        comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int typeResult;
                        // The second key is decided by the value type's own structural CompareTo,
                        // given the default generic comparer fetched above.
                        typeResult = @this.valueType.CompareTo(obj.valueType, comp);
                        if (typeResult < 0)
                            return typeResult;
                        else
                            if (typeResult > 0)
                                return typeResult;
                            else
                                {
                                    comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                    int scaleResult;
                                    // decimalScale is compared with < and >, so this key yields
                                    // exactly -1, 0 or 1. Example: equal names and types with
                                    // scales 2 and 4 give -1, and the hidden flags are never read.
                                    int get = @this.decimalScale;
                                    int item = obj.decimalScale;
                                    if (get < item)
                                        scaleResult = -1;
                                    else
                                        if (get > item)
                                            scaleResult = 1;
                                        else
                                            scaleResult = 0;
                                    if (scaleResult < 0)
                                        return scaleResult;
                                    else
                                        if (scaleResult > 0)
                                            return scaleResult;
                                        else
                                            {
                                                comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                                var get1 = @this.isHidden;
                                                var item1 = obj.isHidden;
                                                // The flags are mapped to 0 and 1 so that false
                                                // sorts before true.
                                                if ((get1 ? 1 : 0) < (item1 ? 1 : 0))
                                                    return -1;
                                                else
                                                    if ((get1 ? 1 : 0) > (item1 ? 1 : 0))
                                                        return 1;
                                                    else
                                                        return 0;
                                            }
                                }
                    }
        }
        
        /// <summary>
        /// Same four-key ordering as CompareIndicatorParams. comp is passed only to the value type
        /// comparison.
        /// </summary>
        internal static int CompareIndicatorParamsWith(System.Collections.IComparer comp, IndicatorParamInfo @this, IndicatorParamInfo objTemp, Unit unitVar)
        {
            int nameResult;
            // Names are ordered ordinally here too, independent of comp. A comparer passed in
            // cannot change how names sort, only how value types compare.
            nameResult = String.CompareOrdinal(@this.nameText, objTemp.nameText);
            if (nameResult < 0)
                return nameResult;
            else
                if (nameResult > 0)
                    return nameResult;
                else
                    {
                        int typeResult;
                        typeResult = @this.valueType.CompareTo(objTemp.valueType, comp);
                        if (typeResult < 0)
                            return typeResult;
                        else
                            if (typeResult > 0)
                                return typeResult;
                            else
                                {
                                    // Scale and hidden flag follow exactly as in
                                    // CompareIndicatorParams. A change to either key must be made
                                    // in both methods so that the two orderings stay the same.
                                    int scaleResult;
                                    int get = @this.decimalScale;
                                    int item = objTemp.decimalScale;
                                    if (get < item)
                                        scaleResult = -1;
                                    else
                                        if (get > item)
                                            scaleResult = 1;
                                        else
                                            scaleResult = 0;
                                    if (scaleResult < 0)
                                        return scaleResult;
                                    else
                                        if (scaleResult > 0)
                                            return scaleResult;
                                        else
                                            {
                                                var get1 = @this.isHidden;
                                                var item1 = objTemp.isHidden;
                                                if ((get1 ? 1 : 0) < (item1 ? 1 : 0))
                                                    return -1;
                                                else
                                                    if ((get1 ? 1 : 0) > (item1 ? 1 : 0))
                                                        return 1;
                                                    else
                                                        return 0;
                                            }
                                }
                    }
        }
        
        /// <summary>
        /// Orders two PF values by timestamp, then the from value, then the to value. Both
        /// arguments are cast to PFValue, so a caller must already know both are of that case.
        /// </summary>
        internal static int CompareTypedPFValues(TypedValue @this, TypedValue obj, Unit unitVar)
        {
            // These casts throw InvalidCastException when either value is another case.
            // CompareTypedValues calls this only after finding that both tags are equal, which
            // keeps the casts valid on that path.
            TypedValue.PFValue arg00 = ((TypedValue.PFValue)@this);
            TypedValue.PFValue arg10 = ((TypedValue.PFValue)obj);
            // The timestamp is the first key, so two PF values with different times are ordered by
            // time alone and their from and to values are never read.
            int timestampResult = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, arg00.timestamp, arg10.timestamp);
            if (timestampResult < 0)
                return timestampResult;
            else
                if (timestampResult > 0)
                    return timestampResult;
                else
                    {
                        int _compareResult = 0;
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        double get = arg00._fromV;
                        double item = arg10._fromV;
                        // Plain less-than and greater-than cover ordinary numbers. Only when
                        // neither holds and the two are not equal, meaning a NaN is involved, does
                        // the generic F# comparer decide, so NaN still gets a consistent place in
                        // the order.
                        if (get < item)
                            _compareResult = -1;
                        else
                            if (get > item)
                                _compareResult = 1;
                            else
                                if (get == item)
                                    _compareResult = 0;
                                else
                                    _compareResult = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                        // A nonzero from result is returned at once. Only a tie on from, including
                        // a comparer tie between NaN values, moves on to the to values.
                        if (_compareResult < 0)
                            return _compareResult;
                        else
                            if (_compareResult > 0)
                                return _compareResult;
                            else
                                {
                                    comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                    // get and item are reused for the to values. Example: same
                                    // timestamp, from 100.0 against 100.0, to 105.0 against 103.0:
                                    // from gives 0, then to gives 1.
                                    get = arg00.toValue;
                                    item = arg10.toValue;
                                    if (get < item)
                                        return -1;
                                    else
                                        if (get > item)
                                            return 1;
                                        else
                                            if (get == item)
                                                return 0;
                                            else
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                                }
                    }
        }
        
        /// <summary>
        /// Orders plotted values. A null obj sorts before this. Values of different kinds are
        /// ordered by tag difference, so every ChDatum value sorts before every tick value, tick
        /// before PF, and PF before plain doubles. Values of the same kind compare by their own
        /// contents.
        /// </summary>
        internal static int CompareTypedValues(TypedValue @this, TypedValue obj, Unit unitVar)
        {
            // Any non-null value is greater than null, so nulls gather at the start of a sort.
            if (obj == null)
                return 1;
            else
                {
                    int get = @this._tag;
                    int item = obj._tag;
                    // Tags are taken to be 0 ChDatum, 1 tick, 2 PF and 3 double, going by the
                    // casts below. When the tags differ, the tag difference is returned, which
                    // lies between -3 and 3. Example: a ChDatum value against a double returns 0 -
                    // 3 = -3.
                    if (get == item)
                        switch (@this.Tag)
                        {
                            case 0:
                            // default shares the ChDatum branch, so a tag outside 0 to 3 is
                            // handled as a ChDatum, and the cast throws if the value is not one.
                            default:
                                TypedValue.ChDatumValue arg00 = ((TypedValue.ChDatumValue)@this);
                                TypedValue.ChDatumValue arg10 = ((TypedValue.ChDatumValue)obj);
                                global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                global::Trading.SeriesData.ChDatum get1 = arg00.datum;
                                global::Trading.SeriesData.ChDatum item1 = arg10.datum;
                                // The datum's own comparer-taking CompareTo decides, always with
                                // the default generic comparer in this method.
                                return get1.CompareTo(item1, comp);
                            case 1:
                                TypedValue.TickDatumValue arg001 = ((TypedValue.TickDatumValue)@this);
                                TypedValue.TickDatumValue arg101 = ((TypedValue.TickDatumValue)obj);
                                comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                global::Trading.SeriesData.TickDatum get2 = arg001.tickDatum;
                                global::Trading.SeriesData.TickDatum item2 = arg101.tickDatum;
                                return get2.CompareTo(item2, comp);
                            case 2:
                                {
                                    // null is passed as the F# unit argument, which compiled code
                                    // represents as null.
                                    return CompareTypedPFValues(@this, obj, null);
                                }
                            case 3:
                                TypedValue.DoubleValue arg003 = ((TypedValue.DoubleValue)@this);
                                TypedValue.DoubleValue arg103 = ((TypedValue.DoubleValue)obj);
                                comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                double get3 = arg003.number;
                                double item3 = arg103.number;
                                // Example: 2.5 against 3.0 gives -1. NaN against 3.0 fails all
                                // three tests and goes to the comparer.
                                if (get3 < item3)
                                    return -1;
                                else
                                    if (get3 > item3)
                                        return 1;
                                    else
                                        if (get3 == item3)
                                            return 0;
                                        else
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get3, item3);
                        }
                    else
                        return get - item;
                }
        }
        
        /// <summary>
        /// Comparer-taking form of the PF ordering: timestamp, then from value, then to value, with
        /// comp used for the timestamp and for NaN cases.
        /// </summary>
        internal static int CompareTypedValuesWith(System.Collections.IComparer comp, TypedValue @this, TypedValue objCast, Unit unitVar)
        {
            // Both sides are cast to PFValue, so this method suits only values already known to be
            // PF. CompareTypedValuesWithObject reaches it only after matching the tags.
            TypedValue.PFValue arg00 = ((TypedValue.PFValue)@this);
            TypedValue.PFValue arg10 = ((TypedValue.PFValue)objCast);
            int timestampResult = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, arg00.timestamp, arg10.timestamp);
            if (timestampResult < 0)
                return timestampResult;
            else
                if (timestampResult > 0)
                    return timestampResult;
                else
                    {
                        int _compareResult = 0;
                        double get = arg00._fromV;
                        double item = arg10._fromV;
                        // Ordinary numbers are settled by < and >, so comp is consulted for the
                        // doubles only when a NaN makes all three tests fail.
                        if (get < item)
                            _compareResult = -1;
                        else
                            if (get > item)
                                _compareResult = 1;
                            else
                                if (get == item)
                                    _compareResult = 0;
                                else
                                    _compareResult = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                        if (_compareResult < 0)
                            return _compareResult;
                        else
                            if (_compareResult > 0)
                                return _compareResult;
                            else
                                {
                                    // The to values break a tie on timestamp and from. Example: to
                                    // 1.5 against 1.5 gives 0, so the two PF values rank equal.
                                    get = arg00.toValue;
                                    item = arg10.toValue;
                                    if (get < item)
                                        return -1;
                                    else
                                        if (get > item)
                                            return 1;
                                        else
                                            if (get == item)
                                                return 0;
                                            else
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                                }
                    }
        }
        
        /// <summary>
        /// Same ordering as CompareTypedValues, but it threads the supplied comparer through to the
        /// nested data. obj is checked for null while objCast supplies the fields, so both must
        /// refer to the same value.
        /// </summary>
        internal static int CompareTypedValuesWithObject(System.Collections.IComparer comp, TypedValue @this, object obj, TypedValue objCast, Unit unitVar)
        {
            // obj is cast to TypedValue before the null test. A non-null obj of some other type
            // therefore throws InvalidCastException here rather than being ordered.
            if ((TypedValue)obj == null)
                return 1;
            else
                {
                    // The tag is read from objCast while the null test used obj, so both must be
                    // the same reference. Example: a tick value against a PF value returns 1 - 2 =
                    // -1.
                    int get = @this._tag;
                    int item = objCast._tag;
                    if (get == item)
                        switch (@this.Tag)
                        {
                            case 0:
                            // As in CompareTypedValues, an unexpected tag falls into the ChDatum
                            // branch and its casts.
                            default:
                                TypedValue.ChDatumValue arg00 = ((TypedValue.ChDatumValue)@this);
                                TypedValue.ChDatumValue arg10 = ((TypedValue.ChDatumValue)objCast);
                                global::Trading.SeriesData.ChDatum get1 = arg00.datum;
                                global::Trading.SeriesData.ChDatum item1 = arg10.datum;
                                // The caller's comparer is passed down into the datum, whereas
                                // CompareTypedValues always passes the default one.
                                return get1.CompareTo(item1, comp);
                            case 1:
                                TypedValue.TickDatumValue arg001 = ((TypedValue.TickDatumValue)@this);
                                TypedValue.TickDatumValue arg101 = ((TypedValue.TickDatumValue)objCast);
                                global::Trading.SeriesData.TickDatum get2 = arg001.tickDatum;
                                global::Trading.SeriesData.TickDatum item2 = arg101.tickDatum;
                                return get2.CompareTo(item2, comp);
                            case 2:
                                {
                                    // PF values defer to the comparer-taking PF ordering, not
                                    // CompareTypedPFValues, so the supplied comparer is honoured.
                                    return CompareTypedValuesWith(comp, @this, objCast, null);
                                }
                            case 3:
                                TypedValue.DoubleValue arg003 = ((TypedValue.DoubleValue)@this);
                                TypedValue.DoubleValue arg103 = ((TypedValue.DoubleValue)objCast);
                                // The numbers are compared directly. Example: NaN against NaN
                                // fails all three tests and returns whatever the supplied comp
                                // decides.
                                double get3 = arg003.number;
                                double item3 = arg103.number;
                                if (get3 < item3)
                                    return -1;
                                else
                                    if (get3 > item3)
                                        return 1;
                                    else
                                        if (get3 == item3)
                                            return 0;
                                        else
                                            return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get3, item3);
                        }
                    else
                        return get - item;
                }
        }
        
        /// <summary>
        /// Each case seeds the hash with its own tag, 0 to 3, before folding in its fields. Values
        /// of different kinds with equal contents therefore still tend to hash apart.
        /// </summary>
        internal static int TypedValueHashCode(System.Collections.IEqualityComparer comp, TypedValue @this, Unit unitVar)
        {
            // Every branch overwrites hashValue with its own seed before folding, so this starting
            // value is never what gets folded.
            int hashValue = 0;
            switch (@this.Tag)
            {
                case 0:
                default:
                    {
                        TypedValue.ChDatumValue arg00 = ((TypedValue.ChDatumValue)@this);
                        hashValue = 0;
                        // With seed 0 both shifts give 0, so a ChDatum value hashes to the fixed
                        // offset plus the datum's own comparer-taking hash.
                        hashValue = -1640531527 + (arg00.datum.GetHashCode(comp) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        return hashValue;
                    }
                case 1:
                    {
                        TypedValue.TickDatumValue arg001 = ((TypedValue.TickDatumValue)@this);
                        // Seed 1: 1 << 6 is 64 and 1 >> 2 is 0, so a tick value hashes to the
                        // offset plus the tick hash plus 64.
                        hashValue = 1;
                        hashValue = -1640531527 + (arg001.tickDatum.GetHashCode(comp) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        return hashValue;
                    }
                case 2:
                    {
                        TypedValue.PFValue arg002 = ((TypedValue.PFValue)@this);
                        // Seed 2: 2 << 6 is 128 and 2 >> 2 is 0, so the to value's step adds 128
                        // before the from and timestamp steps fold in.
                        hashValue = 2;
                        // PF fields are folded in as to, from, timestamp. The order must stay
                        // fixed for hashes to be stable.
                        hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, arg002.toValue) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, arg002._fromV) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, arg002.timestamp) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        return hashValue;
                    }
                case 3:
                    {
                        TypedValue.DoubleValue arg003 = ((TypedValue.DoubleValue)@this);
                        // Seed 3: 3 << 6 is 192 and 3 >> 2 is 0, so a double hashes to the offset
                        // plus the number's hash plus 192.
                        hashValue = 3;
                        hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, arg003.number) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
                        return hashValue;
                    }
            }
        }
        
        /// <summary>
        /// Structural equality with a supplied comparer. Different kinds are never equal. Doubles
        /// here use ==, so a NaN field makes two values unequal even against itself.
        /// </summary>
        internal static bool TypedValueEqualsWith(TypedValue @this, TypedValue that, System.Collections.IEqualityComparer comp, Unit unitVar)
        {
            // _tag is compared before any cast, so unlike TypedValueEquals this method accepts
            // values of different kinds and returns false rather than throwing.
            if (@this._tag == that._tag)
                switch (@this.Tag)
                {
                    case 0:
                    default:
                        TypedValue.ChDatumValue arg00 = ((TypedValue.ChDatumValue)@this);
                        TypedValue.ChDatumValue arg10 = ((TypedValue.ChDatumValue)that);
                        global::Trading.SeriesData.ChDatum get = arg00.datum;
                        global::Trading.SeriesData.ChDatum item = arg10.datum;
                        // The datum's comparer-taking Equals receives comp, so the caller's
                        // equality rules reach the nested data.
                        return get.Equals(item, comp);
                    case 1:
                        TypedValue.TickDatumValue arg001 = ((TypedValue.TickDatumValue)@this);
                        TypedValue.TickDatumValue arg101 = ((TypedValue.TickDatumValue)that);
                        global::Trading.SeriesData.TickDatum get1 = arg001.tickDatum;
                        global::Trading.SeriesData.TickDatum item1 = arg101.tickDatum;
                        return get1.Equals(item1, comp);
                    case 2:
                        TypedValue.PFValue arg002 = ((TypedValue.PFValue)@this);
                        TypedValue.PFValue arg102 = ((TypedValue.PFValue)that);
                        // Only the timestamp goes through comp. The two doubles use == and ignore
                        // comp, so a NaN from or to value fails whatever comparer is supplied.
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, arg002.timestamp, arg102.timestamp))
                            if (arg002._fromV == arg102._fromV)
                                return arg002.toValue == arg102.toValue;
                            else
                                return false;
                        else
                            return false;
                    case 3:
                        TypedValue.DoubleValue arg003 = ((TypedValue.DoubleValue)@this);
                        TypedValue.DoubleValue arg103 = ((TypedValue.DoubleValue)that);
                        // Example: two DoubleValue NaN give false here, but TypedValueEquals
                        // returns true for the same pair.
                        return arg003.number == arg103.number;
                }
            else
                return false;
        }
        
        /// <summary>
        /// Equality used by Equals. Unlike TypedValueEqualsWith, two NaN doubles count as equal
        /// here, so a value always equals itself. obj is cast to the same case as this, so both
        /// must share a kind.
        /// </summary>
        internal static bool TypedValueEquals(TypedValue @this, TypedValue obj, Unit unitVar)
        {
            // item1 and item2 are shared scratch variables, reused first for the from pair and
            // then for the to pair in the PF case, and for the number in the double case.
            double item1, item2;
            switch (@this.Tag)
            {
                case 0:
                default:
                    {
                        TypedValue.ChDatumValue arg00 = ((TypedValue.ChDatumValue)@this);
                        TypedValue.ChDatumValue arg10 = ((TypedValue.ChDatumValue)obj);
                        // The datum's plain Equals is used here, with no comparer passed to the
                        // nested data.
                        return arg00.datum.Equals(arg10.datum);
                    }
                case 1:
                    {
                        TypedValue.TickDatumValue arg001 = ((TypedValue.TickDatumValue)@this);
                        TypedValue.TickDatumValue arg101 = ((TypedValue.TickDatumValue)obj);
                        return arg001.tickDatum.Equals(arg101.tickDatum);
                    }
                case 2:
                    {
                        TypedValue.PFValue arg002 = ((TypedValue.PFValue)@this);
                        TypedValue.PFValue arg102 = ((TypedValue.PFValue)obj);
                        // The timestamps are compared with the ER form of F# generic equality.
                        // Different times end the check with false before either double is read.
                        if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(arg002.timestamp, arg102.timestamp))
                        {
                            item1 = arg002._fromV;
                            item2 = arg102._fromV;
                            // True only when both are NaN, the one case where == alone would
                            // report them as different.
                            bool fromBothNaN = item1 != item1 ? !(item2 == item2) : false;
                            // Example: from NaN and NaN passes through fromBothNaN. From 1.0 and
                            // NaN fails both tests and returns false without reading the to
                            // values.
                            if (fromBothNaN ? true : item1 == item2)
                            {
                                item1 = arg002.toValue;
                                item2 = arg102.toValue;
                                bool toBothNaN = item1 != item1 ? !(item2 == item2) : false;
                                if (toBothNaN)
                                    return true;
                                else
                                    return item1 == item2;
                            }
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                case 3:
                    {
                        TypedValue.DoubleValue arg003 = ((TypedValue.DoubleValue)@this);
                        TypedValue.DoubleValue arg103 = ((TypedValue.DoubleValue)obj);
                        item1 = arg003.number;
                        item2 = arg103.number;
                        bool bothNaN;
                        // item1 != item1 holds only when item1 is NaN, and item2 must then also be
                        // NaN for the pair to count as equal.
                        if (item1 != item1)
                            bothNaN = !(item2 == item2);
                        else
                            bothNaN = false;
                        if (bothNaN)
                            return true;
                        else
                            return item1 == item2;
                    }
            }
        }
        
        /// <summary>
        /// Hashes the layout's seven numeric fields with the same fold as the viewport hash. Order
        /// matters in the same way, and fields kept in layout equality must be hashed here.
        /// </summary>
        internal static int LayoutBaseHashCode(System.Collections.IEqualityComparer comp, LayoutBase @this, Unit unitVar)
        {
            // Uses the same seed of 0 and the same shift-and-add step as ViewportHashCode; only
            // the fields folded in differ.
            int hashValue = 0;
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.areaWidth) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.areaHeight) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.rMarginPlus) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.bMargin) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            // ThirdValue, SecondValue and FirstValue are folded in that order after the four
            // width, height and margin fields. Moving any of these lines changes every layout
            // hash.
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.ThirdValue) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.SecondValue) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            hashValue = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.FirstValue) + (((int)hashValue << 6) + ((int)hashValue >> 2)));
            return hashValue;
        }
        
        /// <summary>
        /// Holds a function and its intended inverse, for example mapping data values to screen
        /// coordinates and back. The record itself does not check that Reverse undoes Forward.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class TransformPair<a, b>
        {
            /// <summary>
            /// The backing fields are hidden from the debugger, so only the Forward and Reverse
            /// properties show there.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpFunc<a, b> forwardFunction;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpFunc<b, a> reverseFunction;
            
            /// <summary>
            /// The field numbers, 0 for Forward and 1 for Reverse, fix the record's field order.
            /// They must match the constructor's parameter order.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public FSharpFunc<a, b> Forward
            {
                get
                {
                    return this.forwardFunction;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public FSharpFunc<b, a> Reverse
            {
                get
                {
                    return this.reverseFunction;
                }
            }
            /// <summary>
            /// Both functions are stored exactly as given. Neither is checked for null, and nothing
            /// checks that they undo each other.
            /// </summary>
            public TransformPair(FSharpFunc<a, b> forward, FSharpFunc<b, a> reverse)
            {
                this.forwardFunction = forward;
                this.reverseFunction = reverse;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class MinMax : IEquatable<MinMax>, IStructuralEquatable, IComparable<MinMax>, IComparable, IStructuralComparable
        {           
            /// <summary>
            /// Hidden in the debugger, so InterMax and InterMin are the members a debugger lists.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double interMaxValue;
            
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double interMinValue;
            
            /// <summary>
            /// InterMax is field 0 and InterMin is field 1, which is also the order in which
            /// CompareTo checks them.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public double InterMax
            {
                get
                {
                    return this.interMaxValue;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public double InterMin
            {
                get
                {
                    return this.interMinValue;
                }
            }
            /// <summary>
            /// Max comes before min in the parameter list. interMax is not checked against
            /// interMin, so swapped arguments produce a pair with its ends reversed.
            /// </summary>
            public MinMax(double interMax, double interMin)
            {
                this.interMaxValue = interMax;
                this.interMinValue = interMin;
            }
            /// <summary>
            /// Orders by max, then by min. A null argument sorts first, and NaN falls back to the
            /// generic F# comparer so the order stays total.
            /// </summary>
            public int CompareTo(MinMax obj)
            {
                if (this != null)
                    if (obj != null)
                    {
                        int maxResult;
                        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        double get = interMaxValue;
                        double item = obj.interMaxValue;
                        // Example: (max 10, min 2) against (max 10, min 5): max gives 0, then min
                        // gives -1, so the first pair sorts first.
                        if (get < item)
                            maxResult = -1;
                        else
                            if (get > item)
                                maxResult = 1;
                            else
                                if (get == item)
                                    maxResult = 0;
                                else
                                    maxResult = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                        if (maxResult < 0)
                            return maxResult;
                        else
                            if (maxResult > 0)
                                return maxResult;
                            else
                                {
                                    // Reached only on a max tie, including a comparer tie between
                                    // two NaN maxima. Min then settles the order by the same rule.
                                    comp = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                                    get = interMinValue;
                                    item = obj.interMinValue;
                                    if (get < item)
                                        return -1;
                                    else
                                        if (get > item)
                                            return 1;
                                        else
                                            if (get == item)
                                                return 0;
                                            else
                                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, get, item);
                                }
                    }
                    else
                        return 1;
                else
                    if (obj != null)
                        return -1;
                    else
                        return 0;
            }
            /// <summary>
            /// Casts before comparing, so an argument that is not a MinMax throws. A null argument
            /// sorts before this.
            /// </summary>
            public int CompareTo(object obj)
            {
                // A null object cast to MinMax stays null and reaches the typed overload, which
                // returns 1.
                return CompareTo((MinMax)obj);
            }
        }
    }
}
