/*
 * Supplies F# function objects for the JSON parser combinators: two cast a JToken to bool,
 * ReadFlagPair and PairWithFlag chain into a parser that reads the "YakujoFlg" field and pairs it
 * with a flag read earlier, and ConvertTokenAction passes a token to a view model's convF.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;


namespace Trading.Orders {
    internal static class FlagParsers {
        [Serializable]
        internal sealed class JTokenToBool : FSharpFunc<JToken, bool> {
            [DebuggerNonUserCode]
            internal JTokenToBool() {
            }

            public override bool Invoke(JToken jt) {
                // The explicit conversion turns a JSON boolean token into a bool, so the token
                // must hold a value convertible to bool.
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class BoolTokenReader : FSharpFunc<JToken, bool> {
            [DebuggerNonUserCode]
            internal BoolTokenReader() {
            }

            public override bool Invoke(JToken jt) {
                return (bool)jt;
            }
        }

        [Serializable]
        internal sealed class PairWithFlag : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool firstFlag;

            [DebuggerNonUserCode]
            internal PairWithFlag(bool firstFlag) {
                this.firstFlag = firstFlag;
            }

            public override JsonParseUtil.JsonParser<Tuple<bool, bool>> Invoke(bool secondFlag) {
                // Return yields the tuple without reading more input; the captured flag comes
                // first, so firstFlag true and YakujoFlg false give (true, false).
                return JsonParseUtil.jparser.Return<Tuple<bool, bool>>(new Tuple<bool, bool>(firstFlag, secondFlag));
            }
        }

        [Serializable]
        internal sealed class ReadFlagPair : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool>>> {
            [DebuggerNonUserCode]
            internal ReadFlagPair() {
            }

            public override JsonParseUtil.JsonParser<Tuple<bool, bool>> Invoke(bool firstFlag) {
                // Bind first reads "YakujoFlg" as bool, then hands that value to a PairWithFlag
                // closure that captures firstFlag.
                return JsonParseUtil.jparser.Bind<bool, Tuple<bool, bool>>(
                    JsonParseUtil.atAs<bool>("YakujoFlg", new BoolTokenReader()),
                    new PairWithFlag(firstFlag));
            }
        }

        [Serializable]
        internal sealed class ConvertTokenAction : FSharpFunc<JToken, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AppsFlyerVM viewModel;

            internal ConvertTokenAction(AppsFlyerVM viewModel)
            {
                this.viewModel = viewModel;
            }

            public override Unit Invoke(JToken jt) {
                this.viewModel.convF(jt);
                // F# represents unit as null at runtime, so null serves as the Unit result.
                return null;
            }
        }
    }
}
