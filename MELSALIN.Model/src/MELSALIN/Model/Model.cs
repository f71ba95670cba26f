/*
 * Keeps keyed lists of KVOwner items in step with incoming JSON tokens or plain key/value rows,
 * and defines a small value type of two flags with structural equality and ordering. ListKVVM
 * holds one ObservableCollection per list key, each wrapped by a KVCompareContainer. The Set
 * methods build a fresh batch of KVOwner items and hand the whole batch to the container's
 * ApplyList. The Update methods instead pass each incoming row to ApplyTarget, which works on
 * existing items. An item's KVID comes either from its position or from the values of the list's
 * configured ID keys, and UpdateKeyIDs must have run before any lookup by list key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;
using System.Windows;
using System.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Quotations;

using MELSALIN.Common;
namespace MELSALIN.Model
{
    [Serializable]
    public class ListKVVM : KVVM
    {

        /// <summary>
        /// For each list key, the value keys whose values form an item's KVID; an empty sequence
        /// means items are identified by position. The map is ordered by key, so its first entry is
        /// the one with the smallest key.
        /// </summary>
        internal FSharpMap<string, IEnumerable<string>> _keyIDs;

        /// <summary>
        /// Holds one collection per key of _keyIDs. These collections, and the containers over
        /// them, are replaced together by UpdateKeyIDs.
        /// </summary>
        internal FSharpMap<string, ObservableCollection<KVOwner>> _resultLists;

        internal FSharpMap<string, KVCompareContainer> _containers;

        /// <summary>
        /// Ref cell holding this same instance. It is created empty and filled in the constructor
        /// once the object exists.
        /// </summary>
        internal FSharpRef<ListKVVM> @this;

        /// <summary>
        /// keyIDs names, per list key, the value keys whose values make an item's KVID.
        /// </summary>
        public ListKVVM(string url, FSharpMap<string, IEnumerable<string>> keyIDs) : base(url)
        {
            @this = new FSharpRef<ListKVVM>(null);
            @this.contents = this;
            // Must run here: all list and container lookups index maps that only UpdateKeyIDs
            // creates.
            UpdateKeyIDs(keyIDs);
        }

        /// <summary>
        /// One list under the key "", whose items are told apart by their position in the reply.
        /// </summary>
        public ListKVVM() : this(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("", SeqModule.Empty<string>()) }))
        {
        }

        public void SetKVList(JToken jt, IEnumerable<Tuple<string, string>> ctmKV, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt, FSharpMap<string, ICommand> key2Cmd, bool merge)
        {
            setKVList(jt, ctmKV, key2ctmKVFOpt, key2Cmd, merge);
        }

        public void SetKVLists(IEnumerable<IEnumerable<Tuple<string, string>>> kvArray, FSharpMap<string, ICommand> key2Cmd, bool merge)
        {

            ApplyKVArrays(kvArray, key2Cmd, merge);
        }

        public void UpdateKVList<a>(JToken jt, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, a>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
            where a : IEnumerable<Tuple<string, string>>
        {
            updateKVList(jt, listKey, key2ctmKVFOpt, targetKeys);
        }

        public void UpdateKVLists<a>(IEnumerable<IEnumerable<Tuple<string, string>>> kvs, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, a>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
            where a : IEnumerable<Tuple<string, string>>
        {
            UpdateEachKVList(kvs, listKey, key2ctmKVFOpt, targetKeys);
        }

        public ObservableCollection<KVOwner> ResultList {

            get { 
                // The always-true predicate makes FindKey return the first key in map order, so
                // this is the list with the smallest key ("" for the parameterless constructor).
                // It throws KeyNotFoundException when no keys are configured.
                return _resultLists[MapModule.FindKey(FuncConvert.FromFunc<string, IEnumerable<string>, bool>((k, ids) => true), _keyIDs)];
            }
        }

        public ObservableCollection<KVOwner> GetResultListByKey(string listKey)
        {
            // Throws KeyNotFoundException when listKey is not a key of the current _keyIDs.
            return _resultLists[listKey];
        }

        public void UpdateKeyIDs(FSharpMap<string, IEnumerable<string>> ids)
        {
            _keyIDs = ids;
            // Fresh, empty collections are created for every key, so collections handed out before
            // this call are no longer updated afterwards.
            _resultLists = MapModule.Map(FuncConvert.FromFunc<string, IEnumerable<string>, ObservableCollection<KVOwner>>((k, _____) => new ObservableCollection<KVOwner>()), _keyIDs);
            // Runs after _resultLists is assigned, because GetResultListByKey reads the new map;
            // each container wraps the very collection that ResultList and GetResultListByKey
            // return.
            _containers = MapModule.Map(FuncConvert.FromFunc<string, IEnumerable<string>, KVCompareContainer>((k, _____) => new KVCompareContainer(this.GetResultListByKey(k))), _keyIDs);
        }

        internal Tuple<string, string> getID(int index, string key, JObject jo)
        {
            // When no ID keys are configured, the KVID is the item's index as text, so the third
            // item gets "2".
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(_keyIDs[key], SeqModule.Empty<string>()))
            {
                return new Tuple<string, string>("KVID", index.ToString());
            }
            else
            {
                // With ID keys, the ID is the selected values in key order, each after an "@";
                // keys "a","b" selecting "12" and "3" give "@12@3".
                return new Tuple<string, string>(
                "KVID",
                SeqModule.Fold(
                    new Trading.Orders.ListSyncHelpers.JObjectValueJoiner(jo),
                    "",
                    _keyIDs[key])
                );
            }
        }
        internal Tuple<string, string> GetIDFromKVs(int index, string key, IEnumerable<Tuple<string, string>> jo)
        {
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(_keyIDs[key], SeqModule.Empty<string>()))
            {
                return new Tuple<string, string>("KVID", index.ToString());
            }
            else
            {
                // Same joining as getID, but the values are read from the key/value pairs instead
                // of a JObject.
                return new Tuple<string, string>(
                "KVID",
                SeqModule.Fold(
                    new Trading.Orders.ListSyncHelpers.TupleValueJoiner(jo),
                    "",
                    _keyIDs[key])
                );
            }
        }

        internal KVOwner makeKVOwner(
            string key,
            JObject jo,
            IEnumerable<Tuple<string, string>> kvs,
            FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt,
            FSharpMap<string, ICommand> key2Cmd)
        {

            var kvOwner = new KVOwner();
            // A null option is F#'s None: the raw pairs are used unchanged. Otherwise the custom
            // pairs computed from the list key and source object are combined with them through
            // Merge.
            kvOwner.SetKV(
                key2ctmKVFOpt == null ? kvs
                : this.Merge(kvs, key2ctmKVFOpt.Value.Invoke(new Tuple<string, JObject>(key, jo)))
            );

            // The command is set only when key2Cmd has an entry for this list key; lists without
            // one get no command.
            OptionModule.Iterate(FuncConvert.FromAction<ICommand>(cmd => kvOwner.SetCommand(cmd)), key2Cmd.TryFind(key));
            return kvOwner;
        }

        //変換
        internal void applyList<a, b>(
            string key,
            IEnumerable<Tuple<a, b>> array,
            FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt,
            FSharpMap<string, ICommand> key2Cmd, bool merge)
            where a : JObject
            where b : IEnumerable<Tuple<string, string>>
        {
            // ToList builds every KVOwner, running the custom function once per item, before the
            // container sees the batch.
            var jl = SeqModule.ToList(SeqModule.Map(FuncConvert.FromFunc<Tuple<a, b>, KVOwner>(tpl => this.makeKVOwner(key, tpl.Item1, tpl.Item2, key2ctmKVFOpt, key2Cmd)), array));
            _containers[key].ApplyList(jl, merge);
        }

        internal void setKVList(JToken jt, IEnumerable<Tuple<string, string>> ctmKV, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>> key2ctmKVFOpt, FSharpMap<string, ICommand> key2Cmd, bool merge)
        {
            Action<Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>> applyFunc =
                (t) => applyList(
                    t.Item1, t.Item2,
                    key2ctmKVFOpt, key2Cmd, merge);
            // For an object, the top-level values go onto this instance itself (with ctmKV), then
            // joToKVs yields a (list key, items) pair for each configured list key. Tokens that
            // are neither objects nor arrays change nothing.
            if (jt is JObject jo)
            {
                this.SetKV(jo, ctmKV);
                foreach (var t in RestUtil.joToKVs(
                        FuncConvert.FromFunc<int, string, JObject, Tuple<string, string>>(getID),
                        jo,
                        SeqModule.Map(FuncConvert.FromFunc<Tuple<string, IEnumerable<string>>, string>(_ => _.Item1), MapModule.ToSeq(_keyIDs))))
                    applyFunc(t);
            }
            else if (jt is JArray ja)
            {
                // A bare array is always applied to the list under key "", whatever keys are
                // configured; ctmKV is not used on this path.
                applyFunc(new Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>("",
                    RestUtil.jArrToKVs<string>(new Trading.Orders.ListSyncHelpers.IdTupleSelectorAlt(this), "", ja)));
            }
        }
        internal void ApplyKVArrays(IEnumerable<IEnumerable<Tuple<string, string>>> array, FSharpMap<string, ICommand> key2Cmd, bool merge)
        {
            // Targets the first key in map order, the same list ResultList returns. Seq.Head
            // throws when no keys are configured.
            var key = SeqModule.Head(MapModule.ToSeq(_keyIDs)).Item1;
            Action<Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>> applyFunc =
                _ => applyList(key, _.Item2, null, key2Cmd, merge);

            // Each row is paired with a new empty JObject only to fit applyList's item shape; the
            // index is unused, and no custom function is passed, so the rows become KVOwner values
            // as they are.
            applyFunc(new Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>(key, SeqModule.MapIndexed(FuncConvert.FromFunc<int, IEnumerable<Tuple<string, string>>, Tuple<JObject, IEnumerable<Tuple<string, string>>>>((i, a) => new Tuple<JObject, IEnumerable<Tuple<string, string>>>(new JObject(), a)), array)));
        }

        //対象抽出
        internal bool equals(KVOwner kvOwner, IEnumerable<Tuple<string, string>> kvs, IEnumerable<string> targetKey)
        {
            // True only when the match check passes for every target key; an empty targetKey
            // sequence matches any owner.
            return SeqModule.ForAll(new Trading.Orders.ListSyncHelpers.KVMatchChecker(kvOwner, kvs), targetKey);
        }

        //update
        internal void updateKVList<a>(JToken jt, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, JObject>, a>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
            where a : IEnumerable<Tuple<string, string>>
        {
            // For each incoming item, ApplyTarget receives the item's pairs, the target keys, and
            // a function that gives the new pairs for a matched owner. The custom function is
            // called with that owner, so computed values can depend on the existing item.
            Action<Tuple<JObject, IEnumerable<Tuple<string, string>>>> findOprFunc = (__) =>
            {
                _containers[listKey].ApplyTarget(
                    __.Item2,
                    (kvOwner) => key2ctmKVFOpt == null ? __.Item2 : this.Merge(__.Item2, key2ctmKVFOpt.Value.Invoke(new Tuple<string, KVOwner, JObject>(listKey, kvOwner, __.Item1))),
                    targetKeys);
            };

            if (jt is JArray ja)
            {
                // Array items get their position as KVID, regardless of the ID keys configured for
                // listKey.
                foreach (var jo in RestUtil.jArrToKVs<string>(FuncConvert.FromFunc<Tuple<int, string, JObject>, Tuple<string, string>>(iko => new Tuple<string, string>("KVID", iko.Item1.ToString())), "", (JArray)jt)) findOprFunc(jo);
            }
            else if (jt is JObject jo)
            {
                // Only listKey is requested from joToKVs, so Head takes that single list's items.
                // Their KVIDs come from getID, using listKey's ID keys.
                foreach (var jokv in SeqModule.Head(RestUtil.joToKVs(FuncConvert.FromFunc<int, string, JObject, Tuple<string, string>>(getID), jo, new[] { listKey })).Item2)
                    findOprFunc(jokv);
            }
        }
        //update
        internal void UpdateEachKVList<a>(IEnumerable<IEnumerable<Tuple<string, string>>> kvs, string listKey, FSharpOption<FSharpFunc<Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>, a>> key2ctmKVFOpt, IEnumerable<string> targetKeys)
            where a : IEnumerable<Tuple<string, string>>
        {
            // Same per-row flow as updateKVList, but the rows are already key/value pairs, and the
            // custom function receives the row itself in place of a JObject.
            SeqModule.Iterate(FuncConvert.FromAction<IEnumerable<Tuple<string, string>>>(jokv =>
                _containers[listKey].ApplyTarget(
                    jokv,
                    (kvOwner) => key2ctmKVFOpt == null ? jokv : this.Merge(jokv, key2ctmKVFOpt.Value.Invoke(new Tuple<string, KVOwner, IEnumerable<Tuple<string, string>>>(listKey, kvOwner, jokv))),
                    targetKeys)), kvs);

        }
    }
    /// <summary>
    /// Immutable pair of flags with value semantics: two instances are equal, hash alike and sort
    /// together exactly when both flags match. ToString prints the fields with F#'s "%+A" format.
    /// </summary>
    [Serializable]
    public sealed class EvtAppsFlyerAPI : IEquatable<EvtAppsFlyerAPI>,IComparable<EvtAppsFlyerAPI>,System.Collections.IStructuralEquatable,System.IComparable,System.Collections.IStructuralComparable
    {
        public bool AFNyukin {
            get{ return this.NyukinEnabled; }
        }
        public bool AFYakujo {
            get{ return this.YakujoEnabled; }
        }
        public EvtAppsFlyerAPI (bool aFNyukin, bool aFYakujo) {
            this.NyukinEnabled = aFNyukin;
            this.YakujoEnabled = aFYakujo;
        }
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EvtAppsFlyerAPI, string>>(new PrintfFormat<FSharpFunc<EvtAppsFlyerAPI, string>, Unit, string, string, EvtAppsFlyerAPI>("%+A")).Invoke(this);
        }
        /// <summary>
        /// A null argument sorts before any instance. NyukinEnabled is compared first and
        /// YakujoEnabled breaks ties, with false before true; for example, (false, true) against
        /// (true, false) gives -1.
        /// </summary>
        public int CompareTo(EvtAppsFlyerAPI obj) {
            if (obj == null) {
                return 1;
            }
            int result = this.NyukinEnabled.CompareTo(obj.NyukinEnabled);
            if (result != 0) {
                return result;
            }
            return this.YakujoEnabled.CompareTo(obj.YakujoEnabled);
        }
        public int CompareTo(object obj) {
            // Casts directly, so an argument of another type throws InvalidCastException instead
            // of returning false. The comparer overload below also ignores its comparer.
            EvtAppsFlyerAPI other = (EvtAppsFlyerAPI)obj;
            return this.CompareTo(other);
        }
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            EvtAppsFlyerAPI other = (EvtAppsFlyerAPI)obj;
            return this.CompareTo(other);
        }
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            int num = 0;
            // Folds YakujoEnabled in first and NyukinEnabled second, each as 0 or 1, mixing in the
            // running value shifted both ways. With YakujoEnabled true, the first step gives
            // -1640531527 + 1 = -1640531526.
            num = -1640531527 + ((this.YakujoEnabled ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((this.NyukinEnabled ? 1 : 0) + ((num << 6) + (num >> 2)));
            return num;
        }
        public sealed override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// The comparer is not used; equality is plain field-by-field comparison, and null or
        /// another type gives false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            EvtAppsFlyerAPI other = obj as EvtAppsFlyerAPI;
            if (other != null) {
                return this.NyukinEnabled == other.NyukinEnabled && this.YakujoEnabled == other.YakujoEnabled;
            }
            return false;
        }
        public bool Equals(EvtAppsFlyerAPI obj) {
            if (obj != null) {
                return this.NyukinEnabled == obj.NyukinEnabled && this.YakujoEnabled == obj.YakujoEnabled;
            }
            return false;
        }
        public sealed override bool Equals(object obj) {
            EvtAppsFlyerAPI other = obj as EvtAppsFlyerAPI;
            if (other != null) {
                return this.Equals(other);
            }
            return false;
        }
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool NyukinEnabled;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool YakujoEnabled;
    }
}
