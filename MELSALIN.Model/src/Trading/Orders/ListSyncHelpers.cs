/*
 * Wraps small operations in F# function objects so that F# collection, option and async helpers
 * can call them. Each object captures a Requester, KVVM, KVCompareContainer, ListKVVM, owner or
 * JSON value and forwards its argument to a member of that object. The Requester group unpacks
 * request arguments and builds delayed receive steps. On the first receive, a step runs one
 * converter, sets the shared _sharedAsp flag and triggers _onRecv. The KVCompareContainer group
 * adds, removes and reorders KVOwner entries in an observable list. The ListKVVM group builds
 * owners, joins id values into keys and writes incoming key-value pairs into existing owners that
 * match on target keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;

namespace Trading.Orders
{
  internal static partial class ListSyncHelpers
  {
    /// <summary>
    /// Reads the configured polling interval and raises it to at least trgIntv. Returns None (null)
    /// when no interval is configured, so callers can tell "unset" apart from a clamped value.
    /// Example: configured 200 with trgIntv 500 gives Some 500; configured 1000 with trgIntv 500
    /// gives Some 1000.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpOption<int> ClampPollingInterval(int trgIntv)
    {
      FSharpOption<int> intvO = MELSALIN.Model.ModelCommonUtil.pollingInterval();
      // An F# None option is represented as null, so this null check is the Some/None test.
      if(intvO != null)
      {
        FSharpOption<int> strIntvO = intvO;
        int intv = strIntvO.Value;
        // This is a lower bound only; there is no upper limit, so any configured value above
        // trgIntv passes through unchanged.
        int intv1 = intv < trgIntv ? trgIntv : intv;
        return FSharpOption<int>.Some(intv1);
      }
      // Returning null here is the F# None, not a zero interval.
      return null;
    }
    /// <summary>
    /// Lets a request be passed around as one function taking a tuple. Invoke unpacks the four
    /// items (query, converter, polling mode, wait flag) and passes them in that order to request
    /// on the captured Requester. It returns null, which is how Unit is represented.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RequestInvoker : FSharpFunc<Tuple<RestUtil.QueryParam, FSharpFunc<JToken, Unit>, PollingMode, bool>, Unit>
    {
      internal RequestInvoker(Requester @this)
      {
        this.@this = @this;
      }
      /// <summary>
      /// The Requester every call is forwarded to; set once by the constructor.
      /// </summary>
      public Requester @this;
      public override Unit Invoke(Tuple<RestUtil.QueryParam, FSharpFunc<JToken, Unit>, PollingMode, bool> tupledArg)
      {
        RestUtil.QueryParam q = tupledArg.Item1;
        FSharpFunc<JToken, Unit> convF = tupledArg.Item2;
        PollingMode rept = tupledArg.Item3;
        bool waitOnRecv = tupledArg.Item4;
        this.@this.request(q, convF, rept, waitOnRecv);
        return null;
      }
    }
    /// <summary>
    /// Constant predicate that ignores its Unit argument and returns false. It fits any slot that
    /// needs a Unit -&gt; bool callback whose condition is not to hold.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlwaysFalse : FSharpFunc<Unit, bool>
    {
      internal AlwaysFalse() {}
      public override bool Invoke(Unit unitVar0)
      {
        return false;
      }
    }
    /// <summary>
    /// Converter that accepts a JToken and does nothing with it. Callers use it where a token
    /// handler is required but the data needs no processing.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NoOpTokenHandler : FSharpFunc<JToken, Unit>
    {
      internal NoOpTokenHandler() {}
      public override Unit Invoke(JToken x)
      {
        return null;
      }
    }
    /// <summary>
    /// Reads the captured Requester's _sharedAsp each time it is invoked rather than copying it at
    /// construction. The answer therefore follows the flag after ReceiveAsyncStep sets it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AsPReaderA : FSharpFunc<Unit, bool>
    {
      internal AsPReaderA(Requester @this)
      {
        this.@this = @this;
      }
      /// <summary>
      /// Held by reference so that later changes to _sharedAsp on this Requester are seen by
      /// Invoke.
      /// </summary>
      public Requester @this;
      public override bool Invoke(Unit unitVar0)
      {
        return this.@this._sharedAsp;
      }
    }
    /// <summary>
    /// Same live read of _sharedAsp as AsPReaderA, on its own captured Requester.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AsPReaderB : FSharpFunc<Unit, bool>
    {
      internal AsPReaderB(Requester @this)
      {
        this.@this = @this;
      }
      public Requester @this;
      public override bool Invoke(Unit unitVar0)
      {
        return this.@this._sharedAsp;
      }
    }
    /// <summary>
    /// Same live read of _sharedAsp as AsPReaderA; the value can change between calls once a
    /// receive step has run.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AsPReaderC : FSharpFunc<Unit, bool>
    {
      internal AsPReaderC(Requester @this)
      {
        this.@this = @this;
      }
      public Requester @this;
      public override bool Invoke(Unit unitVar0)
      {
        return this.@this._sharedAsp;
      }
    }
    /// <summary>
    /// Same live read of _sharedAsp as AsPReaderA, returned unchanged.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AsPReaderD : FSharpFunc<Unit, bool>
    {
      internal AsPReaderD(Requester @this)
      {
        this.@this = @this;
      }
      public Requester @this;
      public override bool Invoke(Unit unitVar0)
      {
        return this.@this._sharedAsp;
      }
    }
    /// <summary>
    /// Same live read of _sharedAsp as AsPReaderA; no state of its own beyond the Requester
    /// reference.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AsPReaderE : FSharpFunc<Unit, bool>
    {
      internal AsPReaderE(Requester @this)
      {
        this.@this = @this;
      }
      public Requester @this;
      public override bool Invoke(Unit unitVar0)
      {
        return this.@this._sharedAsp;
      }
    }
    /// <summary>
    /// Returns false for every call, like AlwaysFalse.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlwaysFalseAlt : FSharpFunc<Unit, bool>
    {
      internal AlwaysFalseAlt() {}
      public override bool Invoke(Unit unitVar0)
      {
        return false;
      }
    }
    /// <summary>
    /// Discards its token and returns Unit, like NoOpTokenHandler.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NoOpTokenHandlerCopy : FSharpFunc<JToken, Unit>
    {
      internal NoOpTokenHandlerCopy() {}
      public override Unit Invoke(JToken x)
      {
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class ReceiveAsyncStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Holds the state for one receive: the Requester whose flag and event are touched, the two
      /// converters, the asP value chosen by ReceiveAsyncFactory, and the received token x.
      /// </summary>
      public Requester @this;
      public FSharpFunc<JToken, Unit> convnF;
      public FSharpFunc<JToken, Unit> convpF;
      public bool ReceivedFlag;
      public JToken x;

      internal ReceiveAsyncStep(Requester @this, FSharpFunc<JToken, Unit> convnF, FSharpFunc<JToken, Unit> convpF, bool ReceivedFlag, JToken x)
      {
          this.@this = @this;
          this.convnF = convnF;
          this.convpF = convpF;
          this.ReceivedFlag = ReceivedFlag;
          this.x = x;
      }
      /// <summary>
      /// Runs when the delayed async built by ReceiveAsyncFactory is started, not when it is built.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        {
          // A true flag means a receive has already been handled, so only convpF processes the
          // token and no event fires. A false flag runs convnF and marks the Requester as
          // received.
          if(ReceivedFlag)
          {
            convpF.Invoke(x);
            // Returns an already finished async, because all the work above happens synchronously
            // inside the delayed body.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else
          {
            // Converts the token before the flag and event change, so an exception here leaves
            // _sharedAsp untouched and _onRecv unfired.
            convnF.Invoke(x);
            // The flag is set before Trigger, so _onRecv handlers and any AsPReader invoked from
            // them already see true.
            this.@this._sharedAsp = true;
            this.@this._onRecv.Trigger(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
      }
    }
    /// <summary>
    /// Factory for receive steps. Invoke takes the asP flag and a token and wraps a
    /// ReceiveAsyncStep in Delay, so nothing runs until the async is started. The branch is fixed
    /// by the asP passed in at build time, not by the value _sharedAsp has when the async executes.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReceiveAsyncFactory : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
    {
      internal ReceiveAsyncFactory(Requester @this, FSharpFunc<JToken, Unit> convnF, FSharpFunc<JToken, Unit> convpF)
      {
        this.@this = @this;
        this.convnF = convnF;
        this.convpF = convpF;
      }
      public Requester @this;
      /// <summary>
      /// Converter for the first receive, used when asP is false.
      /// </summary>
      public FSharpFunc<JToken, Unit> convnF;
      /// <summary>
      /// Converter for later receives, used when asP is true.
      /// </summary>
      public FSharpFunc<JToken, Unit> convpF;
      public override FSharpAsync<Unit> Invoke(bool asP, JToken x)
      {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ListSyncHelpers.ReceiveAsyncStep(this.@this, convnF, convpF, asP, x));
      }
    }
    /// <summary>
    /// Turns the captured KVVM's Reload into a Unit -&gt; Unit callback, so a reload can be passed
    /// to event or timer helpers.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVVMReloader : FSharpFunc<Unit, Unit>
    {
      internal KVVMReloader(
        KVVM objectArg)
      {
        this.objectArg = objectArg;
      }
      public KVVM objectArg;
      public override Unit Invoke(Unit unitVar)
      {
        this.objectArg.Reload();
        return null;
      }
    }
    /// <summary>
    /// Calls Receive on the KVVM's loading view model first and then on its pointer view model; the
    /// Unit argument is ignored. If the first call throws, the second does not run.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReceiveLoadingAndPointer : FSharpFunc<Unit, Unit>
    {
      internal ReceiveLoadingAndPointer(KVVM @this)
      {
        this.@this = @this;
      }
      public KVVM @this;
      public override Unit Invoke(Unit _arg1)
      {
        this.@this._loadingVM.Receive();
        this.@this._ptrVM.Receive();
        return null;
      }
    }
    /// <summary>
    /// Fold step that adds each key and value to an immutable F# map and returns the new map. Add
    /// replaces an existing key, so folding (a,1) then (a,2) yields a map with a→2.
    /// </summary>
    [global::System.Serializable]
    internal sealed class MapAddFolder<TKey, TValue> : OptimizedClosures.FSharpFunc<FSharpMap<TKey, TValue>, TKey, TValue, FSharpMap<TKey, TValue>>
    {
      internal MapAddFolder() {}
      public override FSharpMap<TKey, TValue> Invoke(FSharpMap<TKey, TValue> acc, TKey k, TValue v)
      {
        return acc.Add(k, v);
      }
    }
    /// <summary>
    /// Removes x from the container's list with Collection.Remove. That method finds the item by
    /// default equality, not by the container's _compare. If x is not present, the list is
    /// unchanged and the false result is discarded.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVListRemover : FSharpFunc<KVOwner, Unit>
    {
      internal KVListRemover(KVCompareContainer @this)
      {
        this.@this = @this;
      }
      public KVCompareContainer @this;
      public override Unit Invoke(KVOwner x)
      {
        bool removed = ((Collection<KVOwner>)(object)this.@this._list).Remove(x);
        return null;
      }
    }
    /// <summary>
    /// Appends x at the end of the container's list. Nothing checks whether an equal owner is
    /// already present.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVListAdder : FSharpFunc<KVOwner, Unit>
    {
      internal KVListAdder(KVCompareContainer @this)
      {
        this.@this = @this;
      }
      public KVCompareContainer @this;
      public override Unit Invoke(KVOwner x)
      {
        ((Collection<KVOwner>)(object)this.@this._list).Add(x);
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerReorderer : FSharpFunc<int, Unit>
    {
      /// <summary>
      /// Target position and incoming owner for one reorder; Invoke supplies the index where the
      /// matching existing entry currently sits.
      /// </summary>
      public KVCompareContainer @this;
      public int newIndex;
      public KVOwner x;

      internal KVOwnerReorderer(KVCompareContainer @this, int newIndex, KVOwner x)
      {
          this.@this = @this;
          this.newIndex = newIndex;
          this.x = x;
      }
      /// <summary>
      /// Copies x's key-values onto the existing entry at oldIndex, then moves that entry to
      /// newIndex if it is elsewhere. Example: a match at 3 with newIndex 1 updates entry 3, then
      /// Move places it at 1 and shifts the old entries 1 and 2 down by one.
      /// </summary>
      public override Unit Invoke(int oldIndex)
      {
        {
          // Only the existing object is updated; x itself is not put into the list. The entry's
          // identity is kept and only its values change.
          this.@this._list[oldIndex].SetKV(MapModule.ToSeq<string, string>(x.KeyValues.map));
          if(oldIndex != newIndex)
          {
            // ObservableCollection.Move needs both indexes to lie within the list; a newIndex past
            // the end throws ArgumentOutOfRangeException.
            this.@this._list.Move(oldIndex, newIndex);
            return null;
          }
          else
          {
            return null;
          }
        }
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerMatcher : FSharpFunc<KVOwner, bool>
    {
      /// <summary>
      /// Predicate that finds the list entry corresponding to x through the container's _compare
      /// rather than by reference. An owner built fresh from new data can therefore locate its
      /// older counterpart.
      /// </summary>
      public KVCompareContainer @this;
      public KVOwner x;

      internal KVOwnerMatcher(KVCompareContainer @this, KVOwner x)
      {
          this.@this = @this;
          this.x = x;
      }
      public override bool Invoke(KVOwner y)
      {
        return this.@this._compare.Equals(y, x);
      }
    }
    /// <summary>
    /// Puts an existing counterpart of x at newIndex. TryFindIndex locates the first entry that
    /// _compare equates with x, and KVOwnerReorderer updates and moves it. When no entry matches,
    /// the option is None, so nothing is added or moved.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVOwnerInserter : OptimizedClosures.FSharpFunc<int, KVOwner, Unit>
    {
      internal KVOwnerInserter(KVCompareContainer @this)
      {
        this.@this = @this;
      }
      public KVCompareContainer @this;
      public override Unit Invoke(int newIndex, KVOwner x)
      {
        {
          ListSyncHelpers.KVOwnerReorderer y = new ListSyncHelpers.KVOwnerReorderer(this.@this, newIndex, x);
          ObservableCollection<KVOwner> ys = (ObservableCollection<KVOwner>)(object)this.@this._list;
          // The search is finished before the reorder runs, so the Move does not disturb an
          // enumeration in progress.
          OptionModule.Iterate<int>(y, SeqModule.TryFindIndex<KVOwner>(new ListSyncHelpers.KVOwnerMatcher(this.@this, x), ys));
          return null;
        }
      }
    }
    /// <summary>
    /// Appends x to the end of the list, with the same effect as KVListAdder and likewise no
    /// duplicate check.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVListAppender : FSharpFunc<KVOwner, Unit>
    {
      internal KVListAppender(KVCompareContainer @this)
      {
        this.@this = @this;
      }
      public KVCompareContainer @this;
      public override Unit Invoke(KVOwner x)
      {
        ((Collection<KVOwner>)(object)this.@this._list).Add(x);
        return null;
      }
    }
    /// <summary>
    /// Ignores both the key and its values and returns a new empty observable list. Mapping it over
    /// a keyed collection gives one separate empty list per key.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObservableOwnerFactory : OptimizedClosures.FSharpFunc<string, IEnumerable<string>, ObservableCollection<KVOwner>>
    {
      internal ObservableOwnerFactory() {}
      public override ObservableCollection<KVOwner> Invoke(string k, IEnumerable<string> v)
      {
        return new ObservableCollection<KVOwner> {};
      }
    }
    /// <summary>
    /// Wraps the result list stored under k in a KVCompareContainer. The values argument is
    /// ignored; only the key selects the list, which must already be present in _resultLists.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ContainerFromResultLists : OptimizedClosures.FSharpFunc<string, IEnumerable<string>, KVCompareContainer>
    {
      internal ContainerFromResultLists(ListKVVM @this)
      {
        this.@this = @this;
      }
      public ListKVVM @this;
      public override KVCompareContainer Invoke(string k, IEnumerable<string> v)
      {
        return new KVCompareContainer(this.@this._resultLists[k]);
      }
    }
    /// <summary>
    /// Accepts every key and value, for a filter that keeps all entries.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlwaysTrueKeyPredicate : OptimizedClosures.FSharpFunc<string, IEnumerable<string>, bool>
    {
      internal AlwaysTrueKeyPredicate() {}
      public override bool Invoke(string k, IEnumerable<string> v)
      {
        return true;
      }
    }
    /// <summary>
    /// Returns a new empty observable list for each key, like ObservableOwnerFactory.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ObservableOwnerFactoryAlt : OptimizedClosures.FSharpFunc<string, IEnumerable<string>, ObservableCollection<KVOwner>>
    {
      internal ObservableOwnerFactoryAlt() {}
      public override ObservableCollection<KVOwner> Invoke(string k, IEnumerable<string> v)
      {
        return new ObservableCollection<KVOwner> {};
      }
    }
    /// <summary>
    /// Wraps the result list stored under k in a KVCompareContainer, like ContainerFromResultLists;
    /// only the key is used.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ContainerFromResultListsAlt : OptimizedClosures.FSharpFunc<string, IEnumerable<string>, KVCompareContainer>
    {
      internal ContainerFromResultListsAlt(ListKVVM @this)
      {
        this.@this = @this;
      }
      public ListKVVM @this;
      public override KVCompareContainer Invoke(string k, IEnumerable<string> v)
      {
        return new KVCompareContainer(this.@this._resultLists[k]);
      }
    }
    /// <summary>
    /// Fold step that builds a composite key from a JSON object. Each step appends "@" and the
    /// string form of jo[elem] to acc. Example: acc "A" folded over keys x then y, with x=1 and
    /// y=2, gives "A@1@2". A missing key, or a key holding an object or array, throws and names the
    /// key.
    /// </summary>
    [global::System.Serializable]
    internal sealed class JObjectValueJoiner : OptimizedClosures.FSharpFunc<string, string, string>
    {
      internal JObjectValueJoiner(
        JObject jo)
      {
        this.jo = jo;
      }
      public JObject jo;
      public override string Invoke(string acc, string elem)
      {
        {
          JToken token = this.jo[elem];
          // A missing property gives null and an object or array is not a JValue, so both fall
          // through to the exception.
          if(token as JValue != null)
          {
            return string.Concat(acc, "@", ((object)this.jo[elem]).ToString());
          }
          throw new Exception(string.Concat("there is no value for ", elem));
        }
      }
    }
    /// <summary>
    /// Matches a pair whose key equals elem by exact, case-sensitive ordinal comparison; the pair's
    /// value is ignored.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TupleKeyMatcher : FSharpFunc<Tuple<string, string>, bool>
    {
      internal TupleKeyMatcher(
        string elem)
      {
        this.elem = elem;
      }
      public string elem;
      public override bool Invoke(Tuple<string, string> tupledArg)
      {
        string k = tupledArg.Item1;
        string v = tupledArg.Item2;
        return string.Equals(k, elem);
      }
    }
    /// <summary>
    /// The same "@"-joining fold as JObjectValueJoiner, but over key-value pairs. It appends the
    /// value of the first pair whose key equals elem. With duplicate keys only the first counts,
    /// and a missing key throws.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TupleValueJoiner : OptimizedClosures.FSharpFunc<string, string, string>
    {
      internal TupleValueJoiner(
        IEnumerable<Tuple<string, string>> jo)
      {
        this.jo = jo;
      }
      public IEnumerable<Tuple<string, string>> jo;
      public override string Invoke(string acc, string elem)
      {
        {
          // TryFind scans jo from the start for every elem, so the cost grows with both the key
          // count and the pair count.
          FSharpOption<Tuple<string, string>> ops = SeqModule.TryFind<Tuple<string, string>>(new ListSyncHelpers.TupleKeyMatcher(elem), this.jo);
          if(ops != null)
          {
            FSharpOption<Tuple<string, string>> opss = ops;
            Tuple<string, string> found = opss.Value;
            return string.Concat(acc, "@", found.Item2);
          }
          else
          {
            throw new Exception(string.Concat("there is no value for ", elem));
          }
        }
      }
    }
    /// <summary>
    /// Calls SetCommand on the captured owner, turning it into a one-argument function over
    /// ICommand.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVOwnerCommandSetter : FSharpFunc<ICommand, Unit>
    {
      internal KVOwnerCommandSetter(
        KVOwner kvOwner)
      {
        this.kvOwner = kvOwner;
      }
      public KVOwner kvOwner;
      public override Unit Invoke(ICommand cmd)
      {
        this.kvOwner.SetCommand(cmd);
        return null;
      }
    }
    /// <summary>
    /// Builds one KVOwner from a JSON object and its pairs by calling makeKVOwner. The list key,
    /// optional custom-pair function and command map passed to makeKVOwner are the ones captured at
    /// construction. The type constraints make the casts in Invoke upcasts, so they only pass
    /// values through.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVOwnerFactory<TJson, TKVs> : FSharpFunc<Tuple<TJson, TKVs>, KVOwner> where TJson : JObject where TKVs : IEnumerable<Tuple<string, string>>
    {
      internal KVOwnerFactory(ListKVVM @this, string key, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt, FSharpMap<string, ICommand> key2Cmd)
      {
        this.@this = @this;
        this.key = key;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.key2Cmd = key2Cmd;
      }
      public ListKVVM @this;
      public string key;
      public FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt;
      public FSharpMap<string, ICommand> key2Cmd;
      public override KVOwner Invoke(Tuple<TJson, TKVs> tupledArg)
      {
        TJson json = tupledArg.Item1;
        TKVs kvsArg = tupledArg.Item2;
        JObject jo = (JObject)(object)json;
        IEnumerable<Tuple<string, string>> v = (IEnumerable<Tuple<string, string>>)(object)kvsArg;
        return this.@this.makeKVOwner(this.key, jo, v, this.key2ctmKVFOpt, this.key2Cmd);
      }
    }
    /// <summary>
    /// Applies one keyed list. Invoke unpacks the list key and its (JSON, pairs) items and calls
    /// applyList with the captured custom-pair function, command map and merge flag. Iterating it
    /// over a keyed collection applies every list with the same settings.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ListApplier : FSharpFunc<Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>, Unit>
    {
      internal ListApplier(ListKVVM @this, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt, FSharpMap<string, ICommand> key2Cmd, bool merge)
      {
        this.@this = @this;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.key2Cmd = key2Cmd;
        this.merge = merge;
      }
      public ListKVVM @this;
      public FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt;
      public FSharpMap<string, ICommand> key2Cmd;
      public bool merge;
      public override Unit Invoke(Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>> tupledArg)
      {
        string listKey = tupledArg.Item1;
        IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>> jsonIDKVss = tupledArg.Item2;
        this.@this.applyList<JObject, IEnumerable<Tuple<string, string>>>(listKey, jsonIDKVss, this.key2ctmKVFOpt, this.key2Cmd, this.merge);
        return null;
      }
    }
    /// <summary>
    /// Returns the id pair that getID computes from an item's index, key and JSON object.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdTupleSelector : FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>>
    {
      internal IdTupleSelector(ListKVVM @this)
      {
        this.@this = @this;
      }
      public ListKVVM @this;
      public override Tuple<string, string> Invoke(Tuple<int, string, JObject> tupledArg)
      {
        int index = tupledArg.Item1;
        string jKey = tupledArg.Item2;
        JObject j = tupledArg.Item3;
        return this.@this.getID(index, jKey, j);
      }
    }
    /// <summary>
    /// Projects a (key, values) pair to its key alone, dropping the values.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FirstItemSelector : FSharpFunc<Tuple<string, IEnumerable<string>>, string>
    {
      internal FirstItemSelector() {}
      public override string Invoke(Tuple<string, IEnumerable<string>> tupledArg)
      {
        string key = tupledArg.Item1;
        return key;
      }
    }
    /// <summary>
    /// Returns getID's id pair for an index, key and JSON object, like IdTupleSelector.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdTupleSelectorAlt : FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>>
    {
      internal IdTupleSelectorAlt(ListKVVM @this)
      {
        this.@this = @this;
      }
      public ListKVVM @this;
      public override Tuple<string, string> Invoke(Tuple<int, string, JObject> tupledArg)
      {
        int index = tupledArg.Item1;
        string jKey = tupledArg.Item2;
        JObject j = tupledArg.Item3;
        return this.@this.getID(index, jKey, j);
      }
    }
    /// <summary>
    /// Like ListApplier, but passes None (null) as the custom-pair function to applyList. Only the
    /// command map and merge flag carry over from construction.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ListApplierNoOptions : FSharpFunc<Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>, Unit>
    {
      internal ListApplierNoOptions(ListKVVM @this, FSharpMap<string, ICommand> key2Cmd, bool merge)
      {
        this.@this = @this;
        this.key2Cmd = key2Cmd;
        this.merge = merge;
      }
      public ListKVVM @this;
      public FSharpMap<string, ICommand> key2Cmd;
      public bool merge;
      public override Unit Invoke(Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>> tupledArg)
      {
        string listKey = tupledArg.Item1;
        IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>> jsonIDKVss = tupledArg.Item2;
        this.@this.applyList<JObject, IEnumerable<Tuple<string, string>>>(listKey, jsonIDKVss, null, this.key2Cmd, this.merge);
        return null;
      }
    }
    /// <summary>
    /// Turns a bare list of pairs into a (JSON, pairs) item that has no JSON object. The id pair
    /// from GetIDFromKVs for this index and key is appended after the existing pairs. Example:
    /// index 2 with [(a,1)] gives (null, [(a,1), id]).
    /// </summary>
    [global::System.Serializable]
    internal sealed class IndexedTupleAppender : OptimizedClosures.FSharpFunc<int, IEnumerable<Tuple<string, string>>, Tuple<JObject, IEnumerable<Tuple<string, string>>>>
    {
      internal IndexedTupleAppender(ListKVVM @this, string key)
      {
        this.@this = @this;
        this.key = key;
      }
      public ListKVVM @this;
      public string key;
      public override Tuple<JObject, IEnumerable<Tuple<string, string>>> Invoke(int index, IEnumerable<Tuple<string, string>> arr)
      {
        Tuple<string, string> id = this.@this.GetIDFromKVs(index, this.key, arr);
        // Append creates a new sequence with the input pairs first and the id last, and leaves arr
        // itself unchanged.
        IEnumerable<Tuple<string, string>> m = SeqModule.Append<Tuple<string, string>>(arr, (IEnumerable<Tuple<string, string>>)FSharpList<Tuple<string, string>>.Cons(id, FSharpList<Tuple<string, string>>.Empty));
        // The JSON slot is null, so consumers of this tuple must not dereference Item1.
        JObject noJson = null;
        return new Tuple<JObject, IEnumerable<Tuple<string, string>>>(noJson, m);
      }
    }
    /// <summary>
    /// Matches a pair whose key equals x exactly; the value is ignored.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KeyEqualityMatcher : FSharpFunc<Tuple<string, string>, bool>
    {
      internal KeyEqualityMatcher(
        string x)
      {
        this.x = x;
      }
      public string x;
      public override bool Invoke(Tuple<string, string> tupledArg)
      {
        string k = tupledArg.Item1;
        string v = tupledArg.Item2;
        return string.Equals(this.x, k);
      }
    }
    /// <summary>
    /// Tests one key: the result is true only when the owner's map contains x and the first pair in
    /// kvs with key x has an equal value. A key missing on either side gives false. Example: owner
    /// {id:7} with kvs [(id,7)] gives true; with kvs [(id,8)] or [] it gives false.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVMatchChecker : FSharpFunc<string, bool>
    {
      internal KVMatchChecker(
        KVOwner kvOwner,
        IEnumerable<Tuple<string, string>> kvs)
      {
        this.kvOwner = kvOwner;
        this.kvs = kvs;
      }
      public KVOwner kvOwner;
      public IEnumerable<Tuple<string, string>> kvs;
      public override bool Invoke(string x)
      {
        FSharpOption<string> ys = this.kvOwner.KeyValues.map.TryFind(x);
        FSharpOption<Tuple<string, string>> xys = SeqModule.TryFind<Tuple<string, string>>(new ListSyncHelpers.KeyEqualityMatcher(x), this.kvs);
        if(ys != null)
        {
          FSharpOption<string> ysome = ys;
          if(xys != null)
          {
            FSharpOption<Tuple<string, string>> xysome = xys;
            Tuple<string, string> found = xysome.Value;
            string item = found.Item2;
            string str = ysome.Value;
            // The values are compared ordinally and case-sensitively, so "7" and "07" differ.
            return string.Equals(str, item);
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerMerger<TKVs> : FSharpFunc<KVOwner, Unit> where TKVs : IEnumerable<Tuple<string, string>>
    {
      /// <summary>
      /// Writes new pairs into one existing owner. Without a custom-pair function, kvs is set as
      /// given. With one, the function receives the list key, the owner and the JSON object, and
      /// its result is combined with kvs through the ListKVVM's Merge before SetKV.
      /// </summary>
      internal KVOwnerMerger(ListKVVM @this, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> key2ctmKVFOpt, JObject jo, IEnumerable<Tuple<string, string>> kvs)
      {
        this.@this = @this;
        this.listKey = listKey;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.jo = jo;
        this.kvs = kvs;
      }
      public ListKVVM @this;
      public string listKey;
      public FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> key2ctmKVFOpt;
      public JObject jo;
      public IEnumerable<Tuple<string, string>> kvs;
      public override Unit Invoke(KVOwner owner)
      {
        KVOwner target = owner;
        FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> key2ctmKVF = this.key2ctmKVFOpt;
        IEnumerable<Tuple<string, string>> kvs;
        if(key2ctmKVF != null)
        {
          FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> ctmKVFO = key2ctmKVF;
          FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs> ctmKVF = ctmKVFO.Value;
          // The ListKVVM is reached through its self reference and CheckThis, which throws if that
          // reference is used before the ListKVVM has finished initializing.
          IEnumerable<Tuple<string, string>> kvs1 = LanguagePrimitives.IntrinsicFunctions.CheckThis<ListKVVM>(this.@this.@this.contents).Merge(this.kvs, (IEnumerable<Tuple<string, string>>)(object)ctmKVF.Invoke(new Tuple<string, KVOwner, JObject>(this.listKey, owner, this.jo)));
          kvs = kvs1;
        }
        else
        {
          kvs = this.kvs;
        }
        target.SetKV(kvs);
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerEqualityFilter : FSharpFunc<KVOwner, bool>
    {
      /// <summary>
      /// Keeps the owners that ListKVVM.equals judges to match the incoming pairs on the target
      /// keys.
      /// </summary>
      public ListKVVM @this;
      public IEnumerable<string> targetKeys;
      public IEnumerable<Tuple<string, string>> kvs;

      internal KVOwnerEqualityFilter(ListKVVM @this, IEnumerable<string> targetKeys, IEnumerable<Tuple<string, string>> kvs)
      {
          this.@this = @this;
          this.targetKeys = targetKeys;
          this.kvs = kvs;
      }
      public override bool Invoke(KVOwner owner)
      {
        return this.@this.equals(owner, this.kvs, this.targetKeys);
      }
    }
    /// <summary>
    /// Handles one incoming (JSON, pairs) item by updating every owner in the result list under
    /// listKey that matches on the target keys. All matches are updated, not just the first, and no
    /// owner is added when none matches.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ListKeyIterator<TKVs> : FSharpFunc<Tuple<JObject, IEnumerable<Tuple<string, string>>>, Unit> where TKVs : IEnumerable<Tuple<string, string>>
    {
      internal ListKeyIterator(ListKVVM @this, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
      {
        this.@this = @this;
        this.listKey = listKey;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.targetKeys = targetKeys;
      }
      public ListKVVM @this;
      public string listKey;
      public FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, TKVs>> key2ctmKVFOpt;
      public IEnumerable<string> targetKeys;
      public override Unit Invoke(Tuple<JObject, IEnumerable<Tuple<string, string>>> tupledArg)
      {
        JObject jObject = tupledArg.Item1;
        IEnumerable<Tuple<string, string>> kvs = tupledArg.Item2;
        ListSyncHelpers.KVOwnerMerger<TKVs> y = new ListSyncHelpers.KVOwnerMerger<TKVs>(this.@this, this.listKey, this.key2ctmKVFOpt, jObject, kvs);
        // The list must already be stored under listKey in _resultLists.
        ObservableCollection<KVOwner> ys = this.@this._resultLists[this.listKey];
        // Filter is lazy, so each owner is tested and then updated in a single pass. SetKV changes
        // owners, not the list, which keeps that enumeration valid.
        SeqModule.Iterate<KVOwner>(y, SeqModule.Filter<KVOwner>(new ListSyncHelpers.KVOwnerEqualityFilter(this.@this, this.targetKeys, kvs), (IEnumerable<KVOwner>)ys));
        return null;
      }
    }
    /// <summary>
    /// Returns a fixed id pair under the key "_KVID" and ignores the index, key and JSON object it
    /// receives.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVIdTupleProvider : FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>>
    {
      internal KVIdTupleProvider() {}
      public override Tuple<string, string> Invoke(Tuple<int, string, JObject> tupledArg)
      {
        int index = tupledArg.Item1;
        string jKey = tupledArg.Item2;
        JObject j = tupledArg.Item3;
        string idKey = "_KVID";
        string idValue = "";
        return new Tuple<string, string>(idKey, idValue);
      }
    }
    /// <summary>
    /// Returns getID's id pair for an index, key and JSON object, like IdTupleSelector.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdTupleSelectorThird : FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>>
    {
      internal IdTupleSelectorThird(ListKVVM @this)
      {
        this.@this = @this;
      }
      public ListKVVM @this;
      public override Tuple<string, string> Invoke(Tuple<int, string, JObject> tupledArg)
      {
        int index = tupledArg.Item1;
        string jKey = tupledArg.Item2;
        JObject j = tupledArg.Item3;
        return this.@this.getID(index, jKey, j);
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerMergerAlt<TKVs> : FSharpFunc<KVOwner, Unit> where TKVs : IEnumerable<Tuple<string, string>>
    {
      /// <summary>
      /// Same update as KVOwnerMerger for items that have no JSON. Here the custom-pair function
      /// receives the list key, the owner and the incoming pairs themselves.
      /// </summary>
      internal KVOwnerMergerAlt(ListKVVM @this, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> key2ctmKVFOpt, IEnumerable<Tuple<string, string>> kvs)
      {
        this.@this = @this;
        this.listKey = listKey;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.kvs = kvs;
      }
      public ListKVVM @this;
      public string listKey;
      public FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> key2ctmKVFOpt;
      public IEnumerable<Tuple<string, string>> kvs;
      public override Unit Invoke(KVOwner owner)
      {
        KVOwner target = owner;
        FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> key2ctmKVF = this.key2ctmKVFOpt;
        IEnumerable<Tuple<string, string>> kvs;
        if(key2ctmKVF != null)
        {
          FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> ctmKVFO = key2ctmKVF;
          FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs> ctmKVF = ctmKVFO.Value;
          // The incoming pairs are passed both to the custom function and as the first argument to
          // Merge.
          IEnumerable<Tuple<string, string>> kvs1 = LanguagePrimitives.IntrinsicFunctions.CheckThis<ListKVVM>(this.@this.@this.contents).Merge(this.kvs, (IEnumerable<Tuple<string, string>>)(object)ctmKVF.Invoke(new Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>(this.listKey, owner, this.kvs)));
          kvs = kvs1;
        }
        else
        {
          kvs = this.kvs;
        }
        target.SetKV(kvs);
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class KVOwnerEqualityFilterAlt : FSharpFunc<KVOwner, bool>
    {
      /// <summary>
      /// Keeps the owners that ListKVVM.equals matches against the incoming pairs on the target
      /// keys, as in KVOwnerEqualityFilter.
      /// </summary>
      public ListKVVM @this;
      public IEnumerable<string> targetKeys;
      public IEnumerable<Tuple<string, string>> kvs;

      internal KVOwnerEqualityFilterAlt(ListKVVM @this, IEnumerable<string> targetKeys, IEnumerable<Tuple<string, string>> kvs)
      {
          this.@this = @this;
          this.targetKeys = targetKeys;
          this.kvs = kvs;
      }
      public override bool Invoke(KVOwner owner)
      {
        return this.@this.equals(owner, this.kvs, this.targetKeys);
      }
    }
    /// <summary>
    /// Pair-only counterpart of ListKeyIterator. For one incoming pair list, it updates every owner
    /// under listKey that matches on the target keys, and adds nothing when no owner matches.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KVListIterator<TKVs> : FSharpFunc<IEnumerable<Tuple<string, string>>, Unit> where TKVs : IEnumerable<Tuple<string, string>>
    {
      internal KVListIterator(ListKVVM @this, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
      {
        this.@this = @this;
        this.listKey = listKey;
        this.key2ctmKVFOpt = key2ctmKVFOpt;
        this.targetKeys = targetKeys;
      }
      public ListKVVM @this;
      public string listKey;
      public FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, TKVs>> key2ctmKVFOpt;
      public IEnumerable<string> targetKeys;
      public override Unit Invoke(IEnumerable<Tuple<string, string>> kvs)
      {
        ListSyncHelpers.KVOwnerMergerAlt<TKVs> y = new ListSyncHelpers.KVOwnerMergerAlt<TKVs>(this.@this, this.listKey, this.key2ctmKVFOpt, kvs);
        ObservableCollection<KVOwner> ys = this.@this._resultLists[this.listKey];
        // As in ListKeyIterator, the lazy filter tests and updates each owner in a single pass
        // over the result list.
        SeqModule.Iterate<KVOwner>(y, SeqModule.Filter<KVOwner>(new ListSyncHelpers.KVOwnerEqualityFilterAlt(this.@this, this.targetKeys, kvs), (IEnumerable<KVOwner>)ys));
        return null;
      }
    }
  }
}
