/*
 * Connects a chart view's viewport set and view core to mouse handling and to extra drawing
 * passes. The constructor builds handler sources from closures that read the current viewport and
 * main-area transform at call time. Every viewport change they make goes through vpSet, then flags
 * min/max for recalculation and requests a render. The current ViewOperation and the ChartSetting
 * flags decide which handler sources are registered, in what order, and whether the bottom
 * scroll-bar strip is laid out. Changing the size, setting, loupe or operation recomputes the
 * layout and, where needed, the handler list.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;
using Color = MisaNo.UI.Primitive.Color;
using RectangleF = MisaNo.UI.Primitive.RectangleF;
using SizeF = MisaNo.UI.Primitive.SizeF;

namespace Trading.Chart{
  using static ScrollViewCommonLib;

  /// <summary>
  /// Holds the shared view helper, the helper that registers its handler list, and small F#
  /// function objects that the helper passes to renderers and list functions.
  /// </summary>
  public static class ScrollViewCommonLib{
    /// <summary>
    /// scrollDataViewの内部メソッドの公開用のクラス
    /// </summary>
    public class ScrollViewCommon<datum>{
      internal ViewportSet _vpSet;
      internal ViewCore<datum> _vCore;
      internal ViewOperation _vOp;
      internal ChartSetting _setting;
      internal SizeF _size;
      /// <summary>
      /// Set through setChanging by the pan and pinch handlers while they change the viewport, and
      /// read from outside through IsChangingVPort.
      /// </summary>
      internal bool _changingVPort;
      internal HandlerSourceSet _handlerSrcSet;
      /// <summary>
      /// Always appended after the mode-specific sources in ApplyHandlerSources, so every view
      /// operation keeps them.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _optionalMHSrcs;
      internal IMouseHandlerSource _scrollMH;
      internal MoveVPortMaxHandlerSrc<datum> _movePortMaxMH;
      internal MoveYMinMaxPtHandlerSrc<datum> _moveYMinMaxPMH;
      internal LoupeHandlerSrc _loupeMH;
      internal LoupeXHandlerSrc _loupeXMH;
      internal SplitterHandlerSrc _splitterMH;
      internal PanHandlerSrc _panMH;
      internal WheelHandlerSrc _wheelMH;
      internal PinchHandler _pinchHandler;
      internal MoveRelativeBaseHandlerSrc<datum> _moveRBaseHandlerMove;

      /// <summary>
      /// Shared scroll-view state over vpSet and vCore. The mouse handler sources read the current
      /// viewport and main-area transform when they run; a viewport they set goes through vpSet
      /// and the view recomputes min/max and redraws. The relative-base handler takes its state
      /// from the view through the last five functions.
      /// </summary>
      public ScrollViewCommon(ViewportSet vpSet, ViewCore<datum> vCore, ChartUIInteraction uiIntera, FSharpFunc<double, Unit> setRBaseInter, FSharpFunc<Unit, Unit> onEndMoveRBase, FSharpFunc<Unit, bool> isEnableF, FSharpFunc<Unit, FSharpOption<double>> getRBaseInterOpt, FSharpFunc<Unit, string> dtStrByRBase){
        _vpSet = vpSet;
        _vCore = vCore;
        // No handler source is registered yet; SetHandlerSrc or a setter that calls setHandlerSrc
        // has to run before Match can find any.
        _vOp = ViewOperation.VOpNone;
        _size = SizeF.Empty;
        _setting = vpSet._setting;
        _changingVPort = false;
        _handlerSrcSet = new HandlerSourceSet();
        _optionalMHSrcs = FSharpList<IMouseHandlerSource>.Empty;
        // The viewport set itself acts as the mouse source for the scroll bar.
        _scrollMH = vpSet;
        // Rebuilds the reverse transform from the current main-area info on every call, so
        // handlers use the bounds of the latest layout; null is passed as the F# unit value.
        var revTrans = FSharpFunc<Unit, XYRevTransform>.FromConverter(u => _vCore._mATransSetF.Invoke(_vCore._mAInfo).xyRevTransformFactory.Invoke(null));
        var xUIToInter = FSharpFunc<double, double>.FromConverter(x => revTrans.Invoke(null).XUIToInter.Invoke(x));
        var xUIRangeToInter = FSharpFunc<double, double>.FromConverter(x => revTrans.Invoke(null).XUIRangeToInterRange.Invoke(x));
        var rectF = FSharpFunc<Unit, RectangleF>.FromConverter(u => mainAreaRect());
        var isShowAll = FSharpFunc<Unit, bool>.FromConverter(u => _vpSet._attr.ShowAllValue);
        var getVPort = FSharpFunc<Unit, Viewport>.FromConverter(u => _vpSet.CurrentViewport);
        // The single path for handler-driven viewport changes: store it through vpSet without the
        // flag set, mark min/max as stale so the y range is recomputed, then request a render.
        var setVPort = FSharpFunc<Viewport, Unit>.FromConverter(vp => { _vpSet.SetViewportWithEvent(false, vp); _vCore._needCalcMinMax = true; _vCore.raiseRender(false); return null; });
        var setChanging = FSharpFunc<bool, Unit>.FromConverter(b => { _changingVPort = b; return null; });
        var mainSub = FSharpFunc<Unit, FSharpList<AreaInfo>>.FromConverter(u => _vCore.mainSubAInfoList());
        // relayout is needed because setSize reserves the scroll-bar strip only while no loupe is
        // active.
        var setLoupe = FSharpFunc<LoupeType, Unit>.FromConverter(l => { _vCore._loupe = l; _vCore.resetThenRender(); relayout(); return null; });
        _movePortMaxMH = new MoveVPortMaxHandlerSrc<datum>(xUIToInter, xUIRangeToInter, vCore, rectF, isShowAll, getVPort, setVPort);
        _moveYMinMaxPMH = new MoveYMinMaxPtHandlerSrc<datum>(vCore, FSharpFunc<Unit, Unit>.FromConverter(u => { _vCore.raiseRender(false); return null; }));
        _loupeMH = new LoupeHandlerSrc(setLoupe, revTrans, rectF);
        _loupeXMH = new LoupeXHandlerSrc(setLoupe, revTrans, rectF);
        // Stores the dragged splitter position in the view core, then lays the view out again so
        // the areas take the new split.
        _splitterMH = new SplitterHandlerSrc(FSharpFunc<double, Unit>.FromConverter(y => { _vCore.SplitterY = FSharpOption<double>.Some(y); relayout(); return null; }), FSharpFunc<Unit, FSharpOption<double>>.FromConverter(u => _vCore.SplitterY));
        _panMH = new PanHandlerSrc(setChanging, isShowAll, getVPort, mainSub, setVPort);
        _wheelMH = new WheelHandlerSrc(isShowAll, setVPort, getVPort, mainSub);
        _pinchHandler = new PinchHandler(setVPort, setChanging, getVPort, mainSub);
        _moveRBaseHandlerMove = new MoveRelativeBaseHandlerSrc<datum>(xUIToInter, xUIRangeToInter, vCore, uiIntera, setRBaseInter, onEndMoveRBase, isShowAll, isEnableF, getRBaseInterOpt, dtStrByRBase, 0.0);
      }
      
      /// <summary>
      /// Write-only; assigning it re-registers the handler sources at once.
      /// </summary>
      public FSharpList<IMouseHandlerSource> OptionalMHSrcs{
        set => setOptionalMHSrcs(value);
      }
      public bool IsChangingVPort => _changingVPort;
      public void SetHandlerSrc() => setHandlerSrc();
      /// <summary>
      /// Write-only; assigning it recomputes the core size, the scroll-bar rectangle and the
      /// viewport width.
      /// </summary>
      public SizeF Size{set => setSize(value);}
      
      public void ReLayout() => relayout();
      public ViewOperation ViewOperation{
        get => _vOp;
        set => setViewOperation(value);
      }

      public MouseHandleResult Match(MouseEvent me, MouseHandleContext ctx) 
        => _handlerSrcSet.Match(me, ctx);
      public void ClearMatchState(MouseHandleContext ctx) 
        => _handlerSrcSet.ClearMatchState(ctx);
      public IMouseHandler Handler(MouseEvent me) 
        => _handlerSrcSet.Handler(me);
      public FSharpOption<IPinchHandler> PinchHandlerOpt{
        // Pinch zoom is offered only in the normal and data-item operations and only while the
        // view is not in show-all mode.
        get{
          var vOp = _vOp;
          var b   = _vpSet._attr.ShowAllValue;
          switch(vOp.Tag){
            case ViewOperation.Tags.VOpDItem:
            case ViewOperation.Tags.VOpNone:
              // null is the F# None value, so callers see no pinch handler.
              if(b) return null;
              return FSharpOption<IPinchHandler>.Some(_pinchHandler);
            default:
              return null;
          }
        }
      }
      public double DatumWidth{
        get{
          // Pixels per datum: main-area width divided by the visible index span, e.g. 600 px over
          // a span of 100 gives 6.
          var pWidth = mainAreaRect().Width / (_vpSet._vPort.viewTo - _vpSet._vPort.viewFrom);
          return pWidth;
        }
        set{
          // Turns a pixel width per datum back into a visible span, e.g. 600 / 6 = 100 data; the
          // span never drops below 0.01.
          var pWidth      = Math.Max(0.01, mainAreaRect().Width / value);
          var v0          = _vpSet._vPort;
          // Keeps viewTo fixed, so the right edge stays put and only the left edge moves.
          var newViewport = new Viewport(v0.viewTo - pWidth, v0.viewTo, v0.viewMin, v0.viewMax, v0.viewMargin, v0.viewLeftMargin, v0.viewDatumWidth);
          // The new viewport passes through Viewport.Adjust before it is stored, and min/max are
          // then flagged and a render requested, as in the constructor's setVPort.
          _vpSet.updVPort(false, Viewport.Adjust(newViewport));
          _vCore._needCalcMinMax = true;
          _vCore.raiseRender(false);
        }
      }
      public FSharpList<FSharpFunc<IGraphics, Unit>> PreRender{
        get{
          var vpSet = _vpSet;
          // Built again on each read, so the scroll-bar renderer resolves colors from the style
          // the core holds at that time.
          var sRenderer = vpSet.ScrollRenderer(new ColorResolver(_vCore._style));
          return FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(sRenderer, FSharpList<FSharpFunc<IGraphics, Unit>>.Empty);
        }
      }
      public FSharpList<FSharpFunc<IGraphics, Unit>> PostRender{
        get{
          FSharpList<FSharpFunc<IGraphics, Unit>> pAdditionalF;
          // The margin handle renderer is added only when the style asks for axis operation marks;
          // it gets the loupe, range and viewMax as they are when PostRender is read.
          if(_vCore._style.DrawAxisOpeMark){
            var lp      = _vCore._loupe;
            var pAInfo  = Tuple.Create(_vCore._mAInfo, _vCore.subAInfoList());
            var ft      = _vCore.fromTo();
            var vMax    = _vpSet._vPort.viewMax;
            var aInfoLs = pAInfo.Item2;
            pAdditionalF = FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(
              new VPortMarginRenderer(lp, ft.Item1, ft.Item2, vMax, pAInfo.Item1, aInfoLs),
              FSharpList<FSharpFunc<IGraphics, Unit>>.Empty);
          }else{
            pAdditionalF = FSharpList<FSharpFunc<IGraphics, Unit>>.Empty;
          }
          // Five handler renderers in a fixed order, each drawing the state of the handler source
          // built in the constructor.
          var vMove = FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new MoveYMinMaxRenderer<datum>(_moveYMinMaxPMH), //0
            FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new MoveVPortMaxRenderer<datum>(_movePortMaxMH), //1
              FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new LoupeRenderer(_loupeMH), //2
                FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new LoupeXRenderer(_loupeXMH), //3
                  FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new MoveRelativeBaseRenderer<datum>(_moveRBaseHandlerMove), //4
                    FSharpList<FSharpFunc<IGraphics, Unit>>.Empty)))));
          // The margin renderer, when present, comes before the five handler renderers.
          return ListModule.Append(pAdditionalF, vMove);
        }
      }
      public ChartSetting Setting{
        set => setSetting(value);
      }
      /// <summary>
      /// mainAreaの四角
      /// </summary>
      internal RectangleF mainAreaRect() => _vCore._mAInfo.Bounds;

      /// <summary>
      /// ビューが再レイアウトされたあと呼ばないといけない処理
      /// </summary>
      internal void doAfterLayout(){
        // Skips SetWidth while the main area has no width yet, e.g. before the first real size
        // arrives; min/max and a render are requested either way.
        if(_vCore._mAInfo.Bounds.Width > 0){
          _vpSet.SetWidth(_vCore._mAInfo.Bounds.Width);
        }
        _vCore._needCalcMinMax = true;
        _vCore.raiseRender(false);
      }

      /// <summary>
      /// 新しいサイズで初期化する
      /// </summary>
      internal void setSize(SizeF s){
        _size = s;
        // With no loupe and the scroll bar enabled, an 800x400 size gives the core 800x382 and a
        // scroll rectangle (0, 382, 800, 18); otherwise the core gets the full size and the scroll
        // rectangle is 0.01 high just below the bottom edge.
        var newSize = _vCore._loupe.IsLoupeNone && _setting.enableScrollBar
          ? Tuple.Create(new SizeF(s.Width, s.Height - 18), new RectangleF(0, s.Height - 18, s.Width, 18))
          : Tuple.Create(s, new RectangleF(0, s.Height, s.Width, 0.01));
        var size             = newSize.Item1;
        var vRect            = newSize.Item2;
        _vCore.Size           = size;
        var vp = _vpSet;
        // The scroll rectangle is stored before doAfterLayout, which then sends the new main-area
        // width to the viewport set.
        vp.chartScroll._rect = vRect;
        doAfterLayout();
      }

      /// <summary>
      /// Reuses the stored size, so it only has an effect after Size has been assigned.
      /// </summary>
      internal void reLayout(){setSize(_size);}

      /// <summary>
      /// Scroll bar and relative-base move are always included; the splitter, viewport-max and y
      /// min/max handlers each depend on their ChartSetting flag, and null entries are F# None.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> baseMHs(){
        var lSet = FSharpList<FSharpOption<IMouseHandlerSource>>.Cons(FSharpOption<IMouseHandlerSource>.Some(_scrollMH),
          FSharpList<FSharpOption<IMouseHandlerSource>>.Cons(FSharpOption<IMouseHandlerSource>.Some(_moveRBaseHandlerMove),
            FSharpList<FSharpOption<IMouseHandlerSource>>.Cons(_setting.enableSplitterMH
              ? FSharpOption<IMouseHandlerSource>.Some(_splitterMH)
              : null,
              FSharpList<FSharpOption<IMouseHandlerSource>>.Cons(_setting.enableMovePortMaxMH
                ? FSharpOption<IMouseHandlerSource>.Some(_movePortMaxMH)
                : null,
                FSharpList<FSharpOption<IMouseHandlerSource>>.Cons(_setting.enableMoveYMinMaxPMH
                  ? FSharpOption<IMouseHandlerSource>.Some(_moveYMinMaxPMH)
                  : null,
                  FSharpList<FSharpOption<IMouseHandlerSource>>.Empty)))));
        // Choose with the identity function drops the None entries and unwraps the rest, keeping
        // the order above.
        return ListModule.Choose(new OptionIdentity(), lSet);
      }

      /// <summary>
      /// Normal operation: the base sources, then wheel and pan.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _normalMHs() 
        => ListModule.Append(baseMHs(), 
          FSharpList<IMouseHandlerSource>.Cons(_wheelMH, FSharpList<IMouseHandlerSource>.Cons(_panMH, FSharpList<IMouseHandlerSource>.Empty)));
      /// <summary>
      /// Data-item operation: the data-item facade sits between wheel and pan.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _dItemMHs() 
        => ListModule.Append(baseMHs(), 
          FSharpList<IMouseHandlerSource>.Cons(_wheelMH, FSharpList<IMouseHandlerSource>.Cons(_vCore._dItemFacade,
            FSharpList<IMouseHandlerSource>.Cons(_panMH, 
              FSharpList<IMouseHandlerSource>.Empty))));
      /// <summary>
      /// Both loupe lists replace wheel and pan with a single loupe handler.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _loupeMHs() 
        => ListModule.Append(baseMHs(), FSharpList<IMouseHandlerSource>.Cons(_loupeMH, FSharpList<IMouseHandlerSource>.Empty));
      internal FSharpList<IMouseHandlerSource> _loupeXMHs() =>
        ListModule.Append(baseMHs(), FSharpList<IMouseHandlerSource>.Cons(_loupeXMH, FSharpList<IMouseHandlerSource>.Empty));

      internal void setHandlerSrc(){
        var tmp = this;
        // Any operation other than none, x-loupe and data item gets the rectangular loupe handler
        // list.
        switch(_vOp.Tag){
          case ViewOperation.Tags.VOpNone:
            ApplyHandlerSources(this, tmp._normalMHs());
            break;
          case ViewOperation.Tags.VOpLoupeX:
            ApplyHandlerSources(this, tmp._loupeXMHs());
            break;
          case ViewOperation.Tags.VOpDItem:
            ApplyHandlerSources(this, tmp._dItemMHs());
            break;
          default:
            ApplyHandlerSources(this, tmp._loupeMHs());
            break;
        }
      }

      internal void setSetting(ChartSetting v){
        var tmp = this;
        // The viewport set gets the same setting object, so both read the same flags.
        _setting        = v;
        _vpSet._setting = v;
        // The size is applied first because enableScrollBar can change the layout; the handler
        // list is rebuilt next because the enable flags decide baseMHs.
        tmp.setSize(_size);
        tmp.setHandlerSrc();
      }

      internal void setOptionalMHSrcs(FSharpList<IMouseHandlerSource> v){
        var tmp = this;
        _optionalMHSrcs = v;
        tmp.setHandlerSrc();
      }

      internal void relayout(){setSize(_size);}

      internal void setViewOperation(ViewOperation v){
        var tmp = this;
        _vOp = v;
        // Switching operation ends any active loupe: the loupe is cleared and the core is reset
        // and rendered again.
        if(!_vCore._loupe.Equals(LoupeType.LoupeNone)){
          //reset & render
          var vCore = _vCore;
          LoupeType loupeType = LoupeType.LoupeNone;
          vCore._loupe = loupeType;
          vCore.resetThenRender();
        }
        //DataItemがあった場合data反映
        var vOp = _vOp;
        switch(vOp.Tag){
          case ViewOperation.Tags.VOpDItem:
            var opDI = (ViewOperation.VOpDItem)vOp;
            // For the data-item operation, the item carried by the operation is passed to the
            // data-item facade before the handler list that contains that facade is registered.
            _vCore._dItemFacade._op = opDI.item;
            break;
          default: break;
        }
        tmp.setHandlerSrc();
        // Layout is recomputed last because clearing the loupe can bring back the scroll-bar
        // strip.
        reLayout();
      }
    }

    internal static void ApplyHandlerSources<datum>(ScrollViewCommon<datum> @this, FSharpList<IMouseHandlerSource> list){
      var tmp2 = @this;
      // Registration order is the core's own sources, then the mode list, then the optional
      // sources.
      var li   = Operators.op_Append(tmp2._vCore._prop.cup, Operators.op_Append(list, tmp2._optionalMHSrcs));
      tmp2._handlerSrcSet.RegistHandlerSrcs(li);
    }

    internal class ColorResolver : FSharpFunc<string, Color>{
      internal IChartStyle _style;
      internal ColorResolver(IChartStyle style){
        _style = style;
      }
      /// <summary>
      /// Adapts the style's name-to-color lookup to an F# function for the scroll renderer.
      /// </summary>
      public override Color Invoke(string name) => _style.ToColor(name);
    }

    /// <summary>
    /// Holds the values captured in PostRender and passes them to RenderUtil when the graphics
    /// callback runs.
    /// </summary>
    internal class VPortMarginRenderer : FSharpFunc<IGraphics, Unit>{
      public LoupeType loupeType;
      public double RangeStart;
      public double RangeEnd;
      public double vportMax;
      public AreaInfo aInfo;
      public FSharpList<AreaInfo> aInfoList;
      internal VPortMarginRenderer(LoupeType loupeType, double rangeStart, double rangeEnd, double vportMax, AreaInfo aInfo, FSharpList<AreaInfo> aInfoList){
        this.loupeType = loupeType;
        RangeStart     = rangeStart;
        RangeEnd       = rangeEnd;
        this.vportMax  = vportMax;
        this.aInfo     = aInfo;
        this.aInfoList = aInfoList;
      }
      public override Unit Invoke(IGraphics g){
        RenderUtil.vPortMarginHandleRender(loupeType, RangeStart, RangeEnd, vportMax, aInfo, aInfoList, g);
        return null;
      }
    }

    /// <summary>
    /// This wrapper and the four below turn a handler source's Render method into an F# function
    /// that PostRender can put in its list.
    /// </summary>
    internal class MoveYMinMaxRenderer<datum> : FSharpFunc<IGraphics, Unit>{
      public MoveYMinMaxPtHandlerSrc<datum> handlerSrc;
      internal MoveYMinMaxRenderer(MoveYMinMaxPtHandlerSrc<datum> handlerSrc){
        this.handlerSrc = handlerSrc;
      }
      public override Unit Invoke(IGraphics g){
        handlerSrc.Render(g);
        return null;
      }
    }

    internal class MoveVPortMaxRenderer<datum> : FSharpFunc<IGraphics, Unit>{
      public MoveVPortMaxHandlerSrc<datum> handlerSrc;
      internal MoveVPortMaxRenderer(MoveVPortMaxHandlerSrc<datum> handlerSrc){
        this.handlerSrc = handlerSrc;
      }
      public override Unit Invoke(IGraphics g){
        handlerSrc.Render(g);
        return null;
      }
    }

    internal class LoupeRenderer : FSharpFunc<IGraphics, Unit>{
      public LoupeHandlerSrc handlerSrc;
      internal LoupeRenderer(LoupeHandlerSrc handlerSrc){
        this.handlerSrc = handlerSrc;
      }
      public override Unit Invoke(IGraphics g){
        handlerSrc.Render(g);
        return null;
      }
    }

    internal class LoupeXRenderer : FSharpFunc<IGraphics, Unit>{
      public LoupeXHandlerSrc handlerSrc;
      internal LoupeXRenderer(LoupeXHandlerSrc handlerSrc){
        this.handlerSrc = handlerSrc;
      }
      public override Unit Invoke(IGraphics g){
        handlerSrc.Render(g);
        return null;
      }
    }

    internal class MoveRelativeBaseRenderer<datum> : FSharpFunc<IGraphics, Unit>{
      public MoveRelativeBaseHandlerSrc<datum> handlerSrc;
      internal MoveRelativeBaseRenderer(MoveRelativeBaseHandlerSrc<datum> handlerSrc){
        this.handlerSrc = handlerSrc;
      }
      public override Unit Invoke(IGraphics g){
        handlerSrc.Render(g);
        return null;
      }
    }

    /// <summary>
    /// Identity function used with ListModule.Choose in baseMHs to filter out the None entries.
    /// </summary>
    internal class OptionIdentity : FSharpFunc<FSharpOption<IMouseHandlerSource>, FSharpOption<IMouseHandlerSource>>{
      internal OptionIdentity(){
      }
      public override FSharpOption<IMouseHandlerSource> Invoke(FSharpOption<IMouseHandlerSource> x) => x;
    }
  }
}
