/*
 * Builds the list of cycle marks for a chart by turning each displayed TenkanVal into a
 * CycleAnaVal carrying its bar index and x position. CycleClipRegion runs when called with a
 * graphics object, which it does not use, and applies one CycleMarker to every entry of dispTs.
 * Each match is appended to the cycles list that both classes share with the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using MisaNo.UI;
using MisaNo.SeriesData;



using Trading;
using Trading.SeriesData;

using System.Collections.Generic;

namespace Trading.Chart {
  public static partial class CycleAnalysis {

    internal class CycleMarker : FSharpFunc<Tenkan.TenkanVal, Unit> {
      public BaseTypes.XYTransform trans;
      public FSharpFunc<int, double> indToInter;
      public Series<ChDatum> Series;
      /// <summary>
      /// Shared output list, filled in place; earlier entries are kept, not cleared.
      /// </summary>
      public List<CycleAnaVal> cycles;
      public int[] Indices;

      internal CycleMarker(BaseTypes.XYTransform trans, FSharpFunc<int, double> indToInter, Series<ChDatum> series, List<CycleAnaVal> cycles, int[] indices) {
        this.trans = trans;
        this.indToInter = indToInter;
        this.Series = series;
        this.cycles = cycles;
        this.Indices = indices;
      }

      public override Unit Invoke(Tenkan.TenkanVal t) {
        // An F# None option is null at runtime, so a null range means the time was not found.
        FSharpOption<Tuple<int, int>> range = FindDateRange(Series, Indices, t.datumTime);
        if (range != null) {
          // The second element of the found range is used as the bar index of the mark.
          int index = range.Value.Item2;
          // The index goes through indToInter, then trans.ctm, to get the x coordinate.
          double x = trans.ctm.Invoke(indToInter.Invoke(index));
          cycles.Add(new CycleAnaVal(index, t, x));
          return null;
        }
        string msg = string.Concat("cycleAnalysisRenderF:failed to find ", t.datumTime.ToString());
        // A time that is not found adds no entry; the miss is logged only when
        // dumpViewCoreRenderer is set.
        if (Environment.dumpViewCoreRenderer) {
          return MisaNo.Log.logF.Invoke(msg);
        }
        return null;
      }
    }

    internal class CycleClipRegion : FSharpFunc<IGraphics, Unit> {
      public BaseTypes.XYTransform trans;
      public FSharpFunc<int, double> indToInter;
      public Series<ChDatum> Series;
      public FSharpList<Tenkan.TenkanVal> dispTs;
      public List<CycleAnaVal> cycles;
      public int[] Indices;

      internal CycleClipRegion(BaseTypes.XYTransform trans, FSharpFunc<int, double> indToInter, Series<ChDatum> series, FSharpList<Tenkan.TenkanVal> dispTs, List<CycleAnaVal> cycles, int[] indices) {
        this.trans = trans;
        this.indToInter = indToInter;
        this.Series = series;
        this.dispTs = dispTs;
        this.cycles = cycles;
        this.Indices = indices;
      }

      public override Unit Invoke(IGraphics g) {
        // Because dispTs is reversed first, cycles receives its entries in the reverse order of
        // dispTs.
        ListModule.Iterate<Tenkan.TenkanVal>(new CycleMarker(trans, indToInter, Series, cycles, Indices), ListModule.Reverse<Tenkan.TenkanVal>(dispTs));
        return null;
      }
    }
  }
}
