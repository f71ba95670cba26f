namespace MELSALIN.Model
{
    // The IKVValueConverter side of the converters whose conversion their own files hold.
    public partial class DateTimeFormat
    {
        object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value) => this.conv(key, value);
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
