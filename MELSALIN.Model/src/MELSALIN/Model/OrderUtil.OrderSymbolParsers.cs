/*
 * Builds small JSON parsers for order symbol data by chaining steps through
 * JsonParseUtil.jparser.Bind. Each step class is a function object that keeps the values read so
 * far in its fields and then starts the read of the next key. There are three chains. The first
 * reads an exchange list and then one exchange, which replaces the symbol info's exchange through
 * replaceEx. The second takes a caller's decimal and adds an optional LowerLimit or TTB. The third
 * takes a caller's flag and adds three margin flags that default to false. Each chain ends in a
 * builder that returns a tuple through jparser.Return, so the order of the steps fixes the order
 * of the tuple items.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public abstract partial class Trigger : System.IEquatable<OrderUtil.Trigger>, System.Collections.IStructuralEquatable, System.IComparable<OrderUtil.Trigger>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Stop-price trigger; the decimal is the price at which the conditional order fires.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static OrderUtil.Trigger NewTrgStopPx(decimal @_price)
            {
                // A new case object is made on every call, so two equal prices never share an
                // instance.
                return new OrderUtil.Trigger.TrgStopPx(@_price);
            }
            /// <summary>
            /// Hidden from the debugger's member list; the DebuggerDisplay text already shows which
            /// case the value is.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTrgStopPx
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // Compares the stored case number instead of testing the runtime type, so the
                    // check is one integer comparison.
                    return this._tag == 0;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static OrderUtil.Trigger NewTrgStopLossLimit(decimal @_price)
            {
                // Same shape as NewTrgStopPx, one decimal price, but built as case number 1.
                return new OrderUtil.Trigger.TrgStopLossLimit(@_price);
            }
            [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTrgStopLossLimit
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // True only for case number 1.
                    return this._tag == 1;
                }
            }
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            public static OrderUtil.Trigger NewTrgStopLossMarket(decimal @_price)
            {
                // Case number 2; like the two cases before it, the decimal is a price.
                return new OrderUtil.Trigger.TrgStopLossMarket(@_price);
            }
            [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTrgStopLossMarket
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // True only for case number 2.
                    return this._tag == 2;
                }
            }
            /// <summary>
            /// Trailing trigger; the decimal is the trail width, not a price, unlike the other
            /// three cases.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
            public static OrderUtil.Trigger NewTrgTrail(decimal @_trail)
            {
                // Builds case number 3; code that treats the decimal of every case as a price has
                // to exclude this case first.
                return new OrderUtil.Trigger.TrgTrail(@_trail);
            }
            [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTrgTrail
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // True only for case number 3, so checking it separates the trail width from
                    // the three price cases.
                    return this._tag == 3;
                }
            }
            /// <summary>
            /// Exposes the raw case number, 0 to 3, so a caller can switch on one value instead of
            /// asking the four Is properties in turn.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }
            /// <summary>
            /// Called by the DebuggerDisplay attribute on the class through its method name, so
            /// renaming it breaks the debugger view; nq shows the text without quotes.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // The debugger display uses "%+0.8A", which limits how deep and how much of the
                // value is printed; ToString uses plain "%+A" and prints the whole case.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<OrderUtil.Trigger, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<OrderUtil.Trigger, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Uses F# structured %A printing, so the text carries the case name together with its
            /// decimal rather than a custom layout.
            /// </summary>
            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<OrderUtil.Trigger, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<OrderUtil.Trigger, string>, Microsoft.FSharp.Core.Unit, string, string, OrderUtil.Trigger>("%+A")).Invoke(this);
            }
            /// <summary>
            /// The case number is set once by the constructor and never changes: 0 is TrgStopPx, 1
            /// TrgStopLossLimit, 2 TrgStopLossMarket, 3 TrgTrail, matching the UnionCase indexes
            /// above.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Stores the number it is given as is; the Is properties and Tag then read it back.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal Trigger(int _tag)
            {
                this._tag = _tag;
            }

        }
        /// <summary>
        /// The symbol info with its exchange (code and name) replaced.
        /// </summary>
        public static OrderUtil.OrderSymbolInfo2 replaceEx(OrderUtil.OrderSymbolInfo2 o, BaseDef.ExchangeCode ex, string exName)
        {
            // Copies every field of the existing SymbolInfo into a new one, changing only the
            // exchange code and its name; the argument order must follow the SymbolInfo
            // constructor exactly.
            CommonType.SymbolInfo si = o.symbolInfo;
            // Only ex and exName come from the arguments, so the result is identical to the input
            // except for its exchange code and exchange name.
            CommonType.SymbolInfo si2 = new CommonType.SymbolInfo(si.securityKind, si.symbolText, si.displayName, ex, exName, si.decimals, si.orderDecimals, si.isCompliant, si.shortSellFlag, si.temporaryPostValue, si.exdvText, si.symbolCodeText, si.loansMarker, si.marginTermPair);
            // Trading unit, tick size group, unit names and control unit are carried over as they
            // are; o is only read, so the caller's object stays as it was.
            return new OrderUtil.OrderSymbolInfo2(si2, o.tradingUnit, o.tickSizeGroup, o.priceUnitName, o.qtyUnitName, o.controlUnit);
        }

        /// <summary>
        /// Turns the token read under "Value" into text for the string triple chain.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenValueString : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenValueString()
            {
            }
            /// <summary>
            /// A token that implements IFormattable, such as a JSON value, is formatted with the
            /// invariant culture, so the text does not depend on the machine's locale. Any other
            /// token uses its own ToString.
            /// </summary>
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    // The as cast yields null instead of throwing when the token is not
                    // IFormattable, which sends it to the plain ToString below.
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                else
                {
                    // A null token becomes empty text instead of raising a NullReferenceException.
                    return "";
                }
            }
        }
        /// <summary>
        /// Same conversion as JTokenValueString, here given to the "Unit" key.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenPlainString : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenPlainString()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (formattable != null)
                    {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Last step of the string triple chain; it holds the caller's first string and the Value
        /// text read before it.
        /// </summary>
        [System.Serializable]
        internal sealed class StringTripleBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string first;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string value;
            [System.Diagnostics.DebuggerNonUserCode]
            internal StringTripleBuilder(string first, string value)
            {
                this.first = first;
                this.value = value;
            }
            /// <summary>
            /// Returns the triple in read order: first string, Value, then Unit. For example, "A",
            /// a Value of "100" and a Unit of "shares" give ("A", "100", "shares"). No JSON is read
            /// in this step.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string unit)
            {
                return JsonParseUtil.jparser.Return<Tuple<string, string, string>>(new Tuple<string, string, string>(this.first, this.value, unit));
            }
        }
        /// <summary>
        /// Middle step of the string triple chain; it runs once "Value" has been read and reads
        /// "Unit".
        /// </summary>
        [System.Serializable]
        internal sealed class UnitKeyStringStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string first;
            [System.Diagnostics.DebuggerNonUserCode]
            internal UnitKeyStringStep(string first)
            {
                this.first = first;
            }
            /// <summary>
            /// Unlike the decimal and flag chains, Unit is read with no &lt;|&gt; default.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string value)
            {
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string>>(JsonParseUtil.atAs<string>("Unit", new OrderUtil.JTokenPlainString()), new OrderUtil.StringTripleBuilder(this.first, value));
            }
        }
        /// <summary>
        /// Entry step of the string triple chain, invoked with the caller's first string.
        /// </summary>
        [System.Serializable]
        internal sealed class ValueKeyStringStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ValueKeyStringStep()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string first)
            {
                // Value is read before Unit because UnitKeyStringStep is only created after the
                // Value read has produced its text.
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string>>(JsonParseUtil.atAs<string>("Value", new OrderUtil.JTokenValueString()), new OrderUtil.UnitKeyStringStep(first));
            }
        }
        /// <summary>
        /// Final step of the exchange chain; it holds the symbol info given to the chain and the
        /// exchange list read before the single exchange.
        /// </summary>
        [System.Serializable]
        internal sealed class ReplaceExpressionStep : FSharpFunc<Tuple<string, BaseDef.ExchangeCode>, JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderUtil.OrderSymbolInfo2 symbolInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Tuple<string, BaseDef.ExchangeCode>[] exList;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ReplaceExpressionStep(OrderUtil.OrderSymbolInfo2 symbolInfo, Tuple<string, BaseDef.ExchangeCode>[] exList)
            {
                this.symbolInfo = symbolInfo;
                this.exList = exList;
            }
            public override JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>> Invoke(Tuple<string, BaseDef.ExchangeCode> exEntry)
            {
                // The parsed pair holds the name first and the code second, while replaceEx takes
                // the code before the name.
                string exName = exEntry.Item1;
                BaseDef.ExchangeCode ex = exEntry.Item2;
                // The symbol info is rebuilt by replaceEx with the single parsed exchange and its
                // name; the result pairs that updated info with the unchanged exchange list.
                return JsonParseUtil.jparser.Return<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>(new Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>(OrderUtil.replaceEx(this.symbolInfo, ex, exName), this.exList));
            }
        }
        /// <summary>
        /// Second step of the exchange chain; it runs after the list has been read and then reads
        /// one more exchange with ModelCommonUtil.exParser.
        /// </summary>
        [System.Serializable]
        internal sealed class BindExListStep : FSharpFunc<Tuple<string, BaseDef.ExchangeCode>[], JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderUtil.OrderSymbolInfo2 symbolInfo;
            [System.Diagnostics.DebuggerNonUserCode]
            internal BindExListStep(OrderUtil.OrderSymbolInfo2 symbolInfo)
            {
                this.symbolInfo = symbolInfo;
            }
            public override JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>> Invoke(Tuple<string, BaseDef.ExchangeCode>[] exList)
            {
                // The list parsed in the step before is kept as it is and passed through to the
                // result beside the updated symbol info.
                return JsonParseUtil.jparser.Bind<Tuple<string, BaseDef.ExchangeCode>, Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>(ModelCommonUtil.exParser, new OrderUtil.ReplaceExpressionStep(this.symbolInfo, exList));
            }
        }
        /// <summary>
        /// Entry step of the exchange chain, invoked with the symbol info to rewrite.
        /// </summary>
        [System.Serializable]
        internal sealed class ParseExListStep : FSharpFunc<OrderUtil.OrderSymbolInfo2, JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ParseExListStep()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>> Invoke(OrderUtil.OrderSymbolInfo2 symbolInfo)
            {
                // The list is read first with exListParser and the single exchange after it; the
                // list entries and the single exchange share the same (name, code) tuple shape.
                return JsonParseUtil.jparser.Bind<Tuple<string, BaseDef.ExchangeCode>[], Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>(OrderUtil.exListParser, new OrderUtil.BindExListStep(symbolInfo));
            }
        }
        /// <summary>
        /// Token-to-decimal converter that can serve as the value reader for atAs.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenToDecimal : FSharpFunc<JToken, decimal>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenToDecimal()
            {
            }
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // The explicit JToken-to-decimal conversion throws when the token cannot be read
                // as a number.
                return (decimal)value;
            }
        }
        /// <summary>
        /// Reads the "LowerLimit" token as a decimal for LowerLimitPairStep.
        /// </summary>
        [System.Serializable]
        internal sealed class LowerLimitToDecimal : FSharpFunc<JToken, decimal>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal LowerLimitToDecimal()
            {
            }
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // A missing key is handled by the <|> default in LowerLimitPairStep, not here.
                return (decimal)value;
            }
        }
        /// <summary>
        /// Ends the LowerLimit chain and holds the decimal that was passed into the chain.
        /// </summary>
        [System.Serializable]
        internal sealed class DecimalPairSwappedBuilder : FSharpFunc<decimal, JsonParseUtil.JsonParser<Tuple<decimal, decimal>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal first;
            [System.Diagnostics.DebuggerNonUserCode]
            internal DecimalPairSwappedBuilder(decimal first)
            {
                this.first = first;
            }
            public override JsonParseUtil.JsonParser<Tuple<decimal, decimal>> Invoke(decimal lowerLimit)
            {
                // The lower limit is placed first and the earlier value second, the reverse of
                // DecimalPairBuilder. For example, an earlier value of 150 and a LowerLimit of 140
                // give (140, 150).
                return JsonParseUtil.jparser.Return<Tuple<decimal, decimal>>(new Tuple<decimal, decimal>(lowerLimit, this.first));
            }
        }
        /// <summary>
        /// Entry step of the LowerLimit chain, invoked with the caller's decimal.
        /// </summary>
        [System.Serializable]
        internal sealed class LowerLimitPairStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<Tuple<decimal, decimal>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal LowerLimitPairStep()
            {
            }
            /// <summary>
            /// InvokeFast applies the curried &lt;|&gt; operator to the keyed parser and the
            /// default 0 in one call, giving a parser that yields a decimal whether or not the key
            /// is present.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<decimal, decimal>> Invoke(decimal first)
            {
                // A missing "LowerLimit" falls back to 0 through the <|> alternative, so the pair
                // is still built. For example, with an earlier value of 150 and no LowerLimit, the
                // result is (0, 150).
                return JsonParseUtil.jparser.Bind<decimal, Tuple<decimal, decimal>>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), JsonParseUtil.atAs<decimal>("LowerLimit", new OrderUtil.LowerLimitToDecimal()), 0M), new OrderUtil.DecimalPairSwappedBuilder(first));
            }
        }
        /// <summary>
        /// Same token-to-text conversion as JTokenValueString: invariant culture for formattable
        /// values, ToString otherwise, and empty text for null.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenToStringInvariant : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenToStringInvariant()
            {
            }
            public override string Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                object boxed = value;
                if (boxed != null)
                {
                    System.IFormattable formattable = boxed as System.IFormattable;
                    if (formattable != null)
                    {
                        // For example, a numeric value 1234.5 becomes "1234.5" even where the
                        // current culture writes a decimal comma.
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return boxed.ToString();
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Second token-to-decimal converter with the same explicit conversion as JTokenToDecimal.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenToDecimalAlt : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenToDecimalAlt()
            {
            }
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (decimal)value;
            }
        }
        /// <summary>
        /// Reads the "TTB" token as a decimal for TtbPairStep.
        /// </summary>
        [System.Serializable]
        internal sealed class TtbToDecimal : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal TtbToDecimal()
            {
            }
            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (decimal)value;
            }
        }
        /// <summary>
        /// Ends the TTB chain and holds the decimal that was passed into the chain.
        /// </summary>
        [System.Serializable]
        internal sealed class DecimalPairBuilder : FSharpFunc<decimal, JsonParseUtil.JsonParser<Tuple<decimal, decimal>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public decimal first;
            [System.Diagnostics.DebuggerNonUserCode]
            internal DecimalPairBuilder(decimal first)
            {
                this.first = first;
            }
            public override JsonParseUtil.JsonParser<Tuple<decimal, decimal>> Invoke(decimal ttb)
            {
                // Keeps read order, with the earlier value first and TTB second. For example, 12.5
                // and a TTB of 3 give (12.5, 3).
                return JsonParseUtil.jparser.Return<Tuple<decimal, decimal>>(new Tuple<decimal, decimal>(this.first, ttb));
            }
        }
        /// <summary>
        /// Entry step of the TTB chain; it has the same shape as LowerLimitPairStep but puts the
        /// result in the other order.
        /// </summary>
        [System.Serializable]
        internal sealed class TtbPairStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<Tuple<decimal, decimal>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal TtbPairStep()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<decimal, decimal>> Invoke(decimal first)
            {
                // A missing "TTB" falls back to 0. For example, with an earlier value of 12.5 and
                // no TTB, the result is (12.5, 0).
                return JsonParseUtil.jparser.Bind<decimal, Tuple<decimal, decimal>>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), JsonParseUtil.atAs<decimal>("TTB", new OrderUtil.TtbToDecimal()), 0M), new OrderUtil.DecimalPairBuilder(first));
            }
        }
        /// <summary>
        /// Reads "SystemMarginSell" as a bool for SystemMarginSellStep.
        /// </summary>
        [System.Serializable]
        internal sealed class SystemMarginSellToBool : FSharpFunc<JToken, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SystemMarginSellToBool()
            {
            }
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                // The explicit JToken-to-bool conversion throws when the token cannot be read as a
                // boolean.
                return (bool)jt;
            }
        }
        /// <summary>
        /// Reads "GeneralMarginBuy" as a bool for GeneralMarginBuyStep.
        /// </summary>
        [System.Serializable]
        internal sealed class GeneralMarginBuyToBool : FSharpFunc<JToken, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal GeneralMarginBuyToBool()
            {
            }
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                return (bool)jt;
            }
        }
        /// <summary>
        /// Reads "GeneralMarginSell" as a bool for GeneralMarginSellStep.
        /// </summary>
        [System.Serializable]
        internal sealed class GeneralMarginSellToBool : FSharpFunc<JToken, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal GeneralMarginSellToBool()
            {
            }
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                return (bool)jt;
            }
        }
        /// <summary>
        /// Token-to-bool converter with the same explicit conversion as the three margin
        /// converters.
        /// </summary>
        [System.Serializable]
        internal sealed class JTokenToBoolFlag : FSharpFunc<JToken, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal JTokenToBoolFlag()
            {
            }
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                return (bool)jt;
            }
        }
        /// <summary>
        /// Last step of the flag chain; it holds the caller's flag and the two margin flags read so
        /// far.
        /// </summary>
        [System.Serializable]
        internal sealed class BoolQuadrupleBuilder : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool first;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool systemMarginSell;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool generalMarginBuy;
            [System.Diagnostics.DebuggerNonUserCode]
            internal BoolQuadrupleBuilder(bool first, bool systemMarginSell, bool generalMarginBuy)
            {
                this.first = first;
                this.systemMarginSell = systemMarginSell;
                this.generalMarginBuy = generalMarginBuy;
            }
            public override JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> Invoke(bool generalMarginSell)
            {
                // Builds the flags in read order: first, SystemMarginSell, GeneralMarginBuy,
                // GeneralMarginSell. For example, true with SystemMarginSell true and both general
                // keys absent gives (true, true, false, false).
                return JsonParseUtil.jparser.Return<Tuple<bool, bool, bool, bool>>(new Tuple<bool, bool, bool, bool>(this.first, this.systemMarginSell, this.generalMarginBuy, generalMarginSell));
            }
        }
        /// <summary>
        /// Third step of the flag chain; it holds the caller's flag and SystemMarginSell.
        /// </summary>
        [System.Serializable]
        internal sealed class GeneralMarginSellStep : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool first;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool systemMarginSell;
            [System.Diagnostics.DebuggerNonUserCode]
            internal GeneralMarginSellStep(bool first, bool systemMarginSell)
            {
                this.first = first;
                this.systemMarginSell = systemMarginSell;
            }
            public override JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> Invoke(bool generalMarginBuy)
            {
                // Reads "GeneralMarginSell" with a default of false, then the builder assembles
                // all four flags.
                return JsonParseUtil.jparser.Bind<bool, Tuple<bool, bool, bool, bool>>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), JsonParseUtil.atAs<bool>("GeneralMarginSell", new OrderUtil.GeneralMarginSellToBool()), false), new OrderUtil.BoolQuadrupleBuilder(this.first, this.systemMarginSell, generalMarginBuy));
            }
        }
        /// <summary>
        /// Second step of the flag chain; it holds only the caller's flag.
        /// </summary>
        [System.Serializable]
        internal sealed class GeneralMarginBuyStep : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool first;
            [System.Diagnostics.DebuggerNonUserCode]
            internal GeneralMarginBuyStep(bool first)
            {
                this.first = first;
            }
            public override JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> Invoke(bool systemMarginSell)
            {
                // Reads "GeneralMarginBuy" with a default of false, carrying the earlier flags
                // forward.
                return JsonParseUtil.jparser.Bind<bool, Tuple<bool, bool, bool, bool>>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), JsonParseUtil.atAs<bool>("GeneralMarginBuy", new OrderUtil.GeneralMarginBuyToBool()), false), new OrderUtil.GeneralMarginSellStep(this.first, systemMarginSell));
            }
        }
        /// <summary>
        /// Entry step of the flag chain, invoked with the caller's own flag, which stays first in
        /// the result.
        /// </summary>
        [System.Serializable]
        internal sealed class SystemMarginSellStep : FSharpFunc<bool, JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal SystemMarginSellStep()
            {
            }
            public override JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> Invoke(bool first)
            {
                // Reads "SystemMarginSell" with a default of false, then continues with
                // GeneralMarginBuyStep. Each flag in the chain falls back to false on its own, so
                // an object that has none of the keys yields (first, false, false, false).
                return JsonParseUtil.jparser.Bind<bool, Tuple<bool, bool, bool, bool>>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), JsonParseUtil.atAs<bool>("SystemMarginSell", new OrderUtil.SystemMarginSellToBool()), false), new OrderUtil.GeneralMarginBuyStep(first));
            }
        }
    }
}
