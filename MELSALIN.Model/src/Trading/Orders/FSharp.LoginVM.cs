/*
 * Supplies the closures a login view model uses for its properties, view messages, commands, event
 * wiring, API address files and its login workflow. Each closure holds the view model or a subject
 * in a public field and forwards calls to it. The login path runs from LoginAsyncWorkflow through
 * TryWithLogin, LoginWithFinally and TryFinallyLogin to SaveSettingsAndLogin. That step saves
 * settings and calls Login; BindLoginResult then hands the option result to ApplyLoginCloseAsync,
 * which closes the view and finally calls CallAppsFlyerApi. The shared state is _tryingLoginSub:
 * SaveSettingsAndLogin sets it, ResetTryingLogin clears it and IsNotTryingLogin reads it.
 * Exceptions from the workflow are logged and shown as an alert by HandleLoginError.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.Storage;

namespace Trading.Orders
{
    static partial class LoginFlowHelpers
    {
        /// <summary>
        /// Assigned once in the static constructor, which runs before any static member of
        /// LoginFlowHelpers is first accessed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TaskCompletionSource<int> LoginCloseSource;
        /// <summary>
        /// Holds the same task instance as LoginUtil's close source, so it completes only when that
        /// source is completed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Task<int> LoginCloseTask;
        /// <summary>
        /// Has no initializer and is not set in the static constructor, so it starts at 0 until
        /// something assigns it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int LoginCloseCode;

        /// <summary>
        /// Logs the exception message at error level, then shows the retry-or-other alert with an
        /// "OK" button. The returned async completes once the alert computation finishes.
        /// </summary>
        internal static FSharpAsync<Unit> HandleLoginError(Exception error)
        {
            // Only the message text is logged; the exception type and stack trace do not reach
            // this log line.
            string message = error.Message;
            // Logging happens at once when HandleLoginError is called, not when the returned async
            // runs, so the error is logged even if the alert async is never started.
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
            // Creating the alert async here does not display it; it shows only when the bind built
            // below runs.
            FSharpAsync<Unit> alert = MELSALIN.Model.ViewInteraction.showAlert(MELSALIN.Model.ErrorDef.errRetryOrOther, "OK");
            // ShowErrorAsync ignores the alert's unit result and completes at once, so nothing
            // runs after the alert.
            FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ShowErrorAsync();
            // Returned as one async value so HandleLoginException can pass it to TryWith as the
            // handler's result.
            return AsyncPrimitives.MakeAsync<Unit>(
                (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindShowError(alert, continuation));
        }

        /// <summary>
        /// LoginCloseTask is taken from LoginUtil's source, not from LoginCloseSource, so
        /// completing LoginCloseSource does not complete LoginCloseTask.
        /// </summary>
        static LoginFlowHelpers()
        {
            LoginCloseSource = new TaskCompletionSource<int>();
            LoginCloseTask = MELSALIN.Model.LoginUtil.initFrcLoginViewCloseTSrc.Task;
        }

        /// <summary>
        /// Holds one LoginVM and exposes ToPropF&lt;bool&gt; as a two-argument closure, so a caller
        /// that passes both arguments at once reaches Invoke directly without building an
        /// intermediate one-argument function.
        /// </summary>
        [Serializable]
        internal sealed class ToPropFactory : OptimizedClosures.FSharpFunc<bool, FSharpFunc<bool, Unit>, FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM objectArg;
            [DebuggerNonUserCode]
            internal ToPropFactory(MELSALIN.Model.LoginVM objectArg)
            {
                this.objectArg = objectArg;
            }

            /// <summary>
            /// Adapts the two-argument ToPropF into a single closure; it returns a function from a
            /// property name to a ref cell plus setter.
            /// </summary>
            public override FSharpFunc<string, Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>>> Invoke(bool arg00, FSharpFunc<bool, Unit> arg10)
            {
                // The two arguments pass through unchanged, and whatever ToPropF returns for bool
                // is returned as is.
                return objectArg.ToPropF<bool>(arg00, arg10);
            }
        }

        [Serializable]
        internal sealed class AutoLogSetter : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            /// <summary>
            /// Forwards auto-login toggles to setByAutoLog.
            /// </summary>
            public override Unit Invoke(bool b)
            {
                @this.setByAutoLog(b);
                // Returns null, which is how F# represents unit.
                return null;
            }
        }

        /// <summary>
        /// Returns its input as it is, null included.
        /// </summary>
        [Serializable]
        internal sealed class StringIdentity : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringIdentity()
            {
            }
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Binds the sender once, so a caller can post any ViewMessage on behalf of this LoginVM by
        /// passing only the message.
        /// </summary>
        [Serializable]
        internal sealed class PostLoginMessage : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM sender;
            [DebuggerNonUserCode]
            internal PostLoginMessage(MELSALIN.Model.LoginVM sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Posts the message with this login view model as sender.
            /// </summary>
            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                // The sender and the message go to postVMsg unchanged; the LoginVM is not checked
                // for null here.
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.LoginVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Chains a PickSet callback to a ViewMessage sink: the picked set is wrapped as VMSelect
        /// and handed to func2.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelect : FSharpFunc<MELSALIN.Model.PickSet, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Model.ViewMessage, Unit> func2;
            [DebuggerNonUserCode]
            internal PickSetToVMSelect(FSharpFunc<MELSALIN.Model.ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }
            /// <summary>
            /// Wraps the picked set in VMSelect before posting it.
            /// </summary>
            public override Unit Invoke(MELSALIN.Model.PickSet x)
            {
                // Returns func2's result directly, so this closure finishes only after func2 does,
                // and any throw from func2 reaches the caller.
                return func2.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// Behaves the same as StringIdentity and returns its input unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StringIdentityCopy : FSharpFunc<string, string>
        {
            [DebuggerNonUserCode]
            internal StringIdentityCopy()
            {
            }
            public override string Invoke(string x)
            {
                return x;
            }
        }

        /// <summary>
        /// Same behavior as PostLoginMessage, with its own captured sender reference.
        /// </summary>
        [Serializable]
        internal sealed class PostLoginVMessage : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM sender;
            [DebuggerNonUserCode]
            internal PostLoginVMessage(MELSALIN.Model.LoginVM sender)
            {
                this.sender = sender;
            }

            /// <summary>
            /// Posts the message unchanged with the captured sender.
            /// </summary>
            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.LoginVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Same behavior as PickSetToVMSelect, with its own captured sink.
        /// </summary>
        [Serializable]
        internal sealed class PickSetToVMSelectCopy : FSharpFunc<MELSALIN.Model.PickSet, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Model.ViewMessage, Unit> func2;
            [DebuggerNonUserCode]
            internal PickSetToVMSelectCopy(FSharpFunc<MELSALIN.Model.ViewMessage, Unit> func2)
            {
                this.func2 = func2;
            }
            public override Unit Invoke(MELSALIN.Model.PickSet x)
            {
                return func2.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(x));
            }
        }

        /// <summary>
        /// A no-op unit function for places that need a unit callback that does nothing.
        /// </summary>
        [Serializable]
        internal sealed class UnitIdentity : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitIdentity()
            {
            }
            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        /// <summary>
        /// Handler for enable-flag changes that only logs the new value and changes no state.
        /// </summary>
        [Serializable]
        internal sealed class LogEnableSubChanged : FSharpFunc<bool, Unit>
        {
            [DebuggerNonUserCode]
            internal LogEnableSubChanged()
            {
            }
            public override Unit Invoke(bool b)
            {
                // Debug-only trace of the enable flag; formats as, e.g.,
                // "loginBtnVM:EnableSub.Changed =true".
                string a = PrintfModule.PrintFormatToStringThen<FSharpFunc<bool, string>>(
                    new PrintfFormat<FSharpFunc<bool, string>, Unit, string, string, bool>("loginBtnVM:EnableSub.Changed =%b")).Invoke(b);
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTDEBUG, a);
                return null;
            }
        }

        /// <summary>
        /// Add half of an event pair over one Subject&lt;bool&gt;. The handler instance passed here
        /// must be kept and passed to UnsubscribeEnableSub built on the same eventTarget.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeEnableSub : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal SubscribeEnableSub(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                // Subscribe and unsubscribe must receive the same handler instance for the removal
                // in UnsubscribeEnableSub to detach it.
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half of the pair; the subject it holds is fixed when the closure is constructed.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeEnableSub : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal UnsubscribeEnableSub(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried callback and offers an (object, bool) instance method, so a .NET
        /// delegate can target this bridge.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EventHandlerBridge
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public EventHandlerBridge(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                // If callback is a two-argument optimized closure, sender and value go in one
                // call. Otherwise it is applied to the sender first, and the function returned is
                // then applied to the value.
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Each call makes a new bridge and delegate. Two calls with the same callback therefore
        /// give delegates with different targets, and one cannot remove the other from Changed.
        /// </summary>
        [Serializable]
        internal sealed class CreateBoolHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal CreateBoolHandler()
            {
            }
            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                // Adapts a curried F# callback (sender, then value) into a .NET event handler so
                // it can be attached to Subject.Changed.
                return new FSharpHandler<bool>(new EventHandlerBridge(callback).Invoke);
            }
        }

        /// <summary>
        /// Returns true for any parameter, null included.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTrue : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTrue()
            {
            }
            /// <summary>
            /// Can-execute that always allows the paired page or reminder command.
            /// </summary>
            public override bool Invoke(object _arg1)
            {
                return true;
            }
        }

        [Serializable]
        internal sealed class RunReminder : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg2)
            {
                @this.doReminder();
                return null;
            }
        }

        /// <summary>
        /// Can-execute partner that returns true for any parameter, null included.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTrueObject : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTrueObject()
            {
            }
            public override bool Invoke(object _arg3)
            {
                return true;
            }
        }

        [Serializable]
        internal sealed class RunPage1 : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg4)
            {
                @this.doPage1();
                return null;
            }
        }

        /// <summary>
        /// Can-execute partner that allows the command whatever the parameter.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTrueSecond : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTrueSecond()
            {
            }
            public override bool Invoke(object _arg5)
            {
                return true;
            }
        }

        /// <summary>
        /// Execute half of the second page command; it forwards to doPage2 and ignores the
        /// parameter.
        /// </summary>
        [Serializable]
        internal sealed class RunPage2 : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg6)
            {
                @this.doPage2();
                return null;
            }
        }

        /// <summary>
        /// Returns true for any parameter, so the paired command is never disabled by this check.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTrueThird : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTrueThird()
            {
            }
            public override bool Invoke(object _arg7)
            {
                return true;
            }
        }

        /// <summary>
        /// Execute half of the third page command; it forwards to doPage3 and ignores the
        /// parameter.
        /// </summary>
        [Serializable]
        internal sealed class RunPage3 : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg8)
            {
                @this.doPage3();
                return null;
            }
        }

        /// <summary>
        /// Always returns true, null parameter included.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTrueFourth : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTrueFourth()
            {
            }
            public override bool Invoke(object _arg9)
            {
                return true;
            }
        }

        /// <summary>
        /// Execute half of the fourth page command; it forwards to doPage4 and ignores the
        /// parameter.
        /// </summary>
        [Serializable]
        internal sealed class RunPage4 : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg10)
            {
                @this.doPage4();
                return null;
            }
        }

        [Serializable]
        internal sealed class IsNotTryingLogin : FSharpFunc<object, bool>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            /// <summary>
            /// Can-execute check for a command; it is false while a login is in progress, so the
            /// command is disabled during login.
            /// </summary>
            public override bool Invoke(object _arg11)
            {
                // The flag is read at each call and not cached, so the result follows
                // _tryingLoginSub as SaveSettingsAndLogin sets it and ResetTryingLogin clears it.
                return !this.@this._tryingLoginSub.Value;
            }
        }

        /// <summary>
        /// Execute handler that posts VMClosePopup as this LoginVM; the command parameter is
        /// ignored.
        /// </summary>
        [Serializable]
        internal sealed class ClosePopupOnLogin : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(object _arg12)
            {
                // Reads the view model through an F# self reference; CheckThis throws if the
                // object is not yet fully constructed.
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.LoginVM, MELSALIN.Model.ViewMessage>(LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.LoginVM>(this.@this._this.contents), MELSALIN.Model.ViewMessage.VMClosePopup);
                return null;
            }
        }

        [Serializable]
        internal sealed class ValidateThenClosePopup : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;
            public FSharpFunc<Unit, Unit> _closePopupCmdCanE;

            /// <summary>
            /// The changed bool value is ignored. Every change re-validates and then runs the
            /// close-popup can-execute refresh, in that order.
            /// </summary>
            public override Unit Invoke(bool _arg13)
            {
                @this.validateCanLogin();
                // Because the refresh comes after the validation, a throw from validateCanLogin
                // skips the can-execute refresh.
                return this._closePopupCmdCanE.Invoke((Unit)null);
            }
        }

        /// <summary>
        /// A second add/remove pair over a Subject&lt;bool&gt;, with the same behavior as
        /// SubscribeEnableSub; which subject it holds is fixed at construction.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal SubscribeChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes the handler from the subject captured at construction; pass the same handler
        /// instance that was added.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;
            [DebuggerNonUserCode]
            internal UnsubscribeChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same bridging as EventHandlerBridge: it turns a curried (sender, value) callback into an
        /// (object, bool) method for a delegate.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class BoolHandlerBridge
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public BoolHandlerBridge(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                // Uses InvokeFast, so a two-argument optimized closure gets both arguments in one
                // call; any other closure is applied one argument at a time.
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class CreateBoolHandlerAlt : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal CreateBoolHandlerAlt()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                // Like CreateBoolHandler, each call yields a new delegate that is not equal to an
                // earlier one built from the same callback.
                return new FSharpHandler<bool>(new BoolHandlerBridge(callback).Invoke);
            }
        }

        /// <summary>
        /// PropertyChanged callback that re-runs the login check for credential edits only.
        /// </summary>
        [Serializable]
        internal sealed class ValidateOnPropertyChanged : FSharpFunc<PropertyChangedEventArgs, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            public override Unit Invoke(PropertyChangedEventArgs args)
            {
                // Only Id and Pass edits re-run the login check; other property changes are
                // ignored.
                if (!(string.Equals(args.PropertyName, "Id") || string.Equals(args.PropertyName, "Pass")))
                    return (Unit)null;

                else
                    @this.validateCanLogin();
                return (Unit)null;

            }
        }

        [Serializable]
        internal sealed class TupleEqualityMapper : FSharpFunc<Tuple<string, string>, Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>
        {
            /// <summary>
            /// The selected (key, url) pair; the mapping reads only its Item1.
            /// </summary>
            public Tuple<string, string> v;
            [DebuggerNonUserCode]
            internal TupleEqualityMapper(Tuple<string, string> v)
            {
                this.v = v;
            }
            /// <summary>
            /// Only the key (Item1) is compared; the selected URL value (Item2) is ignored. The
            /// comparison is ordinal and case-sensitive. Values become the strings "true" and
            /// "false", not JSON booleans.
            /// </summary>
            public override Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal> Invoke(Tuple<string, string> tupledArg)
            {
                string tag = tupledArg.Item1;
                // With v = ("b", url), entry ("a", x) maps to ("a", JRStr "false") and entry ("b",
                // y) maps to ("b", JRStr "true"). If the file holds the key b twice, both entries
                // become "true".
                return new Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>(tag, MELSALIN.Model.JsonRenderUtil.JRVal.NewJRStr(string.Equals(tag, this.v.Item1) ? "true" : "false"));
            }
        }

        [Serializable]
        internal sealed class SaveApiUrlJson : FSharpFunc<Tuple<string, string>, Unit>
        {
            /// <summary>
            /// Used only for the write; the read goes through Environment.readJsonMap2 instead.
            /// </summary>
            public IStorageMgr _storageMgr;
            [DebuggerNonUserCode]
            internal SaveApiUrlJson(IStorageMgr _storageMgr)
            {
                this._storageMgr = _storageMgr;
            }

            /// <summary>
            /// Rewrites apiurl.json so the chosen entry's key is the only one marked "true". For
            /// example, keys a,b,c with a selection keyed b are written as {a:"false", b:"true",
            /// c:"false"}. Any keys the file does not already contain are never added.
            /// </summary>
            public override Unit Invoke(Tuple<string, string> v)
            {
                Unit unitVar0;
                try
                {
                    // The read and the write run inside the try. A missing or unreadable file, or
                    // a write error, is logged rather than thrown into the Changed event.
                    FSharpList<Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>> jsonList_list1 = SeqModule.ToList<Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>(
                        SeqModule.Map<Tuple<string, string>, Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>(
                            new TupleEqualityMapper(v), MELSALIN.Model.Environment.readJsonMap2.Invoke("apiurl.json")));
                    // ToList forces the lazy Map before this call, so any read or mapping error is
                    // raised before the write starts, and the file is then left untouched.
                    this._storageMgr.WriteAsString("apiurl.json", MELSALIN.Model.JsonRenderUtil.renderJson(
                        MELSALIN.Model.JsonRenderUtil.JRVal.NewJRObj(jsonList_list1)));
                    unitVar0 = null;
                }
                catch (Exception ex)
                {
                    // A non-Exception throw arrives wrapped in RuntimeWrappedException; it is
                    // unwrapped so the log holds the real object.
                    Exception e = (Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    // Exception.ToString includes the type, message and stack trace, so the log
                    // line carries the full exception text.
                    string a = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("loginvm _seleApiPickSub.Changed:ex=%s")).Invoke(((object)e).ToString());
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, a);
                    unitVar0 = (Unit)null;
                }
                return unitVar0;
            }
        }

        /// <summary>
        /// Add half for handlers on _seleApiPickSub; keep the handler so the same instance can be
        /// given to UnsubscribeApiPick.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeApiPick : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleApiPickSub;
            [DebuggerNonUserCode]
            internal SubscribeApiPick(MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleApiPickSub)
            {
                this._seleApiPickSub = _seleApiPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._seleApiPickSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half for _seleApiPickSub, captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeApiPick : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleApiPickSub;
            [DebuggerNonUserCode]
            internal UnsubscribeApiPick(MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleApiPickSub)
            {
                this._seleApiPickSub = _seleApiPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._seleApiPickSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Tuple version of the event bridge: an (object, (string, string)) method that forwards to
        /// a curried callback.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TupleHandlerBridge
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;

            public TupleHandlerBridge(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1)
            {
                // The tuple is passed as one argument, not split into its key and value.
                FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Each call builds a new bridge and delegate, so unsubscribing needs the exact delegate
        /// this call returned.
        /// </summary>
        [Serializable]
        internal sealed class CreateTupleHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal CreateTupleHandler()
            {
            }

            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, string>>(new TupleHandlerBridge(callback).Invoke);
            }
        }

        /// <summary>
        /// Same mapping as TupleEqualityMapper; SaveSharedAspApiJson uses it for the shared-ASP
        /// file.
        /// </summary>
        [Serializable]
        internal sealed class TupleEqualityMapperAlt : FSharpFunc<Tuple<string, string>, Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>
        {
            public Tuple<string, string> v;
            [DebuggerNonUserCode]
            internal TupleEqualityMapperAlt(Tuple<string, string> v)
            {
                this.v = v;
            }

            public override Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal> Invoke(Tuple<string, string> tupledArg)
            {
                string tag = tupledArg.Item1;
                return new Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>(tag, MELSALIN.Model.JsonRenderUtil.JRVal.NewJRStr(
                    string.Equals(tag, this.v.Item1) ? "true" : "false"));
            }
        }

        [Serializable]
        internal sealed class SaveSharedAspApiJson : FSharpFunc<Tuple<string, string>, Unit>
        {
            public IStorageMgr _storageMgr;
            [DebuggerNonUserCode]
            internal SaveSharedAspApiJson(IStorageMgr _storageMgr)
            {
                this._storageMgr = _storageMgr;
            }

            /// <summary>
            /// Same as SaveApiUrlJson, but for apiurl_sharedASP.json and the shared-ASP picker. The
            /// key order of the file is preserved by the map.
            /// </summary>
            public override Unit Invoke(Tuple<string, string> v)
            {
                Unit unitVar0;
                try
                {
                    // Reads apiurl_sharedASP.json and writes back to the same name; if the read or
                    // mapping throws, nothing is written.
                    FSharpList<Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>> jsonList_list1 = SeqModule.ToList<Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>(
                        SeqModule.Map<Tuple<string, string>, Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>>(
                            new TupleEqualityMapperAlt(v), MELSALIN.Model.Environment.readJsonMap2.Invoke("apiurl_sharedASP.json")));
                    this._storageMgr.WriteAsString("apiurl_sharedASP.json", MELSALIN.Model.JsonRenderUtil.renderJson(
                        MELSALIN.Model.JsonRenderUtil.JRVal.NewJRObj(jsonList_list1)));
                    unitVar0 = null;
                }
                catch (Exception ex)
                {
                    Exception e = (Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    // The log prefix names the shared-ASP picker, which tells these errors apart
                    // from SaveApiUrlJson's.
                    string a = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("loginvm _seleShareAspApiPickSub.Changed:ex=%s")).Invoke(((object)e).ToString());
                    MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, a);
                    unitVar0 = (Unit)null;
                }
                return unitVar0;
            }
        }

        /// <summary>
        /// Add half for handlers on _seleShareAspApiPickSub; pair it with
        /// UnsubscribeShareAspApiPick on the same subject.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeShareAspApiPick : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleShareAspApiPickSub;
            [DebuggerNonUserCode]
            internal SubscribeShareAspApiPick(MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleShareAspApiPickSub)
            {
                this._seleShareAspApiPickSub = _seleShareAspApiPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._seleShareAspApiPickSub.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half for _seleShareAspApiPickSub, captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeShareAspApiPick : FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleShareAspApiPickSub;
            [DebuggerNonUserCode]
            internal UnsubscribeShareAspApiPick(MELSALIN.Common.CommonUtil.Subject<Tuple<string, string>> _seleShareAspApiPickSub)
            {
                this._seleShareAspApiPickSub = _seleShareAspApiPickSub;
            }

            public override Unit Invoke(FSharpHandler<Tuple<string, string>> eventDelegate)
            {
                this._seleShareAspApiPickSub.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same tuple bridging as TupleHandlerBridge, built by CreateTupleHandlerAlt.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class TupleHandlerBridgeAlt
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback;

            public TupleHandlerBridgeAlt(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, Tuple<string, string> delegateArg1)
            {
                FSharpFunc<object, Tuple<string, string>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Each call gives a new delegate over a new TupleHandlerBridgeAlt.
        /// </summary>
        [Serializable]
        internal sealed class CreateTupleHandlerAlt : FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>
        {
            [DebuggerNonUserCode]
            internal CreateTupleHandlerAlt()
            {
            }

            public override FSharpHandler<Tuple<string, string>> Invoke(FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>> callback)
            {
                return new FSharpHandler<Tuple<string, string>>(new TupleHandlerBridgeAlt(callback).Invoke);
            }
        }

        [Serializable]
        internal sealed partial class CallAppsFlyerApi : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Set by the constructor; CallAPI is reached through this view model's _AppsFlyerVM.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            internal CallAppsFlyerApi(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Fires CallAPI synchronously and returns an empty async; the async does not wait for
            /// any work CallAPI starts.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Runs only when the Delay in ApplyLoginCloseAsync is forced, after the close
                // branch. A throw here goes into the login workflow's TryWith and so to
                // HandleLoginError.
                @this._AppsFlyerVM.CallAPI();
                // Zero completes at once with unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores the unit result of the first computation and returns the same computation2
        /// instance on every call.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal ContinueWithComputation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then the async that part2 returns, on the same activation context.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        [Serializable]
        internal sealed partial class ApplyLoginCloseAsync : FSharpFunc<FSharpOption<FSharpFunc<Unit, Unit>>, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Set by the constructor; read for asPopup, the self reference,
            /// FistTimeLoginAfterVSChange, onCloseF and the AppsFlyer call.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            internal ApplyLoginCloseAsync(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Runs after the login attempt. On Some, it closes the login view, runs the success
            /// continuation, then FistTimeLoginAfterVSChange, then onCloseF, in that order. On
            /// None, nothing is closed, and the AppsFlyer call still runs afterward in both cases.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpOption<FSharpFunc<Unit, Unit>> _arg1)
            {
                FSharpAsync<Unit> dA;
                // F# represents None as null, so a non-null option means Login succeeded and
                // supplied a continuation.
                if (_arg1 != null)
                {
                    FSharpOption<FSharpFunc<Unit, Unit>> fSharpOption = _arg1;
                    FSharpFunc<Unit, Unit> f3_cont_success = fSharpOption.Value;
                    MELSALIN.Model.ViewMessage vMsg;
                    // A login shown as a popup closes its own popup; otherwise the topmost popup
                    // is closed instead.
                    if (@this.asPopup)
                        vMsg = MELSALIN.Model.ViewMessage.VMClosePopup;
                    else
                        vMsg = MELSALIN.Model.ViewMessage.VMCloseTopmostPopup;
                    // The close message is posted before the success continuation runs, so the
                    // view is already dismissed when the continuation executes.
                    MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.LoginVM, MELSALIN.Model.ViewMessage>(LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.LoginVM>(this.@this._this.contents), vMsg);
                    // If the continuation throws, FistTimeLoginAfterVSChange, onCloseF and the
                    // AppsFlyer call are skipped. The exception then reaches the outer handler
                    // after the finally has cleared the flag.
                    f3_cont_success.Invoke((Unit)null);
                    @this.FistTimeLoginAfterVSChange();
                    @this.onCloseF.Invoke((Unit)null);
                    // The close steps above have already run synchronously by now; Zero only gives
                    // the bind below a first async to run.
                    dA = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    dA = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                FSharpAsync<Unit> fSharpAsync = dA;
                // Delay defers CallAPI until the bind reaches it, which is after the close branch
                // above, not when this method returns.
                FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)new CallAppsFlyerApi(this.@this));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ContinueWithComputation(computation2);
                // The resulting async runs dA and then CallAPI, so the AppsFlyer call happens
                // after a successful login and after a failed one alike.
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindComputation(fSharpAsync, part2));
            }
        }

        /// <summary>
        /// Waits for the Login async and passes its option result to binder on the same activation
        /// context.
        /// </summary>
        [Serializable]
        internal sealed class BindLoginResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> computation;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<FSharpFunc<Unit, Unit>>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindLoginResult(FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> computation, FSharpFunc<FSharpOption<FSharpFunc<Unit, Unit>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpOption<FSharpFunc<Unit, Unit>>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class SaveSettingsAndLogin : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Set by the constructor; the settings, the credential cells, the login manager and
            /// the in-progress flag are all read through it.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            internal SaveSettingsAndLogin(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Marks a login as in progress. IsNotTryingLogin reads this flag and reports false
                // while it is set. ResetTryingLogin clears it in a finally step, so it is cleared
                // on success, on failure and when Login throws.
                @this._tryingLoginSub.Value = true;
                // Read before the update, so the unchanged fields come from the setting that holds
                // at login time.
                MELSALIN.Model.Setting.GlobalSetting globalSetting = @this.setMgr.GlobalSetting;
                // Saves the account choices before the login call, so they persist even if the
                // login then fails or throws. The id and password are stored only when their save
                // flags are set, otherwise None. The remaining GlobalSetting fields are copied
                // from the current setting, so only the keys listed in cons change.
                MELSALIN.Model.Setting.ISettingMgr fst = @this.setMgr;
                // Names the three setting keys this update touches; UpdGlobalSetting receives them
                // together with the new GlobalSetting.
                FSharpList<string> cons = FSharpList<string>.Cons("AutoLogin", FSharpList<string>.Cons("AccNoOpt", FSharpList<string>.Cons("PassOpt", FSharpList<string>.Empty)));
                // Example: with saving the id on, saving the password off and auto-login on, the
                // new setting holds Some id, None for the password and true for auto-login, with
                // the start view, colors, display mode and theme copied over.
                MELSALIN.Model.Setting.GlobalSetting csSelGS = new MELSALIN.Model.Setting.GlobalSetting(!@this._saveId.contents ? (FSharpOption<string>)null : FSharpOption<string>.Some(@this._id.contents), !@this._savePass.contents ? (FSharpOption<string>)null : FSharpOption<string>.Some(@this._pass.contents), @this._autoLogin.contents, globalSetting.startViewKey, globalSetting.colorPatternKey, globalSetting.dispMode, globalSetting.autoTheme);
                fst.UpdGlobalSetting(cons, csSelGS);

                // Login yields Some continuation on success and None otherwise.
                // ApplyLoginCloseAsync branches on that result.
                FSharpAsync<FSharpOption<FSharpFunc<Unit, Unit>>> computation = @this.loginMgr.Login(@this._id.contents, @this._pass.contents);

                FSharpFunc<FSharpOption<FSharpFunc<Unit, Unit>>, FSharpAsync<Unit>> binder = new ApplyLoginCloseAsync(@this);
                // The returned async completes only after ApplyLoginCloseAsync's whole chain,
                // CallAPI included.
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindLoginResult(computation, binder));
            }
        }

        [Serializable]
        internal sealed partial class ResetTryingLogin : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Set by the constructor; only _tryingLoginSub is written through it.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            internal ResetTryingLogin(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                // Sets the flag to false whatever its current value, so running it twice does no
                // harm.
                @this._tryingLoginSub.Value = false;
                return null;
            }
        }

        /// <summary>
        /// compensation runs after computation ends, whether it succeeds, throws or is cancelled;
        /// an exception then carries on past it to the outer TryWith.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyLogin : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> compensation;
            [DebuggerNonUserCode]
            internal TryFinallyLogin(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
            }
        }

        [Serializable]
        internal sealed partial class LoginWithFinally : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Set by the constructor and passed on to both SaveSettingsAndLogin and
            /// ResetTryingLogin.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            internal LoginWithFinally(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Wraps SaveSettingsAndLogin in try-finally so the in-progress flag is always reset.
            /// Delay keeps the settings write and login call from running until the workflow is
            /// started.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)new SaveSettingsAndLogin(this.@this));
                // Built on the same LoginVM as the computation, so the flag cleared here is the
                // same one set at the start of the login.
                FSharpFunc<Unit, Unit> compensation = new ResetTryingLogin(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new TryFinallyLogin(computation, compensation));
            }
        }

        [Serializable]
        internal sealed class HandleLoginException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            [DebuggerNonUserCode]
            internal HandleLoginException()
            {
            }
            /// <summary>
            /// Always returns Some, so every exception from the login workflow is caught and
            /// handled here; none propagate to the caller.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                // HandleLoginError logs here, while the handler is chosen, before the alert async
                // is run.
                return FSharpOption<FSharpAsync<Unit>>.Some(LoginFlowHelpers.HandleLoginError(edi));
            }
        }

        /// <summary>
        /// Catches exceptions raised anywhere in computation: the settings write, Login, the close
        /// steps and CallAPI. Cancellation does not go to the handler.
        /// </summary>
        [Serializable]
        internal sealed class TryWithLogin : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal TryWithLogin(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, 
                    (FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>)new HandleLoginException());
            }
        }

        /// <summary>
        /// Entry closure for the login command. Calling Invoke only builds the workflow; because of
        /// Delay, no settings write or login runs until the returned async is started.
        /// </summary>
        [Serializable]
        internal sealed class LoginAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal LoginAsyncWorkflow(MELSALIN.Model.LoginVM @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Set by the constructor and passed down to LoginWithFinally.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.LoginVM @this;

            /// <summary>
            /// Outer layer of the login workflow, in the form try (try login finally reset) with
            /// HandleLoginError. Because the finally is inner, the flag is already cleared by the
            /// time the error alert shows.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay builds LoginWithFinally's inner async when the workflow runs, not when
                // Invoke is called.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    (FSharpFunc<Unit, FSharpAsync<Unit>>)new LoginWithFinally(this.@this));
                return AsyncPrimitives.MakeAsync<Unit>(
                    (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new TryWithLogin(computation));
            }
        }

        /// <summary>
        /// Finishes at once by calling the success continuation with unit.
        /// </summary>
        [Serializable]
        internal sealed class CompleteAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal CompleteAsync()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Continuation after the error alert; it ignores the alert's result and returns an async
        /// that completes at once.
        /// </summary>
        [Serializable]
        internal sealed class ShowErrorAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ShowErrorAsync()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg3)
            {
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new CompleteAsync());
            }
        }

        /// <summary>
        /// Runs the alert computation and then binder on its unit result, on the same activation
        /// context.
        /// </summary>
        [Serializable]
        internal sealed class BindShowError : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindShowError(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class OpenWebsite : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// Key into GlobalStatus._webSiteList, fixed when the closure is created.
            /// </summary>
            public string id;
            [DebuggerNonUserCode]
            internal OpenWebsite(string id)
            {
                this.id = id;
            }
            /// <summary>
            /// Opens the site only when b is true. The id is used as a key into _webSiteList, so an
            /// id that is not present throws from the indexer.
            /// </summary>
            public override Unit Invoke(bool b)
            {
                if (b)
                {
                    // The URL is looked up at each true event, so later changes to _webSiteList
                    // are seen.
                    MELSALIN.Model.navUtil.openURLByBrowser.Invoke(MELSALIN.Model.GlobalStatus._webSiteList[this.id]);
                    return null;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Fits anywhere an Exception-to-unit callback is needed; it returns unit, so the caller
        /// goes on as if nothing failed.
        /// </summary>
        [Serializable]
        internal sealed class IgnoreException : FSharpFunc<Exception, Unit>
        {
            [DebuggerNonUserCode]
            internal IgnoreException()
            {
            }
            /// <summary>
            /// Swallows the exception without logging it.
            /// </summary>
            public override Unit Invoke(Exception e)
            {
                // Do nothing.
                return null;
            }
        }
    }
}
