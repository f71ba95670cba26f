/*
 * Computes where value labels go on a chart axis of a given pixel height. LabelPositions first
 * picks a power-of-ten unit so the range spans a workable number of units, then PickUnitStep
 * chooses a major step from a descending table limited by how many labels fit, and
 * CollectLabelUnits walks the range in major steps, using AddLabel to keep labels inside the
 * drawable band and apart from each other. Results come back as (isMajor, value) pairs plus the
 * unit value.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    /// <summary>
    /// 坐标轴刻度标签位置计算
    /// </summary>
    public static partial class Util
    {
        /// <summary>
        /// 从大到小选取刻度步长,直到刻度数超过允许的最大值
        /// </summary>
        internal static Tuple<double, FSharpList<double>> PickUnitStep(double diffAsUnit, double maxMajorNum, FSharpList<Tuple<double, FSharpList<double>>> steps)
        {
            // An empty table has no step to return, so it throws instead of continuing.
            if (steps.IsEmpty)
            {
                throw new MatchFailureException("E:\\MyDocuments\\cvs\\vsts_RefactorChart\\Source\\PL-Trading.Chart\\tradingChart.fs", 43, 19);
            }
            // Steps run largest to smallest: it moves to the next smaller step while that one
            // still gives at most maxMajorNum labels, and stops at the first that gives more; the
            // first step is returned even if it exceeds the limit. Example: 500 units with a limit
            // of 20 pass 50 (10 labels) and 25 (20 labels), stop at 20 (25 labels), and return 25.
            while (!steps.Tail.IsEmpty)
            {
                Tuple<double, FSharpList<double>> next = steps.Tail.Head;
                if (!(Math.Floor(diffAsUnit / next.Item1) <= maxMajorNum))
                {
                    break;
                }
                steps = steps.Tail;
            }
            return steps.Head;
        }

        internal static bool IsNaNOrInfinity(double v)
        {
            return double.IsNaN(v) || double.IsInfinity(v);
        }

        /// <summary>
        /// Places the label of unit curUnit when its position (from the minimum, in pixels) lies
        /// between lowPos and highPos, or below lowPos when labels under the minimum are wanted.
        /// Gives whether it was placed and the labels so far (newest first, as values: the unit
        /// times toValRatio).
        /// </summary>
        internal static Tuple<bool, FSharpList<Tuple<bool, double>>> AddLabel(bool withUnderMin, double toValRatio, double unitToPosRatio, double minUnit, double lowPos, double highPos, FSharpList<Tuple<bool, double>> acc, bool isMajor, double curUnit)
        {
            // Pixel offset from the minimum: 0 at minUnit, the full height at maxUnit.
            double pos = (curUnit - minUnit) * unitToPosRatio;
            // highPos is always enforced; lowPos is waived when withUnderMin is set.
            if (pos <= highPos && (pos >= lowPos || withUnderMin))
            {
                return new Tuple<bool, FSharpList<Tuple<bool, double>>>(true, FSharpList<Tuple<bool, double>>.Cons(new Tuple<bool, double>(isMajor, curUnit * toValRatio), acc));
            }
            return new Tuple<bool, FSharpList<Tuple<bool, double>>>(false, acc);
        }

        /// <summary>
        /// 按主刻度逐个放置标签,与上一个标签距离不足一个标签高度时跳过
        /// </summary>
        internal static FSharpList<Tuple<bool, double>> CollectLabelUnits(bool withUnderMin, double toValRatio, double majorUnit, double unitToPosRatio, double labelHeightAsUnit, double maxUnit, double minUnit, double lowPos, double highPos, FSharpList<Tuple<bool, double>> acc, FSharpOption<double> lastCurUnitOpt, double curUnit)
        {
            do
            {
                // Spacing is measured from the last label actually placed, so a rejected candidate
                // does not push later ones away; a candidate within one label height of it is
                // skipped.
                bool tooClose = lastCurUnitOpt != null && lastCurUnitOpt.Value + labelHeightAsUnit >= curUnit;
                if (!tooClose)
                {
                    Tuple<bool, FSharpList<Tuple<bool, double>>> placed = AddLabel(withUnderMin, toValRatio, unitToPosRatio, minUnit, lowPos, highPos, acc, true, curUnit);
                    acc = placed.Item2;
                    if (placed.Item1)
                    {
                        lastCurUnitOpt = FSharpOption<double>.Some(curUnit);
                    }
                }
                curUnit = curUnit + majorUnit;
            }
            while (!IsNaNOrInfinity(curUnit) && curUnit <= maxUnit);
            // Labels were consed newest first, so reversing gives ascending order.
            return ListModule.Reverse(acc);
        }

        /// <summary>
        /// 计算标签位置
        /// 返回(是否主刻度,值)数组及单位值
        /// </summary>
        public static Tuple<Tuple<bool, double>[], double> LabelPositions<T>(double height, double labelHeight, double majorMinSpace, double minorMinSpace, double minV, double maxV, FSharpOption<int> decNum, bool withUnderMin, T useMinor)
        {
            double diff = maxV - minV;
            double unitValue;
            if (diff > 1000.0)
            {
                // Large ranges: unit is 10^ceil(log10(diff) - 3), leaving a few hundred units;
                // e.g. diff 5000 gives exponent 1, unit 10, 500 units.
                int exponent = (int)Math.Ceiling(Math.Log10(diff) - 3.0);
                if (exponent >= 0)
                {
                    unitValue = Operators.OperatorIntrinsics.PowDouble(10.0, exponent);
                }
                else
                {
                    unitValue = 1.0 / Operators.OperatorIntrinsics.PowDouble(10.0, exponent);
                }
            }
            else if (diff < 100.0)
            {
                // Small ranges: unit is 0.1^ceil(2 - log10(diff)), capped at decNum decimal
                // digits; e.g. diff 3.7 gives unit 0.01 (370 units), or 0.1 with decNum 1 (37
                // units).
                int exponent = (int)Math.Ceiling(2.0 - Math.Log10(diff));
                int digits = decNum != null && decNum.Value < exponent ? decNum.Value : exponent;
                if (digits >= 0)
                {
                    unitValue = Operators.OperatorIntrinsics.PowDouble(0.1, digits);
                }
                else
                {
                    unitValue = 1.0 / Operators.OperatorIntrinsics.PowDouble(0.1, digits);
                }
            }
            else
            {
                // Ranges from 100 to 1000 already span 100 to 1000 whole units.
                unitValue = 1.0;
            }
            double unitCount = Math.Floor(diff / unitValue);

            // Candidate major steps in units, largest first as PickUnitStep requires; only each
            // pair's first item is read here.
            FSharpList<Tuple<double, FSharpList<double>>> steps = ListModule.OfArray(new[]
            {
                Tuple.Create(100.0, ListModule.OfArray(new[] { 20.0, 25.0, 50.0, 100.0 })),
                Tuple.Create(50.0, ListModule.OfArray(new[] { 10.0, 25.0, 50.0 })),
                Tuple.Create(25.0, ListModule.OfArray(new[] { 5.0 })),
                Tuple.Create(20.0, ListModule.OfArray(new[] { 5.0, 10.0, 20.0 })),
                Tuple.Create(10.0, ListModule.OfArray(new[] { 2.0, 5.0, 10.0 })),
                Tuple.Create(5.0, ListModule.OfArray(new[] { 1.0, 5.0 })),
                Tuple.Create(1.0, ListModule.OfArray(new[] { 1.0 }))
            });
            // Each label needs its height plus the minimum gap; e.g. height 400, label 12, gap 8
            // allow 20.
            double maxMajorNum = height / (labelHeight + majorMinSpace);
            Tuple<double, FSharpList<double>> picked = PickUnitStep(unitCount, maxMajorNum, steps);
            // With whole-number labels (decNum 0) and fewer than 10 units, every unit gets a
            // label.
            double majorUnit = decNum != null && decNum.Value == 0 && unitCount < 10.0 ? 1.0 : picked.Item1;

            double maxUnit = maxV / unitValue;
            double minUnit = minV / unitValue;
            double unitToPosRatio = 1.0 / (maxUnit - minUnit) * height;
            // Half a label height is kept at each end so a label centred on its position stays
            // inside the axis.
            double lowPos = labelHeight / 2.0;
            double highPos = height - labelHeight / 2.0;
            // First label: the next multiple of majorUnit above minUnit when minUnit is
            // non-negative, the multiple at or below it when negative, one step lower again with
            // withUnderMin. E.g. minUnit 12.3 and step 25 give 25, or 0 with withUnderMin; minUnit
            // -30 gives -50.
            double start = ((minUnit < 0.0 ? 0.0 : 1.0) + (withUnderMin ? -1.0 : 0.0) + Math.Floor(minUnit / majorUnit)) * majorUnit;
            // Label height converted to units for the spacing test in CollectLabelUnits.
            double labelHeightAsUnit = labelHeight / unitToPosRatio;

            FSharpList<Tuple<bool, double>> units = CollectLabelUnits(withUnderMin, unitValue, majorUnit, unitToPosRatio, labelHeightAsUnit, maxUnit, minUnit, lowPos, highPos, FSharpList<Tuple<bool, double>>.Empty, null, start);
            Tuple<bool, double>[] positions;
            // When no label was placed, the result falls back to one major entry holding start, so
            // the array is never empty.
            if (units.IsEmpty)
            {
                positions = new Tuple<bool, double>[] { new Tuple<bool, double>(true, start) };
            }
            else
            {
                positions = ArrayModule.OfList(units);
            }
            return new Tuple<Tuple<bool, double>[], double>(positions, unitValue);
        }
    }
}
