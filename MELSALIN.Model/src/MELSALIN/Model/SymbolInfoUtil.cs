/*
 * Maps a SymbolInfoLayout's Tag to whether each display part is shown, and maps numeric codes to
 * short display labels. The seven visibility functions are independent switches over the tag. Each
 * lists the tags that return true and returns false for every other tag. pCmpToS and pStatToS turn
 * a code into text. A code outside their listed cases is written to Log.logF as LTERR and then
 * given an empty label, so an unknown code never throws.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class SymbolInfoUtil
  {

    /// <summary>
    /// Tags 0–3, 7 and 8 return true; tag 5, for example, is false here while ohlcVis returns true
    /// for it.
    /// </summary>
    public static bool nameCodeVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 0:
        case 1:
        case 2:
        case 3:
        case 7:
        case 8:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// True only for tags 0, 1 and 2; exdvVis below gives the same answer for every tag.
    /// </summary>
    public static bool exVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 0:
        case 1:
        case 2:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The narrowest set, only tags 1 and 2, so tag 0 is true for exVis but false here.
    /// </summary>
    public static bool complVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 1:
        case 2:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Tags 0, 1, 4 and 7; tag 2 is false here even though nameCodeVis and exVis are true for it.
    /// </summary>
    public static bool pricesVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 0:
        case 1:
        case 4:
        case 7:
          return true;
        default:
          return false;
      }
    }

    public static bool diffTimeVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 0:
        case 1:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Tags 4, 5, 7 and 8; only tags 4 and 7 make both this and pricesVis true.
    /// </summary>
    public static bool ohlcVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 4:
        case 5:
        case 7:
        case 8:
          return true;
        default:
          return false;
      }
    }

    public static bool exdvVis(SymbolInfoLayout l)
    {
      switch (l.Tag)
      {
        case 0:
        case 1:
        case 2:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns a pair of display text and one of three key names: SIAUpArrow for 57, SIADownArrow
    /// for 58, and SIACompare for every other code. Code 0 and any unknown code both give empty
    /// text with SIACompare, but only the unknown code is logged. Codes 69 and 431 share the same
    /// text.
    /// </summary>
    public static Tuple<string, string> pCmpToS(int code)
    {
      switch (code)
      {
        case 0:
          return new Tuple<string, string>("", "SIACompare");
        case 56:
          return new Tuple<string, string>("→", "SIACompare");
        case 57:
          return new Tuple<string, string>("↑", "SIAUpArrow");
        case 58:
          return new Tuple<string, string>("↓", "SIADownArrow");
        case 59:
          return new Tuple<string, string>(":", "SIACompare");
        case 60:
          return new Tuple<string, string>("・", "SIACompare");
        case 61:
          return new Tuple<string, string>("o", "SIACompare");
        case 62:
          return new Tuple<string, string>("◎", "SIACompare");
        case 63:
          return new Tuple<string, string>("○", "SIACompare");
        case 64:
          return new Tuple<string, string>("×", "SIACompare");
        case 66:
          return new Tuple<string, string>("特", "SIACompare");
        case 67:
          return new Tuple<string, string>("留", "SIACompare");
        case 68:
          return new Tuple<string, string>("停", "SIACompare");
        case 69:
          return new Tuple<string, string>("サ", "SIACompare");
        case 431:
          return new Tuple<string, string>("サ", "SIACompare");
        default:
          // The message is built through F# printf formatting, so %d is replaced by the code; for
          // example, code 70 gives "pCmpToS:unknown v=70".
          string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("pCmpToS:unknown v=%d")).Invoke(code);
          FSharpFunc<MELSALIN.Common.Log.LogType, string>.InvokeFast(Log.logF, MELSALIN.Common.Log.LogType.LTERR, message);
          return new Tuple<string, string>("", "SIACompare");
      }
    }

    /// <summary>
    /// Several codes share a label: 11 and 430, 19 and 428, and 15 and 17.
    /// </summary>
    public static string pStatToS(int code)
    {
      switch (code)
      {
        case 11:
        case 430:
          return "現値";
        case 12:
          return "板寄";
        case 13:
          return "中断";
        case 14:
          return "売停";
        case 15:
          return "解除";
        case 16:
          return "シ停";
        case 17:
          return "解除";
        case 18:
          return "CB";
        case 19:
        case 428:
          return "CB解";
        case 22:
          return "参考";
        case 23:
          return "終値";
        case 33:
          return "不連";
        case 46:
          return "留解";
        case 50:
          return "障解";
        case 378:
          return "留保";
        case 427:
          return "CB発";
        // These are known codes with no label, so they return empty text without a log entry,
        // unlike the default branch.
        case 0:
        case 20:
        case 25:
        case 34:
        case 47:
        case 49:
        case 81:
        case 83:
        case 85:
        case 87:
          return "";
        default:
          string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("pStateToS:unknown v=%d")).Invoke(code);
          FSharpFunc<MELSALIN.Common.Log.LogType, string>.InvokeFast(Log.logF, MELSALIN.Common.Log.LogType.LTERR, message);
          return "";
      }
    }
  }
}
