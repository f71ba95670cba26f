/*
 * Provides the small F# function objects that the option-chain, option-detail, option-list and
 * symbol-selector view models use as callbacks, filters, mappers and JSON parsers. Option rows
 * arrive as JTokens and are split by their PutOrCall value. A put row and a call row can be
 * flattened into PUT_ and CALL_ prefixed key/value pairs, and a few shared keys are then looked up
 * by substring. The symbol-list parser is a bind chain that reads Name, DeliveryYear,
 * DeliveryMonth and YearMonth in turn and builds an OPSymbol, which the selector groups by
 * security type and name. Many of these objects hold a view model and call its members, so they
 * act on that view model's state rather than their own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Items;
using Symboltype = MELSALIN.Model.BaseDef.ExchangeCode;
using SecTtype = MELSALIN.Model.BaseDef.SecT;

namespace Trading.Orders
{
    internal static partial class OptionChainUtil
    {
        /// <summary>
        /// Returns a function that turns a flattened row into one pair per requested key, in the
        /// order of keys. Each value comes from the first row pair whose key contains the requested
        /// key as a substring, or is "" when none does. For example, keys ["ATMFlag"] over
        /// [("PUT_ATMFlag","1")] gives [("ATMFlag","1")].
        /// </summary>
        internal static FSharpFunc<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>>
            MakeDataMapper(IEnumerable<string> keys)
        {
            return new MapKeysToValues(keys);
        }

        /// <summary>
        /// Turns a token into display text using the invariant culture for formattable values, so a
        /// numeric JValue such as 1.5 becomes "1.5" whatever the current culture. A token that is
        /// not IFormattable, such as a JObject, falls back to its own ToString, which is its JSON
        /// text.
        /// </summary>
        internal static string JTokenToString(JToken value)
        {
            object obj = value;
            if (obj != null)
            {
                // JValue implements IFormattable, so scalar tokens take this branch and containers
                // do not.
                IFormattable formattable = obj as IFormattable;
                if (formattable != null)
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                return obj.ToString();
            }

            // A null token gives an empty string rather than throwing, so callers such as
            // TokenToSecT always receive a string.
            return "";
        }

        /// <summary>
        /// Sends a view message to GlobalDef.postVMsg with the captured detail view model as its
        /// sender.
        /// </summary>
        [Serializable]
        internal sealed class DetailPostMessage : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewDetailViewModel sender;

            [DebuggerNonUserCode]
            internal DetailPostMessage(OPViewDetailViewModel sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                // Null is how F# represents the unit value, so returning it means the call had no
                // result; every unit-returning Invoke in this file does the same.
                return null;
            }
        }

        /// <summary>
        /// Ignores its unit argument and asks the captured detail view model to request its symbol
        /// detail again.
        /// </summary>
        [Serializable]
        internal sealed class DetailRequest : FSharpFunc<Unit, Unit>
        {
            internal DetailRequest(OPViewDetailViewModel @this)
            {
                this.@this = @this;
            }
            public OPViewDetailViewModel @this;

            public override Unit Invoke(Unit a)
            {
                @this.RequestSymbolDetail();
                return null;
            }
        }

        /// <summary>
        /// Passes a received token to the detail view model's convF handler.
        /// </summary>
        [Serializable]
        internal sealed class DetailConvertFirst : FSharpFunc<JToken, Unit>
        {
            internal DetailConvertFirst(OPViewDetailViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewDetailViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Passes a received token to the detail view model's convpF handler; it differs from
        /// DetailConvertFirst only in the handler it calls.
        /// </summary>
        [Serializable]
        internal sealed class DetailConvertPrevious : FSharpFunc<JToken, Unit>
        {
            internal DetailConvertPrevious(OPViewDetailViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewDetailViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convpF(jt);
                return null;
            }
        }

        /// <summary>
        /// Same forwarding as DetailPostMessage, but the sender can be any object.
        /// </summary>
        [Serializable]
        internal sealed class ObjectPostMessage : FSharpFunc<ViewMessage, Unit>
        {
            public object sender;

            [DebuggerNonUserCode]
            internal ObjectPostMessage(object sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// A function that takes unit and does nothing, for callers that need a callback of type
        /// unit to unit.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnit : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpUnit()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class ToggleStrikePriceOrder : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            public override Unit Invoke(Unit unitVar0)
            {
                // Only the exact text "ASC" becomes "DESC"; any other value, null included,
                // becomes "ASC", so the field settles on one of the two values after the first
                // toggle.
                @this._strikePriceOrder = string.Equals(@this._strikePriceOrder, "ASC") ? "DESC" : "ASC";

                // getSPText is called after the order has changed, so the label is built from the
                // new value.
                @this._spOrderBVM.NameSub.Value = @this.getSPText();

                // The result list is emptied before RequestOptions, so rows shown in the old order
                // are gone before the new request is made.
                LanguagePrimitives.IntrinsicFunctions.CheckThis(@this.@this.contents).ResultList.Clear();

                @this.RequestOptions();
                return null;
            }
        }

        /// <summary>
        /// Handles a choice of exchange: stores the exchange code from the pair in the view model's
        /// exchange cell, then requests the options for it.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeSelected : FSharpFunc<Tuple<string, Symboltype>, Unit>
        {
            internal ExchangeSelected(OPViewViewModel @this)
            {
                this.@this = @this;
            }
            public OPViewViewModel @this;

            public override Unit Invoke(Tuple<string, Symboltype> tupledArg)
            {
                string item1 = tupledArg.Item1;
                var item2 = tupledArg.Item2;
                // The exchange cell is updated before RequestOptions, so anything that reads the
                // cell during the request sees the new code.
                @this.exchange.contents = item2;
                @this.RequestOptions();
                return null;
            }
        }

        /// <summary>
        /// Adapts the view model's isATM check into an F# predicate over KVOwner values.
        /// </summary>
        [Serializable]
        internal sealed class IsAtmFilter : FSharpFunc<KVOwner, bool>
        {
            internal IsAtmFilter(OPViewViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            public override bool Invoke(KVOwner kv)
            {
                return @this.isATM(kv);
            }
        }

        /// <summary>
        /// Downcasts a token to JObject; a token of any other kind, such as an array or a value,
        /// throws InvalidCastException.
        /// </summary>
        [Serializable]
        internal sealed class CastToJObject : FSharpFunc<JToken, JObject>
        {
            [DebuggerNonUserCode]
            internal CastToJObject()
            {
            }

            public override JObject Invoke(JToken x)
            {
                return (JObject) x;
            }
        }

        /// <summary>
        /// Keeps rows whose PutOrCall converts to the string "1"; IsCallRow uses "2" instead, so a
        /// row with any other value matches neither.
        /// </summary>
        [Serializable]
        internal sealed class IsPutRow : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal IsPutRow()
            {
            }

            public override bool Invoke(JToken x)
            {
                // ToObject<string> also turns a numeric 1 into "1", so both the string and the
                // number forms match. A row without PutOrCall makes the indexer return null, and
                // the call then throws.
                return string.Equals(x["PutOrCall"].ToObject<string>(), "1");
            }
        }

        /// <summary>
        /// Same downcast as CastToJObject, with the same InvalidCastException for tokens that are
        /// not objects.
        /// </summary>
        [Serializable]
        internal sealed class CastRowToJObject : FSharpFunc<JToken, JObject>
        {
            [DebuggerNonUserCode]
            internal CastRowToJObject()
            {
            }

            public override JObject Invoke(JToken x)
            {
                return (JObject) x;
            }
        }

        /// <summary>
        /// Keeps rows whose PutOrCall converts to the string "2"; a missing field throws just as it
        /// does in IsPutRow.
        /// </summary>
        [Serializable]
        internal sealed class IsCallRow : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal IsCallRow()
            {
            }

            public override bool Invoke(JToken x)
            {
                return string.Equals(x["PutOrCall"].ToObject<string>(), "2");
            }
        }

        /// <summary>
        /// Forwards a row sequence to an inner mapper unchanged; it adds no behavior of its own
        /// beyond the wrapping.
        /// </summary>
        [Serializable]
        internal sealed class ComposedSeqFunc : FSharpFunc<IEnumerable<Tuple<string, string>>,
            IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>> Inner;

            [DebuggerNonUserCode]
            internal ComposedSeqFunc(FSharpFunc<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>> inner)
            {
                this.Inner = inner;
            }

            public override IEnumerable<Tuple<string, string>> Invoke(IEnumerable<Tuple<string, string>> rows)
            {
                return Inner.Invoke(rows);
            }
        }

        /// <summary>
        /// Given a key list, builds the substring-lookup mapper from MakeDataMapper and wraps it in
        /// ComposedSeqFunc.
        /// </summary>
        [Serializable]
        internal sealed class KeyListPipeline : FSharpFunc<FSharpList<string>,
            FSharpFunc<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerNonUserCode]
            internal KeyListPipeline()
            {
            }

            public override FSharpFunc<IEnumerable<Tuple<string, string>>, IEnumerable<Tuple<string, string>>>
                Invoke(FSharpList<string> keys)
            {
                var clo = MakeDataMapper(keys);
                return new ComposedSeqFunc(clo);
            }
        }

        /// <summary>
        /// Two-argument function taking a put row and a call row and returning one flat list of
        /// pairs: the put pairs, then the call pairs, then four summary pairs looked up in those
        /// two.
        /// </summary>
        [Serializable]
        internal sealed class BuildPutCallRows : OptimizedClosures.FSharpFunc<JObject, JObject, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal BuildPutCallRows()
            {
            }

            public override IEnumerable<Tuple<string, string>> Invoke(JObject p, JObject c)
            {
                // Put pairs come before call pairs, and the lookups below take the first match, so
                // a put key that contains a summary name wins over a call key that contains it
                // too.
                var tuples = SeqModule.Append(RestUtil.FlattenJson(true, "PUT_", p), RestUtil.FlattenJson(true, "CALL_", c));

                // Appends StrikePrice, NumberOfDecimals, ATMFlag and SecurityType looked up by
                // substring in tuples. For example, if tuples holds ("PUT_StrikePrice","100") and
                // no key contains "ATMFlag", the tail is ("StrikePrice","100") … ("ATMFlag","").
                // The sequences are lazy, so tuples is flattened again each time the result is
                // enumerated.
                return SeqModule.Append(tuples,
                    FSharpFunc<FSharpList<string>, IEnumerable<Tuple<string, string>>>.InvokeFast(
                        new KeyListPipeline(),
                        FSharpList<string>.Cons("StrikePrice",
                            FSharpList<string>.Cons("NumberOfDecimals",
                                FSharpList<string>.Cons("ATMFlag",
                                    FSharpList<string>.Cons("SecurityType", FSharpList<string>.Empty)))),
                        tuples));
            }
        }

        /// <summary>
        /// Predicate that keeps a pair whose key contains the captured text, using the ordinal,
        /// case-sensitive String.Contains. A captured "Price" therefore also matches "StrikePrice".
        /// </summary>
        [Serializable]
        internal sealed class KeyContainsFilter : FSharpFunc<Tuple<string, string>, bool>
        {
            public string key;

            [DebuggerNonUserCode]
            internal KeyContainsFilter(string key)
            {
                this.key = key;
            }

            public override bool Invoke(Tuple<string, string> tupledArg)
            {
                string a = tupledArg.Item1;
                string value = tupledArg.Item2;
                return a.Contains(key);
            }
        }

        /// <summary>
        /// Maps a requested key to a pair of that key and the value of the first pair in data whose
        /// key contains it.
        /// </summary>
        [Serializable]
        internal sealed class LookupKeyValue : FSharpFunc<string, Tuple<string, string>>
        {
            public IEnumerable<Tuple<string, string>> data;

            [DebuggerNonUserCode]
            internal LookupKeyValue(IEnumerable<Tuple<string, string>> data)
            {
                this.data = data;
            }

            public override Tuple<string, string> Invoke(string key)
            {
                string item = key;

                // TryFind stops at the first match in data order, so when several keys contain the
                // same text the earliest one wins.
                FSharpOption<Tuple<string, string>> tuple = SeqModule.TryFind(new KeyContainsFilter(key), data);
                string item2;
                // An F# None option is null at runtime, so this test tells a found pair from a
                // missing one; a missing key gives "" rather than an exception.
                if (tuple != null)
                    item2 = tuple.Value.Item2;
                else
                    item2 = "";

                return new Tuple<string, string>(item, item2);
            }
        }

        /// <summary>
        /// Holds the key list and, for each flattened row, yields one looked-up pair per key.
        /// </summary>
        [Serializable]
        internal sealed class MapKeysToValues : FSharpFunc<IEnumerable<Tuple<string, string>>,
            IEnumerable<Tuple<string, string>>>
        {
            public IEnumerable<string> keys;

            [DebuggerNonUserCode]
            internal MapKeysToValues(IEnumerable<string> keys)
            {
                this.keys = keys;
            }

            public override IEnumerable<Tuple<string, string>> Invoke(IEnumerable<Tuple<string, string>> data)
            {
                // Seq.map is lazy and LookupKeyValue scans data once per key, so the cost is about
                // keys × pairs per enumeration. A key listed twice yields two pairs.
                return SeqModule.Map(new LookupKeyValue(data), keys);
            }
        }

        /// <summary>
        /// Flattens the nested Symbol object of a token with no prefix; the explicit cast throws
        /// when Symbol holds anything other than an object.
        /// </summary>
        [Serializable]
        internal sealed class SymbolRows : FSharpFunc<JToken, IEnumerable<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal SymbolRows()
            {
            }

            public override IEnumerable<Tuple<string, string>> Invoke(JToken x)
            {
                return RestUtil.FlattenJson(false, "", (JObject) x["Symbol"]);
            }
        }

        /// <summary>
        /// Matches only the pair whose key is exactly "Symbol", unlike the substring test in
        /// KeyContainsFilter.
        /// </summary>
        [Serializable]
        internal sealed class IsSymbolPair : FSharpFunc<Tuple<string, string>, bool>
        {
            [DebuggerNonUserCode]
            internal IsSymbolPair()
            {
            }

            public override bool Invoke(Tuple<string, string> x)
            {
                return string.Equals(x.Item1, "Symbol");
            }
        }

        /// <summary>
        /// Keeps the put rows whose Symbol value is the captured symbol; a row without Symbol makes
        /// the indexer return null, and Value then fails.
        /// </summary>
        [Serializable]
        internal sealed class MatchesSymbolInPuts : FSharpFunc<JObject, bool>
        {
            public string symbol;

            [DebuggerNonUserCode]
            internal MatchesSymbolInPuts(string symbol)
            {
                this.symbol = symbol;
            }

            public override bool Invoke(JObject row)
            {
                return string.Equals(row["Symbol"].Value<string>(), symbol);
            }
        }

        /// <summary>
        /// Same test as MatchesSymbolInPuts; the two differ only in the list they are applied to in
        /// BuildStrikeRows.
        /// </summary>
        [Serializable]
        internal sealed class MatchesSymbolInCalls : FSharpFunc<JObject, bool>
        {
            public string symbol;

            [DebuggerNonUserCode]
            internal MatchesSymbolInCalls(string symbol)
            {
                this.symbol = symbol;
            }

            public override bool Invoke(JObject row)
            {
                return string.Equals(row["Symbol"].Value<string>(), symbol);
            }
        }

        /// <summary>
        /// Puts the captured prefix before the key and keeps the value; an empty prefix leaves the
        /// key as it was.
        /// </summary>
        [Serializable]
        internal sealed class PrefixTupleKey : FSharpFunc<Tuple<string, string>, Tuple<string, string>>
        {
            public string prefix;

            [DebuggerNonUserCode]
            internal PrefixTupleKey(string prefix)
            {
                this.prefix = prefix;
            }

            public override Tuple<string, string> Invoke(Tuple<string, string> x)
            {
                return new Tuple<string, string>(prefix + x.Item1, x.Item2);
            }
        }

        /// <summary>
        /// For one flattened symbol row, finds out whether its symbol is among the view model's
        /// puts or calls, then prefixes every key to match and appends that row's strike price.
        /// </summary>
        [Serializable]
        internal sealed class BuildStrikeRows : FSharpFunc<IEnumerable<Tuple<string, string>>,
            IEnumerable<Tuple<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            internal BuildStrikeRows(OPViewViewModel @this)
            {
                this.@this = @this;
            }

            public override IEnumerable<Tuple<string, string>> Invoke(IEnumerable<Tuple<string, string>> jo)
            {
                string text;
                // A row without a Symbol key gives "", which then matches only put or call rows
                // whose Symbol is the empty string.
                FSharpOption<Tuple<string, string>> tuple = SeqModule.TryFind(new IsSymbolPair(), jo);
                string item;
                if (tuple != null)
                    item = tuple.Value.Item2;
                else
                    item = "";
                text = item;
                FSharpOption<JObject> put = SeqModule.TryFind(new MatchesSymbolInPuts(text), @this._puts);
                FSharpOption<JObject> call = SeqModule.TryFind(new MatchesSymbolInCalls(text), @this._calls);
                Tuple<string, string> sPricePut;
                // Only one-sided results choose a side: found only in puts gives
                // ("strike","PUT_"), found only in calls gives ("strike","CALL_"). Found in both
                // or in neither gives ("",""), so the keys stay unprefixed and StrikePrice is
                // empty.
                if (put != null && call == null)
                {
                    JObject putRow = put.Value;
                    // If the matching row has no StrikePrice, the indexer returns null and
                    // ToString throws.
                    sPricePut = new Tuple<string, string>(putRow["StrikePrice"].ToString(), "PUT_");
                }
                else if (put == null && call != null)
                {
                    JObject callRow = call.Value;
                    sPricePut = new Tuple<string, string>(callRow["StrikePrice"].ToString(), "CALL_");
                }
                else
                    sPricePut = new Tuple<string, string>("", "");

                string strikeprice = sPricePut.Item1;
                string putorcall = sPricePut.Item2;
                // Output is every input pair with the chosen prefix followed by a final
                // StrikePrice pair. For example, [("Symbol","X"),("Bid","5")] with X only among
                // calls at strike 100 gives
                // [("CALL_Symbol","X"),("CALL_Bid","5"),("StrikePrice","100")].
                return SeqModule.Append(
                    SeqModule.Map(new PrefixTupleKey(putorcall), jo),
                    ListModule.OfArray(new[]
                    {
                        new Tuple<string, string>("StrikePrice", strikeprice)
                    }));
            }
        }

        /// <summary>
        /// Last stage of a three-argument string function wrapped so that each partial application
        /// yields a forwarding object.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapper : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunc;

            [DebuggerNonUserCode]
            internal StringFuncWrapper(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string value)
            {
                return InnerFunc.Invoke(value);
            }
        }

        /// <summary>
        /// Applies the first string of the remaining two to the inner function and wraps what comes
        /// back in StringFuncWrapper.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurry1 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

            [DebuggerNonUserCode]
            internal StringFuncCurry1(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                var clo3 = InnerFunc.Invoke(value);
                return new StringFuncWrapper(clo3);
            }
        }

        /// <summary>
        /// Applied to a, returns StringFuncCurry1 over inner(a); two more applications reach
        /// inner(a)(b)(c), so the result is the same as calling inner directly.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurry2 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> InnerFunc;

            [DebuggerNonUserCode]
            internal StringFuncCurry2(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string value)
            {
                var clo = InnerFunc.Invoke(value);
                return new StringFuncCurry1(clo);
            }
        }

        /// <summary>
        /// Passes a received token to the option view model's convF handler.
        /// </summary>
        [Serializable]
        internal sealed class ViewConvertFirst : FSharpFunc<JToken, Unit>
        {
            internal ViewConvertFirst(OPViewViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Passes a received token to the option view model's convpF handler.
        /// </summary>
        [Serializable]
        internal sealed class ViewConvertPrevious : FSharpFunc<JToken, Unit>
        {
            internal ViewConvertPrevious(OPViewViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            public override Unit Invoke(JToken jt)
            {
                @this.convpF(jt);
                return null;
            }
        }

        /// <summary>
        /// Predicate that is true for the KVOwner equal to the view model's _storeKV under F#
        /// generic equality, which uses the type's own Equals and not reference identity.
        /// </summary>
        [Serializable]
        internal sealed class EqualsStoreKV : FSharpFunc<KVOwner, bool>
        {
            internal EqualsStoreKV(OPViewViewModel @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewViewModel @this;

            public override bool Invoke(KVOwner x)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(x, @this._storeKV);
            }
        }

        /// <summary>
        /// Treats a token as the sequence of its child tokens, so a JArray yields its elements and
        /// a JObject yields its properties.
        /// </summary>
        [Serializable]
        internal sealed class ToTokenSequence : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal ToTokenSequence()
            {
            }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                IEnumerable<JToken> tokens = Operators.CreateSequence<JToken>(sequence);
                return tokens;
            }
        }

        /// <summary>
        /// Converts a token to a string with ToObject, which also turns numbers and booleans into
        /// their text.
        /// </summary>
        [Serializable]
        internal sealed class TokenToStringValue : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenToStringValue()
            {
            }

            public override string Invoke(JToken x)
            {
                return x.ToObject<string>();
            }
        }

        /// <summary>
        /// Turns a token sequence into a parser result holding the lazily mapped string values,
        /// using the parser builder's Return.
        /// </summary>
        [Serializable]
        internal sealed class ReturnStringSequenceParser : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<IEnumerable<string>>>
        {
            [DebuggerNonUserCode]
            internal ReturnStringSequenceParser()
            {
            }

            public override JsonParseUtil.JsonParser<IEnumerable<string>> Invoke(IEnumerable<JToken> tokens)
            {
                return JsonParseUtil.jparser.Return(SeqModule.Map(new TokenToStringValue(), tokens));
            }
        }

        /// <summary>
        /// True for any user that is not equal to the captured user under F# generic equality; a
        /// null captured user throws on the Equals call.
        /// </summary>
        [Serializable]
        internal sealed class UserNotEqual : FSharpFunc<User, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public User x;

            [DebuggerNonUserCode]
            internal UserNotEqual(User x)
            {
                this.x = x;
            }

            public override bool Invoke(User y)
            {
                return !x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Runs the predicate on a user and passes the result to the setter. With func1 built as
        /// UserNotEqual around user A, passing A sets false and passing any other user sets true.
        /// </summary>
        [Serializable]
        internal sealed class ApplyCanUseFilter : FSharpFunc<User, Unit>
        {
            public FSharpFunc<bool, Unit> setCanUse;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<User, bool> func1;

            [DebuggerNonUserCode]
            internal ApplyCanUseFilter(FSharpFunc<bool, Unit> setCanUse, FSharpFunc<User, bool> func1)
            {
                this.setCanUse = setCanUse;
                this.func1 = func1;
            }

            public override Unit Invoke(User x)
            {
                bool canUse = func1.Invoke(x);
                return setCanUse.Invoke(canUse);
            }
        }

        /// <summary>
        /// Hands the given unit function to GlobalDef.beginInvokeOnMainThread and returns unit.
        /// </summary>
        [Serializable]
        internal sealed class RunOnMainThread : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal RunOnMainThread()
            {
            }

            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        /// <summary>
        /// Factory for one option view model: the token argument is ignored, and the model is built
        /// from the list view model's exchange, symbol info view model, security type and the
        /// captured delivery string.
        /// </summary>
        [Serializable]
        internal sealed class CreateOPViewModel : FSharpFunc<FSharpOption<JToken>, ViewModelBase>
        {
            internal CreateOPViewModel(OPViewListVM @this, string deliv)
            {
                this.@this = @this;
                this.deliv = deliv;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewListVM @this;

            public string deliv;

            public override ViewModelBase Invoke(FSharpOption<JToken> token)
            {
                return new OPViewViewModel(LanguagePrimitives.IntrinsicFunctions.CheckThis(@this), deliv,
                    @this._exchange, @this._symbolinfoVM, @this.secT);
            }
        }

        /// <summary>
        /// Turns a delivery string into VMInfo through the list view model's makeOPVM.
        /// </summary>
        [Serializable]
        internal sealed class MakeOPViewModelInfo : FSharpFunc<string, VMInfo>
        {
            internal MakeOPViewModelInfo(OPViewListVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewListVM @this;

            public override VMInfo Invoke(string deliv)
            {
                return @this.makeOPVM(deliv);
            }
        }

        /// <summary>
        /// True when the delivery string is exactly the list view model's dispYearMonth, using an
        /// ordinal comparison in which two nulls count as equal.
        /// </summary>
        [Serializable]
        internal sealed class IsDispYearMonth : FSharpFunc<string, bool>
        {
            internal IsDispYearMonth(OPViewListVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewListVM @this;

            public override bool Invoke(string x)
            {
                return string.Equals(x, @this.dispYearMonth);
            }
        }

        [Serializable]
        internal sealed partial class HandleDeliveryList : FSharpFunc<IEnumerable<string>, Unit>
        {
            /// <summary>
            /// The list view model that receives the parsed delivery list.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewListVM @this;

            internal HandleDeliveryList(OPViewListVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Passes the delivery strings parsed from the OptionSymbolList response on to
            /// ShowDeliveries.
            /// </summary>
            public override Unit Invoke(IEnumerable<string> delivList)
            {
                @this.ShowDeliveries(delivList);
                return null;
            }
        }

        /// <summary>
        /// Callback that does nothing, passed as the second handler of the OptionSymbolList
        /// request.
        /// </summary>
        [Serializable]
        internal sealed class NoOpAsyncUnit : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpAsyncUnit()
            {
            }

            public override Unit Invoke(Unit unitVar)
            {
                return null;
            }
        }

        /// <summary>
        /// Body of an async computation that completes at once by reporting success with the unit
        /// value to its continuation.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSucceed : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSucceed()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                AsyncReturn result = ctxt.OnSuccess(null);
                return result;
            }
        }

        /// <summary>
        /// Returns an async computation that succeeds with unit as soon as it runs; it is the
        /// binder that ends RequestOptionSymbols.
        /// </summary>
        [Serializable]
        internal sealed class MakeAsyncUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal MakeAsyncUnit()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync(new AsyncSucceed());
            }
        }

        /// <summary>
        /// Body of an async computation that runs computation first and then the async produced by
        /// binder, within the same activation context.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                AsyncReturn result = AsyncPrimitives.Bind(ctxt, computation, binder);
                return result;
            }
        }

        /// <summary>
        /// Builds the async work that requests OptionSymbolList once with an empty argument and
        /// parses the response with the list's optionParser. The parsed list goes to
        /// ShowDeliveries, and the work ends with unit.
        /// </summary>
        [Serializable]
        internal sealed class RequestOptionSymbols : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal RequestOptionSymbols(OPViewListVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPViewListVM @this;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // reqOnceBase is called when Invoke runs, but the returned async does nothing
                // until it is started.
                var source = RestUtil.reqOnceBase<IEnumerable<string>>("OptionSymbolList", "", @this.optionParser,
                                 new HandleDeliveryList(@this), new NoOpAsyncUnit(), false);
                // Binding to MakeAsyncUnit makes the result complete only after the request's
                // async has finished.
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new MakeAsyncUnit();
                return AsyncPrimitives.MakeAsync(
                    new AsyncBindComputation(source, binder));
            }
        }

        /// <summary>
        /// Sends a view message to GlobalDef.postVMsg with the derivative filter settings view
        /// model as its sender.
        /// </summary>
        [Serializable]
        internal sealed class DerivPostMessage : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DerivSymbolFilterSettingVM sender;

            [DebuggerNonUserCode]
            internal DerivPostMessage(DerivSymbolFilterSettingVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Wraps the name of a (name, count) pair in the S case of ChoiceSType and keeps the
        /// number, so ("A",3) becomes (S "A",3).
        /// </summary>
        [Serializable]
        internal sealed class ChoiceSTypeTupleMapper : FSharpFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>
        {
            [DebuggerNonUserCode]
            internal ChoiceSTypeTupleMapper()
            {
            }

            public override Tuple<ChoiceSType, int> Invoke(Tuple<string, int> tupledArg)
            {
                string name = tupledArg.Item1;
                int item = tupledArg.Item2;
                return new Tuple<ChoiceSType, int>(ChoiceSType.NewS(name), item);
            }
        }

        /// <summary>
        /// Same mapping as ChoiceSTypeTupleMapper, as a separate function object.
        /// </summary>
        [Serializable]
        internal sealed class ChoiceSTypeTupleMapperAlt : FSharpFunc<Tuple<string, int>, Tuple<ChoiceSType, int>>
        {
            [DebuggerNonUserCode]
            internal ChoiceSTypeTupleMapperAlt()
            {
            }

            public override Tuple<ChoiceSType, int> Invoke(Tuple<string, int> tupledArg)
            {
                string name = tupledArg.Item1;
                int item = tupledArg.Item2;
                return new Tuple<ChoiceSType, int>(ChoiceSType.NewS(name), item);
            }
        }

        /// <summary>
        /// Command handler that ignores its parameter and posts VMClosePopup.
        /// </summary>
        [Serializable]
        internal sealed class PostClosePopup : FSharpFunc<object, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal PostClosePopup(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(object parameter)
            {
                return postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        /// <summary>
        /// Command handler that sends the current values of the two selection subjects to registF
        /// and then closes the popup.
        /// </summary>
        [Serializable]
        internal sealed class RegisterSelectionAndClose : FSharpFunc<object, Unit>
        {
            public FSharpFunc<Tuple<int, int>, Unit> registF;
            public FSharpFunc<ViewMessage, Unit> postVMsg;
            public CommonUtil.Subject<int> _seleValFst;
            public CommonUtil.Subject<int> _seleValSnd;

            [DebuggerNonUserCode]
            internal RegisterSelectionAndClose(FSharpFunc<Tuple<int, int>, Unit> registF, FSharpFunc<ViewMessage, Unit> postVMsg,
                CommonUtil.Subject<int> _seleValFst,
                CommonUtil.Subject<int> _seleValSnd)
            {
                this.registF = registF;
                this.postVMsg = postVMsg;
                this._seleValFst = _seleValFst;
                this._seleValSnd = _seleValSnd;
            }

            public override Unit Invoke(object parameter)
            {
                // The values are read when the command runs, not when the handler is built, so the
                // latest selection is registered; registration happens before the close message is
                // posted.
                registF.Invoke(new Tuple<int, int>(_seleValFst.Value, _seleValSnd.Value));
                return postVMsg.Invoke(ViewMessage.VMClosePopup);
            }
        }

        [Serializable]
        internal sealed class InvokeSymbolCallback : FSharpFunc<object, Unit>
        {
            public OPSymbol @this;

            public override Unit Invoke(object parameter)
            {
                return @this.selectAction.Invoke(@this);
            }
        }

        /// <summary>
        /// Sends a view message to GlobalDef.postVMsg with the symbol selector view model as its
        /// sender.
        /// </summary>
        [Serializable]
        internal sealed class SelectorPostMessage : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPSymbolSelectorVM sender;

            [DebuggerNonUserCode]
            internal SelectorPostMessage(OPSymbolSelectorVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Command handler that raises the refreshing flag and then requests the symbols;
        /// RebuildSymbolGroups and ClearRefreshingFlag are the handlers here that lower it again.
        /// </summary>
        [Serializable]
        internal sealed class SetRefreshingAndRequest : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPSymbolSelectorVM @this;

            public override Unit Invoke(object parameter)
            {
                @this._refreshingSub.Value = true;

                @this.RequestSymbols();
                return null;
            }
        }

        /// <summary>
        /// Unpacks a (first, second) pair and passes the two numbers as separate arguments to the
        /// selector's registF.
        /// </summary>
        [Serializable]
        internal sealed class RegisterSelectionPair : FSharpFunc<Tuple<int, int>, Unit>
        {
            public OPSymbolSelectorVM @this;

            public override Unit Invoke(Tuple<int, int> tupledArg)
            {
                int first = tupledArg.Item1;
                int second = tupledArg.Item2;
                @this.registF(first, second);
                return null;
            }
        }

        /// <summary>
        /// Converts a token to a security type by taking its invariant text, which is "" for a null
        /// token, and passing it to ModelCommonUtil.sToSecT.
        /// </summary>
        [Serializable]
        internal sealed class TokenToSecT : FSharpFunc<JToken, SecTtype>
        {
            [DebuggerNonUserCode]
            internal TokenToSecT()
            {
            }

            public override SecTtype Invoke(JToken x)
            {
                string text = JTokenToString(x);
                return ModelCommonUtil.sToSecT(text);
            }
        }

        /// <summary>
        /// Token to display text through JTokenToString, used for the Name field of the symbol
        /// parser.
        /// </summary>
        [Serializable]
        internal sealed class TokenToDisplayString : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenToDisplayString()
            {
            }

            public override string Invoke(JToken value)
            {
                return JTokenToString(value);
            }
        }

        /// <summary>
        /// Uses Newtonsoft's explicit int conversion, which throws when the token is null or cannot
        /// be turned into an integer; it reads DeliveryYear.
        /// </summary>
        [Serializable]
        internal sealed class TokenToInt : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal TokenToInt()
            {
            }

            public override int Invoke(JToken value)
            {
                return (int) value;
            }
        }

        /// <summary>
        /// Same conversion as TokenToInt; it reads DeliveryMonth.
        /// </summary>
        [Serializable]
        internal sealed class TokenToIntValue : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal TokenToIntValue()
            {
            }

            public override int Invoke(JToken value)
            {
                return (int) value;
            }
        }

        /// <summary>
        /// Token to text through JTokenToString; it reads YearMonth.
        /// </summary>
        [Serializable]
        internal sealed class TokenToStringFormat : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenToStringFormat()
            {
            }

            public override string Invoke(JToken value)
            {
                return JTokenToString(value);
            }
        }

        /// <summary>
        /// Last stage of a wrapped two-int function; forwards to the inner function.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringFunc : FSharpFunc<int, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> Inner;

            [DebuggerNonUserCode]
            internal IntToStringFunc(FSharpFunc<int, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(int value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Applied to the first int, wraps the inner function's partial result in IntToStringFunc,
        /// so applying both ints gives the same text as the inner function.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringCurry : FSharpFunc<int, FSharpFunc<int, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, string>> Inner;

            [DebuggerNonUserCode]
            internal IntToStringCurry(FSharpFunc<int, FSharpFunc<int, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, string> Invoke(int value)
            {
                FSharpFunc<int, string> clo = Inner.Invoke(value);
                return new IntToStringFunc(clo);
            }
        }

        /// <summary>
        /// Final step of the symbol parser chain: given YearMonth, it returns a parser that yields
        /// an OPSymbol built from every field collected so far.
        /// </summary>
        [Serializable]
        internal sealed class BuildOptionSymbolParser : FSharpFunc<string, JsonParseUtil.JsonParser<OPSymbol>>
        {
            public FSharpFunc<OPSymbol, Unit> seleF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SecTtype secType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string name;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int deliveryYear;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int deliveryMonth;

            [DebuggerNonUserCode]
            internal BuildOptionSymbolParser(FSharpFunc<OPSymbol, Unit> seleF, SecTtype secType, string name, int deliveryYear, int deliveryMonth)
            {
                this.seleF = seleF;
                this.secType = secType;
                this.name = name;
                this.deliveryYear = deliveryYear;
                this.deliveryMonth = deliveryMonth;
            }

            public override JsonParseUtil.JsonParser<OPSymbol> Invoke(string yearMonth)
            {
                var builder = JsonParseUtil.jparser;
                SecTtype item = secType;
                string symbolName = name;
                
                // The format takes two ints: the year as written and the month padded to two
                // digits, so 7 and 3 give "7年03月限月".
                var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(
                    new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("%d年%02d月限月"));
                // InvokeFast applies the year and then the month to the curried formatter in one
                // call.
                var deliveryText = FSharpFunc<int, int>.InvokeFast(new IntToStringCurry(format), deliveryYear, deliveryMonth);

                // Return builds the parser result; the constructor's arguments are security type,
                // name, formatted delivery text, raw YearMonth and the selection callback.
                return builder.Return(new OPSymbol(item, symbolName, deliveryText, yearMonth, seleF));
            }
        }

        /// <summary>
        /// Fourth link: holds everything up to the delivery month, then reads YearMonth and
        /// continues with BuildOptionSymbolParser.
        /// </summary>
        [Serializable]
        internal sealed class BindYearMonthParser : FSharpFunc<int, JsonParseUtil.JsonParser<OPSymbol>>
        {
            public FSharpFunc<OPSymbol, Unit> seleF;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SecTtype secType;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string name;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int deliveryYear;

            [DebuggerNonUserCode]
            internal BindYearMonthParser(FSharpFunc<OPSymbol, Unit> seleF, SecTtype secType, string name, int deliveryYear)
            {
                this.seleF = seleF;
                this.secType = secType;
                this.name = name;
                this.deliveryYear = deliveryYear;
            }

            public override JsonParseUtil.JsonParser<OPSymbol> Invoke(int deliveryMonth)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("YearMonth", new TokenToStringFormat()),
                    new BuildOptionSymbolParser(seleF, secType, name, deliveryYear, deliveryMonth));
            }
        }

        /// <summary>
        /// Third link: holds the delivery year, then reads DeliveryMonth as an int and continues
        /// with BindYearMonthParser.
        /// </summary>
        [Serializable]
        internal sealed class BindDeliveryMonthParser : FSharpFunc<int, JsonParseUtil.JsonParser<OPSymbol>>
        {
            public FSharpFunc<OPSymbol, Unit> seleF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SecTtype secType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string name;
            [DebuggerNonUserCode]
            internal BindDeliveryMonthParser(FSharpFunc<OPSymbol, Unit> seleF, SecTtype secType, string name)
            {
                this.seleF = seleF;
                this.secType = secType;
                this.name = name;
            }

            public override JsonParseUtil.JsonParser<OPSymbol> Invoke(int deliveryYear)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("DeliveryMonth", new TokenToIntValue()),
                    new BindYearMonthParser(seleF, secType, name, deliveryYear));
            }
        }

        /// <summary>
        /// Second link: holds the name, then reads DeliveryYear as an int and continues with
        /// BindDeliveryMonthParser.
        /// </summary>
        [Serializable]
        internal sealed class BindDeliveryYearParser : FSharpFunc<string, JsonParseUtil.JsonParser<OPSymbol>>
        {
            public FSharpFunc<OPSymbol, Unit> seleF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SecTtype secType;
            [DebuggerNonUserCode]
            internal BindDeliveryYearParser(FSharpFunc<OPSymbol, Unit> seleF, SecTtype secType)
            {
                this.seleF = seleF;
                this.secType = secType;
            }

            public override JsonParseUtil.JsonParser<OPSymbol> Invoke(string name)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("DeliveryYear", new TokenToInt()),
                    new BindDeliveryMonthParser(seleF, secType, name));
            }
        }

        /// <summary>
        /// First link after the security type has been parsed: reads Name as text and continues
        /// with BindDeliveryYearParser. Each link carries the values read so far, so the order is
        /// Name, DeliveryYear, DeliveryMonth, YearMonth.
        /// </summary>
        [Serializable]
        internal sealed class BindNameParser : FSharpFunc<SecTtype, JsonParseUtil.JsonParser<OPSymbol>>
        {
            public FSharpFunc<OPSymbol, Unit> seleF;
            [DebuggerNonUserCode]
            internal BindNameParser(FSharpFunc<OPSymbol, Unit> seleF)
            {
                this.seleF = seleF;
            }

            public override JsonParseUtil.JsonParser<OPSymbol> Invoke(SecTtype secType)
            {
                return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Name", new TokenToDisplayString()),
                    new BindDeliveryYearParser(seleF, secType));
            }
        }

        /// <summary>
        /// Last stage of a wrapped two-argument string function; forwards to the inner function.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrap : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> InnerFunc;

            [DebuggerNonUserCode]
            internal StringFuncWrap(FSharpFunc<string, string> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override string Invoke(string value)
            {
                return InnerFunc.Invoke(value);
            }
        }

        /// <summary>
        /// Applied to the first string, wraps the inner function's partial result in
        /// StringFuncWrap.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurry : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> InnerFunc;

            [DebuggerNonUserCode]
            internal StringFuncCurry(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
            {
                this.InnerFunc = innerFunc;
            }

            public override FSharpFunc<string, string> Invoke(string value)
            {
                var clo = InnerFunc.Invoke(value);
                return new StringFuncWrap(clo);
            }
        }

        [Serializable]
        internal sealed class ForwardSymbolSelection : FSharpFunc<OPSymbol, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPSymbolSelectorVM @this;

            public override Unit Invoke(OPSymbol symbol)
            {
                @this.seleF(symbol);
                return null;
            }
        }

        /// <summary>
        /// Adds each group to the captured observable collection, which raises a change
        /// notification for every added group.
        /// </summary>
        [Serializable]
        internal sealed class AddGroupToCollection : FSharpFunc<OPSymbolGrp, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObservableCollection<OPSymbolGrp> objectArg;

            [DebuggerNonUserCode]
            internal AddGroupToCollection(ObservableCollection<OPSymbolGrp> objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(OPSymbolGrp group)
            {
                objectArg.Add(group);
                return null;
            }
        }

        /// <summary>
        /// Turns one (key, symbols) group into an OPSymbolGrp. The key's name goes first and its
        /// security type second in the constructor call, and the symbols are copied into an array.
        /// </summary>
        [Serializable]
        internal sealed class MakeSymbolGroup : FSharpFunc<Tuple<Tuple<SecTtype, string>, IEnumerable<OPSymbol>>, OPSymbolGrp>
        {
            [DebuggerNonUserCode]
            internal MakeSymbolGroup()
            {
            }

            public override OPSymbolGrp Invoke(Tuple<Tuple<SecTtype, string>, IEnumerable<OPSymbol>> tupledArg)
            {
                var tuple = tupledArg.Item1;
                IEnumerable<OPSymbol> symbols = tupledArg.Item2;
                
                return new OPSymbolGrp(tuple.Item2, tuple.Item1, new ObservableItems<OPSymbol>(ArrayModule.OfSeq(symbols)));
            }
        }

        /// <summary>
        /// The grouping key: security type and symbol name together. Tuple equality compares both
        /// items, so symbols that agree on both end up in the same group.
        /// </summary>
        [Serializable]
        internal sealed class SymbolGroupKey : FSharpFunc<OPSymbol, Tuple<SecTtype, string>>
        {
            [DebuggerNonUserCode]
            internal SymbolGroupKey()
            {
            }

            public override Tuple<SecTtype, string> Invoke(OPSymbol s)
            {
                return new Tuple<SecTtype, string>(s.secType, s.symbolName);
            }
        }

        [Serializable]
        internal sealed class RebuildSymbolGroups : FSharpFunc<OPSymbol[], Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPSymbolSelectorVM @this;

            /// <summary>
            /// Handles a fresh symbol array: lowers the refreshing flag, empties the group
            /// collection and refills it with one group per (security type, name) key.
            /// </summary>
            public override Unit Invoke(OPSymbol[] symbols)
            {
                @this._refreshingSub.Value = false;

                // The collection is cleared before the refill, so no groups from an earlier
                // response remain; an empty array leaves it empty.
                @this._sGrpCol.Clear();

                ObservableCollection<OPSymbolGrp> objectArg = @this._sGrpCol;
                // Seq.groupBy keeps keys in order of first appearance and symbols in input order.
                // For example, A(N1), B(N2), C(N1) give groups N1:[A,C] and N2:[B].
                var enumerable = SeqModule.GroupBy(new SymbolGroupKey(), symbols);
                SeqModule.Iterate(new AddGroupToCollection(objectArg),
                    SeqModule.Map(new MakeSymbolGroup(),
                        enumerable));
                return null;
            }
        }

        /// <summary>
        /// Lowers the refreshing flag and leaves the current groups as they are.
        /// </summary>
        [Serializable]
        internal sealed class ClearRefreshingFlag : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OPSymbolSelectorVM @this;

            public override Unit Invoke(Unit unitVar)
            {
                @this._refreshingSub.Value = false;
                return null;
            }
        }
    }
}
