namespace MELSALIN.Common {
using System;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Core;

/// <summary>
/// The app's log. logF takes the
/// level and the text; the app puts its own sink in place at start (AppCommon's LogMgr), until
/// then lines go to the debug output.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class Log {
  public enum LogType {
    LTDEBUG,
    LTINFO,
    LTWARN,
    LTERR
  }

  sealed class DebugLogF : OptimizedClosures.FSharpFunc<LogType, string, Unit> {
    public override Unit Invoke(LogType logT, string s) {
      System.Diagnostics.Debug.WriteLine("[" + logT + "]" + s);
      return null;
    }
  }

  public static OptimizedClosures.FSharpFunc<LogType, string, Unit> logF = new DebugLogF();

  public static void debug(string s) { logF.Invoke(LogType.LTDEBUG, s); }

  public static void info(string s) { logF.Invoke(LogType.LTINFO, s); }

  /// <summary>Lines that must stand out among the info lines.</summary>
  public static void imp(string s) { logF.Invoke(LogType.LTINFO, s); }

  public static void warn(string s) { logF.Invoke(LogType.LTWARN, s); }

  public static void error(string s) { logF.Invoke(LogType.LTERR, s); }

  /// <summary>error with a printf-style format: each %s, %d or %A takes the next argument.</summary>
  public static void errorF(string format, params object[] args) {
    var i = 0;
    error(Regex.Replace(format, "%[sdA]", m => i < args.Length ? Convert.ToString(args[i++]) : m.Value));
  }

  /// <summary>Runs f; an exception it throws is logged as an error and goes no further.</summary>
  public static void func(Action f) {
    try {
      f();
    } catch (Exception ex) {
      error("func:ex=" + ex);
    }
  }
}
}
