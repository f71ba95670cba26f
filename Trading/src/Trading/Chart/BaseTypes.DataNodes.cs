/*
 * Holds the data structures a chart update path works on. Symbol nodes bundle a series pair with
 * their calculation nodes and event processors. Series nodes convert a source series, item by
 * item, into a destination series. Groups and handlers bundle such series with callbacks for date,
 * validity and source shift count, and the remaining types describe how a series is drawn. Almost
 * every type only stores its constructor arguments and exposes them through get-only properties,
 * so behaviour lives in the F# functions passed in; MDNodeSeries is the one type here that moves
 * data, and ChDataPlot imitates an F# union by pairing each NewX factory with a fixed integer tag
 * and an IsX test.
 */
using System;
using System.Collections.Generic;
using SEC = MisaNo.UI.Primitive.Color;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using tUtil = MisaNo.Util.Util;
using MisaNo;
using MisaNo.SeriesData;
using static Trading.Chart.ProcessorBase;

namespace Trading.Chart
{
    public static partial class BaseTypes
    {
        public sealed partial class SymbolDataNode
        {
            public FSharpList<CalcNode> CalcNodeList
            {
                get { return calcNodes; }
            }

            public FSharpList<IDataEventProc> ProcList
            {
                get { return eventProcs; }
            }

            /// <summary>
            /// The FSharpRef is stored as the same object the caller passed, so every holder of
            /// that reference cell sees a value written into it.
            /// </summary>
            public FSharpRef<FSharpOption<double>> RelativeBaseOptRef
            {
                get { return lastValueRef; }
            }

            /// <summary>
            /// Each argument is stored as passed; nothing is checked for null.
            /// </summary>
            public SymbolDataNode(tUtil.Id id, BaseTypes.SymbolInfo symbolInfo, TypedSeriesPair vSeries, FSharpList<CalcNode> calcNodeList, FSharpList<IDataEventProc> procList, FSharpRef<FSharpOption<double>> relativeBaseOptRef)
            {
                identifier = id;
                symbolDetail = symbolInfo;
                seriesPair = vSeries;
                calcNodes = calcNodeList;
                eventProcs = procList;
                lastValueRef = relativeBaseOptRef;
            }
        }

        public partial class MDNodeSeries<srcT, destT> : IMDNodeSeries
        {
            internal Series<srcT> srcSer;
            internal FSharpFunc<srcT, destT> converter;
            /// <summary>
            /// In the code here, _destSer changes only when AppendFromSrc, UpdateFromSrc,
            /// AppendFromLast or Reset is called, not when srcSer itself grows.
            /// </summary>
            internal Series<destT> _destSer;

            // doesn't reset the srcIndSftCnt. need to re-instantiate the node and series.
            internal void reset()
            {
                // Only the destination count is zeroed; srcSer and converter stay bound, so the
                // next AppendFromSrc starts refilling from the source's current newest item.
                _destSer._values._cnt = 0;
            }

            // The source's newest item (read through its indexer, so the source shift count
            // applies) is converted into the destination series.
            public MDNodeSeries(Series<srcT> srcSer, FSharpFunc<srcT, destT> converter)
            {
                this.srcSer = srcSer;
                this.converter = converter;
                // Each node starts with its own empty destination series, so two nodes over the
                // same source never share output.
                this._destSer = new Series<destT>();
            }
            public ISeries Series { get { return _destSer; } }
            public void Reset() { reset(); }
            public void AppendFromSrc() { _destSer.Append(converter.Invoke(srcSer[0])); }
            /// <summary>
            /// SetLast overwrites the newest destination item, while AppendFromSrc adds a new one;
            /// calling AppendFromSrc again for a time step already written would add a second item
            /// instead of revising the first.
            /// </summary>
            public void UpdateFromSrc() { _destSer.SetLast(converter.Invoke(srcSer[0])); }
            // Repeats the destination's last value, for a time the source has no item at.
            public void AppendFromLast() { _destSer.Append(_destSer[0]); }
        }

