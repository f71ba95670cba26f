using System;
using System.Threading;
using System.Threading.Tasks;

namespace MELSALIN.Model
{
    /// <summary>
    /// A switch that acts only once it has stayed on for a while: SetValue(true) starts a wait of
    /// ms milliseconds, SetValue(false) calls the wait off; when the wait ends with the switch still
    /// on, the action runs on the main thread (CfdRateSymbolPageView opens its symbol-list editor
    /// this way).
    /// </summary>
    public class DelaySwitchInfo
    {
        readonly int _ms;
        readonly Action _f;
        bool _value;
        CancellationTokenSource _cts;

        public DelaySwitchInfo(int ms, Action f)
        {
            _ms = ms;
            _f = f;
        }

        public void SetValue(bool v)
        {
            _value = v;
            _cts?.Cancel();
            _cts = null;
            if (!v)
                return;
            var cts = _cts = new CancellationTokenSource();
            Task.Delay(_ms, cts.Token).ContinueWith(t =>
                GlobalDef.beginInvokeOnMainThreadF(() =>
                {
                    // a SetValue after the wait ended, before this ran, still calls it off
                    if (!cts.IsCancellationRequested)
                        _f();
                }),
                CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        }
    }
}
