/*
 * Holds one shared ColorMgr, built by the static constructor before its first use;
 * ColorUtil._colorMgr hands out this same instance.
 */
namespace App.Charting
{
    internal static class ColorMgrHolder
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly global::Trading.Chart.ColorUtil.ColorMgr ColorMgrInstance;

        static ColorMgrHolder()
        {
            ColorMgrInstance = new global::Trading.Chart.ColorUtil.ColorMgr();
        }
    }
}
