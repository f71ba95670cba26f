using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using Microsoft.FSharp.Linq;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
namespace MELSALIN.Model
{
    /// <summary>
    /// The index symbol list adds coach-mark display tied to activation. It has its own init guard,
    /// _initState2.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class IndexSymbolListVM : GeneralSymbolListVMBase
    {
        internal CoachMark.CoachMarkNavigater coachMarkNavi;
        internal int _initState2;

        /// <summary>
        /// The main indices (IndexSymbolList, every field): with no saved selection the indices
        /// whose code starts with "1", kept as the selection after the first load; a tapped row
        /// opens its chart. Its coach mark is the Index set, shown while the list is active.
        /// </summary>
        public IndexSymbolListVM()
            : base("IndexSymbolList", new Trading.Orders.SymbolListHelpers.NavToChartHandlerA(), false, "", "", true)
        {
            this.coachMarkNavi = new CoachMark.CoachMarkNavigater(CoachMark.CoachMarkPageType.Index);
            this._initState2 = 1;
        }

        public override void OnActivate()
        {
            if (_initState2 < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            // The base activation runs first, so polling may already be requested before the coach
            // mark shows.
            base.OnActivate();
            this.coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            if (_initState2 < 1)
            {
                IntrinsicFunctions.FailInit();
            }
            else
            {
            }

            base.OnDeactivate();
            this.coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }
    }
}
