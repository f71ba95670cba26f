/*
 * Sends GET requests through RestUtil.startReq and keeps their results in step with view models
 * and observable lists. Requester picks the polling interval, stop check, follow-up query and
 * reply handler from a PollingMode. It keeps at most one running request in _requester, disposing
 * the old one before each start, and remembers the last arguments so StartRequestByLast can replay
 * them. KVVM puts a Requester behind a loading indicator and pull-to-refresh, and turns JSON
 * objects into key/value pairs merged with custom pairs for its KVOwner. KVCompareContainer brings
 * an ObservableCollection of KVOwner up to date from a new list, matching items with
 * KVOwnerComparer, or rewrites matching items in place.
 */
namespace MELSALIN.Model {

  [global::System.Serializable]
  public class Requester {
    internal CommonServices.ILoginMgr _loginMgr;
    /// <summary>
    /// Some while a request returned by startReq is running; dispose disposes it and sets it back
    /// to None (null).
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::System.IDisposable> _requester;
    internal bool _sharedAsp;
    /// <summary>
    /// Set by dispose(true) and cleared by dispose(false); request reads it after startReq to tell
    /// whether dispose(true) ran in the meantime.
    /// </summary>
    internal bool _isDisposed;
    /// <summary>
    /// The arguments of the latest request call, stored before startReq runs; it stays None until
    /// the first request, and then StartRequestByLast does nothing.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::MELSALIN.Model.RestUtil.QueryParam, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>, global::MELSALIN.Model.PollingMode, bool>> _lastReqParam;
    internal string _url;
    internal global::Microsoft.FSharp.Control.FSharpEvent<global::Microsoft.FSharp.Core.Unit> _onRecv;
    /// <summary>
    /// url names the request that Request sends (RequestWithUrl replaces it); requests go out for
    /// the user that the registered login manager holds.
    /// </summary>
    public Requester(string url) {
      // Resolved once here, but request reads CurrentUser on every call, so a change of user takes
      // effect at the next request.
      _loginMgr = global::MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
      _requester = null;
      _sharedAsp = false;
      _isDisposed = false;
      _lastReqParam = null;
      _url = url;
      _onRecv = new global::Microsoft.FSharp.Control.FSharpEvent<global::Microsoft.FSharp.Core.Unit>();
    }
    /// <summary>
    /// Only replaces the url; a request already started keeps the url it was given until the next
    /// request or dispose.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void get_SetURL(string v) {
      _url = v;
    }

    public void StartRequest(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convF, global::MELSALIN.Model.PollingMode repT, bool fromSharedASP) {
      request(prm, convF, repT, fromSharedASP);
    }

    public void StartRequestByLast() {
      // Option.iter runs RequestInvoker with the stored tuple only when a request has been made
      // before; while _lastReqParam is None nothing happens.
      global::Microsoft.FSharp.Core.OptionModule.Iterate<global::System.Tuple<global::MELSALIN.Model.RestUtil.QueryParam, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>, global::MELSALIN.Model.PollingMode, bool>>(new global::Trading.Orders.ListSyncHelpers.RequestInvoker(this), _lastReqParam);
    }

    public global::Microsoft.FSharp.Control.IEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Core.Unit> OnReceive {
      get {
        return _onRecv.Publish;
      }
    }

    public void Dispose() {
      dispose(true);
    }

    /// <summary>
    /// reserved becomes the new _isDisposed, so dispose(true) leaves the Requester marked stopped,
    /// while dispose(false) tears down the running request and clears the mark. With no running
    /// request only the flags change.
    /// </summary>
    internal void dispose(bool reserved) {
      _sharedAsp = false;
      _isDisposed = reserved;
      global::Microsoft.FSharp.Core.FSharpOption<global::System.IDisposable> current = _requester;
      if (!object.ReferenceEquals(current, null)) {
        current.Value.Dispose();
        _requester = null;
      }
    }

