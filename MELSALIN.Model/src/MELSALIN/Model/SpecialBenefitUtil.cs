using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    /// <summary>
    /// The stockholder benefit (株主優待) search: the search screen fills the seven conditions as text (an empty
    /// text leaves a condition out), the result screen asks for at most 200 rows, a symbol's
    /// benefit page for all of them.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SpecialBenefitUtil
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class StockHolderReqParam
        {
            internal string symbol;
            internal string month;
            internal string category;
            internal string subCategory;
            internal string amount;
            internal string amountType;
            internal string marginNewSell;

            public StockHolderReqParam(string symbol, string month, string category, string subCategory, string amount, string amountType, string marginNewSell)
            {
                this.symbol = symbol;
                this.month = month;
                this.category = category;
                this.subCategory = subCategory;
                this.amount = amount;
                this.amountType = amountType;
                this.marginNewSell = marginNewSell;
            }

            public string Symbol => symbol;
            public string Month => month;
            public string Category => category;
            public string SubCategory => subCategory;
            public string Amount => amount;
            public string AmountType => amountType;
            public string MarginNewSell => marginNewSell;
        }

        /// <summary>
        /// The query of a search: each non-empty condition as Name=value, in the record's order,
        /// then _take when a row limit is given.
        /// </summary>
        public static string toQuery(StockHolderReqParam prm, FSharpOption<int> takeOpt)
        {
            var ps = new List<string>();
            void add(string name, string v)
            {
                if (!string.IsNullOrEmpty(v))
                    ps.Add(name + "=" + v);
            }
            add("Symbol", prm.symbol);
            add("Month", prm.month);
            add("Category", prm.category);
            add("SubCategory", prm.subCategory);
            add("Amount", prm.amount);
            add("AmountType", prm.amountType);
            add("MarginNewSell", prm.marginNewSell);
            if (takeOpt != null)
                ps.Add("_take=" + takeOpt.Value.ToString());
            return string.Join("&", ps);
        }

        /// <summary>Sends the search; the reply goes to convF.</summary>
        public static void reqStockholderBenefit(StockHolderReqParam prm, FSharpOption<int> takeOpt, FSharpFunc<JToken, Unit> convF)
        {
            RestUtil.reqSA("StockholderBenefit", toQuery(prm, takeOpt), convF, FuncConvert.FromAction(() => { }));
        }

        /// <summary>
        /// The values a benefit row adds to those of its reply object: none, the views bind the
        /// reply's own keys.
        /// </summary>
        public static IEnumerable<Tuple<string, string>> key2ctmKVOpt<a>(string key, JObject data)
        {
            return Enumerable.Empty<Tuple<string, string>>();
        }
    }

    /// <summary>
    /// Function objects of the symbol's benefit page (SpecialBenefitDetailViewModel).
    /// </summary>
    internal static class BenefitParserStore
    {
        /// <summary>Asks again for the symbol's benefits when the symbol information asks for a reload.</summary>
        [Serializable]
        internal sealed class ReqInvoker : FSharpFunc<Unit, Unit>
        {
            public SpecialBenefitDetailViewModel @this;

            internal ReqInvoker(SpecialBenefitDetailViewModel @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                @this.RequestStockholderBenefit();
                return null;
            }
        }

        /// <summary>The values a benefit row adds to its reply object (SpecialBenefitUtil.key2ctmKVOpt).</summary>
        [Serializable]
        internal sealed class KeyValueMapper : FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>
        {
            public override IEnumerable<Tuple<string, string>> Invoke(Tuple<string, JObject> tupledArg)
            {
                return SpecialBenefitUtil.key2ctmKVOpt<string>(tupledArg.Item1, tupledArg.Item2);
            }
        }
    }
}