        /// <summary>
        /// Groups series with the callbacks that describe their shared source; the group stores
        /// these functions and never invokes them itself, so each is evaluated only when a caller
        /// reads and calls DateF, IsValidF or the others.
        /// </summary>
        public sealed class MDNodeGroup
        {
            internal int nodeId;
            internal FSharpList<IMDNodeSeries> seriesItems;
            internal FSharpFunc<Unit, DateTime> dateProvider;
            internal FSharpFunc<Unit, bool> validityCheck;
            internal FSharpFunc<Unit, int> sourceCountProvider; // for valuation
            /// <summary>
            /// The setter and getter are independent functions; a value read back through
            /// GetSrcIndSftCnt matches one set earlier only if the caller built both over the same
            /// state.
            /// </summary>
            internal FSharpFunc<int, Unit> setSourceShiftCount;
            internal FSharpFunc<Unit, int> getSourceShiftCount;

            public int NodeId { get { return nodeId; } }
            public FSharpList<IMDNodeSeries> SeriesList { get { return seriesItems; } }
            public FSharpFunc<Unit, DateTime> DateF { get { return dateProvider; } }
            public FSharpFunc<Unit, bool> IsValidF { get { return validityCheck; } }
            public FSharpFunc<Unit, int> SrcCntF { get { return sourceCountProvider; } }
            public FSharpFunc<int, Unit> SetSrcIndSftCnt { get { return setSourceShiftCount; } }
            public FSharpFunc<Unit, int> GetSrcIndSftCnt { get { return getSourceShiftCount; } }

            public MDNodeGroup(int nodeId,
                               FSharpList<IMDNodeSeries> seriesList,
                               FSharpFunc<Unit, DateTime> dateF,
                               FSharpFunc<Unit, bool> isValidF,
                               FSharpFunc<Unit, int> srcCntF,  // for valuation
                               FSharpFunc<int, Unit> setSrcIndSftCnt,
                               FSharpFunc<Unit, int> getSrcIndSftCnt)
            {
                this.nodeId = nodeId;
                seriesItems = seriesList;
                dateProvider = dateF;
                validityCheck = isValidF;
                sourceCountProvider = srcCntF;
                setSourceShiftCount = setSrcIndSftCnt;
                getSourceShiftCount = getSrcIndSftCnt;
            }
        }

        /// Multidimensional node - holds the series and the parsing pattern so that one update process can syncronize the transactions of one type.
        public sealed class MDNHandler
        {
            internal tUtil.Id handlerId;
            internal tUtil.Id sourceHandlerId;
            internal SeriesPair<DateTime> datePair;
            internal FSharpList<MDNodeGroup> groupList;
            /// <summary>
            /// Each tuple pairs a list of symbol nodes with a list of calculation nodes; the
            /// handler neither checks nor joins the two lists, it only keeps them together.
            /// </summary>
            internal FSharpList<Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>> symbolCalcPairs;
            /// <summary>
            /// Stored only; the read style takes effect wherever ReadValueStyle is consulted.
            /// </summary>
            internal MDNCalcReadValueStyle readStyle;

            public tUtil.Id Id { get { return handlerId; } }
            public tUtil.Id SrcId { get { return sourceHandlerId; } }
            public SeriesPair<DateTime> DateSeriesPair { get { return datePair; } }
            public FSharpList<MDNodeGroup> MDNodeGroupList { get { return groupList; } }
            public FSharpList<Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>> DNodesCalcNodesPairList { get { return symbolCalcPairs; } }
            public MDNCalcReadValueStyle ReadValueStyle { get { return readStyle; } }

            public MDNHandler(tUtil.Id id,
                              tUtil.Id srcId,
                              SeriesPair<DateTime> dateSeriesPair,
                              FSharpList<MDNodeGroup> mDNodeGroupList,
                              FSharpList<Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>> dNodesCalcNodesPairList,
                              MDNCalcReadValueStyle readValueStyle)
            {
                handlerId = id;
                sourceHandlerId = srcId;
                datePair = dateSeriesPair;
                groupList = mDNodeGroupList;
                symbolCalcPairs = dNodesCalcNodesPairList;
                readStyle = readValueStyle;
            }
        }

        /// <summary>
        /// Walks a calculation-node tree depth first in pre-order and lazily: nothing is visited
        /// until enumeration starts, a node comes before its children, and children follow
        /// childNodes order. For root A with children B (whose child is D) and C, the sequence is
        /// A, B, D, C; a node with no children yields just itself.
        /// </summary>
        public static IEnumerable<CalcNode> flattenCNode(CalcNode cNode)
        {
            yield return cNode;
            foreach (CalcNode c in cNode.childNodes)
            {
                // Each recursion level adds a nested iterator, so an item at depth d is passed up
                // through d enumerators before it reaches the caller.
                foreach (CalcNode cc in flattenCNode(c))
                {
                    yield return cc;
                }
            }
        }

