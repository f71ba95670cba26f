using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    /// <summary>
    /// The transform builders and small helpers of ViewCoreUtil that its closures call under
    /// compiler names (cfo, cfp, cfq, cfu, cfw, cfx, cfy) or plain names.
    /// X: the from/to inter range spans the area's width, left to right. Y: values go to inter
    /// values through the area's transform pair; the inter min/max span the area's drawing
    /// rectangle (the bounds inset by the area's y fractions, or the full bounds under an XY
    /// loupe) from its bottom (min) to its top (max).
    /// </summary>
    public static partial class ViewCoreUtil
    {
        /// <summary>The drawing rectangle of an area: its bounds cut to the fractions of its
        /// height held in YMaxMinRef (upper end first).</summary>
        internal static RectangleF toTransRect(AreaInfo aInfo)
        {
            RectangleF r = aInfo.Bounds;
            Tuple<double, double> f = aInfo.YMaxMinRef.contents;
            double top = r.Top + r.Height * Math.Min(f.Item1, f.Item2);
            double bottom = r.Top + r.Height * Math.Max(f.Item1, f.Item2);
            return new RectangleF(r.Left, top, r.Width, bottom - top);
        }

        sealed class Linear : FSharpFunc<double, double>
        {
            readonly double a, b;
            internal Linear(double a, double b) { this.a = a; this.b = b; }
            public override double Invoke(double v) { return a * v + b; }
        }

        static double span(double from, double to) { return to - from == 0.0 ? 1.0 : to - from; }

        // x inter -> x UI, and the same for widths.
        static FSharpFunc<double, double> xToUI(Tuple<double, double> ft, RectangleF r) { double k = r.Width / span(ft.Item1, ft.Item2); return new Linear(k, r.Left - k * ft.Item1); }
        static FSharpFunc<double, double> xRangeToUI(Tuple<double, double> ft, RectangleF r) { return new Linear(r.Width / span(ft.Item1, ft.Item2), 0.0); }
        static FSharpFunc<double, double> xFromUI(Tuple<double, double> ft, RectangleF r) { double k = span(ft.Item1, ft.Item2) / (r.Width == 0.0 ? 1.0 : r.Width); return new Linear(k, ft.Item1 - k * r.Left); }
        static FSharpFunc<double, double> xRangeFromUI(Tuple<double, double> ft, RectangleF r) { return new Linear(span(ft.Item1, ft.Item2) / (r.Width == 0.0 ? 1.0 : r.Width), 0.0); }
        // y inter -> y UI: min at the bottom, max at the top.
        static FSharpFunc<double, double> yToUI(MinMax mm, RectangleF r) { double k = -r.Height / span(mm.InterMin, mm.InterMax); return new Linear(k, r.Top + r.Height - k * mm.InterMin); }
        static FSharpFunc<double, double> yFromUI(MinMax mm, RectangleF r) { double k = -span(mm.InterMin, mm.InterMax) / (r.Height == 0.0 ? 1.0 : r.Height); return new Linear(k, mm.InterMin - k * (r.Top + r.Height)); }
        static FSharpFunc<double, double> yRangeFromUI(MinMax mm, RectangleF r) { return new Linear(span(mm.InterMin, mm.InterMax) / (r.Height == 0.0 ? 1.0 : r.Height), 0.0); }

        static Tuple<MinMax, RectangleF> noLoupe(FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return new Tuple<MinMax, RectangleF>(minMaxRef.contents, toTransRect(aInfo));
        }

        static XYTransform xyTrans(Tuple<double, double> ft, TransformPair<double, double> yTransP, Tuple<MinMax, RectangleF> p)
        {
            return new XYTransform(xToUI(ft, p.Item2), xRangeToUI(ft, p.Item2), yTransP.Forward, yToUI(p.Item1, p.Item2), p.Item1, p.Item2);
        }

        static XYRevTransform xyRevTrans<a>(ViewCoreBaseParam<a> param, Tuple<double, double> ft, TransformPair<double, double> yTransP, Tuple<MinMax, RectangleF> p)
        {
            return new XYRevTransform(param.interToTimeFn, xFromUI(ft, p.Item2), xRangeFromUI(ft, p.Item2), yFromUI(p.Item1, p.Item2), yTransP.Reverse);
        }

        static AbXYTransform abXYTrans<a>(ViewCoreBaseParam<a> param, Tuple<double, double> ft, TransformPair<double, double> yTransP, Tuple<MinMax, RectangleF> p)
        {
            return new AbXYTransform(param.absoluteTransform.Forward, xToUI(ft, p.Item2), xRangeToUI(ft, p.Item2), yTransP.Forward, yToUI(p.Item1, p.Item2));
        }

        static AbXYRevTransform abXYRevTrans<a>(ViewCoreBaseParam<a> param, Tuple<double, double> ft, TransformPair<double, double> yTransP, Tuple<MinMax, RectangleF> p)
        {
            return new AbXYRevTransform(param.absoluteTransform.Reverse, xFromUI(ft, p.Item2), xRangeFromUI(ft, p.Item2), yFromUI(p.Item1, p.Item2), yTransP.Reverse, yRangeFromUI(p.Item1, p.Item2));
        }

        /// <summary>XY transform of an area, following the loupe.</summary>
        internal static XYTransform cfo(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return xyTrans(fromToF.Invoke(null), yTransP, toParam(_loupeF, minMaxRef, aInfo));
        }

        /// <summary>Y transform of an area, following the loupe.</summary>
        internal static YTransform cfp(FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            Tuple<MinMax, RectangleF> p = toParam(_loupeF, minMaxRef, aInfo);
            return new YTransform(yTransP.Forward, yToUI(p.Item1, p.Item2), p.Item1);
        }

        /// <summary>Reverse XY transform of an area, following the loupe.</summary>
        internal static XYRevTransform cfq<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return xyRevTrans(param, fromToF.Invoke(null), yTransP, toParam(_loupeF, minMaxRef, aInfo));
        }

        /// <summary>XY transform of an area that has no loupe of its own (sub areas).</summary>
        internal static XYTransform cfu(FSharpFunc<Unit, Tuple<double, double>> fromToF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return xyTrans(fromToF.Invoke(null), yTransP, noLoupe(minMaxRef, aInfo));
        }

        internal static XYRevTransform cfw<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return xyRevTrans(param, fromToF.Invoke(null), yTransP, noLoupe(minMaxRef, aInfo));
        }

        internal static AbXYTransform cfx<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return abXYTrans(param, fromToF.Invoke(null), yTransP, noLoupe(minMaxRef, aInfo));
        }

        internal static AbXYRevTransform cfy<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return abXYRevTrans(param, fromToF.Invoke(null), yTransP, noLoupe(minMaxRef, aInfo));
        }

        internal static XYTransform getXYTrans(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return cfo(fromToF, _loupeF, yTransP, minMaxRef, aInfo);
        }

        internal static XYTransform ToXYTransform(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return cfo(fromToF, _loupeF, yTransP, minMaxRef, aInfo);
        }

        internal static XYRevTransform getXYRevTrans<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return cfq(param, fromToF, _loupeF, yTransP, minMaxRef, aInfo);
        }

        internal static XYRevTransform ToXYRevTransform<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return cfq(param, fromToF, _loupeF, yTransP, minMaxRef, aInfo);
        }

        internal static AbXYTransform getAbXYTrans<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return abXYTrans(param, fromToF.Invoke(null), yTransP, toParam(_loupeF, minMaxRef, aInfo));
        }

        internal static AbXYRevTransform getAbXYRevTrans<a>(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            return abXYRevTrans(param, fromToF.Invoke(null), yTransP, toParam(_loupeF, minMaxRef, aInfo));
        }

        /// <summary>
        /// An area not yet laid out (empty bounds, a new id): renderers under the data, then the
        /// data renderers, then those over the data; the min/max sets, y fractions and property
        /// as given.
        /// </summary>
        internal static AreaInfo toAInfo(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> backFs, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> frontFs, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> dataFs, FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> calcMinMaxSets, FSharpRef<Tuple<double, double>> yMaxMinRef, AreaProperty prop)
        {
            return new AreaInfo(ListModule.Append(backFs, ListModule.Append(dataFs, frontFs)), calcMinMaxSets, RectangleF.Empty, yMaxMinRef, prop, areaInfoIdGen.Next());
        }

        /// <summary>The value projection a node's series go through under the multi-data policy:
        /// values as they are, or (RelativeSameAxis) as percentages of the node's last value.</summary>
        internal static FSharpFunc<double, double> chMdPolicyToDataF(SymbolDataNode dNode, MultiDataPolicy mdPolicy)
        {
            if (mdPolicy.IsRelativeSameAxis)
                return relativeYTransP(dNode).Forward;
            return Utils.normalYTrans.Forward;
        }

        /// <summary>How a node's data type stands against the nodes shown: Empty when none,
        /// SameDType when every one has its type, DiffDType otherwise.</summary>
        internal static DTypeResult chkDType(SymbolDataNode dNode, FSharpList<SymbolDataNode> nodes)
        {
            if (nodes.IsEmpty) return DTypeResult.Empty;
            foreach (SymbolDataNode n in nodes)
                if (!isSameDType(dNode, n)) return DTypeResult.DiffDType;
            return DTypeResult.SameDType;
        }
    }
}
