/*
 * Ranking helpers: they build ranking request query strings, pull the distinct category and
 * exchange choices out of ranking tuples, map a category's value names from a JSON row into
 * key/value pairs, and route navigation. The sector-index category "業種別指数" is special-cased
 * throughout: it forces SecT.Index and ExchangeCode.Tse when navigating and gets its ChangedRatio
 * filter from the ranking type rather than the category. The parameter selector is static state
 * shared with RankingFunctions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using Trading.Orders;

namespace MELSALIN.Model
{
    public static class RankingUtil
    {
        /// <summary>
        /// Reads and writes RankingFunctions.RankingParamSelector directly, so assigning here
        /// replaces the selector for every caller of that shared field.
        /// </summary>
        public static FSharpFunc<SecT, RankingVMParam> secTtoRankingVMParamF
        {
            get
            {
                return RankingFunctions.RankingParamSelector;
            }
            set
            {
                RankingFunctions.RankingParamSelector = value;
            }
        }

        public static void navToDetail<a>(
            string cate
          , a prms_0
          , SecT prms_1
          , string prms_2
          , string prms_3
          , ExchangeCode prms_4
          , string prms_5) {
            var set01 = new Tuple<a, SecT, string, string, ExchangeCode, string>(prms_0, prms_1, prms_2, prms_3, prms_4, prms_5);
            // For the sector-index category only, the security type and exchange are overridden
            // with Index and Tse; the other four values always pass through unchanged.
            var set02 = cate == "業種別指数" ? new Tuple<a, SecT, string, string, ExchangeCode, string>(prms_0, SecT.Index, prms_2, prms_3, ExchangeCode.Tse, prms_5) : set01;
            ModelCommonUtil.navToDetail<a>(set02.Item1, set02.Item2, set02.Item3, set02.Item4, set02.Item5, set02.Item6);
        }

        public static void overwrapOrdTypeSele<a>(
            string cate
          , a prms_0
          , SecT prms_1
          , string prms_2
          , string prms_3
          , ExchangeCode prms_4
          , string prms_5) {
            // For the sector-index category, order-type selection is skipped entirely and the
            // detail screen is opened instead, with the same Index/Tse override as navToDetail.
            if (cate == "業種別指数") {
                ModelCommonUtil.navToDetail<a>(prms_0, SecT.Index, prms_2, prms_3, ExchangeCode.Tse, prms_5);
            } else {
                OrderTypeSeleUtil.overwrapOrdTypeSele<a>(prms_0, prms_1, prms_2, prms_3, prms_4, prms_5);
            }
        }

        public static string getWhereStr(string cate, string t) {
            if (cate == "値上がり率") {
                return "&_where=ChangedRatio>0";
            } else if (cate == "値下がり率") {
                return "&_where=ChangedRatio<0";
            } else if (cate == "業種別指数") {
                // Within the sector-index category the direction depends on the ranking type:
                // "801" keeps positive ChangedRatio rows, "802" negative ones, and any other type
                // gets no filter.
                if (t == "801") {
                    return "&_where=ChangedRatio>0";

                } else if (t == "802") {
                    return "&_where=ChangedRatio<0";

                } else {
                    return "";
                }
            } else {
                return "";
            }
        }

        /// <summary>
        /// Each distinct Item1 is paired with itself, in order of first appearance; an empty input
        /// gives an empty list.
        /// </summary>
        public static FSharpList<Tuple<a, a>> categories<a,b,c>(FSharpList<Tuple<a, b, c>> ranks) {
            // Item1 = カテゴリ, Item2 = 取引所名
            return ListModule.OfSeq(ranks.Select(rank => { return rank.Item1; })
                    .Distinct()
                    .Select(n => { return new Tuple<a, a>(n, n); }));
        }

        public static FSharpList<Tuple<b, b>> exchanges<a,b,c>(FSharpList<Tuple<a, b, c>> ranks) {
            // Item1 = カテゴリ, Item2 = 取引所名
            return ListModule.OfSeq(ranks.Select(rank => { return rank.Item2; })
                    .Distinct()
                    .Select(n => { return new Tuple<b, b>(n, n); }));
        }

        /// <summary>
        /// Same as exchanges, but only rows whose Item1 equals ca under F# generic equality are
        /// used.
        /// </summary>
        public static FSharpList<Tuple<b, b>> getExchanges<a,b, c>(FSharpList<Tuple<a, b, c>> ranks, a ca) {
            return ListModule.OfSeq(ranks.Where(rank => { return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(rank.Item1, ca); })
                        .Select(rank => { return rank.Item2; })
                        .Distinct()
                        .Select(n => { return new Tuple<b, b>(n, n); }));
        }

        public static Tuple<a, b, c, d, e> getValueNameUnit<a, b, c, d, e>(FSharpList<Tuple<a, b, c, d, e>> valueNamesUnit, a category) {
            // ListModule.Find throws KeyNotFoundException when no entry matches the category.
            return ListModule.Find(FSharpFunc<Tuple<a, b, c, d, e>, bool>.FromConverter(item => { return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(category, item.Item1); }), valueNamesUnit);
        }
        public static IEnumerable<Tuple<string, string>> key2ctmKV<a>(FSharpList<Tuple<a, string, string, string, string>> valueNamesUnit, string key, JObject jo, a category) {
            // The lookup runs before the key check, so an unknown category throws even when key is
            // not "ResultList".
            var valueNameUnits = getValueNameUnit(valueNamesUnit, category);
            var unit = valueNameUnits.Item4;
            var valueName2 = valueNameUnits.Item3;
            var format = valueNameUnits.Item5;
            var valueName1 = valueNameUnits.Item2;

            if (key == "ResultList") {
                // An empty value name yields "" without reading the JSON object.
                var v1 = valueName1 != "" ? jo[valueName1].Value<string>()
                                        : "";
                var v2 = valueName2 != "" ? jo[valueName2].Value<string>()
                                        : "";
                // The result always has four pairs, in the order v1, v2, Unit, Format.
                return FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("v1", v1),
                                FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("v2", v2),
                                    FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Unit", unit),
                                        FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Format", format),
                                            FSharpList<Tuple<string, string>>.Empty))));
            } else {
                return Enumerable.Empty<Tuple<string, string>>();
            }

        }
        public static string reqParamFormat<a>(string rankingType, a reqTake, string dayCount, string cate) {
            // rankingType doubles as the t argument of getWhereStr.
            var whereStr = getWhereStr(cate, rankingType);
            // Example: rankingType "801", reqTake 20, cate "業種別指数" gives
            // "Type=801&_take=20&_where=ChangedRatio>0"; with dayCount "5" it gives
            // "Type=801&DayBefore=5&_take=20&_where=ChangedRatio>0".
            if (dayCount == "") {
                return String.Format("Type={0}&_take={1}{2}", rankingType, reqTake, whereStr);
            } else {
                return String.Format("Type={0}&DayBefore={1}&_take={2}{3}", rankingType, dayCount, reqTake, whereStr);
            }
        }

        /// <summary>
        /// F# function object that ignores its SecT argument and returns
        /// Environment.rankingVMParam, read afresh on each Invoke, so every security type gets the
        /// same parameters.
        /// </summary>
        [Serializable]
        internal sealed class RankingVMParamGetter : FSharpFunc<SecT, RankingVMParam> {
            internal RankingVMParamGetter() {
            }

            public override RankingVMParam Invoke(SecT secT) {
                return Environment.rankingVMParam;
            }
        }

    }
}
