/*
 * Exposes the chart color pattern, read from the default palette on every access.
 */
using Trading.Chart;
using Trading.Orders;

namespace MELSALIN.Model
{
  public static class ChartColorDef
  {
    public static ColorDef.ColorPattern pattern
    {
      get
      {
        return ChartColors.DefaultPalette;
      }
    }
  }
}
