using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

// The bodies of ModelCommonUtil closures whose pieces hold only their fields, written from their
// names and the sibling closures.
namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class SetMembershipFilter<T>
        {
            public override bool Invoke(T x) => SetModule.Contains<T>(x, this.AllowedSet);
        }

        internal sealed partial class SetExclusionFilter<T>
        {
            public override bool Invoke(T x) => !SetModule.Contains<T>(x, this.DeniedSet);
        }

        internal sealed partial class KeyMapper<T, TResult>
        {
            /// <summary>Maps a (name, value) pair through its name.</summary>
            public override TResult Invoke(Tuple<string, T> nv) => this.nameF.Invoke(nv.Item1);
        }

        internal sealed partial class PriceFitPredicate
        {
            /// <summary>The tick band that holds Price (same fit rule as MatchUpperRange).</summary>
            public override bool Invoke(CommonType.TickSizeInfo t) => ModelCommonUtil.fit(this.Price, t);
        }

        internal sealed partial class PriceFitFilter
        {
            public override bool Invoke(CommonType.TickSizeInfo t) => ModelCommonUtil.fit(this.Price, t);
        }
    }
}
