/*
 * Shows a short-lived notification: it asks the view to show the message, waits _notifyWait
 * milliseconds, then asks the view to hide it. Each new call first cancels the previous
 * notification's pending sequence, so an older timer cannot hide a newer message.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static class Notify
    {
        /// <summary>
        /// Display time in milliseconds, read when each notification starts its sleep.
        /// </summary>
        public static int _notifyWait { get; set; } = 2000;

        /// <summary>
        /// Holds the canceller for the notification in progress; null is F#'s None, so on the first
        /// call nothing is disposed.
        /// </summary>
        public static FSharpOption<IDisposable> _notifyDisp { get; set; } = null;

        public static void notify(string message, NotifyType kind)
        {
            // remove notify
            OptionModule.Iterate(
                FSharpFunc<IDisposable, Unit>.FromConverter(d => { d.Dispose(); return null; }),
                _notifyDisp);
            var cts = new CancellationTokenSource();
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            FSharpAsync<Unit> comp = builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar =>
                builder.Bind(
                    GlobalDef.reqReplyVMsg<object, ViewMessage>(
                        null,
                        ViewMessage.NewVMShowNotify(message, kind)),
                    FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(shown =>
                        builder.Bind(
                            FSharpAsync.Sleep(_notifyWait),
                            FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(slept =>
                                builder.Bind(
                                    GlobalDef.reqReplyVMsg<object, ViewMessage>(
                                        null,
                                        ViewMessage.VMHideNotify),
                                    FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(hidden =>
                                        builder.Return<Unit>(null)))))))));
            // Runs on the calling thread up to the first asynchronous wait; cancelling the token
            // later stops the sequence at its next bind and skips the hide request.
            FSharpAsync.StartImmediate(comp, FSharpOption<CancellationToken>.Some(cts.Token));
            _notifyDisp = FSharpOption<IDisposable>.Some(
                CommonUtil.toDisposable(FSharpFunc<Unit, Unit>.FromConverter(unitVar => { cts.Cancel(); return null; })));
        }
    }
}
