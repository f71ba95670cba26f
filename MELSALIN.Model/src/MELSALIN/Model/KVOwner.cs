/*
 * Keeps a string key/value state for an object and lets other code bind callbacks to single keys
 * of it. KVOwner holds the current values in a KVMapWrapper, along with previous and stored maps,
 * and publishes pair-change, summary-change and property-change events; its public and interface
 * members fail until initStage reaches 1. KVBindingsSet keeps a list of setter callbacks per owner
 * key. Attaching an owner subscribes the set to that owner's pair-change event and replays every
 * binding, and each registration or change then calls the matching setters with the owner, key and
 * value. KVOwnerComparer matches owners by their "KVID" entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class KVOwner : IKVOwner, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Self reference cell; raisePropChanged passes its contents as the event sender, after
        /// CheckThis.
        /// </summary>
        internal FSharpRef<KVOwner> @this;
        /// <summary>
        /// Backing event for INotifyPropertyChanged.PropertyChanged, so handlers added through
        /// either the interface event or the PropertyChanged property end up here.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> propChanged;
        internal KVMapWrapper _kvMap;
        internal Microsoft.FSharp.Collections.FSharpMap<string, string> _prevKvMap;
        internal Microsoft.FSharp.Collections.FSharpMap<string, string> _storedMap;
        internal
        Microsoft.FSharp.Control.FSharpEvent<Tuple<string, string>> _onKVPairChanged;
        internal Microsoft.FSharp.Control.FSharpEvent<Unit> _onKVPairSummaryChanged;
        internal FSharpOption<ICommand> cmd;
        /// <summary>
        /// Gate for the public and interface members: while it is below 1 they fail through
        /// FailInit, so it must be raised before the object is used.
        /// </summary>
        internal int initStage;

        /// <summary>
        /// Presents the explicit INotifyPropertyChanged event as an F# IEvent. Add and remove on
        /// the returned value go through the interface event into propChanged, and the third
        /// converter turns a curried F# function into a PropertyChangedEventHandler.
        /// </summary>
        public Microsoft.FSharp.Control.IEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> PropertyChanged
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                INotifyPropertyChanged kVOwner = this;
                return
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => { kVOwner.PropertyChanged += handler; return null; }),
                    FSharpFunc<PropertyChangedEventHandler, Unit>.FromConverter(handler => { kVOwner.PropertyChanged -= handler; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>.FromConverter(
                        f => new PropertyChangedEventHandler((sender, args) => f.Invoke(sender).Invoke(args))));
            }
        }


        /// <summary>
        /// Like PrevKV and StoredKV, this forwards to the explicit IKVOwner implementation, so both
        /// access paths share one check and read the same field.
        /// </summary>
        public KVMapWrapper KeyValues
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return ((IKVOwner)this).KeyValues;
            }
        }


        public Microsoft.FSharp.Collections.FSharpMap<string, string> PrevKV
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return ((IKVOwner)this).PrevKV;
            }
        }


        public Microsoft.FSharp.Collections.FSharpMap<string, string> StoredKV
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return ((IKVOwner)this).StoredKV;
            }
        }


        /// <summary>
        /// Forwards to the explicit IKVOwner.SetKV, where the new pairs are applied.
        /// </summary>
        public void SetKV(IEnumerable<Tuple<string, string>> newKV)
        {
            if (initStage < 1)
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            ((IKVOwner)this).SetKV(newKV);
        }


        /// <summary>
        /// Forwards to IKVOwner.SetStoredKV, which only updates _storedMap.
        /// </summary>
        public void SetStoredKV(string key, string value)
        {
            if (initStage < 1)
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            ((IKVOwner)this).SetStoredKV(key, value);
        }


        /// <summary>
        /// Each add and remove builds a fresh adapter over IKVOwner.OnKVPairChanged. The adapter
        /// only forwards to the interface event, so the handler lands in _onKVPairChanged either
        /// way, and removing the same delegate undoes an earlier add.
        /// </summary>
        public event Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>> OnKVPairChanged
        {
            add
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                IKVOwner kVOwner = this;
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>>)Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(
                    FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { kVOwner.OnKVPairChanged += handler; return null; }),
                    FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { kVOwner.OnKVPairChanged -= handler; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>.FromConverter(
                        f => new FSharpHandler<Tuple<string, string>>((sender, args) => f.Invoke(sender).Invoke(args))))).AddHandler(value);
            }
            remove
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                IKVOwner kVOwner = this;
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>>)Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(
                    FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { kVOwner.OnKVPairChanged += handler; return null; }),
                    FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { kVOwner.OnKVPairChanged -= handler; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>.FromConverter(
                        f => new FSharpHandler<Tuple<string, string>>((sender, args) => f.Invoke(sender).Invoke(args))))).RemoveHandler(value);
            }
        }


        /// <summary>
        /// Replaces any earlier command; SomeCommand returns the value stored here.
        /// </summary>
        public void SetCommand(ICommand command)
        {
            if (initStage < 1)
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            cmd = Microsoft.FSharp.Core.FSharpOption<ICommand>.Some(command);
        }


        public ICommand SomeCommand
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return cmd.Value;
            }
        }


        /// <summary>
        /// Handlers go straight onto propChanged's published event, so raisePropChanged reaches
        /// them.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<PropertyChangedEventHandler>)propChanged.Publish).AddHandler(value);
            }
            remove
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<PropertyChangedEventHandler>)propChanged.Publish).RemoveHandler(value);
            }
        }


        /// <summary>
        /// Returns the live wrapper instance held in _kvMap. KVBindingsSet and KVOwnerComparer read
        /// its map directly.
        /// </summary>
        KVMapWrapper IKVOwner.KeyValues
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _kvMap;
            }
        }


        Microsoft.FSharp.Collections.FSharpMap<string, string> IKVOwner.PrevKV
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _prevKvMap;
            }
        }


        Microsoft.FSharp.Collections.FSharpMap<string, string> IKVOwner.StoredKV
        {
            get
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _storedMap;
            }
        }


        void IKVOwner.SetStoredKV(string key, string value)
        {
            if (initStage < 1)
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            // FSharpMap.Add returns a new map and replaces any value already held for the key. For
            // example, storing ("a","1") and then ("a","2") leaves a→2. The field is reassigned,
            // and no event is raised here.
            _storedMap = _storedMap.Add(key, value);
        }


        event Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>> IKVOwner.OnKVPairChanged
        {
            add
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>>)_onKVPairChanged.Publish).AddHandler(value);
            }
            remove
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Tuple<string, string>>>)_onKVPairChanged.Publish).RemoveHandler(value);
            }
        }

        /// <summary>
        /// Unit-valued event carrying no pair; handlers are kept in _onKVPairSummaryChanged.
        /// </summary>
        event Microsoft.FSharp.Control.FSharpHandler<Unit> IKVOwner.OnKVPairSummaryChanged
        {
            add
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Unit>>)_onKVPairSummaryChanged.Publish).AddHandler(value);
            }
            remove
            {
                if (initStage < 1)
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
                ((Microsoft.FSharp.Control.IDelegateEvent<Microsoft.FSharp.Control.FSharpHandler<Unit>>)_onKVPairSummaryChanged.Publish).RemoveHandler(value);
            }
        }


        internal void raisePropChanged(string propName)
        {
            propChanged.Trigger(Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<KVOwner>(@this.contents), new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
    }


    [Serializable]
    public partial class KVOwnerComparer : System.Collections.Generic.IEqualityComparer<KVOwner>
    {

        /// <summary>
        /// Owners are equal only when both have a "KVID" entry with equal strings. For example,
        /// KVID "7" and "7" gives true, "7" and "8" gives false. Two owners without KVID, even the
        /// same instance, give false.
        /// </summary>
        bool System.Collections.Generic.IEqualityComparer<KVOwner>.Equals(KVOwner x, KVOwner y)
        {
            bool flag1 = x.KeyValues.map.ContainsKey("KVID");
            bool flag2 = y.KeyValues.map.ContainsKey("KVID");
            if (flag1 && flag2)
            {
                return string.Equals(x.KeyValues.map["KVID"], y.KeyValues.map["KVID"]);
            }
            else
            {
                return false;
            }
        }
    }


    [Serializable]
    public class KVBindingsSet
    {
        /// <summary>
        /// Owner key to setter callbacks, newest first. Each setter is called as
        /// setF(owner)(key)(value).
        /// </summary>
        internal FSharpMap<string, FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>> _oKeyToBMap;
        internal FSharpOption<IKVOwner> _kvOwner;
        /// <summary>
        /// Subscription to the current owner's OnKVPairChanged; it is disposed when KVOwner is
        /// reassigned.
        /// </summary>
        internal FSharpOption<IDisposable> _evtDisp;
        /// <summary>
        /// Maps a key passed to Regist to the key used in the owner's map; it is set by
        /// SetUserKeyToOwnerKey.
        /// </summary>
        internal FSharpFunc<string, string> _userKeyToOwnerKey;

        /// <summary>
        /// Keys missing from the table pass through unchanged. With ("Name","KVName"), "Name"
        /// becomes "KVName" and "Age" stays "Age". MapModule.OfSeq keeps the last pair for a
        /// duplicate user key. Only later registrations use the new table, until ResetBindings
        /// re-registers the existing ones.
        /// </summary>
        public void SetUserKeyToOwnerKey(IEnumerable<Tuple<string, string>> uToOs)
        {
            FSharpMap<string, string> userToOMap = MapModule.OfSeq<string, string>(uToOs);
            _userKeyToOwnerKey = FSharpFunc<string, string>.FromConverter(userKey =>
            {
                FSharpOption<string> ownerKey = userToOMap.TryFind(userKey);
                return null != ownerKey ? ownerKey.Value : userKey;
            });
        }


        public FSharpOption<IKVOwner> KVOwner
        {
            get
            {
                return _kvOwner;
            }
            set
            {
                // The old subscription goes first, so changes on the previous owner no longer
                // reach onPairChgd.
                OptionModule.Iterate<IDisposable>(FSharpFunc<IDisposable, Unit>.FromConverter(disp => { disp.Dispose(); return null; }), _evtDisp);
                _kvOwner = value;
                // Runs only when the new value is Some. Assigning None leaves the set without an
                // owner, so setters run on neither registration nor change.
                OptionModule.Iterate<IKVOwner>(FSharpFunc<IKVOwner, Unit>.FromConverter(owner =>
                {
                    IEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>> pairChanged =
                        Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, string>>, Tuple<string, string>>(
                            FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { owner.OnKVPairChanged += handler; return null; }),
                            FSharpFunc<FSharpHandler<Tuple<string, string>>, Unit>.FromConverter(handler => { owner.OnKVPairChanged -= handler; return null; }),
                            FSharpFunc<FSharpFunc<object, FSharpFunc<Tuple<string, string>, Unit>>, FSharpHandler<Tuple<string, string>>>.FromConverter(
                                f => new FSharpHandler<Tuple<string, string>>((sender, args) => f.Invoke(sender).Invoke(args))));
                    // Routes each (key, value) pair the owner raises to onPairChgd.
                    _evtDisp = FSharpOption<IDisposable>.Some(ObservableModule.Subscribe<Tuple<string, string>>(
                        FSharpFunc<Tuple<string, string>, Unit>.FromConverter(pair => { onPairChgd(pair.Item1, pair.Item2); return null; }), pairChanged));
                    // Replays every binding against the new owner so bound targets pick up its
                    // current values.
                    ResetBindings();
                    return null;
                }), _kvOwner);
            }
        }


        /// <summary>
        /// Public entry to regist: the key is translated, the setter is stored, and it runs at once
        /// if the owner already has that key.
        /// </summary>
        public void Regist(string key, FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>> setF)
        {
            regist(key, setF);
        }


        /// <summary>
        /// Clears the bindings and registers each stored setter again, which reruns every setter
        /// that has a current value.
        /// </summary>
        public void ResetBindings()
        {
            // The pairs are read from the map object held now. FSharpMap is immutable, so emptying
            // the field on the next line and adding to it inside the loop leave them unchanged.
            // Order per key reverses on each reset: [f2; f1] is replayed as f2 then f1, and Cons
            // then gives [f1; f2].
            IEnumerable<Tuple<string, FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>> p2_resetF = _oKeyToBMap.SelectMany((p2) => p2.Value, (p2, resetF) => Tuple.Create(p2.Key, resetF));
            _oKeyToBMap = MapModule.Empty<string, FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>>();
            foreach (var tupledArg in p2_resetF)
            {
                // Stored keys are already owner keys but pass through _userKeyToOwnerKey again. A
                // stored "KVName" stays "KVName" unless it also appears as a user key in the
                // table.
                regist(tupledArg.Item1, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Called with the owner-side key of a changed pair. It does nothing when no setter is
        /// bound to that key or no owner is attached. Otherwise it runs the setters newest first
        /// with the attached owner.
        /// </summary>
        internal void onPairChgd(string key, string v)
        {
            FSharpOption<FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>> tmp = _oKeyToBMap.TryFind(key);
            if (null != tmp)
            {
                FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>> funL = tmp.Value;
                OptionModule.Iterate<IKVOwner>(FSharpFunc<IKVOwner, Unit>.FromConverter(owner =>
                {
                    foreach (var setF in funL)
                    {
                        setF.Invoke(owner).Invoke(key).Invoke(v);
                    }
                    return null;
                }), _kvOwner);
            }
        }

        internal void regist(string key, FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>> setF)
        {
            // Bindings are stored and looked up by owner key, which matches the keys in the
            // owner's change events and map.
            string oKey = _userKeyToOwnerKey.Invoke(key);
            FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>> tmp;
            var found = _oKeyToBMap.TryFind(oKey); if (null != found) { tmp = found.Value; } else { tmp = ListModule.Empty<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>(); }
            FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>> funL = tmp;
            KVBindingsSet @this = this;
            // Cons puts the new setter at the head, so later registrations run first in
            // onPairChgd.
            @this._oKeyToBMap = _oKeyToBMap.Add(oKey, FSharpList<FSharpFunc<IKVOwner, FSharpFunc<string, FSharpFunc<string, Unit>>>>.Cons(setF, funL));
            // Applies the setter at once when the owner already has the key; otherwise it first
            // runs on the next change event for that key.
            OptionModule.Iterate<IKVOwner>(FSharpFunc<IKVOwner, Unit>.FromConverter(owner =>
            {
                if (owner.KeyValues.map.ContainsKey(oKey))
                {
                    setF.Invoke(owner).Invoke(oKey).Invoke(owner.KeyValues.map[oKey]);
                }
                return null;
            }), _kvOwner);
        }
    }
}
