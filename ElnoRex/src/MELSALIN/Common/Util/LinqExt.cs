using System;
using System.Collections.Generic;

namespace MELSALIN.Common.Util
{
    public static class LinqExt
    {     
        /// <summary>
        /// Runs eagerly, unlike LINQ operators, so the action fires for every item before
        /// returning.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> iEnum, Action<T> action) {
            foreach (var item in iEnum) {
                action(item);
            }
        }

        /// <summary>
        /// Passes a zero-based position with each item, counting in enumeration order.
        /// </summary>
        public static void ForEachI<T>(this IEnumerable<T> iEnum, Action<int, T> deleg)
        {
            int i = 0;
            foreach (var item in iEnum)
            {
                deleg(i++, item);
            }
        }


        /// <summary>
        /// Lazy: f runs only as the result is enumerated, and indexes restart at zero on each new
        /// enumeration.
        /// </summary>
        public static IEnumerable<U> SelectI<T, U>(this IEnumerable<T> iEnum, Func<int, T, U> f)
        {
            var count = 0;
            foreach (var item in iEnum) {
                yield return f(count++, item);
            }
        }

    }
}
