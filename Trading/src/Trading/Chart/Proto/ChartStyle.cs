/*
 * Supplies chart styling as immutable value types and one live style object used while drawing.
 * RegKeyT is a single-case key with no data, so every instance equals every other. ChartWrapStyle
 * holds axis, border, grid, margin, font and ratio settings. Its equality, hashing and ordering
 * test four leading flags directly and pass the remaining fields to ChartStyleComparison.
 * ChartStyle implements BaseTypes.IChartStyle: fonts, margins and flags are fixed when it is
 * built, while colours, scroll-bar and axis-mark flags are looked up again on every call, through
 * a colour function and a shared settings reference.
 */
using App.Charting;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Trading.Chart.Proto
{
	/// <summary>
	/// A key with no fields. Every instance is equal to every other, and all share hash 0, so one
	/// shared instance is enough.
	/// </summary>
	[DebuggerDisplay("{__DebugDisplay(),nq}")]
	public class RegKeyT : IEquatable<RegKeyT>, IStructuralEquatable, IComparable<RegKeyT>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// The single shared instance returned by DummyRegKey. The constructor is internal, so
		/// outside code can only obtain this one.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly RegKeyT _unique_DummyRegKey = new RegKeyT();

		internal RegKeyT()
		{
		}

		public static RegKeyT DummyRegKey
		{
			get
			{
				return _unique_DummyRegKey;
			}
		}

		/// <summary>
		/// Always 0, because the type has only one case.
		/// </summary>
		public int Tag
		{
			get => 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal object __DebugDisplay()
		{
			// Builds the debugger text with F#'s structured %A printer instead of a hand-written
			// string.
			return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RegKeyT, string>>(new PrintfFormat<FSharpFunc<RegKeyT, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
		}

		/// <summary>
		/// Any non-null argument gives 0 and null gives 1, so null sorts before every key. The else
		/// branch covers a null receiver and mirrors this, giving -1 or 0.
		/// </summary>
		public int CompareTo(RegKeyT obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}

			else
			{
				if (obj != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException for a non-null object of another type. Null passes
		/// through and gives 1.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((RegKeyT)obj);
		}

		/// <summary>
		/// Orders the same way as the typed overload, and the comparer is never used because there
		/// are no fields to compare.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			RegKeyT other = (RegKeyT)obj;
			if (this != null)
			{
				if (other != null)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}

			else
			{
				if (other != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Always 0, which matches the rule that every instance is equal.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			if (this != null)
			{
				int result = 0;
				return result;
			}

			else
			{
				return 0;
			}
		}

		public override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// True for any RegKeyT, and false for null or any other type.
		/// </summary>
		public bool Equals(object obj, IEqualityComparer comp)
		{
			if (this != null)
			{
				return obj is RegKeyT;
			}

			else
			{
				return obj == null;
			}
		}

		/// <summary>
		/// Any non-null RegKeyT counts as equal.
		/// </summary>
		public bool Equals(RegKeyT obj)
		{
			if (this != null)
			{
				return obj != null;
			}

			else
			{
				return obj == null;
			}
		}

		/// <summary>
		/// The as-cast turns other types into null, so they give false and are never passed to the
		/// typed overload.
		/// </summary>
		public override bool Equals(object obj)
		{
			RegKeyT regKeyT = obj as RegKeyT;
			return regKeyT != null && this.Equals(regKeyT);
		}
	}

	/// <summary>
	/// Immutable bundle of chart layout settings. Every field is assigned once in the constructor
	/// and exposed through a read-only property. Comparison and equality test the x-axis pair, the
	/// y-axis flag and the border flag here. Everything else is left to ChartStyleComparison.
	/// </summary>
	public sealed class ChartWrapStyle : IEquatable<ChartWrapStyle>, IStructuralEquatable, IComparable<ChartWrapStyle>, IComparable, IStructuralComparable
	{
		/// <summary>
		/// Pair of x-axis flags. CompareLeadingFlags compares Item1 before Item2, and Equals
		/// compares the whole pair.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Tuple<bool, bool> xAxisEnables;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool yAxisEnabled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool borderDrawn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool xGridDrawn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool yGridDrawn;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double marginSize;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double rightMarginExtra;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double yLabelMinWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Font mainXFont;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Font subXFont;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Font yLabelFontValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Font yUnitFontValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double xAxisHeightValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double main1SubRatioValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool fillByArea;
		public Tuple<bool, bool> XAxisEnable
		{
			get
			{
				return xAxisEnables;
			}
		}
		public bool YAxisEnable
		{
			get
			{
				return yAxisEnabled;
			}
		}
		public bool DrawBorder
		{
			get
			{
				return borderDrawn;
			}
		}
		public bool DrawXGrid
		{
			get
			{
				return xGridDrawn;
			}
		}
		public bool DrawYGrid
		{
			get
			{
				return yGridDrawn;
			}
		}
		public double Margin
		{
			get
			{
				return marginSize;
			}
		}
		public double RMarginPlus
		{
			get
			{
				return rightMarginExtra;
			}
		}
		public double YLabelWidthMin
		{
			get
			{
				return yLabelMinWidth;
			}
		}
		public Font XMainFont
		{
			get
			{
				return mainXFont;
			}
		}
		public Font XSubFont
		{
			get
			{
				return subXFont;
			}
		}
		public Font YLabelFont
		{
			get
			{
				return yLabelFontValue;
			}
		}
		public Font YUnitFont
		{
			get
			{
				return yUnitFontValue;
			}
		}
		public double XAxisHeight
		{
			get
			{
				return xAxisHeightValue;
			}
		}
		public double Main1SubRatio
		{
			get
			{
				return main1SubRatioValue;
			}
		}
		public bool FillByAreaF
		{
			get
			{
				return fillByArea;
			}
		}

		/// <summary>
		/// Stores every argument as given, with no checks. The tuple and the fonts are kept by
		/// reference.
		/// </summary>
		public ChartWrapStyle(Tuple<bool, bool> xAxisEnable, bool yAxisEnable, bool drawBorder, bool drawXGrid, bool drawYGrid, double margin, double rMarginPlus, double yLabelWidthMin, Font xMainFont, Font xSubFont, Font yLabelFont, Font yUnitFont, double xAxisHeight, double main1SubRatio, bool fillByAreaF)
		{
			this.xAxisEnables = xAxisEnable;
			this.yAxisEnabled = yAxisEnable;
			this.borderDrawn = drawBorder;
			this.xGridDrawn = drawXGrid;
			this.yGridDrawn = drawYGrid;
			this.marginSize = margin;
			this.rightMarginExtra = rMarginPlus;
			this.yLabelMinWidth = yLabelWidthMin;
			this.mainXFont = xMainFont;
			this.subXFont = xSubFont;
			this.yLabelFontValue = yLabelFont;
			this.yUnitFontValue = yUnitFont;
			this.xAxisHeightValue = xAxisHeight;
			this.main1SubRatioValue = main1SubRatio;
			this.fillByArea = fillByAreaF;
		}

		/// <summary>
		/// Orders false before true. For example, (true, false) gives 1, (false, true) gives -1,
		/// and equal flags give 0.
		/// </summary>
		private static int CompareFlag(bool left, bool right)
		{
			if (left == right)
			{
				return 0;
			}
			return left ? 1 : -1;
		}

		/// <summary>
		/// Compares in order: x-axis Item1, x-axis Item2, y-axis, then border, and the first
		/// difference decides. Example: this has (true, false) and other has (true, true). Item1
		/// ties, Item2 is false against true, so the result is -1.
		/// </summary>
		private int CompareLeadingFlags(ChartWrapStyle other)
		{
			bool ownMain = this.xAxisEnables.Item1;
			bool ownSub = this.xAxisEnables.Item2;
			bool otherMain = other.xAxisEnables.Item1;
			bool otherSub = other.xAxisEnables.Item2;
			int result = CompareFlag(ownMain, otherMain);
			if (result != 0)
			{
				return result;
			}
			result = CompareFlag(ownSub, otherSub);
			if (result != 0)
			{
				return result;
			}
			result = CompareFlag(this.yAxisEnabled, other.yAxisEnabled);
			if (result != 0)
			{
				return result;
			}
			return CompareFlag(this.borderDrawn, other.borderDrawn);
		}

		/// <summary>
		/// The four flags decide first. CompareVisibility runs only when they all tie. A null
		/// argument gives 1, so null sorts first.
		/// </summary>
		public int CompareTo(ChartWrapStyle obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					int result = this.CompareLeadingFlags(obj);
					if (result != 0)
					{
						return result;
					}
					return ChartStyleComparison.CompareVisibility(this, obj, null);
				}

				return 1;
			}

			else
			{
				if (obj != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Casting throws for other types, while null gives 1 through the typed overload.
		/// </summary>
		public int CompareTo(object obj)
		{
			return this.CompareTo((ChartWrapStyle)obj);
		}

		/// <summary>
		/// The comparer reaches only the delegated part. The four leading flags are still compared
		/// with CompareFlag.
		/// </summary>
		public int CompareTo(object obj, IComparer comp)
		{
			ChartWrapStyle other = (ChartWrapStyle)obj;
			if (this != null)
			{
				if (other != null)
				{
					int result = this.CompareLeadingFlags(other);
					if (result != 0)
					{
						return result;
					}
					return ChartStyleComparison.CompareVisibilityWith(comp, this, other, null);
				}

				return 1;
			}

			else
			{
				if (other != null)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Hashing is delegated with the caller's comparer. GetHashCode() below supplies F#'s
		/// generic equality comparer.
		/// </summary>
		public int GetHashCode(IEqualityComparer comp)
		{
			if (this != null)
			{
				return ChartStyleComparison.ComputeStyleHash(comp, this, null);
			}

			else
			{
				return 0;
			}
		}

		public override int GetHashCode()
		{
			return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
		}

		/// <summary>
		/// Unlike the typed Equals, this passes every field, the leading flags included, to
		/// AreSettingsEqual. Null or a non-ChartWrapStyle gives false.
		/// </summary>
		public bool Equals(object obj, IEqualityComparer comp)
		{
			if (this != null)
			{
				ChartWrapStyle other = obj as ChartWrapStyle;
				if (other != null)
				{
					return ChartStyleComparison.AreSettingsEqual(this, other, comp, null);
				}

				return false;
			}

			return obj == null;
		}

		/// <summary>
		/// Stops at the first mismatch. The x-axis pair uses F#'s structural ER equality, then the
		/// y-axis and border flags are checked, and only then is IsSameVisual called.
		/// </summary>
		public bool Equals(ChartWrapStyle obj)
		{
			if (this != null)
			{
				if (obj != null)
				{
					Tuple<bool, bool> ownXAxis = this.xAxisEnables;
					Tuple<bool, bool> otherXAxis = obj.xAxisEnables;
					if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<bool, bool>>(ownXAxis, otherXAxis))
					{
						if (this.yAxisEnabled == obj.yAxisEnabled)
						{
							if (this.borderDrawn == obj.borderDrawn)
							{
								return ChartStyleComparison.IsSameVisual(this, obj, null);
							}

							return false;
						}

						return false;
					}

					return false;
				}

				return false;
			}

			else
			{
				return obj == null;
			}
		}

		public override bool Equals(object obj)
		{
			ChartWrapStyle chartWrapStyle = obj as ChartWrapStyle;
			return chartWrapStyle != null && this.Equals(chartWrapStyle);
		}
	}

	/// <summary>
	/// Chart style used while drawing. Brushes and pens are created from uiContext on every call,
	/// and colours are looked up by key through colorF each time, so a changed colour function
	/// shows on the next repaint.
	/// </summary>
	public class ChartStyle : BaseTypes.IChartStyle
	{
		internal Font yUFont;
		internal double yLblWMin;
		internal Font yLFont;
		internal bool yAxEnable;
		internal Font xSFont;
		internal Font xMFont;
		internal double xAxH;
		internal Tuple<bool, bool> xAxEnable;
		/// <summary>
		/// Shared F# ref cell that is read on every access. Replacing its contents changes
		/// DrawAxisOpeMark and ShowScrollBar without rebuilding the style.
		/// </summary>
		internal FSharpRef<BaseTypes.ChartSetting> settingRef;
		internal double rMarginPlus;
		internal double margin;
		internal bool drawYGrid;
		internal bool drawXGrid;
		internal bool drawBorder;
		/// <summary>
		/// Maps a colour key to a Color. The keys used here are "AreaFill", "AreaDraw", "Label" and
		/// "Grid".
		/// </summary>
		internal FSharpFunc<string, Color> colorF;
		internal IUIContext uiContext;

		public ChartStyle(FSharpRef<BaseTypes.ChartSetting> settingRef, FSharpFunc<string, Color> colorF, Tuple<bool, bool> xAxEnable, bool yAxEnable, bool drawBorder, bool drawXGrid, bool drawYGrid, double margin, double rMarginPlus, double yLblWMin, Font xMFont, Font xSFont, Font yLFont, Font yUFont, double xAxH)
		{
			this.settingRef = settingRef;
			this.colorF = colorF;
			this.xAxEnable = xAxEnable;
			this.yAxEnable = yAxEnable;
			this.drawBorder = drawBorder;
			this.drawXGrid = drawXGrid;
			this.drawYGrid = drawYGrid;
			this.margin = margin;
			this.rMarginPlus = rMarginPlus;
			this.yLblWMin = yLblWMin;
			this.xMFont = xMFont;
			this.xSFont = xSFont;
			this.yLFont = yLFont;
			this.yUFont = yUFont;
			this.xAxH = xAxH;
			// Takes the UI context once, at construction. Environment._uiContext must already be
			// set, and a later change to it is not seen by this instance.
			this.uiContext = Environment._uiContext.contents;
		}

		/// <summary>The whole chart's background, in the "AreaFill" colour.</summary>
		void BaseTypes.IChartStyle.FillBack(RectangleF rect, IGraphics g)
		{
			g.FillRectangleR(this.uiContext.CreateSolidBrush(this.colorF.Invoke("AreaFill")), rect);
		}

		/// <summary>An area's background, in the "AreaFill" colour.</summary>
		void BaseTypes.IChartStyle.FillArea(BaseTypes.AreaInfo aInfo, IGraphics g)
		{
			g.FillRectangleR(this.uiContext.CreateSolidBrush(this.colorF.Invoke("AreaFill")), aInfo.Bounds);
		}

		/// <summary>An area's border, in the "AreaDraw" colour, when borders are on.</summary>
		void BaseTypes.IChartStyle.DrawArea(BaseTypes.AreaInfo aInfo, IGraphics g)
		{
			if (this.drawBorder)
			{
				g.DrawRectangleR(this.uiContext.CreatePen(this.colorF.Invoke("AreaDraw"), 1.0), aInfo.Bounds);
			}
		}
		/// <summary>
		/// Hands the key straight to colorF, so callers can look up keys beyond the fixed ones used
		/// here.
		/// </summary>
		Color BaseTypes.IChartStyle.ToColor(string key)
		{
			return this.colorF.Invoke(key);
		}

		void BaseTypes.IChartStyle.DrawScaleLines(FSharpList<BaseTypes.ScaleLine> sLines, FSharpRef<double> lWidthRef, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.YTransform> aInfoToXYTrans, BaseTypes.AreaInfo aInfo, IGraphics g)
		{
			// The fonts come through the interface properties, which return yLFont and yUFont. The
			// renderer is built first and then invoked on g.
			RenderUtil.scaleLineRender(sLines, lWidthRef, aInfoToXYTrans, aInfo, this.colorF.Invoke("Label"), ((BaseTypes.IChartStyle)this).YLabelFont, ((BaseTypes.IChartStyle)this).YUnitFont).Invoke(g);
		}

		void BaseTypes.IChartStyle.DrawY(bool drawLabel, bool drawYGridP, FSharpRef<BaseTypes.MinMax> mmRef, FSharpRef<double> lWidthRef, FSharpOption<int> decimalNum, double labelSpace, FSharpFunc<Unit, double> addX, Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<double, double>>> yConvertTpl, BaseTypes.AreaInfo aInfo, IGraphics g)
		{
			bool drawLabel2 = drawLabel;
			bool drawYGrid;
			// Grid lines need both the style's drawYGrid and the caller's flag. With a style value
			// of false and a caller value of true, no grid is drawn.
			if (this.drawYGrid)
			{
				drawYGrid = drawYGridP;
			}
			else
			{
				drawYGrid = false;
			}
			// The tuple is split into its three converters for the renderer. Labels use the
			// "Label" colour and grid lines the "Grid" colour.
			RenderUtil.yGridLabelRender<double>(drawLabel2, drawYGrid, true, mmRef, lWidthRef, decimalNum, labelSpace, addX, yConvertTpl.Item1, yConvertTpl.Item2, yConvertTpl.Item3, aInfo, this.colorF.Invoke("Label"), this.colorF.Invoke("Grid"), ((BaseTypes.IChartStyle)this).YLabelFont, ((BaseTypes.IChartStyle)this).YUnitFont).Invoke(g);
		}

		bool BaseTypes.IChartStyle.DrawAxisOpeMark
		{
			get
			{
				// True only when both move settings are on in the current settings.
				return this.settingRef.contents.EnableMovePortMaxMH && this.settingRef.contents.EnableMoveYMinMaxPMH;
			}
		}
		Color BaseTypes.IChartStyle.XLabelColor
		{
			get
			{
				return this.colorF.Invoke("Label");
			}
		}
		Color BaseTypes.IChartStyle.XGridColor
		{
			get
			{
				return this.colorF.Invoke("Grid");
			}
		}
		Font BaseTypes.IChartStyle.XMainFont
		{
			get
			{
				return this.xMFont;
			}
		}
		Font BaseTypes.IChartStyle.XSubFont
		{
			get
			{
				return this.xSFont;
			}
		}
		Font BaseTypes.IChartStyle.YLabelFont
		{
			get
			{
				return this.yLFont;
			}
		}
		Font BaseTypes.IChartStyle.YUnitFont
		{
			get
			{
				return this.yUFont;
			}
		}
		double BaseTypes.IChartStyle.XAxisH
		{
			get
			{
				return this.xAxH;
			}
		}
		Tuple<bool, bool> BaseTypes.IChartStyle.XAxisEnable
		{
			get
			{
				return this.xAxEnable;
			}
		}
		bool BaseTypes.IChartStyle.YAxisEnable
		{
			get
			{
				return this.yAxEnable;
			}
		}
		double BaseTypes.IChartStyle.Margin
		{
			get
			{
				return this.margin;
			}
		}
		double BaseTypes.IChartStyle.RMarginPlus
		{
			get
			{
				return this.rMarginPlus;
			}
		}
		double BaseTypes.IChartStyle.YLabelWidthMin
		{
			get
			{
				return this.yLblWMin;
			}
		}
		bool BaseTypes.IChartStyle.ShowScrollBar
		{
			get
			{
				// Read from the shared settings on every access, not cached.
				return this.settingRef.contents.EnableScrollBar;
			}
		}
		bool BaseTypes.IChartStyle.DrawXGrid
		{
			get
			{
				return this.drawXGrid;
			}
		}
		bool BaseTypes.IChartStyle.DrawYGrid
		{
			get
			{
				return this.drawYGrid;
			}
		}
	}
}
