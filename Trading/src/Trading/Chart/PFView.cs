/*
 * Shows a point-and-figure chart as a chart view. Chart data in _chValues becomes columns in
 * _values through PFViewLib.ToPointFigure, using the reversal count and the box size. Most IView
 * members forward to a ViewCore built from PFViewHelpers objects that hold this instance. Changes
 * to the parameters, the size or the layout recompute the columns or the viewport, then ask the
 * core to render. Mouse input goes through a HandlerSourceSet whose sources are chosen from the
 * current ViewOperation.
 */
using System;
using System.Collections.Generic;
using MisaNo.Util;
using MisaNo.SeriesData;
using static Trading.Chart.ProcessorBase;
using static Trading.Chart.BaseTypes;

using Trading.SeriesData;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using MisaNo.UI.Primitive;
using MisaNo.UI;
using MisaNo.UI.Primitive;

using App.Charting;

namespace Trading.Chart {
	public class PFView : IMouseHandlerSource, IView, IDisposable {
		#region Internals

		internal ChartUIInteraction uiIntera;
		internal Processor.ProcessHub processor;
		internal PFPlot _plot;
		internal Viewport _vPort;
		internal ChDatum[] _chValues;
		/// <summary>
		/// Point-and-figure columns produced by calcValues. Their count sets how wide the viewport
		/// is in setVPort, and the array is passed to the x-axis label rendering in drawXImpl.
		/// </summary>
		internal Tuple<bool, DateTime, decimal, decimal, int>[] _values;
		/// <summary>
		/// Reversal count and box size for the column calculation; the constructor starts them at 3
		/// and 1.0.
		/// </summary>
		internal int _reverseNum;
		internal double _box;
		internal FSharpOption<FSharpFunc<double, Unit>> _boxInitNotify;
		/// <summary>
		/// Range that DefaultBoxValue derives its suggested box size from.
		/// </summary>
		internal double _initMin,_initMax;
		internal DataType _dataType;
		internal ViewCore<ChDatum> core;
		public double DefaultBoxValue { get { double diff = _initMax - _initMin; return boxFromDiff(diff);} }
		public FSharpFunc<double, Unit> BoxInitNotify { set { _boxInitNotify = FSharpOption<FSharpFunc<double, Unit>>.Some(value);}}
		internal Lazy<ViewCore<ChDatum>> lazyCore;
		internal ViewOperation _vOp;
		internal HandlerSourceSet _handlerSrcSet;
		internal MoveYMinMaxPtHandlerSrc<ChDatum> _moveYMinMaxPMH;
		internal LoupeHandlerSrc _loupeMH;
		internal LoupeXHandlerSrc _loupeXMH;
		/// <summary>
		/// Handler lists built once in the constructor and picked by setHandlerSrc, so switching
		/// modes reuses the same handler objects.
		/// </summary>
		internal FSharpList<IMouseHandlerSource> _normalMHs, _dItemMHs;
		/// <summary>
		/// Subscription to the processor's processed event, kept so Dispose can end it.
		/// </summary>
		internal IDisposable unSubP;
		/// <summary>
		/// A point-and-figure view over processor's data. The core is built lazily from this view's
		/// closures; processed data rebuilds the columns, and a y-label width change relays out.
		/// </summary>
		public PFView(Processor.ProcessHub processor, ISeriesDataProvider<SymbolInfo> prov, ChartUIInteraction uiIntera) {
			this.processor = processor;
			this.uiIntera = uiIntera;
			_reverseNum = 3;
			_box = 1.0;
			_values = new Tuple<bool, DateTime, decimal, decimal, int>[0];
			_chValues = new ChDatum[0];
			// Placeholder viewport; setVPort replaces it once the main area has min/max sets.
			_vPort = new Viewport(-1.0, 1.0, 0.0, 1.0, 0.0, 0.0, 0.0);
			// The core is forced right away because the handler sources below take it as an
			// argument. The provider receives this instance, so the fields assigned above are
			// already set when it runs.
			lazyCore = new Lazy<ViewCore<ChDatum>>(() => new PFViewHelpers.ViewCoreProvider { @this = this }.Invoke(null));
			core = lazyCore.Value;
			_vOp = ViewOperation.VOpNone;
			_handlerSrcSet = new HandlerSourceSet();
			_moveYMinMaxPMH = new MoveYMinMaxPtHandlerSrc<ChDatum>(core, new PFViewHelpers.ViewportRenderAction { @this = this });
			_loupeMH = new LoupeHandlerSrc(new PFViewHelpers.LoupeSetter { @this = this }, new PFViewHelpers.RevTransformProvider { @this = this }, new PFViewHelpers.AreaRectProvider { @this = this });
			_loupeXMH = new LoupeXHandlerSrc(new PFViewHelpers.LoupeUpdater { @this = this }, new PFViewHelpers.TransformProvider { @this = this }, new PFViewHelpers.InfoRectProvider { @this = this });
			_normalMHs = ListModule.OfArray(new IMouseHandlerSource[]{_moveYMinMaxPMH});
			// In data-item mode the core's data item facade is tried after the y min/max mover.
			_dItemMHs = ListModule.OfArray(new IMouseHandlerSource[]{_moveYMinMaxPMH, core._dItemFacade});
			// A changed y-label width alters the plot area, so the layout is redone.
			core.YLabelWidthChanged.AddHandler(new Microsoft.FSharp.Control.FSharpHandler<Unit>((s, u) => new PFViewHelpers.ReLayoutHandler { @this = this }.Invoke(null)));
			unSubP = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(processor.ProcessedEvt, new PFViewHelpers.ProcessDataHandler { @this = this });
			// Registers the handlers for the initial VOpNone operation.
			setHandlerSrc();
		}
		/// <summary>
		/// The order matters: columns are recomputed first, min/max is flagged for recalculation,
		/// then setVPort reads the new column count, and only then is a render raised.
		/// </summary>
		public Tuple<int, double> MainDataParam {		//value:Tuple<reverseNum, box>
			set {
				int rNum = value.Item1;
				double brsNum = value.Item2;
				_reverseNum = rNum;
				_box = brsNum;
				calcValues();
				core._needCalcMinMax = true;
				setVPort();
				core.raiseRender(false);
			} 
			get {
				return Tuple.Create(_reverseNum, _box);
			}
		}
		public PFPlot MainDataPlot {get{return _plot;}set{_plot = value;}}
		#endregion Internals
		#region IDisposable
		void IDisposable.Dispose() {
			((IDisposable)core).Dispose();
			unSubP.Dispose();
		}
		#endregion IDisposable
		#region BaseTypes.IView メンバ
		/// <summary>
		/// Records the data type and hands the core a new empty node, which is also returned.
		/// </summary>
		SymbolDataNode IView.SetData(SymbolInfo sInfo) {
			_dataType = sInfo.dType;
			var d = this.toNode(sInfo); core.setData(d); return d;}
		SymbolDataNode IView.AddSubData(SymbolInfo sInfo) {
			// A point-and-figure view has a single main series, so adding sub data always throws.
			throw new Exception("PFView.AddSubData is prohibited.");
		}
		void IView.RemoveSubData(SymbolDataNode dNode) {core.removeSubData(dNode);}

