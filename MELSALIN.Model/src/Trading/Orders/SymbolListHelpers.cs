/*
 * Wraps view model methods, JSON conversions and event wiring as F# function objects for the
 * symbol list, symbol container, commodity select and settlement list view models. JSON rows are
 * flattened by RestUtil.FlattenJson into (key, value) string pairs, screened by their "Symbol"
 * value and handed to SetKVList or customSetKVList through tuple-unpacking invokers. Symbol
 * positions live in a string-to-int map read through GetSymbolIndex. A chain of binders reads the
 * fields of a SymbolItem one at a time, and SymbolListAppender parses each element of a JSON array
 * with the settlement view model's parser and appends it in array order. Event subscriptions are
 * built from matching add, remove and handler-factory objects, which must share one subject and
 * one delegate for removal to work.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static MELSALIN.Common.CommonUtil;

namespace Trading.Orders
{
    /// <summary>
    /// Static helpers shared by the function objects nested in this class. GetSymbolIndex maps a
    /// symbol to a position through an F# map, and GetSymbolValue pulls the "Symbol" value out of a
    /// row of flattened (key, value) pairs. Both return a fallback rather than throwing when the
    /// key is absent.
    /// </summary>
    internal static class SymbolListHelpers {
        /// <summary>
        /// Returns the position stored for sym, or indexMap.Count when sym has no entry. If the map
        /// was built from positions 0 to n-1, for example {"A"→0, "B"→1}, then "A" gives 0, "B"
        /// gives 1 and an unknown "C" gives 2. That is one past the last known position, so every
        /// unknown symbol ranks after all known ones.
        /// </summary>
        internal static int GetSymbolIndex(Microsoft.FSharp.Collections.FSharpMap<string, int> indexMap, string sym) {
            // TryFind returns null for F# None, so the reference check below is the "not found"
            // test. Any Some value, including Some 0, is not null.
            Microsoft.FSharp.Core.FSharpOption<int> found = indexMap.TryFind(sym);
            if ((object)found == null) {
                // All missing symbols share this one value, so callers cannot tell two unknown
                // symbols apart by the result. The value also grows whenever a larger map is
                // passed in.
                return indexMap.Count;
            }
            else {
                // Reading Value relies on the null check above having ruled out None.
                return found.Value;
            }
        }
        /// <summary>
        /// Returns the value of the first pair whose key is exactly "Symbol" (ordinal,
        /// case-sensitive). If the key appears more than once, the first one wins and later ones
        /// are ignored. If it is absent or the sequence is empty, the result is "", and callers
        /// such as SymbolDisplayFilter treat "" as "no symbol".
        /// </summary>
        internal static string GetSymbolValue(global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> kv) {
            // TryFind walks kv in order and stops at the first pair IsSymbolEntry accepts, so
            // pairs after it are never enumerated. kv is enumerated again on every call, so a lazy
            // sequence repeats its work each time GetSymbolValue is used on it.
            Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<string, string>> found = Microsoft.FSharp.Collections.SeqModule.TryFind<global::System.Tuple<string, string>>((Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, bool>)(new IsSymbolEntry()), kv);
            // A non-null option means a "Symbol" entry was found. Its value is returned as is,
            // even when that value itself is "" or null.
            if ((object)found != null) {
                Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<string, string>> entry = found;
                // Item2 is the value half of the pair; Item1 is already known to be "Symbol" here.
                return entry.Value.Item2;
            }
            else {
                return "";
            }
        }
        /// <summary>
        /// BuildDetailPrmsA to D all delegate to kvToPrms with the same arguments. The tuple they
        /// return is passed element by element to navToDetail.
        /// </summary>
        internal static global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> BuildDetailPrmsA(MELSALIN.Model.GeneralSymbolListVMBase viewModel, MELSALIN.Model.KVOwner kv) {
            return MELSALIN.Model.ModelCommonUtil.kvToPrms<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
        }
        /// <summary>
        /// Each BuildDetailPrms variant is called only by the NavToDetailHandler of the same
        /// letter, so a change to one of them affects only that handler.
        /// </summary>
        internal static global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> BuildDetailPrmsB(MELSALIN.Model.GeneralSymbolListVMBase viewModel, MELSALIN.Model.KVOwner kv) {
            return MELSALIN.Model.ModelCommonUtil.kvToPrms<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
        }
        internal static global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> BuildDetailPrmsC(MELSALIN.Model.GeneralSymbolListVMBase viewModel, MELSALIN.Model.KVOwner kv) {
            return MELSALIN.Model.ModelCommonUtil.kvToPrms<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
        }
        internal static global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> BuildDetailPrmsD(MELSALIN.Model.GeneralSymbolListVMBase viewModel, MELSALIN.Model.KVOwner kv) {
            return MELSALIN.Model.ModelCommonUtil.kvToPrms<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
        }
        /// <summary>
        /// Posts a message of any type, typed as object, with a GeneralSymbolListVMBase as sender.
        /// The ViewMessage-typed posters further down differ in the static sender type they pass as
        /// postVMsg's first type argument.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PostVMsgFromSender : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase sender;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PostVMsgFromSender(MELSALIN.Model.GeneralSymbolListVMBase sender) {
                this.sender = sender;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(object vMsg) {
                // Posts the view message with this view model as sender. Returning null is the F#
                // unit value.
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.GeneralSymbolListVMBase, object>(sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Adapts SetKVList, which takes five separate arguments, to an F# function over one
        /// five-element tuple. The elements are a JSON token, flattened (key, value) pairs, an
        /// optional converter from a (string, JObject) pair to more pairs, a map from names to
        /// ICommand, and a flag. The target is fixed in the constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetKVListInvokerA : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase target;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetKVListInvokerA(MELSALIN.Model.GeneralSymbolListVMBase target) {
                this.target = target;
            }
            /// <summary>
            /// Unpacks the five-element tuple and calls SetKVList with the elements in the same
            /// order. SetKVListInvokerA to E differ only in their class names.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                // The converter stays an F# option: null here is None and is passed on as null,
                // not replaced by a default converter.
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                // The call is synchronous and its result is discarded; any exception from
                // SetKVList reaches the caller of Invoke.
                target.SetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        /// <summary>
        /// Same tuple unpacking and SetKVList call as SetKVListInvokerA, on the target given to its
        /// own constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetKVListInvokerB : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase target;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetKVListInvokerB(MELSALIN.Model.GeneralSymbolListVMBase target) {
                this.target = target;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                target.SetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class CustomSetKVListInvoker : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            /// <summary>
            /// Same unpacking as the SetKVList invokers, but it calls customSetKVList.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                // The five elements go to customSetKVList unchanged and in tuple order, the same
                // order SetKVList receives them in the other invokers.
                this.@this.customSetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        /// <summary>
        /// Same unpacking and SetKVList call as SetKVListInvokerA, with its own target.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetKVListInvokerC : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase target;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetKVListInvokerC(MELSALIN.Model.GeneralSymbolListVMBase target) {
                this.target = target;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                target.SetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        /// <summary>
        /// Same unpacking and SetKVList call as SetKVListInvokerA, with its own target.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetKVListInvokerD : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase target;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetKVListInvokerD(MELSALIN.Model.GeneralSymbolListVMBase target) {
                this.target = target;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                target.SetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        /// <summary>
        /// Same unpacking and SetKVList call as SetKVListInvokerA, with its own target.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetKVListInvokerE : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase target;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SetKVListInvokerE(MELSALIN.Model.GeneralSymbolListVMBase target) {
                this.target = target;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>>, Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand>, bool> args) {
                Newtonsoft.Json.Linq.JToken token = args.Item1;
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> keyValues = args.Item2;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, Newtonsoft.Json.Linq.JObject>, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>>> converter = args.Item3;
                Microsoft.FSharp.Collections.FSharpMap<string, System.Windows.Input.ICommand> commands = args.Item4;
                bool flag = args.Item5;
                target.SetKVList(token, keyValues, converter, commands, flag);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class UserChangedHandler : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            /// <summary>
            /// Receives the can-use flag first, so the flag is already updated if a later step,
            /// such as the LoadingVM reset, throws.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanUse;
            /// <summary>
            /// Runs when the user changes. canUse is set to false only for User.OpenUser, compared
            /// with structural equality, and to true for any other user. Then the loading view
            /// model is reset.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.User user) {
                Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> canUse = this.setCanUse;
                MELSALIN.Model.User openUser = MELSALIN.Model.User.OpenUser;
                // user is the receiver of Equals, so a null user throws here, before setCanUse is
                // called.
                canUse.Invoke(!user.Equals(openUser, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer));
                // LoadingVM is reached through the view model's self reference. CheckThis throws
                // if that reference is still unset, which is the case when this handler runs
                // before the view model's constructor has finished.
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.GeneralSymbolListVMBase>(this.@this.@this.contents).LoadingVM.Init();
                // The flag is set before shouldReq is evaluated, so shouldReq sees that the user
                // change has already been handled.
                this.@this._isUserHandled = true;
                // A request is sent only when shouldReq allows it. Both branches return unit.
                if (this.@this.shouldReq()) {
                    // StartRequest is called directly, on the thread that raised the user change,
                    // and this handler waits for it to return.
                    this.@this.StartRequest();
                    return null;
                }
                else {
                    return null;
                }
            }
        }
        /// <summary>
        /// Holds no state, so one instance can be shared by any number of callers that need to
        /// queue work on the main thread.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MainThreadInvokerA : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MainThreadInvokerA() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> f) {
                // Queues f to run on the main thread and returns without waiting for it.
                MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }
        /// <summary>
        /// Fixed-symbol predicate over DisplaySymbol, for use with F# search and filter functions
        /// over a list of displayed symbols. The symbol is set once in the constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SymbolMatchPredicate : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.DisplaySymbol, bool> {
            public string symbol;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolMatchPredicate(string symbol) {
                this.symbol = symbol;
            }
            public override bool Invoke(MELSALIN.Model.DisplaySymbol x) {
                // Ordinal, case-sensitive comparison. Two null symbols compare as equal.
                bool matches = string.Equals(x.symbol, symbol);
                return matches;
            }
        }
        /// <summary>
        /// Two-argument function of position and item, the shape an indexed map takes. Deriving
        /// from OptimizedClosures.FSharpFunc lets such a caller pass both arguments in one Invoke
        /// instead of applying them one at a time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndexedSymbolPairMapper : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, MELSALIN.Model.DisplaySymbol, global::System.Tuple<string, int>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IndexedSymbolPairMapper() {
            }
            /// <summary>
            /// Pairs each symbol with its position, for building the symbol-to-index map used by
            /// GetSymbolIndex. If a symbol occurs more than once, which index ends up in the map
            /// depends on how the caller builds that map.
            /// </summary>
            public override global::System.Tuple<string, int> Invoke(int i, MELSALIN.Model.DisplaySymbol x) {
                // Example: for the symbols ["A"; "B"] the pairs are ("A", 0) and ("B", 1). A map
                // built from them makes GetSymbolIndex return 0 for "A", 1 for "B" and 2 for
                // anything else.
                global::System.Tuple<string, int> pair = new global::System.Tuple<string, int>(x.symbol, i);
                return pair;
            }
        }
        /// <summary>
        /// Generic over the item type, so any list whose items yield a string key through getKeyF
        /// can be looked up in the same position map.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeyToIndexFunc<T> : Microsoft.FSharp.Core.FSharpFunc<T, int> {
            public Microsoft.FSharp.Core.FSharpFunc<T, string> getKeyF;
            /// <summary>
            /// F# maps are immutable, so this function keeps the map it was given; a rebuilt map
            /// only takes effect through a new KeyToIndexFunc.
            /// </summary>
            public Microsoft.FSharp.Collections.FSharpMap<string, int> indexMap;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal KeyToIndexFunc(Microsoft.FSharp.Core.FSharpFunc<T, string> getKeyF, Microsoft.FSharp.Collections.FSharpMap<string, int> indexMap) {
                this.getKeyF = getKeyF;
                this.indexMap = indexMap;
            }
            /// <summary>
            /// Extracts the key of an item with getKeyF and returns its list position from
            /// indexMap. Unknown keys get indexMap.Count, as in GetSymbolIndex.
            /// </summary>
            public override int Invoke(T x) {
                // Example: with indexMap {"A"→0, "B"→1}, an item whose key is "B" gives 1 and an
                // item whose key is "Z" gives 2. getKeyF runs once per call.
                return SymbolListHelpers.GetSymbolIndex(this.indexMap, this.getKeyF.Invoke(x));
            }
        }
        /// <summary>
        /// Flattens a whole JSON row into the (string, string) pair shape that GetSymbolValue and
        /// SymbolDisplayFilter read.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToKeyValuesA : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenToKeyValuesA() {
            }
            /// <summary>
            /// The false and "" arguments to FlattenJson are the same here, in JTokenToKeyValuesB
            /// and in SymbolEntriesFromJson, so all three flatten with identical settings. Changing
            /// one alone would make their pairs differ.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> Invoke(Newtonsoft.Json.Linq.JToken x) {
                // Flattens one row of the response into key/value string pairs. The token must be
                // a JObject, otherwise the cast throws.
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> entries = MELSALIN.Model.RestUtil.FlattenJson(false, @"", ((Newtonsoft.Json.Linq.JObject)(x)));
                return entries;
            }
        }
        /// <summary>
        /// Function-value form of GetSymbolValue, so F# code can map rows to their symbols with the
        /// same first-match rule.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExtractSymbolValue : Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExtractSymbolValue() {
            }
            public override string Invoke(global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> x) {
                string symbol = SymbolListHelpers.GetSymbolValue(x);
                return symbol;
            }
        }
        /// <summary>
        /// Row filter combining the "Symbol" lookup with the view model's displayFilter.
        /// DisplayFilterAdapter is the string-level counterpart that skips both the lookup and the
        /// empty check.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SymbolDisplayFilter : Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>, bool> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal SymbolDisplayFilter(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override bool Invoke(global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> item) {
                string symbol = SymbolListHelpers.GetSymbolValue(item);
                // Rows without a "Symbol" entry come back from GetSymbolValue as "" and are
                // dropped here, so displayFilter is only ever asked about a non-empty key.
                if (string.Equals(symbol, "")) {
                    return false;
                }
                else {
                    // Example: a row [("Name", "x"); ("Symbol", "ABC")] is kept exactly when
                    // displayFilter("ABC") returns true.
                    return this.@this.displayFilter(symbol);
                }
            }
        }
        /// <summary>
        /// Key test used by GetSymbolValue. Only Item1 is read, so the pair's value, even a null
        /// one, plays no part.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsSymbolEntry : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, bool> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IsSymbolEntry() {
            }
            public override bool Invoke(global::System.Tuple<string, string> kv) {
                string key = kv.Item1;
                // A null key gives false rather than throwing, because the static string.Equals
                // accepts null arguments.
                return string.Equals(key, "Symbol");
            }
        }
        /// <summary>
        /// Same flattening as JTokenToKeyValuesA, as its own type.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToKeyValuesB : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenToKeyValuesB() {
            }
            public override global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> Invoke(Newtonsoft.Json.Linq.JToken x) {
                // Same flattening as JTokenToKeyValuesA. The token must be a JObject.
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> entries = MELSALIN.Model.RestUtil.FlattenJson(false, @"", ((Newtonsoft.Json.Linq.JObject)(x)));
                return entries;
            }
        }
        /// <summary>
        /// Exposes displayFilter as an F# string -&gt; bool. Unlike SymbolDisplayFilter it does not
        /// screen out "", so an empty symbol does reach displayFilter through this path.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DisplayFilterAdapter : Microsoft.FSharp.Core.FSharpFunc<string, bool> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal DisplayFilterAdapter(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override bool Invoke(string symbol) {
                return this.@this.displayFilter(symbol);
            }
        }
        /// <summary>
        /// Builds a Ticket from a response's securityCategory, symbol and exchange, in that
        /// constructor order. The response's name and display flag are not carried over.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GeneralResponseToTicket : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse, MELSALIN.Model.BaseDef.Ticket> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal GeneralResponseToTicket() {
            }
            public override MELSALIN.Model.BaseDef.Ticket Invoke(MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse x) {
                MELSALIN.Model.BaseDef.Ticket ticket = new MELSALIN.Model.BaseDef.Ticket(x.securityCategory, x.symbol, x.exchange);
                return ticket;
            }
        }
        /// <summary>
        /// Predicate form of isDisplay, for keeping only the responses marked for display.
        /// ResponseToDisplaySymbol carries the same flag into each DisplaySymbol.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ResponseIsFlagged : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse, bool> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ResponseIsFlagged() {
            }
            public override bool Invoke(MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse x) {
                return x.isDisplay;
            }
        }
        /// <summary>
        /// Lets convSAF be passed wherever an F# JToken -&gt; unit callback is expected. The view
        /// model is fixed in the constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConvSAFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal ConvSAFHandler(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
                // Passes each JSON token to convSAF and returns unit.
                this.@this.convSAF(jt);
                return null;
            }
        }
        /// <summary>
        /// A callback for places that require a unit -&gt; unit function but should do nothing. It
        /// holds no state, so one instance can be shared.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnitIdentity : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UnitIdentity() {
            }
            /// <summary>
            /// Ignores its argument and returns unit.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                return null;
            }
        }
        /// <summary>
        /// Copies symbol, symbolName and isDisplay into a DisplaySymbol in that argument order.
        /// DisplayedSymbolOption, DisplaySymbolToName and SymbolMatchPredicate read symbol and
        /// isDisplay back from it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ResponseToDisplaySymbol : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse, MELSALIN.Model.DisplaySymbol> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ResponseToDisplaySymbol() {
            }
            public override MELSALIN.Model.DisplaySymbol Invoke(MELSALIN.Model.GeneralSymbolListUtil.GeneralSymbolResponse x) {
                MELSALIN.Model.DisplaySymbol displaySymbol = new MELSALIN.Model.DisplaySymbol(x.symbol, x.symbolName, x.isDisplay);
                return displaySymbol;
            }
        }
        /// <summary>
        /// Returns the symbol field, the same value SymbolMatchPredicate compares and
        /// IndexedSymbolPairMapper pairs with a position.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DisplaySymbolToName : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.DisplaySymbol, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DisplaySymbolToName() {
            }
            public override string Invoke(MELSALIN.Model.DisplaySymbol x) {
                return x.symbol;
            }
        }
        /// <summary>
        /// Key test used by SymbolEntriesFromJson. Only the exact key "SymbolName" is rejected.
        /// "SymbolNameS" and "symbolname" pass, since the comparison is ordinal and case-sensitive,
        /// and a null key passes too.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsNotSymbolNameEntry : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, bool> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IsNotSymbolNameEntry() {
            }
            public override bool Invoke(global::System.Tuple<string, string> x) {
                string key = x.Item1;
                return !string.Equals(key, "SymbolName");
            }
        }
        /// <summary>
        /// Unlike JTokenToKeyValuesA and B, which flatten the whole row, this flattens only the
        /// row's nested "Symbol" object and then removes its "SymbolName" entries. The filter is
        /// lazy, so the removal happens as the result is enumerated, each time it is enumerated.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SymbolEntriesFromJson : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolEntriesFromJson() {
            }
            public override global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> Invoke(Newtonsoft.Json.Linq.JToken x) {
                // Reads the nested "Symbol" object of each row, flattens it and drops every entry
                // keyed "SymbolName". The cast throws if "Symbol" is present but is not a JSON
                // object.
                global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> entries = Microsoft.FSharp.Collections.SeqModule.Filter<global::System.Tuple<string, string>>((Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, bool>)(new IsNotSymbolNameEntry()), MELSALIN.Model.RestUtil.FlattenJson(false, @"", ((Newtonsoft.Json.Linq.JObject)(x[@"Symbol"]))));
                return entries;
            }
        }
        [global::System.Serializable]
        internal sealed class DisplayedSymbolOption : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.DisplaySymbol, Microsoft.FSharp.Core.FSharpOption<string>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DisplayedSymbolOption() {
            }
            /// <summary>
            /// Maps a displayed symbol to Some of its symbol. A symbol with isDisplay false maps to
            /// null, which is F# None, so a choose-style caller drops it.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpOption<string> Invoke(MELSALIN.Model.DisplaySymbol x) {
                if (x.isDisplay) {
                    // Some wraps x.symbol even when it is null or "", so such entries still count
                    // as displayed.
                    return Microsoft.FSharp.Core.FSharpOption<string>.Some(x.symbol);
                }
                else {
                    return null;
                }
            }
        }
        /// <summary>
        /// Builds its text on demand: _tickets is read at every call, so the description follows
        /// the current ticket list. Distinct uses F# generic equality, so whether two separately
        /// built tickets count once depends on how Ticket defines equality.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TicketListDescriptionA : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, string> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal TicketListDescriptionA(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override string Invoke(Microsoft.FSharp.Core.Unit unit) {
                // Builds a description of the distinct tickets, using the Ticket's ToString and
                // joining them with commas, for example "Ticket=t1,t2". Duplicates are removed in
                // first-seen order. An empty ticket list gives "Ticket=".
                string tickets = string.Join<MELSALIN.Model.BaseDef.Ticket>(@",", Microsoft.FSharp.Collections.SeqModule.Distinct<MELSALIN.Model.BaseDef.Ticket>(this.@this._tickets));
                return @"Ticket=" + tickets;
            }
        }
        /// <summary>
        /// Lets convpF be passed as an F# JToken -&gt; unit callback. The view model is fixed in
        /// the constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConvpFHandlerA : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal ConvpFHandlerA(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
                this.@this.convpF(jt);
                return null;
            }
        }
        /// <summary>
        /// Same description as TicketListDescriptionA, as its own type bound to its own view model.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TicketListDescriptionB : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, string> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal TicketListDescriptionB(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override string Invoke(Microsoft.FSharp.Core.Unit unit) {
                // Same text as TicketListDescriptionA: the distinct tickets, comma-joined, with a
                // "Ticket=" prefix.
                string tickets = string.Join<MELSALIN.Model.BaseDef.Ticket>(@",", Microsoft.FSharp.Collections.SeqModule.Distinct<MELSALIN.Model.BaseDef.Ticket>(this.@this._tickets));
                return @"Ticket=" + tickets;
            }
        }
        /// <summary>
        /// Same convpF adapter as ConvpFHandlerA, as its own type.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConvpFHandlerB : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal ConvpFHandlerB(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
                this.@this.convpF(jt);
                return null;
            }
        }
        /// <summary>
        /// Adapter for convF. The convF and convpF adapters accept the same JToken, so which
        /// converter runs depends only on which adapter the caller was given.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ConvFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.GeneralSymbolListVMBase @this;
            [DebuggerNonUserCode]
            internal ConvFHandler(MELSALIN.Model.GeneralSymbolListVMBase @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
                this.@this.convF(jt);
                return null;
            }
        }
        /// <summary>
        /// Takes the view model and row as one tuple and passes them unchanged to navToChart.
        /// NavToChartHandlerB, C and D do exactly the same.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavToChartHandlerA : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToChartHandlerA() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                // Called with the view model that came in the tuple, not one captured at
                // construction, since this object holds no state.
                MELSALIN.Model.GeneralSymbolListUtil.navToChart<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        /// <summary>
        /// Posts with an IndexSymbolListVM as sender. The sender's static type is postVMsg's first
        /// type argument, which is where this differs from PostVMsgFromSender.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndexSymbolListPostHandler : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.IndexSymbolListVM sender;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IndexSymbolListPostHandler(MELSALIN.Model.IndexSymbolListVM sender) {
                this.sender = sender;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.IndexSymbolListVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class NavToChartHandlerB : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToChartHandlerB() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                MELSALIN.Model.GeneralSymbolListUtil.navToChart<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        /// <summary>
        /// Works in two steps. BuildDetailPrmsA turns the view model and row into six values
        /// through kvToPrms, and navToDetail receives them one by one.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavToDetailHandlerA : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToDetailHandlerA() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> x) {
                global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> prms = SymbolListHelpers.BuildDetailPrmsA(x.Item1, x.Item2);
                // Item1 to Item6 are the view model, a SecT, two strings, an ExchangeCode and one
                // more string, in navToDetail's parameter order. Swapping the two adjacent strings
                // would still compile but pass each in the other's place.
                MELSALIN.Model.ModelCommonUtil.navToDetail<MELSALIN.Model.GeneralSymbolListVMBase>(prms.Item1, prms.Item2, prms.Item3, prms.Item4, prms.Item5, prms.Item6);
                return null;
            }
        }
        /// <summary>
        /// Same two steps as NavToDetailHandlerA, through BuildDetailPrmsB.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavToDetailHandlerB : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToDetailHandlerB() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> x) {
                global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> prms = SymbolListHelpers.BuildDetailPrmsB(x.Item1, x.Item2);
                MELSALIN.Model.ModelCommonUtil.navToDetail<MELSALIN.Model.GeneralSymbolListVMBase>(prms.Item1, prms.Item2, prms.Item3, prms.Item4, prms.Item5, prms.Item6);
                return null;
            }
        }
        /// <summary>
        /// Same tuple shape as the navigation handlers, but hands the view model and row to
        /// pop2Way. Pop2WayHandlerB does the same.
        /// </summary>
        [global::System.Serializable]
        internal sealed class Pop2WayHandlerA : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal Pop2WayHandlerA() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                MELSALIN.Model.GeneralSymbolListUtil.pop2Way<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class Pop2WayHandlerB : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal Pop2WayHandlerB() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                MELSALIN.Model.GeneralSymbolListUtil.pop2Way<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class NavToChartHandlerC : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToChartHandlerC() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                MELSALIN.Model.GeneralSymbolListUtil.navToChart<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        /// <summary>
        /// Same two steps as NavToDetailHandlerA, through BuildDetailPrmsC.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavToDetailHandlerC : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToDetailHandlerC() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> x) {
                global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> prms = SymbolListHelpers.BuildDetailPrmsC(x.Item1, x.Item2);
                MELSALIN.Model.ModelCommonUtil.navToDetail<MELSALIN.Model.GeneralSymbolListVMBase>(prms.Item1, prms.Item2, prms.Item3, prms.Item4, prms.Item5, prms.Item6);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class NavToChartHandlerD : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToChartHandlerD() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> args) {
                MELSALIN.Model.GeneralSymbolListVMBase viewModel = args.Item1;
                MELSALIN.Model.KVOwner kv = args.Item2;
                MELSALIN.Model.GeneralSymbolListUtil.navToChart<MELSALIN.Model.GeneralSymbolListVMBase>(viewModel, kv);
                return null;
            }
        }
        /// <summary>
        /// Same two steps as NavToDetailHandlerA, through BuildDetailPrmsD.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NavToDetailHandlerD : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NavToDetailHandlerD() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.KVOwner> x) {
                global::System.Tuple<MELSALIN.Model.GeneralSymbolListVMBase, MELSALIN.Model.BaseDef.SecT, string, string, MELSALIN.Model.BaseDef.ExchangeCode, string> prms = SymbolListHelpers.BuildDetailPrmsD(x.Item1, x.Item2);
                MELSALIN.Model.ModelCommonUtil.navToDetail<MELSALIN.Model.GeneralSymbolListVMBase>(prms.Item1, prms.Item2, prms.Item3, prms.Item4, prms.Item5, prms.Item6);
                return null;
            }
        }
        /// <summary>
        /// Example: called with 2 and ("Symbol", "ABC") it returns (2, "ABC"). The (int, string)
        /// result has the shape of the indexedKeys entries that CommoditySubjectUpdater searches.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndexedTupleMapper : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::System.Tuple<string, string>, global::System.Tuple<int, string>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IndexedTupleMapper() {
            }
            /// <summary>
            /// Keeps the index and the value of each pair and drops the key.
            /// </summary>
            public override global::System.Tuple<int, string> Invoke(int i, global::System.Tuple<string, string> args) {
                string key = args.Item1;
                string value = args.Item2;
                global::System.Tuple<int, string> result = new global::System.Tuple<int, string>(i, value);
                return result;
            }
        }
        /// <summary>
        /// Example: ("k", "v") becomes (S "k", "v"). The key is kept as is inside the S case, with
        /// no trimming or case change.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChoiceSTypeTupleMapper : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, global::System.Tuple<MELSALIN.Model.ChoiceSType, string>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ChoiceSTypeTupleMapper() {
            }
            public override global::System.Tuple<MELSALIN.Model.ChoiceSType, string> Invoke(global::System.Tuple<string, string> args) {
                string key = args.Item1;
                string value = args.Item2;
                // Wraps the key in the S case of ChoiceSType and keeps the value unchanged.
                global::System.Tuple<MELSALIN.Model.ChoiceSType, string> result = new global::System.Tuple<MELSALIN.Model.ChoiceSType, string>(MELSALIN.Model.ChoiceSType.NewS(key), value);
                return result;
            }
        }
        /// <summary>
        /// With Excluded set to User.OpenUser this gives the same true or false that
        /// UserChangedHandler computes for canUse.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UserNotEqualPredicate : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.User Excluded;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UserNotEqualPredicate(MELSALIN.Model.User excluded) {
                this.Excluded = excluded;
            }
            /// <summary>
            /// Uses F# structural equality, so any user equal to Excluded gives false, not just the
            /// same instance.
            /// </summary>
            public override bool Invoke(MELSALIN.Model.User y) {
                // Excluded is the receiver of Equals, so it must not be null when Invoke runs.
                bool equal = this.Excluded.Equals(y, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
                return !equal;
            }
        }
        /// <summary>
        /// Unlike UserChangedHandler, this only sets the flag: it neither resets LoadingVM nor
        /// starts a request.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UserCanUseSetter : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, Microsoft.FSharp.Core.Unit>
     {
            public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanUse;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool> func1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UserCanUseSetter(Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanUse, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, bool> func1) {
                this.setCanUse = setCanUse;
                this.func1 = func1;
            }
            /// <summary>
            /// Passes the predicate's result straight to setCanUse, each time a user is received.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.User x) {
                // func1 runs first. The unit that setCanUse returns is passed back as this call's
                // result.
                return this.setCanUse.Invoke(this.func1.Invoke(x));
            }
        }
        /// <summary>
        /// Same behaviour as MainThreadInvokerA, as its own type.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MainThreadInvokerB : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MainThreadInvokerB() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> f) {
                // Queues f to run on the main thread and returns without waiting for it.
                MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }
        /// <summary>
        /// No check for a missing key is made here, so every second element passed in must already
        /// be a key of _keyToVMInfoMap.
        /// </summary>
        [global::System.Serializable]
        internal sealed class VMInfoLookup : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<string, string>, MELSALIN.Model.VMInfo> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal VMInfoLookup() {
            }
            /// <summary>
            /// Looks up the VMInfo by the second element of the pair. The first element is not
            /// used.
            /// </summary>
            public override MELSALIN.Model.VMInfo Invoke(global::System.Tuple<string, string> key) {
                string vmKey = key.Item2;
                MELSALIN.Model.VMInfo info = MELSALIN.Model.VMInfoUtil._keyToVMInfoMap[vmKey];
                return info;
            }
        }
        /// <summary>
        /// Add part of an F# event over a ViewContainerVM's OnVMChanged. ViewVMChangedUnsubscriber
        /// and VMChangedHandlerFactory supply the remove and handler parts.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ViewVMChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ViewContainerVM eventTarget;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewVMChangedSubscriber(MELSALIN.Model.ViewContainerVM eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase> eventDelegate) {
                // Paired with ViewVMChangedUnsubscriber. Both must wrap the same container so that
                // removing a handler detaches what was added.
                this.eventTarget.OnVMChanged += eventDelegate;
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class ViewVMChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.ViewContainerVM eventTarget;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewVMChangedUnsubscriber(MELSALIN.Model.ViewContainerVM eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase> eventDelegate) {
                // Removal matches by delegate equality, so it must be given the same delegate
                // instance that was added.
                this.eventTarget.OnVMChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Holds the curried callback so a delegate can point at its Invoke method.
        /// VMChangedHandlerFactory creates one dispatcher for each handler it makes.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class VMChangedDispatcher
        {
            /// <summary>
            /// Called with the sender first and the changed view model second.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, Microsoft.FSharp.Core.Unit>> callback;
            public VMChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// Adapts a curried F# callback to the (sender, args) delegate shape. InvokeFast
            /// applies both arguments in one call.
            /// </summary>
            internal void Invoke(object sender, MELSALIN.Model.Core.ViewModelBase args) {
                Microsoft.FSharp.Core.FSharpFunc<object, MELSALIN.Model.Core.ViewModelBase>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
            }
        }
        /// <summary>
        /// A new dispatcher is created per call, so two calls with the same callback give two
        /// unequal delegates. ViewVMChangedUnsubscriber must therefore receive the delegate this
        /// call returned.
        /// </summary>
        [global::System.Serializable]
        internal sealed class VMChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal VMChangedHandlerFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, Microsoft.FSharp.Core.Unit>> callback) {
                // The delegate targets the dispatcher's Invoke, whose (object, ViewModelBase)
                // parameters match the handler's sender and argument.
                Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase> handler = new Microsoft.FSharp.Control.FSharpHandler<MELSALIN.Model.Core.ViewModelBase>((new VMChangedDispatcher(callback)).Invoke);
                return handler;
            }
        }
        /// <summary>
        /// The container is given in the constructor, but _contVMSub.Value and its CurrentIndex are
        /// read at every call. Each test therefore sees the container's index as it is at that
        /// moment.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndexMatchesCurrentPredicate : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, bool> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolContainerVM @this;

            internal IndexMatchesCurrentPredicate(MELSALIN.Model.SymbolContainerVM @this)
            {
                this.@this = @this;
            }
            public override bool Invoke(global::System.Tuple<int, string> args) {
                int index = args.Item1;
                string key = args.Item2;
                // The key part of the tuple is ignored. Only the index is compared with the
                // current index of _contVMSub.
                return index == this.@this._contVMSub.Value.CurrentIndex;
            }
        }
        /// <summary>
        /// Publishes the key that belongs to the container's current index. All four fields are
        /// public and no constructor sets them, so the creator must fill them in before the first
        /// view model change arrives.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CommoditySubjectUpdater : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolContainerVM @this;
            public string initVmkey;
            /// <summary>
            /// Each entry pairs a container index with the key to publish for it. Example: with
            /// [(0, "a"); (1, "b")] and CurrentIndex 1, "b" is published; with CurrentIndex 5,
            /// initVmkey is.
            /// </summary>
            public Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<int, string>> indexedKeys;
            public MELSALIN.Common.CommonUtil.Subject<string> _commodity;
            /// <summary>
            /// Pushes a key into the commodity subject whenever the contained view model changes.
            /// The key is the one whose index equals the container's current index. If no index
            /// matches, initVmkey is used. If several match, ListModule.TryFind returns the first.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.Core.ViewModelBase viewModel) {
                MELSALIN.Common.CommonUtil.Subject<string> commodity = this._commodity;
                // A new predicate is built for each change, so the container's current index is
                // read again each time.
                Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, string>> found = Microsoft.FSharp.Collections.ListModule.TryFind<global::System.Tuple<int, string>>((Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, string>, bool>)(new IndexMatchesCurrentPredicate(this.@this)), this.indexedKeys);
                string key;
                if ((object)found == null) {
                    key = this.initVmkey;
                }
                else {
                    Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<int, string>> entry = found;
                    // Item2 of the first matching entry is the key; its Item1 equals the current
                    // index, by the predicate's test.
                    key = entry.Value.Item2;
                }
                // Setting Value on the subject notifies its listeners, including any
                // ContVMChangeHandler that ChangeTo feeds back into the container.
                commodity.Value = key;
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class ContVMChangeHandler : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SymbolContainerVM @this;
            public override Microsoft.FSharp.Core.Unit Invoke(string key) {
                // Switches the contained view model to the given key. Together with
                // CommoditySubjectUpdater, this keeps the commodity subject and the container's
                // current view model pointing at the same key.
                this.@this._contVMSub.Value.ChangeTo(key);
                return null;
            }
        }
        /// <summary>
        /// Add part of an F# event over the commodity Subject&lt;string&gt;.
        /// CommodityChangedUnsubscriber and StringHandlerFactory supply the remove and handler
        /// parts.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CommodityChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<string>, Microsoft.FSharp.Core.Unit> {
            public MELSALIN.Common.CommonUtil.Subject<string> _commodity;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CommodityChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<string> _commodity) {
                this._commodity = _commodity;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<string> eventDelegate) {
                // Paired with CommodityChangedUnsubscriber, on the same subject.
                this._commodity.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removal works only for the delegate instance that was added, which is the one
        /// StringHandlerFactory returned.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CommodityChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<string>, Microsoft.FSharp.Core.Unit> {
            public MELSALIN.Common.CommonUtil.Subject<string> _commodity;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CommodityChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<string> _commodity) {
                this._commodity = _commodity;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<string> eventDelegate) {
                this._commodity.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same role as VMChangedDispatcher, for string payloads: it keeps the curried callback so
        /// a delegate can point at its Invoke.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class StringDispatcher
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>> callback;
            public StringDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// Adapts a curried F# callback to the (sender, string) delegate shape.
            /// </summary>
            internal void Invoke(object sender, string args) {
                Microsoft.FSharp.Core.FSharpFunc<object, string>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
            }
        }
        /// <summary>
        /// Creates a new dispatcher per call, as VMChangedHandlerFactory does, so the delegate
        /// passed to the unsubscriber must be the one returned here.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StringHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<string>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StringHandlerFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpHandler<string> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>> callback) {
                Microsoft.FSharp.Control.FSharpHandler<string> handler = new Microsoft.FSharp.Control.FSharpHandler<string>((new StringDispatcher(callback)).Invoke);
                return handler;
            }
        }
        /// <summary>
        /// Calls OnActivate on whichever container it is given; ViewContainerDeactivator makes the
        /// matching OnDeactivate call. Neither holds state.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ViewContainerActivator : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewContainerVM, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewContainerActivator() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewContainerVM vm) {
                vm.OnActivate();
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class ViewContainerDeactivator : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewContainerVM, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewContainerDeactivator() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewContainerVM vm) {
                vm.OnDeactivate();
                return null;
            }
        }
        /// <summary>
        /// ViewMessage poster with a CommoditySelectVM as sender. The push actions below take any
        /// FSharpFunc&lt;ViewMessage, Unit&gt; as postVMsg, which is the shape of this forwarder.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CommoditySelectMessageForwarder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.CommoditySelectVM sender;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CommoditySelectMessageForwarder(MELSALIN.Model.CommoditySelectVM sender) {
                this.sender = sender;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.CommoditySelectVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }
        /// <summary>
        /// Command-style action: the object parameter plays no part, and the result of postVMsg, F#
        /// unit, is returned.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FutureList2WayPushAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FutureList2WayPushAction(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg) {
                this.postVMsg = postVMsg;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
                // A new FutureList2WayViewModel is created on each invocation, so every push shows
                // a fresh screen.
                return this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(new MELSALIN.Model.FutureList2WayViewModel()));
            }
        }
        /// <summary>
        /// Same pattern as FutureList2WayPushAction, with its own view model type.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ForexList2WayPushAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ForexList2WayPushAction(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg) {
                this.postVMsg = postVMsg;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
                // A new ForexSymbolList2WayVM is created on each invocation.
                return this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(new MELSALIN.Model.ForexSymbolList2WayVM()));
            }
        }
        /// <summary>
        /// Same pattern as FutureList2WayPushAction, with its own view model type.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CFDList2WayPushAction : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CFDList2WayPushAction(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg) {
                this.postVMsg = postVMsg;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
                // A new CFDSymbolList2WayVM is created on each invocation.
                return this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(new MELSALIN.Model.CFDSymbolList2WayVM()));
            }
        }
        /// <summary>
        /// ViewMessage poster with a SettlementSymbolListVM as sender, fixed in the constructor.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SettlementMessageForwarder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM sender;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SettlementMessageForwarder(MELSALIN.Model.SettlementSymbolListVM sender) {
                this.sender = sender;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SettlementSymbolListVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class SettlementCanRegisterGetter : Microsoft.FSharp.Core.FSharpFunc<object, bool> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;
            public override bool Invoke(object parameter) {
                // Reads the current value of the subject each time the command asks, so the
                // command's availability follows _canRegistSub.
                return this.@this._canRegistSub.Value;
            }
        }
        /// <summary>
        /// Converts one result row with the view model's kvToSSRO. SearchResultSelectorPopup uses
        /// it inside a lazy map, so it runs when the popup's list is enumerated.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KvToSearchResultMapper : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KVOwner, MELSALIN.Model.SymbolSearchResultObject> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;

            internal KvToSearchResultMapper(MELSALIN.Model.SettlementSymbolListVM @this)
            {
                this.@this = @this;
            }
            public override MELSALIN.Model.SymbolSearchResultObject Invoke(MELSALIN.Model.KVOwner kv) {
                return this.@this.kvToSSRO(kv);
            }
        }
        [global::System.Serializable]
        internal sealed class SearchResultSelectorPopup : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
                Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> post = this.postVMsg;
                // ResultList is reached through the view model's self reference, and CheckThis
                // throws if that reference is still unset.
                global::System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KVOwner> results = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.SettlementSymbolListVM>(this.@this.@this.contents).ResultList;
                // The mapping to SymbolSearchResultObject is lazy: kvToSSRO runs when the popup
                // enumerates the sequence, not here, and it reads ResultList as it is at that
                // point.
                return post.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsPopup(new MELSALIN.Model.SymbolSearchResultSelectorViewModel(Microsoft.FSharp.Collections.SeqModule.Map<MELSALIN.Model.KVOwner, MELSALIN.Model.SymbolSearchResultObject>((Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KVOwner, MELSALIN.Model.SymbolSearchResultObject>)(new KvToSearchResultMapper(this.@this)), (global::System.Collections.Generic.IEnumerable<MELSALIN.Model.KVOwner>)results))));
            }
        }
        /// <summary>
        /// Both fields are set in the constructor. The same _balloonTextVM instance is shown on
        /// every invocation, and the parameter plays no part.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BalloonOverwrapPush : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
            public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
            public MELSALIN.Model.ModelCommonUtil.BalloonTextVM _balloonTextVM;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BalloonOverwrapPush(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg, MELSALIN.Model.ModelCommonUtil.BalloonTextVM _balloonTextVM) {
                this.postVMsg = postVMsg;
                this._balloonTextVM = _balloonTextVM;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
                // Shows the balloon text view model over the current view, with a new
                // BottomOverwrapVM created on each invocation.
                return this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMOverwrapWithCurrentV(this._balloonTextVM, new MELSALIN.Model.BottomOverwrapVM()));
            }
        }
        [global::System.Serializable]
        internal sealed class JsonValueToStringA : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringA() {
            }
            /// <summary>
            /// Turns a JSON value into text for a SymbolItem field. A null token gives "". A JValue
            /// is IFormattable and is formatted with the invariant culture, so 1.5 stays "1.5"
            /// whatever the device locale is. Other tokens, such as an object or an array, fall
            /// back to ToString, which gives their JSON text.
            /// </summary>
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                // This is a reference check. A JSON null inside a document is a JValue, not a null
                // reference, so it goes on to the IFormattable branch rather than returning ""
                // here.
                if (boxed != null) {
                    // The as-cast yields null for tokens that do not implement IFormattable, which
                    // selects the ToString branch below.
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        // A null format string selects the value's default format. Only the
                        // culture is fixed here.
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        // Reached for tokens that are not IFormattable, such as JObject and
                        // JArray; their ToString gives indented JSON text.
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA. The SymbolItem chain uses a separate converter
        /// type per field: B for SymbolCode, C SymbolName, D SymbolNameS, E AnnounceDate, F
        /// Exchange, G ExchangeName, H JSecCodeName and I Star.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringB : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringB() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the SymbolName field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringC : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringC() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the SymbolNameS field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringD : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringD() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the AnnounceDate field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringE : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringE() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the Exchange field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringF : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringF() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the ExchangeName field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringG : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringG() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the JSecCodeName field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringH : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringH() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        /// <summary>
        /// Converter for the SecurityType field. Unlike the string converters it has no null
        /// branch, and a JSON null also makes the int conversion throw, since int cannot hold null.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JTokenToSecT : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, MELSALIN.Model.BaseDef.SecT> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JTokenToSecT() {
            }
            public override MELSALIN.Model.BaseDef.SecT Invoke(Newtonsoft.Json.Linq.JToken x) {
                // The explicit int conversion of a JToken throws if the value cannot be turned
                // into an integer. The enum cast that follows does no range check, so a number
                // with no named SecT member still becomes a SecT value.
                MELSALIN.Model.BaseDef.SecT securityType = (MELSALIN.Model.BaseDef.SecT)((int)(x));
                return securityType;
            }
        }
        /// <summary>
        /// Same conversion as JsonValueToStringA, used for the Star field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JsonValueToStringI : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JsonValueToStringI() {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
                object boxed = value;
                if (boxed != null) {
                    global::System.IFormattable asFormattable = boxed as global::System.IFormattable;
                    global::System.IFormattable formattable;
                    if ((object)asFormattable != null) {
                        formattable = asFormattable;
                        return formattable.ToString(((string)(null)), ((global::System.IFormatProvider)(global::System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else {
                        object other = boxed;
                        return other.ToString();
                    }
                }
                else {
                    return "";
                }
            }
        }
        [global::System.Serializable]
        internal sealed class SymbolItemBuilder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            /// <summary>
            /// The argument SymbolCodeBinder was invoked with. It is passed through every binder
            /// unchanged and becomes SymbolItem's first constructor argument.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string announceDate;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchange;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchangeName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string jSecCodeName;
            /// <summary>
            /// The only non-string value the chain carries; it comes from JTokenToSecT through
            /// StarFieldBinder.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.BaseDef.SecT securityType;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolItemBuilder(string firstValue, string symbolCode, string symbolName, string symbolNameS, string announceDate, string exchange, string exchangeName, string jSecCodeName, MELSALIN.Model.BaseDef.SecT securityType) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
                this.announceDate = announceDate;
                this.exchange = exchange;
                this.exchangeName = exchangeName;
                this.jSecCodeName = jSecCodeName;
                this.securityType = securityType;
            }
            /// <summary>
            /// Last step of the SymbolItem parser chain. It receives the "Star" value and wraps a
            /// fully built SymbolItem in a parser that succeeds without reading further. The
            /// constructor argument order must match SymbolItem's parameters: the fields are all
            /// strings except securityType, so a swap among them would still compile but fill the
            /// wrong fields.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string star) {
                // SymbolItem receives ten values: the nine captured ones, firstValue first and the
                // rest in the order they were read, then star last.
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Return<MELSALIN.Model.SymbolItem>(new MELSALIN.Model.SymbolItem(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, this.announceDate, this.exchange, this.exchangeName, this.jSecCodeName, this.securityType, star));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and the seven strings read so far, and receives the SecT read for
        /// SecurityType; it reads Star, the last field.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StarFieldBinder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string announceDate;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchange;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchangeName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string jSecCodeName;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StarFieldBinder(string firstValue, string symbolCode, string symbolName, string symbolNameS, string announceDate, string exchange, string exchangeName, string jSecCodeName) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
                this.announceDate = announceDate;
                this.exchange = exchange;
                this.exchangeName = exchangeName;
                this.jSecCodeName = jSecCodeName;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(MELSALIN.Model.BaseDef.SecT securityType) {
                // Star is the last field read. Its value goes straight to SymbolItemBuilder,
                // together with the security type passed in here.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"Star", new JsonValueToStringI());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new SymbolItemBuilder(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, this.announceDate, this.exchange, this.exchangeName, this.jSecCodeName, securityType));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and six values read so far. Its argument is the JSecCodeName value,
        /// which it passes on to StarFieldBinder with them.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SecurityTypeBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string announceDate;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchange;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchangeName;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SecurityTypeBinder(string firstValue, string symbolCode, string symbolName, string symbolNameS, string announceDate, string exchange, string exchangeName) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
                this.announceDate = announceDate;
                this.exchange = exchange;
                this.exchangeName = exchangeName;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string jSecCodeName) {
                // SecurityType is the only non-string field in the chain. It goes through
                // JTokenToSecT, not a JsonValueToString converter.
                var field = MELSALIN.Model.JsonParseUtil.atAs<MELSALIN.Model.BaseDef.SecT>(@"SecurityType", new JTokenToSecT());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.SymbolItem>(field, new StarFieldBinder(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, this.announceDate, this.exchange, this.exchangeName, jSecCodeName));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and five values read so far. Its argument is the ExchangeName value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class JSecCodeNameBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string announceDate;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string exchange;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal JSecCodeNameBinder(string firstValue, string symbolCode, string symbolName, string symbolNameS, string announceDate, string exchange) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
                this.announceDate = announceDate;
                this.exchange = exchange;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string exchangeName) {
                // The value read here becomes the argument of SecurityTypeBinder.Invoke, while
                // this method's argument is carried on as exchangeName.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"JSecCodeName", new JsonValueToStringH());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new SecurityTypeBinder(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, this.announceDate, this.exchange, exchangeName));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and four values read so far. Its argument is the Exchange value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeNameBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string announceDate;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExchangeNameBinder(string firstValue, string symbolCode, string symbolName, string symbolNameS, string announceDate) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
                this.announceDate = announceDate;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string exchange) {
                // The value read here becomes the argument of JSecCodeNameBinder.Invoke, while
                // this method's argument is carried on as exchange.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"ExchangeName", new JsonValueToStringG());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new JSecCodeNameBinder(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, this.announceDate, exchange));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and three values read so far. Its argument is the AnnounceDate value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ExchangeBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolNameS;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExchangeBinder(string firstValue, string symbolCode, string symbolName, string symbolNameS) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
                this.symbolNameS = symbolNameS;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string announceDate) {
                // The value read here becomes the argument of ExchangeNameBinder.Invoke, while
                // this method's argument is carried on as announceDate.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"Exchange", new JsonValueToStringF());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new ExchangeNameBinder(this.firstValue, this.symbolCode, this.symbolName, this.symbolNameS, announceDate));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and two values read so far. Its argument is the SymbolNameS value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AnnounceDateBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolName;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AnnounceDateBinder(string firstValue, string symbolCode, string symbolName) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
                this.symbolName = symbolName;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string symbolNameS) {
                // The value read here becomes the argument of ExchangeBinder.Invoke, while this
                // method's argument is carried on as symbolNameS.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"AnnounceDate", new JsonValueToStringE());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new ExchangeBinder(this.firstValue, this.symbolCode, this.symbolName, symbolNameS));
                return parser;
            }
        }
        /// <summary>
        /// Holds firstValue and the SymbolCode value. Its argument is the SymbolName value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SymbolNameSBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string symbolCode;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolNameSBinder(string firstValue, string symbolCode) {
                this.firstValue = firstValue;
                this.symbolCode = symbolCode;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string symbolName) {
                // The value read here becomes the argument of AnnounceDateBinder.Invoke, while
                // this method's argument is carried on as symbolName.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"SymbolNameS", new JsonValueToStringD());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new AnnounceDateBinder(this.firstValue, this.symbolCode, symbolName));
                return parser;
            }
        }
        /// <summary>
        /// Holds only firstValue. Its argument is the SymbolCode value, the first field the chain
        /// reads.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SymbolNameBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public string firstValue;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolNameBinder(string firstValue) {
                this.firstValue = firstValue;
            }
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string symbolCode) {
                // The value read here reaches SymbolNameSBinder.Invoke, while this method's
                // argument is carried on as symbolCode.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"SymbolName", new JsonValueToStringC());
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new SymbolNameSBinder(this.firstValue, symbolCode));
                return parser;
            }
        }
        [global::System.Serializable]
        internal sealed class SymbolCodeBinder : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolCodeBinder() {
            }
            /// <summary>
            /// Start of a chain of binders that reads fields one by one, in a fixed order:
            /// SymbolCode, SymbolName, SymbolNameS, AnnounceDate, Exchange, ExchangeName,
            /// JSecCodeName, SecurityType, Star. Each binder's Invoke argument is the value
            /// produced by the step before it, and each step adds that value to the captured fields
            /// it passes on. Inserting or reordering a field means changing every binder after that
            /// point and the SymbolItemBuilder argument list.
            /// </summary>
            public override MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> Invoke(string firstValue) {
                // The value read here reaches SymbolNameBinder.Invoke as its argument, while this
                // method's own argument travels on as firstValue.
                var field = MELSALIN.Model.JsonParseUtil.atAs<string>(@"SymbolCode", new JsonValueToStringB());
                // Example: for a row whose SymbolCode is "A1", SymbolNameBinder.Invoke receives
                // "A1", and it ends up as SymbolItem's second argument, right after firstValue.
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = MELSALIN.Model.JsonParseUtil.jparser.Bind<string, MELSALIN.Model.SymbolItem>(field, new SymbolNameBinder(firstValue));
                return parser;
            }
        }
        /// <summary>
        /// Reload is reached through the view model's self reference, and CheckThis throws if the
        /// view model's construction has not finished when a change arrives.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SettlementReloadHandler : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;

            internal SettlementReloadHandler(MELSALIN.Model.SettlementSymbolListVM @this)
            {
                this.@this = @this;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<int, bool> change) {
                // The change value is not used. Any change to the subject causes a full Reload.
                MELSALIN.Model.KVVM kvvm = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.SettlementSymbolListVM>(this.@this.@this.contents);
                kvvm.Reload();
                return null;
            }
        }
        /// <summary>
        /// Add part of the F# event OPTBtnBinder builds over an (int, bool) subject.
        /// ChangedUnsubscriber and ChangedHandlerFactory supply the remove and handler parts.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>> eventTarget;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>> eventDelegate) {
                // Paired with ChangedUnsubscriber. Both must wrap the same subject.
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes only the delegate instance that was added, which is the one
        /// ChangedHandlerFactory returned.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>> eventTarget;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>> eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>> eventDelegate) {
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same role as VMChangedDispatcher, for (int, bool) payloads.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ChangedDispatcher {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit>> callback;
            public ChangedDispatcher(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            /// <summary>
            /// Adapts a curried F# callback to the (sender, (int, bool)) delegate shape.
            /// </summary>
            internal void Invoke(object sender, global::System.Tuple<int, bool> args) {
                Microsoft.FSharp.Core.FSharpFunc<object, global::System.Tuple<int, bool>>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, args);
            }
        }
        /// <summary>
        /// Third argument of the CreateEvent call in OPTBtnBinder. It makes a new dispatcher per
        /// call, so each handler it creates is a distinct delegate.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChangedHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ChangedHandlerFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit>> callback) {
                Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>> handler = new Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>((new ChangedDispatcher(callback)).Invoke);
                return handler;
            }
        }
        [global::System.Serializable]
        internal sealed class OPTBtnBinder : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM>, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;
            /// <summary>
            /// Subscribes a reload of the settlement list to every Changed event of the subject in
            /// x.Item1. The subscription returned by AddToObservable is not kept here, so it is not
            /// removed by this code. The OPTBtnVM in x.Item2 is not used.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM> x) {
                // A new reload handler is made for each binding, so binding several subjects gives
                // each its own subscription, and a change to any of them reloads the list.
                Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit> reload = new SettlementReloadHandler(this.@this);
                MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>> subject = x.Item1;
                // CreateEvent needs the add and remove functions to target the same subject, so
                // both are built from that subject. The factory adapts the curried callback to the
                // (sender, args) delegate the event expects.
                Microsoft.FSharp.Control.CommonExtensions.AddToObservable<global::System.Tuple<int, bool>>((System.IObservable<global::System.Tuple<int, bool>>)Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>, global::System.Tuple<int, bool>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>, Microsoft.FSharp.Core.Unit>)(new ChangedSubscriber(subject)), (Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>, Microsoft.FSharp.Core.Unit>)(new ChangedUnsubscriber(subject)), (Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, bool>, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, bool>>>)(new ChangedHandlerFactory())), reload);
                return null;
            }
        }
        [global::System.Serializable]
        internal sealed class SymbolListAppender : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;
            /// <summary>
            /// Only jarr.Count is read here, to recognise the last index; the element itself comes
            /// in as jo.
            /// </summary>
            public Newtonsoft.Json.Linq.JArray jarr;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SymbolListAppender(MELSALIN.Model.SettlementSymbolListVM @this, Newtonsoft.Json.Linq.JArray jarr) {
                this.@this = @this;
                this.jarr = jarr;
            }
            /// <summary>
            /// Parses one element of jarr into a SymbolItem and appends it to _symbolList, in array
            /// order. Only the final element, where idx + 1 equals jarr.Count, also calls
            /// setLastSymbol with its symbol. For example, with 3 elements only idx 2 does. An
            /// empty array never reaches this code, so setLastSymbol is not called for it.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(int idx, Newtonsoft.Json.Linq.JToken jo) {
                // symbolParser is read from the view model at each call, not captured when this
                // appender is built.
                MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.SymbolItem> parser = this.@this.symbolParser;
                // The parse runs before the add, so an element that fails to parse leaves
                // _symbolList without it. For the last element, setLastSymbol is then also
                // skipped.
                MELSALIN.Model.SymbolItem item = MELSALIN.Model.JsonParseUtil.parse<MELSALIN.Model.SymbolItem>(parser, jo);
                // Items are appended one at a time, so _symbolList keeps array order only if the
                // caller goes through jarr in order.
                this.@this._symbolList.Add(item);
                // idx must be the element's position in this same jarr, as an indexed iteration
                // over jarr gives it, for this last-element test to hold.
                if (this.jarr.Count == idx + 1) {
                    return this.@this.setLastSymbol.Invoke(item.symbol);
                }
                else {
                    return null;
                }
            }
        }
        /// <summary>
        /// Example: if the subject currently holds (3, true), the text is "3". The value is read at
        /// every call, so the text follows the latest subject value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OPTBtnValueText : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM>, string> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OPTBtnValueText() {
            }
            /// <summary>
            /// Shows the int part of the subject's current value, converted with ToString under the
            /// current culture.
            /// </summary>
            public override string Invoke(global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM> x) {
                int value = x.Item1.Value.Item1;
                return value.ToString();
            }
        }
        /// <summary>
        /// Example: a current value of (3, true) gives true. The value is read at every call.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OPTBtnFlagGetter : Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM>, bool> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OPTBtnFlagGetter() {
            }
            /// <summary>
            /// Returns the bool part of the subject's current value.
            /// </summary>
            public override bool Invoke(global::System.Tuple<MELSALIN.Common.CommonUtil.Subject<global::System.Tuple<int, bool>>, MELSALIN.Model.ModelCommonUtil.OPTBtnVM> x) {
                return x.Item1.Value.Item2;
            }
        }
        /// <summary>
        /// Innermost of three wrappers: it forwards the last int to Inner and returns Inner's
        /// string unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CurriedIntToStringWrapper : Microsoft.FSharp.Core.FSharpFunc<int, string> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<int, string> Inner;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurriedIntToStringWrapper(Microsoft.FSharp.Core.FSharpFunc<int, string> inner) {
                this.Inner = inner;
            }
            public override string Invoke(int value) {
                return this.Inner.Invoke(value);
            }
        }
        [global::System.Serializable]
        internal sealed class CurriedIntWrapper : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> Inner;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurriedIntWrapper(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> inner) {
                this.Inner = inner;
            }
            /// <summary>
            /// Applies the first int argument, then wraps the resulting function so that the next
            /// argument is also forwarded unchanged.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<int, string> Invoke(int value) {
                Microsoft.FSharp.Core.FSharpFunc<int, string> next = this.Inner.Invoke(value);
                return new CurriedIntToStringWrapper(next);
            }
        }
        /// <summary>
        /// Example: wrapping f and applying "s", then 1, then 2 calls f with "s", its result with 1
        /// and that result with 2. It returns the same string f "s" 1 2 would give; only the
        /// function objects in between differ.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CurriedStringWrapper : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> Inner;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CurriedStringWrapper(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> inner) {
                this.Inner = inner;
            }
            /// <summary>
            /// Applies the string argument, then wraps the rest so that each later int argument is
            /// forwarded one at a time.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> Invoke(string value) {
                Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> next = this.Inner.Invoke(value);
                return new CurriedIntWrapper(next);
            }
        }
        [global::System.Serializable]
        internal sealed class SettlementConvFHandler : Microsoft.FSharp.Core.FSharpFunc<Newtonsoft.Json.Linq.JToken, Microsoft.FSharp.Core.Unit> {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public MELSALIN.Model.SettlementSymbolListVM @this;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SettlementConvFHandler(MELSALIN.Model.SettlementSymbolListVM @this) {
                this.@this = @this;
            }
            /// <summary>
            /// Passes each JSON token to the settlement view model's convF and returns unit.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
                this.@this.convF(jt);
                return null;
            }
        }
    }
}
