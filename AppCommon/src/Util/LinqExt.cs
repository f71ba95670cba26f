/*
 * Index-aware enumeration helpers. ForEach and ForEachI run an action eagerly over every element,
 * with ForEachI also passing a zero-based index, while SelectI maps lazily.
 */
using System;
using System.Collections.Generic;

namespace AppCommon.Util
{
    public static class LinqExt
    {
        public static void ForEach<T>(this IEnumerable<T> iEnum, Action<T> action)
        {
            foreach (var value in iEnum)
                action(value);
        }

        public static void ForEachI<T>(this IEnumerable<T> iEnum, Action<int,T> deleg)
        {
            var i = 0;
            foreach (var value in iEnum)
                deleg(i++, value);
        }

        public static IEnumerable<U> SelectI<T, U>(this IEnumerable<T> iEnum, Func<int, T, U> f)
        {
            int count = 0;
            // Because this is an iterator, f runs only as the result is enumerated, and each new
            // enumeration starts count again at 0.
            foreach(var v in iEnum)
            {
                yield return f(count++, v);
            }
        }
    }
}