		CalcNode IView.AddIndicator(FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<MisaNo.SeriesData.ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calc, string bKey, IndicatorInfo indInfo) {
			return core.addIndicator(calc, bKey, indInfo);
		}
		void IView.RemoveIndicator(CalcNode cNode) {core.removeIndicator(cNode);}
		void IView.UpdateIndicatorInfo(CalcNode cNode) {core.updateIndicatorInfo(cNode);}

		void IView.UpdateProcList(FSharpList<IDataEventProc> procList) {core.updateProcList(procList);}

		FSharpOption<FSharpFunc<bool, Unit>> IView.RenderNotify { set { core._renderNotify = value;} }

		FSharpFunc<IGraphics, Unit> IView.Renderer {
			get {
				return new PFViewHelpers.RendererChainBuilder(this);
			}
		}

		FSharpOption<SymbolDataNode> IView.MainData {
			get {
				return core._mainData;
			}
		}

		Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> IView.AllAreaInfos {
			get {
				return core.AllAreaInfos;
			}
		}

		FSharpOption<TransferSet> IView.AreaIntoToTransferSet(AreaInfo aInfo) {
			return core.AreaInfoToTransferSet(aInfo);
		}

		FSharpList<SymbolDataNode> IView.AllDataNodeList { get { return core.allDataNodeList(); } }

		/// <summary>
		/// Evaluates the core's cross-cursor function against the main area on every read.
		/// </summary>
		FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> IView.CrossCursorVs {get{return core._crossCVFs.Invoke(core._mAInfo);} }

		FSharpList<double> IView.YLabelWidths { get { return core.yLblWs(); } }
		
		SizeF IView.Size {
			get { return core._size;}
			// A new size changes the area bounds, so the viewport is recomputed through
			// doAfterLayout.
			set {
				core.Size = value;
				doAfterLayout();
			}
		}
		LayoutBase IView.LayoutBase { get { return core._layoutB; } }
		IEnumerable<SymbolDataNode> IView.EnumSymbolTree { get { return core.allDataNodeList(); } }
		ViewProperty IView.ViewProperty {
			get { return core._prop;}
			// Property changes reset the core and re-register mouse handlers for the current
			// operation.
			set { 
				var vc = core;
				vc._prop = value;
				vc.resetThenRender();
				this.setHandlerSrc();
			}
		}

