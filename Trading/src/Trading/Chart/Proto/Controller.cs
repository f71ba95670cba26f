/*
 * Connects a chart to input and to calls from outside: a ChartController holds one F# function per
 * chart operation, and createController builds those functions as closures over a ChartWrap and a
 * private map from indicator key to CalcNode. SetData, SetData2 and SetViewType empty that map, so
 * keys registered before them no longer count. TouchMgr turns lists of Touch values into press,
 * move and release calls on a PointerEventManager. It then watches the single-pointer and
 * two-pointer events that manager raises, and calls the controller's pointer or pinch functions. A
 * TMgrState value held in TouchMgr and shared by both observers decides which gesture is under
 * way: none, one-pointer drag, or two-pointer pinch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using static Trading.Chart.BaseTypes;
using App.Charting;

using MisaNo;
using MisaNo.UI.Primitive;
using MisaNo.UI;

namespace Trading.Chart.Proto
{
	public static partial class Controller
	{
		/// <summary>
		/// Carries one F# function per chart operation plus the wrapped chart; the fields are
		/// internal so the touch observers in this file can invoke them directly, and each public
		/// property only returns the matching field without changing it.
		/// </summary>
		public sealed class ChartController {
			/// <summary>
			/// Each function takes one tuple: code, type string, DataType, the (date, sessions)
			/// table that becomes a SessionInfo, and an optional int passed to ChartWrap.SetSymbol
			/// as its divisor.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  string,
									  DataType,
									  Tuple<DateTime, Session[]>[],
									  FSharpOption<int>>,
								SymbolDataNode> setDataFn;
			/// <summary>
			/// Same as setDataFn plus a second optional int that is passed on to SetSymbol after
			/// the divisor.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  string,
									  DataType,
									  Tuple<DateTime, Session[]>[],
									  FSharpOption<int>,
									  FSharpOption<int>>,
								SymbolDataNode> setData2Fn;
			/// <summary>
			/// Takes indicator key, named parameter values with their TypeOfValue, named check
			/// flags and a list of doubles; adding a key already present throws.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									  FSharpList<Tuple<string, bool>>,
									  FSharpList<double>>,
								Unit> addIndicatorFn;
			/// <summary>
			/// Throws when the key has no recorded CalcNode.
			/// </summary>
			internal FSharpFunc<string, Unit> removeIndicatorFn;
			/// <summary>
			/// Same tuple as addIndicatorFn, but applied to the CalcNode already stored under the
			/// key; throws when the key is unknown.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									  FSharpList<Tuple<string, bool>>,
									  FSharpList<double>>,
								Unit> updateIndicatorParamFn;
			/// <summary>
			/// Adds the indicator through ChartWrap.addMDNIndicator and returns its MDNHandlerSrc,
			/// which is the value removeMDNIndicatorFn later takes.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									  FSharpList<Tuple<string, bool>>,
									  FSharpList<double>,
									  MDNCalcReadValueStyle>,
								MDNHandlerSrc> addMDNIndicatorFn;
			internal FSharpFunc<MDNHandlerSrc, Unit> removeMDNIndicatorFn;
			/// <summary>
			/// Same tuple as setDataFn, but the series is added beside the main one and the
			/// indicator map is kept.
			/// </summary>
			internal FSharpFunc<Tuple<string,
									  string,
									  DataType,
									  Tuple<DateTime, Session[]>[],
									  FSharpOption<int>>,
								SymbolDataNode> addSubDataFn;
			internal FSharpFunc<SymbolDataNode, Unit> removeSubDataFn;
			/// <summary>
			/// True only for keys stored by addIndicatorFn or updateIndicatorParamFn since the last
			/// reset of the map.
			/// </summary>
			internal FSharpFunc<string, bool> isIndicatorAddedFn;
			/// <summary>
			/// The three pointer functions use only the two doubles (x, y) of the tuple; the device
			/// type and the uint id are ignored by the closures built in createController.
			/// </summary>
			internal FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerDownFn;
			internal FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerMoveFn;
			internal FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerUpFn;
			/// <summary>
			/// The pinch functions take (centre x, centre y, finger distance) directly.
			/// </summary>
			internal FSharpFunc<Tuple<double, double, double>, Unit> onPinchStartFn;
			internal FSharpFunc<Tuple<double, double, double>, Unit> onPinchMoveFn;
			/// <summary>
			/// These take both finger positions (x1, y1, x2, y2) and derive centre and distance
			/// before calling the three-value pinch path.
			/// </summary>
			internal FSharpFunc<Tuple<double, double, double, double>, Unit> onPinchStartByPtFn;
			internal FSharpFunc<Tuple<double, double, double, double>, Unit> onPinchMoveByPtFn;
			internal FSharpFunc<Unit, Unit> onPinchEndFn;
			/// <summary>
			/// Takes (width, height) and assigns it as the chart size.
			/// </summary>
			internal FSharpFunc<Tuple<double, double>, Unit> setSizeFn;
			/// <summary>
			/// Switches the view and also forgets every indicator key recorded so far.
			/// </summary>
			internal FSharpFunc<ViewType, Unit> setViewTypeFn;
			internal ChartWrap chart;

			public FSharpFunc<Tuple<string,
								   string,
			   					   DataType,
			   					   Tuple<DateTime, Session[]>[],
			   					   FSharpOption<int>>,
							  SymbolDataNode>
											SetData {get{ return setDataFn;}}
			public FSharpFunc<Tuple<string,
								   string,
			   					   DataType,
			   					   Tuple<DateTime, Session[]>[],
			   					   FSharpOption<int>,
			   					   FSharpOption<int>>,
							  SymbolDataNode>
											SetData2 {get{ return setData2Fn;}}
			public FSharpFunc<Tuple<string,
									FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									FSharpList<Tuple<string, bool>>,
									FSharpList<double>>,
							  Unit>			AddIndicator {get{ return addIndicatorFn;}}
			public FSharpFunc<string, Unit> RemoveIndicator {get{ return removeIndicatorFn;}}
			public FSharpFunc<Tuple<string,
									FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									FSharpList<Tuple<string, bool>>,
									FSharpList<double>>,
							  Unit>			UpdateIndicatorParam {get{ return updateIndicatorParamFn;}}
			public FSharpFunc<Tuple<string,
									FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
									FSharpList<Tuple<string, bool>>,
									FSharpList<double>,
									MDNCalcReadValueStyle>,
							  MDNHandlerSrc>
											AddMDNIndicator {get{ return addMDNIndicatorFn;}}
			public FSharpFunc<MDNHandlerSrc, Unit>
											RemoveMDNIndicator {get{ return removeMDNIndicatorFn;}}
			public FSharpFunc<Tuple<string,
									string,
									DataType,
									Tuple<DateTime, Session[]>[],
									FSharpOption<int>>,
							   SymbolDataNode>
											AddSubData {get{ return addSubDataFn;}}
			public FSharpFunc<SymbolDataNode, Unit>
											RemoveSubData {get{ return removeSubDataFn;}}
			public FSharpFunc<string, bool> IsIndicatorAdded {get{ return isIndicatorAddedFn;}}
			public FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
											OnPointerDown {get{ return onPointerDownFn;}}
			public FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
											OnPointerMove {get{ return onPointerMoveFn;}}
			public FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
											OnPointerUp   {get{ return onPointerUpFn;}}
			public FSharpFunc<Tuple<double, double, double>, Unit>  OnPinchStart {get{ return onPinchStartFn;}}
			public FSharpFunc<Tuple<double, double, double>, Unit>  OnPinchMove  {get{ return onPinchMoveFn;}}
			public FSharpFunc<Tuple<double, double, double, double>, Unit>  OnPinchStartByPt {get{ return onPinchStartByPtFn;}}
			public FSharpFunc<Tuple<double, double, double, double>, Unit>  OnPinchMoveByPt  {get{ return onPinchMoveByPtFn;}}
			public FSharpFunc<Unit, Unit>  OnPinchEnd            {get{ return onPinchEndFn;}}
			public FSharpFunc<Tuple<double, double>, Unit> SetSize    {get{ return setSizeFn;}}
			public FSharpFunc<ViewType, Unit>	   SetViewType{get{ return setViewTypeFn;}}

			/// <summary>
			/// The same ChartWrap that the closures from createController capture.
			/// </summary>
			public ChartWrap Chart {get{ return chart;}}

			/// <summary>
			/// Stores each function and the chart unchanged; arguments are taken in the same order
			/// as the fields, so swapping two same-typed arguments, such as setData and addSubData,
			/// compiles but exchanges their behaviour.
			/// </summary>
			public ChartController(
				FSharpFunc<Tuple<string,
								 string,
			   					 DataType,
			   					 Tuple<DateTime, Session[]>[],
			   					 FSharpOption<int>>,
						   SymbolDataNode> setData,
				FSharpFunc<Tuple<string,
								 string,
			   					 DataType,
			   					 Tuple<DateTime, Session[]>[],
			   					 FSharpOption<int>,
			   					 FSharpOption<int>>,
						   SymbolDataNode> setData2,
				FSharpFunc<Tuple<string,
		   						 FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
				                 FSharpList<Tuple<string, bool>>,
				                 FSharpList<double>>,
				           Unit> 	 addIndicator,
				           FSharpFunc<string, Unit>	 removeIndicator,
				FSharpFunc<Tuple<string,
								 FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
								 FSharpList<Tuple<string, bool>>,
								 FSharpList<double>>,
					   Unit> 	 updateIndicatorParam,
				FSharpFunc<Tuple<string,
					  			 FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
					  			 FSharpList<Tuple<string, bool>>,
					  			 FSharpList<double>,
					  			 MDNCalcReadValueStyle>,
					   MDNHandlerSrc>
											addMDNIndicator,
				FSharpFunc<MDNHandlerSrc, Unit>
											removeMDNIndicator,
				FSharpFunc<Tuple<string,
								 string,
			   					 DataType,
			   					 Tuple<DateTime, Session[]>[],
			   					 FSharpOption<int>>,
						   SymbolDataNode> addSubData,
				FSharpFunc<SymbolDataNode, Unit> removeSubData,
				FSharpFunc<string, bool>  isIndicatorAdded,
				FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerDown,
				FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerMove,
				FSharpFunc<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult> onPointerUp,
				FSharpFunc<Tuple<double, double, double>, Unit> onPinchStart,
				FSharpFunc<Tuple<double, double, double>, Unit> onPinchMove,
				FSharpFunc<Tuple<double, double, double, double>, Unit> onPinchStartByPt,
				FSharpFunc<Tuple<double, double, double, double>, Unit> onPinchMoveByPt,
				FSharpFunc<Unit, Unit>					onPinchEnd,
				FSharpFunc<Tuple<double, double>, Unit>	setSize,
				FSharpFunc<ViewType, Unit>		setViewType,
				ChartWrap chart
				)
			{
					setDataFn=setData;
					setData2Fn=setData2;
					addIndicatorFn=addIndicator;
					removeIndicatorFn=removeIndicator;
					updateIndicatorParamFn=updateIndicatorParam;
					addMDNIndicatorFn=addMDNIndicator;
					removeMDNIndicatorFn=removeMDNIndicator;
					addSubDataFn=addSubData;
					removeSubDataFn=removeSubData;
					isIndicatorAddedFn=isIndicatorAdded;
					onPointerDownFn=onPointerDown;
					onPointerMoveFn=onPointerMove;
					onPointerUpFn=onPointerUp;
					onPinchStartFn=onPinchStart;
					onPinchMoveFn=onPinchMove;
					onPinchStartByPtFn=onPinchStartByPt;
					onPinchMoveByPtFn=onPinchMoveByPt;
					onPinchEndFn=onPinchEnd;
					setSizeFn=setSize;
					setViewTypeFn=setViewType;
					this.chart=chart;
			}
		}

		/// <summary>
		/// Hands a synthesised MouseEvent to the inner chart as if it came from a mouse; the inner
		/// chart must implement IMouseHandler or the cast throws, and each call gets a fresh
		/// MouseHandleContext.
		/// </summary>
		internal static MouseHandleResult ProcessMouseEvent(ChartWrap chartWrap, MouseEvent me){
			return ((IMouseHandler)chartWrap._chart).OnMouseEvent(me, new MouseHandleContext());
		}

		/// <summary>
		/// Forwards a pinch start to the view's pinch handler when the view has one; a null
		/// FSharpOption is F#'s None, so without a handler the gesture is only logged.
		/// </summary>
		internal static void HandlePinchStart(ChartWrap chartWrap, Tuple<double, double, double> tupledArg){
			double x=tupledArg.Item1, y=tupledArg.Item2, dist=tupledArg.Item3;
			// The message is built even when logging is off; only the call to the log depends on
			// the flag.
			var msg="controller.onPinchStart "+x.ToString()+","+y.ToString()+"-"+dist.ToString();
			if(Environment.dumpControllerEvt)
				MisaNo.Log.logF.Invoke(msg);
			var pinchHandlerOpt=chartWrap._chart.View.PinchHandlerOpt;
			if(pinchHandlerOpt!=null)
				pinchHandlerOpt.Value.Start(new PointF(x, y), dist);
		}

		/// <summary>
		/// Same path as HandlePinchStart, but calls Move on the handler with the new centre and
		/// distance.
		/// </summary>
		internal static void HandlePinchMove(ChartWrap chartWrap, Tuple<double, double, double> tupledArg){
			double x=tupledArg.Item1, y=tupledArg.Item2, dist=tupledArg.Item3;
			var msg="controller.onPinchMove "+x.ToString()+","+y.ToString()+"-"+dist.ToString();
			if(Environment.dumpControllerEvt)
				MisaNo.Log.logF.Invoke(msg);
			var pinchHandlerOpt=chartWrap._chart.View.PinchHandlerOpt;
			if(pinchHandlerOpt!=null)
				pinchHandlerOpt.Value.Move(new PointF(x, y), dist);
		}

		/// <summary>
		/// Ends the pinch and asks the wrapper to redraw; no redraw is requested when the view has
		/// no pinch handler.
		/// </summary>
		internal static void HandlePinchEnd(ChartWrap chartWrap, Unit unitVar){
			if(Environment.dumpControllerEvt)
				MisaNo.Log.logF.Invoke("controller.onPinchEnd");
			var pinchHandlerOpt=chartWrap._chart.View.PinchHandlerOpt;
			if(pinchHandlerOpt!=null){
				pinchHandlerOpt.Value.End();
				chartWrap.reqRender();
			}
		}

		/// <summary>
		/// Each property returns a fixed default parameter list from IndicatorDefaults, in the same
		/// list type that AddIndicator and UpdateIndicatorParam take as their second tuple item.
		/// </summary>
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> avPrm1 {get{ return IndicatorDefaults.ShortMiddleLongPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> emaPrm {get{ return IndicatorDefaults.ShortMiddleLongAlternate;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> avPrm2 {get{ return IndicatorDefaults.ScaledShortMiddleLongPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> rsiPrm {get{ return IndicatorDefaults.PrimaryKikan;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> macdPrm {get{ return IndicatorDefaults.MacdParameters;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> macdPrm2 {get{ return IndicatorDefaults.AltMacdParameters;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> envPrm {get{ return IndicatorDefaults.KikanSigmaFractions;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> ichimokuPrm {get{ return IndicatorDefaults.IchimokuPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> bolingerPrm {get{ return IndicatorDefaults.KikanSigmaWeights;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> stocasPrm {get{ return IndicatorDefaults.StochasticPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> parabolicPrm {get{ return IndicatorDefaults.StepLimits;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> rciPrm {get{ return IndicatorDefaults.PairedKikanPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> volumePrm {get{ return IndicatorDefaults.ShortMiddleLongWide;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> psycoPrm {get{ return IndicatorDefaults.SecondaryKikan;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> momentumPrm {get{ return IndicatorDefaults.TertiaryKikan;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> hisVolPrm {get{ return IndicatorDefaults.KikanTermPair;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> dmiPrm {get{ return IndicatorDefaults.DirectionalMovementPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> avNPrm1 {get{ return IndicatorDefaults.MovingAverageLengths;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> avNPrm2 {get{ return IndicatorDefaults.ScaledMovingAverageLengths;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> rci3Prm {get{ return IndicatorDefaults.IchimokuTriplet;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> momentumSPrm {get{ return IndicatorDefaults.SmoothedKikanPair;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> dmiModPrm {get{ return IndicatorDefaults.DualAdxPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> atrChannelPrm {get{ return IndicatorDefaults.AtrSigmaPeriods;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> kaikiPrm {get{ return IndicatorDefaults.CloudSpanSettings;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> HinoharaRatioPrm {get{ return IndicatorDefaults.KikanTwentySix;}}
		public static FSharpList<Tuple<string,Tuple<Object, TypeOfValue>>> parabolicDivPrm {get{ return IndicatorDefaults.ParabolicStepSettings;}}

		/// <summary>
		/// Builds a controller whose functions all share chartWrap and the map below; the map is a
		/// captured local, so each controller gets its own copy and it lives as long as the
		/// closures do.
		/// </summary>
		public static ChartController createController(ChartWrap chartWrap){
			// Immutable F# map reassigned after each change; key to the CalcNode returned when
			// that indicator was added.
			var key_cNodeMap=MapModule.Empty<string, CalcNode>();
			var controller=new ChartController(
							FuncConvert.FromFunc
							<Tuple<string,
								   string,
								   DataType,
								   Tuple<DateTime, Session[]>[],
								   FSharpOption<int>>, SymbolDataNode>
				((Tuple<string,
						string,
			   			DataType,
			   			Tuple<DateTime, Session[]>[],
			   			FSharpOption<int>> arg)=>{
					// Unpacks the tuple into named locals before use.
					string cd; string typ;
					DataType dt;
					Tuple<DateTime, Session[]>[] opens;
					FSharpOption<int> divisorOpt;

					cd=arg.Item1;
					typ=arg.Item2;
					dt=arg.Item3;
					opens=arg.Item4;
					divisorOpt=arg.Item5;
					// A new symbol starts with an empty map, so earlier keys can be added again
					// and IsIndicatorAdded returns false for them.
					key_cNodeMap=MapModule.Empty<string, CalcNode>();

					// The (date, sessions) array becomes an F# list for SessionInfo, keeping the
					// array's order.
					var sessionInfo =
						new SessionInfo(
							ListModule.OfArray(opens)
						);
					// The SymbolDataNode returned by SetSymbol becomes the result of SetData.
					return
					chartWrap.SetSymbol(cd, typ, dt, sessionInfo, divisorOpt);
			 	}),

				FuncConvert.FromFunc
				<Tuple<string,
					   string,
					   DataType,
					   Tuple<DateTime, Session[]>[],
					   FSharpOption<int>,
					   FSharpOption<int>>, SymbolDataNode>
				((Tuple<string,
						string,
			   			DataType,
			   			Tuple<DateTime, Session[]>[],
			   			FSharpOption<int>,
			   			FSharpOption<int>> arg)=>{
					string cd; string typ; DataType dt;
					Tuple<DateTime, Session[]>[] opens;
					FSharpOption<int> divisorOpt, sessionDivideTicks;

					cd=arg.Item1;
					typ=arg.Item2;
					dt=arg.Item3;
					opens=arg.Item4;
					divisorOpt=arg.Item5;
					// Extra optional int passed after divisorOpt; otherwise this closure follows
					// the SetData path and also clears the map.
					sessionDivideTicks=arg.Item6;
					key_cNodeMap=MapModule.Empty<string, CalcNode>();

					var sessionInfo =
						new SessionInfo(
							ListModule.OfArray(opens)
						);
					return
					chartWrap.SetSymbol(cd, typ, dt, sessionInfo, divisorOpt, sessionDivideTicks);
			 	}),

				FuncConvert.FromFunc
				<Tuple<string,
					   FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
					   FSharpList<Tuple<string, bool>>,
				       FSharpList<double>>, Unit>
				((Tuple<string,
						FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
						FSharpList<Tuple<string, bool>>,
						FSharpList<double>> arg)=>{
					// AddIndicator closure: rejects a duplicate key, else adds the indicator and
					// records its CalcNode.
					string key;
					FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>> prms;
					FSharpList<Tuple<string, bool>> chkd;
					FSharpList<double> hrZnsV;
					key=arg.Item1;
					prms=arg.Item2;
					chkd=arg.Item3;
					hrZnsV=arg.Item4;

					// The check runs before chartWrap is touched, so a duplicate key leaves the
					// chart unchanged.
					if(key_cNodeMap.ContainsKey(key))
						throw new Exception("added already");
					else{
						var cNode=chartWrap.addIndicator(key, prms, chkd, hrZnsV);
						// Recorded only after addIndicator returns; if it throws, the key stays
						// free.
						key_cNodeMap=key_cNodeMap.Add(key, cNode);
						// F# unit is null in C#, so returning null ends a function typed to return
						// Unit.
						return null;
					}
			 	}),

				FuncConvert.FromFunc
				<string, Unit>
				 ((key)=>{
					// RemoveIndicator closure: TryFind gives null for a missing key, which leads
					// to the exception below.
					var key_cNode=key_cNodeMap.TryFind(key);
					if(key_cNode!=null){
						var cNode=key_cNode.Value;
						// The chart removes the node before the key is dropped; if RemoveIndicator
						// throws, the map still holds the key.
						chartWrap._chart.RemoveIndicator(cNode);
						key_cNodeMap=key_cNodeMap.Remove(key);
						return null;
					}else{
						throw new Exception("failed to find calcNode");
					}
			 	}),

				FuncConvert.FromFunc
				<Tuple<string,
				       FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
				       FSharpList<Tuple<string, bool>>,
				       FSharpList<double>>, Unit>
				((Tuple<string,
						FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
						FSharpList<Tuple<string, bool>>,
						FSharpList<double>> arg)=>{
					// UpdateIndicatorParam closure: rebuilds the stored node with new parameters
					// and hands it to the chart.
					string key;
					FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>> prms;
					FSharpList<Tuple<string, bool>> chkd;
					FSharpList<double> hrZnsV;
					key=arg.Item1;
					prms=arg.Item2;
					chkd=arg.Item3;
					hrZnsV=arg.Item4;

					var key_cNode=key_cNodeMap.TryFind(key);
					if(key_cNode!=null){
						var cNode=key_cNode.Value;
						// applyPrmToCalcNode returns the node to store; the map then keeps that
						// returned node, not the old one.
						var updatedCalcNode=Util.applyPrmToCalcNode(prms, chkd, hrZnsV, cNode);
						chartWrap._chart.UpdateIndiInfo(updatedCalcNode);
						// Add on a key already present replaces its value, so the next update or
						// removal works on the updated node.
						key_cNodeMap=key_cNodeMap.Add(key, updatedCalcNode);
						return null;
					}else{
						throw new Exception("failed to find calcNode");
					}
			 	}),

				FuncConvert.FromFunc
				<Tuple<string,
					   FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
					   FSharpList<Tuple<string, bool>>,
				       FSharpList<double>,
				       MDNCalcReadValueStyle>, MDNHandlerSrc>
				((Tuple<string,
						FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>>,
						FSharpList<Tuple<string, bool>>,
						FSharpList<double>,
						MDNCalcReadValueStyle> arg)=>{
					// AddMDNIndicator closure: unpacks key, parameters, flags, doubles and read
					// style.
					string key;
					FSharpList<Tuple<string, Tuple<Object, TypeOfValue>>> prms;
					FSharpList<Tuple<string, bool>> chkd;
					FSharpList<double> hrZnsV;
					MDNCalcReadValueStyle rValueStyle;

					key=arg.Item1;
					prms=arg.Item2;
					chkd=arg.Item3;
					hrZnsV=arg.Item4;
					rValueStyle=arg.Item5;

					// The key is checked against the map of plain indicators but not added to it;
					// the returned MDNHandlerSrc is what RemoveMDNIndicator takes, and
					// IsIndicatorAdded does not report this key.
					if(key_cNodeMap.ContainsKey(key))
						throw new Exception("added already");
					else{
						return chartWrap.addMDNIndicator(key, prms, chkd, hrZnsV, rValueStyle);
					}

			 	}),

				FuncConvert.FromFunc
				<MDNHandlerSrc, Unit>
				 ((v_)=>{
					// RemoveMDNIndicator closure: passes the handle to chartWrap; the key map is
					// not involved.
					chartWrap.removeMDNIndicator(v_);
					return null;
			 	}),

				FuncConvert.FromFunc
				<Tuple<string,
								 string,
			   					 DataType,
			   					 Tuple<DateTime, Session[]>[],
			   					 FSharpOption<int>>,
						   SymbolDataNode>
				((Tuple<string,
						string,
			   			DataType,
			   			Tuple<DateTime, Session[]>[],
			   			FSharpOption<int>> arg)=>{
					// AddSubData closure: same unpacking and SessionInfo building as SetData, but
					// the map is left as it is.
					string cd; string typ; DataType dt;
					Tuple<DateTime, Session[]>[] opens;
					FSharpOption<int> divisorOpt;

					cd=arg.Item1;
					typ=arg.Item2;
					dt=arg.Item3;
					opens=arg.Item4;
					divisorOpt=arg.Item5;

					var sessionInfo =
						new SessionInfo(
							ListModule.OfArray(opens)
						);
					// Returns the new node; the caller keeps it for RemoveSubData.
					return
					chartWrap.AddSubData(cd, typ, dt, sessionInfo, divisorOpt);
			 	}),

				FuncConvert.FromFunc
				<SymbolDataNode, Unit>
				 ((dNode)=>{
					// RemoveSubData closure: takes the node that AddSubData returned.
					chartWrap.removeSubData(dNode);
					return null;
			 	}),

				FuncConvert.FromFunc
				<string, bool>
				 ((key)=>{
					// IsIndicatorAdded closure: a present key gives a non-null option.
					return
					key_cNodeMap.TryFind(key)!=null;
			 	}),

				FuncConvert.FromFunc
				<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
				 ((arg)=>{
					// Pointer down closure: only Item3 and Item4 (x, y) are read.
					double x=arg.Item3, y=arg.Item4;
					// Every touch is presented to the chart as a left-button press with all three
					// boolean flags false.
					return ProcessMouseEvent(chartWrap, new MouseEvent(x, y, 0, MouseEventType.Down, MouseButtons.Left, false, false, false));
			 	}),

				FuncConvert.FromFunc
				<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
				 ((arg)=>{
					double x=arg.Item3, y=arg.Item4;
					// Pointer move closure: same shape, with MouseEventType.Move.
					return ProcessMouseEvent(chartWrap, new MouseEvent(x, y, 0, MouseEventType.Move, MouseButtons.Left, false, false, false));
			 	}),

				FuncConvert.FromFunc
				<Tuple<Primitive.PointerDeviceType, uint, double, double>, MouseHandleResult>
				 ((arg)=>{
					double x=arg.Item3, y=arg.Item4;
					// Pointer up closure: same shape, with MouseEventType.Up.
					return ProcessMouseEvent(chartWrap, new MouseEvent(x, y, 0, MouseEventType.Up, MouseButtons.Left, false, false, false));
			 	}),
			 	
			 	FuncConvert.FromFunc
				<Tuple<double, double, double>, Unit>
				 ((arg)=>{
					// OnPinchStart closure: passes centre and distance straight on.
					double x=arg.Item1, y=arg.Item2, dist=arg.Item3;
					HandlePinchStart (chartWrap, new Tuple<double,double,double>(x, y, dist));
					return null;
			 	}),

				FuncConvert.FromFunc
				<Tuple<double, double, double>, Unit>
				 ((arg)=>{
					// OnPinchMove closure: same as above, calling the move handler.
					double x=arg.Item1, y=arg.Item2, dist=arg.Item3;
					HandlePinchMove (chartWrap, new Tuple<double,double,double>(x, y, dist));
					return null;
			 	}),
			 	
			 	FuncConvert.FromFunc
				<Tuple<double, double, double, double>, Unit>
				 ((arg)=>{
					// OnPinchStartByPt closure: derives centre and distance from two finger
					// points.
					double x1=arg.Item1, y1=arg.Item2, x2=arg.Item3, y2=arg.Item4;
					// Centre is the midpoint and distance the Euclidean length between fingers;
					// for (0,0) and (6,8) this gives centre (3,4) and distance 10.
					HandlePinchStart (chartWrap, new Tuple<double,double,double>((x1+x2)/2.0,(y1+y2)/2.0,Math.Sqrt((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2))));
					return null;
			 	}),

				FuncConvert.FromFunc
				<Tuple<double, double, double, double>, Unit>
				 ((arg)=>{
					double x1=arg.Item1, y1=arg.Item2, x2=arg.Item3, y2=arg.Item4;
					// Same midpoint and distance as for the start, so the start and move values
					// are on the same scale.
					HandlePinchMove (chartWrap, new Tuple<double,double,double>((x1+x2)/2.0,(y1+y2)/2.0,Math.Sqrt((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2))));
					return null;
			 	}),
			 	
			 	FuncConvert.FromFunc
				<Unit, Unit>
				 ((arg)=>{
					// OnPinchEnd closure: HandlePinchEnd does not read its Unit argument, so null
					// is passed.
					HandlePinchEnd (chartWrap, null);
					return null;
			 	}),

				FuncConvert.FromFunc
				<Tuple<double, double>, Unit>
				 ((arg)=>{
					// SetSize closure: the size goes straight to the inner chart; nothing is
					// redrawn here.
					double w=arg.Item1, h=arg.Item2;
					chartWrap._chart.Size=new SizeF(w, h);
					return null;
			 	}),

			 	FuncConvert.FromFunc
				<ViewType, Unit>
				 ((vType)=>{
				 	// SetViewType closure: switches the view first, then empties the map.
				 	chartWrap.setView(vType);
					// After a view switch every key counts as not added, so AddIndicator accepts
					// keys used before.
					key_cNodeMap=MapModule.Empty<string, CalcNode>();
					return null;
			 	}),

			 	chartWrap
			);

			return controller;
		}

		/// <summary>
		/// Immutable touch point: id and position, with F#-style structural equality, ordering and
		/// hashing.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.RecordType)]
		public sealed class Touch:IEquatable<Touch>,IStructuralEquatable,
		                               IComparable<Touch>,IComparable,IStructuralComparable{
			/// <summary>
			/// Identifies the finger; TouchMgr uses it as the key of its touch map.
			/// </summary>
			internal readonly uint touchId;
			internal readonly double touchX;
			internal readonly double touchY;
			// Record ordering: id, then X, then Y (generic comparison, or comp when given).
			static int CompareTouch(Touch a, Touch b, IComparer comp) {
				// Ordering: id first; X decides only on equal ids, and Y only on equal ids and X.
				int c = a.touchId.CompareTo(b.touchId);
				if (c != 0) return c;
				// A null comparer falls back to F#'s generic comparer.
				c = comp == null ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, a.touchX, b.touchX) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a.touchX, b.touchX);
				if (c != 0) return c;
				return comp == null ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, a.touchY, b.touchY) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, a.touchY, b.touchY);
			}
			/// <summary>
			/// The last argument is not read; it only forwards to CompareTouch.
			/// </summary>
			static int CompareTouchWith(IComparer comp, Touch a, Touch b, object unused) {
				return CompareTouch(a, b, comp);
			}

			public uint Id {get{ return touchId;} }
			public double X {get{ return touchX;} }
			public double Y {get{ return touchY;} }
			public Touch(uint id, double x, double y)
			{	this.touchId=id;
				this.touchX=x;
				this.touchY=y;
			}
			/// <summary>
			/// Orders by id, X, then Y; any Touch sorts after null.
			/// </summary>
			public int CompareTo(Touch obj) {
				return
				this!=null?
					(obj!=null?
						CompareTouch(this, obj, null)
					:1
					):
					(obj!=null?-1
					:0);
			}
			public int CompareTo(object obj) {
				return this.CompareTo((Touch)obj);
			}
			/// <summary>
			/// The comparer is applied to the two coordinates; ids are compared as plain uints.
			/// </summary>
			public int CompareTo(object obj, IComparer comp) {
				var other = (Touch)obj;
				return
					this!=null?
						(other!=null?
							CompareTouchWith(comp, this, other, null)
						:1
						):
						(other!=null?-1
						:0);
			}
			/// <summary>
			/// Mixes Y, then X, then the id into the hash by shift-and-add; two touches equal under
			/// Equals get the same hash for a given comparer.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp) {
				if (this==null)
					return 0;
				else {
					var num = 0;
					// Each step folds one field into num through the shift sums of the previous
					// value.
					num=-1640531527+(LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, touchY)+((num<<6)+(num>>2)));
					num=-1640531527+(LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, touchX)+((num<<6)+(num>>2)));
					num=-1640531527+(((int)touchId)+((num<<6)+(num>>2)));
					return num;
				}
			}
			public override int GetHashCode() {
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			/// <summary>
			/// Compares id, X and Y with ==; the comparer argument is not used here.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp) {
				return
				this!=null?
					(obj is Touch?
						this.touchId==(obj as Touch).touchId
							?(this.touchX==(obj as Touch).touchX
							 	?this.touchY==(obj as Touch).touchY
							 	:false)
						:false
						:false
					):
					obj==null;
			}
			/// <summary>
			/// Unlike the overload above, two NaN coordinates count as equal, so a Touch with NaN X
			/// equals itself here.
			/// </summary>
			public bool Equals(Touch obj) {
				return
				this!=null?
					(obj!=null?
						this.touchId==obj.touchId
							?(((double.IsNaN(this.touchX) && double.IsNaN(obj.touchX)) || this.touchX==obj.touchX)
							 	?((double.IsNaN(this.touchY) && double.IsNaN(obj.touchY)) || this.touchY==obj.touchY)
							 	:false)
						:false
						:false
					):
					(obj==null);
			}
			/// <summary>
			/// Non-Touch or null arguments give false; a Touch goes to the typed overload.
			/// </summary>
			public override bool Equals(object obj) {
				var tmp = obj as Touch;
				return
					tmp!=null?
						Equals(tmp)
					:false;
			}
		}

		/// <summary>
		/// Gesture state of TouchMgr as an F# union: TMNone (no gesture), TMPE (one pointer down,
		/// holding its press value) and TMM2E (two pointers, holding the latest value of each).
		/// </summary>
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public abstract class TMgrState:IEquatable<TMgrState>,IStructuralEquatable,
		                                IComparable<TMgrState>,IComparable,IStructuralComparable{

			[DebuggerDisplay("{__DebugDisplay(),nq}"),DebuggerTypeProxy(typeof(TMNoneDebugView))]
			internal class _TMNone:TMgrState{
				[DebuggerNonUserCode]
				internal _TMNone(){}
			}
			/// <summary>
			/// TMNone has one shared instance, so 'is _TMNone' and reference checks both identify
			/// it.
			/// </summary>
			internal readonly static TMgrState _unique_TMNone=new _TMNone();

			[DebuggerNonUserCode]
			internal TMgrState(){}

			[DebuggerNonUserCode,
			 CompilationMapping(SourceConstructFlags.UnionCase, 0)]
			public static TMgrState TMNone{
				get{
					return _unique_TMNone;
				}
			}
			[DebuggerNonUserCode]
			public bool IsTMNone{
				[DebuggerNonUserCode]
				get{
					return this is _TMNone;
				}
			}
			[DebuggerDisplay("{__DebugDisplay(),nq}"),DebuggerTypeProxy(typeof(TMPEDebugView))]
			public class TMPE:TMgrState{
				internal readonly Primitive.PointerValue item;
				[DebuggerNonUserCode]
				internal TMPE(Primitive.PointerValue item){
					this.item=item;
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				public Primitive.PointerValue Item{
					[DebuggerNonUserCode]
					get{
						return item;
					}
				}
			}
			[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
			public static TMgrState NewTMPE(Primitive.PointerValue item){
				return new TMPE(item);
			}
			[DebuggerNonUserCode]
			public bool IsTMPE{
				[DebuggerNonUserCode]
				get{
					return this is TMPE;
				}
			}
			[DebuggerDisplay("{__DebugDisplay(),nq}"),DebuggerTypeProxy(typeof(TMM2EDebugView))]
			public class TMM2E:TMgrState{
				internal readonly Primitive.PointerValue item1;
				internal readonly Primitive.PointerValue item2;
				[DebuggerNonUserCode]
				internal TMM2E(Primitive.PointerValue item1, Primitive.PointerValue item2){
					this.item1=item1;
					this.item2=item2;
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 2, 0)]
				public Primitive.PointerValue Item1{
					[DebuggerNonUserCode]
					get{
						return item1;
					}
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 2, 1)]
				public Primitive.PointerValue Item2{
					[DebuggerNonUserCode]
					get{
						return item2;
					}
				}
			}
			[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
			public static TMgrState NewTMM2E(Primitive.PointerValue item1, Primitive.PointerValue item2){
				return new TMM2E(item1, item2);
			}
			[DebuggerNonUserCode]
			public bool IsTMM2E{
				[DebuggerNonUserCode]
				get{
					return this is TMM2E;
				}
			}
			/// <summary>
			/// Case number 0, 1 or 2 in declaration order; comparison and equality check it first.
			/// </summary>
			[DebuggerNonUserCode]
			public int Tag{
				[DebuggerNonUserCode]
				get{
					return this is TMM2E ? 2 : (this is TMPE ? 1 : 0);
				}
			}

			[DebuggerNonUserCode]
			internal object __DebugDisplay(){
				return ExtraTopLevelOperators.PrintFormatToString
						<FSharpFunc<TMgrState, string> >(new PrintfFormat
						<FSharpFunc<TMgrState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
			}
			/// <summary>
			/// Typed comparison uses F#'s generic comparer on the payloads.
			/// </summary>
			public int CompareTo(TMgrState obj) {
				return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
			}
			public int CompareTo(object obj) {
				return this.CompareTo((TMgrState)obj);
			}
			public int CompareTo(object obj, IComparer comp) {
				var other = (TMgrState)obj;
				if (this==null)
					return other!=null?-1:0;
				if (other==null)
					return 1;
				// Different cases order by tag, so TMNone < TMPE < TMM2E whatever the payloads.
				if (this.Tag!=other.Tag)
					return this.Tag-other.Tag;
				// Same case: TMPE compares its one value; TMM2E compares item1, then item2 on a
				// tie; TMNone pairs are equal.
				if (this is TMPE)
					return ((TMPE)this).item.CompareTo(((TMPE)other).item, comp);
				if (this is TMM2E) {
					var first=((TMM2E)this).item1.CompareTo(((TMM2E)other).item1, comp);
					if (first!=0)
						return first;
					return ((TMM2E)this).item2.CompareTo(((TMM2E)other).item2, comp);
				}
				return 0;
			}
			/// <summary>
			/// TMNone hashes to 0 through the final else; the other cases start from their tag and
			/// fold in their pointer values.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp) {
				if (this==null)
					return 0;
				else if (this is TMPE) {
					var num = 1;
					num=-1640531527+(((TMPE)this).item.GetHashCode(comp)+((num<<6)+(num>>2)));
					return num;
				}
				else if (this is TMM2E) {
					var num = 2;
					// item2 is folded in before item1.
					num=-1640531527+(((TMM2E)this).item2.GetHashCode(comp)+((num<<6)+(num>>2)));
					num=-1640531527+(((TMM2E)this).item1.GetHashCode(comp)+((num<<6)+(num>>2)));
					return num;
				}
				else
					return 0;
			}
			public override int GetHashCode() {
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			/// <summary>
			/// Equal only when tags match and every payload value is equal under the comparer; two
			/// TMNone values are equal.
			/// </summary>
			public bool Equals(object obj, IEqualityComparer comp) {
				return
				this!=null?
					(obj is TMgrState?
						(this.Tag!=(obj as TMgrState).Tag?
							false
						:(this is TMgrState.TMPE?
							((TMgrState.TMPE)this).item.Equals((obj as TMgrState.TMPE).item, comp)
						:(this is TMgrState.TMM2E?
							((TMgrState.TMM2E)this).item1.Equals((obj as TMgrState.TMM2E).item1, comp)
								?((TMgrState.TMM2E)this).item2.Equals
									((obj as TMgrState.TMM2E).item2, comp)
								:false
							:true
						))
					)
					:false
				):
				obj==null;
			}
			/// <summary>
			/// Same rules as above, using each PointerValue's own Equals.
			/// </summary>
			public bool Equals(TMgrState obj) {
				return
				this!=null?
					(obj!=null?
						this.Tag!=obj.Tag?
							false
						:(this is TMgrState.TMPE?
							((TMgrState.TMPE)this).item.Equals((obj as TMgrState.TMPE).item)
						:(this is TMgrState.TMM2E?
							((TMgrState.TMM2E)this).item1.Equals((obj as TMgrState.TMM2E).item1)
								?((TMgrState.TMM2E)this).item2.Equals
									((obj as TMgrState.TMM2E).item2)
								:false
							:true
						))
					:false
				):
				(obj==null);
			}
			/// <summary>
			/// Non-TMgrState or null arguments give false.
			/// </summary>
			public override bool Equals(object obj) {
				var tmp = obj as TMgrState;
				return
					tmp!=null?
						Equals(tmp)
					:false;
			}
			/// <summary>
			/// Debugger views show the payload of each case; they add no behaviour.
			/// </summary>
			internal class TMNoneDebugView{
				[DebuggerNonUserCode]
				public TMNoneDebugView(_TMNone obj) {
					_obj = obj;
				}
				internal _TMNone _obj;
			}
			internal class TMPEDebugView{
				[DebuggerNonUserCode]
				public TMPEDebugView(TMPE obj) {
					_obj = obj;
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 1, 0)]
				public Primitive.PointerValue Item{
					[DebuggerNonUserCode]
					get{
						return _obj.item;
					}
				}
				internal TMPE _obj;
			}
			internal class TMM2EDebugView{
				[DebuggerNonUserCode]
				public TMM2EDebugView(TMM2E obj) {
					_obj = obj;
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 2, 0)]
				public Primitive.PointerValue Item1{
					[DebuggerNonUserCode]
					get{
						return _obj.item1;
					}
				}
				[DebuggerNonUserCode,CompilationMapping(SourceConstructFlags.Field, 2, 1)]
				public Primitive.PointerValue Item2{
					[DebuggerNonUserCode]
					get{
						return _obj.item2;
					}
				}
				internal TMM2E _obj;
			}
		}

		/// <summary>
		/// Turns raw touch lists into pointer events and then into controller calls, tracking which
		/// fingers are down.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class TouchMgr{
			/// <summary>
			/// Touches of a chart view go to controller: one finger presses, drags and releases
			/// through its pointer functions, two fingers pinch. No gesture is under way at first.
			/// </summary>
			public TouchMgr(ChartController controller){
				// Both observers subscribed below share this manager's state field and both read
				// and replace it.
				pointerEventMgr=new Primitive.PointerEventManager();
				touchMap=MapModule.Empty<uint, Touch>();
				state=TMgrState.TMNone;
				Primitive.IPointerEventSet pes=pointerEventMgr;
				// One-pointer events drive press, drag and release; two-pointer events drive
				// pinch.
				CommonExtensions.AddToObservable<Primitive.PointerEvent>(pes.PointerEvent, new TouchPointerDownObserver{ touchMgr=this, controller=controller });
				CommonExtensions.AddToObservable<Primitive.Multi2PointerEvent>(pes.Multi2Event, new Multi2PointerEventHandler{ touchMgr=this, controller=controller });
			}
			/// <summary>
			/// Each listed touch becomes a move if its id is already down, else a press; the map
			/// then stores its latest position, and touches not in the list are left as they are.
			/// </summary>
			internal void pressOrMove(FSharpList<Touch> touches){
				ListModule.Iterate
					(FuncConvert.FromAction<Touch>((touch_)=>{
						var prm=ToPrimitiveTuple(true, touch_);
						// The membership test has to come before the map update below, or every
						// touch would count as a move.
						if(this.touchMap.TryFind(touch_.Id)!=null)
							this.pointerEventMgr.onMove(prm.Item1, prm.Item2, prm.Item3);
						else
							this.pointerEventMgr.onPress(prm.Item1, prm.Item2, prm.Item3);
						this.touchMap=this.touchMap.Add(touch_.Id, touch_);
					}),
					touches);
			}
			/// <summary>
			/// Takes the touches still on the surface: stored ids found in the list move to their
			/// new spot, stored ids missing from it are released at their last stored position. For
			/// map {1, 2} and list [1 at (5,6)], touch 1 moves to (5,6) and touch 2 is released and
			/// removed.
			/// </summary>
			internal void releaseOrMove(FSharpList<Touch> touches){
			 	// Iterates a snapshot, so adding and removing entries in this.touchMap during the
			 	// loop does not change the walk; ids in the list but not in the map are ignored.
			 	var touchMap_=this.touchMap;
				SeqModule.Iterate
					(FuncConvert.FromAction<KeyValuePair<uint, Touch> >((kv)=>{
						var touchFound=ListModule.TryFind
										  ((FSharpFunc<Touch, bool>)FuncConvert.FromFunc
										   <Touch, bool>((touch_)=>{
									   		return kv.Key==touch_.Id;
									   		}),touches);
						// The list is searched once per stored id, so the cost grows with map size
						// times list length.
						if(touchFound!=null){
							var touch_=touchFound.Value;
							var prm=ToPrimitiveTuple(true, touch_);
							this.pointerEventMgr.onMove(prm.Item1, prm.Item2, prm.Item3);
							this.touchMap=this.touchMap.Add(touch_.Id, touch_);
						}else{
							// The release uses the stored touch, whose position is the last one
							// seen.
							var prm=ToPrimitiveTuple(true, kv.Value);
							this.pointerEventMgr.onRelease(prm.Item1, prm.Item2, prm.Item3);
							this.touchMap=this.touchMap.Remove(kv.Key);
						}
					}),
					touchMap_);
			}
			/// <summary>
			/// Start and Move share one path; an unknown id in a move list is treated as a new
			/// press.
			/// </summary>
			public void TouchStart(FSharpList<Touch> touches){
				pressOrMove(touches);
			}
			public void TouchMove(FSharpList<Touch> touches){
				pressOrMove(touches);
			}
			/// <summary>
			/// The list passed here must hold the touches that remain, not the ones lifted.
			/// </summary>
			public void TouchEnd(FSharpList<Touch> touches){
				releaseOrMove(touches);
			}
			/// <summary>
			/// Cancels the pointer manager and forgets every touch; the gesture state is not
			/// changed in this method.
			/// </summary>
			public void Cancel(){
				pointerEventMgr.onCancel();
				this.touchMap=MapModule.Empty<uint, Touch>();
			}
			/// <summary>
			/// The id is always 0u and the device always Touch; the closures built by
			/// createController read only the coordinates.
			/// </summary>
			internal Tuple<Primitive.PointerDeviceType, uint, double, double> ToSingleTuple(Primitive.PointerValue pv){
				return new Tuple<Primitive.PointerDeviceType, uint, double, double>
					       (Primitive.PointerDeviceType.Touch, 0u, pv.pointPosition.xCoord, pv.pointPosition.yCoord);
			}

			/// <summary>
			/// Flattens two pointer values into (x1, y1, x2, y2) for the ...ByPt pinch functions.
			/// </summary>
			internal Tuple<double, double, double, double> ToMultiTuple(Primitive.PointerValue pv1, Primitive.PointerValue pv2){
				return new Tuple<double, double, double, double>(pv1.pointPosition.xCoord, pv1.pointPosition.yCoord, pv2.pointPosition.xCoord, pv2.pointPosition.yCoord);
			}
			/// <summary>
			/// Both points of the PointerValue are set to the same (x, y); lPress fills the fourth
			/// constructor argument and the other flags and the number are fixed.
			/// </summary>
			internal Primitive.PointerValue ToPointerValue(bool lPress, double x, double y){
				return new Primitive.PointerValue(
					new Primitive.Point(x, y),
					new Primitive.Point(x, y),
					false, lPress, false, 0.0
				);
			}
			/// <summary>
			/// Every call in this class passes true for lPress.
			/// </summary>
			internal Tuple<Primitive.PointerDeviceType, uint, Primitive.PointerValue> ToPrimitiveTuple(bool lPress, Touch touch){
				return new Tuple<Primitive.PointerDeviceType, uint, Primitive.PointerValue>
					(Primitive.PointerDeviceType.Touch, touch.touchId, ToPointerValue(lPress, touch.touchX, touch.touchY));
			}
			internal Primitive.PointerEventManager pointerEventMgr;
			/// <summary>
			/// Latest position of each touch currently down, keyed by id.
			/// </summary>
			internal FSharpMap<uint, Touch> touchMap;
			/// <summary>
			/// Shared gesture state; starts as TMNone.
			/// </summary>
			internal TMgrState state;
		}

		/// <summary>
		/// Handles a new single-pointer event: starts a drag only from the TMNone state and
		/// subscribes to that pointer's move, release and cancel streams.
		/// </summary>
		internal class TouchPointerDownObserver : FSharpFunc<Primitive.PointerEvent, Unit> {
			public TouchMgr touchMgr;
			public ChartController controller;
			public override Unit Invoke(Primitive.PointerEvent pEvt) {
				// While a drag or pinch is under way a second pointer event is only logged and
				// gets no subscriptions.
				if (touchMgr.state is TMgrState._TMNone) {
					if (Environment.dumpControllerEvt)
						MisaNo.Log.logF.Invoke("peEvt TMNone");
					// Kept in the closure so cancel can report the pointer up at the press point.
					var pressPv = pEvt.startPoint;
					// The controller is told of the press before the state changes, so the state
					// is still TMNone during that call.
					controller.onPointerDownFn.Invoke(touchMgr.ToSingleTuple(pressPv));
					touchMgr.state = TMgrState.NewTMPE(pressPv);
					CommonExtensions.AddToObservable<Primitive.PointerValue>(pEvt.moveEvent,
						FuncConvert.FromAction<Primitive.PointerValue>((pv)=>{
							// Moves pass through only while this drag is in the TMPE state; after
							// a pinch replaces it they are dropped.
							if (touchMgr.state is TMgrState.TMPE)
								controller.onPointerMoveFn.Invoke(touchMgr.ToSingleTuple(pv));
						}));
					// Release sends pointer up at the release position and returns to TMNone.
					CommonExtensions.AddToObservable<Primitive.PointerValue>(pEvt.releaseEvent,
						FuncConvert.FromAction<Primitive.PointerValue>((pv)=>{
							if (touchMgr.state is TMgrState.TMPE) {
								controller.onPointerUpFn.Invoke(touchMgr.ToSingleTuple(pv));
								touchMgr.state = TMgrState.TMNone;
							}
						}));
					// Cancel also ends the drag, but reports the press position because no later
					// position is kept.
					CommonExtensions.AddToObservable<Unit>(pEvt.cancelEvent,
						FuncConvert.FromAction<Unit>((_)=>{
							if (Environment.dumpControllerEvt)
								MisaNo.Log.logF.Invoke("peEvt-cancel");
							if (touchMgr.state is TMgrState.TMPE) {
								controller.onPointerUpFn.Invoke(touchMgr.ToSingleTuple(pressPv));
								touchMgr.state = TMgrState.TMNone;
							}
						}));
					return null;
				}
				// Reached only when a gesture is already in progress.
				if (Environment.dumpControllerEvt)
					MisaNo.Log.logF.Invoke("peEvt _");
				return null;
			}
		}

		/// <summary>
		/// Handles a two-pointer event: turns any running drag into a pinch and relays both
		/// fingers' moves as pinch moves.
		/// </summary>
		internal class Multi2PointerEventHandler : FSharpFunc<Primitive.Multi2PointerEvent, Unit> {
			public TouchMgr touchMgr;
			public ChartController controller;
			public override Unit Invoke(Primitive.Multi2PointerEvent m2Evt) {
				if (Environment.dumpControllerEvt)
					MisaNo.Log.logF.Invoke("m2Evt");
				var pv1 = m2Evt.firstStartPoint;
				var pv2 = m2Evt.secondStartPoint;
				var current = touchMgr.state;
				// From no gesture the pinch simply starts.
				if (current is TMgrState._TMNone) {
					controller.onPinchStartByPtFn.Invoke(touchMgr.ToMultiTuple(pv1, pv2));
				} else if (current is TMgrState.TMPE) {
					var pressPv = ((TMgrState.TMPE)current).item;
					controller.onPointerUpFn.Invoke(touchMgr.ToSingleTuple(pressPv));
					controller.onPinchStartByPtFn.Invoke(touchMgr.ToMultiTuple(pv1, pv2));
				} else {
					// In any other state, such as a pinch already running, no start is sent, but
					// the state is still reset and the handlers below are still attached.
					var msg = "m2Evt.1st.ignore state=" + current.ToString();
					if (Environment.dumpControllerEvt)
						MisaNo.Log.logF.Invoke(msg);
				}
				// Stores both start points; each move handler replaces only its own finger's
				// point.
				touchMgr.state = TMgrState.NewTMM2E(pv1, pv2);
				CommonExtensions.AddToObservable<Primitive.PointerValue>(m2Evt.firstMoveEvent,
					FuncConvert.FromAction<Primitive.PointerValue>((movedPv1)=>{
						var st = touchMgr.state;
						if (st is TMgrState.TMM2E) {
							// The other finger's latest stored value is paired with the moved one,
							// so both points in the tuple are current.
							var otherPv = ((TMgrState.TMM2E)st).item2;
							controller.onPinchMoveByPtFn.Invoke(touchMgr.ToMultiTuple(movedPv1, otherPv));
							// Updating the state after the call keeps the stored pair equal to
							// what the controller last received.
							touchMgr.state = TMgrState.NewTMM2E(movedPv1, otherPv);
						} else {
							var msg = string.Concat("m2Evt.Move1.ignore state=", st.ToString());
							if (Environment.dumpControllerEvt)
								MisaNo.Log.logF.Invoke(msg);
						}
					}));
				CommonExtensions.AddToObservable<Primitive.PointerValue>(m2Evt.secondMoveEvent,
					FuncConvert.FromAction<Primitive.PointerValue>((movedPv2)=>{
						var st = touchMgr.state;
						if (st is TMgrState.TMM2E) {
							var otherPv = ((TMgrState.TMM2E)st).item1;
							controller.onPinchMoveByPtFn.Invoke(touchMgr.ToMultiTuple(otherPv, movedPv2));
							touchMgr.state = TMgrState.NewTMM2E(otherPv, movedPv2);
						} else {
							var msg = string.Concat("m2Evt.Move2.ignore state=", st.ToString());
							if (Environment.dumpControllerEvt)
								MisaNo.Log.logF.Invoke(msg);
						}
					}));
				// Release ends the pinch once and returns to TMNone; a second release in another
				// state is only logged.
				CommonExtensions.AddToObservable<Unit>(m2Evt.releaseEvent,
					FuncConvert.FromAction<Unit>((_)=>{
						var st = touchMgr.state;
						if (st is TMgrState.TMM2E) {
							controller.onPinchEndFn.Invoke(null);
							touchMgr.state = TMgrState.TMNone;
						} else {
							var msg = string.Concat("m2Evt.Release.ignore state=", st.ToString());
							if (Environment.dumpControllerEvt)
								MisaNo.Log.logF.Invoke(msg);
						}
					}));
				// Cancel ends a pinch the same way as release.
				CommonExtensions.AddToObservable<Unit>(m2Evt.cancelEvent,
					FuncConvert.FromAction<Unit>((_)=>{
						var st = touchMgr.state;
						if (st is TMgrState.TMM2E) {
							controller.onPinchEndFn.Invoke(null);
							touchMgr.state = TMgrState.TMNone;
						} else {
							var msg = string.Concat("m2Evt.Cancel.ignore state=", st.ToString());
							if (Environment.dumpControllerEvt)
								MisaNo.Log.logF.Invoke(msg);
						}
					}));
				return null;
			}
		}
	}
}
