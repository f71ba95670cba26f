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
				// The margin passes through unchanged here; MarginClamp is not applied by this
				// getter.
				return App.Charting.ChartScrollOps.IdentityScale;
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
