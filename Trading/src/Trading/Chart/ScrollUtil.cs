using System;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
	using static Trading.Chart.BaseTypes;

	[CompilationMapping (SourceConstructFlags.Module)]
	public static partial class ScrollUtil
	{
		[CompilationMapping (SourceConstructFlags.Value)]
		public static FSharpFunc < double, double > adjustMargin
		{
			get
			{
				// The margin is clamped to the range 5 to 2000 (MarginClamp); one shared instance
				// serves every call.
				return App.Charting.ChartScrollOps.ClampMargin;
			}
		}
		
		/// <summary>
		/// Keeps the viewport width between a minimum and an optional maximum, re-centred on the
		/// current midpoint.
		/// </summary>
		[CompilationArgumentCounts (new int[] { 1, 1 })]
		public static Viewport adjustFromToMinMax (FSharpOption < double > widthOpt, Viewport vp)
		{
			var center = (vp.viewFrom + vp.viewTo) / 2d;
			// Minimum width is widthOpt/50 but at least 5, or 5 when no width is given; e.g. 1000
			// gives 20, 100 gives 5.
			var w = Operators.DefaultArg (OptionModule.Map (new WidthToMargin (), widthOpt), 5d);
			
			if (vp.viewTo - vp.viewFrom < w)
			{
				return adjust (vp, center, w);
			}
	
			// Maximum width is five times the overall width, and there is no maximum when widthOpt
			// is None.
			var maxWidth = OptionModule.Map (new ScaleBy5 (), widthOpt);
			// F# represents None as null, so a reference check stands in for IsSome.
			if (!object.ReferenceEquals (maxWidth, null))
			{
				
				if (vp.viewTo - vp.viewFrom > maxWidth.Value)
				{
					var mw = maxWidth.Value;
					return adjust (vp, center, mw);
				}
			}
			
			// Widths already within range come back as the same viewport instance.
			return vp;
		}
		
		/// <summary>The viewport re-centred on center with width w.</summary>
		internal static Viewport adjust (Viewport vp, double center, double w)
		{
			return new Viewport (center - w / 2d, center + w / 2d, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth);
		}

		/// <summary>The viewport moved by d, keeping its width.</summary>
		public static Viewport slide (Viewport vp, double d)
		{
			return new Viewport (vp.viewFrom + d, vp.viewTo + d, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth);
		}

		/// <summary>Moves the viewport right, keeping its width, when it starts left of viewMin - viewLeftMargin.</summary>
		public static Viewport adjustLeft (Viewport vp)
		{
			double left = vp.viewMin - vp.viewLeftMargin;
			return vp.viewFrom < left ? slide (vp, left - vp.viewFrom) : vp;
		}

		/// <summary>Moves the viewport left, keeping its width, when it ends right of viewMax + viewMargin.</summary>
		public static Viewport adjustRight (Viewport vp)
		{
			double right = vp.viewMax + vp.viewMargin;
			return vp.viewTo > right ? slide (vp, right - vp.viewTo) : vp;
		}

		/// <summary>A negative right margin counts as none.</summary>
		public static Viewport chkMargin (Viewport vp)
		{
			return vp.viewMargin < 0d ? new Viewport (vp.viewFrom, vp.viewTo, vp.viewMin, vp.viewMax, 0d, vp.viewLeftMargin, vp.viewDatumWidth) : vp;
		}

		/// <summary>From and to swapped when they come in the wrong order.</summary>
		public static Viewport chkFromTo (Viewport vp)
		{
			return vp.viewFrom > vp.viewTo ? new Viewport (vp.viewTo, vp.viewFrom, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth) : vp;
		}

		/// <summary>
		/// Viewport units per pixel of a scrollbar width wide showing the whole range, from the lower
		/// of viewFrom and viewMin - viewLeftMargin up to viewMax + viewMargin.
		/// </summary>
		public static double uiToVPortR (double width, Viewport vp)
		{
			double start = Math.Min (vp.viewFrom, vp.viewMin - vp.viewLeftMargin);
			return (vp.viewMax + vp.viewMargin - start) / width;
		}

		/// <summary>The datum width (pixels per unit) of the viewport shown over width pixels.</summary>
		public static Viewport updDatumWidth (double width, Viewport vp)
		{
			return new Viewport (vp.viewFrom, vp.viewTo, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, width / (vp.viewTo - vp.viewFrom));
		}

		internal class MarginClamp : FSharpFunc < double, double >
		{
			internal MarginClamp ()
			{
			}
			
			public override double Invoke (double v)
			{
				// Limits v to the range 5 to 2000; e.g. 3 gives 5 and 2500 gives 2000.
				return Math.Min (2000d, Math.Max (5d, v));
			}
		}
		
		internal class WidthToMargin : FSharpFunc < double, double >
		{
			internal WidthToMargin ()
			{
			}
			
			public override double Invoke (double v)
			{
				return Math.Max (5d, v / 50d);
			}
		}
		
		internal class ScaleBy5 : FSharpFunc < double, double >
		{
			internal ScaleBy5 ()
			{
			}
			
			public override double Invoke (double y)
			{
				return 5d * y;
			}
		}
	}
}
