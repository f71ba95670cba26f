/*
 * Builds WPF ICommand objects from F# functions for view models. toCmd pairs a DelegateCommand
 * with a function that raises its CanExecuteChanged event. toAsyncCmd layers a busy flag on top:
 * while the async action runs, the command reports it cannot execute. Any exception from the
 * action is logged and then handed to the showErrRetryOrOther workflow. The toEverCmd and
 * toAsyncEverCmd variants build on toAsyncCmd with a canExecute that always returns true.
 */
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using System;

namespace MELSALIN.Model.Core
{
    [AutoOpen]
    public static class VmUtil
    {
        /// <summary>
        /// Reads and writes the shared Trading.Orders.StartupAsync.StartupWorkflow, so setting it
        /// changes what every async command runs after logging an error.
        /// </summary>
        public static FSharpAsync<Unit> showErrRetryOrOther { get => Trading.Orders.StartupAsync.StartupWorkflow; set => Trading.Orders.StartupAsync.StartupWorkflow = value; }

        /// <summary>
        /// Item2 raises CanExecuteChanged with the command as sender, so bound controls query
        /// CanExecute again.
        /// </summary>
        public static Tuple<ICommand, FSharpFunc<Unit, Unit>> toCmd(FSharpFunc<object, bool> canExecute, FSharpFunc<object, Unit> action) {
            var canExecuteChanged = new FSharpEvent<EventHandler, EventArgs>();
            ICommand cmd = new DelegateCommand(canExecute, action, canExecuteChanged);

            return Tuple.Create(cmd, (FSharpFunc<Unit, Unit>)FuncConvert.FromFunc<Unit, Unit>(
                (Unit unitVar0) => { canExecuteChanged.Trigger(cmd, EventArgs.Empty); return null; }));
        }


        /// <summary>
        /// Logs the exception text as "toAsyncCmd:" plus ex.ToString() at error level. It then
        /// awaits showErrRetryOrOther and completes with unit.
        /// </summary>
        internal static FSharpAsync<Unit> LogErrorAndShowRetry(Exception ex) {
            string log = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
            new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("toAsyncCmd:%s")).Invoke(ex.ToString());

            logF.Invoke(LogType.LTERR, log);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(showErrRetryOrOther,
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit shown) => ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Unit>(null)));
        }


        /// <summary>
        /// The command can execute only when canExecute returns true and no run is in progress. For
        /// example, while an action is awaiting, bSub is false, so CanExecute returns false.
        /// </summary>
        public static Tuple<ICommand, FSharpFunc<Unit, Unit>> toAsyncCmd(
            FSharpFunc<Unit, bool> canExecute, FSharpFunc<object, FSharpAsync<Unit>> action) {

            var bSub = new Subject<bool>(true);
            // This stays null until the end of the method, but the lambdas read it only at execute
            // time, after it has been assigned.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> cmd_canE = null;

            // Sets bSub to false and raises CanExecuteChanged before running the action.
            FSharpFunc<object, Unit> f = FuncConvert.FromAction<object>((p) => {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

                var cmdAsync = builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit start) => {
                    bSub.Value = false;
                    cmd_canE.Item2.Invoke(null);

                    // TryWith catches exceptions from both starting and awaiting the action and
                    // passes them to LogErrorAndShowRetry.
                    var guarded = builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit run) =>
                        builder.TryWith(
                            builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit invoke) =>
                                builder.Bind(action.Invoke(p), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit done) => builder.Return<Unit>(null))))),
                            FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>((Exception e) => LogErrorAndShowRetry(e)))));

                    // The finally step sets bSub back to true and raises CanExecuteChanged whether
                    // the action succeeded or failed.
                    return builder.TryFinally(guarded, FuncConvert.FromFunc<Unit, Unit>((Unit finished) => { bSub.Value = true; return cmd_canE.Item2.Invoke(null); }));
                }));

                // StartImmediate runs on the calling thread until the first asynchronous wait, so
                // Execute returns at that point.
                FSharpAsync.StartImmediate(cmdAsync, null);
            });

            cmd_canE = toCmd(FuncConvert.FromFunc<object, bool>(p => canExecute.Invoke(null) ? bSub.Value : false), f);

            return cmd_canE;
        }


        /// <summary>
        /// Discards the refresh function, so only the busy flag ever disables the command.
        /// </summary>
        public static ICommand toAsyncEverCmd(FSharpFunc<object, FSharpAsync<Unit>> action) => toAsyncCmd(FuncConvert.FromFunc<Unit, bool>((unitVar) => true), action).Item1;

        /// <summary>
        /// Delay defers the synchronous action until the workflow starts. Its exceptions are
        /// therefore logged like those of async commands.
        /// </summary>
        public static ICommand toEverCmd(FSharpFunc<object, Unit> action) => toAsyncEverCmd(FuncConvert.FromFunc<object, FSharpAsync<Unit>>((p) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>((Unit unitVar) => {

            action.Invoke(p);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }))));


        /// <summary>toEverCmd of an action that ignores the command parameter.</summary>
        public static ICommand toEverCmd(FSharpFunc<Unit, Unit> action) => toEverCmd(FuncConvert.FromFunc<object, Unit>(p => action.Invoke(null)));

        /// <summary>toEverCmd of a C# action.</summary>
        public static ICommand toEverCmd(Action<object> action) => toEverCmd(FuncConvert.FromFunc<object, Unit>(p => { action(p); return null; }));

        /// <summary>
        /// Forwards to toAsyncEverCmd through a wrapping lambda.
        /// </summary>
        public static ICommand toEverAsyncCmd(FSharpFunc<object, FSharpAsync<Unit>> asyncF) => toAsyncEverCmd(FuncConvert.FromFunc<object, FSharpAsync<Unit>>((p) => asyncF.Invoke(p)));


        // Body of the default showErrRetryOrOther (until the app sets its own): shows nothing.
        internal sealed class ZeroAsyncCommandBody : FSharpFunc<Unit, FSharpAsync<Unit>> {
            /// <summary>
            /// Zero completes at once with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// Forwards CanExecute and Execute to the given functions with the command parameter
        /// unchanged.
        /// </summary>
        internal sealed class DelegateCommand : ICommand {
            private readonly FSharpFunc<object, bool> canExecute;
            private readonly FSharpFunc<object, Unit> action;
            private readonly FSharpEvent<EventHandler, EventArgs> canExecuteChanged;

            internal DelegateCommand(FSharpFunc<object, bool> canExecute, FSharpFunc<object, Unit> action, FSharpEvent<EventHandler, EventArgs> canExecuteChanged) {
                this.canExecute = canExecute;
                this.action = action;
                this.canExecuteChanged = canExecuteChanged;
            }

            /// <summary>
            /// Subscriptions go to the shared FSharpEvent, so triggering it from toCmd's refresher
            /// reaches every handler added here.
            /// </summary>
            event EventHandler ICommand.CanExecuteChanged {
                add { canExecuteChanged.Publish.AddHandler(value); }
                remove { canExecuteChanged.Publish.RemoveHandler(value); }
            }

            bool ICommand.CanExecute(object param) => canExecute.Invoke(param);

            void ICommand.Execute(object param) => action.Invoke(param);
        }

    }

}
