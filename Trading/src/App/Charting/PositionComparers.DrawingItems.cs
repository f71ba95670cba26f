namespace App.Charting
{
    /// <summary>
    /// Module-level values of the drawing items (Trading.Chart.DrawingItemLib): the id source, the
    /// store every chart's items live in, and the pixel tolerance of their hit tests.
    /// </summary>
    internal static partial class PositionComparers
    {
        internal static readonly MisaNo.Util.Util.IdGen SharedIdGenerator = new MisaNo.Util.Util.IdGen();

        internal static readonly Trading.Chart.DrawingItemLib.ItemStore DefaultItemStore = new Trading.Chart.DrawingItemLib.ItemStore();

        /// <summary>Hit-test slack in pixels around a drawing item's points and lines.</summary>
        internal static double DefaultLineWidth = 5.0;
    }
}
