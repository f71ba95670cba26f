/*
 * Defines F# function objects (FSharpFunc subclasses) nested in ModelCommonUtil: a JSON parsing
 * step for symbol history, string and cell view-model forwarders, a symbol filter, view messages
 * and a deferred history update. Much of the file wires ObservableCollection change events to a
 * list of IDisposable items. Handler makers turn a curried sender-then-args callback into a
 * NotifyCollectionChangedEventHandler, and attach/detach pairs add or remove that handler on a
 * collection. Filters select Add/Replace, Remove/Replace or Reset events, and actions add entries
 * to the list, dispose and remove them, or dispose all and clear. DisposableBag ends that wiring
 * by disposing every tracked item and three further disposables, and ExRateVM refuses activation
 * before its initialization stage is reached.
 */
#pragma warning disable CS1591
namespace MELSALIN.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using MELSALIN.Common;
    using MELSALIN.Model.BaseDef;
    using MELSALIN.Model.Core;
    
    public static partial class ModelCommonUtil {
      internal sealed partial class EmptyParserStep : Microsoft.FSharp.Core.FSharpFunc<string, JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory>> {
        /// <summary>
        /// Builds the parser for one history entry from the given symbol. It joins a parser for the
        /// SymbolCode field, read as a string by JTokenToStringValue, with the symbol through
        /// JsonParseUtil's &lt;|&gt; operator. It then binds the string that parser yields into
        /// NameParserStep, which also keeps the symbol.
        /// </summary>
        public override JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory> Invoke(string symbol) {
          // jparser is the parser builder whose Bind chains the two steps below.
          JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
          JsonParseUtil.JsonParser<string> symbolCodeParser = JsonParseUtil.atAs<string>("SymbolCode", new ModelCommonUtil.JTokenToStringValue());
          // InvokeFast applies the curried <|> operator to both arguments in one call. Bind runs
          // that combined string parser first, and NameParserStep receives its string result and
          // returns the parser that produces the SymbolHistory.
          return builder.Bind<string, ModelCommonUtil.SymbolHistory>(Microsoft.FSharp.Core.FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), symbolCodeParser, symbol), new ModelCommonUtil.NameParserStep(symbol));
        }
      }
      
      /// <summary>
      /// Lifts an already built SymbolHistory array into a JsonParser through the builder's Return,
      /// so a Bind chain can end with it as its result.
      /// </summary>
      [Serializable]
      internal sealed class SymbolHistoryArrayReturner : Microsoft.FSharp.Core.FSharpFunc<ModelCommonUtil.SymbolHistory[], JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory[]>> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SymbolHistoryArrayReturner() {
        }
        
        public override JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory[]> Invoke(ModelCommonUtil.SymbolHistory[] histories) {
          return JsonParseUtil.jparser.Return<ModelCommonUtil.SymbolHistory[]>(histories);
        }
      }
      
      [Serializable]
      internal sealed partial class SymbolHistoryToJson : Microsoft.FSharp.Core.FSharpFunc<ModelCommonUtil.SymbolHistory, JsonRenderUtil.JRVal> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SymbolHistoryToJson() {
        }
      }
      
      /// <summary>
      /// Forwards a string-to-string call to a held F# function and returns its result unchanged;
      /// CurriedStringTransform uses it to wrap the inner function produced by its first argument.
      /// </summary>
      [Serializable]
      internal sealed class StringTransform : Microsoft.FSharp.Core.FSharpFunc<string, string> {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<string, string> InnerFunction;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal StringTransform(Microsoft.FSharp.Core.FSharpFunc<string, string> innerFunction) {
          this.InnerFunction = innerFunction;
        }
        
        public override string Invoke(string text) {
          return this.InnerFunction.Invoke(text);
        }
      }
      
      /// <summary>
      /// Wraps a two-argument curried string function. Invoke takes the first string, applies
      /// OuterFunction to get the inner function, and returns that function wrapped in a
      /// StringTransform, so f.Invoke(a).Invoke(b) yields OuterFunction(a)(b).
      /// </summary>
      [Serializable]
      internal sealed class CurriedStringTransform : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> OuterFunction;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CurriedStringTransform(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> outerFunction) {
          this.OuterFunction = outerFunction;
        }
        
        public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string text) {
          // OuterFunction runs here, once per first argument; the second string is not seen until
          // the returned StringTransform is invoked.
          Microsoft.FSharp.Core.FSharpFunc<string, string> inner = this.OuterFunction.Invoke(text);
          return new ModelCommonUtil.StringTransform(inner);
        }
      }
      
      /// <summary>
      /// Predicate over history entries that is true when an entry's symbolText differs from the
      /// captured symbol.
      /// </summary>
      [Serializable]
      internal sealed class SymbolMismatchFilter : Microsoft.FSharp.Core.FSharpFunc<ModelCommonUtil.SymbolHistory, bool> {
        public string symbol;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SymbolMismatchFilter(string symbol) {
          this.symbol = symbol;
        }
        
        public override bool Invoke(ModelCommonUtil.SymbolHistory sh) {
          // string.Equals compares ordinally and case-sensitively, and two nulls count as equal.
          // Example: with symbol "ABC", an entry holding "ABC" gives false and one holding "abc"
          // gives true, so filtering with this predicate drops only exact matches.
          return !string.Equals(sh.symbolText, this.symbol);
        }
      }
      
      /// <summary>
      /// Identity over an optional PairCellVM: it returns its argument unchanged, so None
      /// (represented as null) stays None and a Some stays the same instance.
      /// </summary>
      [Serializable]
      internal sealed class PairCellOptionIdentity<T> : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>>, Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>>> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal PairCellOptionIdentity() {
        }
        
        public override Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>> Invoke(Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>> x) {
          return x;
        }
      }
      
      /// <summary>
      /// Two-argument function from an index and a pair of values to an optional PairCellVM; it
      /// builds a cell only for even indices.
      /// </summary>
      [Serializable]
      internal sealed class EvenIndexPairCellFactory<T> : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, System.Tuple<T, T>, Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>>> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal EvenIndexPairCellFactory() {
        }
        
        public override Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>> Invoke(int i, System.Tuple<T, T> t) {
          // Indices 0, 2 and 4 produce a cell, while 1, 3 and 5 produce none. From four pairs at
          // indices 0 to 3, only those at 0 and 2 become cells. A negative odd index gives -1 from
          // %, which also takes the None branch.
          if (i % 2 == 0) {
            T first = t.Item1;
            T second = t.Item2;
            // The pair's first and second values become the cell's two constructor arguments in
            // that order.
            return Microsoft.FSharp.Core.FSharpOption<ModelCommonUtil.PairCellVM<T>>.Some(new ModelCommonUtil.PairCellVM<T>(first, second));
          }
          else {
            // Null is how F# represents None for an option type.
            return null;
          }
        }
      }
      
      /// <summary>
      /// Forwards each value to the held toCellVm function and returns its result unchanged, adding
      /// no logic of its own.
      /// </summary>
      [Serializable]
      internal sealed class CellVmMapper<T, TResult> : Microsoft.FSharp.Core.FSharpFunc<T, TResult> {
        public Microsoft.FSharp.Core.FSharpFunc<T, TResult> toCellVm;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CellVmMapper(Microsoft.FSharp.Core.FSharpFunc<T, TResult> toCellVm) {
          this.toCellVm = toCellVm;
        }
        
        public override TResult Invoke(T x) {
          return this.toCellVm.Invoke(x);
        }
      }
      
      /// <summary>
      /// Appends each disposable it is given to disList; NewItemsCollector runs it once per added
      /// item.
      /// </summary>
      [Serializable]
      internal sealed class DisposableCollector : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit> {
        /// <summary>
        /// List this class only appends to; removers and DisposableBag built with the same instance
        /// empty it later.
        /// </summary>
        public List<System.IDisposable> disList;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DisposableCollector(List<System.IDisposable> disList) {
          this.disList = disList;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable x) {
          // Duplicates are not checked, so an item passed twice is tracked twice.
          this.disList.Add(x);
          // A null reference is the F# unit value.
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Records the new items of a change event: every entry of e.NewItems is cast to IDisposable
      /// and appended to disList through DisposableCollector.
      /// </summary>
      [Serializable]
      internal sealed class NewItemsCollector : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit> {
        public List<System.IDisposable> disList;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal NewItemsCollector(List<System.IDisposable> disList) {
          this.disList = disList;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          // Enumerable.Cast throws when NewItems is null, as it is for Remove or Reset events, and
          // throws InvalidCastException for an item that is not IDisposable.
          // AddOrReplaceItemsFilter passes only Add and Replace events whose NewItems is non-null.
          Microsoft.FSharp.Collections.SeqModule.Iterate<System.IDisposable>((Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>)(new ModelCommonUtil.DisposableCollector(this.disList)), System.Linq.Enumerable.Cast<System.IDisposable>((System.Collections.IEnumerable)e.NewItems));
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Attaches a given handler to the collection's CollectionChanged event;
      /// CollectionUnsubscriber undoes it.
      /// </summary>
      [Serializable]
      internal sealed class CollectionSubscriber<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionSubscriber(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged += eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Detaches a handler from CollectionChanged. Removal only takes effect for a delegate equal
      /// to one that was attached; otherwise the event is left unchanged.
      /// </summary>
      [Serializable]
      internal sealed class CollectionUnsubscriber<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionUnsubscriber(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged -= eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Holds a curried F# callback taking sender, then event args, and exposes it as a
      /// two-argument method that a NotifyCollectionChangedEventHandler delegate can target.
      /// </summary>
      [Serializable]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure), System.Runtime.CompilerServices.CompilerGenerated]
      internal sealed class CollectionChangedForwarder {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public CollectionChangedForwarder(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          // InvokeFast applies sender and e in one step, instead of first building the
          // intermediate function that callback.Invoke(sender) would return.
          Microsoft.FSharp.Core.FSharpFunc<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Turns a curried callback into an event handler delegate whose target is a new
      /// CollectionChangedForwarder.
      /// </summary>
      [Serializable]
      internal sealed class CollectionChangedHandlerMaker : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Collections.Specialized.NotifyCollectionChangedEventHandler> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionChangedHandlerMaker() {
        }
        
        public override System.Collections.Specialized.NotifyCollectionChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          // A new forwarder is created per call. Two calls with the same callback therefore give
          // delegates with different targets that do not compare equal, so detaching must use the
          // exact delegate that was attached.
          System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(new ModelCommonUtil.CollectionChangedForwarder(callback).Invoke);
          return handler;
        }
      }
      
      /// <summary>
      /// Event filter that passes Add and Replace actions when they carry new items; Remove, Move
      /// and Reset give false.
      /// </summary>
      [Serializable]
      internal sealed class AddOrReplaceItemsFilter : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, bool> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AddOrReplaceItemsFilter() {
        }
        
        public override bool Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          bool result;
          switch (e.Action) {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add: {
              // GenericEqualityIntrinsic against null acts as a null test here, so an Add event
              // whose NewItems is null is rejected.
              result = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Collections.IList>(e.NewItems, (System.Collections.IList)null);
              break;
            }
            
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace: {
              // Replace carries the incoming items in NewItems as well, so it passes under the
              // same null test and those items get tracked like added ones.
              result = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Collections.IList>(e.NewItems, (System.Collections.IList)null);
              break;
            }
            
            default: {
              result = false;
              break;
            }
          }
          return result;
        }
      }
      
      /// <summary>
      /// Disposes an item and then removes it from disList.
      /// </summary>
      [Serializable]
      internal sealed class DisposableRemover : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit> {
        public List<System.IDisposable> disList;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DisposableRemover(List<System.IDisposable> disList) {
          this.disList = disList;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable x) {
          // Disposal comes first, so the item is disposed even when it is not in the list.
          x.Dispose();
          // List.Remove drops only the first equal entry, and returns false without error when
          // none is found.
          this.disList.Remove(x);
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Handles the outgoing items of a change event: each entry of e.OldItems is cast to
      /// IDisposable, then disposed and removed from disList via DisposableRemover.
      /// </summary>
      [Serializable]
      internal sealed class OldItemsRemover : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit> {
        public List<System.IDisposable> disList;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal OldItemsRemover(List<System.IDisposable> disList) {
          this.disList = disList;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          // OldItems is null for Add and Reset events, where Cast would throw.
          // RemovedOrResetItemsFilter passes only Remove and Replace events whose OldItems is
          // non-null.
          Microsoft.FSharp.Collections.SeqModule.Iterate<System.IDisposable>((Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>)(new ModelCommonUtil.DisposableRemover(this.disList)), System.Linq.Enumerable.Cast<System.IDisposable>((System.Collections.IEnumerable)e.OldItems));
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Second attach/detach pair on CollectionChanged, with the same effect as
      /// CollectionSubscriber and CollectionUnsubscriber.
      /// </summary>
      [Serializable]
      internal sealed class CollectionHandlerAttacher<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionHandlerAttacher(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged += eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Removes a handler attached by CollectionHandlerAttacher; the same delegate instance must
      /// be passed for the removal to take effect.
      /// </summary>
      [Serializable]
      internal sealed class CollectionHandlerDetacher<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionHandlerDetacher(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged -= eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Same adapter as CollectionChangedForwarder: it applies a curried sender-then-args callback
      /// to both arguments in one call.
      /// </summary>
      [Serializable]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure), System.Runtime.CompilerServices.CompilerGenerated]
      internal sealed class CollectionChangedForwarderTwo {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public CollectionChangedForwarderTwo(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Same as CollectionChangedHandlerMaker, but targets CollectionChangedForwarderTwo; each
      /// call creates a new, distinct delegate.
      /// </summary>
      [Serializable]
      internal sealed class CollectionChangedHandlerMakerTwo : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Collections.Specialized.NotifyCollectionChangedEventHandler> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionChangedHandlerMakerTwo() {
        }
        
        public override System.Collections.Specialized.NotifyCollectionChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(new ModelCommonUtil.CollectionChangedForwarderTwo(callback).Invoke);
          return handler;
        }
      }
      
      /// <summary>
      /// Passes only Remove and Replace actions that carry old items. Add, Move and Reset return
      /// false, and Reset is matched by ResetActionFilter instead.
      /// </summary>
      [Serializable]
      internal sealed class RemovedOrResetItemsFilter : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, bool> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal RemovedOrResetItemsFilter() {
        }
        
        public override bool Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          bool result;
          switch (e.Action) {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove: {
              // An OldItems of null fails the test, so OldItemsRemover never receives a null list
              // through this filter.
              result = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Collections.IList>(e.OldItems, (System.Collections.IList)null);
              break;
            }
            
            case System.Collections.Specialized.NotifyCollectionChangedAction.Replace: {
              // Replace lists the outgoing items in OldItems, so they are disposed and untracked
              // like removed ones.
              result = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Collections.IList>(e.OldItems, (System.Collections.IList)null);
              break;
            }
            
            default: {
              result = false;
              break;
            }
          }
          return result;
        }
      }
      
      /// <summary>
      /// Disposes a single item; DisposeAllAndClear runs it over the whole tracked list.
      /// </summary>
      [Serializable]
      internal sealed class DisposeItemAction : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DisposeItemAction() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable x) {
          x.Dispose();
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Handles a reset: it disposes every tracked item in disList and then empties the list,
      /// without reading the event's item lists.
      /// </summary>
      [Serializable]
      internal sealed class DisposeAllAndClear : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit> {
        public List<System.IDisposable> disList;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DisposeAllAndClear(List<System.IDisposable> disList) {
          this.disList = disList;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          // A Reset event, such as the one ObservableCollection.Clear raises, carries no OldItems,
          // so the tracked list is the only record of what to dispose.
          Microsoft.FSharp.Collections.SeqModule.Iterate<System.IDisposable>((Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>)(new ModelCommonUtil.DisposeItemAction()), (System.Collections.Generic.IEnumerable<System.IDisposable>)this.disList);
          // Clearing after the loop, rather than removing items during it, avoids changing the
          // list while it is enumerated, which List<T> would reject.
          this.disList.Clear();
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Third attach/detach pair on CollectionChanged, with the same effect as the two above.
      /// </summary>
      [Serializable]
      internal sealed class ObservableSubscriber<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ObservableSubscriber(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged += eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Removes a handler attached by ObservableSubscriber; only an equal delegate is removed.
      /// </summary>
      [Serializable]
      internal sealed class ObservableUnsubscriber<T> : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventHandler, Microsoft.FSharp.Core.Unit> where T : System.IDisposable {
        public System.Collections.ObjectModel.ObservableCollection<T> observableCollection;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ObservableUnsubscriber(System.Collections.ObjectModel.ObservableCollection<T> observableCollection) {
          this.observableCollection = observableCollection;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Specialized.NotifyCollectionChangedEventHandler eventDelegate) {
          this.observableCollection.CollectionChanged -= eventDelegate;
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Third copy of the sender-then-args adapter that CollectionChangedHandlerMakerThree wraps
      /// in a delegate.
      /// </summary>
      [Serializable]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure), System.Runtime.CompilerServices.CompilerGenerated]
      internal sealed class CollectionChangedForwarderThree {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;
        
        public CollectionChangedForwarderThree(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          Microsoft.FSharp.Core.FSharpFunc<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
        }
      }
      
      /// <summary>
      /// Builds a handler delegate around a new CollectionChangedForwarderThree, so each call
      /// returns a distinct delegate.
      /// </summary>
      [Serializable]
      internal sealed class CollectionChangedHandlerMakerThree : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>>, System.Collections.Specialized.NotifyCollectionChangedEventHandler> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CollectionChangedHandlerMakerThree() {
        }
        
        public override System.Collections.Specialized.NotifyCollectionChangedEventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback) {
          System.Collections.Specialized.NotifyCollectionChangedEventHandler handler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(new ModelCommonUtil.CollectionChangedForwarderThree(callback).Invoke);
          return handler;
        }
      }
      
      /// <summary>
      /// Passes only Reset actions. No item list is checked because a reset provides none, and
      /// DisposeAllAndClear works from the tracked list instead.
      /// </summary>
      [Serializable]
      internal sealed class ResetActionFilter : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Specialized.NotifyCollectionChangedEventArgs, bool> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ResetActionFilter() {
        }
        
        public override bool Invoke(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
          return e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset;
        }
      }
      
      /// <summary>
      /// Disposes one item; DisposableBag applies it to every entry of disList.
      /// </summary>
      [Serializable]
      internal sealed class DisposeAction : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal DisposeAction() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable x) {
          x.Dispose();
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Disposable that ends the collection tracking. Dispose disposes every item still in disList
      /// and clears the list, then disposes the three stored disposables in field order.
      /// </summary>
      [Serializable]
      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure), System.Runtime.CompilerServices.CompilerGenerated]
      internal sealed class DisposableBag : System.IDisposable {
        public List<System.IDisposable> disList;
        
        public System.IDisposable FirstDisposable;
        
        public System.IDisposable SecondDisposable;
        
        public System.IDisposable ThirdDisposable;

        internal DisposableBag(List<System.IDisposable> disList, System.IDisposable firstDisposable, System.IDisposable secondDisposable, System.IDisposable thirdDisposable) {
          this.disList = disList;
          this.FirstDisposable = firstDisposable;
          this.SecondDisposable = secondDisposable;
          this.ThirdDisposable = thirdDisposable;
        }
        
        void System.IDisposable.Dispose() {
          // Tracked items are disposed and the list cleared before the three stored disposables
          // are released.
          Microsoft.FSharp.Collections.SeqModule.Iterate<System.IDisposable>((Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>)(new ModelCommonUtil.DisposeAction()), (System.Collections.Generic.IEnumerable<System.IDisposable>)this.disList);
          this.disList.Clear();
          // The three fields are used without null checks, so each must be set when the bag is
          // built.
          this.FirstDisposable.Dispose();
          this.SecondDisposable.Dispose();
          this.ThirdDisposable.Dispose();
        }
      }
      
      /// <summary>
      /// Wraps a view model in the VMShowAsNavPush view message.
      /// </summary>
      [Serializable]
      internal sealed class NavPushMessageFactory : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, ViewMessage> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal NavPushMessageFactory() {
        }
        
        public override ViewMessage Invoke(MELSALIN.Model.Core.ViewModelBase viewModel) {
          ViewMessage message = ViewMessage.NewVMShowAsNavPush(viewModel);
          return message;
        }
      }
      
      /// <summary>
      /// Deferred call to addSymHist: the constructor captures five values, and Invoke passes them
      /// on when run with unit.
      /// </summary>
      [Serializable]
      internal sealed class AddSymbolHistoryAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
        public MELSALIN.Model.BaseDef.SecT secT;
        
        public string symbol;
        
        public string symbolCode;
        
        public MELSALIN.Model.BaseDef.ExchangeCode Exchange;
        
        public string name;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AddSymbolHistoryAction(MELSALIN.Model.BaseDef.SecT secT, string symbol, string symbolCode, MELSALIN.Model.BaseDef.ExchangeCode exchange, string name) {
          this.secT = secT;
          this.symbol = symbol;
          this.symbolCode = symbolCode;
          this.Exchange = exchange;
          this.name = name;
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
          // addSymHist takes its arguments in a different order than the constructor: symbol,
          // symbolCode, name, secT, then Exchange.
          MELSALIN.Model.ModelCommonUtil.addSymHist(this.symbol, this.symbolCode, this.name, this.secT, this.Exchange);
          return (Microsoft.FSharp.Core.Unit)null;
        }
      }
      
      /// <summary>
      /// Wraps a view model in the VMShowAsPopup view message.
      /// </summary>
      [Serializable]
      internal sealed class PopupMessageFactory : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.Core.ViewModelBase, ViewMessage> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal PopupMessageFactory() {
        }
        
        public override ViewMessage Invoke(MELSALIN.Model.Core.ViewModelBase viewModel) {
          ViewMessage message = ViewMessage.NewVMShowAsPopup(viewModel);
          return message;
        }
      }
      
      /// <summary>
      /// Runs the unit-to-unit function it is handed, passing unit, and returns that function's
      /// result.
      /// </summary>
      [Serializable]
      internal sealed class UnitFuncInvoker : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit> {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal UnitFuncInvoker() {
        }
        
        public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> func) {
          // Unit is passed as null, the F# representation of the unit value.
          return func.Invoke((Microsoft.FSharp.Core.Unit)null);
        }
      }
      
      [Serializable, Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
      public partial class ExRateVM : MELSALIN.Model.Core.ViewModelBase {
        internal CommonUtil.Subject<decimal> _ttsSub;
        
        internal CommonUtil.Subject<decimal> _ttbSub;
        
        /// <summary>
        /// Parser whose result is a pair of decimals.
        /// </summary>
        internal JsonParseUtil.JsonParser<System.Tuple<decimal, decimal>> parser;
        
        internal System.Windows.Input.ICommand _closeCmd;
        
        /// <summary>
        /// Initialization stage counter; OnActivate treats any value below 1 as construction not
        /// yet finished.
        /// </summary>
        internal int initStage;
        
        public override void OnActivate() {
          // FailInit raises an error reporting that the object was used before its initialization
          // finished, so RequestRate is not reached before then.
          if (initStage < 1) {
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
          }
          RequestRate();
        }
      }
    }
}
#pragma warning restore CS1591
