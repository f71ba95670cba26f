/*
 * Fetches a currency rate pair and login statistics for view models, using small function objects
 * that plug into the JsonParseUtil parser builder and the RestUtil request helper. RequestRate
 * sends GetCurrencyConversionRate; the response is parsed into a decimal pair that
 * RateSubjectSetter writes into the TTS and TTB subjects of the same ExRateVM. The
 * login-statistics parser reads IsShown, PreExecCnt and CallCnt in that order, and each step
 * carries the values read so far until LoginStatsBuilder returns one four-item tuple.
 * DelayedAsyncWorkflow runs a body that reads the stored login counts and, when the IsShown flag
 * is false, requests GetAccountContract so RequestReviewTrigger can decide whether to call
 * navUtil.showRequestReview; exceptions thrown by that body go to kxh. BalloonParam is an
 * immutable record of four strings with ordinal field-by-field ordering and a combined hash.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Windows.Input;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using MELSALIN.Common;
    using MELSALIN.Model.Core;
    using static JsonParseUtil;

    public static partial class ModelCommonUtil
    {
        public partial class ExRateVM : ViewModelBase
        {
            /// <summary>
            /// Subject that receives the first decimal of the parsed rate pair. Reading it while
            /// initStage is below 1 makes FailInit throw, so it must not be read before the object
            /// has finished initializing.
            /// </summary>
            public CommonUtil.Subject<decimal> TTSSub
            {
                get
                {
                    // Same initialization guard as the other two properties; it runs on every
                    // read, not only the first.
                    if (initStage < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return _ttsSub;
                }
            }
            
            /// <summary>
            /// Subject that receives the TTB value of the parsed rate pair. It is guarded by the
            /// same initStage check as TTSSub.
            /// </summary>
            public CommonUtil.Subject<decimal> TTBSub
            {
                get
                {
                    if (initStage < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return _ttbSub;
                }
            }
            
            /// <summary>
            /// Command exposed to the view, guarded by initStage like the subjects.
            /// </summary>
            public ICommand CloseCmd
            {
                get
                {
                    if (initStage < 1)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }

                    return _closeCmd;
                }
            }

            /// <summary>
            /// Fire-and-forget rate fetch: the method returns without waiting for the response. The
            /// parsed pair arrives later through RateSubjectSetter, which updates both subjects of
            /// this instance.
            /// </summary>
            internal void RequestRate()
            {
                // Builds the request with the fixed query "Currency=USD". The parsed tuple goes to
                // RateSubjectSetter bound to this view model, and NoOpUnitHandler fills the fifth
                // argument with a function that does nothing.
                FSharpAsync<Unit> execComp = RestUtil.reqOnceBase("GetCurrencyConversionRate", "Currency=USD", parser, new ModelCommonUtil.RateSubjectSetter(this), new ModelCommonUtil.NoOpUnitHandler(), false);
                
                // StartImmediate begins the async on the calling thread and runs it until its
                // first asynchronous wait; no cancellation token is supplied.
                FSharpAsync.StartImmediate(execComp, null);
            }
        }

        /// <summary>
        /// Adapts a ViewMessage callback so every message is posted through GlobalDef.postVMsg with
        /// the stored ExRateVM as sender.
        /// </summary>
        [Serializable]
        internal sealed class ViewMessageForwarder : FSharpFunc<ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.ExRateVM sender;

            [DebuggerNonUserCode]
            internal ViewMessageForwarder(ModelCommonUtil.ExRateVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                // F# represents unit as null, so returning null is the normal result of a
                // unit-returning function object.
                GlobalDef.postVMsg(this.sender, vMsg);
                return null;
            }
        }

        [Serializable]
        internal sealed class DecimalTokenReader : FSharpFunc<JToken, decimal>
        {
            [DebuggerNonUserCode]
            internal DecimalTokenReader()
            {
            }

            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                // Explicit Newtonsoft conversion, which throws if the token cannot be turned into
                // a decimal.
                return (decimal) value;
            }
        }

        [Serializable]
        internal sealed class DecimalTokenReaderB : FSharpFunc<JToken, decimal>
        {
            [DebuggerNonUserCode]
            internal DecimalTokenReaderB()
            {
            }

            public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (decimal) value;
            }
        }

        /// <summary>
        /// Last step of the rate parser: it holds the first decimal and, given the TTB value,
        /// returns a parser that yields both as a tuple without reading more JSON.
        /// </summary>
        [Serializable]
        internal sealed class DecimalPairReturn : FSharpFunc<decimal, JsonParser<Tuple<decimal, decimal>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public decimal _arg1;

            [DebuggerNonUserCode]
            internal DecimalPairReturn(decimal _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<Tuple<decimal, decimal>> Invoke(decimal _arg2)
            {
                // Tuple order is (captured value, TTB), and RateSubjectSetter relies on that order
                // when it picks Item1 for TTS and Item2 for TTB.
                return JsonParseUtil.jparser.Return<Tuple<decimal, decimal>>(new Tuple<decimal, decimal>(this._arg1, _arg2));
            }
        }

        /// <summary>
        /// Continuation run after the first rate value is parsed; it reads "TTB" next and chains to
        /// DecimalPairReturn, so the first value flows through as Item1.
        /// </summary>
        [Serializable]
        internal sealed class RateTupleParser : FSharpFunc<decimal, JsonParser<Tuple<decimal, decimal>>>
        {
            [DebuggerNonUserCode]
            internal RateTupleParser()
            {
            }

            public override JsonParser<Tuple<decimal, decimal>> Invoke(decimal _arg1)
            {
                JsonParserBuilder jparser = JsonParseUtil.jparser;
                // The token at key "TTB" is read through DecimalTokenReaderB, which throws if the
                // token is not a decimal.
                JsonParser<decimal> _arg = JsonParseUtil.atAs<decimal>("TTB", new ModelCommonUtil.DecimalTokenReaderB());
                // Decimal zero with scale 0, passed as the second operand of JsonParseUtil's <|>
                // operator together with the TTB parser.
                decimal num = new decimal(0, 0, 0, false, 0);
                // Bind runs the combined TTB parser and hands its decimal to DecimalPairReturn,
                // which closes over _arg1.
                return jparser.Bind<decimal, Tuple<decimal, decimal>>(FSharpFunc<JsonParser<decimal>, decimal>.InvokeFast<JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), _arg, num), new ModelCommonUtil.DecimalPairReturn(_arg1));
            }
        }

        /// <summary>
        /// Function object that ignores its argument and posts VMCloseOverwrapFromContent through
        /// the stored postVMsg callback.
        /// </summary>
        [Serializable]
        internal sealed class CloseOverwrapNotifier : FSharpFunc<object, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            [DebuggerNonUserCode]
            internal CloseOverwrapNotifier(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            /// <summary>
            /// The argument is never used, so any object, including null, produces the same
            /// message.
            /// </summary>
            public override Unit Invoke(object _arg2)
            {
                return this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }

        [Serializable]
        internal sealed partial class RateSubjectSetter : FSharpFunc<Tuple<decimal, decimal>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ModelCommonUtil.ExRateVM @this;

            /// <summary>
            /// Writes the parsed pair into the target view model: Item1 goes to the TTS subject and
            /// Item2 to the TTB subject. For the pair (120.5, 118.5), TTS becomes 120.5 and TTB
            /// becomes 118.5.
            /// </summary>
            public override Unit Invoke(Tuple<decimal, decimal> tupledArg)
            {
                decimal ttsRate = tupledArg.Item1;
                decimal ttbRate = tupledArg.Item2;
                // The private subject fields are written directly, bypassing the initStage guard
                // on the TTSSub and TTBSub properties.
                this.@this._ttsSub.Value = ttsRate;
                this.@this._ttbSub.Value = ttbRate;
                return null;
            }
        }

        /// <summary>
        /// Does nothing and returns unit; it is passed as the fifth argument of reqOnceBase in
        /// RequestRate.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpUnitHandler()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class IntTokenReader : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntTokenReader()
            {
            }

            /// <summary>
            /// Explicit Newtonsoft conversion to int, which throws if the token is not convertible.
            /// </summary>
            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int) value;
            }
        }

        [Serializable]
        internal sealed class BoolTokenReader : FSharpFunc<JToken, bool>
        {
            [DebuggerNonUserCode]
            internal BoolTokenReader()
            {
            }

            /// <summary>
            /// Explicit Newtonsoft conversion to bool, used for the "IsShown" key.
            /// </summary>
            public override bool Invoke(Newtonsoft.Json.Linq.JToken jt)
            {
                return (bool) jt;
            }
        }

        [Serializable]
        internal sealed class IntTokenReaderB : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntTokenReaderB()
            {
            }

            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int) value;
            }
        }

        [Serializable]
        internal sealed class IntTokenReaderC : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntTokenReaderC()
            {
            }

            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int) value;
            }
        }

        /// <summary>
        /// Final step of the login-statistics parser. It holds the first three values and, given
        /// CallCnt, returns a parser yielding the full tuple without reading more JSON.
        /// </summary>
        [Serializable]
        internal sealed class LoginStatsBuilder : FSharpFunc<int, JsonParser<Tuple<int, bool, int, int>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _arg1;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _arg3;

            [DebuggerNonUserCode]
            internal LoginStatsBuilder(int _arg1, bool _arg2, int _arg3)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
                this._arg3 = _arg3;
            }

            public override JsonParser<Tuple<int, bool, int, int>> Invoke(int _arg4)
            {
                // Tuple order is (first count, IsShown, PreExecCnt, CallCnt), which
                // LoginCountAsyncBody unpacks as Item1 through Item4.
                return JsonParseUtil.jparser.Return<Tuple<int, bool, int, int>>(new Tuple<int, bool, int, int>(this._arg1, this._arg2, this._arg3, _arg4));
            }
        }

        /// <summary>
        /// Third step: it holds the first count and IsShown, receives PreExecCnt as _arg3, then
        /// parses "CallCnt".
        /// </summary>
        [Serializable]
        internal sealed class LoginStatsCallCountBinder : FSharpFunc<int, JsonParser<Tuple<int, bool, int, int>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _arg1;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool _arg2;

            [DebuggerNonUserCode]
            internal LoginStatsCallCountBinder(int _arg1, bool _arg2)
            {
                this._arg1 = _arg1;
                this._arg2 = _arg2;
            }

            public override JsonParser<Tuple<int, bool, int, int>> Invoke(int _arg3)
            {
                JsonParserBuilder jparser = JsonParseUtil.jparser;
                JsonParser<int> _arg = JsonParseUtil.atAs<int>("CallCnt", new ModelCommonUtil.IntTokenReaderC());
                // The CallCnt parser is paired with 0 through <|>, and the bound result goes to
                // LoginStatsBuilder with all three earlier values.
                return jparser.Bind<int, Tuple<int, bool, int, int>>(FSharpFunc<JsonParser<int>, int>.InvokeFast<JsonParser<int>>(JsonParseUtil.op_LessBarGreater<int>(), _arg, 0), new ModelCommonUtil.LoginStatsBuilder(this._arg1, this._arg2, _arg3));
            }
        }

        /// <summary>
        /// Second step: it holds the first count, receives IsShown as _arg2, then parses
        /// "PreExecCnt".
        /// </summary>
        [Serializable]
        internal sealed class LoginStatsPreExecBinder : FSharpFunc<bool, JsonParser<Tuple<int, bool, int, int>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _arg1;

            [DebuggerNonUserCode]
            internal LoginStatsPreExecBinder(int _arg1)
            {
                this._arg1 = _arg1;
            }

            public override JsonParser<Tuple<int, bool, int, int>> Invoke(bool _arg2)
            {
                JsonParserBuilder jparser = JsonParseUtil.jparser;
                JsonParser<int> _arg = JsonParseUtil.atAs<int>("PreExecCnt", new ModelCommonUtil.IntTokenReaderB());
                // The PreExecCnt parser is paired with 0 through <|> before it is bound, mirroring
                // the CallCnt step.
                return jparser.Bind<int, Tuple<int, bool, int, int>>(FSharpFunc<JsonParser<int>, int>.InvokeFast<JsonParser<int>>(JsonParseUtil.op_LessBarGreater<int>(), _arg, 0), new ModelCommonUtil.LoginStatsCallCountBinder(this._arg1, _arg2));
            }
        }

        /// <summary>
        /// Entry continuation of the login-statistics chain. Given the first count, it parses
        /// "IsShown" and then chains to the PreExecCnt and CallCnt steps, each capturing every
        /// value read so far.
        /// </summary>
        [Serializable]
        internal sealed class IsShownStatsParser : FSharpFunc<int, JsonParser<Tuple<int, bool, int, int>>>
        {
            [DebuggerNonUserCode]
            internal IsShownStatsParser()
            {
            }

            public override JsonParser<Tuple<int, bool, int, int>> Invoke(int _arg1)
            {
                JsonParserBuilder jparser = JsonParseUtil.jparser;
                JsonParser<bool> _arg = JsonParseUtil.atAs<bool>("IsShown", new ModelCommonUtil.BoolTokenReader());
                // The IsShown parser is paired with false through <|>, and its result feeds
                // LoginStatsPreExecBinder together with _arg1.
                return jparser.Bind<bool, Tuple<int, bool, int, int>>(FSharpFunc<JsonParser<bool>, bool>.InvokeFast<JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), _arg, false), new ModelCommonUtil.LoginStatsPreExecBinder(_arg1));
            }
        }

        /// <summary>
        /// Wraps an already-applied string function and forwards each call to it unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunc2 : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> innerFunc;

            [DebuggerNonUserCode]
            internal ComposedStringFunc2(FSharpFunc<string, string> innerFunc)
            {
                this.innerFunc = innerFunc;
            }

            public override string Invoke(string arg20)
            {
                FSharpFunc<string, string> func = this.innerFunc;
                return func.Invoke(arg20);
            }
        }

        /// <summary>
        /// Adapts a curried two-string function: applying the first string gives an inner function,
        /// wrapped in ComposedStringFunc2, so calling it with a second string returns the same
        /// result as outerFunc(a)(b).
        /// </summary>
        [Serializable]
        internal sealed class StringFuncComposer : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> outerFunc;

            [DebuggerNonUserCode]
            internal StringFuncComposer(FSharpFunc<string, FSharpFunc<string, string>> outerFunc)
            {
                this.outerFunc = outerFunc;
            }

            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, FSharpFunc<string, string>> func = this.outerFunc;
                FSharpFunc<string, string> appliedFunc = func.Invoke(arg10);
                // The wrapper adds no behaviour and only forwards the second argument.
                return new ModelCommonUtil.ComposedStringFunc2(appliedFunc);
            }
        }

        [Serializable]
        internal sealed class IntTokenReaderD : FSharpFunc<JToken, int>
        {
            [DebuggerNonUserCode]
            internal IntTokenReaderD()
            {
            }

            public override int Invoke(Newtonsoft.Json.Linq.JToken value)
            {
                return (int) value;
            }
        }

        /// <summary>
        /// Lifts an int into a parser that returns it unchanged; used after "ContractCount" so the
        /// bound parser yields that count as its result.
        /// </summary>
        [Serializable]
        internal sealed class IntParserReturn : FSharpFunc<int, JsonParser<int>>
        {
            [DebuggerNonUserCode]
            internal IntParserReturn()
            {
            }

            public override JsonParser<int> Invoke(int _arg1)
            {
                return JsonParseUtil.jparser.Return<int>(_arg1);
            }
        }

        /// <summary>
        /// Holds the stored login counts and, when it receives the contract count from
        /// GetAccountContract, decides whether to invoke navUtil.showRequestReview.
        /// </summary>
        [Serializable]
        internal sealed class RequestReviewTrigger : FSharpFunc<int, Unit>
        {
            public int preExecCnt;
            
            public int cnt;
            
            public int callCnt;

            [DebuggerNonUserCode]
            internal RequestReviewTrigger(int preExecCnt, int cnt, int callCnt)
            {
                this.preExecCnt = preExecCnt;
                this.cnt = cnt;
                this.callCnt = callCnt;
            }

            public override Unit Invoke(int execCnt)
            {
                // Triggers when the stored first count is at least 5, or when the contract count
                // has grown by at least 5 since preExecCnt. Example: cnt 2, preExecCnt 10, execCnt
                // 15 gives 15 - 10 = 5, so it triggers; with execCnt 14 the difference is 4, so
                // nothing happens.
                if (cnt >= 5 || execCnt - this.preExecCnt >= 5)
                {
                    // The current contract count and the stored CallCnt are passed on; the
                    // returned flag is not used here.
                    bool flag = navUtil.showRequestReview.Invoke(execCnt, this.callCnt);
                }

                return null;
            }
        }

        /// <summary>
        /// Does nothing and returns unit; it fills the fifth argument of reqOnceBase for the
        /// GetAccountContract request.
        /// </summary>
        [Serializable]
        internal sealed class NoOpAsyncHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpAsyncHandler()
            {
            }

            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        /// <summary>
        /// Async body that decides whether to fetch the contract count. It reads the persisted
        /// login tuple synchronously, before any request is made.
        /// </summary>
        [Serializable]
        internal sealed class LoginCountAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal LoginCountAsyncBody()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Tuple order matches LoginStatsBuilder: Item1 count, Item2 IsShown, Item3
                // PreExecCnt, Item4 CallCnt.
                Tuple<int, bool, int, int> tuple = ModelCommonUtil.readLoginCnt();
                int preExecCnt = tuple.Item3;
                bool isShown = tuple.Item2;
                int cnt = tuple.Item1;
                int callCnt = tuple.Item4;
                // Parses "ContractCount" as an int and returns it through IntParserReturn; that
                // value becomes execCnt in RequestReviewTrigger.
                JsonParser<int> execParser = JsonParseUtil.jparser.Bind<int, int>(JsonParseUtil.atAs<int>("ContractCount", new ModelCommonUtil.IntTokenReaderD()), new ModelCommonUtil.IntParserReturn());
                FSharpFunc<int, Unit> tolist = new ModelCommonUtil.RequestReviewTrigger(preExecCnt, cnt, callCnt);
                // When IsShown is true, no request is sent and the body finishes at once with no
                // effect.
                if (!isShown)
                {
                    // Empty query string; the parsed count goes to RequestReviewTrigger, built
                    // with the counts read above.
                    FSharpAsync<Unit> execComp = RestUtil.reqOnceBase<int>("GetAccountContract", "", execParser, tolist, new ModelCommonUtil.NoOpAsyncHandler(), false);
                    FSharpAsync.StartImmediate(execComp, null);
                    // The request runs on its own after StartImmediate; this body returns a
                    // completed async without awaiting it, so its result does not pass through
                    // this workflow.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Turns an exception raised inside the login-count workflow into the recovery async
        /// produced by kxh, so the try-with always has a handler to run.
        /// </summary>
        [Serializable]
        internal sealed class AsyncErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            [DebuggerNonUserCode]
            internal AsyncErrorHandler()
            {
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(ModelCommonUtil.kxh(edi));
            }
        }

        [Serializable]
        internal sealed class TryWithAsyncActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal TryWithAsyncActivation(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // TryWith runs the computation in the given continuation context and routes any
                // exception to AsyncErrorHandler instead of failing the caller.
                return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new ModelCommonUtil.AsyncErrorHandler());
            }
        }

        /// <summary>
        /// Builds the full login-count workflow: the body is delayed, so readLoginCnt runs only
        /// when the async starts, and it is wrapped in the try-with that hands errors to kxh.
        /// </summary>
        [Serializable]
        internal sealed class DelayedAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal DelayedAsyncWorkflow()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay makes each run of the returned async call LoginCountAsyncBody anew, so the
                // stored counts are reread every time.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.LoginCountAsyncBody());
                // MakeAsync wraps the try-with activation as an FSharpAsync; exceptions thrown
                // synchronously in the body are caught as well.
                return AsyncPrimitives.MakeAsync<Unit>(new ModelCommonUtil.TryWithAsyncActivation(computation));
            }
        }
        
        [CompilationMapping(SourceConstructFlags.RecordType), Serializable]
        public sealed partial class BalloonParam : IEquatable<BalloonParam>, IStructuralEquatable, IComparable<BalloonParam>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backing field for the TargetType property: Header, Body, Footer and Caption back
            /// TargetType, Target, Text and DirectionType in that order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Header;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Body;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Footer;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Caption;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string TargetType
            {
                get
                {
                    return Header;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Target
            {
                get
                {
                    return Body;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string Text
            {
                get
                {
                    return Footer;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public string DirectionType
            {
                get
                {
                    return Caption;
                }
            }

            /// <summary>
            /// Stores the four strings as given; null is accepted for any of them and is handled by
            /// the comparison and hash code.
            /// </summary>
            public BalloonParam(string targetType, string target, string text, string directionType)
            {
                Header = targetType;
                Body = target;
                Footer = text;
                Caption = directionType;
            }
            
            public override string ToString()
            {
                // "%+A" prints the record with its field names and values through F# structured
                // formatting.
                FSharpFunc<BalloonParam, string> fSharpFunc = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BalloonParam, string>>(new PrintfFormat<FSharpFunc<BalloonParam, string>, Unit, string, string, BalloonParam>("%+A"));
                return fSharpFunc.Invoke(this);
            }
            
            /// <summary>
            /// Orders by ordinal comparison of Header, then Body, then Footer, then Caption; the
            /// first non-zero result decides. A null argument sorts before any instance, so the
            /// result is 1.
            /// </summary>
            public int CompareTo(BalloonParam obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Ordinal comparison is culture-independent; string.CompareOrdinal treats
                        // a null string as less than any non-null one.
                        int num = string.CompareOrdinal(this.Header, obj.Header);
                        if (num < 0)
                        {
                            return num;
                        }

                        if (num > 0)
                        {
                            return num;
                        }

                        int num2 = string.CompareOrdinal(this.Body, obj.Body);
                        if (num2 < 0)
                        {
                            return num2;
                        }

                        if (num2 > 0)
                        {
                            return num2;
                        }

                        int num3 = string.CompareOrdinal(this.Footer, obj.Footer);
                        if (num3 < 0)
                        {
                            return num3;
                        }

                        if (num3 > 0)
                        {
                            return num3;
                        }

                        // Caption decides only when the first three fields are equal; fully equal
                        // records give 0.
                        return string.CompareOrdinal(this.Caption, obj.Caption);
                    }
                    else
                    {
                        // A null argument makes this instance the greater one.
                        return 1;
                    }
                }

                // Reached only in the case where this is null: null equals null and is less than
                // any instance.
                if (obj != null)
                {
                    return -1;
                }

                return 0;
            }
            
            /// <summary>
            /// The cast throws InvalidCastException for a non-null argument of another type.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((BalloonParam) obj);
            }
            
            /// <summary>
            /// The comparer argument is not used; the result is the same as the typed CompareTo,
            /// including the null ordering.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                BalloonParam balloonParam = (BalloonParam) obj;
                if (this != null)
                {
                    if ((BalloonParam) obj != null)
                    {
                        int num = string.CompareOrdinal(this.Header, balloonParam.Header);
                        if (num < 0)
                        {
                            return num;
                        }

                        if (num > 0)
                        {
                            return num;
                        }

                        int num2 = string.CompareOrdinal(this.Body, balloonParam.Body);
                        if (num2 < 0)
                        {
                            return num2;
                        }

                        if (num2 > 0)
                        {
                            return num2;
                        }

                        int num3 = string.CompareOrdinal(this.Footer, balloonParam.Footer);
                        if (num3 < 0)
                        {
                            return num3;
                        }

                        if (num3 > 0)
                        {
                            return num3;
                        }

                        return string.CompareOrdinal(this.Caption, balloonParam.Caption);
                    }
                    else
                    {
                        return 1;
                    }
                }

                if ((BalloonParam) obj != null)
                {
                    return -1;
                }

                return 0;
            }
            
            /// <summary>
            /// Delegates to the comparer overload with F#'s generic equality comparer, so both give
            /// the same value.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            
            /// <summary>
            /// Folds the four field hashes, from Caption back to Header, into one value; a null
            /// field contributes 0. The comparer argument is not used.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // Constant added at every folding step.
                    const int hashSeed = -1640531527;
                    int num = 0;
                    string value = this.Caption;
                    int captionHash;
                    if (value != null)
                    {
                        captionHash = ((object) value).GetHashCode();
                    }
                    else
                    {
                        captionHash = 0;
                    }

                    // Each step computes seed + (fieldHash + (acc << 6) + (acc >> 2)), so field
                    // order changes the result. Starting from acc 0, this first step gives seed +
                    // captionHash; int overflow wraps silently.
                    num = hashSeed + (captionHash + ((num << 6) + (num >> 2)));
                    value = this.Footer;
                    int footerHash;
                    if (value != null)
                    {
                        footerHash = ((object) value).GetHashCode();
                    }
                    else
                    {
                        footerHash = 0;
                    }

                    num = hashSeed + (footerHash + ((num << 6) + (num >> 2)));
                    value = this.Body;
                    int bodyHash;
                    if (value != null)
                    {
                        bodyHash = ((object) value).GetHashCode();
                    }
                    else
                    {
                        bodyHash = 0;
                    }

                    num = hashSeed + (bodyHash + ((num << 6) + (num >> 2)));
                    value = this.Header;
                    int headerHash;
                    if (value != null)
                    {
                        headerHash = ((object) value).GetHashCode();
                    }
                    else
                    {
                        headerHash = 0;
                    }

                    // Header is folded last, and its result is returned directly.
                    return hashSeed + (headerHash + ((num << 6) + (num >> 2)));
                }

                return 0;
            }
        }
    }
}
