/*
 * Helper function objects that let a KVBindingsSet follow an IKVOwner's key/value pairs and run
 * setter functions registered per key. KVOwnerBindingInitializer builds an F# event over the
 * owner's OnKVPairChanged from a subscribe closure, an unsubscribe closure and a handler factory.
 * It subscribes PairChangedForwarder so that every raised (key, value) reaches onPairChgd, and
 * keeps the subscription in _evtDisp. It then replays the owner's current pairs through
 * KVPairForwarder. SetterListExpander and KeyedSetterPairer flatten key-to-setter-list entries
 * into (key, setter) tuples for RegistrationInvoker to hand to regist, while SetterBatchApplier,
 * SetterApplier and OwnerKeySetter apply setters to an owner.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using System.Collections.Generic;
using System.ComponentModel;
namespace Trading.Orders
{
	/// <summary>
	/// Static container for the function classes and the shared state they use; every nested class
	/// derives from or wraps an F# function type so it can be passed to F# collection and event
	/// APIs.
	/// </summary>
	internal static  class KVBindingsHelpers
	{
		#region IKVOwner
		/// <summary>
		/// Shared by every binding set because it is static: a list of (name, factory taking a
		/// string array and returning an IKVValueConverter) pairs. It starts as the empty F# list,
		/// and since F# lists are immutable, adding an entry means assigning a new list to this
		/// field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static Microsoft.FSharp.Collections.FSharpList<Tuple<string,Microsoft.FSharp.Core.FSharpFunc<string[],MELSALIN.Model.IKVValueConverter>>> ValueConverters = Microsoft.FSharp.Collections.FSharpList<Tuple<string, Microsoft.FSharp.Core.FSharpFunc<string[], MELSALIN.Model.IKVValueConverter>>>.Empty;

		/// <summary>
		/// Static counter that starts at 0; nothing in this file reads or changes it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int ConverterVersion;
		
		/// <summary>
		/// Sends one key and value straight to the set's onPairChgd; KVPairForwarder calls this for
		/// each existing pair during the initial replay.
		/// </summary>
		internal static void ForwardPairChanged(MELSALIN.Model.KVBindingsSet @this, string tupledArg0, string tupledArg1)
		{
			@this.onPairChgd(tupledArg0, tupledArg1);
		}
		#endregion  IKVOwner
		
		#region IKVOwner.ctor
		#region KVPairChanged
  /// <summary>
  /// Add half of an INotifyPropertyChanged event adapter: Invoke attaches the given delegate to the
  /// captured target and returns null, which is how F# unit is represented.
  /// </summary>
  [Serializable]
  internal sealed class AddPropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  INotifyPropertyChanged eventTarget;


    [DebuggerNonUserCode]
    internal AddPropertyChangedHandler( INotifyPropertyChanged eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( PropertyChangedEventHandler eventDelegate)
    {
        {
          eventTarget.PropertyChanged+=eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Remove half of the same adapter; .NET removal matches by delegate equality, so it needs a
  /// delegate equal to the one added, and removing one that was never attached leaves the event
  /// unchanged.
  /// </summary>
  [Serializable]
  internal sealed class RemovePropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  INotifyPropertyChanged eventTarget;


    [DebuggerNonUserCode]
    internal RemovePropertyChangedHandler( INotifyPropertyChanged eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( PropertyChangedEventHandler eventDelegate)
    {
        {
          eventTarget.PropertyChanged-=eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Adapts a curried F# callback (sender, then args) to the two-argument
  /// PropertyChangedEventHandler shape. InvokeFast passes both arguments in one call when the
  /// callback supports it, instead of first building a partial application.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  [SpecialName]
  internal sealed class PropertyChangedCallbackInvoker
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback;


    public PropertyChangedCallbackInvoker( FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback)
    {
        this.callback = callback;
    }
    internal void Invoke( object delegateArg0,  PropertyChangedEventArgs delegateArg1)
    {
        FSharpFunc<object,PropertyChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  /// <summary>
  /// Handler factory for the property-changed adapter: each call wraps the callback in a new
  /// invoker and returns its bound Invoke, so two calls with the same callback give two different
  /// delegates.
  /// </summary>
  [Serializable]
  internal sealed class PropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>>,PropertyChangedEventHandler>
  {
    [DebuggerNonUserCode]
    internal PropertyChangedHandlerFactory()
    {
    }
    public override PropertyChangedEventHandler Invoke( FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback)
    {
        {
          return new PropertyChangedCallbackInvoker(callback).Invoke;
        }
    }
  }

  /// <summary>
  /// Subscribe closure for an IKVOwner's OnKVPairChanged: attaches the delegate to the captured
  /// owner and returns unit as null.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerSubscribeHandler : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerSubscribeHandler( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged += eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Unsubscribe counterpart of KVOwnerSubscribeHandler; it detaches the delegate from the same
  /// captured owner.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerUnsubscribeHandler : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerUnsubscribeHandler( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged -= eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Turns an F# callback taking the sender and then a (key, value) tuple into a method with the
  /// FSharpHandler signature, calling both arguments through InvokeFast.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  [SpecialName]
  internal sealed class KVPairChangedInvoker
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback;


    public KVPairChangedInvoker( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        this.callback = callback;
    }
    internal void Invoke( object delegateArg0,  Tuple<string,string> delegateArg1)
    {
        FSharpFunc<object,Tuple<string,string>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  /// <summary>
  /// Handler factory for OnKVPairChanged: a new invoker per callback, returned as its bound Invoke
  /// method.
  /// </summary>
  [Serializable]
  internal sealed class KVPairChangedHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>>,FSharpHandler<Tuple<string,string>>>
  {
    [DebuggerNonUserCode]
    internal KVPairChangedHandlerFactory()
    {
    }
    public override FSharpHandler<Tuple<string,string>> Invoke( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        {
          return new KVPairChangedInvoker(callback).Invoke;
        }
    }
  }

  /// <summary>
  /// Behaves the same as KVOwnerSubscribeHandler: adds the delegate to the captured owner's
  /// OnKVPairChanged.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerSubscribeWrapper : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerSubscribeWrapper( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged += eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Behaves the same as KVOwnerUnsubscribeHandler: removes the delegate from the captured owner's
  /// OnKVPairChanged.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerUnsubscribeWrapper : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerUnsubscribeWrapper( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged -= eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Same forwarding as KVPairChangedInvoker: sender and tuple go to the stored curried callback.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  [SpecialName]
  internal sealed class KVPairChangedInvokerAlt
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback;


    public KVPairChangedInvokerAlt( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        this.callback = callback;
    }
    internal void Invoke( object delegateArg0,  Tuple<string,string> delegateArg1)
    {
        FSharpFunc<object,Tuple<string,string>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  /// <summary>
  /// Same behaviour as KVPairChangedHandlerFactory, built on KVPairChangedInvokerAlt.
  /// </summary>
  [Serializable]
  internal sealed class KVPairChangedHandlerFactoryAlt : FSharpFunc<FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>>,FSharpHandler<Tuple<string,string>>>
  {
    [DebuggerNonUserCode]
    internal KVPairChangedHandlerFactoryAlt()
    {
    }
    public override FSharpHandler<Tuple<string,string>> Invoke( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        {
          return new KVPairChangedInvokerAlt(callback).Invoke;
        }
    }
  }

  /// <summary>
  /// Same add behaviour as KVOwnerSubscribeHandler, on its own captured owner.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerSubscribeEvent : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerSubscribeEvent( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged += eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Same remove behaviour as KVOwnerUnsubscribeHandler.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerUnsubscribeEvent : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  MELSALIN.Model.IKVOwner eventTarget;


    [DebuggerNonUserCode]
    internal KVOwnerUnsubscribeEvent( MELSALIN.Model.IKVOwner eventTarget)
    {
        this.eventTarget = eventTarget;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          eventTarget.OnKVPairChanged -= eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Same forwarding as KVPairChangedInvoker.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  [SpecialName]
  internal sealed class KVPairChangedInvokerThird
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback;


    public KVPairChangedInvokerThird( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        this.callback = callback;
    }
    internal void Invoke( object delegateArg0,  Tuple<string,string> delegateArg1)
    {
        FSharpFunc<object,Tuple<string,string>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  /// <summary>
  /// Same behaviour as KVPairChangedHandlerFactory, built on KVPairChangedInvokerThird.
  /// </summary>
  [Serializable]
  internal sealed class KVPairChangedHandlerFactoryThird : FSharpFunc<FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>>,FSharpHandler<Tuple<string,string>>>
  {
    [DebuggerNonUserCode]
    internal KVPairChangedHandlerFactoryThird()
    {
    }
    public override FSharpHandler<Tuple<string,string>> Invoke( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        {
          return new KVPairChangedInvokerThird(callback).Invoke;
        }
    }
  }
#endregion KVPairChanged
#region KVBindingsSet.ctor
  /// <summary>
  /// Three-argument fold step that builds an immutable string map. Map.Add replaces the value of an
  /// existing key, so the last pair wins: folding ("a","1") and then ("a","2") from an empty map
  /// gives {a→2}.
  /// </summary>
  [Serializable]
  internal sealed class MapAddAccumulator : OptimizedClosures.FSharpFunc<FSharpMap<string,string>,string,string,FSharpMap<string,string>>
  {
    [DebuggerNonUserCode]
    internal MapAddAccumulator()
    {
    }
    public override FSharpMap<string,string> Invoke( FSharpMap<string,string> acc,  string k,  string v)
    {
        {
          return acc.Add(k,v);
        }
    }
  }

  /// <summary>
  /// Identity on strings: returns its argument unchanged, null included.
  /// </summary>
  [Serializable]
  internal sealed class IdentityStringFunction : FSharpFunc<string,string>
  {
    [DebuggerNonUserCode]
    internal IdentityStringFunction()
    {
    }
    public override string Invoke( string x)
    {
        {
          return x;
        }
    }
  }

  /// <summary>
  /// Maps a key through a captured translation map and falls back to the key itself. With map
  /// {"px"→"price"}, "px" gives "price" and "qty" gives "qty".
  /// </summary>
  [Serializable]
  internal sealed class MapLookupOrKeyFunction : FSharpFunc<string,string>
  {
    public  FSharpMap<string,string> map;


    [DebuggerNonUserCode]
    internal MapLookupOrKeyFunction( FSharpMap<string,string> map)
    {
        this.map = map;
    }
    public override string Invoke( string oKey)
    {
        {
          // A null oKey throws here, because F# maps reject null keys in comparisons.
          FSharpOption<string> found = MapModule.TryFind<string, string>(oKey, map);
          // F# represents None as null, so a non-null option means the key was found.
          if (((null != (object)(found)))) return found.Value;
          return oKey;
        }
    }
  }
#endregion KVBindingsSet.ctor
#region resource
  /// <summary>
  /// Disposes whatever it is applied to, for example when iterating a sequence of subscriptions; a
  /// null element throws NullReferenceException.
  /// </summary>
  [Serializable]
  internal sealed class DisposeAction : FSharpFunc<IDisposable,Unit>
  {
    [DebuggerNonUserCode]
    internal DisposeAction()
    {
    }
    public override Unit Invoke( IDisposable d)
    {
        {
          d.Dispose();
          return null;
        }
    }
  }

  /// <summary>
  /// Subscribe closure that KVOwnerBindingInitializer passes to CreateEvent; attaching a handler
  /// through that event adds it to the captured owner's OnKVPairChanged.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerSubscribeLambda : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    public  MELSALIN.Model.IKVOwner x;


    [DebuggerNonUserCode]
    internal KVOwnerSubscribeLambda( MELSALIN.Model.IKVOwner x)
    {
        this.x = x;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          x.OnKVPairChanged+=eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Matching unsubscribe closure; disposing the subscription made through the event runs this to
  /// detach the handler from the owner.
  /// </summary>
  [Serializable]
  internal sealed class KVOwnerUnsubscribeLambda : FSharpFunc<FSharpHandler<Tuple<string,string>>,Unit>
  {
    public  MELSALIN.Model.IKVOwner x;


    [DebuggerNonUserCode]
    internal KVOwnerUnsubscribeLambda( MELSALIN.Model.IKVOwner x)
    {
        this.x = x;
    }
    public override Unit Invoke( FSharpHandler<Tuple<string,string>> eventDelegate)
    {
        {
          x.OnKVPairChanged-=eventDelegate;
          return null;
        }
    }
  }

  /// <summary>
  /// Invoker used by KVPairChangedHandlerFactorySecond: calls the curried callback with sender and
  /// (key, value) through InvokeFast.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Closure)]
  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
  [SpecialName]
  internal sealed class KVPairChangedInvokerSecond
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public  FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback;


    public KVPairChangedInvokerSecond( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        this.callback = callback;
    }
    internal void Invoke( object delegateArg0,  Tuple<string,string> delegateArg1)
    {
        FSharpFunc<object,Tuple<string,string>>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  /// <summary>
  /// Handler factory that KVOwnerBindingInitializer gives CreateEvent to build the delegate it
  /// attaches to OnKVPairChanged.
  /// </summary>
  [Serializable]
  internal sealed class KVPairChangedHandlerFactorySecond : FSharpFunc<FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>>,FSharpHandler<Tuple<string,string>>>
  {
    [DebuggerNonUserCode]
    internal KVPairChangedHandlerFactorySecond()
    {
    }
    public override FSharpHandler<Tuple<string,string>> Invoke( FSharpFunc<object,FSharpFunc<Tuple<string,string>,Unit>> callback)
    {
        {
          return new KVPairChangedInvokerSecond(callback).Invoke;
        }
    }
  }

  /// <summary>
  /// Observer callback for the owner's change event: it unpacks each (key, value) tuple and passes
  /// both parts to the captured set's onPairChgd.
  /// </summary>
  [Serializable]
  internal sealed class PairChangedForwarder : FSharpFunc<Tuple<string,string>,Unit>
  {
    public  MELSALIN.Model.KVBindingsSet @this;

    internal PairChangedForwarder(MELSALIN.Model.KVBindingsSet @this)
    {
        this.@this = @this;
    }
    public override Unit Invoke( Tuple<string,string> tupledArg)
    {
        {
          var key = tupledArg.Item1;
          var value = tupledArg.Item2;
          this.@this.onPairChgd(key,value);
          return null;
        }
    }
  }

  /// <summary>
  /// Iteration callback for the initial replay: each KeyValuePair of the owner's map goes through
  /// ForwardPairChanged, so existing pairs take the same path as later changes.
  /// </summary>
  [Serializable]
  internal sealed class KVPairForwarder : FSharpFunc<KeyValuePair<string,string>,Unit>
  {
    public  MELSALIN.Model.KVBindingsSet @this;

    internal KVPairForwarder(MELSALIN.Model.KVBindingsSet @this)
    {
        this.@this = @this;
    }
    public override Unit Invoke( KeyValuePair<string,string> x)
    {
        {
          KVBindingsHelpers.ForwardPairChanged(this.@this, x.Key, x.Value);
          return null;
        }
    }
  }
#endregion resource
  [Serializable]
  internal sealed class KVOwnerBindingInitializer : FSharpFunc<MELSALIN.Model.IKVOwner,Unit>
  {
    public  MELSALIN.Model.KVBindingsSet @this;
    public override Unit Invoke( MELSALIN.Model.IKVOwner x)
    {
        {
          var bindingsSet = this.@this;
          // Builds an F# event whose subscriptions go through KVOwnerSubscribeLambda and
          // KVOwnerUnsubscribeLambda for this owner, with delegates made by
          // KVPairChangedHandlerFactorySecond.
          var pairChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string,string>>, Tuple<string,string>>(new KVBindingsHelpers.KVOwnerSubscribeLambda(x), new KVBindingsHelpers.KVOwnerUnsubscribeLambda(x), new KVBindingsHelpers.KVPairChangedHandlerFactorySecond());
          var forward = new KVBindingsHelpers.PairChangedForwarder(this.@this);
          // Subscribing returns an IDisposable; disposing it runs the unsubscribe closure and
          // detaches the handler from the owner. It is stored as Some, replacing whatever _evtDisp
          // held before.
          bindingsSet._evtDisp = FSharpOption<IDisposable>.Some(CommonExtensions.SubscribeToObservable<Tuple<string,string>>(pairChanged, forward));
          // Subscribing before the replay below means a change raised after the current pairs are
          // read still reaches onPairChgd through the event.
          var ibindingsSet = x;
          var map1 = ibindingsSet.KeyValues.map;
          // F# maps enumerate in ascending key order, so onPairChgd sees the existing pairs sorted
          // by key; an empty map triggers no calls.
          SeqModule.Iterate<KeyValuePair<string, string>>(new KVBindingsHelpers.KVPairForwarder(this.@this), map1);
          return null;
        }
    }
  }

  /// <summary>
  /// Pairs one captured key with each setter from that key's list, producing a (key, setter) tuple
  /// per setter.
  /// </summary>
  [Serializable]
  internal sealed class KeyedSetterPairer : FSharpFunc<FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>,Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>>
  {
    public  KeyValuePair<string,Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>> kv;


    [DebuggerNonUserCode]
    internal KeyedSetterPairer( KeyValuePair<string,Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>> kv)
    {
        this.kv = kv;
    }
    public override Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>> Invoke( FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>> setF)
    {
        {
          return new System.Tuple<string, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>>>>(kv.Key, setF);
        }
    }
  }

  /// <summary>
  /// Flattens one key-to-setter-list entry into tuples. For "Qty"→[s1; s2] it yields ("Qty", s1)
  /// and ("Qty", s2); an empty list yields nothing.
  /// </summary>
  [Serializable]
  internal sealed class SetterListExpander : FSharpFunc<KeyValuePair<string,Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>>,IEnumerable<Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>>>
  {
    [DebuggerNonUserCode]
    internal SetterListExpander()
    {
    }
    public override IEnumerable<Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>> Invoke( KeyValuePair<string,Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>>> kv)
    {
        {
          var setters = kv.Value;
          // Seq.map is lazy, so the tuples are built only when the caller enumerates the result.
          return SeqModule.Map<FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>, Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>>(new KVBindingsHelpers.KeyedSetterPairer(kv), setters);
        }
    }
  }

  [Serializable]
  internal sealed class RegistrationInvoker : FSharpFunc<Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>,Unit>
  {
    public  MELSALIN.Model.KVBindingsSet @this;
    public override Unit Invoke( Tuple<string,FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>> tupledArg)
    {
        {
          var key = tupledArg.Item1;
          var setter = tupledArg.Item2;
          this.@this.regist(key,setter);
          return null;
        }
    }
  }

  /// <summary>
  /// Applies one setter to the captured owner, key and value. InvokeFast passes all three curried
  /// arguments in one call when the setter supports it.
  /// </summary>
  [Serializable]
  internal sealed class SetterApplier : FSharpFunc<FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>,Unit>
  {
    public  string key;
    public  string v;
    public  MELSALIN.Model.IKVOwner x;


    [DebuggerNonUserCode]
    internal SetterApplier( string key,  string v,  MELSALIN.Model.IKVOwner x)
    {
        this.key = key;
        this.v = v;
        this.x = x;
    }
    /// <summary>
    /// The result is the setter's own unit value, so this returns null like the other closures.
    /// </summary>
    public override Unit Invoke( FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>> f)
    {
        {
          return FSharpFunc<MELSALIN.Model.IKVOwner, string>.InvokeFast<string, Unit>(f, this.x, this.key, this.v);
        }
    }
  }

  /// <summary>
  /// Runs every setter in setFs, in list order, against one owner with the same key and value; an
  /// empty list does nothing, and an exception from one setter stops the rest.
  /// </summary>
  [Serializable]
  internal sealed class SetterBatchApplier : FSharpFunc<MELSALIN.Model.IKVOwner,Unit>
  {
    public  string key;
    public  string v;
    public  Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>> setFs;


    [DebuggerNonUserCode]
    internal SetterBatchApplier( string key,  string v,  Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.IKVOwner,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.FSharpFunc<string,Microsoft.FSharp.Core.Unit>>>> setFs)
    {
        this.key = key;
        this.v = v;
        this.setFs = setFs;
    }
    public override Unit Invoke( MELSALIN.Model.IKVOwner x)
    {
        {
          // A new SetterApplier is built for each owner, because the owner is only known when
          // Invoke is called.
          SeqModule.Iterate<FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>>>(new KVBindingsHelpers.SetterApplier(key,v,x), setFs);
          return null;
        }
    }
  }

  /// <summary>
  /// Applies one setter to an owner only when the owner's map holds ownerKey, passing the stored
  /// value; otherwise it does nothing.
  /// </summary>
  [Serializable]
  internal sealed class OwnerKeySetter : FSharpFunc<MELSALIN.Model.IKVOwner,Unit>
  {
    public  FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>> setF;
    public  string ownerKey;


    [DebuggerNonUserCode]
    internal OwnerKeySetter( FSharpFunc<MELSALIN.Model.IKVOwner,FSharpFunc<string,FSharpFunc<string,Unit>>> setF,  string ownerKey)
    {
        this.setF = setF;
        this.ownerKey = ownerKey;
    }
    public override Unit Invoke( MELSALIN.Model.IKVOwner x)
    {
        {
          var ibindingsSet = x;
          // Checking ContainsKey first means the indexer below is reached only for keys that
          // exist; a missing key returns unit without calling setF.
          if (ibindingsSet.KeyValues.map.ContainsKey(ownerKey))
            return FSharpFunc<MELSALIN.Model.IKVOwner, string>.InvokeFast<string, Unit>(setF, x, ownerKey, ibindingsSet.KeyValues[ownerKey]);
          return null;
        }
    }
  }
#endregion IKVOwner.ctor
	}
}
