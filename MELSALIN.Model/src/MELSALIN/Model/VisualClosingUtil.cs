/*
 * Builds chart-page URLs from a security type, a code and a color name, and exposes a replaceable
 * selector that turns a global setting into a color name. The URL method creates an F# printf
 * formatter that takes two strings one at a time, wraps it in a curried closure, and applies code
 * then color through InvokeFast to produce the final string. The closure classes only forward each
 * argument to the function they wrap, so the result is exactly the formatter's output. The theme
 * selector lives in shared static state outside this class, so assigning it here changes what
 * every reader of getThemeF receives.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model{
  using GlobalSetting = MELSALIN.Model.Setting.GlobalSetting;

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class VisualClosingUtil
  {
    /// <summary>
    /// Selects the chart color name for a global setting.
    /// </summary>
    public static Func<GlobalSetting, string> getThemeF {
      // Reads the shared selector on every access rather than caching it, so a later assignment is
      // seen at once.
      get {
        return global::Trading.Orders.ThemeState.ThemeSelector;
      }

      // Replaces the selector for all callers in the process, not just for this class.
      set {
        global::Trading.Orders.ThemeState.ThemeSelector = value;
      }
    }

    /// <summary>
    /// Maps the color pattern of a global setting to a chart color name.
    /// </summary>
    [global::System.Serializable]
    internal static class ThemeColorMapper
    {
      internal static string Invoke(GlobalSetting gSetting) {
        var theme = gSetting.colorPatternKey;

        // string.Equals here is ordinal and case-sensitive, so only the exact key "Light" yields
        // "white"; "light", any other key or a null key yields "black".
        return string.Equals(theme, "Light")
                 ? "white"
                 : "black";
      }
    }

    /// <summary>
    /// Holds the formatter after the code has been applied and passes the color straight to it,
    /// returning the finished URL.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ColorArgClosure : FSharpFunc<string, string>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ColorArgClosure(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(string color)
      {
        return Inner.Invoke(color);
      }
    }

    /// <summary>
    /// Adapts the two-argument formatter so that applying the code returns a ColorArgClosure that
    /// waits for the color.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CodeCurriedClosure : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal CodeCurriedClosure(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, string> Invoke(string code)
      {
        // Partially applies the formatter with the code; the color is supplied on the next call.
        var colorFunc = Inner.Invoke(code);
        return new ColorArgClosure(colorFunc);
      }
    }
    [global::System.Serializable]
    internal sealed class TickerArgClosure : FSharpFunc<string, string>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TickerArgClosure(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      public override string Invoke(string color)
      {
        return Inner.Invoke(color);
      }
    }

    /// <summary>
    /// Plays the same role as CodeCurriedClosure for the non-Kabushiki branch, with its first
    /// argument filling the ticker parameter.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TickerCurriedClosure : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TickerCurriedClosure(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, string> Invoke(string ticker)
      {
        var colorFunc = Inner.Invoke(ticker);
        return new TickerArgClosure(colorFunc);
      }
    }
    /// <summary>
    /// Url of チャート画面.
    /// </summary>
    public static string getVisualClosingUrl(BaseDef.SecT secT, string code, string color) {
      FSharpFunc<string, FSharpFunc<string, string>> printCF;

      // Kabushiki selects the code-keyed chart URL; every other security type falls through to the
      // ticker-keyed URL.
      if (secT == BaseDef.SecT.Kabushiki)
        {
          // The format has two %s holes, so the formatter is a function of two strings that
          // returns a string.
          printCF = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("https://chart.example/chartsp.html?code=%s&color=%s"));
          // InvokeFast applies code then color and inserts both verbatim; for example, code "1234"
          // and color "black" give "...chartsp.html?code=1234&color=black".
          return FSharpFunc<string, string>.InvokeFast<string>(new CodeCurriedClosure(printCF), code, color);
        }
      else
        {
          printCF = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("https://chart-global.example/chartsp.html?ticker=%s&color=%s"));
          // Here the code argument is placed in the ticker query parameter rather than a code
          // parameter.
          return FSharpFunc<string, string>.InvokeFast<string>(new TickerCurriedClosure(printCF), code, color);
        }
    }
  }
}
