/*
 * Holds process-wide settable state, each part starting empty: a map from a group key to tick-size
 * info arrays, a login URL and a site map.
 */
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace MELSALIN.Model {
  public static class GlobalStatus {
    public static FSharpMap<string, CommonType.TickSizeInfo[]> _grpToTSInfosMap { get;set; } = MapModule.Empty<string, CommonType.TickSizeInfo[]>();
    public static string _webViewLoginURL { get;set; } = "";
    // in the format of KeyValue('siteId', 'url')
    public static FSharpMap<string, string> _webSiteList { get;set; } = MapModule.Empty<string, string>();
  }
}
