/*
 * Turns a symbol-regulation JSON entry into display key/value pairs and wraps F# callbacks in
 * serializable function objects. SymbolRegulationRows reads RegLevel and emits IsError and LvText
 * pairs. The two curry classes only forward calls to an inner function.
 * ApplySymbolRegulationFields hands each token to the view model's convF.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;

namespace Trading.Orders {
internal static partial class ComplianceParsers {

  [Serializable]
  internal sealed class SymbolRegulationRows : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>> {
    /// <summary>
    /// Only an entry whose key equals "SymbolRegulation" (ordinal comparison) yields rows; any
    /// other key yields an empty sequence.
    /// </summary>
    public override IEnumerable<Tuple<string, string>> Invoke(Tuple<string, JObject> entry) {
      string key = entry.Item1;
      JObject body = entry.Item2;
      if (string.Equals(key, "SymbolRegulation")) {
        string level = body["RegLevel"] == null ? null : Extensions.Value<string>((IEnumerable<JToken>)body["RegLevel"]);
        bool isError;
        string levelText;
        // Example: "10" gives IsError "True" (bool.ToString) with the second label, and "1" gives
        // "False" with the first. Any other value, including null from a missing key, gives
        // "False" and an empty LvText.
        if (string.Equals(level, "1")) {
          isError = false;
          levelText = "取引注意";
        } else if (string.Equals(level, "10")) {
          isError = true;
          levelText = "取引禁止";
        } else {
          isError = false;
          levelText = "";
        }
        return new[] {
          Tuple.Create("IsError", isError.ToString()),
          Tuple.Create("LvText", levelText)
        };
      }
      return SeqModule.Empty<Tuple<string, string>>();
    }
  }

  [Serializable]
  internal sealed class BoundTextFunction : FSharpFunc<int, string> {
    public FSharpFunc<int, string> inner;

    internal BoundTextFunction(FSharpFunc<int, string> inner) {
      this.inner = inner;
    }

    public override string Invoke(int value) {
      return inner.Invoke(value);
    }
  }

  [Serializable]
  internal sealed class TextFunctionCurry : FSharpFunc<string, FSharpFunc<int, string>> {
    public FSharpFunc<string, FSharpFunc<int, string>> inner;

    internal TextFunctionCurry(FSharpFunc<string, FSharpFunc<int, string>> inner) {
      this.inner = inner;
    }

    /// <summary>
    /// Applies the first argument now and wraps the partial result, so a two-argument function is
    /// called one argument at a time.
    /// </summary>
    public override FSharpFunc<int, string> Invoke(string text) {
      return new BoundTextFunction(inner.Invoke(text));
    }
  }

  [Serializable]
  internal sealed class ApplySymbolRegulationFields : FSharpFunc<JToken, Unit> {
    public SymbolRegulationVM @this;
    [DebuggerNonUserCode]
    internal ApplySymbolRegulationFields(SymbolRegulationVM @this)
    {
        this.@this = @this;
    }

    public override Unit Invoke(JToken jt) {
      @this.convF(jt);
      return null;
    }
  }
}
} // end of namespace
