using static Trading.Chart.BaseTypes;
using MisaNo.SeriesData;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;

namespace Trading.Chart
{
    public static partial class Tenkan
    {
        /// <summary>
        /// One step of the turning-point (tenkan) calculation on the newest bar (index 0) of ser;
        /// tenkans are newest first and alternate between highs (isTen) and lows. The newest bar
        /// makes a turn only when it is the extreme of the last kikan + 1 bars: a higher high
        /// moves the current high, and a low at or under the high's reversal price (high times
        /// 1 - ratio) starts a low; the same the other way round. The first turn is the first
        /// such extreme.
        /// </summary>
        internal static FSharpList<TenkanVal> calcTenkan<a>(FSharpFunc<a, double> highF, FSharpFunc<a, double> lowF, FSharpFunc<a, DateTime> timeF, FSharpFunc<Unit, int> kikanF, FSharpFunc<Unit, double> revRatioF, FSharpList<TenkanVal> tenkans, Series<a> ser)
        {
            int kikan = kikanF.Invoke(null);
            double ratio = revRatioF.Invoke(null);
            Tuple<Tuple<int, double>, Tuple<int, double>> hl = findHL(ser, highF, lowF, kikan, 0);
            bool isHigh = hl.Item1.Item1 == 0;
            bool isLow = hl.Item2.Item1 == 0;
            a datum = ser.item(0);
            DateTime time = timeF.Invoke(datum);
            double high = highF.Invoke(datum);
            double low = lowF.Invoke(datum);
            TenkanVal top = new TenkanVal(time, high, true, high * (1.0 - ratio));
            TenkanVal bottom = new TenkanVal(time, low, false, low * (1.0 + ratio));
            if (tenkans.TailOrNull == null)
            {
                if (isHigh)
                    return FSharpList<TenkanVal>.Cons(top, tenkans);
                if (isLow)
                    return FSharpList<TenkanVal>.Cons(bottom, tenkans);
                return tenkans;
            }
            TenkanVal last = tenkans.HeadOrDefault;
            if (last.isTen)
            {
                if (isHigh && high > last.tenkanPrice)
                    return FSharpList<TenkanVal>.Cons(top, tenkans.TailOrNull);
                if (isLow && low <= last.reversalPrice)
                    return FSharpList<TenkanVal>.Cons(bottom, tenkans);
            }
            else
            {
                if (isLow && low < last.tenkanPrice)
                    return FSharpList<TenkanVal>.Cons(bottom, tenkans.TailOrNull);
                if (isHigh && high >= last.reversalPrice)
                    return FSharpList<TenkanVal>.Cons(top, tenkans);
            }
            return tenkans;
        }

        /// <summary>TenkanVal's order after the time: price, then direction, then reversal price.</summary>
        internal static int cdo(TenkanVal x, TenkanVal y, Unit unitVar)
        {
            return cdp(LanguagePrimitives.GenericComparer, x, y, unitVar);
        }

        internal static int cdp(IComparer comp, TenkanVal x, TenkanVal y, Unit unitVar)
        {
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.tenkanPrice, y.tenkanPrice);
            if (num != 0)
                return num;
            num = x.isTen.CompareTo(y.isTen);
            if (num != 0)
                return num;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x.reversalPrice, y.reversalPrice);
        }

        public partial class TenkanProc<a>
        {
            public TenkanProc(FSharpFunc<SymbolDataNode, Series<a>> procSerF, FSharpFunc<a, double> highF, FSharpFunc<a, double> lowF, FSharpFunc<a, DateTime> timeF, FSharpFunc<Unit, int> kikanF, FSharpFunc<Unit, double> revRatioF)
            {
                this.procSerF = procSerF;
                this.kikanF = kikanF;
                this._procTenkans = FSharpList<TenkanVal>.Empty;
                this._procLastTenkans = FSharpList<TenkanVal>.Empty;
                this._uiTenkans = FSharpList<TenkanVal>.Empty;
                this.calcTenkan = new TenkanCalcFunc<a>(highF, lowF, timeF, revRatioF, kikanF);
            }
        }
    }
}
