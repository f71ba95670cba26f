/*
 * Reads and toggles an account-type setting for the SetJrNISAVM view model through F# async
 * workflows built from small function objects. LoadAccountInfoRequest sends GET "GetAccountInfo",
 * and JrNisaStatusHandler maps the parsed boolean to _curAccSub (2 for true, 1 for false).
 * DelayedSetAccountType wraps SetAccountTypeRequest in Delay plus TryWith. That request POSTs the
 * other type. SwitchingMessageHandler then shows a wait message, blocks commands and sleeps five
 * seconds before SetTypeResultHandler applies or reports the result. The view model's _message,
 * canExecute and _curAccSub are shared state: the command predicates read canExecute, which the
 * switch flow turns off and back on.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Trading.Orders
{
  static partial class SetJrNisaSupport
  {
    /// <summary>
    /// Parser for the "IsJrNISAAccount" boolean nested under "AccountMaster"; built in the static
    /// constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<bool> IsJrNisaParser;

    /// <summary>
    /// Parser yielding the common result pair, the account type number and the returned AccMaster;
    /// built in the static constructor by chaining two parsers.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>> AccountTypeResultParser;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int SwitchCounter;

    /// <summary>
    /// Final handler for any exception escaping the set-type workflow, reached through
    /// CatchErrorHandler. Exception.ToString includes the type, message and stack trace, so the
    /// whole text goes to the error log before the user is offered the retry-or-other dialog.
    /// </summary>
    internal static FSharpAsync<Unit> HandleErrorAsync(Exception exception)
    {
      string str = exception.ToString();
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, str);
      FSharpAsync<Unit> showErrRetryOrOther = MELSALIN.Model.Core.VmUtil.showErrRetryOrOther;
      FSharpFunc<Unit, FSharpAsync<Unit>> tmp = new CompletedAsyncFactory();
      // The Bind runs the dialog first and then CompletedAsyncFactory's unit-returning workflow,
      // so the caller's async finishes only after the dialog completes.
      return AsyncPrimitives.MakeAsync<Unit>(new BindUnitStep(showErrRetryOrOther, tmp));
    }

    static SetJrNisaSupport()
    {
      // Steps into the "AccountMaster" object first and then reads its "IsJrNISAAccount" member,
      // using JTokenBoolConverter to turn the token into a bool.
      IsJrNisaParser = MELSALIN.Model.JsonParseUtil.parseAt<bool>("AccountMaster", MELSALIN.Model.JsonParseUtil.atAs<bool>("IsJrNISAAccount", new MELSALIN.Model.SetJrNISAUtil.JTokenBoolConverter()));
      MELSALIN.Model.JsonParseUtil.JsonParser<Tuple<string, string>> resultParser = MELSALIN.Model.ModelCommonUtil.resultParser;
      // Monadic bind: resultParser runs first to get the (code, message) pair, and
      // AccountTypeParser receives that pair to build the full triple; if the first parser fails,
      // the second is not used.
      AccountTypeResultParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<Tuple<string, string>, Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>>(resultParser, new MELSALIN.Model.SetJrNISAUtil.AccountTypeParser());
    }

    /// <summary>
    /// Adapts postVMsg into an F# function value with the sender captured, so it can be stored and
    /// invoked with only a ViewMessage.
    /// </summary>
    [Serializable]
    internal sealed class PostVMsgFunc : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM sender;

      [DebuggerNonUserCode]
      internal PostVMsgFunc(MELSALIN.Model.SetJrNISAVM sender)
      {
        this.sender = sender;
      }

      public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
      {
        MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.SetJrNISAVM, MELSALIN.Model.ViewMessage>(sender, vMsg);
        // F# represents the unit value as null, so null is the normal return here, not an error.
        return null;
      }
    }

    [Serializable]
    internal sealed class AccountTypeNameFunc : FSharpFunc<int, string>
    {
      [DebuggerNonUserCode]
      internal AccountTypeNameFunc()
      {
      }

      /// <summary>
      /// Converts an account type number into its display text using toTypeS.
      /// </summary>
      public override string Invoke(int accountType)
      {
        return MELSALIN.Model.SetJrNISAUtil.toTypeS(accountType);
      }
    }

    [Serializable]
    internal sealed class NextAccountTypeLabelFunc : FSharpFunc<int, string>
    {
      [DebuggerNonUserCode]
      internal NextAccountTypeLabelFunc()
      {
      }

      public override string Invoke(int v)
      {
        // Builds the switch-action label from the next type's text plus a fixed suffix. For
        // example, if toTypeS-style text for the next type is X, the result is X followed by the
        // suffix.
        return MELSALIN.Model.SetJrNISAUtil.toNextTypeS(v) + "に切り替え";
      }
    }

    /// <summary>
    /// Async body that completes at once with unit. ImmediateCompletion uses it as the tail after
    /// the success alert.
    /// </summary>
    [Serializable]
    internal sealed class CompleteAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal CompleteAsyncStep()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)null);
      }
    }

    [Serializable]
    internal sealed class ImmediateCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal ImmediateCompletion()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new CompleteAsyncStep());
      }
    }

    /// <summary>
    /// Sequences the success alert with ImmediateCompletion, so the workflow ends only after the
    /// alert returns.
    /// </summary>
    [Serializable]
    internal sealed class BindAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindAsyncStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Immediate unit completion used as the tail of the error branch in SetTypeResultHandler.
    /// </summary>
    [Serializable]
    internal sealed class CompleteUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal CompleteUnitAsync()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)null);
      }
    }

    [Serializable]
    internal sealed class DelayedCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal DelayedCompletion()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new CompleteUnitAsync());
      }
    }

    /// <summary>
    /// Sequences showErrRetryOrOther with DelayedCompletion in the error branch of
    /// SetTypeResultHandler.
    /// </summary>
    [Serializable]
    internal sealed class BindAsyncContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindAsyncContinuation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
    internal sealed partial class SetTypeResultHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>> response;

      internal SetTypeResultHandler(MELSALIN.Model.SetJrNISAVM @this, MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>> response)
      {
          this.@this = @this;
          this.response = response;
      }

      /// <summary>
      /// Runs after the five-second sleep. It clears the wait message and re-enables canExecute
      /// before parsing, so the command and popup close work again whatever the outcome. The
      /// response is parsed with setAccTypeResParser into ((code, text), newType, AccMaster).
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.@this._message.Value = "";
        this.@this.canExecute = true;
        MELSALIN.Model.Services.ReqParseRes<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>> reqParseRes = MELSALIN.Model.Services.parseReqRes<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>, Newtonsoft.Json.Linq.JToken>(MELSALIN.Model.SetJrNISAUtil.setAccTypeResParser, this.response);
        MELSALIN.Model.Services.ReqParseRes<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>>.RPRSuccess result = reqParseRes as MELSALIN.Model.Services.ReqParseRes<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>>.RPRSuccess;
        if (result != null)
        {
          int item = result.item.Item2;
          string item2 = result.item.Item1.Item1;
          string item3 = result.item.Item1.Item2;
          MELSALIN.Model.Services.AccMaster item4 = result.item.Item3;
          // Only the exact code "0" counts as success. Any other code, including an empty string,
          // takes the error branch.
          if (string.Equals(item2, "0"))
          {
            // Stores the new type and then overwrites the login manager's account attributes with
            // the returned AccMaster, so both reflect the switch before the alert is shown.
            this.@this._curAccSub.Value = item;
            ((MELSALIN.Model.CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.CommonServices.ILoginMgr))).OverrideAccAttrByMaster(item4);
            // The alert text is the new type's display text from toTypeS plus a fixed suffix.
            FSharpAsync<Unit> alert = MELSALIN.Model.ViewInteraction.showAlert(MELSALIN.Model.SetJrNISAUtil.toTypeS(item) + "に切り替えました", "OK");
            FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ImmediateCompletion();
            return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncStep(alert, continuation));
          }
          else
          {
            // Logs the server's text with a fixed prefix. For example, code "9" with text "E01"
            // logs "SetJrNISAVM.setType:err=E01". The retry-or-other dialog follows, and
            // _curAccSub is left unchanged.
            string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("SetJrNISAVM.setType:err=%s")).Invoke(item3);
            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
            FSharpAsync<Unit> showErrRetryOrOther = MELSALIN.Model.Core.VmUtil.showErrRetryOrOther;
            FSharpFunc<Unit, FSharpAsync<Unit>> tmp = new DelayedCompletion();
            return AsyncPrimitives.MakeAsync<Unit>(new BindAsyncContinuation(showErrRetryOrOther, tmp));
          }
        }
        // Reached when the request failed or the body did not parse. The alert is shown through
        // the immediate variant and is not part of the returned workflow, which completes at once
        // via Zero; _curAccSub is left unchanged.
        MELSALIN.Model.ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<Tuple<Tuple<string, string>, int, MELSALIN.Model.Services.AccMaster>>(reqParseRes), "OK");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Sequences the five-second sleep with SetTypeResultHandler, so the response is processed only
    /// after the delay.
    /// </summary>
    [Serializable]
    internal sealed class DelayBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal DelayBindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
    internal sealed partial class SwitchingMessageHandler : FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      internal SwitchingMessageHandler(MELSALIN.Model.SetJrNISAVM @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Receives the response that has already arrived. It sets the wait message and turns
      /// canExecute off, which makes CanExecutePredicate return false and ClosePopupOnExecute do
      /// nothing during the 5000 ms sleep. SetTypeResultHandler then handles the captured response.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>> response)
      {
        this.@this._message.Value = "口座切替中です。しばらくお待ち下さい。";
        this.@this.canExecute = false;
        FSharpAsync<Unit> sleep = FSharpAsync.Sleep(5000);
        FSharpFunc<Unit, FSharpAsync<Unit>> handler = new SetTypeResultHandler(this.@this, response);
        return AsyncPrimitives.MakeAsync<Unit>(new DelayBindStep(sleep, handler));
      }
    }

    /// <summary>
    /// Sequences the SetAccountType request with SwitchingMessageHandler, passing the raw response
    /// to it.
    /// </summary>
    [Serializable]
    internal sealed class SetTypeRequestBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal SetTypeRequestBind(FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation, FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>>(ctxt, computation, binder);
      }
    }

    [Serializable]
    internal sealed partial class SetAccountTypeRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      internal SetAccountTypeRequest(MELSALIN.Model.SetJrNISAVM @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Picks the type to switch to. The current value 1 becomes 2 and any other value becomes 1;
      /// for example, 2 gives 1 and 0 gives 1. The number is then formatted into the JSON body, so
      /// 2 gives {"Type":2}.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        int value = this.@this._curAccSub.Value;
        int num = (value == 1) ? 2 : 1;
        string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("{\"Type\":%d}")).Invoke(num);
        // Resolves the requester from the service locator on each run and POSTs the body to
        // "SetAccountType". Nothing is sent until the returned async is started.
        FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation = ((MELSALIN.Model.Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester))).Request(System.Net.Http.HttpMethod.Post, "SetAccountType", "", message, false, null);
        FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder = new SwitchingMessageHandler(this.@this);
        return AsyncPrimitives.MakeAsync<Unit>(new SetTypeRequestBind(computation, binder));
      }
    }

    /// <summary>
    /// Always returns Some, so every exception from the wrapped workflow is handled by
    /// HandleErrorAsync and none is rethrown to the caller.
    /// </summary>
    [Serializable]
    internal sealed class CatchErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
      [DebuggerNonUserCode]
      internal CatchErrorHandler()
      {
      }

      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
      {
        return FSharpOption<FSharpAsync<Unit>>.Some(SetJrNisaSupport.HandleErrorAsync(edi));
      }
    }

    /// <summary>
    /// Runs the delayed set-type workflow under try/with, with CatchErrorHandler as the handler.
    /// </summary>
    [Serializable]
    internal sealed class TryWithStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal TryWithStep(FSharpAsync<Unit> computation)
      {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new CatchErrorHandler());
      }
    }

    [Serializable]
    internal sealed class DelayedSetAccountType : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> value = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetAccountTypeRequest(this.@this));
        return AsyncPrimitives.MakeAsync<Unit>(new TryWithStep(value));
      }
    }

    /// <summary>
    /// Command predicate that ignores its parameter and mirrors canExecute, which is false while a
    /// switch is waiting.
    /// </summary>
    [Serializable]
    internal sealed class CanExecutePredicate : FSharpFunc<object, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      public override bool Invoke(object parameter)
      {
        return this.@this.canExecute;
      }
    }

    [Serializable]
    internal sealed class ClosePopupOnExecute : FSharpFunc<object, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      public FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg;

      public override Unit Invoke(object parameter)
      {
        if (this.@this.canExecute)
        {
          return postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMClosePopup);
        }
        // When blocked, nothing is posted and unit (null) is returned.
        return null;
      }
    }

    /// <summary>
    /// Immediate unit completion used as the tail after the error dialog in HandleErrorAsync.
    /// </summary>
    [Serializable]
    internal sealed class CompleteOnSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal CompleteOnSuccess()
      {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)null);
      }
    }

    [Serializable]
    internal sealed class CompletedAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal CompletedAsyncFactory()
      {
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return AsyncPrimitives.MakeAsync<Unit>(new CompleteOnSuccess());
      }
    }

    /// <summary>
    /// Sequences showErrRetryOrOther with CompletedAsyncFactory for HandleErrorAsync.
    /// </summary>
    [Serializable]
    internal sealed class BindUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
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
    internal sealed partial class JrNisaStatusHandler : FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      internal JrNisaStatusHandler(MELSALIN.Model.SetJrNISAVM @this)
      {
          this.@this = @this;
      }

      /// <summary>
      /// Maps the parsed flag to the same numbering used by the toggle: true gives 2 and false
      /// gives 1. SetAccountTypeRequest later flips between exactly these two values.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>> response)
      {
        MELSALIN.Model.Services.ReqParseRes<bool> reqParseRes = MELSALIN.Model.Services.parseReqRes<bool, Newtonsoft.Json.Linq.JToken>(MELSALIN.Model.SetJrNISAUtil.isJrNISAParser, response);
        MELSALIN.Model.Services.ReqParseRes<bool>.RPRSuccess result = reqParseRes as MELSALIN.Model.Services.ReqParseRes<bool>.RPRSuccess;
        if (result != null)
        {
          bool item = result.item;
          this.@this._curAccSub.Value = (item ? 2 : 1);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // On request or parse failure, the alert is shown immediately, _curAccSub keeps its
        // previous value, and the workflow still completes normally.
        MELSALIN.Model.ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<bool>(reqParseRes), "OK");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Sequences the GetAccountInfo request with JrNisaStatusHandler.
    /// </summary>
    [Serializable]
    internal sealed class BindResultStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindResultStep(FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation, FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>>(ctxt, computation, binder);
      }
    }

    [Serializable]
    internal sealed class LoadAccountInfoRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SetJrNISAVM @this;

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation = ((MELSALIN.Model.Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Services.IRestRequester))).Request(System.Net.Http.HttpMethod.Get, "GetAccountInfo", "", false, null);
        FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, Tuple<MELSALIN.Model.Services.ReqErrType, string>>, FSharpAsync<Unit>> binder = new JrNisaStatusHandler(this.@this);
        return AsyncPrimitives.MakeAsync<Unit>(new BindResultStep(computation, binder));
      }
    }
  }
}
