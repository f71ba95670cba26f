/*
 * Runs a callback on the thread pool, first after dueTime milliseconds and then every period
 * milliseconds, until Dispose cancels the token this class inherits from CancellationTokenSource.
 * Cancelling before dueTime has passed cancels the first delay, so the OnlyOnRanToCompletion
 * continuation does not start and the callback does not run.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AppCommon.Util
{
    public sealed class Timer : CancellationTokenSource, IDisposable
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period)
        {
            Task.Delay(dueTime,this.Token).ContinueWith(
                async (t, s) =>
                {
                    // The callback and its state reach the loop through the continuation's state
                    // object.
                    var tuple = (Tuple<TimerCallback, object>) s;
                    while (true)
                    {
                        // Cancellation is checked only here, once per cycle, so after Dispose the
                        // loop ends when the current period delay finishes, without another
                        // callback.
                        if (this.IsCancellationRequested){
                            break;
                        }

                        // The callback is started but not awaited, so a callback slower than
                        // period can overlap the next one; for example, dueTime 1000 and period
                        // 500 fire at about 1000, 1500 and 2000 ms.
                        var d = Task.Run(() => tuple.Item1(tuple.Item2));
                        await Task.Delay(period);
                    }
                
                },
                Tuple.Create(callback, state), CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }
        /// <summary>
        /// Overload that adapts a parameterless action and passes null as the state.
        /// </summary>
        public Timer(Action f, int dueTime, int period)
        :this(s => f(), null, dueTime, period){
        }
        public void Dispose()
        {
            this.Cancel();
        }
    }

}