		IChartStyle IView.ChartStyle {
			set {core.ChartStyle = value;}
			get { return core._style; }
		}

		ViewOperation IView.ViewOperation {
			get { return _vOp; }
			// Clears any loupe and resets before the handlers change. For VOpDItem, the item is
			// given to the data item facade before setHandlerSrc registers the list that contains
			// it.
			set { 
				_vOp = value;
				var vc = core;
				vc._loupe = LoupeType.LoupeNone;
				vc.resetThenRender();
				var aux_0 = _vOp;
				if(aux_0.IsVOpDItem) {
					core._dItemFacade._op = ((ViewOperation.VOpDItem)aux_0).item;
				}
				setHandlerSrc();
			}
		}

		Tuple<double, double> IView.CurrentFromTo { get { return core.fromTo(); } }

		/// <summary>
		/// Maps every data node to its value at x; the second list is always empty for this view.
		/// </summary>
		Tuple<FSharpList<DNodeValFromX>, FSharpList<MDNodeValFromX>> IView.ValueFromX(double x) {
			return Tuple.Create(ListModule.Map<SymbolDataNode, DNodeValFromX>(new PFViewHelpers.NodeValueFromX(this, x), core.allDataNodeList()), ListModule.Empty<MDNodeValFromX>());
		}

		double IView.Main1SubRatio { get { return core._main1SubRatio; } set { core._main1SubRatio = value; } }

		FSharpOption<IPinchHandler> IView.PinchHandlerOpt { get { return null; } }

		ChartSetting IView.Setting { set { } }
	
		#endregion BaseTypes.IView メンバ
		#region MisaNo.UI.Primitive.IMouseHandlerSource メンバ

		MouseHandleResult IMouseHandlerSource.Match(MouseEvent me, MouseHandleContext ctx) {
			return _handlerSrcSet.Match(me, ctx);
		}

		void IMouseHandlerSource.ClearMatchState(MouseHandleContext ctx) {
			_handlerSrcSet.ClearMatchState(ctx);
		}

		IMouseHandler IMouseHandlerSource.Handler(MouseEvent me) {
			return _handlerSrcSet.Handler(me);
		}

		#endregion
		/// <summary>
		/// Takes the current global id and advances it, so each node gets a distinct id. The node
		/// starts with an empty series pair, no indicators, no event procs and an empty option
		/// reference.
		/// </summary>
		internal SymbolDataNode toNode(SymbolInfo sInfo) {
			int _iid = MisaNo.Util.Util.CurrentId; MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1; 
			return new SymbolDataNode(new MisaNo.Util.Util.Id(_iid), sInfo, 
				TypedSeriesPair.NewChDatumSerPair(
					new SeriesPair<ChDatum>(new Series<ChDatum>(), new Series<ChDatum>())), ListModule.Empty<CalcNode>(), ListModule.Empty<IDataEventProc>(), 
					new FSharpRef<FSharpOption<double>>(null));
		}

		/// <summary>
		/// Assembles the core from helper objects bound to this view. The x coordinate comes from
		/// the column index through indToInter, and time-to-x conversion uses a helper whose name
		/// marks it not implemented.
		/// </summary>
		internal ViewCore<ChDatum> _vCore() {
			return new ViewCore<ChDatum>(new ViewCoreBaseParam<ChDatum>(processor, new PFViewHelpers.NodeRendererFactory(this), new PFViewHelpers.IndexToInterFunc(this),
			new PFViewHelpers.TimeToInterNotImplemented(), new PFViewHelpers.InterToTimeConverter(), new PFViewHelpers.ViewportProvider(this),
			new TransformPair<AbsoluteX, double>(new PFViewHelpers.AbsoluteXToInterConverter(), new PFViewHelpers.InterToAbsoluteXConverter()), AxisPolicy.Default, new PFViewHelpers.DrawXInvoker(this),
			new PFViewHelpers.EmptyTupleListProvider(), new PFViewHelpers.DataItemKeyFactory(this), new PFViewHelpers.IdentityDrawingListFunc()));
		}
		/// <summary>
		/// Draws the x axis from the main area's forward and reverse transforms and the core's
		/// current from/to range.
		/// </summary>
		[CompilationArgumentCounts(new int[]{1, 1, 1})]
		internal void drawXImpl(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g) {
			XYTransform t0d3 = this.lazyCore.Value._mATransSetF.Invoke(this.lazyCore.Value._mAInfo).xyTransformFactory.Invoke(null);

			XYRevTransform t0v3 = this.lazyCore.Value._mATransSetF.Invoke(this.lazyCore.Value._mAInfo).xyRevTransformFactory.Invoke(null);


			var aux_0 = lazyCore.Value.fromTo(); var to = aux_0.Item2; var from = aux_0.Item1;

			XAxisUtil.renderYMDGridLabel(g, _values, new PFViewHelpers.TupleDateTimeSelector(), aInfo, from, to, t0d3, t0v3, uiIntera, lazyCore.Value._style);
		}
		/// <summary>
		/// Each column index is used directly as the x value: column 5 sits at x 5.0.
		/// </summary>
		internal double indToInter(int ind) {
			return (double)ind;
		}

