using System.Runtime.CompilerServices;

namespace ElnoRex.Views
{
    /// <summary>
    /// The debug check the container tabs call where a state should not occur (a binding context
    /// that is not a ViewContainerVM). A failed check is
    /// logged with its caller, and the caller goes on as its code says.
    /// </summary>
    public static class MELSALINDebug
    {
        public static void Assert(bool condition, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            if (!condition)
                MELSALIN.Common.Log.error("assertion failed at " + System.IO.Path.GetFileName(file) + ":" + line);
        }
    }
}
