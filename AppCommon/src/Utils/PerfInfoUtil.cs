/*
 * Holds a timestamped message record and an IDisposable that runs its assigned action F when
 * disposed.
 */
using System;
using System.Reactive.Disposables;

namespace AppCommon.Utils
{
    public class PerfInfo
    {
        public DateTimeOffset DateTime { get; set; }
        public string Message { get; set; }
    }

    internal class GeneralDisposable : IDisposable
    {
        public Action F { get; set; }
        public void Dispose() { this.F(); }
    }
}
