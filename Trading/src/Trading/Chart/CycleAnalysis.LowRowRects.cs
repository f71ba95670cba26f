/*
 * Lets curried F# rendering functions for cycle-analysis rectangles be called with SolidBrush
 * arguments where the underlying functions take Brush. A chain of closure classes takes one
 * argument per Invoke call, in a fixed order: graphics, area info, two cycle values, two doubles,
 * font, brush, pen, brush. At each step the argument goes to the wrapped Brush-typed handler, and
 * the partial result is wrapped in the next adapter. The chain starts at GraphicsChainFactory,
 * which binds BindLowLabel to a CycleAnaProc, and ends at SolidBrushAdapter. Separately,
 * CycleRectBuilder and CycleRectClosure take their arguments in batches, and the last batch is
 * forwarded to renderCycleRect on the context's owner.
 */
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    public static partial class CycleAnalysis
    {
        /// <summary>
        /// Closure that holds everything needed for one rectangle except the font, two brushes and
        /// pen. As an OptimizedClosures four-argument function, it can receive those four in a
        /// single call; single-argument application is handled by the base class.
        /// </summary>
        internal class CycleRectClosure : OptimizedClosures.FSharpFunc<Font, Brush, Pen, Brush, Unit>
        {
            /// <summary>
            /// Stores every captured value for later; nothing is drawn until Invoke runs.
            /// </summary>
            internal CycleRectClosure(IGraphics Graphics, CycleAnaProc @this, CycleAnaContext Context, AreaInfo aInfo, CycleAnaVal StartCycle, CycleAnaVal EndCycle, double y, double h)
            {
                this.Graphics = Graphics;
                this.@this = @this;
                this.Context = Context;
                this.aInfo = aInfo;
                this.StartCycle = StartCycle;
                this.EndCycle = EndCycle;
                this.y = y;
                this.h = h;
            }

            /// <summary>
            /// DebuggerBrowsable(Never) hides these captured references from debugger variable
            /// windows; it has no effect at run time.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IGraphics Graphics;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnaProc @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnaContext Context;
            public AreaInfo aInfo;
            public CycleAnaVal StartCycle;
            public CycleAnaVal EndCycle;
            public double y;
            public double h;

            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this method when only user code is
            /// debugged.
            /// </summary>
            [DebuggerNonUserCode]
            public override Unit Invoke(Font font, Brush col, Pen pen, Brush bkB)
            {
                // The captured values are copied into locals first, so the call below reads each
                // field once.
                var aInfo1 = this.Context;
                var aInfo2 = this.aInfo;
                var cycleAnaVal1 = this.StartCycle;
                var cycleAnaVal2 = this.EndCycle;
                var num1 = this.y;
                var num2 = this.h;
                // The drawing target and the receiver both come from Context (its Graphics and
                // Owner). The captured area info, cycle pair, y and h come before the
                // caller-supplied font, col, pen and bkB.
                aInfo1.Owner.renderCycleRect(aInfo1.Graphics, aInfo2, cycleAnaVal1, cycleAnaVal2, num1, num2, font, col, pen, bkB);
                // In compiled F#, the unit value is represented by null, so returning null means
                // "no result".
                return null;
            }
        }

        /// <summary>
        /// Last link of the adapter chain: it accepts a SolidBrush and passes it to a handler typed
        /// over Brush.
        /// </summary>
        internal class SolidBrushAdapter : FSharpFunc<SolidBrush, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, Unit> BrushHandler;

            internal SolidBrushAdapter(FSharpFunc<Brush, Unit> brushHandler)
            {
                this.BrushHandler = brushHandler;
            }

            /// <summary>
            /// Passing arg90 to a Brush-typed handler compiles only because SolidBrush converts to
            /// Brush; this implicit upcast is the whole purpose of the adapter.
            /// </summary>
            public override Unit Invoke(SolidBrush arg90)
            {
                // The handler's Unit result is returned unchanged, so the chain's final value is
                // whatever the underlying renderer returns.
                return this.BrushHandler.Invoke(arg90);
            }
        }

        /// <summary>
        /// Takes the pen argument. It then hands the remaining Brush step to SolidBrushAdapter, so
        /// callers still pass a SolidBrush there.
        /// </summary>
        internal class PenBrushFactory : FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Pen, FSharpFunc<Brush, Unit>> PenHandler;

            internal PenBrushFactory(FSharpFunc<Pen, FSharpFunc<Brush, Unit>> penHandler)
            {
                this.PenHandler = penHandler;
            }

            public override FSharpFunc<SolidBrush, Unit> Invoke(Pen arg80)
            {
                // Applying the pen yields a partially applied function that still expects a Brush.
                FSharpFunc<Brush, Unit> local1 = this.PenHandler.Invoke(arg80);
                return new CycleAnalysis.SolidBrushAdapter(local1);
            }
        }

        /// <summary>
        /// Takes the first SolidBrush, which follows the font in the argument order, and upcasts it
        /// to Brush for the wrapped handler.
        /// </summary>
        internal class BrushPenFactory : FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> BrushPenHandler;

            internal BrushPenFactory(FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> brushPenHandler)
            {
                this.BrushPenHandler = brushPenHandler;
            }

            public override FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>> Invoke(SolidBrush arg70)
            {
                // arg70 is passed where a Brush is expected, so the same brush object reaches the
                // renderer.
                FSharpFunc<Pen, FSharpFunc<Brush, Unit>> local1 = this.BrushPenHandler.Invoke(arg70);
                return new CycleAnalysis.PenBrushFactory(local1);
            }
        }

        /// <summary>
        /// Takes the font unchanged. Only the brush parameters after it need adapting, so the
        /// result is wrapped in BrushPenFactory.
        /// </summary>
        internal class FontBrushFactory : FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> FontHandler;

            internal FontBrushFactory(FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> fontHandler)
            {
                this.FontHandler = fontHandler;
            }

            public override FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>> Invoke(Font arg60)
            {
                FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> local1 = this.FontHandler.Invoke(arg60);
                return new CycleAnalysis.BrushPenFactory(local1);
            }
        }

        /// <summary>
        /// Takes the second double, which CycleRectClosure's naming calls h, then continues to the
        /// font step.
        /// </summary>
        internal class DoubleFontFactory : FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> DoubleHandler;

            internal DoubleFontFactory(FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> doubleHandler)
            {
                this.DoubleHandler = doubleHandler;
            }

            public override FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>> Invoke(double arg50)
            {
                FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> local1 = this.DoubleHandler.Invoke(arg50);
                return new CycleAnalysis.FontBrushFactory(local1);
            }
        }

        /// <summary>
        /// Takes the first double (y in CycleRectClosure's naming). Its result still expects the
        /// second double, so it is wrapped in DoubleFontFactory.
        /// </summary>
        internal class DoubleDoubleFactory : FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> DoubleDoubleHandler;

            internal DoubleDoubleFactory(FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> doubleDoubleHandler)
            {
                this.DoubleDoubleHandler = doubleDoubleHandler;
            }

            public override FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>> Invoke(double arg40)
            {
                FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> local1 = this.DoubleDoubleHandler.Invoke(arg40);
                return new CycleAnalysis.DoubleFontFactory(local1);
            }
        }

        /// <summary>
        /// Takes the second CycleAnaVal (the end value, in CycleRectClosure's naming) and moves on
        /// to the two doubles.
        /// </summary>
        internal class CycleValueFactory : FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> CycleValueHandler;

            internal CycleValueFactory(FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> cycleValueHandler)
            {
                this.CycleValueHandler = cycleValueHandler;
            }

            public override FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>> Invoke(CycleAnaVal arg30)
            {
                FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> local1 = this.CycleValueHandler.Invoke(arg30);
                return new CycleAnalysis.DoubleDoubleFactory(local1);
            }
        }

        /// <summary>
        /// Takes the first CycleAnaVal (the start value). The two cycle values are applied
        /// separately, in start-then-end order.
        /// </summary>
        internal class CycleValuePairFactory : FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> CycleValuePairHandler;

            internal CycleValuePairFactory(FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> cycleValuePairHandler)
            {
                this.CycleValuePairHandler = cycleValuePairHandler;
            }

            public override FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>> Invoke(CycleAnaVal arg20)
            {
                FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> local1 = this.CycleValuePairHandler.Invoke(arg20);
                return new CycleAnalysis.CycleValueFactory(local1);
            }
        }

        /// <summary>
        /// Takes the AreaInfo and wraps the rest of the chain, which begins with the pair of cycle
        /// values.
        /// </summary>
        internal class AreaInfoFactory : FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> AreaInfoHandler;

            internal AreaInfoFactory(FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> areaInfoHandler)
            {
                this.AreaInfoHandler = areaInfoHandler;
            }

            public override FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>> Invoke(AreaInfo arg10)
            {
                FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> local1 = this.AreaInfoHandler.Invoke(arg10);
                return new CycleAnalysis.CycleValuePairFactory(local1);
            }
        }

        /// <summary>
        /// Entry point of the adapter chain. It holds only the CycleAnaProc; the graphics object
        /// arrives as the first argument.
        /// </summary>
        internal class GraphicsChainFactory : FSharpFunc<IGraphics, FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>>
        {
            internal GraphicsChainFactory(CycleAnaProc @this)
            {
                this.@this = @this;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnaProc @this;

            /// <summary>
            /// Each call with a new IGraphics creates a new, independent chain, because
            /// BindLowLabel is re-applied for every graphics object.
            /// </summary>
            public override FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>> Invoke(IGraphics arg00)
            {
                // BindLowLabel supplies the underlying Brush-typed curried function, with the
                // processor and graphics already applied.
                FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> local1 = CycleAnalysis.BindLowLabel(this.@this, arg00);
                // From here, nine more single-argument Invoke calls are needed before anything is
                // drawn: area info, two cycle values, two doubles, font, brush, pen, brush.
                return new CycleAnalysis.AreaInfoFactory(local1);
            }
        }

        /// <summary>
        /// Five-argument closure bound to one graphics object and processor. Calling it with all
        /// five at once returns a function that still awaits the font, brush, pen and brush.
        /// </summary>
        internal class CycleRectBuilder : OptimizedClosures.FSharpFunc<AreaInfo, CycleAnaVal, CycleAnaVal, double, double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>
        {
            internal CycleRectBuilder(IGraphics Graphics, CycleAnaProc @this)
            {
                this.Graphics = Graphics;
                this.@this = @this;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IGraphics Graphics;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnaProc @this;

            /// <summary>
            /// obj1 and obj2 are passed on in that order. Swapping them would swap the first and
            /// second cycle values seen by the later stages.
            /// </summary>
            public override FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Invoke(AreaInfo aInfo, CycleAnaVal obj1, CycleAnaVal obj2, double y, double h)
            {
                // The builder passes itself, along with its captured graphics and processor, to
                // the returned closure. That closure then holds every value needed for the final
                // four-argument call.
                return new CycleAnalysis.CycleRectInvoker(this.Graphics, this.@this, this, aInfo, obj1, obj2, y, h);
            }
        }
    }
}
