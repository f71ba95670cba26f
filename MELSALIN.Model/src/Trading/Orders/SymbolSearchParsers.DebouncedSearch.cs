/*
 * Supplies the small function objects that symbol-search view models plug into their commands,
 * events and JSON parsers. A search command starts a cancellable workflow that trims the typed
 * text and then takes one of two paths: after a 200 ms pause it runs a symbol search, or for blank
 * text it clears the result list. Either way it then refreshes on the UI context captured when the
 * command fired, and the view model keeps a disposable handle to the run that cancels it. Other
 * adapters add cells to a collection, forward cell validation events, and post view messages or
 * PickSet selections. The JSON pieces chain key readers into string triples and decode tokens into
 * text, enums and ints.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    internal static partial class SymbolSearchParsers
    {
        internal sealed partial class DebouncedSearchWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Builds the whole run from the command parameter and the view model, captured context
            /// and flag stored on this closure: a search-or-clear step followed by a UI refresh.
            /// For example, "  7203 " trims to "7203", which waits 200 ms and then searches for
            /// "7203". Input of "   " trims to "", so the list is cleared and no search is made.
            /// Unboxing the parameter as SearchCmdParam throws if the command passed some other
            /// type.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                string input = ((SearchCmdParam)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<SearchCmdParam>(
                        searchCmdParam))._input;

                bool canAutoTransition = ((SearchCmdParam)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<SearchCmdParam>(
                    searchCmdParam))._canAutoTransition;

                // A null input is treated like empty text, so Trim is never called on null.
                string trimmed = (string.Equals(input, null)) ? "" : input.Trim();

                FSharpAsync<Unit> searchStep;

                // Only text with some non-space character reaches the search branch.
                if (!string.Equals(trimmed, ""))
                {
                    // This pause is the debounce window. If the run's token is cancelled during
                    // the sleep, the search continuation after it does not start.
                    var delay = FSharpAsync.Sleep(200);

                    // The search gets the trimmed text, not the raw input, so surrounding spaces
                    // never reach the query.
                    var searchContinuation = new SymbolSearchRequest(@this, trimmed);

                    searchStep = AsyncPrimitives.MakeAsync<Unit>(new AsyncBindUnitLate(
                        delay, searchContinuation));
                }
                else
                {
                    // For blank input the old results are dropped right away, while this Invoke
                    // runs, instead of waiting for any delay. Zero then makes an empty step so the
                    // refresh below is still sequenced the same way.
                    @this._allList.Clear();
                    searchStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // Delay keeps the refresh body from running until the step is executed after
                // searchStep. It gets the UI context captured when the command fired, plus the
                // auto-transition flag read from the parameter.
                FSharpAsync<Unit> refreshStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>
                    (new SwitchToUiContextAndRefresh(@this, uiCtx, canAutoTransition));

                var refreshContinuation = new ComputationReturnerAlt(refreshStep);

                // The search or clear step comes first and the refresh second, so the refresh sees
                // the list as that step left it.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSequenceUnitAlt(searchStep, refreshContinuation));
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class CancellationHandle : IDisposable
        {
            /// <summary>
            /// The token source whose token was handed to the running workflow. This handle owns it
            /// and is the place that disposes it.
            /// </summary>
            public CancellationTokenSource TokenSource;

            internal CancellationHandle(CancellationTokenSource TokenSource)
            {
                this.TokenSource = TokenSource;
            }

            /// <summary>
            /// Cancel must come before Dispose: calling Cancel on a disposed
            /// CancellationTokenSource throws ObjectDisposedException, and the running workflow
            /// would then never see the cancellation.
            /// </summary>
            void IDisposable.Dispose()
            {
                TokenSource.Cancel();
                TokenSource.Dispose();
            }
        }

        [Serializable]
        internal sealed class SearchStarter : FSharpFunc<object, Unit>
        {
            /// <summary>
            /// The view model whose search command this is. Each run writes its cancellation handle
            /// into that view model's _exec.
            /// </summary>
            public SymbolSearchVMBase @this;

            /// <summary>
            /// Runs once per search command. Each call makes a fresh token source, starts a new
            /// debounced workflow with that token, and records a handle to it in _exec. The method
            /// returns right away rather than waiting for the search.
            /// </summary>
            public override Unit Invoke(object searchCmdParam)
            {
                var @this = this.@this;

                var cancellationTokenSource = new CancellationTokenSource();

                // Captured here, on the thread that raised the command, because code inside the
                // started workflow runs elsewhere and would see a different context. It is null if
                // the command fires on a thread that has no synchronization context.
                var uiCtx = SynchronizationContext.Current;

                // Delay defers DebouncedSearchWorkflow.Invoke, including the trim and any list
                // clearing, until the workflow is actually started.
                var source = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DebouncedSearchWorkflow(@this, searchCmdParam, uiCtx));

                // FSharpAsync.Start queues the workflow to the thread pool and does not block. The
                // token passed here is what the 200 ms sleep and later steps observe.
                FSharpAsync.Start(source, FSharpOption<CancellationToken>.Some(cancellationTokenSource.Token));

                // Storing the handle lets this run be cancelled later: disposing it cancels the
                // token and then releases the source.
                @this._exec = FSharpOption<IDisposable>.Some(new CancellationHandle(cancellationTokenSource));

                // null is the F# unit value expected as the return.
                return null;
            }
        }

        /// <summary>
        /// Adapter that appends each cell it is given to one target collection, letting F#
        /// iteration helpers fill an ObservableCollection that is bound to the view.
        /// </summary>
        [Serializable]
        internal sealed class CellCollectionAdder<TCell> : FSharpFunc<TCell, Unit> where TCell : SymbolSearchCellVM
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObservableCollection<SymbolSearchCellVM> collection;

            [DebuggerNonUserCode]
            internal CellCollectionAdder(ObservableCollection<SymbolSearchCellVM> collection)
            {
                this.collection = collection;
            }

            /// <summary>
            /// Add raises the collection's change notification for every cell, one at a time.
            /// </summary>
            public override Unit Invoke(TCell cell)
            {
                collection.Add(cell);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ValidateTrigger : FSharpFunc<Tuple<bool, FSharpFunc<Unit, Unit>>, Unit>
        {
            /// <summary>
            /// The view model whose _onValidate event receives the forwarded validations.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;

            internal ValidateTrigger(SymbolSearchVMBase @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Re-raises a cell's validation on the view model's own event. The payload carries the
            /// single-execution flag and the continuation to run afterwards, both passed on
            /// unchanged in a new tuple.
            /// </summary>
            public override Unit Invoke(Tuple<bool, FSharpFunc<Unit, Unit>> tupledArg)
            {
                bool singleExec = tupledArg.Item1;

                var next = tupledArg.Item2;

                this.@this._onValidate.Trigger(new Tuple<bool, FSharpFunc<Unit, Unit>>(singleExec, next));

                return null;
            }
        }

        /// <summary>
        /// Hooks a search cell's validation into the owning view model, so listeners only need to
        /// watch one event instead of every cell.
        /// </summary>
        [Serializable]
        internal sealed class ValidationSubscriber : FSharpFunc<SymbolSearchCellVM, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolSearchVMBase @this;

            public override Unit Invoke(SymbolSearchCellVM vm)
            {
                // Each call adds a subscription. Calling it twice for the same cell forwards that
                // cell's validations twice.
                CommonExtensions.SubscribeToObservable<Tuple<bool, FSharpFunc<Unit, Unit>>>(vm.OnValidate, new ValidateTrigger(@this));

                return null;
            }
        }

        /// <summary>
        /// Binds a keyword-search view model as the sender, so code holding only a ViewMessage
        /// function can post through GlobalDef.postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class KeywordSearchMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SymbolKeywordSearchVM sender;

            [DebuggerNonUserCode]
            internal KeywordSearchMessagePoster(SymbolKeywordSearchVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<SymbolKeywordSearchVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Same role as the keyword poster, with a KantanConditionSearchVM as the sender.
        /// </summary>
        [Serializable]
        internal sealed class ConditionSearchMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanConditionSearchVM sender;

            [DebuggerNonUserCode]
            internal ConditionSearchMessagePoster(KantanConditionSearchVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<KantanConditionSearchVM, ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Callback that ignores the where-string it is given. It fills a slot where a string
        /// handler is required but nothing should happen.
        /// </summary>
        [Serializable]
        internal sealed class NoOpStringHandler : FSharpFunc<string, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpStringHandler()
            {
            }

            public override Unit Invoke(string whereStr)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts a JSON token to text. A missing token becomes "". Scalar JValues implement
        /// IFormattable and are formatted with the invariant culture, so 1.5 stays "1.5" whatever
        /// the machine locale. Objects and arrays fall back to ToString, which gives their JSON
        /// text.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextOne : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextOne()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne. It is the reader used for the "from" key in
        /// FromKeyBinder.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextTwo : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextTwo()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne. It is the reader used for the "to" key in ToKeyBinder.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextThree : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextThree()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Last link of the from/to chain. It reads no more JSON and only returns the three values
        /// collected so far, in the order (first, from, to).
        /// </summary>
        [Serializable]
        internal sealed class TripleParseBinder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string firstValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string fromValue;

            [DebuggerNonUserCode]
            internal TripleParseBinder(string firstValue, string fromValue)
            {
                this.firstValue = firstValue;
                this.fromValue = fromValue;
            }

            /// <summary>
            /// Return wraps the finished triple in a parser that always succeeds with it.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string toValue)
            {
                return JsonParseUtil.jparser.Return<Tuple<string, string, string>>(
                    new Tuple<string, string, string>(firstValue, fromValue, toValue));
            }
        }

        /// <summary>
        /// Middle link: having the first value and the "from" text, it reads "to" and hands both
        /// captured values on to TripleParseBinder.
        /// </summary>
        [Serializable]
        internal sealed class ToKeyBinder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string firstValue;

            [DebuggerNonUserCode]
            internal ToKeyBinder(string firstValue)
            {
                this.firstValue = firstValue;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string fromValue)
            {
                // The "to" value goes through the same null-to-empty and invariant-culture text
                // rules as the other readers.
                JsonParseUtil.JsonParser<string> toParser = JsonParseUtil.atAs<string>("to", new JTokenTextThree());

                JsonParseUtil.JsonParser<Tuple<string, string, string>> result;

                var func = new TripleParseBinder(firstValue, fromValue);

                result = JsonParseUtil.jparser.Bind<string, Tuple<string, string, string>>(
                    toParser, func);

                return result;
            }
        }

        /// <summary>
        /// Entry of the chain. Starting from a first value parsed earlier, it reads "from" and then
        /// "to". For example, first "x" with {"from":"10","to":"20"} yields ("x","10","20").
        /// </summary>
        [Serializable]
        internal sealed class FromKeyBinder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string, string>>>
        {
            [DebuggerNonUserCode]
            internal FromKeyBinder()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string>> Invoke(string firstValue)
            {
                JsonParseUtil.JsonParser<string> fromParser = JsonParseUtil.atAs<string>("from", new JTokenTextTwo());

                var func = new ToKeyBinder(firstValue);

                // Bind runs the "from" parser and passes its string to ToKeyBinder, so the keys
                // are read in a fixed order: "from", then "to".
                return JsonParseUtil.jparser.Bind<string, Tuple<string, string, string>>(fromParser, func);
            }
        }

        /// <summary>
        /// Lifts an already built array of triples into a parser result, ending a Bind chain that
        /// collected them.
        /// </summary>
        [Serializable]
        internal sealed class ReturnArrayParser : FSharpFunc<Tuple<string, string, string>[], JsonParseUtil.JsonParser<Tuple<string, string, string>[]>>
        {
            [DebuggerNonUserCode]
            internal ReturnArrayParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, string, string>[]> Invoke(Tuple<string, string, string>[] items)
            {
                return
                    JsonParseUtil.jparser.Return<Tuple<string, string, string>[]>(items);
            }
        }

        /// <summary>
        /// Turns one (first, from, to) triple into the choice tuple. The real mapping lives in
        /// SymbolSearchParsers.BuildChoiceTuple.
        /// </summary>
        [Serializable]
        internal sealed class TripleToChoiceMapper : FSharpFunc<Tuple<string, string, string>, Tuple<ChoiceSType, Tuple<Tuple<FSharpOption<string>, FSharpOption<string>>, string>>>
        {
            [DebuggerNonUserCode]
            internal TripleToChoiceMapper()
            {
            }

            public override Tuple<ChoiceSType, Tuple<Tuple<FSharpOption<string>, FSharpOption<string>>, string>> Invoke(Tuple<string, string, string> tupledArg)
            {
                string first = tupledArg.Item1;
                string fromValue = tupledArg.Item2;
                string toValue = tupledArg.Item3;
                return SymbolSearchParsers.BuildChoiceTuple(first, fromValue, toValue);
            }
        }

        /// <summary>
        /// Confirm action of the condition search. It copies the current condition strings into the
        /// three bound properties, passes the where clause to the close callback, and finally asks
        /// the view to close the overlay.
        /// </summary>
        [Serializable]
        internal sealed class ApplyConditionAndClose : FSharpFunc<object, Unit>
        {
            public KantanConditionSearchVM @this;

            public override Unit Invoke(object parameter)
            {
                // getCondStr is read once, and its three parts go to the trading value, change
                // rate and stock holding properties in that order.
                Tuple<string, string, string> condStr = this.@this.getCondStr();
                string tradVSub = condStr.Item1;
                string changeRSub = condStr.Item2;
                string stockHSub = condStr.Item3;
                this.@this.tradVSub.Value = tradVSub;
                this.@this.changeRSub.Value = changeRSub;
                this.@this.stockHSub.Value = stockHSub;
                // The callback gets getWhere's result after the three properties are updated. The
                // close message is posted only after the callback has returned.
                this.@this.onCloseF.Invoke(this.@this.getWhere());
                return this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Cancel action: it posts the same close message as ApplyConditionAndClose but applies no
        /// conditions and calls no callback.
        /// </summary>
        [Serializable]
        internal sealed class CloseOverwrapHandler : FSharpFunc<object, Unit>
        {
            public KantanConditionSearchVM @this;

            public override Unit Invoke(object parameter)
            {
                return
                    this.@this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        /// <summary>
        /// Wraps a string-to-string function so it can be handed on as its own closure object.
        /// Invoke only delegates.
        /// </summary>
        [Serializable]
        internal sealed class InnerStringFunction : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCode]
            internal InnerStringFunction(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string input)
            {
                return this.Inner.Invoke(input);
            }
        }

        /// <summary>
        /// Curried two-string function: the first string goes to Outer, and the function it returns
        /// is wrapped in InnerStringFunction to take the second. So calling it with a and then b
        /// gives Outer(a)(b).
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFunction2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;

            [DebuggerNonUserCode]
            internal CurriedStringFunction2(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }

            public override FSharpFunc<string, string> Invoke(string input)
            {
                FSharpFunc<string, string> inner = this.Outer.Invoke(input);
                return new InnerStringFunction(inner);
            }
        }

        [Serializable]
        internal sealed class IsNotNullOrEmpty : FSharpFunc<string, bool>
        {
            [DebuggerNonUserCode]
            internal IsNotNullOrEmpty()
            {
            }

            /// <summary>
            /// Whitespace-only strings such as " " count as present here, because only null and ""
            /// are rejected.
            /// </summary>
            public override bool Invoke(string str)
            {
                return !string.IsNullOrEmpty(str);
            }
        }

        /// <summary>
        /// Binds a search-result view model as the sender for GlobalDef.postVMsg.
        /// </summary>
        [Serializable]
        internal sealed class SearchResultMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public KantanSearchResultVM sender;

            [DebuggerNonUserCode]
            internal SearchResultMessagePoster(KantanSearchResultVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<KantanSearchResultVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Returns its argument unchanged, for places that need a string transform but should keep
        /// the text as it is.
        /// </summary>
        [Serializable]
        internal sealed class IdentityStringFunction : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal IdentityStringFunction()
            {
            }

            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Turns a picked PickSet into a VMSelect view message and sends it through the stored
        /// poster.
        /// </summary>
        [Serializable]
        internal sealed class PickSetSelectForwarder : FSharpFunc<PickSet, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(PickSet x)
            {
                return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne: "" for a missing token, invariant-culture text for
        /// scalars.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextFour : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextFour()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextFive : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextFive()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextSix : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextSix()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextSeven : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextSeven()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Reads the token as an int and casts it to ExchangeCode. The enum cast does no range
        /// check, so a number with no matching member passes through as an undefined enum value.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeDecoder : FSharpFunc<JToken, BaseDef.ExchangeCode>
        {
            [DebuggerNonUserCode]
            internal ExchangeDecoder()
            {
            }

            public override BaseDef.ExchangeCode Invoke(JToken x)
            {
                // The explicit int conversion throws if the token holds something that cannot be
                // converted to an integer.
                return (BaseDef.ExchangeCode)(int)x;
            }
        }

        /// <summary>
        /// Converts the exchange name to text by the same rules as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class ExchangeNameDecoder : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal ExchangeNameDecoder()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Integer-to-enum decode like ExchangeDecoder, but for the security type. Out-of-range
        /// numbers are kept as they are, not rejected.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToSecTConverter : FSharpFunc<JToken, BaseDef.SecT>
        {
            [DebuggerNonUserCode]
            internal JTokenToSecTConverter()
            {
            }

            public override BaseDef.SecT Invoke(JToken x)
            {
                return (BaseDef.SecT)(int)x;
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextNine : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextNine()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextTen : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextTen()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Same conversion as JTokenTextOne.
        /// </summary>
        [Serializable]
        internal sealed class JTokenTextEleven : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal JTokenTextEleven()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value is null)
                    return "";
                IFormattable formattable = value as IFormattable;
                return formattable != null
                    ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
        }

        /// <summary>
        /// Reads a JSON number through Newtonsoft's explicit int conversion, which throws for
        /// tokens that cannot be converted.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToIntConverter : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal JTokenToIntConverter()
            {
            }

            public override int Invoke(JToken value)
            {
                return (int)value;
            }
        }

        [Serializable]
        internal sealed partial class JTokenInvariantStringConverter : FSharpFunc<JToken, string>
        {
            /// <summary>
            /// Has no constructor arguments and keeps no state, so one instance can serve every
            /// parse.
            /// </summary>
            [DebuggerNonUserCode]
            internal JTokenInvariantStringConverter()
            {
            }
        }
    }
}
