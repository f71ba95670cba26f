using System;
using System.Diagnostics;
using System.Linq;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Tuple_3 = System.Tuple<int, double>;
using Tuple_4 = System.Tuple<int, int>;
using Tuple_6 = System.Tuple<string, MisaNo.UI.Primitive.Font>;

namespace Trading.Chart
{
	public static partial class XAxisUtil
	{
		internal partial class SubAxisRenderer : FSharpFunc<Tuple_3, Unit>
		{
			public IGraphics g;
			public BaseTypes.AreaInfo aInfo;
			public Pen subPen;
			public Pen belowPen;
			public SolidBrush MainBrush;
			public DrawXPrm drawXPrm;
			public BaseTypes.ChartUIInteraction uiIntera;
			public BaseTypes.IChartStyle _style;
			public FSharpFunc<RectangleF, bool> notIntersect;
			// The label area: the string's size centred on x, 3 pixels below the area.
			static RectangleF cjd(BaseTypes.AreaInfo aInfo, BaseTypes.ChartUIInteraction uiIntera, string str, Font font, double x)
			{
				var size = uiIntera.strToSizeFn.Invoke(new Tuple_6(str, font));
				var r = aInfo.Bounds;
				return new RectangleF(x - size.Width / 2d, r.Top + r.Height + 3, size.Width, size.Height);
			}
			public override Unit Invoke(Tuple_3 tupledArg)
			{
				var i = tupledArg.Item1;
				var x = tupledArg.Item2;
				RenderUtil.drawXGridLine(g, aInfo, x, subPen);
				{
					if(drawXPrm.showLabels)
					{
						var str = "T+" + i;
						var area = cjd(aInfo, uiIntera, str, _style.XSubFont, x);
						// The grid line is drawn for every index, but the label and its tick below
						// the axis appear only when the label area does not overlap one already
						// placed.
						if(notIntersect.Invoke(area))
						{
							if(drawXPrm.showGridLines)
							{
								RenderUtil.drawXGridLineBelow(g, aInfo, x, belowPen, 3);
							}
							g.DrawString(str, _style.XSubFont, MainBrush, area.Left, area.Top);
						}
					}
				}
				// Unit is represented by null, which the override returns for this
				// side-effect-only function.
				return null;
			}
		}

		internal class IndexToCoordinateMapper : FSharpFunc<int, Tuple_3>
		{
			public FSharpFunc<int, double> indToInter;
			public BaseTypes.XYTransform trans;
			internal IndexToCoordinateMapper(FSharpFunc<int, double> indToInter, BaseTypes.XYTransform trans)
			{
				this.indToInter = indToInter;
				this.trans = trans;
			}
			public override Tuple_3 Invoke(int i)
			{
				// The index is negated before indToInter, so increasing i steps backwards through
				// indToInter's domain.
				return new Tuple_3(i, this.trans.ctm.Invoke(indToInter.Invoke(-i)));
			}
		}

		internal class IndexRangeMapper : FSharpFunc<int, FSharpOption<Tuple_4>>
		{
			public int unit;
			internal IndexRangeMapper(int unit)
			{
				this.unit = unit;
			}
			public override FSharpOption<Tuple_4> Invoke(int i)
			{
				// Always returns Some, so an unfold built on this never stops by itself and the
				// caller must bound it.
				return FSharpOption<Tuple_4>.Some(new Tuple_4(i, i + this.unit));
			}
		}

		internal class DateLabelRenderer<a> : OptimizedClosures.FSharpFunc<double, int, double>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public IGraphics g;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public a[] values;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<a, DateTime> valToT;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseTypes.AreaInfo aInfo;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseTypes.XYTransform trans;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseTypes.ChartUIInteraction uiIntera;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public BaseTypes.IChartStyle style;
			public Pen pen;
			public Pen belowPen;
			public SolidBrush brush;
			internal DateLabelRenderer(MisaNo.UI.IGraphics g, a[] values, FSharpFunc<a, DateTime> valToT, BaseTypes.AreaInfo aInfo, BaseTypes.XYTransform trans, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Pen pen, Pen belowPen, SolidBrush brush)
			{
				this.g = g;
				this.values = values;
				this.valToT = valToT;
				this.aInfo = aInfo;
				this.trans = trans;
				this.uiIntera = uiIntera;
				this.style = style;
				this.pen = pen;
				this.belowPen = belowPen;
				this.brush = brush;
			}

			public override double Invoke(double l, int i)
			{
				var t = valToT.Invoke(values[i]);
				var x = trans.ctm.Invoke(i);
				RenderUtil.drawXGridLine(g, aInfo, x, pen);
				{
					var str = ToYearMonthDayText(t);
					var size = uiIntera.strToSizeFn.Invoke(new Tuple_6(str, style.XMainFont));
					var w = size.Width / 2d;
					// Clamps the label centre so a label near the left edge is not cut off.
					// Example: x = 10 and w = 20 centre it at 20, with its left edge at 0.
					var I = Math.Max(x, w);
					// Labels are placed right to left: l is the left edge of the previously drawn
					// label, so this label is drawn only if its right edge I + w stays left of it.
					// Otherwise l passes through unchanged and the next, earlier index is tested
					// against the same edge.
					if(l > I + w)
					{
						RenderUtil.drawXGridLineBelow(g, aInfo, x, belowPen, 3);
						RenderUtil.drawXLabel(g, str, style.XMainFont, brush, aInfo, I, size, 3);
						// Returns the new left boundary with a 5-pixel gap. Example: I = 100 and w
						// = 20 give 75, so the next label's right edge must be below 75.
						return -5 + I - w;
					}
					return l;
				}
			}
		}

		internal class InRangeFilter3 : FSharpFunc<int, bool>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public double from;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public double To;
			internal InRangeFilter3(double @from, double to)
			{
				this.from = @from;
				this.To = to;
			}
			public override bool Invoke(int x)
			{
				return Utils.inRange(from, To, x);
			}
		}
	}
}
