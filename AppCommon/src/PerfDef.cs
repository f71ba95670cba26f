/*
 * Holds one shared PerfAnalyzer, created at type initialization, for app-wide timing logs.
 */
namespace AppCommon
{
	public static class PerfDef
	{
		static AppCommon.Utils.PerfAnalyzer _p = new AppCommon.Utils.PerfAnalyzer();
		public static AppCommon.Utils.PerfAnalyzer PerfAnalyzer { get { return _p; } }
	}
}
