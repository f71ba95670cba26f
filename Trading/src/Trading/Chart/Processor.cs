using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MisaNo.SeriesData;
using Trading.SeriesData;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    /// <summary>
    /// The chart's data processor (module Trading.Chart.Processor).
    /// One ProcessHub serves one chart: it keeps the data nodes the view shows, takes
    /// their data from the series data provider, keeps their indicators (calc nodes), data-event
    /// procs and multi-data-node handlers computed, and reports each change as (node id,
    /// ProcessType) through ProcessedEvt.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Processor
    {
        /// <summary>
        /// What happened to a node's data: 0 the initial batch, 1 the newest datum updated, 2 a
        /// datum appended, 3 the oldest data dropped (ProcShrink, by _shrinkCnt), 4 the node's
        /// calculations were redone with no new data.
        /// </summary>
        public abstract class ProcessDataType
        {
            public abstract int Tag { get; }
            public static ProcessDataType ProcInitial { get { return new Case(0); } }
            public static ProcessDataType ProcUpdate { get { return new Case(1); } }
            public static ProcessDataType ProcAppend { get { return new Case(2); } }
            public static ProcessDataType ProcRecalc { get { return new Case(4); } }
            public static ProcessDataType NewProcShrink(int shrinkCnt) { return new ProcShrink(shrinkCnt); }

            internal sealed class Case : ProcessDataType
            {
                internal readonly int tag;
                internal Case(int tag) { this.tag = tag; }
                public override int Tag { get { return tag; } }
            }

            public sealed class ProcShrink : ProcessDataType
            {
                internal readonly int _shrinkCnt;
                internal ProcShrink(int shrinkCnt) { _shrinkCnt = shrinkCnt; }
                public int ShrinkCnt { get { return _shrinkCnt; } }
                public override int Tag { get { return 3; } }
            }
        }

        /// <summary>What the hub reports: a data change of one node (ProcData), or that all nodes went (ProcClear).</summary>
        public abstract class ProcessType
        {
            public abstract int Tag { get; }
            public static ProcessType NewProcData(ProcessDataType item) { return new ProcData(item); }
            public static ProcessType ProcClear { get { return new Clear(); } }

            public sealed class ProcData : ProcessType
            {
                internal readonly ProcessDataType item;
                internal ProcData(ProcessDataType item) { this.item = item; }
                public ProcessDataType Item { get { return item; } }
                public override int Tag { get { return 0; } }
            }

            internal sealed class Clear : ProcessType
            {
                public override int Tag { get { return 1; } }
            }
        }

        /// <summary>
        /// Which calculations replaceDNodeVals redoes: none, the node's data-event procs, or the
        /// calc node with the given id and the nodes under it.
        /// </summary>
        public abstract class CalcType
        {
            public abstract int Tag { get; }
            public static CalcType CalcNone { get { return new Case(0); } }
            public static CalcType CalcProcList { get { return new Case(1); } }
            public static CalcType NewCalcDescendent(MisaNo.Util.Util.Id id) { return new CalcDescendent(id); }

            internal sealed class Case : CalcType
            {
                internal readonly int tag;
                internal Case(int tag) { this.tag = tag; }
                public override int Tag { get { return tag; } }
            }

            public sealed class CalcDescendent : CalcType
            {
                internal readonly MisaNo.Util.Util.Id item;
                internal CalcDescendent(MisaNo.Util.Util.Id item) { this.item = item; }
                public MisaNo.Util.Util.Id Item { get { return item; } }
                public override int Tag { get { return 2; } }
            }
        }

        /// <summary>Runs the tasks a calculation returns (they copy its values into the shown series).</summary>
        internal static void runTasks(FSharpList<FSharpFunc<Unit, Unit>> tasks)
        {
            foreach (FSharpFunc<Unit, Unit> t in tasks) t.Invoke(null);
        }

        internal static IEnumerable<CalcNode> allCalcNodes(FSharpList<CalcNode> cNodes)
        {
            return cNodes.SelectMany(c => flattenCNode(c));
        }

        public class ProcessHub : IDisposable
        {
            internal readonly object _lock = new object();
            internal readonly Dictionary<int, SymbolDataNode> _nodes = new Dictionary<int, SymbolDataNode>();
            internal FSharpList<MDNHandler> _mdnHandlers = FSharpList<MDNHandler>.Empty;
            internal ISeriesDataProvider<SymbolInfo> _prov;
            internal readonly FSharpEvent<Tuple<int, ProcessType>> _processed = new FSharpEvent<Tuple<int, ProcessType>>();

            public ProcessHub() { }

            public ProcessHub(ISeriesDataProvider<SymbolInfo> prov) { _prov = prov; }

            /// <summary>The provider that data nodes added from now on take their data from.</summary>
            public ISeriesDataProvider<SymbolInfo> Provider
            {
                get { return _prov; }
                set { _prov = value; }
            }

            public IEvent<FSharpHandler<Tuple<int, ProcessType>>, Tuple<int, ProcessType>> ProcessedEvt
            {
                get { return _processed.Publish; }
            }

            public FSharpList<SymbolDataNode> DNodes
            {
                get { lock (_lock) return ListModule.OfSeq(_nodes.Values.ToList()); }
            }

            internal void raise(int id, ProcessType pt)
            {
                _processed.Trigger(new Tuple<int, ProcessType>(id, pt));
            }

            /// <summary>Keeps the node and asks the provider for its data.</summary>
            public void addDNode(SymbolDataNode dNode)
            {
                lock (_lock) _nodes[dNode.identifier.id] = dNode;
                if (_prov == null) return;
                switch (dNode.seriesPair.Tag) {
                    case 1: _prov.RegistCh(dNode.symbolDetail, ChHandler(this, dNode.identifier.id)); break;
                    case 2: _prov.RegistTick(dNode.symbolDetail, TickHandler(this, dNode.identifier.id)); break;
                }
            }

            /// <summary>Drops the node and stops its data.</summary>
            public void removeDNode(SymbolDataNode dNode)
            {
                bool had;
                lock (_lock) had = _nodes.Remove(dNode.identifier.id);
                if (had) unRegist(dNode);
            }

            internal void unRegist(SymbolDataNode dNode)
            {
                if (_prov == null) return;
                switch (dNode.seriesPair.Tag) {
                    case 1: _prov.UnRegistCh(dNode.symbolDetail); break;
                    case 2: _prov.UnRegistTick(dNode.symbolDetail); break;
                }
            }

            /// <summary>Drops every node and multi-data-node handler.</summary>
            public void clear()
            {
                List<SymbolDataNode> old;
                lock (_lock) {
                    old = _nodes.Values.ToList();
                    _nodes.Clear();
                    _mdnHandlers = FSharpList<MDNHandler>.Empty;
                }
                foreach (SymbolDataNode d in old) unRegist(d);
                raise(-1, ProcessType.ProcClear);
            }

            /// <summary>
            /// Puts the new values of a node (same id) in place and redoes what calcType names:
            /// the calc node of that id with the nodes under it, or the node's data-event procs.
            /// </summary>
            public void replaceDNodeVals(SymbolDataNode dNode, CalcType calcType)
            {
                lock (_lock) _nodes[dNode.identifier.id] = dNode;
                switch (calcType.Tag) {
                    case 2: {
                        MisaNo.Util.Util.Id cId = ((CalcType.CalcDescendent)calcType).item;
                        foreach (CalcNode c in dNode.calcNodes)
                            foreach (CalcNode sub in descendentsOf(c, cId))
                                runTasks(sub.nodeCalculateSet.CalcAll_Tasks());
                        break;
                    }
                    case 1:
                        foreach (IDataEventProc p in dNode.eventProcs) { p.SetSymbolDataNode(dNode); p.OnAll().Invoke(null); }
                        break;
                    default:
                        return;
                }
                raise(dNode.identifier.id, ProcessType.NewProcData(ProcessDataType.ProcRecalc));
            }

            /// <summary>The node of id cId and all nodes under it, when it stands in c's tree.</summary>
            internal static IEnumerable<CalcNode> descendentsOf(CalcNode c, MisaNo.Util.Util.Id cId)
            {
                if (c.nodeId.Equals(cId)) return flattenCNode(c);
                return c.childNodes.SelectMany(ch => descendentsOf(ch, cId));
            }

            public void addMDNodeH(MDNHandler h)
            {
                lock (_lock) _mdnHandlers = ListModule.Append(_mdnHandlers, FSharpList<MDNHandler>.Cons(h, FSharpList<MDNHandler>.Empty));
                calcMDNHandler(h);
            }

            public void clearMDNHandlers()
            {
                lock (_lock) _mdnHandlers = FSharpList<MDNHandler>.Empty;
            }

            /// <summary>Hands the proc the current node it is set on and redoes it over all data.</summary>
            public void resetDEvtProc(IDataEventProc proc)
            {
                List<SymbolDataNode> nodes;
                lock (_lock) nodes = _nodes.Values.ToList();
                foreach (SymbolDataNode d in nodes)
                    if (d.eventProcs.Contains(proc)) {
                        proc.SetSymbolDataNode(d);
                        proc.OnAll().Invoke(null);
                        raise(d.identifier.id, ProcessType.NewProcData(ProcessDataType.ProcRecalc));
                    }
            }

            /// <summary>Redoes every calculation of a multi-data-node handler over all data.</summary>
            internal void calcMDNHandler(MDNHandler h)
            {
                foreach (Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>> pair in h.symbolCalcPairs)
                    foreach (CalcNode c in allCalcNodes(pair.Item2))
                        runTasks(c.nodeCalculateSet.CalcAll_Tasks());
            }

            internal FSharpOption<SymbolDataNode> node(int id)
            {
                SymbolDataNode d;
                lock (_lock) return _nodes.TryGetValue(id, out d) ? FSharpOption<SymbolDataNode>.Some(d) : null;
            }

            /// <summary>
            /// A node's data changed (tag as in ProcessDataType): its calc nodes, data-event procs
            /// and the multi-data-node handlers that read it are brought up to date, then the change
            /// is reported. With a maximum data count, data over it is dropped from the old end.
            /// </summary>
            internal void onData<T>(int id, int tag, FSharpFunc<SymbolDataNode, ProcessorBase.SeriesPair<T>> pairF, Action<ProcessorBase.SeriesPair<T>> change)
            {
                FSharpOption<SymbolDataNode> opt = node(id);
                if (opt == null) return;
                SymbolDataNode d = opt.Value;
                ProcessorBase.SeriesPair<T> sp = pairF.Invoke(d);
                change(sp);
                int shrink = 0;
                FSharpOption<int> maxOpt = d.symbolDetail.maxDataCntOpt;
                if (maxOpt != null && sp.procSeries.Count > maxOpt.Value) {
                    shrink = sp.procSeries.Count - maxOpt.Value;
                    T[] kept = sp.procSeries.Values.Skip(shrink).ToArray();
                    sp.procSeries.Set(kept);
                    sp.series.Set(kept);
                }
                foreach (CalcNode c in allCalcNodes(d.calcNodes)) {
                    ProcessorBase.CalculateSet cs = c.nodeCalculateSet;
                    runTasks(tag == 0 || shrink > 0 ? cs.CalcAll_Tasks() : tag == 2 ? cs.CalcAppend_Tasks() : cs.CalcUpdate_Tasks());
                }
                foreach (IDataEventProc p in d.eventProcs)
                    (tag == 0 || shrink > 0 ? p.OnAll() : tag == 2 ? p.OnAppend() : p.OnUpdate()).Invoke(null);
                foreach (MDNHandler h in _mdnHandlers)
                    if (h.symbolCalcPairs.Any(pr => pr.Item1.Any(n => n.identifier.id == id))) calcMDNHandler(h);
                raise(id, ProcessType.NewProcData(tag == 0 ? ProcessDataType.ProcInitial : tag == 2 ? ProcessDataType.ProcAppend : ProcessDataType.ProcUpdate));
                if (shrink > 0) raise(id, ProcessType.NewProcData(ProcessDataType.NewProcShrink(shrink)));
            }

            void IDisposable.Dispose()
            {
                clear();
            }
        }

        internal sealed class ChPairOf : FSharpFunc<SymbolDataNode, ProcessorBase.SeriesPair<ChDatum>>
        {
            public override ProcessorBase.SeriesPair<ChDatum> Invoke(SymbolDataNode d) { return ProcessorBase.toChSeriesPair(d.seriesPair); }
        }

        internal sealed class TickPairOf : FSharpFunc<SymbolDataNode, ProcessorBase.SeriesPair<TickDatum>>
        {
            public override ProcessorBase.SeriesPair<TickDatum> Invoke(SymbolDataNode d) { return ProcessorBase.toTickSeriesPair(d.seriesPair); }
        }

        /// <summary>Feeds the provider's data for one node into its working and shown series.</summary>
        internal sealed class DataHandler<T> : IDataHandler<T>
        {
            internal ProcessHub hub;
            internal int id;
            internal FSharpFunc<SymbolDataNode, ProcessorBase.SeriesPair<T>> pairF;
            internal DataHandler(ProcessHub hub, int id, FSharpFunc<SymbolDataNode, ProcessorBase.SeriesPair<T>> pairF)
            {
                this.hub = hub; this.id = id; this.pairF = pairF;
            }
            void IDataHandler<T>.OnInitial(T[] data)
            {
                hub.onData<T>(id, 0, pairF, sp => { sp.procSeries.Set(data); sp.series.Set(data); });
            }
            void IDataHandler<T>.OnAppend(T datum)
            {
                hub.onData<T>(id, 2, pairF, sp => { sp.procSeries.Append(datum); sp.series.Append(datum); });
            }
            void IDataHandler<T>.OnUpdate(T datum)
            {
                hub.onData<T>(id, 1, pairF, sp => { sp.procSeries.SetLast(datum); sp.series.SetLast(datum); });
            }
        }

        internal static IDataHandler<ChDatum> ChHandler(ProcessHub hub, int id) { return new DataHandler<ChDatum>(hub, id, new ChPairOf()); }

        internal static IDataHandler<TickDatum> TickHandler(ProcessHub hub, int id) { return new DataHandler<TickDatum>(hub, id, new TickPairOf()); }
    }
}
