/*
 * Supplies F# function objects for the bullet order view model: posting view messages, wrapping
 * curried string functions, reading and setting an optional asAll flag held in a Subject, and
 * building and sending a cancel or close order request. A caller sets the flag to Some(true) or
 * Some(false) through SetSubjectTrue or SetSubjectFalse. After that, SubjectHasValue reports true,
 * and PostOrderAsync reads the same flag to build the request body. The two body builders match
 * the shape of bodyF: they fix the commodity and symbol, and take the flag and password on each
 * call. While the flag is None, PostOrderAsync returns an empty async and sends nothing.
 */
using System;
using Microsoft.FSharp.Core;

namespace Trading.Orders {

internal static class BulletOrderClosures {

    /// <summary>
    /// Forwards each view message to GlobalDef.postVMsg, using the BulletXVM given at construction
    /// as the sender.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class BulletViewMessageHandler : FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BulletXVM sender;
      internal BulletViewMessageHandler(MELSALIN.Model.BulletXVM sender) {
        this.sender = sender;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
        MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.BulletXVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
        return null;
      }
    }
    /// <summary>
    /// Passes its argument to the wrapped one-argument string function and returns that result
    /// unchanged.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class StringFuncApplied : FSharpFunc<string, string> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;
      internal StringFuncApplied(FSharpFunc<string, string> clo2) {
        this.Inner = clo2;
      }
      public override string Invoke(string arg20) => Inner.Invoke(arg20);
    }
    /// <summary>
    /// Wraps a curried two-string function. Applying it to the first string calls Curried once and
    /// returns the resulting function wrapped in StringFuncApplied, so the final result equals
    /// Curried applied to both strings. For example, with Curried = fun a b -&gt; a + b, applying
    /// "x" then "y" yields "xy".
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class StringFuncCurry : FSharpFunc<string, FSharpFunc<string, string>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Curried;
      internal StringFuncCurry(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> clo1) {
        this.Curried = clo1;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg10) {
        Microsoft.FSharp.Core.FSharpFunc<string, string> clo2;
        clo2 = this.Curried.Invoke(arg10);
        return new StringFuncApplied(clo2);
      }
    }
    /// <summary>
    /// Forwards the same way as StringFuncApplied; StringFuncCurryBound returns this wrapper.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class StringFuncBound : FSharpFunc<string, string> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;
      internal StringFuncBound(FSharpFunc<string, string> clo2) {
        this.Inner = clo2;
      }
      public override string Invoke(string arg20) => Inner.Invoke(arg20);
    }
    /// <summary>
    /// The same currying wrapper as StringFuncCurry, except that partial results are wrapped in
    /// StringFuncBound.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class StringFuncCurryBound : FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Curried;
      internal StringFuncCurryBound(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> clo1) {
        this.Curried = clo1;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg10) {
        Microsoft.FSharp.Core.FSharpFunc<string, string> clo2;
        clo2 = this.Curried.Invoke(arg10);
        return new StringFuncBound(clo2);
      }
    }
    /// <summary>
    /// Negates an optional flag and treats None as false. Some(false) gives true, Some(true) gives
    /// false, and None also gives false, so this is not simply the opposite of OptionBoolValue.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class NotOptionBool : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<bool>, bool> {
      internal NotOptionBool() {
      }
      public override bool Invoke(Microsoft.FSharp.Core.FSharpOption<bool> _arg1) {
        if (_arg1 != null) {
          Microsoft.FSharp.Core.FSharpOption<bool> a;
          a = _arg1;
          return !a.Value;
        } else return false;
      }
    }
    /// <summary>
    /// Unwraps an optional flag and reads None as false: Some(true) gives true, while Some(false)
    /// and None give false.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class OptionBoolValue : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<bool>, bool> {
      internal OptionBoolValue() {
      }
      public override bool Invoke(Microsoft.FSharp.Core.FSharpOption<bool> _arg2) {
        if (_arg2 != null) {
          Microsoft.FSharp.Core.FSharpOption<bool> a;
          a = _arg2;
          return a.Value;
        } else return false;
      }
    }
    /// <summary>
    /// Ignores its argument and runs updPassSaveSetting once. PostOrderAsync passes a new instance
    /// to postWithAlert.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class SaveSettingInvoker : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> updPassSaveSetting;
      internal SaveSettingInvoker(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> updPassSaveSetting) {
        this.updPassSaveSetting = updPassSaveSetting;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit _arg1) => updPassSaveSetting.Invoke((Microsoft.FSharp.Core.Unit)null);
    }
    /// <summary>
    /// Completes an async activation at once with unit, without doing any work.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class AsyncSuccessContinuation : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      internal AsyncSuccessContinuation() {
      }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => ctxt.OnSuccess((Microsoft.FSharp.Core.Unit)null);
    }
    /// <summary>
    /// Builds a fresh async that succeeds immediately with unit. PostOrderAsync uses it as the step
    /// that follows the order post.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class AsyncUnitFactory : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      internal AsyncUnitFactory() {
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg3) => Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncSuccessContinuation());
    }
    /// <summary>
    /// Runs computation inside the given activation, then continues with binder applied to its unit
    /// result, in the same shape as let! followed by the binder's workflow.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class AsyncBindContinuation : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
      internal AsyncBindContinuation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, this.binder);
    }
    /// <summary>
    /// Sends one bullet cancel or close request using the current asAll flag. It has no
    /// constructor, so the creator must assign every field before calling Invoke.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class PostOrderAsync : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.BulletXVM @this;
      public MELSALIN.Model.BaseDef.SecT secT;
      public string req;
      public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.FSharpFunc<string, string>> bodyF;
      public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg;
      public MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub;
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> updPassSaveSetting;
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        Microsoft.FSharp.Core.FSharpOption<bool> a;
        // The flag is read when Invoke runs, not when the object is built. None means no choice
        // has been made yet, and the empty async returned in that case posts nothing.
        a = this._asAllOptSub.Value;
        if (a != null) {
          Microsoft.FSharp.Core.FSharpOption<bool> b;
          b = a;
          bool c;
          c = b.Value;
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> d;
          // The body is bodyF applied to the flag and the current password contents. For example,
          // bodyF(true, pass) with BulletCancelBodyBuilder gives bulletCancelBody(com, symbol,
          // true, pass). postWithAlert receives the security type, the request, the body, a fixed
          // notice string, a password-setting saver and the view message sink.
          d = MELSALIN.Model.OrderUtil.postWithAlert(this.secT, this.req, Microsoft.FSharp.Core.FSharpFunc<bool, string>.InvokeFast<string>(this.bodyF, c, this.@this._pass.contents), "注文を受け付けました", new SaveSettingInvoker(this.updPassSaveSetting), this.postVMsg);
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> e;
          e = new AsyncUnitFactory();
          // The returned workflow runs the post and then completes with unit through
          // AsyncUnitFactory.
          return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncBindContinuation(d, e));
        } else return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    /// <summary>
    /// Returns true when the asAll flag holds Some value, true or false, and returns false only for
    /// None. The comparison against null works because F# represents None as null.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class SubjectHasValue : FSharpFunc<Microsoft.FSharp.Core.Unit, bool> {
      public MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub;
      internal SubjectHasValue(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub) {
        this._asAllOptSub = _asAllOptSub;
      }
      public override bool Invoke(Microsoft.FSharp.Core.Unit _arg2) {
        Microsoft.FSharp.Core.FSharpOption<bool> a;
        a = this._asAllOptSub.Value;
        Microsoft.FSharp.Core.FSharpOption<bool> b = null;
        return !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Microsoft.FSharp.Core.FSharpOption<bool>>(a, b);
      }
    }
    /// <summary>
    /// Ignores its argument and returns the same stored async instance on every call.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ConstantAsync : FSharpFunc<object, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> exec;
      internal ConstantAsync(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> exec) {
        this.exec = exec;
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(object _arg3) => this.exec;
    }
    /// <summary>
    /// Runs the _execCmdCanE callback for every value passed in, whether Some(true), Some(false) or
    /// None, without looking at the value.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ExecuteCommandCanExecute : FSharpFunc<Microsoft.FSharp.Core.FSharpOption<bool>, Microsoft.FSharp.Core.Unit> {
      public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> _execCmdCanE;
      internal ExecuteCommandCanExecute(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> _execCmdCanE) {
        this._execCmdCanE = _execCmdCanE;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<bool> _arg4) => _execCmdCanE.Invoke((Microsoft.FSharp.Core.Unit)null);
    }
    /// <summary>
    /// Sets the asAll flag to Some(false) whatever the argument. Afterwards SubjectHasValue returns
    /// true, and PostOrderAsync builds its body with false.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class SetSubjectFalse : FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      public MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub;
      internal SetSubjectFalse(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub) {
        this._asAllOptSub = _asAllOptSub;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(object _arg5) {
        this._asAllOptSub.Value = Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
        return null;
      }
    }
    /// <summary>
    /// Sets the asAll flag to Some(true) whatever the argument, so a later PostOrderAsync builds
    /// its body with true.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class SetSubjectTrue : FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      public MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub;
      internal SetSubjectTrue(MELSALIN.Common.CommonUtil.Subject<Microsoft.FSharp.Core.FSharpOption<bool>> _asAllOptSub) {
        this._asAllOptSub = _asAllOptSub;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(object _arg6) {
        this._asAllOptSub.Value = Microsoft.FSharp.Core.FSharpOption<bool>.Some(true);
        return null;
      }
    }
    /// <summary>
    /// Builds a bullet cancel request body. The commodity and symbol are fixed at construction, and
    /// asAll and the password are supplied on each call, matching the bool-then-string shape of
    /// PostOrderAsync's bodyF.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class BulletCancelBodyBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, string, string> {
      public MELSALIN.Model.BaseDef.Commodity com;
      public string symbol;
      internal BulletCancelBodyBuilder(MELSALIN.Model.BaseDef.Commodity com, string symbol) {
        this.com = com;
        this.symbol = symbol;
      }
      public override string Invoke(bool asAll, string pass) => MELSALIN.Model.BulletXUtil.bulletCancelBody(this.com, this.symbol, asAll, pass);
    }
    /// <summary>
    /// Has the same shape as BulletCancelBodyBuilder but calls bulletCloseBody, so the same flag
    /// and password produce a close body instead of a cancel body.
    /// </summary>
    [System.Serializable]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class BulletCloseBodyBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool, string, string> {
      public MELSALIN.Model.BaseDef.Commodity com;
      public string symbol;
      internal BulletCloseBodyBuilder(MELSALIN.Model.BaseDef.Commodity com, string symbol) {
        this.com = com;
        this.symbol = symbol;
      }
      public override string Invoke(bool asAll, string pass) => MELSALIN.Model.BulletXUtil.bulletCloseBody(this.com, this.symbol, asAll, pass);
    }
  }
}
