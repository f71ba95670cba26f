/*
 * Adapts a TSView's behaviour into F# function objects (FSharpFunc subclasses), so that F# chart
 * code can call back into the view; most of them hold the view, a node, a time mapper or a value
 * and forward each call. The central path is ProcessedEventHandler. For a data event it updates
 * the shared time map _tsTMap, clears the cached main-data points in _mainDataPtsOpt, moves the
 * viewport set _vpSet, and then raises _proccessed. MainDataPointsCache rebuilds that cache lazily
 * on its next call, so the time map has to be updated before the cache is cleared and read again.
 * Per-node index-to-inter closures join each node to nodeToIndToInter for renderers, MDN handlers
 * and the rBase lookups.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using MisaNo.UI;
using Trading.Chart;
using Trading.SeriesData;

namespace App.Charting {
internal static partial class TsViewClosures {
	/// <summary>
	/// Gives one chart point for index i of the series: the node's x position from nodeToIndToInter
	/// paired with that item's close. MainDataPointsCache calls it for every index of the main
	/// series.
	/// </summary>
	internal static System.Tuple<double,double> ToInterValuePair(TSView @this,BaseTypes.SymbolDataNode node,MisaNo.SeriesData.Series<ChDatum> ser,int i) {
		return new System.Tuple<double,double>(@this.nodeToIndToInter(node,i),ser.item(i).close);
	}
	/// <summary>
	/// Builds a new Color from the same four constant byte components on each call; LinePlotFactory
	/// hands it to every line plot it creates.
	/// </summary>
	internal class ColorProvider : FSharpFunc<Unit,MisaNo.UI.Primitive.Color> {
		internal ColorProvider() {
		}
		public override MisaNo.UI.Primitive.Color Invoke(Unit unitVar) {
			return new MisaNo.UI.Primitive.Color((byte)255,(byte)255,(byte)0,(byte)0);
		}
	}
	internal class LinePlotFactory : FSharpFunc<int,BaseTypes.ChDataPlot> {
		internal LinePlotFactory() {
		}
		/// <summary>
		/// nId is ignored, so every node gets the same 2.0-width line plot with ColorProvider as
		/// its color function.
		/// </summary>
		public override BaseTypes.ChDataPlot Invoke(int nId) {
			return BaseTypes.ChDataPlot.NewChLine(new ColorProvider(),2.0); // set default brush
		}
	}
	internal class ViewCoreGetter : FSharpFunc<Unit,ViewCore<ChDatum>> {
		public TSView @this;
		/// <summary>
		/// Reads _vCore() each time it is invoked rather than once, so the caller always gets the
		/// core the view holds at call time.
		/// </summary>
		public override ViewCore<ChDatum> Invoke(Unit unitVar) {
			return this.@this._vCore();
		}
	}
	/// <summary>
	/// Lazily builds the (inter, close) pairs of the main series and caches them in the view's
	/// _mainDataPtsOpt. A null option means "not built"; ProcessedEventHandler resets it to null
	/// after time-map changes, which forces the next call to rebuild.
	/// </summary>
	internal class MainDataPointsCache : FSharpFunc<Unit,System.Tuple<double,double>[]> {
		public TSView @this;
		public override System.Tuple<double,double>[] Invoke(Unit unitVar) {
			var opt=this.@this._mainDataPtsOpt;
			// Cache hit: the stored array comes back as is, even if it is empty.
			if(opt!=null) {return opt.Value;}
			// build Cache
			System.Tuple<double,double>[] r;
			var main=this.@this.core._mainData;
			if(main!=null) {
				var node=main.Value;
				var sPair=ProcessorBase.toChSeriesPair(node.seriesPair);
				var mAInfo=this.@this.core._mAInfo;
				var mainSer=sPair.series;
				// Builds the indices 0..count-1; for count 3 this gives [0,1,2], and for count 0
				// the range 0..-1 is empty, so r has length 0.
				int[] indLst=SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(0,1,mainSer.count()-1)));
				r=new System.Tuple<double,double>[indLst.Length];
				for(int n=0;n<indLst.Length;n++) {
					r[n]=ToInterValuePair(this.@this,node,mainSer,indLst[n]);
				}
			} else {r=new System.Tuple<double,double>[0];}
			// The result is cached whether or not it is empty, so later calls skip the rebuild
			// until the option is cleared again.
			this.@this._mainDataPtsOpt=FSharpOption<System.Tuple<double,double>[]>.Some(r);
			return r;
		}
	}
	internal class RBaseInterGetter : FSharpFunc<Unit,FSharpOption<double>> {
		public TSView @this;
		/// <summary>
		/// Returns the raw option; it stays None until RBaseInterSetter has run at least once.
		/// </summary>
		public override FSharpOption<double> Invoke(Unit unitVar) {
			return this.@this._rBaseInterOpt;
		}
	}
	internal class RBaseInterSetter : FSharpFunc<double,Unit> {
		public TSView @this;
		public override Unit Invoke(double inter) {
			// The value is stored and applied as given, so the getter returns the same value that
			// setRBaseByInter received.
			this.@this._rBaseInterOpt=FSharpOption<double>.Some(inter);
			this.@this.setRBaseByInter(inter);
			// F# unit is represented by null at this interop boundary, so returning null completes
			// a unit-returning call; the other actions here do the same.
			return null;
		}
	}
	internal class ResetMdnHandlerAction : FSharpFunc<Unit,Unit> {
		public TSView @this;
		public override Unit Invoke(Unit unitVar) {
			this.@this.core.resetMDNHandler();
			return null;
		}
	}
	internal class DtStrByRBaseGetter : FSharpFunc<Unit,string> {
		public TSView @this;
		public override string Invoke(Unit unitVar) {
			return this.@this.dtStrByRBase();
		}
	}
	internal class MultiDataPolicyCheck : FSharpFunc<Unit,bool> {
		public TSView @this;
		/// <summary>
		/// True only when the policy union's case tag is 1 (its second declared case); every other
		/// case gives false.
		/// </summary>
		public override bool Invoke(Unit unitVar) {
			return this.@this.core._multiDataPolicy.Tag==1;
		}
	}
	/// <summary>
	/// Predicate for ListModule.TryFind that compares node identifier ids; TryFind returns the
	/// first match, so only the first of any duplicate ids is used.
	/// </summary>
	internal class NodeIdMatcher : FSharpFunc<BaseTypes.SymbolDataNode,bool> {
		public int nodeId;
		internal NodeIdMatcher(int nodeId) {
			this.nodeId=nodeId;
		}
		public override bool Invoke(BaseTypes.SymbolDataNode dNode) {
			return dNode.identifier.id==nodeId;
		}
	}
	/// <summary>
	/// Wrapped in a Lazy by ProcessedEventHandler, so the node's series is converted only if a case
	/// reads it, and at most once per event.
	/// </summary>
	internal class NodeSeriesGetter : FSharpFunc<Unit,MisaNo.SeriesData.Series<ChDatum>> {
		public BaseTypes.SymbolDataNode dNode;
		internal NodeSeriesGetter(BaseTypes.SymbolDataNode dNode) {
			this.dNode=dNode;
		}
		public override MisaNo.SeriesData.Series<ChDatum> Invoke(Unit unitVar) {
			return ProcessorBase.toChSeriesPair(dNode.seriesPair).series;
		}
	}
	/// <summary>
	/// Captures the mapper object passed at construction and forwards to ToInter;
	/// ProcessedEventHandler uses it for the initial-load case.
	/// </summary>
	internal class MainTimeToInter : FSharpFunc<DateTime,double> {
		public ITSTimeMapper mapper;
		internal MainTimeToInter(ITSTimeMapper mapper) {
			this.mapper=mapper;
		}
		public override double Invoke(DateTime time) {
			return mapper.ToInter(time);
		}
	}
	/// <summary>
	/// Same forwarding as MainTimeToInter; used for the append case of ProcessedEventHandler.
	/// </summary>
	internal class AppendTimeToInter : FSharpFunc<DateTime,double> {
		public ITSTimeMapper mapper;
		internal AppendTimeToInter(ITSTimeMapper mapper) {
			this.mapper=mapper;
		}
		public override double Invoke(DateTime time) {
			return mapper.ToInter(time);
		}
	}
	/// <summary>
	/// Same forwarding again; used for the shrink case of ProcessedEventHandler.
	/// </summary>
	internal class ShrinkTimeToInter : FSharpFunc<DateTime,double> {
		public ITSTimeMapper mapper;
		internal ShrinkTimeToInter(ITSTimeMapper mapper) {
			this.mapper=mapper;
		}
		public override double Invoke(DateTime time) {
			return mapper.ToInter(time);
		}
	}
	/// <summary>
	/// Reacts to a (nodeId, process type) event from the processor; it handles only ProcData events
	/// and still re-raises every event through _proccessed at the end.
	/// </summary>
	internal class ProcessedEventHandler : FSharpFunc<System.Tuple<int,Processor.ProcessType>,Unit> {
		public TSView @this;
		public override Unit Invoke(System.Tuple<int,Processor.ProcessType> tupledArg) {
			int nodeId=tupledArg.Item1;
			Processor.ProcessType procType=tupledArg.Item2;
			var procData=procType as Processor.ProcessType.ProcData;
			if(procData!=null) {
				Processor.ProcessDataType dataType=procData.item;
				// Looks the node up among all data nodes of the core; if it is missing, only a
				// warning is logged and no view state changes.
				var nodeOpt=ListModule.TryFind<BaseTypes.SymbolDataNode>(new NodeIdMatcher(nodeId),this.@this.core.allDataNodeList());
				if(nodeOpt!=null) {
					var dNode=nodeOpt.Value;
					Lazy<MisaNo.SeriesData.Series<ChDatum>> lazySer=Microsoft.FSharp.Control.LazyExtensions.Create<MisaNo.SeriesData.Series<ChDatum>>(new NodeSeriesGetter(dNode));
					// Tags 0 and 3 reload every datum time of the node into the time map; tag 2
					// records only the time of the series' item 0; other tags leave the time map
					// unchanged.
					switch(dataType.Tag) {
						case 0:
						case 3: {
							ChDatum[] values=lazySer.Value._values.ToArray();
							var times=new DateTime[values.Length];
							for(int p=0;p<values.Length;p++) {
								times[p]=values[p].datumTime;
							}
							this.@this._tsTMap.SetTimeAll(nodeId,times);
							break;
						}
						case 2:
							this.@this._tsTMap.SetTime(nodeId,lazySer.Value.item(0).datumTime);
							break;
					}
					// Cleared after the time map is updated, so cached x positions computed from
					// the old mapping are not reused.
					this.@this._mainDataPtsOpt=null;
					var nodes=this.@this.core.allDataNodeList();
					// Tag 0 sets the initial viewport range, sets rBase if needed and recomputes
					// main/sub min-max; tag 2 extends via SetOnAppend; tag 3 narrows via
					// SetOnShrink with offset 0.0; any other tag only requests a render.
					switch(dataType.Tag) {
						case 0: {
							var vpSet=this.@this._vpSet;
							// calcXMinMax maps every node's times through the time map to get the
							// x range; a new wrapper is built here around the current _tsTMap.
							var minMax=Utils.calcXMinMax(new MainTimeToInter(this.@this._tsTMap),nodes);
							vpSet.SetOnInitial(minMax.Item1,minMax.Item2);
							this.@this.setRBaseIfNeedBe();
							this.@this.core.calcMinMax_MainSub();
							break;
						}
						case 2: {
							var vpSet=this.@this._vpSet;
							var minMax=Utils.calcXMinMax(new AppendTimeToInter(this.@this._tsTMap),nodes);
							vpSet.SetOnAppend(minMax.Item1,minMax.Item2);
							break;
						}
						case 3: {
							var minMax=Utils.calcXMinMax(new ShrinkTimeToInter(this.@this._tsTMap),nodes);
							this.@this._vpSet.SetOnShrink(minMax.Item1,minMax.Item2,0.0);
							break;
						}
						default:
							this.@this.core.raiseRender(false);
							break;
					}
					// Runs for every ProcData event whose node was found, whatever the tag.
					this.@this.core.SetDataStateIfNeedBe();
				} else {
					MisaNo.Log.logF.Invoke("[Warn]"+"TSView.Proccessd:nodeId isn't found");
				}
			}
			// Raised for every event, including ones that are not ProcData and ones whose node was
			// not found, so subscribers always see the event.
			this.@this._proccessed.Trigger(new System.Tuple<int,Processor.ProcessType>(nodeId,procType));
			return null;
		}
	}
	internal class NeedCalcMinMaxAction : FSharpFunc<Unit,Unit> {
		public TSView @this;
		public override Unit Invoke(Unit unitVar) {
			// The flag is set before the render request, so that render already sees that min/max
			// must be recalculated.
			this.@this.core._needCalcMinMax=true;
			this.@this.core.raiseRender(false);
			return null;
		}
	}
	/// <summary>
	/// Two-argument optimized closure, so F# callers can pass node and index together without
	/// building a partially applied function.
	/// </summary>
	internal class NodeIndexToInterFunc : OptimizedClosures.FSharpFunc<BaseTypes.SymbolDataNode,int,double> {
		public TSView @this;
		internal NodeIndexToInterFunc(TSView @this)
		{
		    this.@this = @this;
		}
		public override double Invoke(BaseTypes.SymbolDataNode d,int ind) {
			return this.@this.nodeToIndToInter(d,ind);
		}
	}
	/// <summary>
	/// Holds the calculation function, indicator info and core; once given a plot-info function it
	/// returns AddMDNIndicator's function from a read style to an MDN handler source.
	/// </summary>
	internal class MdnIndicatorFactory : FSharpFunc<FSharpFunc<MisaNo.Util.Util.Id,FSharpFunc<string,FSharpFunc<FSharpList<BaseTypes.SeriesPlotInfo>,FSharpList<BaseTypes.SeriesPlotInfo>>>>,FSharpFunc<BaseTypes.MDNCalcReadValueStyle,BaseTypes.MDNHandlerSrc>> {
		public FSharpFunc<FSharpList<System.Tuple<string,System.Tuple<object,TypeOfValue>>>,FSharpFunc<ISeries[],System.Tuple<ProcessorBase.CalcSetInner,FSharpFunc<FSharpList<System.Tuple<string,System.Tuple<object,TypeOfValue>>>,ProcessorBase.CalcSetInner>>>> calcSetInnerF;
		public BaseTypes.IndicatorInfo indInfo;
		public ViewCore<ChDatum> viewCore;
		internal MdnIndicatorFactory(FSharpFunc<FSharpList<System.Tuple<string,System.Tuple<object,TypeOfValue>>>,FSharpFunc<ISeries[],System.Tuple<ProcessorBase.CalcSetInner,FSharpFunc<FSharpList<System.Tuple<string,System.Tuple<object,TypeOfValue>>>,ProcessorBase.CalcSetInner>>>> calcSetInnerF,BaseTypes.IndicatorInfo indInfo,ViewCore<ChDatum> viewCore) {
			this.calcSetInnerF=calcSetInnerF;
			this.indInfo=indInfo;
			this.viewCore=viewCore;
		}
		public override FSharpFunc<BaseTypes.MDNCalcReadValueStyle,BaseTypes.MDNHandlerSrc> Invoke(FSharpFunc<MisaNo.Util.Util.Id,FSharpFunc<string,FSharpFunc<FSharpList<BaseTypes.SeriesPlotInfo>,FSharpList<BaseTypes.SeriesPlotInfo>>>> plotInfoF) {
			return viewCore.AddMDNIndicator(calcSetInnerF,indInfo,plotInfoF);
		}
	}
	internal class RendererInvoker : FSharpFunc<IGraphics,Unit> {
		public TSView @this;
		internal RendererInvoker(TSView @this)
		{
		    this.@this = @this;
		}
		public override Unit Invoke(IGraphics g) {
			// Calls the core's curried Renderer with three arguments at once: pre-render hooks,
			// post-render hooks and the graphics. The hooks are read from _sVCommon on each call,
			// so later changes to them take effect.
			return FSharpFunc<FSharpList<FSharpFunc<IGraphics,Unit>>,FSharpList<FSharpFunc<IGraphics,Unit>>>.InvokeFast<IGraphics,Unit>(this.@this.core.Renderer,this.@this._sVCommon.PreRender,this.@this._sVCommon.PostRender,g);
		}
	}
	internal class ChDatumToTypedValue : FSharpFunc<ChDatum,BaseTypes.TypedValue> {
		internal ChDatumToTypedValue() {
		}
		public override BaseTypes.TypedValue Invoke(ChDatum datum) {
			// Wraps each datum in the ChDatumValue case so chart data can be handled as a
			// TypedValue.
			return BaseTypes.TypedValue.NewChDatumValue(datum);
		}
	}
	internal partial class NodeIndexToInterClosure : FSharpFunc<int,double> {
		public TSView @this;
		public BaseTypes.SymbolDataNode Node;
		internal NodeIndexToInterClosure(TSView @this, BaseTypes.SymbolDataNode Node)
		{
		    this.@this = @this;
		    this.Node = Node;
		}
		public override double Invoke(int ind) {
			return this.@this.nodeToIndToInter(Node,ind);
		}
	}
	internal class NodeTupleMapper : FSharpFunc<BaseTypes.SymbolDataNode,System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<ChDatum,BaseTypes.TypedValue>,MisaNo.SeriesData.Series<ChDatum>,FSharpFunc<int,double>>> {
		public TSView @this;
		internal NodeTupleMapper(TSView @this)
		{
		    this.@this = @this;
		}
		/// <summary>
		/// Produces, per node, the node itself, the datum-to-TypedValue converter, its ChDatum
		/// series and an index-to-inter function bound to that node.
		/// </summary>
		public override System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<ChDatum,BaseTypes.TypedValue>,MisaNo.SeriesData.Series<ChDatum>,FSharpFunc<int,double>> Invoke(BaseTypes.SymbolDataNode d) {
			return new System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<ChDatum,BaseTypes.TypedValue>,MisaNo.SeriesData.Series<ChDatum>,FSharpFunc<int,double>>(
				d,new ChDatumToTypedValue(),ProcessorBase.toChSeriesPair(d.seriesPair).series,new NodeIndexToInterClosure(this.@this,d));
		}
	}
	internal class TimeMapperForMdn : FSharpFunc<DateTime,double> {
		public ITSTimeMapper mapper;
		internal TimeMapperForMdn(ITSTimeMapper mapper) {
			this.mapper=mapper;
		}
		public override double Invoke(DateTime time) {
			// Forwards times to the mapper captured at construction; MdnHandlersMapper passes the
			// view's _tsTMap as it stands when the handler is mapped.
			return mapper.ToInter(time);
		}
	}
	internal class DtSerIndexToInter : FSharpFunc<int,double> {
		public MisaNo.SeriesData.Series<DateTime> dtSer;
		public FSharpFunc<DateTime,double> timeToInter;
		internal DtSerIndexToInter(MisaNo.SeriesData.Series<DateTime> dtSer,FSharpFunc<DateTime,double> timeToInter) {
			this.dtSer=dtSer;
			this.timeToInter=timeToInter;
		}
		public override double Invoke(int ind) {
			// Turns an index into an x position via the handler's date series and the time
			// mapping, through Utils.dtSerToIndToInter.
			return Utils.dtSerToIndToInter(dtSer,timeToInter,ind);
		}
	}
	internal class MdnCalcTupleMapper : FSharpFunc<System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>>,System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle>> {
		public BaseTypes.MDNHandler Handler;
		public FSharpFunc<int,double> indToInter;
		internal MdnCalcTupleMapper(BaseTypes.MDNHandler handler,FSharpFunc<int,double> indToInter) {
			this.Handler=handler;
			this.indToInter=indToInter;
		}
		/// <summary>
		/// Adds the handler's shared index-to-inter function and its readStyle to each (symbol
		/// nodes, calc nodes) pair, so all pairs of one handler use the same x mapping.
		/// </summary>
		public override System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle> Invoke(System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>> tupledArg) {
			var symbolNodes=tupledArg.Item1;
			var calcNodes=tupledArg.Item2;
			return new System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle>(symbolNodes,calcNodes,indToInter,Handler.readStyle);
		}
	}
	internal class MdnHandlersMapper : FSharpFunc<BaseTypes.MDNHandler,FSharpList<System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle>>> {
		public TSView @this;
		internal MdnHandlersMapper(TSView @this)
		{
		    this.@this = @this;
		}
		/// <summary>
		/// Builds the x mapping from the handler's own date series (datePair), not from any node
		/// series, and then maps it over every symbolCalcPairs entry of the handler.
		/// </summary>
		public override FSharpList<System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle>> Invoke(BaseTypes.MDNHandler handler) {
			MisaNo.SeriesData.Series<DateTime> dtSer=handler.datePair.series;
			FSharpFunc<DateTime,double> timeToInter=new TimeMapperForMdn(this.@this._tsTMap);
			FSharpFunc<int,double> indToInter=new DtSerIndexToInter(dtSer,timeToInter);
			return ListModule.Map<System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>>,System.Tuple<FSharpList<BaseTypes.SymbolDataNode>,FSharpList<BaseTypes.CalcNode>,FSharpFunc<int,double>,BaseTypes.MDNCalcReadValueStyle>>(
				new MdnCalcTupleMapper(handler,indToInter),handler.symbolCalcPairs);
		}
	}
	internal partial class NodeIndexToInterInvoker : FSharpFunc<int,double> {
		public TSView @this;
		public BaseTypes.SymbolDataNode node;
		internal NodeIndexToInterInvoker(TSView @this, BaseTypes.SymbolDataNode node)
		{
		    this.@this = @this;
		    this.node = node;
		}
		public override double Invoke(int ind) { // x SInd -> VInd
			// Binds the index-to-inter conversion to one node, so a renderer can be given a
			// one-argument function.
			return this.@this.nodeToIndToInter(node,ind);
		}
	}
	internal partial class SubPlotGetter : FSharpFunc<Unit,BaseTypes.ChDataPlot> {
		public TSView @this;
		public BaseTypes.SymbolDataNode node;
		public bool asMain;
		internal SubPlotGetter(TSView @this, BaseTypes.SymbolDataNode node, bool asMain)
		{
		    this.@this = @this;
		    this.node = node;
		    this.asMain = asMain;
		}
		/// <summary>
		/// Picks the plot at call time: the view's current _mainPlot when drawn as main, otherwise
		/// the sub plot looked up by the node id.
		/// </summary>
		public override BaseTypes.ChDataPlot Invoke(Unit unitVar) {
			if(asMain) {
				return this.@this._mainPlot;
			}
			return this.@this.nodeToSubPlot(node.identifier.id);
		}
	}
	internal class NodeRendererFactory : OptimizedClosures.FSharpFunc<BaseTypes.SymbolDataNode,bool,BaseTypes.INodeRenderer> {
		public TSView @this;
		internal NodeRendererFactory(TSView @this)
		{
		    this.@this = @this;
		}
		/// <summary>
		/// Builds a ChDataRenderer for one node; the plot is resolved through SubPlotGetter on each
		/// use instead of being fixed at creation.
		/// </summary>
		public override BaseTypes.INodeRenderer Invoke(BaseTypes.SymbolDataNode node,bool asMain) {
			return new TSViewLib.ChDataRenderer(node,new NodeIndexToInterInvoker(this.@this,node),new BaseTypes.TSAxisInfo(true),new SubPlotGetter(this.@this,node,asMain));
		}
	}
	internal class NodeIndexToInterPair : OptimizedClosures.FSharpFunc<BaseTypes.SymbolDataNode,int,double> {
		public TSView @this;
		internal NodeIndexToInterPair(TSView @this)
		{
		    this.@this = @this;
		}
		public override double Invoke(BaseTypes.SymbolDataNode d,int ind) {
			return this.@this.nodeToIndToInter(d,ind);
		}
	}
	internal class TimeToInterFunc : FSharpFunc<DateTime,double> {
		public TSView @this;
		internal TimeToInterFunc(TSView @this)
		{
		    this.@this = @this;
		}
		public override double Invoke(DateTime time) {
			// Reads the _tsTMap field on every call, unlike the mapper-capturing wrappers above,
			// so it follows whatever mapper the view holds at that moment.
			return this.@this._tsTMap.ToInter(time);
		}
	}
	internal class InterToTimeFunc : FSharpFunc<double,System.Tuple<DateTime,double>> {
		public TSView @this;
		internal InterToTimeFunc(TSView @this)
		{
		    this.@this = @this;
		}
		public override System.Tuple<DateTime,double> Invoke(double i) {
			// Inverse of TimeToInterFunc; ToTimeN returns the time together with a double, both
			// taken from the current _tsTMap.
			return this.@this._tsTMap.ToTimeN(i);
		}
	}
	internal class ViewportGetter : FSharpFunc<Unit,BaseTypes.Viewport> {
		public TSView @this;
		internal ViewportGetter(TSView @this)
		{
		    this.@this = @this;
		}
		public override BaseTypes.Viewport Invoke(Unit unitVar) {
			// Returns the viewport current at call time, not the one current when the closure was
			// built.
			return this.@this._vpSet.curViewport();
		}
	}
	internal class AbsoluteToInterFunc : FSharpFunc<BaseTypes.AbsoluteX,double> {
		public TSView @this;
		internal AbsoluteToInterFunc(TSView @this)
		{
		    this.@this = @this;
		}
		public override double Invoke(BaseTypes.AbsoluteX x) {
			// Converts an absolute x to an inter position through the view's _abIMap, read on each
			// call.
			return this.@this._abIMap.AbToInter(x);
		}
	}
	internal class InterToAbsoluteFunc : FSharpFunc<double,BaseTypes.AbsoluteX> {
		public TSView @this;
		internal InterToAbsoluteFunc(TSView @this)
		{
		    this.@this = @this;
		}
		public override BaseTypes.AbsoluteX Invoke(double x) {
			// Reverse of AbsoluteToInterFunc, also through the current _abIMap.
			return this.@this._abIMap.InterToAb(x);
		}
	}
	// called by view changed fun //
	internal class DrawXAxisAction : OptimizedClosures.FSharpFunc<XAxisUtil.DrawXPrm,BaseTypes.AreaInfo,IGraphics,Unit> {
		public TSView @this;
		internal DrawXAxisAction(TSView @this)
		{
		    this.@this = @this;
		}
		public override Unit Invoke(XAxisUtil.DrawXPrm drawXPrm,BaseTypes.AreaInfo aInfo,IGraphics g) {
			// Forwards the draw parameters, area and graphics unchanged to drawXImpl.
			this.@this.drawXImpl(drawXPrm,aInfo,g);
			return null;
		}
	}
	internal class EmptyPairListProvider : FSharpFunc<Unit,FSharpList<System.Tuple<double,double>>> {
		internal EmptyPairListProvider() {
		}
		public override FSharpList<System.Tuple<double,double>> Invoke(Unit unitVar) {
			// Always yields the empty list of (double, double) pairs.
			return FSharpList<System.Tuple<double,double>>.Empty;
		}
	}
	internal class DItemKeyFactory : FSharpFunc<string,DItemKey> {
		internal DItemKeyFactory() {
		}
		public override DItemKey Invoke(string str) {
			// Every key made here is a DITSKey pairing the given string with the fixed tag
			// "TSView".
			return DItemKey.NewDITSKey(new DITSKeyValue(str,"TSView"));
		}
	}
	internal class IdentityDrawingItemsFunc : FSharpFunc<FSharpList<BaseTypes.IDrawingItem>,FSharpList<BaseTypes.IDrawingItem>> {
		internal IdentityDrawingItemsFunc() {
		}
		public override FSharpList<BaseTypes.IDrawingItem> Invoke(FSharpList<BaseTypes.IDrawingItem> x) {
			// Identity: returns the drawing-item list unchanged.
			return x;
		}
	}
	internal class NodeIndexToInterLinked : FSharpFunc<int,double> {
		public TSView @this;
		public BaseTypes.SymbolDataNode Node;
		internal NodeIndexToInterLinked(TSView @this, BaseTypes.SymbolDataNode Node)
		{
		    this.@this = @this;
		    this.Node = Node;
		}
		public override double Invoke(int ind) {
			// Binds nodeToIndToInter to one node as a one-argument function.
			return this.@this.nodeToIndToInter(Node,ind);
		}
	}
	internal partial class NodeIndexToInterBound : FSharpFunc<int,double> {
		public TSView @this;
		/// <summary>
		/// The node that every index given to Invoke is converted against.
		/// </summary>
		public BaseTypes.SymbolDataNode dNode;
		internal NodeIndexToInterBound(TSView @this, BaseTypes.SymbolDataNode dNode)
		{
		    this.@this = @this;
		    this.dNode = dNode;
		}
		public override double Invoke(int ind) {
			return this.@this.nodeToIndToInter(dNode,ind);
		}
	}
	internal class NodeWithInterTupler : FSharpFunc<BaseTypes.SymbolDataNode,System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>>> {
		public TSView @this;
		internal NodeWithInterTupler(TSView @this)
		{
		    this.@this = @this;
		}
		/// <summary>
		/// Pairs each node with its own index-to-inter closure; this is the tuple shape that
		/// SetRBaseByInterAction and NodeInterToTimeFinder take.
		/// </summary>
		public override System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>> Invoke(BaseTypes.SymbolDataNode dNode) {
			return new System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>>(dNode,new NodeIndexToInterBound(this.@this,dNode));
		}
	}
	internal class SetRBaseByInterAction : FSharpFunc<System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>>,Unit> {
		public double inter;
		internal SetRBaseByInterAction(double inter) {
			this.inter=inter;
		}
		/// <summary>
		/// Applies the one captured inter value to each (node, index-to-inter) pair through
		/// TSViewLib.setRBaseToDNodeByInter.
		/// </summary>
		public override Unit Invoke(System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>> tupledArg) {
			var node=tupledArg.Item1;
			var indToInter=tupledArg.Item2;
			TSViewLib.setRBaseToDNodeByInter<double>(inter,node,indToInter);
			return null;
		}
	}
	internal class ChDatumTimeByIndex : FSharpFunc<int,DateTime> {
		public ProcessorBase.SeriesPair<ChDatum> sPair;
		internal ChDatumTimeByIndex(ProcessorBase.SeriesPair<ChDatum> sPair) {
			this.sPair=sPair;
		}
		/// <summary>
		/// Maps an index to the datumTime of that item in the captured ChDatum series.
		/// </summary>
		public override DateTime Invoke(int i) {
			return sPair.series.item(i).datumTime;
		}
	}
	internal class NodeInterToTimeFinder : FSharpFunc<System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>>,FSharpOption<DateTime>> {
		public double inter;
		internal NodeInterToTimeFinder(double inter) {
			this.inter=inter;
		}
		/// <summary>
		/// Finds the datum time at a given inter position for one node; the result is None (null)
		/// when the node is not a ChDatum series, the series is empty, or findMatchInd finds no
		/// index.
		/// </summary>
		public override FSharpOption<DateTime> Invoke(System.Tuple<BaseTypes.SymbolDataNode,FSharpFunc<int,double>> tupledArg) {
			var node=tupledArg.Item1;
			var indToInter=tupledArg.Item2;
			var chPair=node.seriesPair as ProcessorBase.TypedSeriesPair.ChDatumSerPair;
			if(chPair!=null) {
				var sPair=chPair.item;
				// The empty-series check runs before the search, so findMatchInd and the
				// index-to-time lookup only ever see a series with items.
				if(sPair.series.count()>0) {
					return OptionModule.Map<int,DateTime>(new ChDatumTimeByIndex(sPair),
						ValFromXUtil.findMatchInd(inter,FSharpList<ISeries>.Cons((ISeries)sPair.series,FSharpList<ISeries>.Empty),indToInter));
				}
			}
			return null;
		}
	}
	internal class TimeMapRemover : FSharpFunc<BaseTypes.SymbolDataNode,Unit> {
		public TSView @this;
		internal TimeMapRemover(TSView @this)
		{
		    this.@this = @this;
		}
		public override Unit Invoke(BaseTypes.SymbolDataNode dNode) {
			// Drops the node's time entry by id, so its times no longer feed the time mapping.
			this.@this._tsTMap.Remove(dNode.identifier.id);
			return null;
		}
	}
}
}
