/*
 * Gathers shared values for REST handling: JSON object and array parsers, two websocket error
 * messages, view names and the known endpoints.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;

namespace Trading.Orders {
  internal static class RestConfig {
    internal static readonly FSharpFunc<string, JObject> ObjectParser = new RestUtil.JObjectParser();
    internal static readonly FSharpFunc<string, JArray> ArrayParser = new RestUtil.JArrayParser();
    internal static string WsUrlNotSetMessage = "ws url isn't set";
    internal static string WsChannelNotSetMessage = "ws channel isn't set";
    /// <summary>
    /// Holds "FutureList" then "OPView", in that order.
    /// </summary>
    internal static readonly FSharpList<string> ViewNames =
      FSharpList<string>.Cons("FutureList", FSharpList<string>.Cons("OPView", FSharpList<string>.Empty));
    /// <summary>
    /// Built from RestUtil.ReqPathList; as a set, it collapses duplicate paths into one entry.
    /// </summary>
    internal static readonly FSharpSet<string> KnownEndpoints = new FSharpSet<string>(RestUtil.ReqPathList);
  }
}
