/*
 * Small function objects for history handling. One runs an owner's database setup for a user, one
 * queues a function on the main thread, and two predicates compare items by id. NotInListPredicate
 * pairs SameIdPredicate with the owner's current list to keep only items whose id is not already
 * present.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;

namespace Trading.Orders
{
    static class HistoryInternals
    {
        [Serializable]
        internal sealed class DbInitializer<T> : FSharpFunc<User, Unit> where T : ReadStatus, new()
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HistoryMgr<T> owner;
            /// <summary>
            /// Runs owner.initializeDB for the given user and returns null, the F# unit value.
            /// </summary>
            public override Unit Invoke(User user)
            {
                this.owner.initializeDB(user);
                return null;
            }
        }

        [Serializable]
        internal sealed class MainThreadDispatcher : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal MainThreadDispatcher()
            {
            }
            /// <summary>
            /// Hands the function to GlobalDef.beginInvokeOnMainThread.
            /// </summary>
            public override Unit Invoke(FSharpFunc<Unit, Unit> f)
            {
                GlobalDef.beginInvokeOnMainThread(f);
                return null;
            }
        }

        [Serializable]
        internal sealed class SameIdPredicate<T> : FSharpFunc<T, bool> where T : ReadStatus, new()
        {
            public T x;
            [DebuggerNonUserCode]
            internal SameIdPredicate(T x)
            {
                this.x = x;
            }
            public override bool Invoke(T y)
            {
                // string.Equals treats two null ids as equal.
                return string.Equals(y.id, this.x.id);
            }
        }

        [Serializable]
        internal sealed class NotInListPredicate<T> : FSharpFunc<T, bool> where T : ReadStatus, new()
        {
            internal NotInListPredicate(HistoryMgr<T> owner)
            {
                this.owner = owner;
            }
            public HistoryMgr<T> owner;
            /// <summary>
            /// Scans owner.getList() on every call. For example, with ids a and b stored, an item
            /// with id c passes and one with id a is rejected.
            /// </summary>
            public override bool Invoke(T x)
            {
                return SeqModule.Exists<T>(new HistoryInternals.SameIdPredicate<T>(x), this.owner.getList()) == false;
            }
        }
    }
}
