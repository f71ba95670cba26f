/*
 * Lets the curried cycle-rectangle drawing routine be called one argument at a time, with
 * SolidBrush values in both brush positions, and captures drawing arguments so a rectangle can be
 * drawn later. GraphicsClosure is the entry point: given an IGraphics, it gets a Brush-based
 * curried function from CycleAnalysis.BindHighCycle and wraps it in AreaClosure. Each wrapper
 * applies its inner function to one argument and wraps the result in the next wrapper. The
 * arguments come in this order: area, two CycleAnaVal values, two doubles, font, brush, pen,
 * brush. AllCycleDrawer instead takes the first five arguments in one call, and CycleRectRenderer
 * draws once it gets the last four.
 */
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;
using MisaNo.UI;

namespace Trading.Chart
{
  public static partial class CycleAnalysis
  {
    /// <summary>
    /// Holds the area, both cycle values and both doubles for one rectangle. Because it derives
    /// from the four-argument optimized closure, a caller with the font, both brushes and the pen
    /// in hand can draw in one Invoke without building intermediate function objects.
    /// </summary>
    internal class CycleRectRenderer : OptimizedClosures.FSharpFunc<Font, Brush, Pen, Brush, Unit>
    {
        internal CycleRectRenderer(IGraphics Graphics, CycleAnaProc @this, CycleDrawContext Context, AreaInfo aInfo, CycleAnaVal obj1, CycleAnaVal obj2, double y, double h)
        {
            this.Graphics = Graphics;
            this.@this = @this;
            this.Context = Context;
            this.aInfo = aInfo;
            this.obj1 = obj1;
            this.obj2 = obj2;
            this.y = y;
            this.h = h;
        }

