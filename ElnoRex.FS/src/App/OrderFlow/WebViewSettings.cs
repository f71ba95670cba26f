/*
 * Static holder for web view settings: a replaceable label selector over GlobalSetting, a fixed
 * array pairing CapaMoveTo targets with IWebViewParam values, and a revision counter.
 */
using System;
using System.Diagnostics;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.Setting;

namespace App.OrderFlow {
internal static class WebViewSettings{
 /// <summary>
 /// Not readonly, so the selector can be replaced at runtime.
 /// </summary>
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static Func<GlobalSetting,string> SettingLabelSelector;
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly Tuple<CapaMoveTo,IWebViewParam>[] WebViewMoveTargets;
 [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int Revision;
}}
