/*
 * Holds the helper functions and function objects behind the symbol search view models. They
 * dispose search executors, pack search arguments into option tuples, and toggle and count cell
 * selections against a registration limit. They also post view messages that open and close
 * popups, and map result rows between key-value owners, result objects, selector cells and plain
 * string rows. A refine-search response is handled first, by showing an alert on error or handing
 * the JSON to the view model's converter on success. The loading view model's Receive is then
 * chained after it through the async bind, return and delay objects.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model;

namespace Trading.Orders
{
  internal static partial class SymbolSearchParsers
  {
    /// <summary>
    /// Formats through IFormattable with the invariant culture, so an int such as -5 becomes "-5"
    /// under any thread culture.
    /// </summary>
    internal static string ToInvariantString(int value) {
          object obj = value;
          if (obj != null){
            IFormattable formattable = obj as IFormattable;
            if (formattable != null) return formattable.ToString((string)null, System.Globalization.CultureInfo.InvariantCulture);
            return obj.ToString();
          }
          return "";
        }
    /// <summary>
    /// Disposes the executor held in the view model's option field, then resets the field to None
    /// (null). A second call finds null and does nothing, so the executor is disposed at most once.
    /// </summary>
    internal static void DisposeSearchExec(MELSALIN.Model.SymbolSearchVMBase @this, Microsoft.FSharp.Core.Unit unitVar0) {
      MELSALIN.Model.SymbolSearchVMBase vm = @this;
      {
              var exec = vm._exec;
              if (exec != null) {
                var some = exec;
                var disposable = some.Value;
                disposable.Dispose();
                vm._exec = null;
              }
              return ;
            }
    }
    /// <summary>
    /// Pairs a ChoiceSType.S built from the first argument with the BuildTuple result for the same
    /// three arguments. For example ("A", "", "B") gives (S "A", ((None, Some "B"), "A")).
    /// </summary>
    internal static System.Tuple<MELSALIN.Model.ChoiceSType, System.Tuple<System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>>, string>> BuildChoiceTuple(string tupledArg0, string tupledArg1, string tupledArg2) {
      return new System.Tuple<MELSALIN.Model.ChoiceSType, System.Tuple<System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>>, string>>(MELSALIN.Model.ChoiceSType.NewS(tupledArg0), SymbolSearchParsers.BuildTuple<string>(tupledArg0, tupledArg1, tupledArg2));
    }
    /// <summary>
    /// Turns the second and third arguments into options through ToOption and places the first
    /// argument last, giving ((opt1, opt2), first).
    /// </summary>
    internal static System.Tuple<System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>>, T> BuildTuple<T>(T tupledArg0, string tupledArg1, string tupledArg2) {
      return new System.Tuple<System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>>, T>(new System.Tuple<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>>(SymbolSearchParsers.ToOption(tupledArg1), SymbolSearchParsers.ToOption(tupledArg2)), tupledArg0);
    }
    /// <summary>
    /// Null and the empty string both become None (null), while any other text, including " ",
    /// becomes Some.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpOption<string> ToOption(string v) {
      if (string.IsNullOrEmpty(v)) return null;
      else return FSharpOption<string>.Some(v);
    }
    /// <summary>
    /// Uses the same dispose-then-clear pattern as DisposeSearchExec, applied to the kantan result
    /// view model's executor.
    /// </summary>
    internal static void DisposeKantanExec(MELSALIN.Model.KantanSearchResultVM @this, Microsoft.FSharp.Core.Unit unitVar0) {
      MELSALIN.Model.KantanSearchResultVM vm = @this;
      {
              var exec = vm._exec;
              if (exec != null) {
                var some = exec;
                var disposable = some.Value;
                disposable.Dispose();
                vm._exec = null;
              }
              return ;
            }
    }
    /// <summary>
    /// Command action that ignores its argument and calls select on the cell only when the captured
    /// selectable flag is true; otherwise it does nothing.
    /// </summary>
    [Serializable]
    internal sealed class SelectCellClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SearchResultSelectorCellVM @this;
      public bool selectable;
      public override Microsoft.FSharp.Core.Unit Invoke(object arg) {
        if (this.selectable) {
              this.@this.select();
              return null;
            }
        else {
              return null;
            }
      }
    }
    /// <summary>
    /// Flips the cell's selection by reading the current value from the _selected ref cell and
    /// passing its negation to setSelected, so true leads to setSelected(false).
    /// </summary>
    [Serializable]
    internal sealed class ToggleSelectedClosure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SearchResultSelectorCellVM @this;
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        {
                return this.@this.setSelected.Invoke(!this.@this._selected.contents);
              }
      }
    }
    /// <summary>
    /// Forwards each view message to GlobalDef.postVMsg with the captured selector view model as
    /// sender.
    /// </summary>
    [Serializable]
    internal sealed class PostMessageClosure : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel sender;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PostMessageClosure(MELSALIN.Model.SymbolSearchResultSelectorViewModel sender) {
        this.sender = sender;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
        GlobalDef.postVMsg<MELSALIN.Model.SymbolSearchResultSelectorViewModel, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
        return null;
      }
    }
    /// <summary>
    /// Builds a selector cell from a search result object. It passes the short-name field
    /// symbolNameS as the second argument and a literal true as the fifth.
    /// </summary>
    [Serializable]
    internal sealed class CreateCellMapper : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SymbolSearchResultObject, MELSALIN.Model.SearchResultSelectorCellVM> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateCellMapper() {
      }
      public override MELSALIN.Model.SearchResultSelectorCellVM Invoke(MELSALIN.Model.SymbolSearchResultObject x) {
        return new MELSALIN.Model.SearchResultSelectorCellVM(x.symbol, x.symbolNameS, x.exchange, x.exchangeName, true, x.symbolCode, x.secTInt);
      }
    }
    /// <summary>
    /// Command can-execute check that ignores its argument and reads the _canRegister ref cell on
    /// every call, so it returns the value current at that moment.
    /// </summary>
    [Serializable]
    internal sealed class CanRegisterGetter : Microsoft.FSharp.Core.FSharpFunc<object, bool> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel @this;
      public override bool Invoke(object arg) {
        return this.@this._canRegister.contents;
      }
    }
    /// <summary>
    /// Flattens a cell into a six-string row in the order secT, symbol, symbol code, symbol name,
    /// exchange, exchange name. Consumers depend on this order.
    /// </summary>
    [Serializable]
    internal sealed class CellToRowMapper : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SearchResultSelectorCellVM, System.Tuple<string, string, string, string, string, string>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CellToRowMapper() {
      }
      public override System.Tuple<string, string, string, string, string, string> Invoke(MELSALIN.Model.SearchResultSelectorCellVM x) {
        {
                // The int is formatted with int.ToString(), which uses the current culture rather
                // than ToInvariantString.
                int secTInt1 = x.SecTInt;
                return new System.Tuple<string, string, string, string, string, string>(secTInt1.ToString(), x.Symbol, x.SymbolCode, x.SymbolName, x.Exchange, x.ExchangeName);
              }
      }
    }
    /// <summary>
    /// Keeps only cells whose Selected property is true.
    /// </summary>
    [Serializable]
    internal sealed class SelectedFilter : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SearchResultSelectorCellVM, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SelectedFilter() {
      }
      public override bool Invoke(MELSALIN.Model.SearchResultSelectorCellVM x) {
        return x.Selected;
      }
    }
    /// <summary>
    /// Opens the list-register popup with the selected cells converted to six-string rows, passing
    /// true as the second argument to getSymbolListRegisterVM.
    /// </summary>
    [Serializable]
    internal sealed class ShowRegisterPopupClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel @this;
      /// <summary>
      /// Seq.filter and Seq.map are lazy, so the selection is read when the row sequence is
      /// enumerated, not when this command runs.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(object arg) {
        return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(navUtil.getSymbolListRegisterVM(SeqModule.Map<MELSALIN.Model.SearchResultSelectorCellVM, System.Tuple<string, string, string, string, string, string>>(new SymbolSearchParsers.CellToRowMapper(), SeqModule.Filter<MELSALIN.Model.SearchResultSelectorCellVM>(new SymbolSearchParsers.SelectedFilter(), this.@this._resultList)), true)));
      }
    }
    /// <summary>
    /// Same selection test as SelectedFilter, used by ValidateCountHandler to count selected cells.
    /// </summary>
    [Serializable]
    internal sealed class SelectedPredicate : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SearchResultSelectorCellVM, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SelectedPredicate() {
      }
      public override bool Invoke(MELSALIN.Model.SearchResultSelectorCellVM x) {
        return x.Selected;
      }
    }
    /// <summary>
    /// Returns unit and does nothing; it serves as the OK callback of the limit alert.
    /// </summary>
    [Serializable]
    internal sealed class NoOpUnitClosure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal NoOpUnitClosure() {
      }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit arg) {
        return null;
      }
    }
    [Serializable]
    internal sealed partial class ValidateCountHandler : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<bool, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Runs before a cell's selection changes and receives whether the cell is being selected
      /// together with the continuation that applies the change.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel @this;
      public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanRegister;
      public int maxCount;
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> canRegE;

      /// <summary>
      /// Takes the shared setter, limit and notifier, so every cell's handler works on the same
      /// view model state.
      /// </summary>
      internal ValidateCountHandler(SymbolSearchResultSelectorViewModel @this, FSharpFunc<bool, Unit> setCanRegister, int maxCount, FSharpFunc<Unit, Unit> canRegE)
      {
          this.@this = @this;
          this.setCanRegister = setCanRegister;
          this.maxCount = maxCount;
          this.canRegE = canRegE;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<bool, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> tupledArg) {
        bool isSelecting = tupledArg.Item1;
            FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> continuation = tupledArg.Item2;
            // Projects the count after the pending change: the cells selected now, plus one when
            // selecting or minus one when deselecting. For example, with 50 selected and a new
            // selection the count becomes 51.
            int selectedCount = SeqModule.Length<MELSALIN.Model.SearchResultSelectorCellVM>(SeqModule.Filter<MELSALIN.Model.SearchResultSelectorCellVM>(new SymbolSearchParsers.SelectedPredicate(), this.@this._resultList)) + ((!isSelecting) ? -1 : 1);
            // The register flag and its change notice are updated before the limit check, so they
            // follow the projected count even when the alert below blocks the change.
            this.setCanRegister.Invoke(selectedCount > 0);
            this.canRegE.Invoke((Microsoft.FSharp.Core.Unit)null);
            // With maxCount 50 and a projected 51, this posts an alert that formats maxCount into
            // the message through %d and has an OK button with a no-op callback. The continuation
            // is skipped, so the selection stays as it was. A projected count equal to maxCount is
            // allowed through.
            if (this.maxCount < selectedCount) return this.@this.postVMsg.Invoke(ViewMessage.NewVMAlert(Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Microsoft.FSharp.Core.Unit, string, string>("登録可能な銘柄数は%d件までです。")).Invoke(this.maxCount), "OK", new SymbolSearchParsers.NoOpUnitClosure()));
            else return continuation.Invoke((Microsoft.FSharp.Core.Unit)null);
      }
    }
    /// <summary>
    /// Run once per cell, it subscribes a new ValidateCountHandler to that cell's OnValidate
    /// stream, copying the captured view model, setter, limit and notifier into it.
    /// </summary>
    [Serializable]
    internal sealed class SubscribeValidateHandler : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.SearchResultSelectorCellVM, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel @this;
      public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanRegister;
      public int maxCount;
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> canRegE;
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.SearchResultSelectorCellVM vm) {
        CommonExtensions.SubscribeToObservable<System.Tuple<bool, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>>(vm.OnValidate, new SymbolSearchParsers.ValidateCountHandler(this.@this, this.setCanRegister, this.maxCount, this.canRegE));
            return null;
      }
    }
    /// <summary>
    /// Ignores its argument and posts VMClosePopup through the view model's postVMsg.
    /// </summary>
    [Serializable]
    internal sealed class ClosePopupClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      public MELSALIN.Model.SymbolSearchResultSelectorViewModel @this;
      public override Microsoft.FSharp.Core.Unit Invoke(object arg) {
        return this.@this.postVMsg.Invoke(ViewMessage.VMClosePopup);
      }
    }
    /// <summary>
    /// Forwards each view message to GlobalDef.postVMsg with the captured refine-search view model
    /// as sender.
    /// </summary>
    [Serializable]
    internal sealed class PostRefineMessageClosure : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolRefineSearchResultVM sender;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PostRefineMessageClosure(MELSALIN.Model.SymbolRefineSearchResultVM sender) {
        this.sender = sender;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.ViewMessage vMsg) {
        GlobalDef.postVMsg<MELSALIN.Model.SymbolRefineSearchResultVM, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
        return null;
      }
    }
    /// <summary>
    /// Returns false only for exact ordinal matches of "Keyword" and "SearchResultKeyword". Any
    /// other string gives true, including "keyword" and null.
    /// </summary>
    [Serializable]
    internal sealed class IsNonKeywordPredicate : Microsoft.FSharp.Core.FSharpFunc<string, bool> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IsNonKeywordPredicate() {
      }
      public override bool Invoke(string s) {
        if (string.Equals(s, "Keyword")) return false;
            else return !string.Equals(s, "SearchResultKeyword");
      }
    }
    /// <summary>
    /// Reads the refine view model's _canRegist ref cell on every call, ignoring the command
    /// argument.
    /// </summary>
    [Serializable]
    internal sealed class CanRegistGetter : Microsoft.FSharp.Core.FSharpFunc<object, bool> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolRefineSearchResultVM @this;
      public override bool Invoke(object arg) {
        return this.@this._canRegist.contents;
      }
    }
    /// <summary>
    /// Reads the Symbol, SymbolCode, SymbolName, SymbolNameS, Exchange and ExchangeName entries by
    /// key, plus the value from kvSecT cast to int. It passes them in that order to the result
    /// object's constructor.
    /// </summary>
    [Serializable]
    internal sealed class KvToResultMapper : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KVOwner, MELSALIN.Model.SymbolSearchResultObject> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal KvToResultMapper() {
      }
      public override MELSALIN.Model.SymbolSearchResultObject Invoke(MELSALIN.Model.KVOwner kv) {
        return new MELSALIN.Model.SymbolSearchResultObject(kv.KeyValues["Symbol"], kv.KeyValues["SymbolCode"], kv.KeyValues["SymbolName"], kv.KeyValues["SymbolNameS"], kv.KeyValues["Exchange"], kv.KeyValues["ExchangeName"], (int)ModelCommonUtil.kvSecT(kv));
      }
    }
    /// <summary>
    /// Maps the refine view model's ResultList through KvToResultMapper into a new selector view
    /// model and posts it as a popup.
    /// </summary>
    [Serializable]
    internal sealed class ShowResultPopupClosure : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolRefineSearchResultVM @this;
      public override Microsoft.FSharp.Core.Unit Invoke(object arg) {
        // The view model is reached through its self-reference ref cell, and CheckThis fails if
        // that cell is used before the object has finished initializing.
        return this.@this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new MELSALIN.Model.SymbolSearchResultSelectorViewModel(SeqModule.Map<MELSALIN.Model.KVOwner, MELSALIN.Model.SymbolSearchResultObject>(new SymbolSearchParsers.KvToResultMapper(), LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.SymbolRefineSearchResultVM>((MELSALIN.Model.SymbolRefineSearchResultVM)this.@this.@this.contents).ResultList))));
      }
    }
    /// <summary>
    /// Wraps a string as a JSON string value for JsonRenderUtil.
    /// </summary>
    [Serializable]
    internal sealed class StringToJsonValue : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonRenderUtil.JRVal> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal StringToJsonValue() {
      }
      public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(string arg0) {
        return MELSALIN.Model.JsonRenderUtil.JRVal.NewJRStr(arg0);
      }
    }
    /// <summary>
    /// Wraps an int as a JSON integer value for JsonRenderUtil.
    /// </summary>
    [Serializable]
    internal sealed class IntToJsonValue : Microsoft.FSharp.Core.FSharpFunc<int, MELSALIN.Model.JsonRenderUtil.JRVal> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntToJsonValue() {
      }
      public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(int arg0) {
        return MELSALIN.Model.JsonRenderUtil.JRVal.NewJRInt(arg0);
      }
    }
    /// <summary>
    /// Produces the same JRInt wrapping as IntToJsonValue.
    /// </summary>
    [Serializable]
    internal sealed class IntToJsonNumber : Microsoft.FSharp.Core.FSharpFunc<int, MELSALIN.Model.JsonRenderUtil.JRVal> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntToJsonNumber() {
      }
      public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(int arg0) {
        return MELSALIN.Model.JsonRenderUtil.JRVal.NewJRInt(arg0);
      }
    }
    /// <summary>
    /// Produces the same JRStr wrapping as StringToJsonValue.
    /// </summary>
    [Serializable]
    internal sealed class StringToJsonString : Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Model.JsonRenderUtil.JRVal> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal StringToJsonString() {
      }
      public override MELSALIN.Model.JsonRenderUtil.JRVal Invoke(string arg0) {
        return MELSALIN.Model.JsonRenderUtil.JRVal.NewJRStr(arg0);
      }
    }
    [Serializable]
    internal sealed partial class LoadingReceiveClosure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Captured refine view model whose self-reference ref cell is read when the delayed step
      /// runs.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolRefineSearchResultVM @this;

      internal LoadingReceiveClosure(SymbolRefineSearchResultVM @this)
      {
          this.@this = @this;
      }
      /// <summary>
      /// Passed to Delay, so Receive on the loading view model runs only when the composed async
      /// reaches this step, after the response has been handled. It then returns an empty
      /// computation.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        {
                LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.SymbolRefineSearchResultVM>((MELSALIN.Model.SymbolRefineSearchResultVM)this.@this.@this.contents).LoadingVM.Receive();
                var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                return computation;
              }
      }
    }
    /// <summary>
    /// Ignores its unit argument and returns the stored computation, which lets an already built
    /// async act as the second half of a bind.
    /// </summary>
    [Serializable]
    internal sealed class ReturnComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ReturnComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
        return this.computation2;
      }
    }
    /// <summary>
    /// Runs computation1 and then continues with the async that part2 returns, through
    /// AsyncPrimitives.Bind on the given activation context.
    /// </summary>
    [Serializable]
    internal sealed class BindComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BindComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
      }
    }
    /// <summary>
    /// Turns a refine-search response into the async to run next.
    /// </summary>
    [Serializable]
    internal sealed class HandleRefineResult : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public MELSALIN.Model.SymbolRefineSearchResultVM @this;

      internal HandleRefineResult(SymbolRefineSearchResultVM @this)
      {
          this.@this = @this;
      }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>> result) {
        // An inactive view model gets an empty computation, so no alert, no conversion and no
        // loading Receive happen for its response.
        if (this.@this._isActivate) {
              {
                // A failed type test leaves null, which marks the Success case handled in the else
                // branch.
                var error = result as MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>.Error;
                FSharpAsync<Microsoft.FSharp.Core.Unit> handled;
                if (error != null) {
                  {
                    var errorInfo = error.item;
                    var errMsg = errorInfo.Item2;
                    var err = errorInfo.Item1;
                    // The error type and message are wrapped as an HTTP parse error and turned
                    // into alert text by rprErrToS, then shown immediately with an OK button.
                    MELSALIN.Model.ViewInteraction.showAlertImmediate(MELSALIN.Model.Services.rprErrToS<System.Tuple<string, string>>(MELSALIN.Model.Services.ReqParseRes<System.Tuple<string, string>>.NewRPRHttpErr(new System.Tuple<MELSALIN.Model.Services.ReqErrType, string>(err, errMsg))), "OK");
                    handled = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                  }
                }
                else {
                  var success = (MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>.Success)result;
                  {
                    var json = success.item;
                    // Hands the successful JSON to the view model's converter before the loading
                    // step is bound after it.
                    this.@this.convF(json);
                    handled = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                  }
                }
                {
                  var computation1 = handled;
                  {
                    var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SymbolSearchParsers.LoadingReceiveClosure(this.@this));
                    // Binds the handling result to the delayed loading step, so Receive runs on
                    // both the error path and the success path, always after the response has been
                    // handled.
                    return AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SymbolSearchParsers.BindComputation(computation1, new SymbolSearchParsers.ReturnComputation(computation)));
                  }
                }
              }
            }
        else {
              var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
              return computation;
            }
      }
    }
    [Serializable]
    internal sealed partial class AsyncBindStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      /// <summary>
      /// Async that yields the request result to be bound.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>> computation;
      /// <summary>
      /// Maps the request result to the following async step; it has the same type as
      /// HandleRefineResult.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
    }
  }
}