		internal RectangleF mainAreaRect() {
			return this.core._mAInfo.Bounds;
		}
		/// <summary>
		/// Converts the parameters to decimal for the calculation; the result replaces _values
		/// entirely.
		/// </summary>
		internal void calcValues() {
			_values = PFViewLib.ToPointFigure(_chValues, Convert.ToDecimal(_reverseNum), Convert.ToDecimal(_box));
		}
		/// <summary>
		/// Picks a power of ten below diff and scales it with the factors 5, 2 and 1. For diff 250,
		/// Log10 is 2.39, so exponent 2 and baseBox 100. For diff 0.03, Log10 is -1.52, which
		/// truncates to -1, giving 1/10 = 0.1. A diff of zero or less returns 1.0 because Log10 is
		/// undefined there.
		/// </summary>
		internal double boxFromDiff(double diff) {
			if(diff <= 0.0) return 1.0; 
			var dd = ListModule.OfArray(new[]{5.0, 2.0, 1.0});
			var dd1 = dd;
			int exponent = (int)Math.Log10(diff);
			double baseBox = exponent >= 0 ? Math.Pow(10.0, exponent) : 1.0 / Math.Pow(10.0, -exponent);
			return PFViewHelpers.FindScaleFactor(dd1, diff, baseBox);
		}
		/// <summary>
		/// Sizes the viewport so a box is as wide as it is tall. Example: height 400, y ratio span
		/// 1, value range 100, box 5 gives 20 boxes, so 20 px each. A width of 600 fits 30 columns.
		/// With 10 columns, 13.5 is at most 30, so rightDraw is 29. Otherwise rightDraw becomes the
		/// column count plus 2.5, which leaves room past the last column.
		/// </summary>
		internal void setVPort() {
			AreaInfo aInfo = core._mAInfo;

			// A non-null tail means the list has at least one element; with none, the previous
			// viewport stays.
			if(aInfo.CalcMinMaxSets.TailOrNull != null) {
				var aux_0 = aInfo.CalcMinMaxSets.HeadOrDefault;
				var minmax = aux_0.Item2.contents;
				var aux_1 = aInfo.YMaxMinRef.contents; var ymax = aux_1.Item2; var ymin = aux_1.Item1;
				var listMaxLen = (aInfo.Bounds.Height * (ymax - ymin)) / ((minmax.interMaxValue - minmax.interMinValue) / _box);
			
				double listAvailableNum = (double)aInfo.Bounds.Width / listMaxLen;
				double rightDraw = _values.Length + 0.5 + 3.0 <= listAvailableNum? listAvailableNum - 1.0 : (double)_values.Length - 0.5 + 3.0;
				_vPort = new Viewport(-1.0, rightDraw, 0.0, rightDraw, 0.0, 0.0, 0.0);
			}
		}
		/// <summary>
		/// Registers one handler list per operation tag: tag 1 uses the X loupe, 2 the data-item
		/// list, 3 the normal list, and any other tag the area loupe.
		/// </summary>
		internal void setHandlerSrc() {
			var aux_0 = _vOp;
			if(aux_0.Tag == 1) {
				PFViewHelpers.RegisterMouseHandlers(this, ListModule.OfArray(new IMouseHandlerSource[]{_loupeXMH}));
			}else{
				if(aux_0.Tag == 2) {
					PFViewHelpers.RegisterMouseHandlers(this, _dItemMHs);
				}else{
					if(aux_0.Tag == 3) {
						PFViewHelpers.RegisterMouseHandlers(this, _normalMHs);
					}else{
						PFViewHelpers.RegisterMouseHandlers(this, ListModule.OfArray(new IMouseHandlerSource[]{_loupeMH}));
					}
				}
			}
		}
		/// <summary>
		/// Same tail as the MainDataParam setter, but without recomputing columns, since only the
		/// layout changed.
		/// </summary>
		internal void doAfterLayout() {
			core._needCalcMinMax = true;
			setVPort();
			core.raiseRender(false);
		}
	}
}
