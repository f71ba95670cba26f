using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
  public partial class FixTimeMapper
  {
    /// <summary>Position to time over all stored ranges, newest first.</summary>
    internal Tuple<DateTime, double> convToTimeN(double i)
    {
      return MapperLib.toTimeN(ListModule.Collect<Tuple<int, FSharpList<MapperLib.SessionRange>>, MapperLib.SessionRange>(FSharpFunc<Tuple<int, FSharpList<MapperLib.SessionRange>>, FSharpList<MapperLib.SessionRange>>.FromConverter(x => x.Item2), this._rDaySRangesList), i);
    }
  }
}
