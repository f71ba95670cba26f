/*
 * Wraps drawing functions for cycle rectangles in the cycle analysis chart as F# curried closures.
 * CycleEndRenderer is where the chain starts: given an IGraphics, it gets from BindAllLabel a
 * curried function whose brush parameters are typed Brush, then wraps it in AreaInfoFunc. From
 * there, each adapter takes one argument, passes it to its inner function and wraps the result in
 * the next adapter. The arguments therefore arrive in this order: area info, two CycleAnaVal
 * values, two doubles, font, solid brush, pen, solid brush. CycleRectPartial and CycleRectPainter
 * are multi-argument closures that capture their context and defer or perform the renderCycleRect
 * call.
 */
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace Trading.Chart
{
    public static partial class CycleAnalysis
    {
        /// <summary>
        /// Four-argument closure holding a rectangle's area info, its two cycle values and its
        /// vertical span. Because it derives from the optimized closure base, a call with all four
        /// arguments goes straight to Invoke, and the base type handles partial application. The
        /// drawing happens only when the font, text brush, pen and background brush are supplied.
        /// </summary>
        internal class CycleRectPainter : OptimizedClosures.FSharpFunc<Font, Brush, Pen, Brush, Unit>
        {
            /// <summary>
            /// Stores every captured value as it is. Nothing here is validated, so null references
            /// or a negative height reach renderCycleRect unchanged.
            /// </summary>
            internal CycleRectPainter(IGraphics Graphics, CycleAnaProc @this, AllLabelDrawer RenderContext, BaseTypes.AreaInfo aInfo, CycleAnaVal FirstValue, CycleAnaVal SecondValue, double Top, double Height)
            {
                this.Graphics = Graphics;
                this.@this = @this;
                this.RenderContext = RenderContext;
                this.aInfo = aInfo;
                this.FirstValue = FirstValue;
                this.SecondValue = SecondValue;
                this.Top = Top;
                this.Height = Height;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IGraphics Graphics;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnaProc @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AllLabelDrawer RenderContext;

            /// <summary>
            /// Together with FirstValue and SecondValue, this field is read on every Invoke.
            /// Changing these fields after construction changes what the next call draws.
            /// </summary>
            public BaseTypes.AreaInfo aInfo;
            public CycleAnaVal FirstValue;
            public CycleAnaVal SecondValue;
            /// <summary>
            /// Top and Height are passed to renderCycleRect as its y and h arguments. For example,
            /// Top 20 and Height 15 describe a span from 20 to 35, if renderCycleRect treats h as a
            /// height.
            /// </summary>
            public double Top;
            public double Height;

            /// <summary>
            /// Copies the captured fields into locals and makes one renderCycleRect call. The font
            /// and brushes from the caller are passed after the geometry arguments.
            /// </summary>
            public override Unit Invoke(Font font, Brush col, Pen pen, Brush bkB)
            {
                BaseTypes.AreaInfo aInfo;
                CycleAnaVal obj1;
                CycleAnaVal obj2;
                CycleAnalysis.CycleAnaProc proc;
                double y;
                double h;
                IGraphics graphics;
                aInfo = this.aInfo;
                obj1 = this.FirstValue;
                obj2 = this.SecondValue;
                // The processor and graphics come from RenderContext, not from this closure's own
                // @this and Graphics fields. Replacing RenderContext therefore redirects the
                // drawing even if those two fields stay the same.
                proc = this.RenderContext.@this;
                y = this.Top;
                h = this.Height;
                graphics = this.RenderContext.Graphics;
                // The argument order must match renderCycleRect exactly: graphics, area, first
                // value, second value, y, h, then font, text brush, pen, background brush. The two
                // CycleAnaVal values and the two doubles share a type, so swapping either pair
                // still compiles silently.
                proc.renderCycleRect(graphics, aInfo, obj1, obj2, y, h, font, col, pen, bkB);
                // F# represents the unit value as null, so returning null is the normal unit
                // result, not a missing value.
                return null;
            }
        }
        /// <summary>
        /// Last link in the adapter chain. It accepts a SolidBrush and passes it straight to a
        /// function that takes Brush. Whatever that function returns is returned unchanged.
        /// </summary>
        internal class SolidBrushAdapter3 : FSharpFunc<SolidBrush, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, Unit> Inner;

            internal SolidBrushAdapter3(FSharpFunc<Brush, Unit> inner) : base()
            {
                this.Inner = inner;
            }
            public override Unit Invoke(SolidBrush arg90)
            {
                return this.Inner.Invoke(arg90);
            }
        }
        /// <summary>
        /// Applies the pen to the inner function and wraps what comes back, so the final brush
        /// argument is also taken as a SolidBrush.
        /// </summary>
        internal class PenToSolidBrushFunc : FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Pen, FSharpFunc<Brush, Unit>> Inner;
            internal PenToSolidBrushFunc(FSharpFunc<Pen, FSharpFunc<Brush, Unit>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<SolidBrush, Unit> Invoke(Pen arg80)
            {
                // The inner function is applied as soon as the pen arrives. Any work it does at
                // this step happens before the last brush is known.
                FSharpFunc<Brush, Unit> generatedWhileElim = this.Inner.Invoke(arg80);
                return new SolidBrushAdapter3(generatedWhileElim);
            }
        }
        /// <summary>
        /// Narrows the first brush parameter to SolidBrush, then hands the rest of the curried
        /// chain to PenToSolidBrushFunc.
        /// </summary>
        internal class SolidBrushPenFunc : FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> Inner;
            internal SolidBrushPenFunc(FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>> Invoke(SolidBrush arg70)
            {
                FSharpFunc<Pen, FSharpFunc<Brush, Unit>> generatedWhileElim = this.Inner.Invoke(arg70);
                return new PenToSolidBrushFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Takes the font, then returns a SolidBrushPenFunc so that both brush parameters further
        /// down the chain require SolidBrush.
        /// </summary>
        internal class FontSolidBrushFunc : FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Inner;
            internal FontSolidBrushFunc(FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>> Invoke(Font arg60)
            {
                FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> generatedWhileElim = this.Inner.Invoke(arg60);
                return new SolidBrushPenFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Takes the second double, which is the h position in the argument order, and continues
        /// the chain with FontSolidBrushFunc.
        /// </summary>
        internal class DoubleFontFunc : FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> Inner;
            internal DoubleFontFunc(FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>> Invoke(double arg50)
            {
                FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> generatedWhileElim = this.Inner.Invoke(arg50);
                return new FontSolidBrushFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Takes the first double, which is the y position, then wraps the rest in DoubleFontFunc.
        /// </summary>
        internal class DoubleRangeFunc : FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> Inner;
            internal DoubleRangeFunc(FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>> Invoke(double arg40)
            {
                FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> generatedWhileElim = this.Inner.Invoke(arg40);
                return new DoubleFontFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Takes the second CycleAnaVal. The inner function receives it exactly as passed, in the
        /// same position.
        /// </summary>
        internal class CycleAnaValFunc : FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> Inner;
            internal CycleAnaValFunc(FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>> Invoke(CycleAnalysis.CycleAnaVal arg30)
            {
                FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> generatedWhileElim = this.Inner.Invoke(arg30);
                return new DoubleRangeFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Takes the first CycleAnaVal and wraps the remainder in CycleAnaValFunc. Each application
        /// creates a new adapter object, so partially applied stages can be reused independently.
        /// </summary>
        internal class CycleAnaValPairFunc : FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> Inner;
            internal CycleAnaValPairFunc(FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>> Invoke(CycleAnalysis.CycleAnaVal arg20)
            {
                FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> generatedWhileElim = this.Inner.Invoke(arg20);
                return new CycleAnaValFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// First adapter after the graphics is bound. It takes the area info and starts the
        /// per-argument wrapping that ends in SolidBrushAdapter3.
        /// </summary>
        internal class AreaInfoFunc : FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> Inner;
            internal AreaInfoFunc(FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> inner) : base()
            {
                this.Inner = inner;
            }
            public override FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>> Invoke(BaseTypes.AreaInfo arg10)
            {
                FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> generatedWhileElim = this.Inner.Invoke(arg10);
                return new CycleAnaValPairFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Entry point of the adapter chain, holding the cycle analysis processor. Each Invoke
        /// binds a new graphics context through BindAllLabel, so one renderer can serve several
        /// graphics targets.
        /// </summary>
        internal class CycleEndRenderer : FSharpFunc<IGraphics, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>>
        {
            internal CycleEndRenderer(CycleAnalysis.CycleAnaProc @this)
            {
                this.@this = @this;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnalysis.CycleAnaProc @this;
            public override FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>> Invoke(IGraphics arg00)
            {
                // BindAllLabel receives the processor and the graphics together. The function it
                // returns takes Brush parameters, which the wrapper on the next line narrows to
                // SolidBrush.
                FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> generatedWhileElim = CycleAnalysis.BindAllLabel(this.@this, arg00);
                return new AreaInfoFunc(generatedWhileElim);
            }
        }
        /// <summary>
        /// Five-argument closure over a graphics context and processor. It takes area info, both
        /// cycle values and the two doubles in one call, and the font, brushes and pen are left for
        /// a later call.
        /// </summary>
        internal class CycleRectPartial : OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, CycleAnalysis.CycleAnaVal, CycleAnalysis.CycleAnaVal, double, double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>
        {
            internal CycleRectPartial(IGraphics Graphics, CycleAnalysis.CycleAnaProc @this)
            {
                this.Graphics = Graphics;
                this.@this = @this;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IGraphics Graphics;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnalysis.CycleAnaProc @this;
            /// <summary>
            /// Builds nothing itself: it packages the five arguments with the captured state for
            /// the next stage of the call.
            /// </summary>
            public override FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Invoke(BaseTypes.AreaInfo aInfo, CycleAnalysis.CycleAnaVal obj1, CycleAnalysis.CycleAnaVal obj2, double y, double h)
            {
                // Passes this closure's captured graphics and processor, the closure itself, and
                // the five arguments into a CycleRectClosure2. That object is returned as the
                // function still waiting for the font, brushes and pen.
                return new CycleRectClosure2(this.Graphics, this.@this, this, aInfo, obj1, obj2, y, h);
            }
        }
    }
}
