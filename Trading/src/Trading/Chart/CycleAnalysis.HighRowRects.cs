/*
 * Builds curried drawing functions for cycle-analysis rectangles and labels, applying one argument
 * at a time. GraphicsStage starts a chain: for an IGraphics it gets a curried function from
 * CycleAnalysis.BindHighLabel whose two brush parameters are typed Brush. Each stage then applies
 * one argument and wraps the partial result in the next stage, in the order area, two CycleAnaVal
 * values, two doubles, font, solid brush, pen and solid brush. CycleRectInvoker and AllLabelDrawer
 * instead capture drawing state and take several arguments in one call.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using MisaNo.UI;
using AreaInfo = Trading.Chart.BaseTypes.AreaInfo;

namespace Trading.Chart
{
	public static partial class CycleAnalysis
	{
		internal class CycleRectInvoker : OptimizedClosures.FSharpFunc<Font, Brush, Pen, Brush, Microsoft.FSharp.Core.Unit> {
		    internal CycleRectInvoker(IGraphics Graphics, CycleAnaProc @this, CycleRectBuilder Context, AreaInfo aInfo, CycleAnaVal StartValue, CycleAnaVal EndValue, double Top, double Height)
		    {
		        this.Graphics = Graphics;
		        this.@this = @this;
		        this.Context = Context;
		        this.aInfo = aInfo;
		        this.StartValue = StartValue;
		        this.EndValue = EndValue;
		        this.Top = Top;
		        this.Height = Height;
		    }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IGraphics Graphics;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CycleAnaProc @this;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CycleRectBuilder Context;
			public AreaInfo aInfo;
			public CycleAnaVal StartValue;
			public CycleAnaVal EndValue;
			public double Top;
			public double Height;
			[DebuggerNonUserCode]
			public override Microsoft.FSharp.Core.Unit Invoke(Font font, Brush col, Pen pen, Brush bkB) {
				CycleRectBuilder builder = this.Context;
				AreaInfo area = this.aInfo;
				CycleAnaVal startValue = this.StartValue;
				CycleAnaVal endValue = this.EndValue;
				double top = this.Top;
				double height = this.Height;
				{
					builder.@this.renderCycleRect(builder.Graphics, area, startValue, endValue, top, height, font, col, pen, bkB);
					// F# represents the unit value as null, so returning null is the normal
					// completion of this unit-returning function.
					return null;
				}
			}
		}
		/// <summary>
		/// Last link of the chain begun by GraphicsStage. It turns a function over Brush into one
		/// over SolidBrush by handing the SolidBrush it receives to the continuation unchanged, as
		/// a Brush.
		/// </summary>
		internal class SolidBrushAdapter2 : FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Brush, Microsoft.FSharp.Core.Unit> Continuation;

			internal SolidBrushAdapter2(FSharpFunc<Brush, Microsoft.FSharp.Core.Unit> continuation) {
				this.Continuation = continuation;
			}
			public override Microsoft.FSharp.Core.Unit Invoke(SolidBrush arg90) {
				return this.Continuation.Invoke(arg90);
			}
		}

		/// <summary>
		/// Takes the pen, which is the second-to-last argument. It applies the pen to the wrapped
		/// function at once, so only the final brush argument is left to adapt.
		/// </summary>
		internal class PenStage : FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>> Continuation;

			internal PenStage(FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit> Invoke(Pen arg80) {
				FSharpFunc<Brush, Microsoft.FSharp.Core.Unit> _ = this.Continuation.Invoke(arg80);
				return new SolidBrushAdapter2(_);
			}
		}

		/// <summary>
		/// Takes the first SolidBrush, the argument that follows the font. The next argument in the
		/// chain is the pen.
		/// </summary>
		internal class SolidBrushStage : FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>> Continuation;

			internal SolidBrushStage(FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>> continuation) {
				this.Continuation = continuation;
			}
			/// <summary>
			/// The brush is applied immediately as a Brush, and the returned function still expects
			/// a pen and then another brush.
			/// </summary>
			public override FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>> Invoke(SolidBrush arg70) {
				FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>> _ = this.Continuation.Invoke(arg70);
				return new PenStage(_);
			}
		}

		/// <summary>
		/// Takes the font, which comes after the two doubles, and passes it straight to the wrapped
		/// function.
		/// </summary>
		internal class FontStage : FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>> Continuation;

			internal FontStage(FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>> Invoke(Font arg60) {
				FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>> _ = this.Continuation.Invoke(arg60);
				return new SolidBrushStage(_);
			}
		}

		/// <summary>
		/// Takes the second of the two doubles. AllLabelDrawer names this argument h and
		/// CycleRectInvoker stores it as Height.
		/// </summary>
		internal class SizeStage : FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>> Continuation;

			internal SizeStage(FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>> Invoke(double arg50) {
				FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>> _ = this.Continuation.Invoke(arg50);
				return new FontStage(_);
			}
		}

		/// <summary>
		/// Takes the first of the two doubles. AllLabelDrawer names this argument y and
		/// CycleRectInvoker stores it as Top.
		/// </summary>
		internal class PositionStage : FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>> Continuation;

			internal PositionStage(FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>> Invoke(double arg40) {
				FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>> _ = this.Continuation.Invoke(arg40);
				return new SizeStage(_);
			}
		}

		/// <summary>
		/// Despite its name, this stage receives the second CycleAnaVal, because AreaStage hands
		/// off to SecondValueStage first.
		/// </summary>
		internal class FirstValueStage : FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>> Continuation;

			internal FirstValueStage(FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>> Invoke(CycleAnaVal arg30) {
				FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>> _ = this.Continuation.Invoke(arg30);
				return new PositionStage(_);
			}
		}

		/// <summary>
		/// Despite its name, this stage receives the first CycleAnaVal. Its result then goes to
		/// FirstValueStage, which takes the second value.
		/// </summary>
		internal class SecondValueStage : FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>> Continuation;

			internal SecondValueStage(FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>> Invoke(CycleAnaVal arg20) {
				FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>> _ = this.Continuation.Invoke(arg20);
				return new FirstValueStage(_);
			}
		}

		/// <summary>
		/// Takes the AreaInfo, the first argument after the graphics. Each stage keeps only its
		/// continuation, so invoking one stage twice yields two independent partial chains.
		/// </summary>
		internal class AreaStage : FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>>>> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>>> Continuation;

			internal AreaStage(FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>>> continuation) {
				this.Continuation = continuation;
			}
			public override FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>>> Invoke(AreaInfo arg10) {
				FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>> _ = this.Continuation.Invoke(arg10);
				return new SecondValueStage(_);
			}
		}

		/// <summary>
		/// Entry point of the chain, holding only the processor. Applying it to g, area, v1, v2,
		/// 10.0, 20.0, font, sb1, pen and sb2 calls the function from BindHighLabel(proc, g) with
		/// those same arguments in the same order. A full application creates nine wrapper objects,
		/// one per later argument.
		/// </summary>
		internal class GraphicsStage : FSharpFunc<IGraphics, FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>>>>> {
		    internal GraphicsStage(CycleAnaProc @this)
		    {
		        this.@this = @this;
		    }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CycleAnaProc @this;

			public override FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Microsoft.FSharp.Core.Unit>>>>>>>>> Invoke(IGraphics arg00) {
				// The graphics is bound here together with the processor. Every later argument
				// flows into the function this call returns.
				FSharpFunc<AreaInfo, FSharpFunc<CycleAnaVal, FSharpFunc<CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>>>>>> _ = CycleAnalysis.BindHighLabel(this.@this, arg00);
				return new AreaStage(_);
			}
		}

		/// <summary>
		/// Captures the graphics and processor once, then takes area, two values and two doubles in
		/// a single call. It returns a curried function that still expects font, brush, pen and
		/// brush.
		/// </summary>
		internal class AllLabelDrawer : OptimizedClosures.FSharpFunc<AreaInfo, CycleAnaVal, CycleAnaVal, double, double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>>> {
		    internal AllLabelDrawer(IGraphics Graphics, CycleAnaProc @this)
		    {
		        this.Graphics = Graphics;
		        this.@this = @this;
		    }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IGraphics Graphics;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CycleAnaProc @this;

			/// <summary>
			/// Each call builds a new CycleRectPainter from the captured graphics and processor,
			/// this drawer itself and the five arguments, so calls with different bounds do not
			/// share state through the returned function.
			/// </summary>
			public override FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Microsoft.FSharp.Core.Unit>>>> Invoke(AreaInfo aInfo, CycleAnaVal obj1, CycleAnaVal obj2, double y, double h) {
				return new CycleRectPainter(this.Graphics, this.@this, this, aInfo, obj1, obj2, y, h);
			}
		}
	}
}
