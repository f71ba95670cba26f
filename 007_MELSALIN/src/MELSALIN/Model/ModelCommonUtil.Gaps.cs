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
        internal sealed partial class SymbolHistoryToJson
        {
            /// <summary>
            /// One saved history entry, in the keys the history parser reads back (SymbolCode,
            /// Name, SecT and Ex as their integers).
            /// </summary>
            public override JsonRenderUtil.JRVal Invoke(ModelCommonUtil.SymbolHistory h)
            {
                return JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray(new[] {
                    new Tuple<string, JsonRenderUtil.JRVal>("Symbol", JsonRenderUtil.JRVal.NewJRStr(h.Symbol)),
                    new Tuple<string, JsonRenderUtil.JRVal>("SymbolCode", JsonRenderUtil.JRVal.NewJRStr(h.SymbolCode)),
                    new Tuple<string, JsonRenderUtil.JRVal>("Name", JsonRenderUtil.JRVal.NewJRStr(h.Name)),
                    new Tuple<string, JsonRenderUtil.JRVal>("SecT", JsonRenderUtil.JRVal.NewJRInt((int)h.SecT)),
                    new Tuple<string, JsonRenderUtil.JRVal>("Ex", JsonRenderUtil.JRVal.NewJRInt((int)h.Ex))
                }));
            }
        }
    }
}
