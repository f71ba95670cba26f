/*
 * Given a horizontal chart position xInter, finds a matching series index and reads the data-node
 * and calc-node values at that index. dNodeValFromX runs DataNodeValueMapper on each data node,
 * and that mapper uses toCNodeVals to gather calc series, findMatchInd to pick the index and
 * toCValList to read values. BuildMultiDataNodeValues takes the same path through
 * MultiDataNodeValueMapper, but it searches calc series only. The nested FSharpFunc classes are
 * the lambdas passed to ListModule Choose, Partition, Map and Fold. They keep their captured
 * values in fields and share no state.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.Chart;
using CalcNode = Trading.Chart.BaseTypes.CalcNode;
using SeriesPlotInfo = Trading.Chart.BaseTypes.SeriesPlotInfo;
using SymbolDataNode = Trading.Chart.BaseTypes.SymbolDataNode;
using TypedValue = Trading.Chart.BaseTypes.TypedValue;
using DNodeValFromX = Trading.Chart.BaseTypes.DNodeValFromX;
using MDNodeValFromX = Trading.Chart.BaseTypes.MDNodeValFromX;
using MultiDataPolicy = Trading.Chart.BaseTypes.MultiDataPolicy;
using MDNCalcReadValueStyle = Trading.Chart.BaseTypes.MDNCalcReadValueStyle;
using IndicatorArea = Trading.Chart.BaseTypes.IndicatorArea;
using ValueSeries = Trading.Chart.ProcessorBase.ValueSeries;
using TypedSeriesPair = Trading.Chart.ProcessorBase.TypedSeriesPair;

namespace Trading.Chart
{
    public static class ValFromXUtil
    {
        /// <summary>
        /// Works in two Choose passes that both keep list order. The first drops entries whose
        /// value series is not a double pair, and the second drops series that do not cover index
        /// ind and attaches the value read at ind to the rest.
        /// </summary>
        public static FSharpList<Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>> toCValList(
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> cNodeVSerList, int ind)
        {
            return ListModule.Choose<Tuple<CalcNode,SeriesPlotInfo,Series<double>>,Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>>(
                new SeriesValueLookup(ind),
                ListModule.Choose<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>,Tuple<CalcNode,SeriesPlotInfo,Series<double>>>(
                    new TryGetDoubleSeries(),
                    cNodeVSerList));
        }

        /// <summary>
        /// Scans candidate indices from maxCount down to minInd. Each candidate is turned into an x
        /// position by indToInter and tested by Utils.rangeComp against the window xInter - 0.5 to
        /// xInter + 0.5. Returns None when Utils.bSearch finds nothing, and otherwise the second
        /// item of its result.
        /// </summary>
        public static FSharpOption<int> findMatchInd
            (double xInter, FSharpList<ISeries> serList, FSharpFunc<int, double> indToInter)
        {
            int maxCount = 0;
            int minInd = 0;
            // The fold starts at (0,0), so minInd never rises above 0 and maxCount never drops
            // below 0. For example, one series with Count 5 and ShiftCount 10 gives (0,14). With
            // no non-empty series it stays (0,0), and only index 0 is tried.
            Tuple<int,int> unnamed = ListModule.Fold<ISeries,Tuple<int,int>>(
                new IndexRangeFolder(), new Tuple<int,int>(0,0), serList);
            minInd = unnamed.Item1;
            maxCount = unnamed.Item2;
            {
                // The half-unit margin on each side makes the accepted window one x unit wide,
                // centred on xInter.
                FSharpFunc<double,int> g = new RangeComparer(xInter - 0.5, xInter + 0.5);
                // RangeInt32(maxCount, -1, minInd) counts downward, so for (0,4) the array is
                // [4,3,2,1,0], in descending order.
                FSharpOption<Tuple<int,int>> opt = Utils.bSearch<int>(
                    new IndexToRangeIndex(indToInter, g),
                    SeqModule.ToArray<int>(Operators.CreateSequence<int>(
                        Operators.OperatorIntrinsics.RangeInt32(maxCount, -1, minInd))));
                if (opt != null)
                {
                    FSharpOption<Tuple<int,int>> a_ = opt;
                    return FSharpOption<int>.Some(a_.Value.Item2);
                }
                else { return null; }
            }
        }

        /// <summary>
        /// Returns the calc-node entries of d reordered, together with the index matched over the
        /// data series (if given) plus all calc series. That reordered list is what toCValList
        /// later reads values from.
        /// </summary>
        public static Tuple<FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>,FSharpOption<int>> toCNodeVals(
                SymbolDataNode d, FSharpOption<ISeries> dSerOpt, double xInter, FSharpFunc<int, double> indToInter)
        {
            FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> cNodeList =
                SeqModule.ToList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>(Utils.enumForValForX(d.calcNodes));
            // Partition puts the entries that pass the predicate in Item1, so Item1 holds the
            // SameArea calc nodes and Item2 holds the rest, whatever the local names suggest.
            Tuple<FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>,
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>> unnamed =
                ListModule.Partition<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>(
                    new IsSameAreaFilter(),
                    cNodeList);
            FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> same = unnamed.Item2;
            FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> sameDiff = unnamed.Item1;
            // SameArea entries come first, and the other entries follow in their original order.
            FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> sameAll = ListModule.Append(sameDiff, same);
            // The data series, when present, is placed at the head of the list. That way its index
            // range also counts when findMatchInd computes the search bounds.
            FSharpList<ISeries> dSer = dSerOpt==null ? FSharpList<ISeries>.Empty : FSharpList<ISeries>.Cons(dSerOpt.Value, FSharpList<ISeries>.Empty);
            FSharpList<ISeries> allSers = ListModule.Append(dSer,
                ListModule.Map<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>,ISeries>(
                    new ToDoubleSeries()
                    ,sameAll));
            return new Tuple<FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>,FSharpOption<int>>(
                sameAll,findMatchInd(xInter, allSers, indToInter));
        }

        /// <summary>
        /// Nodes whose mapper returns None are left out of the result, so the output can be shorter
        /// than dNodeInfos.
        /// </summary>
        public static FSharpList<DNodeValFromX> dNodeValFromX<a>(
                double xInter, FSharpList<Tuple<SymbolDataNode,FSharpFunc<a, TypedValue>,
                Series<a>,FSharpFunc<int,double>>> dNodeInfos, MultiDataPolicy mdPolicy)
        {
            return ListModule.Choose<Tuple<SymbolDataNode,FSharpFunc<a, TypedValue>,
                        Series<a>,FSharpFunc<int,double>>, DNodeValFromX>(
                            new DataNodeValueMapper<a>(xInter, mdPolicy), dNodeInfos);
        }

        /// <summary>
        /// Each input tuple carries a group of data nodes, their calc nodes, an index-to-x mapping
        /// and a read style. A group is dropped when no index matches xInter.
        /// </summary>
        public static FSharpList<MDNodeValFromX> BuildMultiDataNodeValues(double xInter,
                FSharpList<Tuple<FSharpList<SymbolDataNode>,FSharpList<CalcNode>,
                FSharpFunc<int,double>,MDNCalcReadValueStyle>> mdnHInfos)
        {
            return ListModule.Choose<Tuple<FSharpList<SymbolDataNode>,
                FSharpList<CalcNode>,FSharpFunc<int,double>,MDNCalcReadValueStyle>, MDNodeValFromX>(
                        new MultiDataNodeValueMapper(xInter),mdnHInfos);
        }

        /// <summary>
        /// Choose function that keeps a double series only if it covers the absolute index Index,
        /// and pairs it with the value at that index.
        /// </summary>
        internal class SeriesValueLookup : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,Series<double>>,
            FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>>>
        {
            public int Index;

            internal SeriesValueLookup(int ind)
            {
                this.Index = ind;
            }

            public override FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>> Invoke(
                Tuple<CalcNode, SeriesPlotInfo, Series<double>> tupledArg)
            {
                CalcNode c = tupledArg.Item1;
                SeriesPlotInfo p = tupledArg.Item2;
                Series<double> doubleSer = tupledArg.Item3;
                // A series covers absolute indices from _shiftCnt through _shiftCnt + count() - 1.
                // For example, a shift of 10 and a count of 5 accept 10 to 14 and reject 15.
                if (doubleSer._shiftCnt <= Index && doubleSer.count() + doubleSer._shiftCnt > Index)
                {
                    // The absolute Index, not Index minus the shift, is what gets passed to item.
                    double item = doubleSer.item(Index);
                    return FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>>.Some(
                        new Tuple<CalcNode,SeriesPlotInfo,Series<double>,double>(c, p, doubleSer, item));
                }
                else { return null; }
            }
        }

        /// <summary>
        /// Choose function that keeps only entries whose series pair is the DoubleSerPair case,
        /// unwrapping its series. Every other case gives None, so those entries are dropped.
        /// </summary>
        internal class TryGetDoubleSeries : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>,
            FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>>>>
        {
            internal TryGetDoubleSeries()
            {
            }

            public override FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>>> Invoke(
                Tuple<CalcNode, SeriesPlotInfo, ValueSeries> tupledArg2)
            {
                CalcNode c = tupledArg2.Item1;
                SeriesPlotInfo p = tupledArg2.Item2;
                ValueSeries vs = tupledArg2.Item3;
                TypedSeriesPair ph = vs.seriesPair;
                // Tag 0 is the case that the next line casts to TypedSeriesPair.DoubleSerPair.
                if (ph.Tag == 0)
                {
                    ProcessorBase.SeriesPair<double> pair = ((TypedSeriesPair.DoubleSerPair)ph).item;
                    return FSharpOption<Tuple<CalcNode,SeriesPlotInfo,Series<double>>>.Some(
                    new Tuple<CalcNode,SeriesPlotInfo,Series<double>>(c, p, pair.series));
                }
                else { return null; }
            }
        }

        /// <summary>
        /// Widens the running range (indMin, indMax) so that it takes in the absolute index span of
        /// one series.
        /// </summary>
        internal class IndexRangeOfSeries : FSharpFunc<ISeries, Tuple<int,int>>
        {
            public int indMin;
            public int indMax;

            internal IndexRangeOfSeries(int indMin, int indMax)
            {
                this.indMin = indMin;
                this.indMax = indMax;
            }

            public override Tuple<int,int> Invoke(ISeries iSer)
            {
                int iCnt = iSer.Count;
                // An empty series leaves the range unchanged. Without this check, iCnt - 1 + sCnt
                // could pull indMax down to an index that does not exist.
                if (iCnt > 0)
                {
                    int sCnt = iSer.ShiftCount;
                    int smInd = 0 + sCnt;
                    // The lowest absolute index is ShiftCount. With indMin 0 and a shift of 10,
                    // the minimum stays 0.
                    int indMin_ = indMin < smInd ? indMin : smInd;
                    smInd = iCnt - 1 + sCnt;
                    // The highest absolute index is Count - 1 + ShiftCount. With Count 5 and a
                    // shift of 10 it is 14, which replaces a smaller indMax.
                    int indMax_ = indMax < smInd ? smInd : indMax;
                    return new Tuple<int,int>(indMin_,indMax_);
                }
                else { return new Tuple<int,int>(indMin,indMax); }
            }
        }

        /// <summary>
        /// Curried fold step: ListModule.Fold applies it to the accumulator first, then applies the
        /// returned function to each series.
        /// </summary>
        internal class IndexRangeFolder : FSharpFunc<Tuple<int,int>, FSharpFunc<ISeries, Tuple<int,int>>>
        {
            internal IndexRangeFolder()
            {
            }

            public override FSharpFunc<ISeries, Tuple<int,int>> Invoke(Tuple<int,int> tupledArg)
            {
                int indMin = tupledArg.Item1;
                int indMax = tupledArg.Item2;
                return new IndexRangeOfSeries(indMin, indMax);
            }
        }

        /// <summary>
        /// Wraps Utils.rangeComp so that the window bounds are fixed and only the tested value
        /// varies.
        /// </summary>
        internal class RangeComparer : FSharpFunc<double, int>
        {
            public double from;
            public double ToValue;

            internal RangeComparer(double from, double t)
            {
                this.from = from;
                this.ToValue = t;
            }

            public override int Invoke(double v)
            {
                return Utils.rangeComp<double>(from, ToValue, v);
            }
        }

        /// <summary>
        /// Composes the two functions: a candidate index is first mapped to its x position and then
        /// compared with the window. This gives bSearch a function from an index to a comparison
        /// result.
        /// </summary>
        internal class IndexToRangeIndex : FSharpFunc<int, int>
        {
            public FSharpFunc<int, double> indToInter;
            public FSharpFunc<double, int> InterToIndex;

            internal IndexToRangeIndex(FSharpFunc<int, double> indToInter, FSharpFunc<double, int> g)
            {
                this.indToInter = indToInter;
                this.InterToIndex = g;
            }

            public override int Invoke(int x)
            {
                return InterToIndex.Invoke(indToInter.Invoke(x));
            }
        }

        /// <summary>
        /// Partition predicate that is true when the calc node's indicator is placed in
        /// IndicatorArea.SameArea. It uses F# structural equality through GenericEqualityComparer.
        /// </summary>
        internal class IsSameAreaFilter : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>, bool>
        {
            internal IsSameAreaFilter()
            {
            }

            public override bool Invoke(Tuple<CalcNode, SeriesPlotInfo, ValueSeries> nodePlot)
            {
                return nodePlot.Item1.nodeIndicatorInfo.areaValue.Equals(IndicatorArea.SameArea, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        internal class ToDoubleSeries : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>, ISeries>
        {
            internal ToDoubleSeries()
            {
            }

            public override ISeries Invoke(Tuple<CalcNode, SeriesPlotInfo, ValueSeries> tupledArg)
            {
                ValueSeries vSer = tupledArg.Item3;
                return ProcessorBase.toDoubleSerPair(vSer.seriesPair).series;
            }
        }

        /// <summary>
        /// Choose function for one data node that yields a DNodeValFromX, or None when the node's
        /// series is empty or no index matches xInter.
        /// </summary>
        internal class DataNodeValueMapper<a> : FSharpFunc<Tuple<SymbolDataNode,FSharpFunc<a, TypedValue>,
            Series<a>,FSharpFunc<int,double>>, FSharpOption<DNodeValFromX>>
        {
            public double xInter;
            public MultiDataPolicy mdPolicy;

            internal DataNodeValueMapper(double xInter, MultiDataPolicy mdPolicy)
            {
                this.xInter = xInter;
                this.mdPolicy = mdPolicy;
            }

            public override FSharpOption<DNodeValFromX> Invoke(Tuple <SymbolDataNode,FSharpFunc<a, TypedValue>,
                                Series<a>,FSharpFunc<int,double>> tupledArg)
            {
                SymbolDataNode d = tupledArg.Item1;
                FSharpFunc<a, TypedValue> ifv = tupledArg.Item2;
                Series<a> vSer = tupledArg.Item3;
                FSharpFunc<int,double> indToInter = tupledArg.Item4;
                // An empty data series gives None right away, and no search is made.
                if (vSer.count() > 0)
                {
                    Tuple<FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>,
                        FSharpOption<int>> _unnamed_ = toCNodeVals(d,
                        FSharpOption<ISeries>.Some(vSer), xInter, indToInter);
                    FSharpOption<int> mInd = _unnamed_.Item2;
                    FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> cNodeValues = _unnamed_.Item1;
                    if (mInd != null)
                    {
                        FSharpOption<int> i = mInd;
                        int ind = i.Value;
                        // The matched index may come from a calc series that reaches past the data
                        // series. In that case the data value is None, but the entry is still
                        // returned with its calc values. Only 0 to count() - 1 is checked here,
                        // and no shift offset is applied.
                        FSharpOption<Tuple<TypedValue,FSharpOption<int>>> value = ind < vSer.count() && ind >= 0 ?
                            FSharpOption<Tuple<TypedValue,FSharpOption<int>>>.Some(
                                new Tuple<TypedValue,FSharpOption<int>>(ifv.Invoke(vSer.item(ind)), d.symbolDetail.decimalOpt)) : null;
                        // The reported x position is indToInter of the matched index, not xInter
                        // itself, so it follows the index that was actually found.
                        return FSharpOption<DNodeValFromX>.Some(new DNodeValFromX(d, value,
                            ViewCoreUtil.chMdPolicyToDataF(d, mdPolicy), toCValList(cNodeValues, ind), FSharpOption<double>.Some(indToInter.Invoke(ind))));
                    }
                    else { return null; }
                }
                else { return null; }
            }
        }

        /// <summary>
        /// Same test as IsSameAreaFilter; it is used by the multi-data path.
        /// </summary>
        internal class IsSameAreaPredicate : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>, bool>
        {
            internal IsSameAreaPredicate()
            {
            }

            public override bool Invoke(Tuple<CalcNode, SeriesPlotInfo, ValueSeries> nodePlot)
            {
                return nodePlot.Item1.nodeIndicatorInfo.areaValue.Equals(IndicatorArea.SameArea, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        internal class ToDoubleSeriesItem : FSharpFunc<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>, ISeries>
        {
            internal ToDoubleSeriesItem()
            {
            }

            public override ISeries Invoke(Tuple<CalcNode, SeriesPlotInfo, ValueSeries> tupledArg_)
            {
                CalcNode c = tupledArg_.Item1;
                SeriesPlotInfo p = tupledArg_.Item2;
                ValueSeries vSer = tupledArg_.Item3;
                return ProcessorBase.toDoubleSerPair(vSer.seriesPair).series;
            }
        }

        /// <summary>
        /// Choose function for a group of data nodes. The match is searched over the group's calc
        /// series only, and dList is passed through as it is.
        /// </summary>
        internal class MultiDataNodeValueMapper : FSharpFunc<Tuple<FSharpList<SymbolDataNode>,
            FSharpList<CalcNode>,FSharpFunc<int,double>,MDNCalcReadValueStyle>, FSharpOption<MDNodeValFromX>>
        {
            public double xInter;

            internal MultiDataNodeValueMapper(double xInter)
            {
                this.xInter = xInter;
            }

            public override FSharpOption<MDNodeValFromX> Invoke(Tuple<FSharpList<SymbolDataNode>,
                FSharpList<CalcNode>, FSharpFunc<int,double>,MDNCalcReadValueStyle> tupledArg)
            {
                FSharpList<SymbolDataNode> dList = tupledArg.Item1;
                FSharpList<CalcNode> cList = tupledArg.Item2;
                FSharpFunc<int,double> indToInter = tupledArg.Item3;
                MDNCalcReadValueStyle rstyle = tupledArg.Item4;
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> cNodeList =
                    SeqModule.ToList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>(Utils.enumForValForX(cList));
                Tuple<FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>,
                    FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>> pResult
                      = ListModule.Partition<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>>(
                            new IsSameAreaPredicate(),
                            cNodeList);
                // As in toCNodeVals, Item1 holds the SameArea entries, and the order built below
                // puts them first.
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> same = pResult.Item2;
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> sameDiff = pResult.Item1;
                FSharpList<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>> sameAll = ListModule.Append(sameDiff, same);
                FSharpList<ISeries> allSers = ListModule.Map<Tuple<CalcNode,SeriesPlotInfo,ValueSeries>,ISeries>(
                    new ToDoubleSeriesItem()
                    ,sameAll);
                // No data series is added here, so when every calc series is empty the bounds stay
                // (0,0) and only index 0 is tried.
                FSharpOption<int> mInd = findMatchInd(xInter, allSers, indToInter);
                if (mInd != null)
                {
                    FSharpOption<int> unnamed = mInd;
                    int ind = unnamed.Value;
                    // The values for the group are read from its calc series at the matched index.
                    // The read style is stored on the result but is not applied here.
                    return FSharpOption<MDNodeValFromX>.Some(new MDNodeValFromX(dList, toCValList(sameAll, ind), rstyle));
                }
                else { return null; }
            }
        }
    }
}
