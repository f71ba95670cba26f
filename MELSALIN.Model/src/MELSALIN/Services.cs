using System;
using System.Collections.Concurrent;
using Microsoft.FSharp.Core;

namespace MELSALIN
{
    /// <summary>
    /// The app's service registry:
    /// one object per type, registered at start and looked up by type wherever it is needed.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Services
    {
        static readonly ConcurrentDictionary<Type, object> registry = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// A later registration for the same type replaces the earlier one.
        /// </summary>
        public static void regist<T>(T obj)
        {
            registry[typeof(T)] = obj;
        }

        /// <summary>
        /// Throws when nothing is registered for t (nor a Task of t).
        /// </summary>
        public static object resolveByType(Type t)
        {
            object obj;
            if (registry.TryGetValue(t, out obj))
            {
                return obj;
            }
            // A service built in the background is registered as its Task (Startup: Task<ISymbolListMgr>)
            // and read by its own type: the task's result.
            var taskT = typeof(System.Threading.Tasks.Task<>).MakeGenericType(t);
            if (registry.TryGetValue(taskT, out obj))
            {
                return taskT.GetProperty("Result").GetValue(obj);
            }
            throw new InvalidOperationException("no service registered for " + t.FullName);
        }

        public static T resolve<T>()
        {
            return (T)resolveByType(typeof(T));
        }

        /// <summary>
        /// Builds a T through its public constructor with the most parameters, each taken from the
        /// registry by its type; a parameter whose type is not registered gets its default value.
        /// </summary>
        public static T iocConstruct<T>()
        {
            var ctor = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(typeof(T).GetConstructors(), c => c.GetParameters().Length));
            var args = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ctor.GetParameters(), p =>
            {
                object obj;
                if (registry.TryGetValue(p.ParameterType, out obj)) return obj;
                if (p.HasDefaultValue) return p.DefaultValue;
                return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
            }));
            return (T)ctor.Invoke(args);
        }
    }
}