    internal void request(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convnF, global::MELSALIN.Model.PollingMode repT, bool fromSharedASP) {
      // Stops any running request before the new one starts and clears a stopped mark left by an
      // earlier dispose(true).
      dispose(false);
      // interval and pollPrm stay None unless an AccUser case below sets them, so other users and
      // other modes pass neither to startReq.
      global::Microsoft.FSharp.Core.FSharpOption<int> interval = null;
      global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, bool> stopCheck;
      global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RestUtil.QueryParam> pollPrm = null;
      bool useWebsync = false;
      bool modeFlag = true;
      global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> handler;
      // Polling settings are only taken for an AccUser; any other user gets a no-op handler and
      // the stop check from AlwaysFalseAlt.
      if (_loginMgr.CurrentUser is User.AccUser) {
        if (repT is global::MELSALIN.Model.PollingMode.URLPolling urlPolling) {
          // Each polling case passes its interval through ClampPollingInterval and gets its own
          // stop-check object bound to this Requester. URLPolling reuses convnF as the handler and
          // sets no follow-up query.
          interval = global::Trading.Orders.ListSyncHelpers.ClampPollingInterval(urlPolling.item);
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AsPReaderA(this);
          handler = convnF;
        }
        else if (repT is global::MELSALIN.Model.PollingMode.QueryParamPolling queryParamPolling) {
          interval = global::Trading.Orders.ListSyncHelpers.ClampPollingInterval(queryParamPolling.item1);
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AsPReaderB(this);
          handler = queryParamPolling.item2;
        }
        else if (repT is global::MELSALIN.Model.PollingMode.QutPolling qutPolling) {
          interval = global::Trading.Orders.ListSyncHelpers.ClampPollingInterval(qutPolling.item1);
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AsPReaderC(this);
          // The second item of QutPolling becomes the follow-up query given to startReq.
          pollPrm = global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RestUtil.QueryParam>.Some(qutPolling.item2);
          handler = qutPolling.item3;
        }
        else if (repT is global::MELSALIN.Model.PollingMode.QutPollingEx qutPollingEx) {
          interval = global::Trading.Orders.ListSyncHelpers.ClampPollingInterval(qutPollingEx.item1);
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AsPReaderD(this);
          pollPrm = global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RestUtil.QueryParam>.Some(qutPollingEx.item2);
          // Same as QutPolling, except that the second ModeFlags value becomes false.
          modeFlag = false;
          handler = qutPollingEx.item3;
        }
        else if (repT is global::MELSALIN.Model.PollingMode.WebsyncPolling websyncPolling) {
          interval = global::Trading.Orders.ListSyncHelpers.ClampPollingInterval(websyncPolling.item1);
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AsPReaderE(this);
          pollPrm = global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RestUtil.QueryParam>.Some(websyncPolling.item2);
          // Only this case sets the websync flag for startReq.
          useWebsync = true;
          handler = websyncPolling.item3;
        }
        else {
          // Any other mode gets no interval, no follow-up query, AlwaysFalse as the stop check and
          // a no-op handler.
          stopCheck = new global::Trading.Orders.ListSyncHelpers.AlwaysFalse();
          handler = new global::Trading.Orders.ListSyncHelpers.NoOpTokenHandler();
        }
      }
      else {
        stopCheck = new global::Trading.Orders.ListSyncHelpers.AlwaysFalseAlt();
        handler = new global::Trading.Orders.ListSyncHelpers.NoOpTokenHandlerCopy();
      }
      // Combines convnF with the chosen handler, so startReq gets both as one curried function
      // from bool and JToken to an async step.
      global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>> onReceive = new global::Trading.Orders.ListSyncHelpers.ReceiveAsyncFactory(this, convnF, handler);
      // modeFlag stays true in every case except QutPollingEx.
      global::MELSALIN.Model.RestUtil.ModeFlags flags = new global::MELSALIN.Model.RestUtil.ModeFlags(fromSharedASP, modeFlag);
      // Saved before startReq, so the tuple is kept even if startReq throws; StartRequestByLast
      // replays these four arguments with whatever _url is set then.
      _lastReqParam = global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::MELSALIN.Model.RestUtil.QueryParam, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>, global::MELSALIN.Model.PollingMode, bool>>.Some(new global::System.Tuple<global::MELSALIN.Model.RestUtil.QueryParam, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit>, global::MELSALIN.Model.PollingMode, bool>(prm, convnF, repT, fromSharedASP));
      // Always a GET to the current _url; the fourth argument is passed as null.
      _requester = global::Microsoft.FSharp.Core.FSharpOption<global::System.IDisposable>.Some(global::MELSALIN.Model.RestUtil.startReq(global::System.Net.Http.HttpMethod.Get, _url, prm, null, pollPrm, stopCheck, interval, onReceive, useWebsync, flags));
      // _isDisposed was cleared at the start, so it is only true here if dispose(true) ran while
      // startReq was executing; the request just started is then disposed and the mark cleared.
      if (_isDisposed) {
        dispose(false);
      }
    }
  }

  [global::System.Serializable]
  public class KVVM : global::MELSALIN.Model.Core.ViewModelBase {
    internal global::MELSALIN.Model.Requester _requester;
    internal global::MELSALIN.Model.ModelCommonUtil.PullToRefVM _ptrVM;
    internal global::MELSALIN.Model.ModelCommonUtil.LoadingVM _loadingVM;
    internal global::MELSALIN.Model.KVOwner _resultObj;
    /// <summary>
    /// Set to 1 near the end of the constructor; every member checks it and calls FailInit, which
    /// throws, while it is still 0, as when a base-class constructor reaches an override such as
    /// Reload or OnDeactivate.
    /// </summary>
    internal int initState;
    /// <summary>
    /// A reply ends the loading indicator and the pull-to-refresh state; pulling to refresh sends
    /// the last request again.
    /// </summary>
    public KVVM(string url) {
      _requester = new global::MELSALIN.Model.Requester(url);
      // Pull-to-refresh goes through KVVMReloader bound to this view model.
      _ptrVM = new global::MELSALIN.Model.ModelCommonUtil.PullToRefVM(new global::Trading.Orders.ListSyncHelpers.KVVMReloader(this));
      _loadingVM = new global::MELSALIN.Model.ModelCommonUtil.LoadingVM();
      _resultObj = new global::MELSALIN.Model.KVOwner();
      initState = 1;
      // Each time the Requester raises OnReceive, ReceiveLoadingAndPointer runs with this view
      // model.
      _requester.OnReceive.AddHandler(new global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit>((sender, args) => new global::Trading.Orders.ListSyncHelpers.ReceiveLoadingAndPointer(this).Invoke(args)));
    }

    /// <summary>
    /// Leaves the url null until RequestWithUrl sets one; Request and Reload use whatever url is
    /// set.
    /// </summary>
    public KVVM() : this(null) {
    }

    public void Request(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convF, global::MELSALIN.Model.PollingMode repT, [global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<bool> fromSharedASP) {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // An omitted fromSharedASP counts as false.
      bool sharedAsp = global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(fromSharedASP, false);
      request(prm, convF, repT, sharedAsp);
    }

    public void RequestWithUrl(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convF, global::MELSALIN.Model.PollingMode repT, string url, [global::Microsoft.FSharp.Core.OptionalArgumentAttribute] global::Microsoft.FSharp.Core.FSharpOption<bool> fromSharedASP) {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      bool sharedAsp = global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(fromSharedASP, false);
      requestWithUrl(prm, convF, repT, url, sharedAsp);
    }

    public global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> Merge(global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> kvs, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> ctmKV) {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // merge takes the custom pairs first, so the two sequences are passed in reverse order.
      return this.merge<string, string>(ctmKV, kvs);
    }

    public void SetKV(global::Newtonsoft.Json.Linq.JObject jo, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> ctmKV) {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // FlattenJson is called with true and an empty prefix; its pairs are merged with ctmKV and
      // the merged sequence is handed to KVOwner.SetKV.
      global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> merged = Merge(global::MELSALIN.Model.RestUtil.FlattenJson(true, "", jo), ctmKV);
      _resultObj.SetKV(merged);
    }

    public virtual void Reload() {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // Replays through the Requester directly, so unlike Request the loading indicator is not
      // started; before any request this does nothing.
      _requester.StartRequestByLast();
    }

    public global::MELSALIN.Model.ModelCommonUtil.PullToRefVM PTRVM {
      get {
        if (initState < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return _ptrVM;
      }
    }

    public global::MELSALIN.Model.ModelCommonUtil.LoadingVM LoadingVM {
      get {
        if (initState < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return _loadingVM;
      }
    }

    public global::MELSALIN.Model.KVOwner ResultObj {
      get {
        if (initState < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return _resultObj;
      }
    }

    public void Stop() {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      // Ends the loading indicator first; dispose(true) then stops the running request and keeps
      // the Requester marked stopped until the next request clears the mark.
      _loadingVM.Receive();
      _requester.dispose(true);
    }

    public override void OnDeactivate() {
      if (initState < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      base.OnDeactivate();
      // A later Request or Reload starts polling again, since request begins with dispose(false).
      _requester.dispose(true);
    }

    internal global::System.Collections.Generic.IEnumerable<global::System.Tuple<TKey, TValue>> merge<TKey, TValue>(global::System.Collections.Generic.IEnumerable<global::System.Tuple<TKey, TValue>> ctmKV, global::System.Collections.Generic.IEnumerable<global::System.Tuple<TKey, TValue>> kvs) {
      // Map.ofSeq keeps the last value of a repeated key, so ctmKV [("a","1"); ("a","2")] gives
      // a=2 here.
      global::Microsoft.FSharp.Collections.FSharpMap<TKey, TValue> custom = global::Microsoft.FSharp.Collections.MapModule.OfSeq<TKey, TValue>(ctmKV);
      // MapAddFolder folds each entry of the kvs map into a state that starts as the custom map;
      // Map.toSeq then yields one pair per key in key order, so keys b, a come out as a, b.
      return global::Microsoft.FSharp.Collections.MapModule.ToSeq<TKey, TValue>(global::Microsoft.FSharp.Collections.MapModule.Fold<TKey, TValue, global::Microsoft.FSharp.Collections.FSharpMap<TKey, TValue>>(new global::Trading.Orders.ListSyncHelpers.MapAddFolder<TKey, TValue>(), global::Microsoft.FSharp.Collections.MapModule.OfSeq<TKey, TValue>(kvs), custom));
    }

    internal void request(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convF, global::MELSALIN.Model.PollingMode repT, bool fromSharedASP) {
      // The loading indicator starts before the request is sent.
      _loadingVM.Start();
      _requester.request(prm, convF, repT, fromSharedASP);
    }

    internal void requestWithUrl(global::MELSALIN.Model.RestUtil.QueryParam prm, global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JToken, global::Microsoft.FSharp.Core.Unit> convF, global::MELSALIN.Model.PollingMode repT, string url, bool fromSharedASP) {
      _loadingVM.Start();
      // Written straight into the Requester, so this url stays for later Request and Reload calls.
      _requester._url = url;
      _requester.request(prm, convF, repT, fromSharedASP);
    }
  }

  [global::System.Serializable]
  public class KVCompareContainer {
    internal global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> _list;
    /// <summary>
    /// Used by Except in ApplyList to decide which items count as the same.
    /// </summary>
    internal global::System.Collections.Generic.IEqualityComparer<global::MELSALIN.Model.KVOwner> _compare;
    /// <summary>
    /// Items of the list are told apart by their KVID value.
    /// </summary>
    public KVCompareContainer(global::System.Collections.ObjectModel.ObservableCollection<global::MELSALIN.Model.KVOwner> list) {
      _list = list;
      _compare = new global::MELSALIN.Model.KVOwnerComparer();
    }

    /// <summary>
    /// Every item of the list whose values equal kvs on each of targetKeys is given the values
    /// that toKVs makes for it; no item is added when none matches.
    /// </summary>
    public void ApplyTarget(global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> kvs, global::System.Func<global::MELSALIN.Model.KVOwner, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>>> toKVs, global::System.Collections.Generic.IEnumerable<string> targetKeys) {
      // Iterates a copy, so changes made to _list while items are updated do not break the loop.
      foreach (global::MELSALIN.Model.KVOwner owner in global::System.Linq.Enumerable.ToList(_list)) {
        // ForAll is true for empty targetKeys, so then every item gets new values.
        if (global::Microsoft.FSharp.Collections.SeqModule.ForAll<string>(new global::Trading.Orders.ListSyncHelpers.KVMatchChecker(owner, kvs), targetKeys)) {
          owner.SetKV(toKVs(owner));
        }
      }
    }

    public void ApplyList(global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.KVOwner> newList, bool merge) {
      if (merge) {
        // Items of _list with no equal in newList under _compare. Made into a list before any
        // removal because Except reads _list lazily, and the collection must not change while it
        // is being read.
        global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.KVOwner> removed = global::Microsoft.FSharp.Collections.SeqModule.ToList<global::MELSALIN.Model.KVOwner>(global::System.Linq.Enumerable.Except<global::MELSALIN.Model.KVOwner>(_list, newList, _compare));
        global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.ListSyncHelpers.KVListRemover(this), removed);
        // Computed after the removals: items of newList with no equal left in _list, with repeats
        // dropped by Except. Example: _list [A,B,C] and newList [B,D] remove A and C, then add D.
        global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.KVOwner> added = global::Microsoft.FSharp.Collections.SeqModule.ToList<global::MELSALIN.Model.KVOwner>(global::System.Linq.Enumerable.Except<global::MELSALIN.Model.KVOwner>(newList, _list, _compare));
        global::Microsoft.FSharp.Collections.SeqModule.Iterate<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.ListSyncHelpers.KVListAdder(this), added);
        try {
          // Each item of newList goes to KVOwnerInserter with its index in newList, counting from
          // 0; in the example (0,B) then (1,D).
          global::Microsoft.FSharp.Collections.ListModule.IterateIndexed<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.ListSyncHelpers.KVOwnerInserter(this), newList);
        }
        catch (global::System.Exception ex) {
          // The failure is logged as LTERR and not rethrown, so the list keeps whatever state it
          // had reached.
          global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, ex.ToString());
        }
      }
      else {
        // Without merge nothing is removed or compared; each item of newList goes through
        // KVListAppender in order.
        global::Microsoft.FSharp.Collections.ListModule.Iterate<global::MELSALIN.Model.KVOwner>(new global::Trading.Orders.ListSyncHelpers.KVListAppender(this), newList);
      }
      // Clear on an empty ObservableCollection still raises a Reset CollectionChanged
      // notification, so bound views are told to refresh even when the result is empty.
      if (_list.Count == 0) {
        _list.Clear();
      }
    }
  }
}
