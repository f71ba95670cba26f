/*
 * Lets curried cycle-drawing functions be called with SolidBrush arguments where the function
 * underneath takes Brush, and adds small function objects for drawing one cycle rectangle, mapping
 * indices to values, filtering Tenkan values by date and comparing a series item's time to a date.
 * AllCycleTailRenderer starts the chain: given a graphics target it calls BindAllCycle and wraps
 * the result in AreaInfoApplication. Each adapter then takes one argument, forwards it to its
 * Inner function, and wraps what comes back in the adapter for the next argument, down to
 * BrushFuncAdapter. Arguments therefore arrive in the order graphics, area, two cycle values, two
 * doubles, font, brush, pen, brush. CycleRectClosure3 instead captures the area, values and
 * vertical extent up front and takes the font, brushes and pen in a single call.
 */
using System;
using System.Diagnostics;
using Trading;
using MisaNo.UI;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    public static partial class CycleAnalysis
    {
        /// <summary>
        /// Four-argument closure holding everything renderCycleRect needs except the drawing tools,
        /// so one Invoke with a font, text brush, pen and background brush completes the call.
        /// </summary>
        internal class CycleRectClosure3: OptimizedClosures.FSharpFunc<Font, Brush, Pen, Brush, Unit>
        {
            /// <summary>
            /// Only stores the values and checks none of them, so a null Context fails only when
            /// Invoke dereferences it.
            /// </summary>
            internal CycleRectClosure3(MisaNo.UI.IGraphics Graphics, CycleAnalysis.CycleAnaProc @this, CycleAnalysis.AllCycleDrawer Context, BaseTypes.AreaInfo aInfo, CycleAnalysis.CycleAnaVal FirstValue, CycleAnalysis.CycleAnaVal SecondValue, double Top, double Height)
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

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MisaNo.UI.IGraphics Graphics;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnalysis.CycleAnaProc @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnalysis.AllCycleDrawer Context;
            public BaseTypes.AreaInfo aInfo;
            public CycleAnalysis.CycleAnaVal FirstValue;
            public CycleAnalysis.CycleAnaVal SecondValue;
            /// <summary>
            /// Top and Height are handed to renderCycleRect as its y and h arguments.
            /// </summary>
            public double Top;
            public double Height;
            [DebuggerNonUserCode]
            public override Unit Invoke(Font font, Brush col, Pen pen, Brush bkB) {
                CycleAnalysis.AllCycleDrawer context = this.Context;
                BaseTypes.AreaInfo aInfo = this.aInfo;
                CycleAnalysis.CycleAnaVal obj1 = this.FirstValue;
                CycleAnalysis.CycleAnaVal obj2 = this.SecondValue;
                double y = this.Top;
                double h = this.Height;
                // The drawer and graphics target are read from Context at call time, so the call
                // uses whatever Context holds when Invoke runs.
                context.@this.renderCycleRect(context.Graphics, aInfo, obj1, obj2, y, h, font, col, pen, bkB);
                
                // F# represents the single Unit value as null, so returning null just ends the
                // call.
                return null;
            }
        }

        /// <summary>
        /// Last link of the chain. It is needed because FSharpFunc is a class and C# class type
        /// parameters can't be contravariant, so FSharpFunc&lt;Brush, Unit&gt; is not itself an
        /// FSharpFunc&lt;SolidBrush, Unit&gt;.
        /// </summary>
        internal class BrushFuncAdapter: FSharpFunc<SolidBrush, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, Unit> Inner;
            internal BrushFuncAdapter(FSharpFunc<Brush, Unit> Inner) {
                this.Inner = Inner;
  }
            public override Unit Invoke(SolidBrush arg90) {
                // The brush is passed on as a Brush, and the inner function's result is returned
                // unchanged.
                return this.Inner.Invoke((Brush) arg90);
            }
        }

        /// <summary>
        /// Takes the pen, gets back the inner function that awaits the final brush, and wraps it so
        /// that brush can be given as a SolidBrush.
        /// </summary>
        internal class PenApplication: FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Pen, FSharpFunc<Brush, Unit>> Inner;
            internal PenApplication(FSharpFunc<Pen, FSharpFunc<Brush, Unit>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<SolidBrush, Unit> Invoke(Pen arg80) {
                FSharpFunc<Brush, Unit> tupledArg = this.Inner.Invoke(arg80);
                return new CycleAnalysis.BrushFuncAdapter(tupledArg);
            }
        }

        /// <summary>
        /// Handles the first brush argument, the one that comes right after the font.
        /// </summary>
        internal class SolidBrushPenApplication: FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> Inner;
            internal SolidBrushPenApplication(FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>> Invoke(SolidBrush arg70) {
                // The brush is passed on as a Brush. The returned function still expects Brush for
                // its last argument, hence the PenApplication wrapper.
                FSharpFunc<Pen, FSharpFunc<Brush, Unit>> tupledArg = this.Inner.Invoke((Brush) arg70);
                return new CycleAnalysis.PenApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the font, which needs no conversion. It wraps the rest so both later brushes can
        /// be given as SolidBrush.
        /// </summary>
        internal class FontApplication: FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Inner;
            internal FontApplication(FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>> Invoke(Font arg60) {
                FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>> tupledArg = this.Inner.Invoke(arg60);
                return new CycleAnalysis.SolidBrushPenApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the second of the two doubles and returns FontApplication for the font that
        /// follows.
        /// </summary>
        internal class DoubleFontApplication: FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> Inner;
            internal DoubleFontApplication(FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>> Invoke(double arg50) {
                FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>> tupledArg = this.Inner.Invoke(arg50);
                return new CycleAnalysis.FontApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the first of two consecutive double arguments and returns DoubleFontApplication
        /// for the second.
        /// </summary>
        internal class DoubleDoubleApplication: FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> Inner;
            internal DoubleDoubleApplication(FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>> Invoke(double arg40) {
                FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>> tupledArg = this.Inner.Invoke(arg40);
                return new CycleAnalysis.DoubleFontApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the second CycleAnaVal, after CycleValuePairApplication has taken the first.
        /// </summary>
        internal class CycleValueApplication: FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> Inner;
            internal CycleValueApplication(FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>> Invoke(CycleAnalysis.CycleAnaVal arg30) {
                FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>> tupledArg = this.Inner.Invoke(arg30);
                return new CycleAnalysis.DoubleDoubleApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the first of the two CycleAnaVal arguments. Like every adapter here it adds no
        /// state of its own and builds a fresh wrapper per call, so one partial application can be
        /// continued with different later arguments.
        /// </summary>
        internal class CycleValuePairApplication: FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> Inner;
            internal CycleValuePairApplication(FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>> Invoke(CycleAnalysis.CycleAnaVal arg20) {
                FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>> tupledArg = this.Inner.Invoke(arg20);
                return new CycleAnalysis.CycleValueApplication(tupledArg);
            }
        }

        /// <summary>
        /// Takes the area info, the first argument after the graphics target.
        /// </summary>
        internal class AreaInfoApplication: FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> Inner;
            internal AreaInfoApplication(FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> Inner) {
                this.Inner = Inner;
  }
            public override FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>> Invoke(BaseTypes.AreaInfo arg10) {
                FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>> tupledArg = this.Inner.Invoke(arg10);
                return new CycleAnalysis.CycleValuePairApplication(tupledArg);
            }
        }

        /// <summary>
        /// Entry point of the chain. Given a CycleAnaProc once, each Invoke with a graphics target
        /// yields a function awaiting the area, cycle values, doubles, font, brush, pen and brush
        /// in that order.
        /// </summary>
        internal class AllCycleTailRenderer: FSharpFunc<IGraphics, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>>>
        {
            internal AllCycleTailRenderer(CycleAnalysis.CycleAnaProc @this)
            {
                this.@this = @this;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CycleAnalysis.CycleAnaProc @this;
            public override FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<SolidBrush, FSharpFunc<Pen, FSharpFunc<SolidBrush, Unit>>>>>>>>> Invoke(MisaNo.UI.IGraphics arg00) {
                // BindAllCycle's result takes Brush in both brush positions. AreaInfoApplication
                // is the first of the wrappers that let callers supply SolidBrush there.
                FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<CycleAnalysis.CycleAnaVal, FSharpFunc<double, FSharpFunc<double, FSharpFunc<Font, FSharpFunc<Brush, FSharpFunc<Pen, FSharpFunc<Brush, Unit>>>>>>>>> tupledArg = CycleAnalysis.BindAllCycle(this.@this, arg00);
                return new CycleAnalysis.AreaInfoApplication(tupledArg);
            }
        }

        /// <summary>
        /// Composes two functions so an integer index becomes a value in one step. For example, if
        /// indToInter maps 4 to 2.5 and ValueMap multiplies by 10, Invoke(4) returns 25.0.
        /// </summary>
        internal class IndexToValueComposition: FSharpFunc<int, double>
        {
            public FSharpFunc<int, double> indToInter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> ValueMap;
            internal IndexToValueComposition(FSharpFunc<int, double> indToInter, FSharpFunc<double, double> ValueMap) {
                this.indToInter = indToInter;
                this.ValueMap = ValueMap;
  }
            public override double Invoke(int x) {
                // indToInter runs first and ValueMap second; swapping them would not even
                // type-check, since only indToInter accepts an int.
                return this.ValueMap.Invoke(this.indToInter.Invoke(x));
            }
        }

        internal class DateRangeFilter: FSharpFunc<Tenkan.TenkanVal, bool>
        {
            public DateTime minIDt;
            public DateTime maxIDt;
            internal DateRangeFilter(DateTime minIDt, DateTime maxIDt) {
                this.minIDt = minIDt;
                this.maxIDt = maxIDt;
  }
            public override bool Invoke(Tenkan.TenkanVal t) {
                if (LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(this.maxIDt, t.datumTime)) {
                    DateTime tupledArg = t.datumTime;
                    return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<DateTime>(tupledArg, this.minIDt);
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Compares the time of the series item at a given index with a fixed Date. The result's
        /// sign is that of comparing Date to the item, so with times ascending by index a positive
        /// result means Date lies at a higher index.
        /// </summary>
        internal class DateIndexComparer: FSharpFunc<int, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Series<Trading.SeriesData.ChDatum> Data;
            public DateTime Date;
            internal DateIndexComparer(Series<Trading.SeriesData.ChDatum> Data, DateTime Date) {
                this.Data = Data;
                this.Date = Date;
  }
            public override int Invoke(int i) {
                // Each call reads the item from Data afresh, so the result reflects the series
                // contents at the moment of the call.
                DateTime datumTime = this.Data.item(i).datumTime;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<DateTime>(datumTime, this.Date)) {
                    // An exact time match returns 0.
                    return 0;
                }
                else if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<DateTime>(datumTime, this.Date)) {
                    // For example, with Date at 10:00 and the item at 11:00, the item is later and
                    // the result is -1; an item at 09:00 falls to the final branch and gives 1.
                    return -1;
                }
                else {
                    return 1;
                }
            }
        }
    }
}
