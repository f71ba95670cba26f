/*
 * Builds the pieces behind a symbol search view model: a command that starts a delayed,
 * cancellable search; handlers that re-sort or re-check when a subject changes; navigation
 * commands; and small helpers that fill observable collections with result cells. SearchStarter2
 * captures the calling thread's synchronization context and a new cancellation source. It wraps
 * SearchAsyncWorkflow in Delay, starts it, and stores a SearchCancellation in _exec, so disposing
 * _exec cancels that run. Each subscriber, unsubscriber and factory set serves one Subject: the
 * factory turns a two-argument callback into an FSharpHandler, and the subscriber and unsubscriber
 * add and remove that delegate on Changed. All shared state lives on the KantanSearchResultVM held
 * in each @this field.
 */
namespace Trading.Orders {
  internal static partial class SymbolSearchParsers {

  internal sealed partial class SearchAsyncWorkflow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,
                              Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
    /// <summary>
    /// Assembles the async sequence for one search request: normalize the keyword, choose either an
    /// immediate clear or a delayed search, then append the visibility reset. Because
    /// SearchStarter2 wraps this in Delay, the method runs when the workflow starts. The Clear of
    /// _allList in the empty branch therefore happens at that moment, while this method runs, and
    /// is not a step of the returned async.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
      // The parameter arrives boxed as object; UnboxGeneric throws if it is not a SearchCmdParam,
      // so callers must pass exactly that type.
      MELSALIN.Model.SearchCmdParam cmdParam = ((MELSALIN.Model.SearchCmdParam)(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<MELSALIN.Model.SearchCmdParam>(searchCmdParam)));
			// _input is read once, so later changes to cmdParam have no effect on this run.
			string rawInput = cmdParam._input;
			string trimmedInput;
			// A null input is treated the same as an empty one, so the empty-keyword rule below
			// also covers a missing keyword.
			if (string.Equals(rawInput, ((string)null))) {
				trimmedInput = "";
			} else {
				// Trim removes leading and trailing whitespace, so "  7203 " becomes "7203" and an
				// all-blank input such as "   " becomes "", which then takes the empty-keyword
				// branch.
				trimmedInput = rawInput.Trim();
			}
			// From here on only the trimmed value is used; rawInput is not passed to the search
			// step.
			string input = trimmedInput;
			Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> searchPart;
			// With an empty keyword and empty keywords not allowed, the list is cleared right away
			// and no search runs; the reset step further down still runs afterwards.
			if (string.Equals(input, "") && !this.@this._allowKeywordEmpty) {
				((System.Collections.ObjectModel.Collection<MELSALIN.Model.KantanSymbolSearchCellVM>)(this.@this._allList)).Clear();
				// Zero completes at once with unit, so the sequence goes straight on to the reset
				// step.
				searchPart = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			} else {
				// The 200 ms wait comes before the search step. If a newer search cancels this one
				// during the wait, SearchKeywordsAsync is never reached, which keeps fast typing
				// from starting one query per keystroke.
				Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delay = Microsoft.FSharp.Control.FSharpAsync.Sleep(200);
				// The UI context captured when the command fired is passed in so that results can
				// be posted back to the thread that owns the collections.
				Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> searchStep = new SearchKeywordsAsync(this.@this, SelectFields, uiCtx, input);
				// MakeAsync wraps BindSearchAsync so that this branch yields the same
				// FSharpAsync<Unit> type as the Zero branch. Either result can then be stored in
				// searchPart.
				searchPart = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>)(new BindSearchAsync(delay, searchStep)));
			}
			// Both branches meet here, so the code below does not need to know which path was
			// taken.
			Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> searchAsync = searchPart;
			// Delay wraps the reset so that ResetVisibilityAsync is only built when the sequence
			// reaches it, not while this workflow is being assembled.
			Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> resetPart = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>)(new ResetVisibilityAsync(this.@this)));
			// resetStep is a function from Unit that yields resetPart. This is the continuation
			// shape SequenceAsync takes as its second argument.
			Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> resetStep = ((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>)(new ReturnComputationAsync(resetPart)));
			// The search (or the no-op Zero) runs first, then the visibility reset. Both branches
			// go through this same sequence, so the reset runs after an empty-keyword clear as
			// well as after a real search, provided nothing cancelled or failed first.
			return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>)(new SequenceAsync(searchAsync, resetStep)));;
    }
  }

  /// <summary>
  /// Cancellation handle stored in _exec. Disposing it cancels the token that SearchStarter2 gave
  /// to Async.Start and then releases the source. Cancelling does not wait for the workflow to end;
  /// the workflow stops at its next cancellation check, for example during the 200 ms sleep.
  /// </summary>
  [System.Serializable()]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [System.Runtime.CompilerServices.SpecialName()]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class SearchCancellation : System.IDisposable {
    /// <summary>
    /// Set through the object initializer when the handle is created. It is the same source whose
    /// token drives the started workflow. If it were left null, Dispose would throw
    /// NullReferenceException.
    /// </summary>
    public System.Threading.CancellationTokenSource cts;

    void System.IDisposable.Dispose() {
      // Cancel must come before Dispose, because calling Cancel on a disposed
      // CancellationTokenSource throws ObjectDisposedException. Disposing this object twice also
      // throws for the same reason.
      this.cts.Cancel();
		     this.cts.Dispose();
    }
  }

  /// <summary>
  /// Command body run each time a search is requested. It starts the workflow and returns unit at
  /// once, without waiting for any result.
  /// </summary>
  [System.Serializable()]
  internal sealed class SearchStarter2 : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;
    /// <summary>
    /// Passed unchanged through SearchAsyncWorkflow to the search step.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string SelectFields;

    /// <summary>
    /// searchCmdParam is not inspected here; it is passed as object, and SearchAsyncWorkflow
    /// unboxes it as SearchCmdParam.
    /// </summary>
    public override Microsoft.FSharp.Core.Unit Invoke(object searchCmdParam) {
      MELSALIN.Model.KantanSearchResultVM @this = this.@this;
			// Each call creates a new source, so every search has its own token. Cancelling one
			// run never cancels a later one.
			System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
			// This reads the context of the calling thread. It is null when the command is not
			// invoked from a thread that has a synchronization context, and that null is passed on
			// unchanged.
			System.Threading.SynchronizationContext uiCtx = System.Threading.SynchronizationContext.Current;
			// Delay defers the construction. SearchAsyncWorkflow.Invoke, which reads the input and
			// may clear _allList, runs only when Start begins executing, not during this call.
			Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> workflow = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>)(new SearchAsyncWorkflow(this.@this, SelectFields, searchCmdParam, uiCtx)));
			// Start runs the workflow on the thread pool and returns at once. The token given here
			// is what SearchCancellation later cancels.
			Microsoft.FSharp.Control.FSharpAsync.Start(workflow, Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken>.Some(cts.Token));
			// _exec is overwritten here without being disposed first. Any earlier handle has to be
			// disposed elsewhere before this command runs again, or the earlier search keeps
			// running and can no longer be cancelled through _exec.
			@this._exec = Microsoft.FSharp.Core.FSharpOption<System.IDisposable>.Some(((System.IDisposable)(new SearchCancellation { cts = cts })));
			// null is the unit value for this FSharpFunc.
			return null;;
    }
  }

  /// <summary>
  /// Reacts to a sort pick from the Subject wired through SortPickSubscriber. Only Item2 is used as
  /// the order key; Item1 is ignored. For example, the tuple ("A", "B") sets _orderBy to "B" and
  /// then searches again.
  /// </summary>
  [System.Serializable()]
  internal sealed class SortChangeHandler : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;

    public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<string, string> v) {
      // The order is set before search() runs, so the new search already reads the new sort key.
      this.@this._orderBy.Value = v.Item2;
		  // Starts a fresh search that reads the updated _orderBy.
		  this.@this.search();
		  return null;;
    }
  }

  /// <summary>
  /// Adds the delegate built by SortPickHandlerFactory to _sortPickSub.Changed. To detach it later,
  /// SortPickUnsubscriber must get the very same delegate instance. A delegate bound to a different
  /// SortPickCallbackInvoker does not compare equal, so removing it would leave the original
  /// attached.
  /// </summary>
  [System.Serializable()]
  internal sealed class SortPickSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>>, Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// The Subject whose Changed event is attached to; set once in the constructor.
    /// </summary>
    public MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> _sortPickSub;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal SortPickSubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> _sortPickSub) {
      this._sortPickSub = _sortPickSub;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>> eventDelegate) {
      this._sortPickSub.Changed += eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Counterpart of SortPickSubscriber: removes the given delegate from the same kind of Subject's
  /// Changed event.
  /// </summary>
  [System.Serializable()]
  internal sealed class SortPickUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>>, Microsoft.FSharp.Core.Unit> {
    public MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> _sortPickSub;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal SortPickUnsubscriber(MELSALIN.Common.CommonUtil.Subject<System.Tuple<string, string>> _sortPickSub) {
      this._sortPickSub = _sortPickSub;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>> eventDelegate) {
      this._sortPickSub.Changed -= eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Adapts a curried F# callback, which takes sender and then the pair, to the two-parameter
  /// method that the FSharpHandler delegate needs.
  /// </summary>
  [System.Serializable()]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [System.Runtime.CompilerServices.SpecialName()]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class SortPickCallbackInvoker {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit>> callback;

    public SortPickCallbackInvoker(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, System.Tuple<string, string> args) {
      // InvokeFast applies both arguments in one call when the callback supports it, and falls
      // back to invoking them one after the other otherwise.
      Microsoft.FSharp.Core.FSharpFunc<object, System.Tuple<string, string>>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, args);
    }
  }

  /// <summary>
  /// Every call creates a new SortPickCallbackInvoker and a new delegate. Two calls with the same
  /// callback therefore give delegates that are not equal, so the caller must keep the returned
  /// handler for unsubscribing.
  /// </summary>
  [System.Serializable()]
  internal sealed class SortPickHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal SortPickHandlerFactory() {}

    public override Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit>> callback) {
      // The delegate is bound to the new invoker's Invoke method, which keeps that invoker, and so
      // the callback, alive for as long as the delegate is attached.
      return ((Microsoft.FSharp.Control.FSharpHandler<System.Tuple<string, string>>)(new SortPickCallbackInvoker(callback).Invoke));
    }
  }

  /// <summary>
  /// Ignores the new value: any change, to true or to false, runs chkChanged.
  /// </summary>
  [System.Serializable()]
  internal sealed class ChkChangedOnFlagHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;

    public override Microsoft.FSharp.Core.Unit Invoke(bool value) {
      this.@this.chkChanged();
		  return null;;
    }
  }

  /// <summary>
  /// Attaches the given handler to eventTarget.Changed. It pairs with BoolChangedUnsubscriber, and
  /// detaching needs the same delegate instance.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedSubscriber(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed += eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Removes the given handler from eventTarget.Changed; the counterpart of BoolChangedSubscriber.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedUnsubscriber(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed -= eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Bool version of SortPickCallbackInvoker: it passes sender and the new flag to the curried
  /// callback in one InvokeFast call.
  /// </summary>
  [System.Serializable()]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [System.Runtime.CompilerServices.SpecialName()]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class BoolHandlerInvoker {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback;

    public BoolHandlerInvoker(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, bool value) {
      Microsoft.FSharp.Core.FSharpFunc<object, bool>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, value);
    }
  }

  /// <summary>
  /// Wraps a callback in a new BoolHandlerInvoker on every call, so the returned delegate must be
  /// kept to detach it later.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<bool>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolHandlerFactory() {}

    public override Microsoft.FSharp.Control.FSharpHandler<bool> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      return ((Microsoft.FSharp.Control.FSharpHandler<bool>)(new BoolHandlerInvoker(callback).Invoke));
    }
  }

  /// <summary>
  /// Same behaviour as ChkChangedOnFlagHandler: the value is ignored and chkChanged runs on every
  /// change.
  /// </summary>
  [System.Serializable()]
  internal sealed class ChkChangedOnToggleHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;

    public override Microsoft.FSharp.Core.Unit Invoke(bool value) {
      this.@this.chkChanged();
		  return null;;
    }
  }

  /// <summary>
  /// Same as BoolChangedSubscriber: adds the delegate to eventTarget.Changed, to be removed by
  /// BoolChangedUnsubscriberTwo with the same instance.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedSubscriberTwo : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedSubscriberTwo(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed += eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Removes the delegate from eventTarget.Changed; the counterpart of BoolChangedSubscriberTwo.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedUnsubscriberTwo : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedUnsubscriberTwo(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed -= eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Identical in behaviour to BoolHandlerInvoker: it forwards sender and value to the curried
  /// callback.
  /// </summary>
  [System.Serializable()]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [System.Runtime.CompilerServices.SpecialName()]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class BoolHandlerInvokerTwo {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback;

    public BoolHandlerInvokerTwo(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, bool value) {
      Microsoft.FSharp.Core.FSharpFunc<object, bool>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, value);
    }
  }

  /// <summary>
  /// Builds a new BoolHandlerInvokerTwo and delegate on every call, just as BoolHandlerFactory
  /// does.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolHandlerFactoryTwo : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<bool>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolHandlerFactoryTwo() {}

    public override Microsoft.FSharp.Control.FSharpHandler<bool> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      return ((Microsoft.FSharp.Control.FSharpHandler<bool>)(new BoolHandlerInvokerTwo(callback).Invoke));
    }
  }

  /// <summary>
  /// Same as the other chkChanged handlers: the flag value is discarded.
  /// </summary>
  [System.Serializable()]
  internal sealed class ChkChangedOnOptionHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;

    public override Microsoft.FSharp.Core.Unit Invoke(bool value) {
      this.@this.chkChanged();
		  return null;;
    }
  }

  /// <summary>
  /// Adds the delegate to eventTarget.Changed; it pairs with BoolChangedUnsubscriberThree.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedSubscriberThree : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedSubscriberThree(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed += eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Removes the delegate from eventTarget.Changed; it needs the instance that was added.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolChangedUnsubscriberThree : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<bool>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolChangedUnsubscriberThree(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget) {
      this.eventTarget = eventTarget;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<bool> eventDelegate) {
      this.eventTarget.Changed -= eventDelegate;
		  return null;;
    }
  }

  /// <summary>
  /// Forwards sender and value to the curried callback through InvokeFast, as BoolHandlerInvoker
  /// does.
  /// </summary>
  [System.Serializable()]
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
  [System.Runtime.CompilerServices.SpecialName()]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  internal sealed class BoolHandlerInvokerThree {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback;

    public BoolHandlerInvokerThree(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, bool value) {
      Microsoft.FSharp.Core.FSharpFunc<object, bool>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, value);
    }
  }

  /// <summary>
  /// Creates a fresh BoolHandlerInvokerThree per call, so handlers made from the same callback are
  /// not equal.
  /// </summary>
  [System.Serializable()]
  internal sealed class BoolHandlerFactoryThree : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<bool>> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal BoolHandlerFactoryThree() {}

    public override Microsoft.FSharp.Control.FSharpHandler<bool> Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> callback) {
      return ((Microsoft.FSharp.Control.FSharpHandler<bool>)(new BoolHandlerInvokerThree(callback).Invoke));
    }
  }

  /// <summary>
  /// Ignores the user argument and calls _loadingVm.Init on every call, so each event that reaches
  /// it initializes the loading view model again.
  /// </summary>
  [System.Serializable()]
  internal sealed class LoadingVmInitializer : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.User, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;

    public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.User user) {
      this.@this._loadingVm.Init();
		  return null;;
    }
  }

  /// <summary>
  /// Passes f straight to GlobalDef.beginInvokeOnMainThread and returns unit once that call
  /// returns. Whether f has run by then depends on that method.
  /// </summary>
  [System.Serializable()]
  internal sealed class MainThreadInvoker : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal MainThreadInvoker() {}

    public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> f) {
      MELSALIN.Model.GlobalDef.beginInvokeOnMainThread(f);
		  return null;
    }
  }

  /// <summary>
  /// Command that ignores its parameter and sends a navigation-push message for the current theme
  /// to messageSink. It returns whatever the sink returns.
  /// </summary>
  [System.Serializable()]
  internal sealed class ThemeDetailNavigator : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
    public MELSALIN.Model.KantanSearchResultVM @this;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ThemeDetailNavigator(MELSALIN.Model.KantanSearchResultVM @this)
    {
        this.@this = @this;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
      // The detail view model is built from _theme at tap time, so it reflects the current theme
      // rather than the one present when the command was created.
      return this.@this.messageSink.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(new MELSALIN.Model.KantanThemeDetailVM(this.@this._theme)));
    }
  }

  [System.Serializable()]
  internal sealed class ConditionCloseHandler : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> {
    public MELSALIN.Model.KantanSearchResultVM @this;
    [System.Diagnostics.DebuggerNonUserCode]
    internal ConditionCloseHandler(MELSALIN.Model.KantanSearchResultVM @this)
    {
        this.@this = @this;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(string cond) {
      // Passes the condition string through to onCondCloseF unchanged, with no null or empty
      // check.
      this.@this.onCondCloseF(cond);
		  return null;;
    }
  }

  /// <summary>
  /// Command that ignores its parameter and sends an overlay message built from the captured
  /// condition view model.
  /// </summary>
  [System.Serializable()]
  internal sealed class OverwrapNavigator : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit> {
    public MELSALIN.Model.KantanSearchResultVM @this;
    public MELSALIN.Model.KantanConditionSearchVM vm;
    [System.Diagnostics.DebuggerNonUserCode]
    internal OverwrapNavigator(MELSALIN.Model.KantanSearchResultVM @this, MELSALIN.Model.KantanConditionSearchVM vm)
    {
        this.@this = @this; this.vm = vm;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(object parameter) {
      // The condition view model is captured when this closure is created, so every open shows
      // that same instance, paired with a new bottom overlay view model.
      return this.@this.messageSink.Invoke(MELSALIN.Model.ViewMessage.NewVMOverwrap(this.vm, new MELSALIN.Model.BottomOverwrapVM()));
    }
  }

  /// <summary>
  /// Two-argument callback, fed an index and a pair of cells, that appends pairs to
  /// _symbolPairList. It never clears the list, so earlier entries stay in place. For example, with
  /// five tuples at indices 0 to 4, only 0, 2 and 4 are added, giving three pair cells.
  /// </summary>
  [System.Serializable()]
  internal sealed class SymbolPairAdder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, System.Tuple<MELSALIN.Model.KantanSymbolSearchCellVM, MELSALIN.Model.KantanSymbolSearchCellVM>, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public MELSALIN.Model.KantanSearchResultVM @this;
    [System.Diagnostics.DebuggerNonUserCode]
    internal SymbolPairAdder(MELSALIN.Model.KantanSearchResultVM @this)
    {
        this.@this = @this;
    }

    /// <summary>
    /// The two-argument Invoke from OptimizedClosures lets callers pass i and t in one call instead
    /// of applying them one at a time.
    /// </summary>
    public override Microsoft.FSharp.Core.Unit Invoke(int i, System.Tuple<MELSALIN.Model.KantanSymbolSearchCellVM, MELSALIN.Model.KantanSymbolSearchCellVM> t) {
      // Odd indices add nothing. With an odd number of pairs, the last one is still added, because
      // its index is even.
      if (i % 2 == 0) {
        // Read on each call, so the list used is whichever one @this holds at that moment.
        System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchPairCellVM> pairList = this.@this._symbolPairList;
				MELSALIN.Model.KantanSymbolSearchCellVM left = t.Item1;
				MELSALIN.Model.KantanSymbolSearchCellVM right = t.Item2;
				((System.Collections.ObjectModel.Collection<MELSALIN.Model.KantanSymbolSearchPairCellVM>)(pairList)).Add(new MELSALIN.Model.KantanSymbolSearchPairCellVM(left, right));
				return null;
      } else {
        return null;
      }
    }
  }

  /// <summary>
  /// Appends each cell to the captured collection in call order. There is no duplicate check, so
  /// the same cell passed twice is added twice.
  /// </summary>
  [System.Serializable()]
  internal sealed class CellAdder : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KantanSymbolSearchCellVM, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal CellAdder(System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells) {
      this.cells = cells;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.KantanSymbolSearchCellVM cell) {
      ((System.Collections.ObjectModel.Collection<MELSALIN.Model.KantanSymbolSearchCellVM>)(this.cells)).Add(cell);
		  return null;;
    }
  }

  /// <summary>
  /// Same behaviour as CellAdder: it appends to the captured collection with no checks.
  /// </summary>
  [System.Serializable()]
  internal sealed class CellAppender2 : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KantanSymbolSearchCellVM, Microsoft.FSharp.Core.Unit> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal CellAppender2(System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells) {
      this.cells = cells;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(MELSALIN.Model.KantanSymbolSearchCellVM cell) {
      ((System.Collections.ObjectModel.Collection<MELSALIN.Model.KantanSymbolSearchCellVM>)(this.cells)).Add(cell);
		  return null;;
    }
  }

  /// <summary>
  /// Projects a cell to its symbol string. A null cell throws NullReferenceException.
  /// </summary>
  [System.Serializable()]
  internal sealed class SymbolSelector : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.KantanSymbolSearchCellVM, string> {
    [System.Diagnostics.DebuggerNonUserCode()]
    internal SymbolSelector() {}

    public override string Invoke(MELSALIN.Model.KantanSymbolSearchCellVM v) {
      return v.symbol;
    }
  }

  /// <summary>
  /// The constraint lets this accept a sequence of any subtype of KantanSymbolSearchCellVM and add
  /// it to a collection of the base type. The cast in Invoke is an upcast, so it always succeeds.
  /// </summary>
  [System.Serializable()]
  internal sealed class GenericCellAdder<TCell> : Microsoft.FSharp.Core.FSharpFunc<TCell, Microsoft.FSharp.Core.Unit> where TCell : MELSALIN.Model.KantanSymbolSearchCellVM {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells;

    [System.Diagnostics.DebuggerNonUserCode()]
    internal GenericCellAdder(System.Collections.ObjectModel.ObservableCollection<MELSALIN.Model.KantanSymbolSearchCellVM> cells) {
      this.cells = cells;
    }

    public override Microsoft.FSharp.Core.Unit Invoke(TCell cell) {
      ((System.Collections.ObjectModel.Collection<MELSALIN.Model.KantanSymbolSearchCellVM>)(this.cells)).Add(((MELSALIN.Model.KantanSymbolSearchCellVM)(cell)));
		  return null;;
    }
  }
  }
}
