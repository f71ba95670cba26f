using System;

using Microsoft.FSharp.Core;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart.Proto
{
    public static partial class Util
    {
        /// <summary>
        /// The view's index-to-position map for the given node, paired with the node. None unless
        /// the view is a TSView or TByTView and a node is given.
        /// </summary>
        public static FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>> FindNodeIndexFunc(IView view, FSharpOption<SymbolDataNode> dNodeOpt)
        {
            if (dNodeOpt == null) return null;
            TSView tsView = view as TSView;
            if (tsView != null)
                return FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>>.Some(Tuple.Create(tsView.NodeToIndToInter.Invoke(dNodeOpt.Value), dNodeOpt.Value));
            TByTView tbytView = view as TByTView;
            if (tbytView != null)
                return FSharpOption<Tuple<FSharpFunc<int, double>, SymbolDataNode>>.Some(Tuple.Create(tbytView.NodeToIndToInter.Invoke(dNodeOpt.Value), dNodeOpt.Value));
            return null;
        }
    }
}
