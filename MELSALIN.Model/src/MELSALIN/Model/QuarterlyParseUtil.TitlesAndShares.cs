/*
 * Builds JSON parsers for a quarterly results block out of chained continuation closures. Each
 * step reads one named property with atAs<string> and a token-to-text converter, then hands
 * jparser.Bind a new closure that holds every value read so far, so properties are read in a fixed
 * order and the last closure builds the result. One chain reads six title strings and passes them,
 * with the value it started from, into BusinessResultStep; TupleToBlock and ItemToBlock make a
 * BlockF from a seven-part tuple or from a bare item list. A second chain reads Sales,
 * OrdinaryProfit, OperatingProfit and Eps into one KVOwner row, and KVItemsFromArray turns an
 * array of rows into items with toKVItems. A third chain joins OutstandingShares, its unit and a
 * formatted date into one string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;
using System.Globalization;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Reflection;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class QuarterlyParseUtil
    {
        /// <summary>
        /// Sixth and last title step: its fields hold the starting value and the SalesTitleName,
        /// OperatingProfitTitleName, OrdinaryProfitTitleName and NetProfitTitleName results, and
        /// its argument is the EpsTitleName result.
        /// </summary>
        internal sealed class DpsTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            /// <summary>
            /// Captured values are kept in read order, _arg17 first; DebuggerBrowsable(Never) only
            /// hides them from debugger variable windows and has no effect at run time.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg18;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg19;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg20;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg21;

            /// <summary>
            /// DebuggerNonUserCode makes the debugger treat the constructor as non-user code, so
            /// Just My Code stepping passes over it.
            /// </summary>
            [DebuggerNonUserCode]
            internal DpsTitleStep(string _arg17, string _arg18, string _arg19, string _arg20, string _arg21)
            {
                this._arg17 = _arg17;
                this._arg18 = _arg18;
                this._arg19 = _arg19;
                this._arg20 = _arg20;
                this._arg21 = _arg21;
            }

            /// <summary>
            /// _arg22 is the text read from EpsTitleName by EpsTitleStep's parser, passed here by
            /// Bind.
            /// </summary>
            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg22)
            {
                // Reads DpsTitleName last and hands all six strings gathered so far to
                // BusinessResultStep, whose own argument will be the DpsTitleName text; the
                // seven-part tuple returned here is whatever that step produces.
                return jparser.Bind(atAs<string>("DpsTitleName", new DpsTitleText()), new BusinessResultStep(_arg17, _arg18, _arg19, _arg20, _arg21, _arg22));
            }
        }

        /// <summary>
        /// Fifth title step: fields hold the starting value and the SalesTitleName,
        /// OperatingProfitTitleName and OrdinaryProfitTitleName results, and the argument is the
        /// NetProfitTitleName result.
        /// </summary>
        internal sealed class EpsTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg18;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg19;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg20;

            [DebuggerNonUserCodeAttribute]
            internal EpsTitleStep(string _arg17, string _arg18, string _arg19, string _arg20)
            {
                this._arg17 = _arg17;
                this._arg18 = _arg18;
                this._arg19 = _arg19;
                this._arg20 = _arg20;
            }

            /// <summary>
            /// _arg21 is the NetProfitTitleName text; it is stored as the fifth field of the next
            /// step.
            /// </summary>
            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg21)
            {
                // Adds one more captured value per step, so DpsTitleStep is built with five
                // strings where this step holds four.
                return jparser.Bind(atAs<string>("EpsTitleName", new EpsTitleText()), new DpsTitleStep(_arg17, _arg18, _arg19, _arg20, _arg21));
            }
        }

        /// <summary>
        /// Fourth title step: fields hold the starting value, SalesTitleName and
        /// OperatingProfitTitleName, and the argument is the OrdinaryProfitTitleName result.
        /// </summary>
        internal sealed class NetProfitTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg18;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg19;

            [DebuggerNonUserCodeAttribute]
            internal NetProfitTitleStep(string _arg17, string _arg18, string _arg19)
            {
                this._arg17 = _arg17;
                this._arg18 = _arg18;
                this._arg19 = _arg19;
            }

            /// <summary>
            /// _arg20 is the OrdinaryProfitTitleName text.
            /// </summary>
            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg20)
            {
                // The NetProfitTitleName property uses the JTokenInvariantText5 converter, unlike
                // the converters used by the earlier title steps.
                return jparser.Bind(atAs<string>("NetProfitTitleName", new JTokenInvariantText5()), new EpsTitleStep(_arg17, _arg18, _arg19, _arg20));
            }
        }

        /// <summary>
        /// Third title step: fields hold the starting value and the SalesTitleName result, and the
        /// argument is the OperatingProfitTitleName result.
        /// </summary>
        internal sealed class OrdinaryProfitTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg18;

            [DebuggerNonUserCodeAttribute]
            internal OrdinaryProfitTitleStep(string _arg17, string _arg18)
            {
                this._arg17 = _arg17;
                this._arg18 = _arg18;
            }

            /// <summary>
            /// _arg19 is the OperatingProfitTitleName text.
            /// </summary>
            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg19)
            {
                // Passing _arg17 and _arg18 on unchanged keeps their positions fixed, which is
                // what lets TupleToBlock map tuple items to BlockF by position.
                return jparser.Bind(atAs<string>("OrdinaryProfitTitleName", new JTokenInvariantText4()), new NetProfitTitleStep(_arg17, _arg18, _arg19));
            }
        }

        /// <summary>
        /// Second title step: holds only the starting value, and its argument is the SalesTitleName
        /// result.
        /// </summary>
        internal sealed class OperatingProfitTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg17;

            [DebuggerNonUserCodeAttribute]
            internal OperatingProfitTitleStep(string _arg17)
            {
                this._arg17 = _arg17;
            }

            /// <summary>
            /// _arg18 is the SalesTitleName text read by SalesTitleStep's parser.
            /// </summary>
            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg18)
            {
                return jparser.Bind(atAs<string>("OperatingProfitTitleName", new JTokenInvariantText3()), new OrdinaryProfitTitleStep(_arg17, _arg18));
            }
        }

        /// <summary>
        /// First title step; it carries no state. Its argument is the result of whichever parser
        /// was bound before it, and that value travels through every later step as _arg17.
        /// </summary>
        internal sealed class SalesTitleStep : FSharpFunc<string, JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>>>
        {
            [DebuggerNonUserCode]
            internal SalesTitleStep()
            {
            }

            public override JsonParser<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>> Invoke(string _arg17)
            {
                // Starts the title reads with SalesTitleName and seeds the next step with the
                // incoming value.
                return jparser.Bind(atAs<string>("SalesTitleName", new JTokenInvariantText2()), new OperatingProfitTitleStep(_arg17));
            }
        }

        /// <summary>
        /// Converts the seven-part tuple into a BlockF strictly by position: the item list first,
        /// then the six strings in tuple order.
        /// </summary>
        internal sealed class TupleToBlock : FSharpFunc<Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string>, JsonParser<BlockF>>
        {
            [DebuggerNonUserCode]
            internal TupleToBlock()
            {
            }

            public override JsonParser<BlockF> Invoke(Tuple<Items.ObservableItems<KVOwner>, string, string, string, string, string, string> _arg25)
            {
                // Item1 goes to the first BlockF argument and Item7 to the last; reordering the
                // constructor arguments would shift every title by one slot.
                return jparser.Return((new BlockF(_arg25.Item1, _arg25.Item2, _arg25.Item3, _arg25.Item4, _arg25.Item5, _arg25.Item6, _arg25.Item7)));
            }
        }

        /// <summary>
        /// Wraps a one-argument string function and forwards each call to it unchanged.
        /// </summary>
        internal sealed class InnerStringFunc : FSharpFunc<string, string>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCodeAttribute]
            internal InnerStringFunc(FSharpFunc<string, string> clo2)
            {
                this.Inner = clo2;
            }

            /// <summary>
            /// Returns exactly what Inner returns for the same argument.
            /// </summary>
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }

        /// <summary>
        /// Wraps a curried two-argument string function so that applying it to a then b gives the
        /// same result as Outer.Invoke(a).Invoke(b).
        /// </summary>
        internal sealed class CurriedStringFunc : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            [DebuggerNonUserCodeAttribute]
            internal CurriedStringFunc(FSharpFunc<string, FSharpFunc<string, string>> clo1)
            {
                this.Outer = clo1;
            }

            /// <summary>
            /// Each call runs Outer on the first argument once and allocates a fresh
            /// InnerStringFunc around the function it returns.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> clo2 = Outer.Invoke(arg10);

                return new InnerStringFunc(clo2);
            }
        }

        /// <summary>
        /// Turns a JToken into text: null becomes an empty string, an IFormattable token is
        /// formatted with the invariant culture, and any other token uses ToString().
        /// </summary>
        internal sealed class TokenPlainText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenPlainText()
            {
            }

            public override string Invoke(JToken value)
            {
                // The token is cast to object so the null test and the IFormattable test work on
                // the reference itself.
                object arg00 = (object)value;

                if (null != arg00)
                {
                    // In Newtonsoft.Json, JValue implements IFormattable, while containers such as
                    // JObject and JArray do not and fall to the else branch.
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        // The null format string asks for the general format, and the invariant
                        // culture keeps the output independent of the machine's culture. For
                        // example, a float value 1.5 gives "1.5" even where the current culture
                        // uses a decimal comma.
                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        // For JObject or JArray, Json.NET's ToString() returns the token's JSON
                        // text, indented.
                        return other.ToString();
                    }
                }
                else
                {
                    // A null token gives "", so later steps receive an empty string rather than
                    // null.
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; SalesKVStep uses it for the Sales property.
        /// </summary>
        internal sealed class SalesText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal SalesText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; OrdinaryProfitKVStep uses it for the
        /// OrdinaryProfit property.
        /// </summary>
        internal sealed class OrdinaryProfitText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal OrdinaryProfitText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; OperatingProfitKVStep uses it for the
        /// OperatingProfit property.
        /// </summary>
        internal sealed class OperatingProfitText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal OperatingProfitText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; EpsKVStep uses it for the Eps property.
        /// </summary>
        internal sealed class EpsText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal EpsText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Last step of the row chain: _arg1 is the value SalesKVStep started with, _arg2 is Sales,
        /// _arg3 is OrdinaryProfit and _arg4 is OperatingProfit, and the argument is the Eps text.
        /// </summary>
        internal sealed class KVOwnerBuilder : FSharpFunc<string, JsonParser<KVOwner>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg3;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg4;

            [DebuggerNonUserCodeAttribute]
            internal KVOwnerBuilder(string _arg1, string _arg2, string _arg3, string _arg4)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
                this._arg4 = _arg4;
            }

            /// <summary>
            /// _arg5 is the Eps text and goes into the row as it is, without number formatting.
            /// </summary>
            public override JsonParser<KVOwner> Invoke(string _arg5)
            {
                // Only gives jparser a local name; nothing else happens here.
                JsonParserBuilder matchValue = jparser;

                // The keys are in the order Period, Sales, OpeProfit, OrdProfit, Eps, but the
                // reads came in the order Sales, OrdinaryProfit, OperatingProfit. So OpeProfit
                // takes _arg4 and OrdProfit takes _arg3, and giving each its own-number field
                // would swap the two profits. Sales and both profits pass through formatDec with
                // "{0:N0}", the .NET pattern for grouped digits with no decimals. Period and Eps
                // are stored unchanged.
                IEnumerable<Tuple<string, string>> pairs = Operators.CreateSequence<Tuple<string, string>>(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Period", _arg1), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Sales", formatDec(_arg2, "{0:N0}")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("OpeProfit", formatDec(_arg4, "{0:N0}")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("OrdProfit", formatDec(_arg3, "{0:N0}")), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Eps", _arg5), FSharpList<Tuple<string, string>>.Empty))))));

                // A new KVOwner is created on every invocation, so rows from different parses
                // never share state.
                KVOwner kvowner = new KVOwner();

                kvowner.SetKV(pairs);

                // Return wraps the finished row in a JsonParser so it can end the Bind chain.
                var result = matchValue.Return(kvowner);

                return result;
            }
        }

        /// <summary>
        /// Fourth row step: fields hold the starting value, Sales and OrdinaryProfit, and the
        /// argument is the OperatingProfit text.
        /// </summary>
        internal sealed class EpsKVStep : FSharpFunc<string, JsonParser<KVOwner>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg3;

            [DebuggerNonUserCodeAttribute]
            internal EpsKVStep(string _arg1, string _arg2, string _arg3)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
            }

            public override JsonParser<KVOwner> Invoke(string _arg4)
            {
                // Reads Eps last, then hands all four earlier values plus the Eps text to
                // KVOwnerBuilder.
                return jparser.Bind(atAs<string>("Eps", new EpsText()), new KVOwnerBuilder(_arg1, _arg2, _arg3, _arg4));
            }
        }

        /// <summary>
        /// Third row step: fields hold the starting value and Sales, and the argument is the
        /// OrdinaryProfit text.
        /// </summary>
        internal sealed class OperatingProfitKVStep : FSharpFunc<string, JsonParser<KVOwner>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerNonUserCodeAttribute]
            internal OperatingProfitKVStep(string _arg1, string _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            public override JsonParser<KVOwner> Invoke(string _arg3)
            {
                // OperatingProfit is read after OrdinaryProfit, which is why its value lands in
                // _arg4 of the later steps.
                return jparser.Bind(atAs<string>("OperatingProfit", new OperatingProfitText()), new EpsKVStep(_arg1, _arg2, _arg3));
            }
        }

        /// <summary>
        /// Second row step: holds the starting value, and its argument is the Sales text.
        /// </summary>
        internal sealed class OrdinaryProfitKVStep : FSharpFunc<string, JsonParser<KVOwner>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerNonUserCodeAttribute]
            internal OrdinaryProfitKVStep(string _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<KVOwner> Invoke(string _arg2)
            {
                // OrdinaryProfit is read second, so its value becomes _arg3 downstream.
                return jparser.Bind(atAs<string>("OrdinaryProfit", new OrdinaryProfitText()), new OperatingProfitKVStep(_arg1, _arg2));
            }
        }

        /// <summary>
        /// First row step; it carries no state. The value it is invoked with becomes the row's
        /// Period in KVOwnerBuilder.
        /// </summary>
        internal sealed class SalesKVStep : FSharpFunc<string, JsonParser<KVOwner>>
        {
            [DebuggerNonUserCode]
            internal SalesKVStep()
            {
            }

            public override JsonParser<KVOwner> Invoke(string _arg1)
            {
                // Reads Sales first and passes the incoming Period value on as _arg1.
                return jparser.Bind(atAs<string>("Sales", new SalesText()), new OrdinaryProfitKVStep(_arg1));
            }
        }

        /// <summary>
        /// Lifts an array of already built rows into a parser result of observable items.
        /// </summary>
        internal sealed class KVItemsFromArray : FSharpFunc<KVOwner[], JsonParser<Items.ObservableItems<KVOwner>>>
        {
            [DebuggerNonUserCode]
            internal KVItemsFromArray()
            {
            }

            public override JsonParser<Items.ObservableItems<KVOwner>> Invoke(KVOwner[] _arg6)
            {
                // The array goes to toKVItems in the order it was given.
                return jparser.Return(toKVItems(_arg6));
            }
        }

        /// <summary>
        /// Builds a BlockF from the items alone and puts empty strings in all six title positions,
        /// where TupleToBlock fills them from the title chain.
        /// </summary>
        internal sealed class ItemToBlock : FSharpFunc<Items.ObservableItems<KVOwner>, JsonParser<BlockF>>
        {
            [DebuggerNonUserCode]
            internal ItemToBlock()
            {
            }

            public override JsonParser<BlockF> Invoke(Items.ObservableItems<KVOwner> _arg7)
            {
                // The six "" arguments fill the same positions that TupleToBlock fills with Item2
                // to Item7.
                return jparser.Return(new BlockF(_arg7, "", "", "", "", "", ""));
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText.
        /// </summary>
        internal sealed class TokenInvariantText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenInvariantText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; SharesStep uses it for the OutstandingShares
        /// property.
        /// </summary>
        internal sealed class OutstandingSharesText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal OutstandingSharesText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText; SharesUnitStep uses it for the
        /// OutstandingSharesUnit property.
        /// </summary>
        internal sealed class OutstandingSharesUnitText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal OutstandingSharesUnitText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Last shares step: _arg1 is the value SharesStep was invoked with, _arg2 is the
        /// OutstandingShares text, and the argument is the unit text.
        /// </summary>
        internal sealed class SharesFormatStep : FSharpFunc<string, JsonParser<string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg2;

            [DebuggerNonUserCodeAttribute]
            internal SharesFormatStep(string _arg1, string _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            public override JsonParser<string> Invoke(string _arg3)
            {
                // Joins three parts with no separators: the count formatted by formatDec with
                // "{0:N0}", the unit, and formatDate's output for _arg1 with the patterns yyyyMMdd
                // and (MM/dd). For example, if formatDec gives "1,234,567", the unit is "X" and
                // formatDate gives "(03/31)", the result is "1,234,567X(03/31)".
                return jparser.Return((((formatDec(_arg2, "{0:N0}") + _arg3) + formatDate(_arg1, "yyyyMMdd", "(MM/dd)", "OutstandingSharesDate"))));
            }
        }

        /// <summary>
        /// Second shares step: holds the value SharesStep started with, and its argument is the
        /// OutstandingShares text.
        /// </summary>
        internal sealed class SharesUnitStep : FSharpFunc<string, JsonParser<string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerNonUserCodeAttribute]
            internal SharesUnitStep(string _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<string> Invoke(string _arg2)
            {
                // Reads the unit after the count, so SharesFormatStep receives the count in _arg2
                // and the unit as its argument.
                return jparser.Bind(atAs<string>("OutstandingSharesUnit", new OutstandingSharesUnitText()), new SharesFormatStep(_arg1, _arg2));
            }
        }

        /// <summary>
        /// First shares step; it carries no state. The value it is invoked with later goes to
        /// formatDate as the date part of the text.
        /// </summary>
        internal sealed class SharesStep : FSharpFunc<string, JsonParser<string>>
        {
            [DebuggerNonUserCode]
            internal SharesStep()
            {
            }

            public override JsonParser<string> Invoke(string _arg1)
            {
                // Reads OutstandingShares first and passes the incoming value along as _arg1.
                return jparser.Bind(atAs<string>("OutstandingShares", new OutstandingSharesText()), new SharesUnitStep(_arg1));
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText.
        /// </summary>
        internal sealed class TokenOutputText : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal TokenOutputText()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Same conversion rule as TokenPlainText.
        /// </summary>
        internal sealed class AdditionalValueTextConverter : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal AdditionalValueTextConverter()
            {
            }

            public override string Invoke(JToken value)
            {
                object arg00 = (object)value;

                if (null != arg00)
                {
                    IFormattable objectArg00 = arg00 as IFormattable;

                    IFormattable matchValue;

                    if (null != objectArg00)
                    {
                        matchValue = objectArg00;

                        return matchValue.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        object other = arg00;

                        return other.ToString();
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        internal sealed partial class EpsStepState : FSharpFunc<string, JsonParser<KVOwner>>
        {
            /// <summary>
            /// Holds the Eps text that becomes the row's Eps value.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public string _arg4;

            /// <summary>
            /// A row holding only the Eps read before (_arg4) under the given period.
            /// </summary>
            public override JsonParser<KVOwner> Invoke(string _arg5)
            {
                // A fresh row is built on every call.
                KVOwner kvowner = new KVOwner();
                // Only two pairs are stored, Period from the argument and then Eps from the field,
                // and neither is passed through formatDec. The F# list is given to SetKV directly,
                // because FSharpList is already an enumerable of tuples.
                kvowner.SetKV(FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Period", _arg5), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Eps", _arg4), FSharpList<Tuple<string, string>>.Empty)));
                // Return ends the chain with this partial row as the parser's result.
                return jparser.Return(kvowner);
            }
        }
    }
}
