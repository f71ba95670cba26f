/*
 * Wraps calls on a SymbolInfoDetailViewModel as F# function objects, so F# code can invoke them as
 * ordinary functions. One object posts a view message for the model, one makes it request its
 * symbol, three pass a JSON token to convSAF, convF or convpF, and one does nothing. Each returns
 * null, which is how F# represents unit. A shared static parser reads a SymbolInfo and builds a
 * symbol-detail triple from it.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.JsonParseUtil;
using MELSALIN.Model;

namespace Trading.Orders {
internal static class SymbolDetailBindings {
[Serializable]
internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public SymbolInfoDetailViewModel sender;
	[DebuggerNonUserCode]
	internal PostViewMessageHandler(SymbolInfoDetailViewModel sender) {
		this.sender = sender;
	}
	/// <summary>
	/// The constructor's sender is handed to GlobalDef.postVMsg together with the message.
	/// </summary>
	public override Unit Invoke(ViewMessage vMsg) {
		GlobalDef.postVMsg<SymbolInfoDetailViewModel,ViewMessage>(sender, vMsg);
    return null;
	}
}
[Serializable]
internal sealed class RequestHandler : FSharpFunc<Unit, Unit> {
	public SymbolInfoDetailViewModel @this;
	public override Unit Invoke(Unit a) {
    // The public field is not set by any constructor, so it must be assigned before Invoke runs.
    var @this = this.@this;
		@this.RequestSymbol();
    return null;
	}
}
[Serializable]
internal sealed class SafJsonHandler : FSharpFunc<JToken, Unit> {
  [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	public SymbolInfoDetailViewModel @this;
	public override Unit Invoke(JToken jt) {
    this.@this.convSAF(jt);
    return null;
	}
}
[Serializable]
internal sealed class NoOpHandler : FSharpFunc<Unit, Unit> {
	[DebuggerNonUserCode]
	internal NoOpHandler() {
    }
	public override Unit Invoke(Unit _arg1) {
    return null;
	}
}
[Serializable]
internal sealed class FJsonHandler : FSharpFunc<JToken, Unit> {
  [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	public SymbolInfoDetailViewModel @this;
	public override Unit Invoke(JToken jt) {
    this.@this.convF(jt);
    return null;
	}
}
[Serializable]
internal sealed class PFJsonHandler : FSharpFunc<JToken, Unit> {
  [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	public SymbolInfoDetailViewModel @this;
	public override Unit Invoke(JToken jt) {
    this.@this.convpF(jt);
    return null;
	}
}
/// <summary>
/// Runs symbolInfoParser first, then passes the parsed SymbolInfo to SymbolDetailInfoBinder, which
/// yields the SymbolInfo, SymbolInfoPrice and (string, ExchangeCode) array triple.
/// </summary>
[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
internal static readonly JsonParser<Tuple<SymbolInfo,SymbolInfoPrice,Tuple<string,ExchangeCode>[]>> SymbolDetailParser = jparser.Bind<SymbolInfo,Tuple<SymbolInfo,SymbolInfoPrice,Tuple<string,ExchangeCode>[]>>(ModelCommonUtil.symbolInfoParser, new SymbolDetailUtil.SymbolDetailInfoBinder());
[DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
internal static int ParserCounter=0;
}
}
