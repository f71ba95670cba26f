namespace MELSALIN.Model
{
    // The IKVValueConverter side of the converters whose conversion their own files hold.
    public partial class DateTimeFormat
    {
        object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value) => this.conv(key, value);
        // A value is read with the pattern inp and shown with the pattern out.
        public DateTimeFormat(string inp, string @out) { this.inp = inp; this.@out = @out; }
    }

    public partial class DateTimeEmptyFormat
    {
        object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value) => this.FormatDateTime(key, value);
    }

    public partial class ArrowFormat
    {
        object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value) => this.Conv(kvOwner, key, value);
    }
}

namespace MELSALIN.Model
{
    public partial class KVOwner
    {
        /// <summary>
        /// The empty owner list that observable lists start from before their first reply.
        /// </summary>
        public static KVOwner[] Default => new KVOwner[0];

        /// <summary>
        /// An owner starts with no values, no stored values and no command.
        /// </summary>
        public KVOwner()
        {
            @this = new Microsoft.FSharp.Core.FSharpRef<KVOwner>(null);
            @this.contents = this;
            propChanged = new Microsoft.FSharp.Control.FSharpEvent<System.ComponentModel.PropertyChangedEventHandler, System.ComponentModel.PropertyChangedEventArgs>();
            _kvMap = new KVMapWrapper { map = Microsoft.FSharp.Collections.MapModule.Empty<string, string>() };
            _prevKvMap = Microsoft.FSharp.Collections.MapModule.Empty<string, string>();
            _storedMap = Microsoft.FSharp.Collections.MapModule.Empty<string, string>();
            _onKVPairChanged = new Microsoft.FSharp.Control.FSharpEvent<System.Tuple<string, string>>();
            _onKVPairSummaryChanged = new Microsoft.FSharp.Control.FSharpEvent<Microsoft.FSharp.Core.Unit>();
            cmd = null;
            initStage = 1;
        }

        /// <summary>
        /// The values under the name the views bind to ("KV.[Name]"); the same wrapper as KeyValues.
        /// </summary>
        public KVMapWrapper KV => KeyValues;

        /// <summary>
        /// The pairs are laid over the current values (a repeated key keeps its last value) and the
        /// values before the call become PrevKV. Each pair whose value is new or changed is raised
        /// through OnKVPairChanged, then the summary event and the view's "KV" change follow.
        /// </summary>
        void IKVOwner.SetKV(System.Collections.Generic.IEnumerable<System.Tuple<string, string>> newKV)
        {
            if (initStage < 1)
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
            Microsoft.FSharp.Collections.FSharpMap<string, string> prev = _kvMap.map;
            Microsoft.FSharp.Collections.FSharpMap<string, string> next = prev;
            foreach (System.Tuple<string, string> kv in newKV)
            {
                next = next.Add(kv.Item1, kv.Item2);
            }
            _prevKvMap = prev;
            _kvMap.map = next;
            foreach (System.Collections.Generic.KeyValuePair<string, string> kv in next)
            {
                Microsoft.FSharp.Core.FSharpOption<string> old = prev.TryFind(kv.Key);
                if (old == null || !string.Equals(old.Value, kv.Value))
                {
                    _onKVPairChanged.Trigger(System.Tuple.Create(kv.Key, kv.Value));
                }
            }
            _onKVPairSummaryChanged.Trigger(null);
            raisePropChanged("KV");
            raisePropChanged("KeyValues");
        }
    }

    public partial class KVMapWrapper
    {
        /// <summary>
        /// The value under key; a missing key throws KeyNotFoundException, which a view's binding
        /// takes as no value.
        /// </summary>
        public string this[string key] => map[key];

        public Microsoft.FSharp.Collections.FSharpMap<string, string> Map => map;
    }

    public partial class KVOwnerComparer
    {
        /// <summary>
        /// Owners that Equals matches share their KVID, so the hash is the KVID's; owners without a
        /// KVID (never equal to anything) all hash alike.
        /// </summary>
        int System.Collections.Generic.IEqualityComparer<KVOwner>.GetHashCode(KVOwner x)
        {
            return x.KeyValues.map.ContainsKey("KVID") ? x.KeyValues.map["KVID"].GetHashCode() : 0;
        }
    }
}