      public IGraphics Graphics;
      public CycleAnaProc @this;
      public CycleDrawContext Context;
      public AreaInfo aInfo;
      public CycleAnaVal obj1;
      public CycleAnaVal obj2;
      public double y;
      public double h;
      public override Unit Invoke(Font font, Brush col, Pen pen, Brush bkB)
      {
        // The graphics surface and the processor are read from Context, not from this object's own
        // Graphics and @this fields. The stored area, values and doubles are then passed
        // positionally after them.
        CycleDrawContext context = this.Context;
        AreaInfo area = this.aInfo;
        CycleAnaVal first = this.obj1;
        CycleAnaVal second = this.obj2;
        double top = this.y;
        double height = this.h;
        // Nothing is drawn before this call. Every earlier step only stores arguments, so the
        // whole argument list must be supplied before any output appears.
        context.@this.renderCycleRect(context.Graphics, area, first, second, top, height, font, col, pen, bkB);
        // Returning null is how the F# Unit result is represented at runtime, so callers get an
        // ordinary unit value.
        return null;
      }
    }
    /// <summary>
    /// Final stage of the SolidBrush chain. It takes the second brush argument and hands it to the
    /// Brush-based function, and that call does the drawing.
    /// </summary>
    internal class SolidBrushAdapter5 : FSharpFunc<SolidBrush, Unit>
    {
      public FSharpFunc<Brush, Unit> BrushFunc;
      internal SolidBrushAdapter5(FSharpFunc<Brush, Unit> brushFunc)
      {
        this.BrushFunc = brushFunc;
      }
      /// <summary>
      /// The argument is passed on as a Brush, so the inner function sees it through the Brush type
      /// only.
      /// </summary>
      public override Unit Invoke(SolidBrush background)
      {
        return BrushFunc.Invoke((Brush)background);
      }
    }
    /// <summary>
    /// Takes the pen and keeps the pen's position unchanged, so the returned stage still expects a
    /// SolidBrush for the last argument.
    /// </summary>
    internal class PenClosure : FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>
    {
      public FSharpFunc<Pen, FSharpFunc<Brush, Unit>> PenBrushFunc;
      internal PenClosure(FSharpFunc<Pen, FSharpFunc<Brush, Unit>> penBrushFunc)
      {
        this.PenBrushFunc = penBrushFunc;
      }
      /// <summary>
      /// Each call makes a new adapter around the inner result. A partly applied chain can
      /// therefore be reused with different later arguments without one call affecting another.
      /// </summary>
      public override FSharpFunc<SolidBrush, Unit> Invoke(Pen pen)
      {
        FSharpFunc<Brush, Unit> next = PenBrushFunc.Invoke(pen);
        return new SolidBrushAdapter5(next);
      }
    }
    /// <summary>
    /// Converts the stage that takes the first brush, so callers can pass a SolidBrush where the
    /// inner function takes a Brush.
    /// </summary>
    internal class BrushPenClosure : FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>
    {
      public FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> BrushPenFunc;
      internal BrushPenClosure(FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> brushPenFunc)
      {
        this.BrushPenFunc = brushPenFunc;
      }
      /// <summary>
      /// Applies the inner function to the brush as a Brush, then wraps what remains so the pen
      /// stage and the last brush still accept SolidBrush.
      /// </summary>
      public override FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>> Invoke(SolidBrush color)
      {
        FSharpFunc<Pen, FSharpFunc<Brush, Unit>> next = BrushPenFunc.Invoke((Brush)color);
        return new PenClosure(next);
      }
    }
    /// <summary>
    /// Takes the font unchanged. Its only job is to keep the SolidBrush signature for the three
    /// arguments after it.
    /// </summary>
    internal class FontClosure : FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>
    {
      public FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> FontBrushFunc;
      internal FontClosure(FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> fontBrushFunc)
      {
        this.FontBrushFunc = fontBrushFunc;
      }
      public override FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>> Invoke(Font font)
      {
        FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> next = FontBrushFunc.Invoke(font);
        return new BrushPenClosure(next);
      }
    }
    /// <summary>
    /// Takes the second double, the one applied just before the font. The parameter name inside
    /// does not decide its meaning; its position in the chain does.
    /// </summary>
    internal class WidthClosure : FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>
    {
      public FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> WidthFontFunc;
      internal WidthClosure(FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> widthFontFunc)
      {
        this.WidthFontFunc = widthFontFunc;
      }
      /// <summary>
      /// The inner function is applied to the value first. The result then becomes the FontClosure
      /// stage.
      /// </summary>
      public override FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>> Invoke(double height)
      {
        FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> next = WidthFontFunc.Invoke(height);
        return new FontClosure(next);
      }
    }
    /// <summary>
    /// Takes the first of the two doubles, right after the second CycleAnaVal.
    /// </summary>
    internal class WidthHeightClosure : FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>
    {
      public FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> WidthHeightFunc;
      internal WidthHeightClosure(FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> widthHeightFunc)
      {
        this.WidthHeightFunc = widthHeightFunc;
      }
      /// <summary>
      /// Applying the double here fixes only this argument. The result still needs the second
      /// double and everything after it.
      /// </summary>
      public override FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>> Invoke(double top)
      {
        FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> next = WidthHeightFunc.Invoke(top);
        return new WidthClosure(next);
      }
    }
    /// <summary>
    /// Takes the second CycleAnaVal argument, whatever the parameter name says, because
    /// AreaClosure's stage before it takes the first one.
    /// </summary>
    internal class CycleValClosure : FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>
    {
      public FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> CycleValFunc;
      internal CycleValClosure(FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> cycleValFunc)
      {
        this.CycleValFunc = cycleValFunc;
      }
      /// <summary>
      /// Forwards the value to the inner function and continues the chain with WidthHeightClosure
      /// for the two doubles.
      /// </summary>
      public override FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>> Invoke(CycleAnaVal second)
      {
        FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> next = CycleValFunc.Invoke(second);
        return new WidthHeightClosure(next);
      }
    }
    /// <summary>
    /// Takes the first CycleAnaVal, the argument that comes right after the area.
    /// </summary>
    internal class SecondCycleClosure : FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>
    {
      public FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> SecondCycleFunc;
      internal SecondCycleClosure(FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> secondCycleFunc)
      {
        this.SecondCycleFunc = secondCycleFunc;
      }
      /// <summary>
      /// The wrapper keeps only the inner function as state. Any effect of the value depends on the
      /// Brush-based function it is passed to.
      /// </summary>
      public override FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>> Invoke(CycleAnaVal first)
      {
        FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> next = SecondCycleFunc.Invoke(first);
        return new CycleValClosure(next);
      }
    }
    /// <summary>
    /// Takes the area and starts the chain of wrappers that BindHighCycle's result passes through.
    /// </summary>
    internal class AreaClosure : FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>
    {
      public FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> AreaFunc;
      internal AreaClosure(FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> areaFunc)
      {
        this.AreaFunc = areaFunc;
      }
      /// <summary>
      /// Applies the area, then wraps the remaining function so its two CycleAnaVal arguments come
      /// next.
      /// </summary>
      public override FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>> Invoke(AreaInfo area)
      {
        FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> next = AreaFunc.Invoke(area);
        return new SecondCycleClosure(next);
      }
    }
    /// <summary>
    /// Entry point of the chain. It captures the processor so the graphics surface can be bound
    /// later, separately from the processor.
    /// </summary>
    internal class GraphicsClosure : FSharpFunc<IGraphics, FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>>
    {
        internal GraphicsClosure(CycleAnaProc @this)
        {
            this.@this = @this;
        }

      public CycleAnaProc @this;
      public override FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>> Invoke(IGraphics graphics)
      {
        // The processor and the graphics surface are bound together here. Every later stage then
        // works on this one surface until the chain reaches its last argument.
        FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> next = CycleAnalysis.BindHighCycle(this.@this, graphics);
        return new AreaClosure(next);
      }
    }
    /// <summary>
    /// Takes the area, both cycle values and both doubles in one optimized call. It returns a
    /// function that still needs the font, brush, pen and brush, in that order.
    /// </summary>
    internal class AllCycleDrawer : OptimizedClosures.FSharpFunc<AreaInfo, CycleAnaVal, CycleAnaVal, double, double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>
    {
        internal AllCycleDrawer(IGraphics Graphics, CycleAnaProc @this)
        {
            this.Graphics = Graphics;
            this.@this = @this;
        }

      public IGraphics Graphics;
      public CycleAnaProc @this;
      public override FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Invoke(AreaInfo aInfo, CycleAnaVal obj1, CycleAnaVal obj2, double y, double h)
      {
        // The returned closure captures the graphics, the processor, this drawer and all five
        // arguments, so the later four-argument call needs nothing else to draw.
        return new CycleRectClosure3(Graphics, this.@this, this, aInfo, obj1, obj2, y, h);
      }
    }
  }
}
