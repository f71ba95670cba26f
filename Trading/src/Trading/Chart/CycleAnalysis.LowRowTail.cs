/*
 * Turns a curried cycle-rectangle drawing function that takes general brushes into one whose text
 * and background brushes must be solid brushes. GraphicsStepClosure is the entry point. For each
 * graphics object it asks CycleAnalysis.BindLowCycle for the inner chain. Each later stage hands
 * its one argument to the matching inner stage and wraps the function it gets back in the next
 * stage, upcasting the two brushes on the way. CycleDrawContext instead takes five arguments at
 * once and builds a CycleRectRenderer, passing itself as context. CycleRectClosure2 reads its
 * graphics and processor from such a context. No stage keeps state beyond what it wraps or
 * captures.
 */
using Microsoft.FSharp.Core;
using R = MisaNo.UI;
using P = MisaNo.UI.Primitive;
using S = Trading.Chart.BaseTypes;
namespace Trading.Chart
{
    public static partial class CycleAnalysis
    {    
       /// <summary>
       /// Holds the six arguments already bound and takes the remaining four in a single Invoke.
       /// Deriving from the four-argument optimized closure lets callers pass font, text brush, pen
       /// and background brush together instead of through four nested calls. DebuggerNonUserCode
       /// makes the debugger treat the class as non-user code, so stepping can pass over it.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class CycleRectClosure2 : OptimizedClosures.FSharpFunc<R.Primitive.Font,R.Brush,R.Pen,R.Brush,Microsoft.FSharp.Core.Unit>
       {
           /// <summary>
           /// Stores every argument as given, with no checks. A null Context only shows up as a
           /// NullReferenceException when Invoke reads it.
           /// </summary>
           internal CycleRectClosure2(R.IGraphics Graphics, CycleAnaProc @this, CycleRectPartial Context, S.AreaInfo aInfo, CycleAnaVal FirstValue, CycleAnaVal SecondValue, double Top, double Height)
           {
               this.Graphics = Graphics;
               this.@this = @this;
               this.Context = Context;
               this.aInfo = aInfo;
               this.FirstValue = FirstValue;
               this.SecondValue = SecondValue;
               this.Top = Top;
               this.Height = Height;
           }

         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public R.IGraphics Graphics;
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public CycleAnaProc @this;
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public CycleRectPartial Context;
         /// <summary>
         /// These public fields are read when Invoke runs, not when the closure is built, so
         /// assigning them afterwards changes the arguments passed to renderCycleRect.
         /// </summary>
         public S.AreaInfo aInfo;
         public CycleAnaVal FirstValue;
         public CycleAnaVal SecondValue;
         public double Top;
         public double Height;
         /// <summary>
         /// Both brush parameters are typed R.Brush here, so any brush is accepted. The solid-brush
         /// restriction exists only in the step wrappers below.
         /// </summary>
         public override Microsoft.FSharp.Core.Unit Invoke(R.Primitive.Font font,R.Brush col,R.Pen pen,R.Brush bkB)
         {
           // The graphics and the processor are read from Context, not from this closure's own
           // Graphics and @this fields. The call therefore uses whatever the drawing context
           // captured.
           CycleRectPartial context = this.Context;
           S.AreaInfo areaInfo = this.aInfo;
           CycleAnaVal first = this.FirstValue;
           CycleAnaVal second = this.SecondValue;
           double top = this.Top;
           double height = this.Height;
           // Every value bound by the earlier steps ends up in this single call, in the order of
           // the curried chain: graphics, area, first value, second value, top, height, font, text
           // brush, pen, background brush. Swapping FirstValue and SecondValue here would swap
           // them in the drawing without any type error, because both are CycleAnaVal.
           context.@this.renderCycleRect(context.Graphics,areaInfo,first,second,top,height,font,col,pen,bkB);
           // Unit is represented as null in compiled F# code, so returning null is the normal unit
           // result.
           return null;
         }
       }
       /// <summary>
       /// Last link of the wrapper chain. It takes the background brush as an R.SolidBrush, hands
       /// it on, and ends the chain by returning whatever unit value the wrapped function returns.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class SolidBrushAdapter4 : FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit> Inner;
         /// <summary>
         /// The wrapped function is stored without a null check; a null one fails only when Invoke
         /// is called.
         /// </summary>
         internal SolidBrushAdapter4(FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit> inner)
         {
           this.Inner = inner;
         }
         public override Microsoft.FSharp.Core.Unit Invoke(R.SolidBrush brush)
         {
           // The upcast is what lets a solid brush stand in for a general brush. The wrapped
           // function sees only the R.Brush it expects, so widening this parameter back to R.Brush
           // would still compile against the inner chain.
           return Inner.Invoke((R.Brush)brush);
         }
       }
       /// <summary>
       /// Passes the pen through unchanged, because the pen has the same type in both chains. Only
       /// the function it gets back needs its last brush parameter narrowed.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class PenStepClosure : FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>> Inner;
         internal PenStepClosure(FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit> Invoke(R.Pen pen)
         {
           FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit> next = Inner.Invoke(pen);
           // The returned function is wrapped so that its last brush parameter is typed
           // R.SolidBrush. Callers of this chain can then only pass solid brushes, while the
           // renderer underneath still receives R.Brush.
           return new SolidBrushAdapter4(next);
         }
       }
       /// <summary>
       /// Stage for the text brush. Callers of this stage can only pass an R.SolidBrush; any other
       /// kind of R.Brush is rejected when the call is compiled.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class SolidBrushStepClosure : FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>> Inner;
         internal SolidBrushStepClosure(FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>> Invoke(R.SolidBrush col)
         {
           // The text brush is widened to R.Brush before the call. The pen and the background
           // brush get the same treatment one and two steps later.
           FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>> next = Inner.Invoke((R.Brush)col);
           // Each call allocates a fresh PenStepClosure, so applying this stage twice gives two
           // independent functions.
           return new PenStepClosure(next);
         }
       }
       /// <summary>
       /// Font stage. The font type is the same in both chains, so the font passes through as is
       /// and only the returned function is wrapped.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class FontStepClosure : FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>> Inner;
         internal FontStepClosure(FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>> Invoke(R.Primitive.Font font)
         {
           // The inner font stage receives the very font object given here; nothing is checked or
           // replaced.
           FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>> next = Inner.Invoke(font);
           return new SolidBrushStepClosure(next);
         }
       }
       /// <summary>
       /// Stage for the second double, whose parameter is named height; the value is passed through
       /// unchanged.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class SizeStepClosure : FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>> Inner;
         internal SizeStepClosure(FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>> Invoke(double height)
         {
           FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>> next = Inner.Invoke(height);
           return new FontStepClosure(next);
         }
       }
       /// <summary>
       /// Stage for the first double, whose parameter is named top. Both doubles share one type, so
       /// swapping top and height at a call site still compiles and the types do not catch it.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class SecondSizeStepClosure : FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>> Inner;
         internal SecondSizeStepClosure(FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>> Invoke(double top)
         {
           FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>> next = Inner.Invoke(top);
           return new SizeStepClosure(next);
         }
       }
       /// <summary>
       /// Receives the second CycleAnaVal of the chain, named obj2 in Invoke, and passes it
       /// through.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class FirstValueStepClosure : FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>> Inner;
         internal FirstValueStepClosure(FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>> Invoke(CycleAnaVal obj2)
         {
           FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>> next = Inner.Invoke(obj2);
           return new SecondSizeStepClosure(next);
         }
       }
       /// <summary>
       /// Receives the first CycleAnaVal, named obj1 in Invoke. It runs before
       /// FirstValueStepClosure, which takes the second value.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class SecondValueStepClosure : FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>> Inner;
         internal SecondValueStepClosure(FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>> Invoke(CycleAnaVal obj1)
         {
           FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<R.Primitive.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>> next = Inner.Invoke(obj1);
           return new FirstValueStepClosure(next);
         }
       }
       /// <summary>
       /// First stage after the graphics. The area info passes through unchanged, and from here on
       /// every returned type already has the solid-brush signature.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class AreaInfoStepClosure : FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>>>
       {
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>>> Inner;
         internal AreaInfoStepClosure(FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>>> inner)
         {
           this.Inner = inner;
         }
         public override FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>> Invoke(S.AreaInfo aInfo)
         {
           FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>> next = Inner.Invoke(aInfo);
           return new SecondValueStepClosure(next);
         }
       }
       /// <summary>
       /// Entry point of the chain. Only the processor is captured. Each Invoke calls BindLowCycle
       /// with the graphics it is given, so one instance can be applied to several graphics
       /// objects, each getting its own inner chain.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class GraphicsStepClosure : FSharpFunc<R.IGraphics,FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>>>>
       {
           internal GraphicsStepClosure(CycleAnaProc @this)
           {
               this.@this = @this;
           }

         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public CycleAnaProc @this;
         /// <summary>
         /// A full application allocates nine wrapper objects, one for each argument from the
         /// graphics up to the pen: AreaInfoStepClosure through SolidBrushAdapter4. The background
         /// brush then completes the call without allocating another wrapper.
         /// </summary>
         public override FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.SolidBrush,FSharpFunc<R.Pen,FSharpFunc<R.SolidBrush,Microsoft.FSharp.Core.Unit>>>>>>>>> Invoke(R.IGraphics g)
         {
           // The chain returned here uses general brushes. It is wrapped at once so all callers
           // see the solid-brush signature.
           FSharpFunc<S.AreaInfo,FSharpFunc<CycleAnaVal,FSharpFunc<CycleAnaVal,FSharpFunc<double,FSharpFunc<double,FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>>>>> next = CycleAnalysis.BindLowCycle(this.@this, g);
           return new AreaInfoStepClosure(next);
         }
       }
       /// <summary>
       /// Takes the area, both cycle values and the two doubles in one call, the shape a
       /// five-argument optimized closure allows, and returns a function for the last four
       /// arguments. Graphics and processor are fixed at construction.
       /// </summary>
       [global::System.Diagnostics.DebuggerNonUserCode]
       internal class CycleDrawContext : OptimizedClosures.FSharpFunc<S.AreaInfo,CycleAnaVal,CycleAnaVal,double,double,FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>>>
       {
           internal CycleDrawContext(R.IGraphics Graphics, CycleAnaProc @this)
           {
               this.Graphics = Graphics;
               this.@this = @this;
           }

         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public R.IGraphics Graphics;
         [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
         public CycleAnaProc @this;
         /// <summary>
         /// Every call builds a new CycleRectRenderer from the eight values. As the return type
         /// shows, the result then takes font, brush, pen and brush one at a time, all as general
         /// brushes.
         /// </summary>
         public override FSharpFunc<P.Font,FSharpFunc<R.Brush,FSharpFunc<R.Pen,FSharpFunc<R.Brush,Microsoft.FSharp.Core.Unit>>>> Invoke(S.AreaInfo aInfo,CycleAnaVal obj1,CycleAnaVal obj2,double y,double h)
         {
           // Passing this instance along gives the renderer access to the captured graphics and
           // processor, which later stages read through their context.
           return new CycleRectRenderer(Graphics, this.@this, this, aInfo, obj1, obj2, y, h);
         }
       }
    }
}
