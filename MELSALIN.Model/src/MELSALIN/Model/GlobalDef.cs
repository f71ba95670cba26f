/*
 * Runs every view message through one logging actor so that messages are handled one at a time.
 * postVMsg and reqReplyVMsg queue handleAsAsync on that actor, and each message first waits for
 * msgHandleTSrc to complete before calling msgHandlerF with the sender and message. So
 * msgHandleTSrc and msgHandlerF must be assigned before messages can be handled. Until that task
 * completes, queued messages wait. Handler failures are logged and swallowed inside the actor.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using static MELSALIN.Common.ActorUtil;

namespace MELSALIN.Model
{
    [AutoOpen]
    public static partial class GlobalDef
    {
        public static TaskCompletionSource<int> msgHandleTSrc { get; set; }

        public static Func<Tuple<object, object>, Task<Unit>> msgHandlerF { get; set; }

        /// <summary>
        /// The same instance as LogActor. It is fixed in the static constructor, so assigning
        /// LogActor later does not redirect messages.
        /// </summary>
        internal static ActorWrap msgHandlerActor { get; }

        internal static ActorWrap LogActor { get; set; }

        public static Action<Action> beginInvokeOnMainThreadF { get; set; }

        public static Func<bool> isLoginViewShown { get; set; }

        // 各マネージャにおいてStartup駆動に使用する
        public static TaskCompletionSource<int> allStartupComplSrc { get; set; }

        static GlobalDef()
        {
            LogActor = new ActorWrap(FSharpOption<string>.Some("msgHandle"), null);
            LogActor.DoLog = true;
            msgHandlerActor = LogActor;

            // Actor-level errors are logged here. At runtime F# unit is null, so the lambda
            // returns null.
            CommonExtensions.AddToObservable(msgHandlerActor.ErrorEvt, FSharpFunc<Exception, Unit>.FromConverter(ex =>
            {
                string s = "msgHandlerActor:err raised.\r\n" + ex.ToString();
                FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTERR, s);
                return null;
            }));

            allStartupComplSrc = new TaskCompletionSource<int>();
        }

        internal static FSharpAsync<Unit> LogHandlerException(Exception ex)
        {
            string s = "handlerAsAsync:ex=" + ex.ToString();
            FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTERR, s);
            // Returning an empty async swallows the exception, so the actor sees the message as
            // handled normally.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        // postVMsg: a message that failed or timed out is logged and dropped.
        internal static FSharpAsync<Unit> LogPostVMsgException(Exception ex)
        {
            FSharpFunc<Log.LogType, string>.InvokeFast(Log.logF, Log.LogType.LTERR, "postVMsg:ex=" + ex.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        internal static FSharpAsync<Unit> handleAsAsync(object sender, object vMsg)
        {
            FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // The wait on msgHandleTSrc sits inside TryWith. A failure while waiting or while
            // handling therefore goes to LogHandlerException, not to the caller.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                builder.TryWith(
                    builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(__ =>
                        builder.Bind(
                            FSharpAsync.AwaitTask(msgHandleTSrc.Task),
                            FSharpFunc<int, FSharpAsync<Unit>>.FromConverter(startupResult =>
                                builder.Bind(
                                    FSharpAsync.AwaitTask(msgHandlerF.Invoke(new Tuple<object, object>(sender, vMsg))),
                                    FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(handled => builder.Zero())))))),
                    FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(LogHandlerException))));
        }

        /// <summary>
        /// Fire-and-forget: nothing is returned, and the caller cannot learn whether the message
        /// was handled.
        /// </summary>
        public static void postVMsg<TSender, TMessage>(TSender sender, TMessage vMsg)
        {
            FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            FSharpAsync<Unit> computation = builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
                builder.TryWith(
                    builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(__ =>
                        builder.Bind(
                            msgHandlerActor.ReqAsyncReply<Unit>(handleAsAsync(sender, vMsg), FSharpOption<int>.Some(5000)),
                            FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(reply => builder.Zero())))),
                    FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(LogPostVMsgException))));
            // StartImmediate runs on the calling thread until the first asynchronous wait, so
            // postVMsg returns while the reply is still pending.
            FSharpAsync.StartImmediate(computation, null);
        }

        /// <summary>
        /// Like postVMsg, but the returned async completes once the handler has run the message.
        /// </summary>
        public static FSharpAsync<Unit> reqReplyVMsg<TSender, TMessage>(TSender sender, TMessage vMsg)
        {
            // There is no TryWith here, so a failed or timed-out reply from the actor reaches the
            // caller's async. Errors inside the handler itself are still logged and swallowed by
            // handleAsAsync.
            return msgHandlerActor.ReqAsyncReply<Unit>(handleAsAsync(sender, vMsg), FSharpOption<int>.Some(5000));
        }

        public static void beginInvokeOnMainThread(FSharpFunc<Unit, Unit> f)
        {
            // Adapts the F# function to an Action. It depends on beginInvokeOnMainThreadF having
            // been assigned first.
            beginInvokeOnMainThreadF(() => f.Invoke(null));
        }
    }
}