        public sealed class CandleColor
        {
            /// <summary>
            /// Colours are held as unit functions, so a colour is looked up each time the function
            /// is invoked rather than fixed when the CandleColor is built.
            /// </summary>
            internal FSharpFunc<Unit, SEC> upFrameColor;
            internal FSharpFunc<Unit, SEC> upAreaColor;
            internal FSharpFunc<Unit, SEC> downFrameColor;
            internal FSharpFunc<Unit, SEC> downAreaColor;

            public FSharpFunc<Unit, SEC> UpFrameF { get { return upFrameColor; } }
            public FSharpFunc<Unit, SEC> UpAreaF { get { return upAreaColor; } }
            public FSharpFunc<Unit, SEC> DownFrameF { get { return downFrameColor; } }
            public FSharpFunc<Unit, SEC> DownAreaF { get { return downAreaColor; } }

            public CandleColor(FSharpFunc<Unit, SEC> upFrameF, FSharpFunc<Unit, SEC> upAreaF, FSharpFunc<Unit, SEC> downFrameF, FSharpFunc<Unit, SEC> downAreaF)
            {
                upFrameColor = upFrameF;
                upAreaColor = upAreaF;
                downFrameColor = downFrameF;
                downAreaColor = downAreaF;
            }
        }

        // ChartNode data
        public abstract partial class ChDataPlot
        {
            /// <summary>
            /// Fixed at construction and the only input to all five IsX tests; a subclass must pass
            /// the number its IsX property expects, from 0 for ChCandle up to 4 for
            /// ChLineFillByPrevClose.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// The constructor is internal, so only types in the same assembly can derive from
            /// ChDataPlot, which keeps the set of tags closed.
            /// </summary>
            internal ChDataPlot(int _tag)
            {
                this._tag = _tag;
            }

            public static ChDataPlot NewChCandle(CandleColor item)
            {
                return new ChCandle(item);
            }

            public bool IsChCandle { get { return Tag == 0; } }

            public static ChDataPlot NewChLine(FSharpFunc<Unit, SEC> _colorF, double lineWidth)
            {
                return new ChLine(_colorF, lineWidth);
            }

            public bool IsChLine { get { return Tag == 1; } }

            public static ChDataPlot NewChStepLine(FSharpFunc<Unit, SEC> _colorF, double lineWidth)
            {
                return new ChStepLine(_colorF, lineWidth);
            }

            public bool IsChStepLine { get { return Tag == 2; } }

            public static ChDataPlot NewChLineFill(FSharpFunc<Unit, SEC> _lineColorF, double lineWidth, FSharpFunc<Unit, SEC> _fillTopColorF, FSharpFunc<Unit, SEC> _fillBottomColorF)
            {
                return new ChLineFill(_lineColorF, lineWidth, _fillTopColorF, _fillBottomColorF);
            }

            public bool IsChLineFill { get { return Tag == 3; } }

            /// <summary>
            /// Unlike the other styles, the colour functions here take a double and _prevCloseF
            /// supplies a double, so the colours depend on a numeric input rather than on unit.
            /// </summary>
            public static ChDataPlot NewChLineFillByPrevClose(FSharpFunc<Unit, double> _prevCloseF, FSharpFunc<double, SEC> _lineColorF, double _width, FSharpFunc<double, SEC> _fillTopColorF, FSharpFunc<double, SEC> _fillBottomColorF)
            {
                return new ChLineFillByPrevClose(_prevCloseF, _lineColorF, _width, _fillTopColorF, _fillBottomColorF);
            }

            public bool IsChLineFillByPrevClose { get { return Tag == 4; } }

            /// <summary>
            /// The IsX properties read only this number, so a plot's kind is decided by what its
            /// subclass passed to the base constructor, not by its runtime type.
            /// </summary>
            public int Tag { get { return _tag; } }

            public class ChCandle : ChDataPlot
            {
                internal readonly CandleColor item;

                /// <summary>
                /// Passes 0, the value IsChCandle tests for; any other number would make IsChCandle
                /// false for a candle.
                /// </summary>
                internal ChCandle(CandleColor item) : base(0)
                {
                    this.item = item;
                }

                public CandleColor Item { get { return item; } }
            }
        }
    }
}
