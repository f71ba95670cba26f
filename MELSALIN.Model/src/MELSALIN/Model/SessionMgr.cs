/*
 * Keeps a trading-session table for each security type and exchange pair behind an F# mailbox
 * actor, and stores JSON-backed values for the refine-save feature. SessionMgrMsg is the actor's
 * message union: SMSessions carries a whole new table, and SMReqSessions carries one key with a
 * reply channel. SessionMgr starts the actor when it is built. StartReq fetches the table from the
 * server and posts it as SMSessions, while ToSessionAsync posts SMReqSessions and awaits the
 * answer that repIfFind sends. RefineSaveMgr reads through a per-instance dictionary cache that
 * sits in front of storage, and writes through a delayed async save.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using MELSALIN.Common;
using SessionKey = System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>;
using SessionEntry = System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>;
using SessionMsg = MELSALIN.Model.SessionMgrMsg<System.Tuple<MELSALIN.Model.BaseDef.SecT, MELSALIN.Model.BaseDef.ExchangeCode>, System.Tuple<System.DateTime, Trading.Chart.BaseTypes.Session[]>[]>;

namespace MELSALIN.Model
{
    /// <summary>
    /// Written as an F# union: the internal constructor keeps subclasses inside the assembly, and
    /// the casts in GetHashCode and Equals treat anything that isn't SMSessions as SMReqSessions.
    /// </summary>
    [System.Serializable]
    public abstract class SessionMgrMsg<K, V> : System.IEquatable<SessionMgrMsg<K, V>>, IStructuralEquatable
    {
        internal SessionMgrMsg()
        {
        }

        public static SessionMgrMsg<K, V> NewSMSessions(FSharpMap<K, V> item)
        {
            return new SMSessions(item);
        }

        public bool IsSMSessions
        {
            get { return this is SMSessions; }
        }

        public static SessionMgrMsg<K, V> NewSMReqSessions(K item1, FSharpAsyncReplyChannel<V> item2)
        {
            return new SMReqSessions(item1, item2);
        }

        public bool IsSMReqSessions
        {
            get { return this is SMReqSessions; }
        }

        public int Tag
        {
            // Tag is 1 for SMReqSessions and 0 otherwise; Equals compares tags first, so both
            // sides of its casts are the same case.
            get { return this is SMReqSessions ? 1 : 0; }
        }

        /// <summary>
        /// SMSessions hashes its map alone. A request mixes both fields with a shift-and-add step
        /// that starts from 1, item2 first: after that step hash is seed + h(item2) + 64, since (1
        /// &lt;&lt; 6) + (1 &gt;&gt; 2) = 64 + 0. item1 is then folded in the same way over that
        /// result.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            const int seed = -1640531527;
            if (this is SMSessions sessions)
            {
                return seed + comp.GetHashCode(sessions.item);
            }
            var req = (SMReqSessions)this;
            int hash = 1;
            hash = seed + (comp.GetHashCode(req.item2) + ((hash << 6) + (hash >> 2)));
            hash = seed + (comp.GetHashCode(req.item1) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A null object or a different case gives false before any field is touched; fields are
        /// compared through comp, so the caller picks the equality semantics.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as SessionMgrMsg<K, V>;
            if (other == null || Tag != other.Tag)
            {
                return false;
            }
            if (this is SMSessions sessions)
            {
                return comp.Equals(sessions.item, ((SMSessions)other).item);
            }
            var req = (SMReqSessions)this;
            var otherReq = (SMReqSessions)other;
            return comp.Equals(req.item1, otherReq.item1) && comp.Equals(req.item2, otherReq.item2);
        }

        public bool Equals(SessionMgrMsg<K, V> obj)
        {
            // Uses F#'s equivalence-relation comparer, which treats NaN as equal to NaN.
            return Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        }

        public sealed override bool Equals(object obj)
        {
            // A null or non-message object becomes null here and compares unequal.
            return Equals(obj as SessionMgrMsg<K, V>);
        }

        [System.Serializable]
        public class SMSessions : SessionMgrMsg<K, V>
        {
            internal readonly FSharpMap<K, V> item;

            internal SMSessions(FSharpMap<K, V> item)
            {
                this.item = item;
            }

            public FSharpMap<K, V> Item
            {
                get { return item; }
            }
        }

        [System.Serializable]
        public class SMReqSessions : SessionMgrMsg<K, V>
        {
            internal readonly K item1;
            internal readonly FSharpAsyncReplyChannel<V> item2;

            internal SMReqSessions(K item1, FSharpAsyncReplyChannel<V> item2)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            public K Item1
            {
                get { return item1; }
            }

            public FSharpAsyncReplyChannel<V> Item2
            {
                get { return item2; }
            }
        }
    }

    [System.Serializable]
    public class SessionMgr : ISessionMgr
    {
        /// <summary>
        /// Messages to the actor are handled one at a time, in the order they were posted.
        /// </summary>
        internal FSharpMailboxProcessor<SessionMsg> _actor;

        /// <summary>
        /// The actor starts at once with no table and no waiters (SessionActorStart); StartReq
        /// then fills it from the server.
        /// </summary>
        public SessionMgr()
        {
            _actor = FSharpMailboxProcessor<SessionMsg>.Start(new Trading.Orders.SessionActorSupport.SessionActorStart { @this = this }, null);
        }

        void ISessionMgr.StartReq()
        {
            // Fire-and-forget: the fetch runs on the thread pool, so StartReq returns before any
            // table reaches the actor.
            FSharpAsync.Start(request(), null);
        }

        /// <summary>
        /// The reply arrives only after the actor handles the request; a key not in the table is
        /// answered with no sessions (see repIfFind).
        /// </summary>
        FSharpAsync<SessionEntry[]> ISessionMgr.ToSessionAsync(BaseDef.SecT secT, BaseDef.ExchangeCode ex)
        {
            // The null timeout means the caller waits with no limit for the actor's reply.
            return _actor.PostAndAsyncReply(
                FSharpFunc<FSharpAsyncReplyChannel<SessionEntry[]>, SessionMsg>.FromConverter(
                    rep => SessionMsg.NewSMReqSessions(System.Tuple.Create(secT, ex), rep)),
                null);
        }

        /// <summary>
        /// Replies with the key's sessions on a hit and with none on a logged miss; an exception is
        /// logged and the channel is left unanswered.
        /// </summary>
        internal void repIfFind(SessionKey key, FSharpMap<SessionKey, SessionEntry[]> sMap, FSharpAsyncReplyChannel<SessionEntry[]> rep)
        {
            try
            {
                // The map compares tuple keys structurally, and F# None arrives here as null.
                FSharpOption<SessionEntry[]> sessions = MapModule.TryFind(key, sMap);
                if (sessions != null)
                {
                    rep.Reply(sessions.Value);
                }
                else
                {
                    Log.logF.Invoke(Log.LogType.LTERR, $"failed to find sessions for {key}");
                    // A miss still replies, with an empty array, so the waiting caller resumes.
                    rep.Reply(new SessionEntry[0]);
                }
            }
            catch (System.Exception e)
            {
                Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            }
        }

        //サーバーからセッションデータ取得
        internal FSharpAsync<Unit> request()
        {
            string reqP = "GetChartSession";
            string sndMsg = "";
            var arrayParser = JsonParseUtil.arrayAs(SessionUtil.keyToSessionTplParser);
            // The actor is read once into a local, and the post closure captures that local.
            FSharpMailboxProcessor<SessionMsg> actor = _actor;
            FSharpFunc<SessionMsg, Unit> post = FSharpFunc<SessionMsg, Unit>.FromConverter(msg =>
            {
                actor.Post(msg);
                return null;
            });
            // The parsed pairs become one map, which is posted as a complete new table; for a key
            // given twice, Map.ofArray keeps the later pair.
            FSharpFunc<System.Tuple<SessionKey, SessionEntry[]>[], Unit> postSessions =
                FSharpFunc<System.Tuple<SessionKey, SessionEntry[]>[], Unit>.FromConverter(
                    sessions => post.Invoke(SessionMsg.NewSMSessions(MapModule.OfArray(sessions))));
            // Only the first item of reqUntil's tuple, the async workflow, is returned; 5000 and
            // true are passed straight through.
            return RestUtil.reqUntil(reqP, sndMsg, arrayParser, postSessions, 5000, true).Item1;
        }
    }

    [System.Serializable]
    public class RefineSaveMgr : IRefineSaveMgr
    {
        internal Storage.IStorageMgr _sMgr;
        /// <summary>
        /// Values already read, keyed by name, are held as object and cast back to the caller's T.
        /// </summary>
        internal Dictionary<string, object> _cache;

        /// <summary>
        /// Saves in the app's storage, which must be registered first; nothing is cached yet.
        /// </summary>
        public RefineSaveMgr()
        {
            _sMgr = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
            _cache = new Dictionary<string, object>();
        }

        FSharpOption<T> IRefineSaveMgr.Get<T>(string name)
        {
            // With isRefineSave off, every Get gives None without touching the cache or storage.
            if (Environment.isRefineSave)
            {
                try
                {
                    if (_cache.ContainsKey(name))
                    {
                        // A name cached under another type makes this cast throw, and the catch
                        // below turns that into a logged None.
                        return FSharpOption<T>.Some((T)_cache[name]);
                    }
                    FSharpOption<string> jsonStr = _sMgr.ReadAsString(name);
                    if (jsonStr != null)
                    {
                        T converted = JsonConvert.DeserializeObject<T>(jsonStr.Value);
                        // Only storage hits are cached; a name with no stored entry is read from
                        // storage again on the next Get.
                        _cache.Add(name, converted);
                        return FSharpOption<T>.Some(converted);
                    }
                    return null;
                }
                catch (System.Exception e)
                {
                    Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// The value is written and then cached under its name (SaveHelpers.DelayedCacheSave), so
        /// a later Get gives the value last set; a failed write is logged.
        /// </summary>
        void IRefineSaveMgr.Set<T>(string name, T value)
        {
            if (Environment.isRefineSave)
            {
                var save = new Trading.Orders.SaveHelpers.DelayedCacheSave<T> { @this = this, name = name, value = value };
                // StartImmediate begins the save on the calling thread, so Set returns when the
                // workflow first yields.
                FSharpAsync.StartImmediate(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(save), null);
            }
        }
    }
}
