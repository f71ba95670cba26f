/*
 * Holds replace-order helpers of the RepUtil module and the second half of ReplacePanelSaveData's
 * structural comparison, equality and hash. The price step leaves a replace unchanged unless the
 * price moved. The panel checks e0004rep, BuildReplaceCheck and e0106rep each chain shared price
 * steps into one Check value. OrdTypeParser reads ten trigger order texts and an after price type
 * from JSON into a RepTrgOrdCond. The comparison and equality helpers continue after the caller's
 * st1Opt step, through st2Opt to omitConfirm, while the hash folds every field from omitConfirm
 * back to numOpt. A new record field has to join all of them.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MELSALIN.Model
{
    // Members of the RepUtil module that its pieces call: the
    // later half of ReplacePanelSaveData's structural comparison, equality and hash (fields in
    // declaration order) and the price step of a replace.
    public static partial class RepUtil
    {
        /// <summary>The new limit price goes into the replace only when it differs from the order's price.</summary>
        public static OrderUtil.Replace repPriceNeedBe(decimal orgPrice, decimal price, BaseDef.OrderType ordT, OrderUtil.Replace rep)
        {
            // Decimal equality compares values, so 100 and 100.0 count as the same price and the
            // replace comes back as it was. Only a changed price goes through OrderUtil.repPrice,
            // which also gets the order type.
            if (orgPrice == price)
                return rep;
            return OrderUtil.repPrice(price, ordT, rep);
        }

        /// <summary>
        /// The order price box of a replace: steps by the symbol's tick sizes, starts from the
        /// order's price, and shows that price when the order is a limit order.
        /// </summary>
        public static void setOrdNBox(RepPanelInfo rInfo, MELSALIN.Common.CommonUtil.Subject<FSharpOption<CommonType.SymbolInfoPrice>> pInfoOptSub, ModelCommonUtil.NumBoxVM nBox)
        {
            // The price box gets its starting price through this unit-to-decimal function built
            // from rInfo, not through a number passed in.
            FSharpFunc<Unit, decimal> oldPF = new PanelPriceGetter(rInfo);
            // The symbol's order decimal count is used for both digit arguments of setPriceNBoxF
            // below.
            int maxDigits = rInfo.SymbolInfo.SymbolInfo.OrdDecsNum;
            OrderUtil.setPriceNBoxF(oldPF, rInfo.SymbolInfo.TickSizeGroup, "価格入力", 0xA, maxDigits, rInfo.SymbolInfo.PriceUnitName, maxDigits, nBox);
            // Only a Sasine price kind puts the order's PriceValue into the box. Any other kind
            // sets NumOpt to null, which is F#'s None for an option.
            nBox.NumOpt = rInfo.PriceKind == BaseDef.PriceT.Sasine ? FSharpOption<decimal>.Some(rInfo.PriceValue) : null;
        }

        /// <summary>E0004 (element/sign condition): the stop trigger, then the price (see GyakusasiPriceReplaceCheck).</summary>
        public static MELSALIN.Common.CommonUtil.Check<OrderUtil.Replace> e0004rep(RepPanelInfo rInfo, ElementSignConditionVM vm, OrderUtil.Replace rep)
        {
            // Everything is delegated. rInfo, vm and rep reach gyakusasiPriceRep unchanged, and
            // its Check is the result.
            return gyakusasiPriceRep(rInfo, vm, rep);
        }

        /// <summary>E0102 (order type): the price, then the order type chosen on the panel.</summary>
        public static MELSALIN.Common.CommonUtil.Check<OrderUtil.Replace> BuildReplaceCheck(RepPanelInfo rInfo, OrderTypeVM vm, OrderUtil.Replace rep)
        {
            // ptOrdTSub holds a four-way choice that carries an OrderType in every case. The cases
            // are unwrapped alike, so which case was chosen does not change the order type passed
            // on.
            var choice = vm.ptOrdTSub.Value;
            BaseDef.OrderType ordT;
            if (choice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice1Of4 c1) ordT = c1.Item;
            else if (choice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice2Of4 c2) ordT = c2.Item;
            else if (choice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice3Of4 c3) ordT = c3.Item;
            else ordT = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice4Of4)choice).Item;
            // The inner vm.vm and the unwrapped order type go to genPriceOrdTRep, and its Check is
            // returned as is.
            return genPriceOrdTRep(rInfo, vm.vm, ordT, rep);
        }

        /// <summary>E0106 (trigger order condition): the price, then the OCO trigger.</summary>
        public static MELSALIN.Common.CommonUtil.Check<OrderUtil.Replace> e0106rep(RepPanelInfo rInfo, TriggerOrderCondVM vm, OrderUtil.Replace rep)
        {
            // The OCO trigger step is bound after genPriceRep, so the r it receives is the replace
            // produced by the price step, not the original rep.
            return MELSALIN.Common.CommonUtil.check.Bind<OrderUtil.Replace, OrderUtil.Replace>(genPriceRep(rInfo, vm.vm, rep),
                FuncConvert.FromFunc<OrderUtil.Replace, MELSALIN.Common.CommonUtil.Check<OrderUtil.Replace>>(r => ocoTrgPriceRep(rInfo, vm, r)));
        }

        /// <summary>A side given as its number.</summary>
        [Serializable]
        internal sealed class JTokenToSide : FSharpFunc<JToken, BaseDef.Side>
        {
            /// <summary>
            /// The token is converted to int and that number is cast to Side. A token with no
            /// integer conversion throws here, while an integer with no named Side value still
            /// converts without error.
            /// </summary>
            public override BaseDef.Side Invoke(JToken value) => (BaseDef.Side)(int)value;
        }

        /// <summary>
        /// After the OrdCondition text: the order's and the trigger's parts of a trigger order
        /// condition (each text empty when missing) into a RepTrgOrdCond.
        /// </summary>
        [Serializable]
        internal sealed class OrdTypeParser : FSharpFunc<string, JsonParseUtil.JsonParser<RepTrgOrdCond>>
        {
            /// <summary>
            /// Reads the key with JTokenToStringConverter. The &lt;|&gt; alternative supplies an
            /// empty string when that read fails, so a missing key yields "" and not a parser
            /// failure.
            /// </summary>
            private static JsonParseUtil.JsonParser<string> text(string key)
            {
                return FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), JsonParseUtil.atAs<string>(key, new JTokenToStringConverter()), "");
            }

            public override JsonParseUtil.JsonParser<RepTrgOrdCond> Invoke(string ordCondS)
            {
                var p = JsonParseUtil.jparser;
                // The order of these keys fixes the positions v[0] to v[9] used below. Inserting
                // or moving a key shifts every later RepTrgOrdCond argument.
                var keys = new[] { "OrdType", "OrdPrice", "OrdPriceUnit", "OrdSession", "TrgType", "TrgElem", "TrgPrice", "TrgPriceUnit", "TrgSign", "AfterOrdCondition" };
                // Starts from a parser of the empty list. The loop below wraps it once per key,
                // from the last key to the first.
                JsonParseUtil.JsonParser<FSharpList<string>> texts = p.Return(FSharpList<string>.Empty);
                // Walking backwards makes the outermost parser read the first key. For keys A and
                // B, the result reads A, then B, and yields the list [a; b] in key order.
                for (int i = keys.Length - 1; i >= 0; i--)
                {
                    // Copying texts into a fresh local on each pass lets the lambda capture this
                    // pass's parser. Capturing texts itself would see only its final value after
                    // the loop.
                    var rest = texts;
                    var key = keys[i];
                    texts = p.Bind(text(key), FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<FSharpList<string>>>(v =>
                        p.Bind(rest, FuncConvert.FromFunc<FSharpList<string>, JsonParseUtil.JsonParser<FSharpList<string>>>(vs => p.Return(FSharpList<string>.Cons(v, vs))))));
                }
                // AfterPriceType is read with JTokenToPriceType2 and falls back to Sasine when
                // that read fails.
                var afterPT = FSharpFunc<JsonParseUtil.JsonParser<BaseDef.PriceT>, BaseDef.PriceT>.InvokeFast(JsonParseUtil.op_LessBarGreater<BaseDef.PriceT>(), JsonParseUtil.atAs<BaseDef.PriceT>("AfterPriceType", new JTokenToPriceType2()), BaseDef.PriceT.Sasine);
                return p.Bind(texts, FuncConvert.FromFunc<FSharpList<string>, JsonParseUtil.JsonParser<RepTrgOrdCond>>(vs =>
                    p.Bind(afterPT, FuncConvert.FromFunc<BaseDef.PriceT, JsonParseUtil.JsonParser<RepTrgOrdCond>>(pt =>
                    {
                        // The list always holds ten items, one per key, because each key yields
                        // either its text or "".
                        var v = ListModule.ToArray(vs);
                        // The OrdCondition text passed in comes first, then the ten texts in key
                        // order, then the after price type.
                        return p.Return(new RepTrgOrdCond(ordCondS, v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], pt));
                    }))));
            }
        }

        /// <summary>
        /// Compares the remaining fields in declaration order and returns the first non-zero
        /// result. For example, when st2Opt ties and a.st3Opt is smaller, the result is negative
        /// and no later field is looked at. omitConfirm comes last, with false before true.
        /// </summary>
        private static int CmpRest(IComparer comp, ReplacePanelSaveData a, ReplacePanelSaveData b)
        {
            int n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st2Opt, b.st2Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st3Opt, b.st3Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st4Opt, b.st4Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st5Dr4Opt, b.st5Dr4Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr1Opt, b.dr1Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr2Opt, b.dr2Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr3Opt, b.dr3Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr5Opt, b.dr5Opt)) != 0) return n;
            return a.omitConfirm == b.omitConfirm ? 0 : (a.omitConfirm ? 1 : -1);
        }

        /// <summary>st2Opt through omitConfirm, after an st1Opt result that tied or was positive.</summary>
        internal static int CompareTo(ReplacePanelSaveData _this, ReplacePanelSaveData obj, int st1Result, Unit unitVar)
        {
            // A positive st1Result is returned as is. Otherwise the remaining fields are compared
            // with F#'s generic comparer.
            return st1Result > 0 ? st1Result : CmpRest(LanguagePrimitives.GenericComparer, _this, obj);
        }

        internal static int CompareTo(IComparer comp, ReplacePanelSaveData _this, ReplacePanelSaveData obj, int st1Result, Unit unitVar)
        {
            // Same as the overload above, but the caller's comparer is used for every remaining
            // field.
            return st1Result > 0 ? st1Result : CmpRest(comp, _this, obj);
        }

        /// <summary>The hash of all the fields, folded from the last to the first.</summary>
        internal static int ComputeReplaceSaveHash(IEqualityComparer comp, ReplacePanelSaveData _this, Unit unitVar)
        {
            // Starts from 0 and folds the fields from omitConfirm back to numOpt, so numOpt is
            // mixed in last and swapping two fields changes the hash. Each step adds the fixed
            // constant, the field's hash, and the running value shifted left by 6 and right by 2.
            int num = 0;
            // A bool adds 1 for true and 0 for false. With omitConfirm true the first step gives
            // -1640531527 + 1 + 0 = -1640531526.
            num = -1640531527 + ((_this.omitConfirm ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr5Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr3Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr2Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr1Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st5Dr4Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st4Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st3Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st2Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st1Opt) + ((num << 6) + (num >> 2)));
            // changeSJ adds 1 or 0 like omitConfirm. Here the running value already holds every
            // option field from dr5Opt to st1Opt.
            num = -1640531527 + ((_this.changeSJ ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.numOpt) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>st2Opt through omitConfirm under the given comparer.</summary>
        internal static bool EqualsReplaceSaveRest(ReplacePanelSaveData _this, ReplacePanelSaveData obj, IEqualityComparer comp, Unit unitVar)
        {
            // The && chain stops at the first unequal field and visits the fields in the same
            // order as CmpRest.
            return HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st2Opt, obj.st2Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st3Opt, obj.st3Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st4Opt, obj.st4Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st5Dr4Opt, obj.st5Dr4Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr1Opt, obj.dr1Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr2Opt, obj.dr2Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr3Opt, obj.dr3Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr5Opt, obj.dr5Opt)
                && _this.omitConfirm == obj.omitConfirm;
        }

        /// <summary>st1Opt through omitConfirm (the typed Equals checks st1Opt here).</summary>
        internal static bool EqualsReplaceSaveRest(ReplacePanelSaveData _this, ReplacePanelSaveData obj, Unit unitVar)
        {
            // st1Opt uses F#'s ER equality, in which NaN equals NaN. The remaining fields then go
            // through the ER comparer as well.
            return HashCompare.GenericEqualityERIntrinsic(_this.st1Opt, obj.st1Opt)
                && EqualsReplaceSaveRest(_this, obj, LanguagePrimitives.GenericEqualityERComparer, null);
        }
    }
}
