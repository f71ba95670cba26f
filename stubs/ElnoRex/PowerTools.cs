// Stand-in for two outside pieces that the App constructor (ElnoRex's App.Constructor.cs) calls and that cannot be
// had here: PortableSpice's LogUtil (exception logging) and the Android background power-tools
// service (MELSALIN.Common.Background.PowerToolsAndroid). Logging goes to MisaNo's log hook; the
// service has nothing to start off Android.
using System;

namespace PortableSpice
{
    public static class LogUtil
    {
        public static void Log(Exception ex) => MisaNo.Log.logErr(ex?.ToString());
    }
}

namespace MELSALIN.Common.Background
{
    public static class PowerToolsAndroid
    {
        public static void Start() { }
    }
}
