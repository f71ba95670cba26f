/*
 * Parses session schedules from JSON and runs a mailbox loop that stores them and answers requests
 * for them by security type and exchange. The loop keeps the current table and a list of
 * unanswered requests, handing both on through each recursive step. Requests that arrive while the
 * table is empty wait until a table message arrives, then get answered from it. The small function
 * classes start the loop, build request messages from reply channels, and turn parsed key/schedule
 * pairs into a table message posted to the mailbox.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Common;
using static MELSALIN.Model.JsonParseUtil;
using SessionKey = System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>;
using SessionTable = Microsoft.FSharp.Collections.FSharpMap<System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>[]>;
using SessionMsg = MELSALIN.Model.SessionMgrMsg<System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>[]>;
using SessionReply = Microsoft.FSharp.Control.FSharpAsyncReplyChannel<System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>[]>;
using PendingRequests = Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Control.FSharpAsyncReplyChannel<System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>[]>>>;


namespace Trading.Orders
{
    internal static class SessionActorSupport
    {
        //----------Parser------------------------------------------------------
        internal static readonly decimal PercentMm = (decimal)100 * SessionUtil.mm;

        /// <summary>
        /// Reads the integer at "ChartStartTime" and passes it on to the end-time parser, which
        /// builds the Session.
        /// </summary>
        internal static readonly JsonParser<Session> StartTimeParser =
            jparser.Bind<int, Session>(
                atAs<int>("ChartStartTime", new SessionUtil.IntValueReader()),
                new SessionUtil.ChartEndTimeSessionParser());

        internal static readonly decimal PercentD = (decimal)100 * SessionUtil.D;
        internal static readonly decimal PercentM = (decimal)100 * SessionUtil.MinPrice;

        /// <summary>
        /// Reads "ApplyFrom" as a decimal, then feeds it to ChartTimesParser to get a start date
        /// paired with its sessions.
        /// </summary>
        internal static readonly JsonParser<Tuple<DateTime, Session[]>> ApplyFromParser =
            jparser.Bind<decimal, Tuple<DateTime, Session[]>>(
                atAs<decimal>("ApplyFrom", new SessionUtil.JTokenToDecimalConverter()),
                new SessionUtil.ChartTimesParser());

        /// <summary>
        /// Reads "SecurityType" first; ExchangeKeyParser then finishes the (SecT, ExchangeCode) key
        /// and its dated schedule list.
        /// </summary>
        internal static readonly JsonParser<Tuple<SessionKey, Tuple<DateTime, Session[]>[]>> SecurityTypeParser =
            jparser.Bind<SecT, Tuple<SessionKey, Tuple<DateTime, Session[]>[]>>(
                atAs<SecT>("SecurityType", new SessionUtil.JTokenToSecTConverter()),
                new SessionUtil.ExchangeKeyParser());

        internal static int SessionCount;

        internal static FSharpAsync<T> ProcessSessionRequests<T>(SessionMgr @this, FSharpMailboxProcessor<SessionMsg> actor, SessionTable sMap, PendingRequests reqs)
        {
            // Delay defers the Receive until the computation runs, so the recursive call at the
            // end only builds the next step.
            var async = ExtraTopLevelOperators.DefaultAsyncBuilder;
            return async.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
                async.Bind(actor.Receive(null), FSharpFunc<SessionMsg, FSharpAsync<T>>.FromConverter(msg =>
                {
                    Tuple<SessionTable, PendingRequests> next;
                    try
                    {
                        if (msg is SessionMsg.SMReqSessions request)
                        {
                            // No table yet, so the request is queued. Cons prepends, so requests A
                            // then B become [B; A] and B is answered first later.
                            if (MapModule.IsEmpty(sMap))
                            {
                                next = Tuple.Create(
                                    MapModule.Empty<SessionKey, Tuple<DateTime, Session[]>[]>(),
                                    PendingRequests.Cons(Tuple.Create(request.Item1, request.Item2), reqs));
                            }
                            else
                            {
                                // With a table present, the request is answered straight from it
                                // through repIfFind.
                                @this.repIfFind(request.Item1, sMap, request.Item2);
                                next = Tuple.Create(sMap, PendingRequests.Empty);
                            }
                        }
                        else
                        {
                            // Every message that is not a request is handled as a new table, which
                            // replaces the old one whole.
                            var sessions = ((SessionMsg.SMSessions)msg).Item;
                            // Each waiting reply channel is answered from the new table before the
                            // pending list is cleared.
                            foreach (var pending in reqs)
                            {
                                @this.repIfFind(pending.Item1, sessions, pending.Item2);
                            }
                            next = Tuple.Create(sessions, PendingRequests.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors are logged and the previous table and pending list are kept, so
                        // the loop keeps running.
                        Log.logF.Invoke(Log.LogType.LTERR).Invoke(e.ToString());
                        next = Tuple.Create(sMap, reqs);
                    }
                    // State lives only in these arguments; each message yields the table and
                    // pending list for the next receive.
                    return ProcessSessionRequests<T>(@this, actor, next.Item1, next.Item2);
                }))));
        }

        /// <summary>
        /// Mailbox body that starts the loop with an empty table and no pending requests.
        /// </summary>
        internal sealed class SessionActorStart : FSharpFunc<FSharpMailboxProcessor<SessionMsg>, FSharpAsync<Unit>>
        {
            public SessionMgr @this;

            public override FSharpAsync<Unit> Invoke(FSharpMailboxProcessor<SessionMsg> actor)
            {
                return ProcessSessionRequests<Unit>(@this, actor, MapModule.Empty<SessionKey, Tuple<DateTime, Session[]>[]>(), PendingRequests.Empty);
            }
        }

        /// <summary>
        /// Turns a reply channel into a request for the stored key, the shape a post-and-reply call
        /// on the mailbox takes.
        /// </summary>
        internal sealed class SessionRequestFactory : FSharpFunc<SessionReply, SessionMsg>
        {
            public SecT secT;
            public ExchangeCode Exchange;

            internal SessionRequestFactory(SecT secT, ExchangeCode ex)
            {
                this.secT = secT;
                this.Exchange = ex;
            }

            public override SessionMsg Invoke(SessionReply rep)
            {
                return SessionMsg.NewSMReqSessions(Tuple.Create(secT, Exchange), rep);
            }
        }

        /// <summary>
        /// Posts a message to the held mailbox without waiting; null is returned as F# unit.
        /// </summary>
        internal sealed class SessionMessagePoster : FSharpFunc<SessionMsg, Unit>
        {
            public FSharpMailboxProcessor<SessionMsg> objectArg;

            internal SessionMessagePoster(FSharpMailboxProcessor<SessionMsg> objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(SessionMsg msg)
            {
                objectArg.Post(msg);
                return null;
            }
        }

        /// <summary>
        /// Builds a Map from parsed key/schedule pairs, where a later duplicate key replaces an
        /// earlier one, and hands the table message to func2.
        /// </summary>
        internal sealed class SessionsMessageFactory : FSharpFunc<Tuple<SessionKey, Tuple<DateTime, Session[]>[]>[], Unit>
        {
            public FSharpFunc<SessionMsg, Unit> func2;

            internal SessionsMessageFactory(FSharpFunc<SessionMsg, Unit> func2)
            {
                this.func2 = func2;
            }

            public override Unit Invoke(Tuple<SessionKey, Tuple<DateTime, Session[]>[]>[] x)
            {
                return func2.Invoke(SessionMsg.NewSMSessions(MapModule.OfArray(x)));
            }
        }
    }
}
