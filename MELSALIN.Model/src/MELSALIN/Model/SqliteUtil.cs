using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>Key-value rows built for lists (the available-capacity rows of the order panels).</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SqliteUtil
    {
        /// <summary>
        /// One row under the key path keyPath ("group/name"): KV "Name" is the path's last part,
        /// with "Value" and "Unit" beside it, the keys the asset rows show (AssetView). The only
        /// caller passes asEmbedded true; the row does not depend on it.
        /// </summary>
        public static KVOwner newKVItemF(string keyPath, bool asEmbedded, string value, string unit)
        {
            string name = keyPath.Substring(keyPath.LastIndexOf('/') + 1);
            KVOwner kv = new KVOwner();
            ((IKVOwner)kv).SetKV(ListModule.OfArray(new[] { Tuple.Create("Name", name), Tuple.Create("Value", value), Tuple.Create("Unit", unit) }));
            return kv;
        }
    }
}
