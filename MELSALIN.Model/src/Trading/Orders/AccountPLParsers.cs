/*
 * Supplies the F# closure objects that the account profit-and-loss view models pass to JSON
 * parsing, messaging and picker events. Two parser chains are built with jparser.Bind. One reads
 * Name, Unit and Value from a JSON object into a KVOwner. The other reads DividendFlg through
 * TotalPLValue into a seven-item tuple, and a further step joins the DividendInfo and TotalInfo
 * arrays with an earlier array into a triple. In each chain a closure carries the values read so
 * far in its fields and hands them to the next closure, so the nesting fixes the order in which
 * keys are read. The remaining closures post view messages, wrap picker selections, add or remove
 * handlers on Subject.Changed, and make AccountPLDetailVM request data when the year, month or
 * span changes, with the month paths skipping the request while isIniting is set.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using KVOwnerTriple = System.Tuple<MELSALIN.Model.KVOwner[], MELSALIN.Model.KVOwner[], MELSALIN.Model.KVOwner[]>;
using PLLabelTuple = System.Tuple<bool, bool, string, string, string, string, string>;

namespace Trading.Orders
{
    /// <summary>
    /// Static holder for the closures. Where a nested type keeps state, it sits in public fields
    /// set by a constructor or an object initializer, and Unit-returning Invoke methods return null
    /// because F# represents unit as null in .NET.
    /// </summary>
    internal static class AccountPLParsers
    {
        /// Turns a token into text, culture-invariant where the token is formattable.
        private static string TokenToString(JToken value)
        {
            object token = value;
            // A null token gives an empty string rather than null, so every converter built on
            // this method hands the parser chains a non-null string.
            if (token == null)
            {
                return "";
            }
            // JValue implements IFormattable, so scalar tokens take this path. A numeric 1.5
            // prints as "1.5" whatever the machine's decimal separator is.
            var formattable = token as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            // Tokens that are not formattable, such as objects or arrays, fall back to ToString,
            // which for Json.NET containers gives their JSON text.
            return token.ToString();
        }

        /// <summary>
        /// Posts a message on behalf of one fixed AccountPLVM through GlobalDef.postVMsg. Its
        /// message type is object, unlike DetailPostVMsgHandler, which is typed to ViewMessage.
        /// </summary>
        internal sealed class PostAccountPLVMHandler : FSharpFunc<object, Unit>
        {
            public AccountPLVM sender;

            internal PostAccountPLVMHandler(AccountPLVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(object vMsg)
            {
                GlobalDef.postVMsg<AccountPLVM, object>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// GenericTokenToString, NameTokenToString, UnitTokenToString and ValueTokenToString behave
        /// the same way: each delegates to TokenToString, with null becoming an empty string and
        /// invariant formatting for scalars.
        /// </summary>
        internal sealed class GenericTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// Converter that NameKVParser pairs with the Name key.
        /// </summary>
        internal sealed class NameTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// Converter that UnitKVParser pairs with the Unit key.
        /// </summary>
        internal sealed class UnitTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// Converter that ValueKVParser pairs with the Value key.
        /// </summary>
        internal sealed class ValueTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// Last link of the KVOwner chain. By the time it runs, name and unit are captured in
        /// fields and the Value text arrives as the argument.
        /// </summary>
        internal sealed class ToKVOwnerParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public AccountPLVM viewModel;
            public string name;
            public string unit;

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string value)
            {
                // toKVOwner takes its arguments as name, value, unit, not in the order the keys
                // are read (Name, Unit, Value). Return lifts the finished KVOwner into a parser so
                // it can close the Bind chain.
                return JsonParseUtil.jparser.Return<KVOwner>(viewModel.toKVOwner(name, value, unit));
            }
        }

        /// <summary>
        /// Third link: receives the Unit text, reads the Value key, and passes viewModel, name and
        /// unit on to ToKVOwnerParser.
        /// </summary>
        internal sealed class ValueKVParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public AccountPLVM viewModel;
            public string name;

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string unit)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("Value", new ValueTokenToString()),
                    new ToKVOwnerParser { viewModel = viewModel, name = name, unit = unit });
            }
        }

        /// <summary>
        /// Second link: receives the Name text, reads the Unit key, and passes the name on to
        /// ValueKVParser.
        /// </summary>
        internal sealed class UnitKVParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public AccountPLVM viewModel;

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string name)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("Unit", new UnitTokenToString()),
                    new ValueKVParser { viewModel = viewModel, name = name });
            }
        }

        /// <summary>
        /// Entry link of the KVOwner chain. Its string input is discarded, so the chain can be
        /// bound after any string-producing parser. It reads Name to start the Name, Unit, Value
        /// sequence, with viewModel passed down every link.
        /// </summary>
        internal sealed class NameKVParser : FSharpFunc<string, JsonParseUtil.JsonParser<KVOwner>>
        {
            public AccountPLVM viewModel;

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(string ignored)
            {
                return JsonParseUtil.jparser.Bind<string, KVOwner>(
                    JsonParseUtil.atAs<string>("Name", new NameTokenToString()),
                    new UnitKVParser { viewModel = viewModel });
            }
        }

        /// <summary>
        /// Last step of the info chain. It fixes the triple's order as the leading array, then
        /// DividendInfo, then TotalInfo.
        /// </summary>
        internal sealed class KVOwnerTupleBuilder : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwnerTriple>>
        {
            public KVOwner[] leading;
            public KVOwner[] dividendInfo;

            internal KVOwnerTupleBuilder(KVOwner[] leading, KVOwner[] dividendInfo)
            {
                this.leading = leading;
                this.dividendInfo = dividendInfo;
            }

            public override JsonParseUtil.JsonParser<KVOwnerTriple> Invoke(KVOwner[] totalInfo)
            {
                return JsonParseUtil.jparser.Return<KVOwnerTriple>(new KVOwnerTriple(leading, dividendInfo, totalInfo));
            }
        }

        /// <summary>
        /// Middle step: receives the DividendInfo array, then parses TotalInfo with the same item
        /// parser. The items in both arrays are therefore read by the same kvParser.
        /// </summary>
        internal sealed class TotalInfoParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwnerTriple>>
        {
            public JsonParseUtil.JsonParser<KVOwner> kvParser;
            public KVOwner[] leading;

            internal TotalInfoParser(JsonParseUtil.JsonParser<KVOwner> kvParser, KVOwner[] leading)
            {
                this.kvParser = kvParser;
                this.leading = leading;
            }

            public override JsonParseUtil.JsonParser<KVOwnerTriple> Invoke(KVOwner[] dividendInfo)
            {
                return JsonParseUtil.jparser.Bind<KVOwner[], KVOwnerTriple>(
                    JsonParseUtil.parseAt<KVOwner[]>("TotalInfo", JsonParseUtil.arrayAs<KVOwner>(kvParser)),
                    new KVOwnerTupleBuilder(leading, dividendInfo));
            }
        }

        /// <summary>
        /// Entry step: takes an array that was already parsed, then parses DividendInfo and
        /// TotalInfo in that order. The single kvParser is passed on to TotalInfoParser so that
        /// items in both arrays are decoded alike.
        /// </summary>
        internal sealed class DividendInfoParser : FSharpFunc<KVOwner[], JsonParseUtil.JsonParser<KVOwnerTriple>>
        {
            public JsonParseUtil.JsonParser<KVOwner> kvParser;

            internal DividendInfoParser(JsonParseUtil.JsonParser<KVOwner> kvParser)
            {
                this.kvParser = kvParser;
            }

            public override JsonParseUtil.JsonParser<KVOwnerTriple> Invoke(KVOwner[] leading)
            {
                // For example, if DividendInfo holds two objects and TotalInfo holds one, the
                // result is (leading, a two-item array, a one-item array).
                return JsonParseUtil.jparser.Bind<KVOwner[], KVOwnerTriple>(
                    JsonParseUtil.parseAt<KVOwner[]>("DividendInfo", JsonParseUtil.arrayAs<KVOwner>(kvParser)),
                    new TotalInfoParser(kvParser, leading));
            }
        }

        /// <summary>
        /// Uses Json.NET's explicit JToken-to-bool conversion, which throws when the token's value
        /// cannot be converted to a Boolean.
        /// </summary>
        internal sealed class BoolTokenConverter : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// Same conversion as BoolTokenConverter; DividendFlagParser uses it for the DividendFlg
        /// key.
        /// </summary>
        internal sealed class DividendFlagConverter : FSharpFunc<JToken, bool>
        {
            public override bool Invoke(JToken jt)
            {
                return (bool)jt;
            }
        }

        /// <summary>
        /// The converters for DividendDay, CreationDay, YearTMinus1, YearTMinus0
        /// (OptionalTokenToString) and TotalPLValue all defer to TokenToString, so each field in
        /// the label tuple arrives as text.
        /// </summary>
        internal sealed class DividendDayTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        internal sealed class CreationDayTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        internal sealed class YearTMinus1TokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// YearTMinus0Parser uses this converter for the YearTMinus0 key; it converts exactly like
        /// the others.
        /// </summary>
        internal sealed class OptionalTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        internal sealed class TotalPLValueTokenToString : FSharpFunc<JToken, string>
        {
            public override string Invoke(JToken value)
            {
                return TokenToString(value);
            }
        }

        /// <summary>
        /// Final link of the label chain. It holds the six earlier values and, given TotalPLValue,
        /// builds the tuple as firstFlag, dividendFlag, DividendDay, CreationDay, YearTMinus1,
        /// YearTMinus0, TotalPLValue.
        /// </summary>
        internal sealed class PLTupleCompleter : FSharpFunc<string, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;
            public bool dividendFlag;
            public string dividendDay;
            public string creationDay;
            public string yearTMinus1;
            public string yearTMinus0;

            internal PLTupleCompleter(bool firstFlag, bool dividendFlag, string dividendDay, string creationDay, string yearTMinus1, string yearTMinus0)
            {
                this.firstFlag = firstFlag;
                this.dividendFlag = dividendFlag;
                this.dividendDay = dividendDay;
                this.creationDay = creationDay;
                this.yearTMinus1 = yearTMinus1;
                this.yearTMinus0 = yearTMinus0;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(string totalPLValue)
            {
                return JsonParseUtil.jparser.Return<PLLabelTuple>(
                    new PLLabelTuple(firstFlag, dividendFlag, dividendDay, creationDay, yearTMinus1, yearTMinus0, totalPLValue));
            }
        }

        /// <summary>
        /// Sixth link: receives the YearTMinus0 text, reads TotalPLValue, and passes all six values
        /// on to PLTupleCompleter.
        /// </summary>
        internal sealed class TotalPLValueParser : FSharpFunc<string, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;
            public bool dividendFlag;
            public string dividendDay;
            public string creationDay;
            public string yearTMinus1;

            internal TotalPLValueParser(bool firstFlag, bool dividendFlag, string dividendDay, string creationDay, string yearTMinus1)
            {
                this.firstFlag = firstFlag;
                this.dividendFlag = dividendFlag;
                this.dividendDay = dividendDay;
                this.creationDay = creationDay;
                this.yearTMinus1 = yearTMinus1;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(string yearTMinus0)
            {
                return JsonParseUtil.jparser.Bind<string, PLLabelTuple>(
                    JsonParseUtil.atAs<string>("TotalPLValue", new TotalPLValueTokenToString()),
                    new PLTupleCompleter(firstFlag, dividendFlag, dividendDay, creationDay, yearTMinus1, yearTMinus0));
            }
        }

        /// <summary>
        /// Fifth link: receives the YearTMinus1 text and reads YearTMinus0 with
        /// OptionalTokenToString.
        /// </summary>
        internal sealed class YearTMinus0Parser : FSharpFunc<string, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;
            public bool dividendFlag;
            public string dividendDay;
            public string creationDay;

            internal YearTMinus0Parser(bool firstFlag, bool dividendFlag, string dividendDay, string creationDay)
            {
                this.firstFlag = firstFlag;
                this.dividendFlag = dividendFlag;
                this.dividendDay = dividendDay;
                this.creationDay = creationDay;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(string yearTMinus1)
            {
                return JsonParseUtil.jparser.Bind<string, PLLabelTuple>(
                    JsonParseUtil.atAs<string>("YearTMinus0", new OptionalTokenToString()),
                    new TotalPLValueParser(firstFlag, dividendFlag, dividendDay, creationDay, yearTMinus1));
            }
        }

        /// <summary>
        /// Fourth link: receives the CreationDay text and reads YearTMinus1.
        /// </summary>
        internal sealed class YearTMinus1Parser : FSharpFunc<string, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;
            public bool dividendFlag;
            public string dividendDay;

            internal YearTMinus1Parser(bool firstFlag, bool dividendFlag, string dividendDay)
            {
                this.firstFlag = firstFlag;
                this.dividendFlag = dividendFlag;
                this.dividendDay = dividendDay;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(string creationDay)
            {
                return JsonParseUtil.jparser.Bind<string, PLLabelTuple>(
                    JsonParseUtil.atAs<string>("YearTMinus1", new YearTMinus1TokenToString()),
                    new YearTMinus0Parser(firstFlag, dividendFlag, dividendDay, creationDay));
            }
        }

        /// <summary>
        /// Third link: receives the DividendDay text and reads CreationDay.
        /// </summary>
        internal sealed class CreationDayParser : FSharpFunc<string, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;
            public bool dividendFlag;

            internal CreationDayParser(bool firstFlag, bool dividendFlag)
            {
                this.firstFlag = firstFlag;
                this.dividendFlag = dividendFlag;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(string dividendDay)
            {
                return JsonParseUtil.jparser.Bind<string, PLLabelTuple>(
                    JsonParseUtil.atAs<string>("CreationDay", new CreationDayTokenToString()),
                    new YearTMinus1Parser(firstFlag, dividendFlag, dividendDay));
            }
        }

        /// <summary>
        /// Second link: receives the DividendFlg value and reads DividendDay, carrying firstFlag
        /// unchanged.
        /// </summary>
        internal sealed class DividendDayParser : FSharpFunc<bool, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public bool firstFlag;

            internal DividendDayParser(bool firstFlag)
            {
                this.firstFlag = firstFlag;
            }

            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(bool dividendFlag)
            {
                return JsonParseUtil.jparser.Bind<string, PLLabelTuple>(
                    JsonParseUtil.atAs<string>("DividendDay", new DividendDayTokenToString()),
                    new CreationDayParser(firstFlag, dividendFlag));
            }
        }

        /// <summary>
        /// Entry link of the label chain. Its boolean input comes from whatever parser it is bound
        /// after and ends up unchanged in the tuple's first slot. It then reads the DividendFlg
        /// key.
        /// </summary>
        internal sealed class DividendFlagParser : FSharpFunc<bool, JsonParseUtil.JsonParser<PLLabelTuple>>
        {
            public override JsonParseUtil.JsonParser<PLLabelTuple> Invoke(bool firstFlag)
            {
                // Each link builds its successor inside Invoke, so the values gathered so far move
                // forward through constructor arguments rather than shared state, and a key is
                // read only once the link before it has produced its value.
                return JsonParseUtil.jparser.Bind<bool, PLLabelTuple>(
                    JsonParseUtil.atAs<bool>("DividendFlg", new DividendFlagConverter()),
                    new DividendDayParser(firstFlag));
            }
        }

        /// <summary>
        /// Passes a token to AccountPLVM.convF and reports unit, so it can stand where an F#
        /// function returning unit is expected.
        /// </summary>
        internal sealed class ConvFHandler : FSharpFunc<JToken, Unit>
        {
            public AccountPLVM viewModel;

            public override Unit Invoke(JToken jt)
            {
                viewModel.convF(jt);
                return null;
            }
        }

        /// <summary>
        /// Posts ViewMessage values on behalf of one fixed AccountPLDetailVM through
        /// GlobalDef.postVMsg.
        /// </summary>
        internal sealed class DetailPostVMsgHandler : FSharpFunc<ViewMessage, Unit>
        {
            public AccountPLDetailVM sender;

            internal DetailPostVMsgHandler(AccountPLDetailVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<AccountPLDetailVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Identity function on strings; PassThroughString does the same.
        /// </summary>
        internal sealed class IdentityString : FSharpFunc<string, string>
        {
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Wraps a PickSet in a VMSelect message and hands it to the captured post function;
        /// PickSetSelectForwarder and PickSetSelectionRelay do the same.
        /// </summary>
        internal sealed class PickSetForwarder : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            internal PickSetForwarder(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                // Posting happens only through the postVMsg function this instance was built with,
                // for example a DetailPostVMsgHandler, and its result is returned as is.
                return postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Reads _monthPickItems on every call instead of capturing it at construction, so the
        /// caller sees whatever list the field holds at that moment.
        /// </summary>
        internal sealed class MonthPickItemsGetter : FSharpFunc<Unit, FSharpList<Tuple<string, int>>>
        {
            public AccountPLDetailVM viewModel;

            public override FSharpList<Tuple<string, int>> Invoke(Unit ignored)
            {
                return viewModel._monthPickItems;
            }
        }

        /// <summary>
        /// Yields 0 on every call, whatever the input.
        /// </summary>
        internal sealed class ZeroProvider : FSharpFunc<Unit, int>
        {
            public override int Invoke(Unit ignored)
            {
                return 0;
            }
        }

        internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        internal sealed class PassThroughString : FSharpFunc<string, string>
        {
            public override string Invoke(string x)
            {
                return x;
            }
        }

        internal sealed class PickSetSelectionRelay : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            internal PickSetSelectionRelay(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Ignores the span tuple and calls _req on every change it receives; this path has no
        /// isIniting check.
        /// </summary>
        internal sealed class RequestOnSpanChanged : FSharpFunc<Tuple<string, SpanType>, Unit>
        {
            public AccountPLDetailVM viewModel;

            public override Unit Invoke(Tuple<string, SpanType> tupledArg)
            {
                viewModel._req();
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the subject's Changed event.
        /// </summary>
        internal sealed class SpanSubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpanType>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpanType>> eventTarget;

            internal SpanSubscriber(CommonUtil.Subject<Tuple<string, SpanType>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpanType>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from Changed. Delegate removal matches by equality, so it detaches
        /// only a delegate equal to one that was added, such as the same instance given to
        /// SpanSubscriber.
        /// </summary>
        internal sealed class SpanUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, SpanType>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, SpanType>> eventTarget;

            internal SpanUnsubscriber(CommonUtil.Subject<Tuple<string, SpanType>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, SpanType>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# function that takes the sender and then the args into the
        /// two-argument method an FSharpHandler delegate needs.
        /// </summary>
        internal sealed class SpanHandlerInvoker
        {
            public FSharpFunc<object, FSharpFunc<Tuple<string, SpanType>, Unit>> callback;

            public SpanHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, SpanType>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Tuple<string, SpanType> args)
            {
                // InvokeFast applies both arguments in one call when the function supports
                // two-argument application and otherwise applies them one at a time.
                FSharpFunc<object, Tuple<string, SpanType>>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Each call makes a new SpanHandlerInvoker, so two handlers built from the same callback
        /// are distinct delegates and must each be removed separately.
        /// </summary>
        internal sealed class SpanHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, SpanType>, Unit>>, FSharpHandler<Tuple<string, SpanType>>>
        {
            public override FSharpHandler<Tuple<string, SpanType>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, SpanType>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, SpanType>>(new SpanHandlerInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Reacts to a year change, with the year in Item2. It may request data first and then
        /// limits the month list for that year.
        /// </summary>
        internal sealed class MonthChangedHandler : FSharpFunc<Tuple<string, int>, Unit>
        {
            public AccountPLDetailVM viewModel;

            public override Unit Invoke(Tuple<string, int> tupledArg)
            {
                int year = tupledArg.Item2;
                // InvokeFast applies both arguments in one call when the function supports
                // two-argument application and otherwise applies them one at a time.
                if (!viewModel.isIniting)
                {
                    viewModel._req();
                }
                // For the current year the list stops at the current month; for any other year,
                // past or future, all 12 months are offered. For example, if the current month is
                // 5, picking this year calls setMonthList(5) and picking last year calls
                // setMonthList(12).
                if (year == DateTime.Now.Year)
                {
                    viewModel.setMonthList(DateTime.Now.Month);
                    return null;
                }
                viewModel.setMonthList(12);
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the month subject's Changed event.
        /// </summary>
        internal sealed class MonthSubscriber : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> eventTarget;

            internal MonthSubscriber(CommonUtil.Subject<Tuple<string, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from Changed; only a delegate equal to the one added is detached.
        /// </summary>
        internal sealed class MonthUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> eventTarget;

            internal MonthUnsubscriber(CommonUtil.Subject<Tuple<string, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same adapter as SpanHandlerInvoker, for the (string, int) tuples used by the year and
        /// month subjects.
        /// </summary>
        internal sealed class MonthHandlerInvoker
        {
            public FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback;

            public MonthHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Tuple<string, int> args)
            {
                FSharpFunc<object, Tuple<string, int>>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Makes a new MonthHandlerInvoker on each call, so every handler it returns is a separate
        /// delegate.
        /// </summary>
        internal sealed class MonthHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>>, FSharpHandler<Tuple<string, int>>>
        {
            public override FSharpHandler<Tuple<string, int>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, int>>(new MonthHandlerInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Requests data on a change unless initialization is under way. Unlike
        /// MonthChangedHandler, it ignores the tuple and leaves the month list alone.
        /// </summary>
        internal sealed class MonthRequestHandler : FSharpFunc<Tuple<string, int>, Unit>
        {
            public AccountPLDetailVM viewModel;

            public override Unit Invoke(Tuple<string, int> tupledArg)
            {
                if (!viewModel.isIniting)
                {
                    viewModel._req();
                }
                return null;
            }
        }

        /// <summary>
        /// Adds the given handler to the subject's Changed event.
        /// </summary>
        internal sealed class RequestSubscriber : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> eventTarget;

            internal RequestSubscriber(CommonUtil.Subject<Tuple<string, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from Changed; only a delegate equal to the one added is detached.
        /// </summary>
        internal sealed class RequestUnsubscriber : FSharpFunc<FSharpHandler<Tuple<string, int>>, Unit>
        {
            public CommonUtil.Subject<Tuple<string, int>> eventTarget;

            internal RequestUnsubscriber(CommonUtil.Subject<Tuple<string, int>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, int>> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same curried-to-delegate adapter as MonthHandlerInvoker.
        /// </summary>
        internal sealed class RequestHandlerInvoker
        {
            public FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback;

            public RequestHandlerInvoker(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Tuple<string, int> args)
            {
                FSharpFunc<object, Tuple<string, int>>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Makes a new RequestHandlerInvoker on each call, so every handler it returns is a
        /// separate delegate.
        /// </summary>
        internal sealed class RequestHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>>, FSharpHandler<Tuple<string, int>>>
        {
            public override FSharpHandler<Tuple<string, int>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, int>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, int>>(new RequestHandlerInvoker(callback).Invoke);
            }
        }

        /// <summary>
        /// Resets the detail view to the current year and month. The User argument is not read.
        /// </summary>
        internal sealed class InitializeHandler : FSharpFunc<User, Unit>
        {
            public AccountPLDetailVM viewModel;

            public override Unit Invoke(User user)
            {
                // ResultList is emptied before any picker is reassigned.
                viewModel.ResultList.Clear();
                // DateTime.Now is read once so the year and the month come from the same instant;
                // two reads could fall on opposite sides of a month or year boundary.
                DateTime now = DateTime.Now;
                // The flag stays true for all the picker assignments, so MonthChangedHandler and
                // MonthRequestHandler skip _req if they run during this window.
                viewModel.isIniting = true;
                viewModel._yearPickSub.Value = viewModel.toYearPickBtnItem<int>(now.Year);
                // The month list is limited to the current month before the month picker is set to
                // that same month.
                viewModel.setMonthList(now.Month);
                viewModel._monthPickSub.Value = viewModel.toMonthPickBtnItem<int>(now.Month);
                // Cleared after the last assignment, so changes made later by the user trigger
                // requests again.
                viewModel.isIniting = false;
                return null;
            }
        }

        /// <summary>
        /// Returns true for any user that is not the AccUser case.
        /// </summary>
        internal sealed class NonAccUserFilter : FSharpFunc<User, bool>
        {
            public override bool Invoke(User user)
            {
                return !(user is User.AccUser);
            }
        }

        /// <summary>
        /// Maps a month number to its picker item through toMonthPickBtnItem.
        /// </summary>
        internal sealed class MonthPickItemMapper : FSharpFunc<int, Tuple<string, int>>
        {
            public AccountPLDetailVM viewModel;

            public override Tuple<string, int> Invoke(int x)
            {
                return viewModel.toMonthPickBtnItem<int>(x);
            }
        }

        /// <summary>
        /// Forwards its argument to Inner and returns Inner's result unchanged.
        /// </summary>
        internal sealed class ComposedStringFunc : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> Inner;

            internal ComposedStringFunc(FSharpFunc<string, string> inner)
            {
                Inner = inner;
            }

            public override string Invoke(string arg)
            {
                return Inner.Invoke(arg);
            }
        }

        /// <summary>
        /// Applies Outer to the first string and wraps the function it returns in
        /// ComposedStringFunc. Applying both strings gives the same result as applying Outer
        /// directly.
        /// </summary>
        internal sealed class StringComposer : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            internal StringComposer(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string arg)
            {
                FSharpFunc<string, string> inner = Outer.Invoke(arg);
                return new ComposedStringFunc(inner);
            }
        }

        /// <summary>
        /// Same as ConvFHandler, but passes the token to AccountPLDetailVM.convF.
        /// </summary>
        internal sealed class DetailConvFHandler : FSharpFunc<JToken, Unit>
        {
            public AccountPLDetailVM viewModel;

            public override Unit Invoke(JToken jt)
            {
                viewModel.convF(jt);
                return null;
            }
        }
    }
}
