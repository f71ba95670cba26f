/*
 * Sets up a request service in which one F# mailbox agent carries every REST call, login and token
 * request, plus a wrapper that can answer calls from stored replies. HttpRestRequester starts the
 * agent with a loop built from the base address, the shared address and an unauthorised-event
 * trigger, then attaches a logger to the agent's error event. Callers' requests become RestMsg
 * values through small factory functions that pair the request data with a reply channel.
 * MockRestRequester sends every Request through findOrReq. At run time findOrReq reads props.json
 * flags and either parses a stored reply into JSON or forwards the call to the wrapped requester;
 * the token and event members always forward.
 */
using System;
using Microsoft.FSharp.Core;
using System.Net.Http;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace MELSALIN.Model
{
	public static partial class Services
	{
		/// <summary>
		/// Function object handed to the mailbox's Start: given the running mailbox, it returns the
		/// loop async and supplies it with the captured addresses and event trigger.
		/// </summary>
		[Serializable]
		internal sealed class RestLoopStarter : FSharpFunc<FSharpMailboxProcessor<RestMsg>, FSharpAsync<Unit>>
		{
			public string sharedASPUri;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, Unit> unAuthEvtF;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string baseUri;

			[DebuggerNonUserCode]
			internal RestLoopStarter(string sharedASPUri, FSharpFunc<Unit, Unit> unAuthEvtF, string baseUri)
			{
				this.sharedASPUri = sharedASPUri;
				this.unAuthEvtF = unAuthEvtF;
				this.baseUri = baseUri;
			}

			public override FSharpAsync<Unit> Invoke(FSharpMailboxProcessor<RestMsg> mbox)
			{
				// restLoop takes the base address before the shared one, the reverse of this
				// constructor's order, so the arguments must not be reordered by position.
				return restLoop<Unit>(unAuthEvtF, baseUri, sharedASPUri, mbox);
			}
		}

		/// <summary>
		/// Formats any exception the agent raises as "Actor-Error " followed by its full text and
		/// writes it at error level; nothing is rethrown, so an agent failure only shows in the
		/// log.
		/// </summary>
		[Serializable]
		internal sealed class ActorErrorLogger : FSharpFunc<Exception, Unit>
		{
			[DebuggerNonUserCode]
			internal ActorErrorLogger()
			{
			}

			public override Unit Invoke(Exception e)
			{
				string msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string>("Actor-Error %s")).Invoke(e.ToString());
				Log.logF.Invoke(Log.LogType.LTERR, msg);
				// F# unit is represented as null, so this is the normal return value.
				return null;
			}
		}

		/// <summary>
		/// Add half of the event built in the HttpRestRequester constructor: it attaches a handler
		/// to the agent's Error event.
		/// </summary>
		[Serializable]
		internal sealed class ErrorSubscriber : FSharpFunc<FSharpHandler<Exception>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpMailboxProcessor<RestMsg> eventTarget;

			[DebuggerNonUserCode]
			internal ErrorSubscriber(FSharpMailboxProcessor<RestMsg> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<Exception> eventDelegate)
			{
				eventTarget.Error += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Remove half of that event; it must target the same mailbox that ErrorSubscriber added
		/// to, or removal finds nothing.
		/// </summary>
		[Serializable]
		internal sealed class ErrorUnsubscriber : FSharpFunc<FSharpHandler<Exception>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpMailboxProcessor<RestMsg> eventTarget;

			[DebuggerNonUserCode]
			internal ErrorUnsubscriber(FSharpMailboxProcessor<RestMsg> eventTarget)
			{
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke(FSharpHandler<Exception> eventDelegate)
			{
				eventTarget.Error -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried F# callback, which takes the sender and then the exception, to the
		/// two-argument delegate shape that FSharpHandler needs.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[SpecialName]
		[CompilationMapping(SourceConstructFlags.Closure)]
		internal sealed class ErrorCallbackBridge
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<Exception, Unit>> callback;

			public ErrorCallbackBridge(FSharpFunc<object, FSharpFunc<Exception, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, Exception delegateArg1)
			{
				// InvokeFast applies both arguments in one call instead of first building a
				// partial application for the sender.
				FSharpFunc<object, Exception>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Third part of the event: it wraps each F# callback in ErrorCallbackBridge so the
		/// callback can be added to the Error event as a delegate.
		/// </summary>
		[Serializable]
		internal sealed class ErrorHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Exception, Unit>>, FSharpHandler<Exception>>
		{
			[DebuggerNonUserCode]
			internal ErrorHandlerFactory()
			{
			}

			public override FSharpHandler<Exception> Invoke(FSharpFunc<object, FSharpFunc<Exception, Unit>> callback)
			{
				return new FSharpHandler<Exception>(new ErrorCallbackBridge(callback).Invoke);
			}
		}

		/// <summary>
		/// Turns a reply channel into a request message with no body; the agent answers on that
		/// same channel, so the reply reaches whoever supplied it.
		/// </summary>
		[Serializable]
		internal sealed class RestMsgFactoryNoBody : FSharpFunc<FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>>, RestMsg>
		{
			public HttpMethod Method;

			public string req;

			public string qParam;

			public bool asPoll;

			public bool FromSharedAsp;

			[DebuggerNonUserCode]
			internal RestMsgFactoryNoBody(HttpMethod m, string req, string qParam, bool asPoll, bool fsa)
			{
				this.Method = m;
				this.req = req;
				this.qParam = qParam;
				this.asPoll = asPoll;
				this.FromSharedAsp = fsa;
			}

			public override RestMsg Invoke(FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> rep)
			{
				// null here is the F# None for the body option.
				return RestMsg.NewRMReq(Method, req, qParam, null, asPoll, rep, FromSharedAsp);
			}
		}

		/// <summary>
		/// Same as RestMsgFactoryNoBody except that the body is wrapped in Some, so the loop
		/// receives it as present.
		/// </summary>
		[Serializable]
		internal sealed class RestBodyRequestMessage : FSharpFunc<FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>>, RestMsg>
		{
			public HttpMethod Method;

			public string req;

			public string qParam;

			public string body;

			public bool asPoll;

			public bool FromSharedAsp;

			[DebuggerNonUserCode]
			internal RestBodyRequestMessage(HttpMethod m, string req, string qParam, string body, bool asPoll, bool fsa)
			{
				this.Method = m;
				this.req = req;
				this.qParam = qParam;
				this.body = body;
				this.asPoll = asPoll;
				this.FromSharedAsp = fsa;
			}

			public override RestMsg Invoke(FSharpAsyncReplyChannel<ResultCommon<JToken, Tuple<ReqErrType, string>>> rep)
			{
				return RestMsg.NewRMReq(Method, req, qParam, FSharpOption<string>.Some(body), asPoll, rep, FromSharedAsp);
			}
		}

		/// <summary>
		/// Builds the login message; the credential option decides which of the two user ids is
		/// sent with it.
		/// </summary>
		[Serializable]
		internal sealed class LoginMsgFactory : FSharpFunc<FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>>, RestMsg>
		{
			public FSharpOption<Tuple<string, string>> upOpt;

			[DebuggerNonUserCode]
			internal LoginMsgFactory(FSharpOption<Tuple<string, string>> upOpt)
			{
				this.upOpt = upOpt;
			}

			public override RestMsg Invoke(FSharpAsyncReplyChannel<ResultCommon<LoginData, Tuple<ReqErrType, string>>> rep)
			{
				// F# None is represented as null, so a non-null option means a user and password
				// pair was given and accUId is sent; otherwise no credentials go with openUId.
				if (upOpt != null)
				{
					return RestMsg.NewRMLogin(upOpt, accUId, "123456", rep);
				}
				return RestMsg.NewRMLogin(null, openUId, "123456", rep);
			}
		}

		/// <summary>
		/// Wraps a reply channel in a token request; the agent's reply is an optional string.
		/// </summary>
		[Serializable]
		internal sealed class GetTokenMessage : FSharpFunc<FSharpAsyncReplyChannel<FSharpOption<string>>, RestMsg>
		{
			[DebuggerNonUserCode]
			internal GetTokenMessage()
			{
			}

			public override RestMsg Invoke(FSharpAsyncReplyChannel<FSharpOption<string>> arg0)
			{
				return RestMsg.NewRMGetToken(arg0);
			}
		}

		/// <summary>
		/// Predicate over entries shaped ((a, b), c): it compares only the inner pair with the
		/// captured req and qParam and ignores the third item.
		/// </summary>
		[Serializable]
		internal sealed class RequestMatchPredicate : FSharpFunc<Tuple<Tuple<string, string>, string>, bool>
		{
			public string req;

			public string qParam;

			[DebuggerNonUserCode]
			internal RequestMatchPredicate(string req, string qParam)
			{
				this.req = req;
				this.qParam = qParam;
			}

			public override bool Invoke(Tuple<Tuple<string, string>, string> x)
			{
				Tuple<string, string> tuple = x.Item1;
				return MatchesRequest(req, qParam, tuple.Item1, tuple.Item2);
			}
		}

		public partial class HttpRestRequester
		{
			/// <summary>
			/// One mailbox serialises every request, login and token change; its errors are only
			/// logged.
			/// </summary>
			public HttpRestRequester(string baseUri, string sharedASPUri)
			{
				this.baseUri = baseUri;
				// The event must exist before the next line, because the trigger passed to the
				// loop captures this instance.
				_unAuthEvt = new FSharpEvent<Unit>();
				// Start runs the loop at once; null is F# None here, so the agent has no
				// cancellation token.
				actor = FSharpMailboxProcessor<RestMsg>.Start(new RestLoopStarter(sharedASPUri, new UnAuthEventTrigger(_unAuthEvt), baseUri), null);
				// Builds an F# event over the agent's Error event from its add, remove and
				// handler-factory functions, so it can be subscribed to like any observable.
				IEvent<FSharpHandler<Exception>, Exception> errEvt = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Exception>, Exception>(new ErrorSubscriber(actor), new ErrorUnsubscriber(actor), new ErrorHandlerFactory());
				// The logger stays attached for the requester's lifetime; no handle to unsubscribe
				// it is kept.
				ObservableModule.Add<Exception>(new ActorErrorLogger(), errEvt);
			}
		}

		/// <summary>
		/// The loop starts signed out, with one client for the main API and one for the shared
		/// API.
		/// </summary>
		internal static FSharpAsync<T> restLoop<T>(FSharpFunc<Unit, Unit> unAuthEvtF, string baseUri, string sharedASPUri, FSharpMailboxProcessor<RestMsg> mbox)
		{
			RestData d = new RestData(null, null, false, toClient(baseUri), null, toClient(sharedASPUri));
			return DelayedRequestAsync<T>(unAuthEvtF, mbox, d);
		}

		/// <summary>
		/// Implements IRestRequester by wrapping a real HttpRestRequester; only the two Request
		/// overloads can be served from stored replies.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class MockRestRequester : IDisposable, IRestRequester
		{
			/// <summary>
			/// hReq and _hReq hold the same object: _hReq reaches the explicit interface members,
			/// and hReq is kept for the cast in Dispose.
			/// </summary>
			internal HttpRestRequester hReq;

			internal IRestRequester _hReq;

			/// <summary>
			/// Wraps a real requester for the same addresses; stored replies stand in for it only
			/// where props.json says UseStubData.
			/// </summary>
			public MockRestRequester(string baseUri, string sharedASPUri)
			{
				hReq = new HttpRestRequester(baseUri, sharedASPUri);
				_hReq = hReq;
			}
			/// <summary>
			/// The shared-ASP flag given by the caller goes on to the real requester. Requests with
			/// and without stubbing both go through findOrReq.
			/// </summary>
			FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> IRestRequester.Request(HttpMethod m, string req, string qParam, bool asPoll, FSharpOption<bool> b)
			{
				MockRestRequester requester = this;
				return requester.findOrReq(m, req, qParam, null, asPoll, b);
			}

			/// <summary>
			/// This overload wraps the body in Some, so findOrReq later forwards it to the
			/// body-taking Request.
			/// </summary>
			FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> IRestRequester.Request(HttpMethod m, string req, string qParam, string body, bool asPoll, FSharpOption<bool> b)
			{
				MockRestRequester requester = this;
				return requester.findOrReq(m, req, qParam, FSharpOption<string>.Some(body), asPoll, b);
			}

			/// <summary>
			/// Wrapping the work in Delay means the props.json flags and the stub lookup are read
			/// each time the returned async runs, not when findOrReq is called. The same async
			/// value can therefore give a stub on one run and a real request on another if the
			/// settings change.
			/// </summary>
			[CompilationArgumentCounts(new int[]
			{
				1,
				1,
				1,
				1,
				1,
				1
			})]
			internal FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> findOrReq(HttpMethod m, string req, string qParam, FSharpOption<string> bodyOpt, bool asPoll, FSharpOption<bool> fromSharedASP)
			{
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ResultCommon<JToken, Tuple<ReqErrType, string>>>(new MockRequestComputation(this, m, req, qParam, bodyOpt, asPoll, fromSharedASP));
			}

			/// <summary>
			/// Login and token calls are never stubbed; they always reach the agent.
			/// </summary>
			FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>> IRestRequester.SetToken(FSharpOption<Tuple<string, string>> upOpt)
			{
				return _hReq.SetToken(upOpt);
			}

			IEvent<FSharpHandler<Unit>, Unit> IRestRequester.UnAuthEvt => _hReq.UnAuthEvt;

			FSharpAsync<FSharpOption<string>> IRestRequester.GetToken()
			{
				return _hReq.GetToken();
			}

			string IRestRequester.BaseUri => _hReq.BaseUri;

			/// <summary>
			/// Disposing the wrapper disposes the real requester it created, which _hReq also
			/// points to.
			/// </summary>
			void IDisposable.Dispose()
			{
				((IDisposable)hReq).Dispose();
			}
		}

		/// <summary>
		/// Async step that completes at once, through the success continuation, with a value
		/// already computed.
		/// </summary>
		[Serializable]
		internal sealed class SuccessReturner2 : FSharpFunc<AsyncActivation<ResultCommon<JToken, Tuple<ReqErrType, string>>>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public ResultCommon<JToken, Tuple<ReqErrType, string>> value;

			[DebuggerNonUserCode]
			internal SuccessReturner2(ResultCommon<JToken, Tuple<ReqErrType, string>> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<ResultCommon<JToken, Tuple<ReqErrType, string>>> ctxt)
			{
				return ctxt.OnSuccess(value);
			}
		}

		/// <summary>
		/// Parses the stored reply when the async runs, and any result it returns is a Success. A
		/// malformed string makes DeserializeObject throw, and that surfaces as an exception from
		/// the async, not as a Failure result.
		/// </summary>
		[Serializable]
		internal sealed class JsonParseComputation : FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>>
		{
			public string Json;

			[DebuggerNonUserCode]
			internal JsonParseComputation(string s)
			{
				this.Json = s;
			}

			public override FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> Invoke(Unit unitVar)
			{
				ResultCommon<JToken, Tuple<ReqErrType, string>> value = ResultCommon<JToken, Tuple<ReqErrType, string>>.NewSuccess(JsonConvert.DeserializeObject<JToken>(Json));
				return AsyncPrimitives.MakeAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>(new SuccessReturner2(value));
			}
		}

		/// <summary>
		/// Ignores its unit argument and hands back the async it holds, so an already built
		/// computation can serve as the second half of a bind.
		/// </summary>
		[Serializable]
		internal sealed class ComputationProvider : FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation2;

			[DebuggerNonUserCode]
			internal ComputationProvider(FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation2)
			{
				this.computation2 = computation2;
			}

			public override FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}

		/// <summary>
		/// Runs computation1, then the async that part2 returns, and passes the final result to the
		/// caller's continuation.
		/// </summary>
		[Serializable]
		internal sealed class BindContinuation : FSharpFunc<AsyncActivation<ResultCommon<JToken, Tuple<ReqErrType, string>>>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>> part2;

			[DebuggerNonUserCode]
			internal BindContinuation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}

			public override AsyncReturn Invoke(AsyncActivation<ResultCommon<JToken, Tuple<ReqErrType, string>>> ctxt)
			{
				return AsyncPrimitives.Bind<ResultCommon<JToken, Tuple<ReqErrType, string>>, Unit>(ctxt, computation1, part2);
			}
		}

		/// <summary>
		/// Body of findOrReq; it runs each time that async starts.
		/// </summary>
		[Serializable]
		internal sealed class MockRequestComputation : FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public MockRestRequester @this;

			public HttpMethod Method;

			public string req;

			public string qParam;

			public FSharpOption<string> bodyOpt;

			public bool asPoll;

			public FSharpOption<bool> fromSharedASP;

			[DebuggerNonUserCode]
			internal MockRequestComputation(MockRestRequester @this, HttpMethod method, string req, string qParam, FSharpOption<string> bodyOpt, bool asPoll, FSharpOption<bool> fromSharedASP)
			{
				this.@this = @this;
				this.Method = method;
				this.req = req;
				this.qParam = qParam;
				this.bodyOpt = bodyOpt;
				this.asPoll = asPoll;
				this.fromSharedASP = fromSharedASP;
			}

			public override FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> Invoke(Unit unitVar)
			{
				// Only the exact string "true" turns stubbing on; any other value, including one
				// in a different case, sends the request through.
				string useStub = Environment.toPropVal2.Invoke(new Tuple<string, string>("props.json", "UseStubData"));
				// The lookup runs even when stubbing is off, because its result is only checked
				// afterwards.
				FSharpOption<ResultCommon<string, Tuple<ReqErrType, string>>> stubOpt = find(req, qParam);
				if (string.Equals(useStub, "true") && stubOpt != null)
				{
					FSharpOption<ResultCommon<string, Tuple<ReqErrType, string>>> matched = stubOpt;
					// A stored Failure entry is not replayed; like a missing entry, it falls
					// through to the real request.
					if (matched.Value is ResultCommon<string, Tuple<ReqErrType, string>>.Success success)
					{
						string item = success.item;
						FSharpAsync<Unit> computation;
						// With DumpMock set to "true", the stored text is logged at info level.
						// The log line is written here, while the computation is being built, not
						// when the bind step runs. Both branches then continue with an empty step,
						// so the flag only changes logging.
						if (string.Equals("true", Environment.toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpMock"))))
						{
							Log.logF.Invoke(Log.LogType.LTINFO, item);
							computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
						}
						else
						{
							computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
						}
						FSharpAsync<Unit> computation2 = computation;
						// Parsing is delayed, so the string is only deserialised when the bind
						// reaches its second step.
						FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> firstDelayed = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ResultCommon<JToken, Tuple<ReqErrType, string>>>(new JsonParseComputation(item));
						FSharpFunc<Unit, FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>> func = new ComputationProvider(firstDelayed);
						// Runs the empty step and then the parse. For example, the stored text
						// {"a":1} gives a Success holding a JObject with a = 1.
						return AsyncPrimitives.MakeAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>>(new BindContinuation(computation2, func));
					}
				}
				// A request that carried a body must go through the overload that takes a body, or
				// the body would be dropped. Both calls pass on the caller's shared-ASP flag.
				if (bodyOpt != null)
				{
					FSharpOption<string> bodyValue = bodyOpt;
					string value = bodyValue.Value;
					return @this._hReq.Request(Method, req, qParam, value, asPoll, fromSharedASP);
				}
				return @this._hReq.Request(Method, req, qParam, asPoll, fromSharedASP);
			}
		}

		/// <summary>
		/// Plain holder for a kind number, a name and an availability flag; the fields are
		/// internal, so only code in this assembly can read them.
		/// </summary>
		[Serializable]
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public class AccPrdTypes
		{
			internal int Kind;

			internal string Name;

			internal bool Available;

			public AccPrdTypes(int kind, string name, bool available)
			{
				Kind = kind;
				Name = name;
				Available = available;
			}
		}

		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public interface IHttpClientHandlerFactory
		{
			HttpClientHandler GetHttpClientHandler();
		}

		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public interface INetIndiMgr
		{
			void Inc();

			void Dec();

			event FSharpHandler<bool> OnOffChanged;

			bool IsConnecting { get; }
		}

		/// <summary>
		/// Common contract for the real and the stubbed requester. The two Request overloads differ
		/// only in the body, and fromSharedASP is optional, so a caller may omit it and the
		/// implementation receives None.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.ObjectType)]
		public interface IRestRequester
		{
			FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> Request(HttpMethod p0, string req, string qParam, bool asPoll, [OptionalArgument] FSharpOption<bool> fromSharedASP);

			FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> Request(HttpMethod p0, string req, string qParam, string body, bool asPoll, [OptionalArgument] FSharpOption<bool> fromSharedASP);

			FSharpAsync<ResultCommon<LoginData, Tuple<ReqErrType, string>>> SetToken(FSharpOption<Tuple<string, string>> userPassOpt);

			IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt { get; }

			FSharpAsync<FSharpOption<string>> GetToken();

			string BaseUri { get; }
		}
	}
}
