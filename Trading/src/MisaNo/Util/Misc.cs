/*
 * Holds small shared helpers: per-owner id counters, a memoizer, a builder of F# maps from pairs,
 * a static current-id value, and a timer-driven action queue. The Worker starts its async loop in
 * the constructor; each round drains the queued actions, runs them, raises its event, then sleeps
 * and repeats until the stop flag is seen. The memoizer and map builder both keep immutable F#
 * maps, replacing the whole map on each insert.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using App.Charting;

namespace MisaNo.Util
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// An id source kept by the chart modules (areas, drawing items, settings): each Next()
        /// gives the following id, starting at 1.
        /// </summary>
        public class IdGen
        {
            /// <summary>
            /// Starts at 0, so the first Next() yields 1; after int.MaxValue the increment wraps to
            /// int.MinValue.
            /// </summary>
            int last;
            /// <summary>
            /// Interlocked.Increment makes the read-and-add atomic, so concurrent callers get
            /// distinct ids until wrap-around.
            /// </summary>
            public Id Next() { return new Id(System.Threading.Interlocked.Increment(ref last)); }
        }

        /// <summary>
        /// 缓存函数结果,相同参数只计算一次
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static FSharpFunc<TKey, TValue> memoize<TKey, TValue>(FSharpFunc<TKey, TValue> f)
        {
            // One cache per memoize call, shared by every call of the returned function: a mutable
            // reference to an immutable map that each miss replaces with a new map.
            FSharpRef<FSharpMap<TKey, TValue>> cache = new FSharpRef<FSharpMap<TKey, TValue>>(MapModule.Empty<TKey, TValue>());
            return FSharpFunc<TKey, TValue>.FromConverter(x =>
            {
                // A non-null option means the key was computed before, so a stored default value
                // still counts as a hit.
                FSharpOption<TValue> hit = MapModule.TryFind(x, cache.Value);
                if (hit != null)
                {
                    return hit.Value;
                }
                // On a miss f runs once and its result is stored, so later calls with the same key
                // skip f.
                TValue value = f.Invoke(x);
                cache.Value = cache.Value.Add(x, value);
                return value;
            });
        }

        /// <summary>
        /// 键值对序列转换为Map,重复的键以后者为准
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public static FSharpMap<TKey, TValue> toMap<TKey, TValue>(IEnumerable<Tuple<TKey, TValue>> l)
        {
            FSharpMap<TKey, TValue> map = MapModule.Empty<TKey, TValue>();
            // Map.Add replaces an existing key, so pairs (a,1),(a,2) give a mapped to 2; an empty
            // sequence gives the empty map.
            foreach (Tuple<TKey, TValue> pair in l)
            {
                map = map.Add(pair.Item1, pair.Item2);
            }
            return map;
        }

        /// <summary>
        /// 当前编号
        /// </summary>
        public static int CurrentId
        {
            // Reads the static in App.Charting, which starts at int.MinValue and is separate from
            // every IdGen counter.
            get { return IdState.LastId; }
            set { IdState.LastId = value; }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public class Id
        {
            internal int id;

            public Id(int id)
            {
                this.id = id;
            }

            public int Value { get { return id; } }

            /// <summary>
            /// Hash and equality use only the number, so two Id instances with the same value act
            /// as one key.
            /// </summary>
            public override int GetHashCode()
            {
                return id;
            }

            public override bool Equals(object obj)
            {
                // Anything that is not an Id, including null, compares unequal.
                Id other = obj as Id;
                if (other != null)
                {
                    return id == other.id;
                }
                return false;
            }
        }

        /// <summary>
        /// 定时执行队列中的动作
        /// </summary>
        public class Worker
        {
            internal int interval;
            /// <summary>
            /// Pending actions, newest first; each round takes the whole list and reverses it to
            /// run them in the order they were added.
            /// </summary>
            internal FSharpList<FSharpFunc<Unit, Unit>> _fList;
            internal bool _stop;
            /// <summary>
            /// Triggered after each round that ran at least one action, not after empty rounds.
            /// </summary>
            internal FSharpEvent<Unit> execEvt;

            /// <summary>Starts the loop at once; it runs a round every interval ms until stopped.</summary>
            public Worker(int interval)
            {
                this.interval = interval;
                _fList = FSharpList<FSharpFunc<Unit, Unit>>.Empty;
                _stop = false;
                execEvt = new FSharpEvent<Unit>();
                FSharpAsync.Start(RunLoop(), null);
            }

            internal FSharpAsync<Unit> RunLoop()
            {
                FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit =>
                {
                    // The list is taken and reset before running, so actions queued during this
                    // round wait for the next one.
                    FSharpList<FSharpFunc<Unit, Unit>> pending = _fList;
                    _fList = FSharpList<FSharpFunc<Unit, Unit>>.Empty;
                    if (!pending.IsEmpty)
                    {
                        // 按加入顺序执行,单个动作的异常不影响其余动作
                        foreach (FSharpFunc<Unit, Unit> action in ListModule.Reverse(pending))
                        {
                            try
                            {
                                action.Invoke(null);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        execEvt.Trigger(null);
                    }
                    // The flag is only checked between rounds; a stop set during a round lets that
                    // round finish, then the loop ends without sleeping.
                    if (!_stop)
                    {
                        // Sleeping before recursing makes the real period interval plus the time
                        // the actions took.
                        return builder.Bind(FSharpAsync.Sleep(interval), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => RunLoop()));
                    }
                    return builder.Return<Unit>(null);
                }));
            }
        }
    }
}

namespace App.Charting
{
    internal static class IdState
    {
        internal static int LastId = int.MinValue;
    }
}
