/*
 * Holds small function objects that the trade history view models use as callbacks and JSON
 * parsing steps. Several forward view messages to GlobalDef.postVMsg with a fixed sender, or wrap
 * a PickSet in a select message for a posting function they are given. The refine-panel handlers
 * close the overlay and then either apply and store the refine state or restore it. The JSON
 * helpers turn a JToken into text and build a parser that pairs an already-read string with the
 * "DayTo" field. The curried wrappers wrap each partial application in another function object, so
 * arguments can be applied one at a time.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using static MELSALIN.Model.JsonParseUtil;

namespace Trading.Orders
{
  internal static class TradeHistoryClosures
  {
    /// <summary>
    /// Posts each view message it receives through GlobalDef.postVMsg, using the
    /// TradeHistoryRefineVM captured at construction as the sender.
    /// </summary>
    [Serializable]
    internal sealed class RefineViewMessageForwarder: FSharpFunc<ViewMessage, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryRefineVM sender;

      [DebuggerNonUserCode]
      internal RefineViewMessageForwarder(TradeHistoryRefineVM sender) {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg) {
        GlobalDef.postVMsg<TradeHistoryRefineVM, ViewMessage>(sender, vMsg);
        // Returning null stands for F# unit, which is represented as null at run time.
        return null;
      }
    }

    [Serializable]
    internal sealed class IdentityString: FSharpFunc<string, string> {
      [DebuggerNonUserCode]
      internal IdentityString() {}

      public override string Invoke(string x) {
        return x;
      }
    }

    /// <summary>
    /// Turns a PickSet into a VMSelect view message and sends it to whichever posting function it
    /// was given.
    /// </summary>
    [Serializable]
    internal sealed class PickSetToSelectMessage: FSharpFunc<PickSet, Unit> {
      public FSharpFunc<ViewMessage, Unit> postVMsg;

      [DebuggerNonUserCode]
      internal PickSetToSelectMessage(FSharpFunc<ViewMessage, Unit> postVMsg) {
        this.postVMsg = postVMsg;
      }

      /// <summary>
      /// The result is whatever the posting function returns, so this class adds no unit value of
      /// its own.
      /// </summary>
      public override Unit Invoke(PickSet x) {
        return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
      }
    }

    [Serializable]
    internal sealed class PassThroughString: FSharpFunc<string, string> {
      [DebuggerNonUserCode]
      internal PassThroughString() {}

      public override string Invoke(string x) {
        return x;
      }
    }

    /// <summary>
    /// Does the same work as PickSetToSelectMessage: each PickSet becomes a VMSelect message passed
    /// to the captured postVMsg.
    /// </summary>
    [Serializable]
    internal sealed class PickSetSelectForwarder: FSharpFunc<PickSet, Unit> {
      public FSharpFunc<ViewMessage, Unit> postVMsg;

      [DebuggerNonUserCode]
      internal PickSetSelectForwarder(FSharpFunc<ViewMessage, Unit> postVMsg) {
        this.postVMsg = postVMsg;
      }

      public override Unit Invoke(PickSet x) {
        return this.postVMsg.Invoke(ViewMessage.NewVMSelect(x));
      }
    }

    [Serializable]
    internal sealed class RefineExecutedHandler: FSharpFunc<object, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryRefineVM @this;

      /// <summary>
      /// A reference cell whose contents are read only when the handler fires, so it can be filled
      /// in after this object is built.
      /// </summary>
      public FSharpRef<TradeHistoryRefineVM> this0;

      public FSharpFunc<ViewMessage, Unit> postVMsg;

      /// <summary>
      /// The command argument is ignored.
      /// </summary>
      public override Unit Invoke(object argument) {
        // The overlay is closed first, then the refine event runs on the view model in this0, and
        // only after that is the state saved. Stored state therefore reflects what the refine
        // event leaves behind.
        this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
        // The cell's contents go through CheckThis before OnRefineExecEvt is called on them.
        LanguagePrimitives.IntrinsicFunctions.CheckThis<TradeHistoryRefineVM>(this.this0.contents).OnRefineExecEvt();
        this.@this.storeState();
        return null;
      }
    }

    /// <summary>
    /// The cancel path closes the overlay the same way as the execute path, but it rolls back with
    /// restoreState instead of firing the refine event and storing.
    /// </summary>
    [Serializable]
    internal sealed class RefineCancelledHandler: FSharpFunc<object, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryRefineVM @this;

      public FSharpFunc<ViewMessage, Unit> postVMsg;

      public override Unit Invoke(object argument) {
        this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
        this.@this.restoreState();
        return null;
      }
    }

    /// <summary>
    /// Does the same as RefineViewMessageForwarder, with a TradeHistoryVM as the sender.
    /// </summary>
    [Serializable]
    internal sealed class TradeHistoryMessageForwarder: FSharpFunc<ViewMessage, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryVM sender;

      [DebuggerNonUserCode]
      internal TradeHistoryMessageForwarder(TradeHistoryVM sender) {
        this.sender = sender;
      }

      public override Unit Invoke(ViewMessage vMsg) {
        GlobalDef.postVMsg<TradeHistoryVM, ViewMessage>(sender, vMsg);
        return null;
      }
    }

    /// <summary>
    /// A null token gives an empty string. A token that implements IFormattable, such as a
    /// Newtonsoft JValue, is formatted with a null format and the invariant culture, so a value of
    /// 1.5 gives "1.5" under any current culture. Any other token, such as an object or array,
    /// falls back to plain ToString.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToInvariantString: FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
      [DebuggerNonUserCode]
      internal JTokenToInvariantString() {}

      public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
        object token = value;

        if (token != null) {
          IFormattable formattable = token as IFormattable;
          IFormattable invariantFormattable;

          if ((object) formattable != null) {
            invariantFormattable = formattable;
            return invariantFormattable.ToString(null, CultureInfo.InvariantCulture);
          } else {
            object plain = token;

            return plain.ToString();
          }
        } else {
          return "";
        }
      }
    }

    /// <summary>
    /// Gives the same results as JTokenToInvariantString for null, IFormattable and other tokens;
    /// DayToPairParser uses this class to read "DayTo".
    /// </summary>
    [Serializable]
    internal sealed class JTokenValueToString: FSharpFunc<Newtonsoft.Json.Linq.JToken, string> {
      [DebuggerNonUserCode]
      internal JTokenValueToString() {}

      public override string Invoke(Newtonsoft.Json.Linq.JToken value) {
        object token = value;

        if (token != null) {
          IFormattable formattable = token as IFormattable;
          IFormattable invariantFormattable;

          if ((object) formattable != null) {
            invariantFormattable = formattable;
            return invariantFormattable.ToString(null, CultureInfo.InvariantCulture);
          } else {
            object plain = token;

            return plain.ToString();
          }
        } else {
          return "";
        }
      }
    }

    /// <summary>
    /// Holds the first string and, once given the second, wraps the pair (first, second) in a
    /// parser through jparser.Return.
    /// </summary>
    [Serializable]
    internal sealed class TupleWithFirstParser: FSharpFunc<string, JsonParser<Tuple<string, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string first;

      [DebuggerNonUserCode]
      internal TupleWithFirstParser(string first) {
        this.first = first;
      }

      public override JsonParser<Tuple<string, string>> Invoke(string second) {
        return jparser.Return<Tuple<string, string>>(new Tuple<string, string>(first, second));
      }
    }

    /// <summary>
    /// Is passed a string already read and returns a parser whose result pairs that string with the
    /// "DayTo" value.
    /// </summary>
    [Serializable]
    internal sealed class DayToPairParser: FSharpFunc<string, JsonParser<Tuple<string, string>>> {
      [DebuggerNonUserCode]
      internal DayToPairParser() {}

      public override JsonParser<Tuple<string, string>> Invoke(string first) {
        JsonParserBuilder builder = jparser;
        // The "DayTo" field is read with atAs and converted to text by JTokenValueToString.
        JsonParser<string> dayToParser = atAs<string>("DayTo", new JTokenValueToString());

        // op_LessBarGreater is applied to dayToParser and an empty string. Its parsed string then
        // feeds TupleWithFirstParser through Bind, so for first "X" and a DayTo of "Y" the result
        // is ("X", "Y").
        return builder.Bind<string, Tuple<string, string>>(FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), dayToParser, ""), new TupleWithFirstParser(first));
      }
    }

    /// <summary>
    /// Passes each refine execution message to the view model's _evtRefineExec unchanged.
    /// </summary>
    [Serializable]
    internal sealed class RefineExecEventRelay: FSharpFunc<THRefineExecMsg, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryVM @this;

      public override Unit Invoke(THRefineExecMsg msg) {
        this.@this._evtRefineExec(msg);
        return null;
      }
    }

    /// <summary>
    /// Only a user that is not User.AccUser triggers the reset; an AccUser leaves the view model as
    /// it is.
    /// </summary>
    [Serializable]
    internal sealed class UserChangedResetHandler: FSharpFunc<User, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryVM @this;

      public override Unit Invoke(User user) {
        if (!(user is User.AccUser)) {
          // Sets the finished flag, the count and the empty-state flag to their starting values
          // before the list is cleared and the loading view is reset.
          this.@this._isOver.Value = false;
          this.@this._resultCount.Value = 0;
          this.@this._nothingVis.Value = true;
          LanguagePrimitives.IntrinsicFunctions.CheckThis<TradeHistoryVM>(this.@this.@this.contents).ResultList.Clear();
          LanguagePrimitives.IntrinsicFunctions.CheckThis<TradeHistoryVM>(this.@this.@this.contents).LoadingVM.Init();
          return null;
        } else
          return null;
      }
    }

    /// <summary>
    /// Hands the given function to GlobalDef.beginInvokeOnMainThread and returns unit without using
    /// any result.
    /// </summary>
    [Serializable]
    internal sealed class MainThreadInvoker: FSharpFunc<FSharpFunc<Unit, Unit>, Unit> {
      [DebuggerNonUserCode]
      internal MainThreadInvoker() {}

      public override Unit Invoke(FSharpFunc<Unit, Unit> f) {
        GlobalDef.beginInvokeOnMainThread(f);
        return null;
      }
    }

    /// <summary>
    /// Ignores its argument and always calls RequestData with false.
    /// </summary>
    [Serializable]
    internal sealed class RequestReloadHandler: FSharpFunc<object, Unit> {
      public TradeHistoryVM @this;

      public override Unit Invoke(object argument) {
        this.@this.RequestData(false);
        return null;
      }
    }

    [Serializable]
    internal sealed class RefineViewShowHandler: FSharpFunc<object, Unit> {
      public TradeHistoryVM @this;

      public override Unit Invoke(object argument) {
        this.@this.refineViewShow();
        return null;
      }
    }

    /// <summary>
    /// Forwards a single string to the wrapped function and returns its result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncWrapper: FSharpFunc<string, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;

      [DebuggerNonUserCode]
      internal StringFuncWrapper(FSharpFunc<string, string> innerFunc) {
        this.innerFunc = innerFunc;
      }

      public override string Invoke(string value) {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// Applies the first string to a two-argument curried function and wraps the function that
    /// comes back in a StringFuncWrapper.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringWrapperOuter: FSharpFunc<string, FSharpFunc<string, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> innerCurried;

      [DebuggerNonUserCode]
      internal CurriedStringWrapperOuter(FSharpFunc<string, FSharpFunc<string, string>> innerCurried) {
        this.innerCurried = innerCurried;
      }

      public override FSharpFunc<string, string> Invoke(string value) {
        FSharpFunc<string, string> applied = this.innerCurried.Invoke(value);

        return new StringFuncWrapper(applied);
      }
    }

    /// <summary>
    /// This is the outermost layer for a three-argument curried function:
    /// base.Invoke("a").Invoke("b").Invoke("c") yields outerCurried("a")("b")("c"). Each partial
    /// step returns a new wrapper object.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringWrapperBase: FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> outerCurried;

      [DebuggerNonUserCode]
      internal CurriedStringWrapperBase(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> outerCurried) {
        this.outerCurried = outerCurried;
      }

      public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string value) {
        FSharpFunc<string, FSharpFunc<string, string>> applied = this.outerCurried.Invoke(value);

        return new CurriedStringWrapperOuter(applied);
      }
    }

    /// <summary>
    /// Puts the fixed text "-1,0," before the input, so "abc" becomes "-1,0,abc".
    /// </summary>
    [Serializable]
    internal sealed class PrefixMinusOneString: FSharpFunc<string, string> {
      [DebuggerNonUserCode]
      internal PrefixMinusOneString() {}

      public override string Invoke(string s) {
        return "-1,0," + s;
      }
    }

    /// <summary>
    /// Passes each token to the view model's convF and ignores whatever convF returns.
    /// </summary>
    [Serializable]
    internal sealed class JTokenConvertHandler: FSharpFunc<Newtonsoft.Json.Linq.JToken, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public TradeHistoryVM @this;

      public override Unit Invoke(Newtonsoft.Json.Linq.JToken jt) {
        this.@this.convF(jt);
        return null;
      }
    }

    /// <summary>
    /// Forwards the last string argument to the function that StringFuncCurryWrapper produced.
    /// </summary>
    [Serializable]
    internal sealed class StringPassThroughWrapper: FSharpFunc<string, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunc;

      [DebuggerNonUserCode]
      internal StringPassThroughWrapper(FSharpFunc<string, string> innerFunc) {
        this.innerFunc = innerFunc;
      }

      public override string Invoke(string value) {
        return this.innerFunc.Invoke(value);
      }
    }

    /// <summary>
    /// The two-argument counterpart of CurriedStringWrapperOuter: applying "a" and then "b" gives
    /// outerFunc("a")("b"), with the second step wrapped in a StringPassThroughWrapper.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncCurryWrapper: FSharpFunc<string, FSharpFunc<string, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> outerFunc;

      [DebuggerNonUserCode]
      internal StringFuncCurryWrapper(FSharpFunc<string, FSharpFunc<string, string>> outerFunc) {
        this.outerFunc = outerFunc;
      }

      public override FSharpFunc<string, string> Invoke(string value) {
        FSharpFunc<string, string> applied = this.outerFunc.Invoke(value);

        return new StringPassThroughWrapper(applied);
      }
    }
  }
}
