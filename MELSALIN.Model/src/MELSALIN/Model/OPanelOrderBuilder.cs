/*
 * Builds checked orders from order-panel view models, and defines the records that save a panel's
 * identity and settings. Each public builder first picks a Check<decimal> for the limit price:
 * priceChk on the number box, or check0m when the price choice needs no price. It then binds a
 * step object, which either binds the trigger check next or returns a new Order. That Order copies
 * the incoming one and overwrites only order type, price type, price and sometimes the trigger or
 * time in force. orderFromSJVM chooses a builder from the view model's runtime type, and
 * uTurnOrder can then attach a follow-up exit, so it must receive an order that is already built.
 * The nested union and records compare, equate and hash structurally, and several hand the field
 * walk to the static helpers here.
 */
using static MELSALIN.Model.ModelCommonUtil;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.OrderUtil;
namespace MELSALIN.Model
{
    /// <summary>
    /// 注文パネルビルダ
    /// </summary>
    [global::Microsoft.FSharp.Core.AutoOpenAttribute]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class OPanelOrderBuilder
    {
        /// <summary>
        /// Looks up the pair whose first item equals v under F# generic (structural) equality and
        /// returns its second item. With duplicate keys, the first pair in list order wins. With no
        /// match, or an empty list, it fails through failwithf with the key in the message, so
        /// callers must pass a table that covers every key they can produce.
        /// </summary>
        public static U choice<T, U>(T v, FSharpList<Tuple<T, U>> pairs)
        {
            // TryFind walks pairs from head to tail and stops at the first pair that KeyMatcher
            // accepts, so later pairs with the same key are never reached. Example: v = 2 with the
            // list [(1,"a"); (2,"b"); (2,"c")] returns "b", and v = 3 with the same list goes on
            // to the failure below.
            FSharpOption<Tuple<T, U>> fSharpOption = ListModule.TryFind<Tuple<T, U>>(new OPanelOrderBuilder.KeyMatcher<T, U>(v), pairs);
            // F# represents None as null, so a null option here means no pair matched, which also
            // covers an empty list.
            if (fSharpOption != null)
            {
                FSharpOption<Tuple<T, U>> fSharpOption2 = fSharpOption;
                FSharpOption<Tuple<T, U>> fSharpOption3 = fSharpOption2;
                // Item1 of the found pair is the key that matched and Item2 is the value handed
                // back; only the value leaves this method.
                return fSharpOption3.Value.Item2;
            }
            // This point is reached only when TryFind found no pair; the %A format prints v in F#
            // structural form in the exception text.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<T, U>, U>(new PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<T, U>, Unit, string, U, T>("failed to find for [%A]")).Invoke(v);
        }
        /// <summary>
        /// Builds a regular stock order. The price box is validated only for a limit choice. A
        /// market (Nari) choice binds check0m instead, so an empty price box never blocks a market
        /// order.
        /// </summary>
        public static Check<Order> genTuujouOrder(GenTuujouVM vm, Order order)
        {
            // The shared CheckBuilder is held in a local because it is used once more, in the Bind
            // at the end of the method, after the branch below has chosen which check comes first.
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            // The view model's price choice is read once here for the check; GenTuujouPriceStep
            // reads it again later to pick the price type.
            FSharpChoice<Sasi, Nari> arg = vm.Choice;
            // A fresh market choice is built only to compare against; the test is by value, so the
            // instance itself does not matter.
            FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance);
            Check<decimal> arg2;
            // Equality is structural, so any Choice2Of2 carrying Nari counts as market whatever
            // instance it holds.
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                // With check0m bound, the price box is never read, and whatever value check0m
                // carries becomes the price that GenTuujouPriceStep writes into the order.
                arg2 = OrderUtil.check0m;
            }
            else
            {
                // priceChk reads the optional box value. "指値" is the field label used in its
                // failure message, so an empty or invalid box on a limit order stops the chain
                // here.
                arg2 = OrderUtil.priceChk(vm.OrdVM.NumBoxVM.NumOpt, "指値");
            }
            // GenTuujouPriceStep reads vm.Choice again to pick the price type, so this branch and
            // that step must agree on which choice means market.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.GenTuujouPriceStep(vm, order));
        }
        /// <summary>
        /// Turns the trigger price box into a Trigger. "トリガ条件値段" is the field label that priceChk
        /// uses in its message when the box is empty or invalid.
        /// </summary>
        public static Check<Trigger> toGyakusasiTrg(GyakusasiVM vm)
        {
            // NoopTriggerStep wraps the checked trigger price in a TrgStopPx trigger without any
            // further test, so this check fails only when the trigger box does.
            // GenGyakusasiPriceStep, DerivGyakusasiPriceStep and FxGyakusasiPriceStep each bind it
            // after their own order price check.
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Trigger>(OrderUtil.priceChk(vm.TrgNumBoxVM.NumOpt, "トリガ条件値段"), new OPanelOrderBuilder.NoopTriggerStep());
        }
        /// <summary>
        /// Builds a stock stop order. The order price is checked first and the trigger price
        /// second, inside GenGyakusasiPriceStep. A market choice skips the order price check but
        /// still requires a trigger price.
        /// </summary>
        public static Check<Order> genGyakusasiOrder(GenGyakusasiVM vm, Order order)
        {
            // Same shape as genTuujouOrder, but the market test reads PTChoice instead of Choice,
            // because the stop-order view model keeps its price choice under that name.
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            FSharpChoice<Sasi, Nari> arg = vm.PTChoice;
            FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance);
            Check<decimal> arg2;
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                // For a market stop order the order price box is not validated; the value check0m
                // carries is what GenGyakusasiTriggerStep stores as the price.
                arg2 = OrderUtil.check0m;
            }
            else
            {
                // The order price comes from OrdVM.NumBoxVM, a different box from TrgNumBoxVM,
                // which toGyakusasiTrg checks later in the chain.
                arg2 = OrderUtil.priceChk(vm.OrdVM.NumBoxVM.NumOpt, "指値");
            }
            // GenGyakusasiPriceStep passes this vm to toGyakusasiTrg, which takes a GyakusasiVM,
            // so a GenGyakusasiVM must stay usable as a GyakusasiVM for this chain to build.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.GenGyakusasiPriceStep(vm, order));
        }
        /// <summary>
        /// OCO trigger: the trigger price is validated, then RepPTSub picks a market or limit
        /// stop-loss trigger.
        /// </summary>
        public static Check<Trigger> toOCOTrg(OCOVM vm)
        {
            // OcoTriggerPriceStep always returns through check.Return, so the resulting check
            // fails only when the trigger box fails. GenWSasiPriceStep, DerivWSasiPriceStep and
            // FxWSasiPriceStep all bind it as their second check.
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Trigger>(OrderUtil.priceChk(vm.TrgNumBoxVM.NumOpt, "トリガ条件値段"), new OPanelOrderBuilder.OcoTriggerPriceStep(vm));
        }
        /// <summary>
        /// A two-price stock order always needs a limit price; no choice here bypasses priceChk.
        /// </summary>
        public static Check<Order> genWSasiOrder(GenWSasiVM vm, Order order)
        {
            // GenWSasiPriceStep hands this vm to toOCOTrg, which takes an OCOVM, so GenWSasiVM
            // must be usable as an OCOVM. The limit price is read from OrdNumBoxVM and the trigger
            // price from TrgNumBoxVM on the same view model.
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Order>(OrderUtil.priceChk(vm.OrdNumBoxVM.NumOpt, "指値"), new OPanelOrderBuilder.GenWSasiPriceStep(vm, order));
        }
        /// <summary>
        /// Derivative regular order. Here only a limit (Sasi) choice validates the price; both Nari
        /// and Sairyo bind check0m.
        /// </summary>
        public static Check<Order> derivTuujouOrder(DerivTuujouVM vm, Order order)
        {
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            // The current _ptSub value is read here, then twice more in DerivTuujouPriceStep: once
            // for the price type and once for the Sairyo order type.
            FSharpChoice<Sasi, Nari, Sairyo> arg = vm._ptSub.Value;
            FSharpChoice<Sasi, Nari, Sairyo> choice = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice1Of3(Sasi.Instance);
            Check<decimal> arg2;
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                // Derivative regular orders read their price from _nBox, not from an OrdVM number
                // box as the stock builders do.
                arg2 = OrderUtil.priceChk(vm._nBox.NumOpt, "指値");
            }
            else
            {
                // For Nari and Sairyo alike, check0m's value is the price that reaches
                // DerivTuujouPriceStep.
                arg2 = OrderUtil.check0m;
            }
            // DerivTuujouPriceStep returns the order directly; no trigger check follows for this
            // order kind.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.DerivTuujouPriceStep(vm, order));
        }
        /// <summary>
        /// Derivative stop order. The test is on Sasi, not Nari, so any non-Sasi choice is treated
        /// as market and skips the price check.
        /// </summary>
        public static Check<Order> derivGyakusasiOrder(GyakusasiVM vm, Order order)
        {
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            // PTChoice is the same property the stock stop builder reads, but here it is compared
            // with Sasi. Only an exact Sasi match runs the price check.
            FSharpChoice<Sasi, Nari> arg = vm.PTChoice;
            FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
            Check<decimal> arg2;
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                // The limit price is read from OrdVM.NumBoxVM, while the trigger price is checked
                // later from TrgNumBoxVM through toGyakusasiTrg.
                arg2 = OrderUtil.priceChk(vm.OrdVM.NumBoxVM.NumOpt, "指値");
            }
            else
            {
                arg2 = OrderUtil.check0m;
            }
            // DerivGyakusasiPriceStep binds toGyakusasiTrg next, so the trigger box is validated
            // after the order price, in the same order as genGyakusasiOrder.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.DerivGyakusasiPriceStep(vm, order));
        }
        /// <summary>
        /// Derivative two-price order: the limit price is always required.
        /// </summary>
        public static Check<Order> derivWSasiOrder(OCOVM vm, Order order)
        {
            // orderFromSJVM passes a DerivWSasiVM here as an OCOVM. The chain ends in
            // WSasiTriggerStep, which differs from the stock two-price order in fixing time in
            // force at GFD.
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Order>(OrderUtil.priceChk(vm.OrdNumBoxVM.NumOpt, "指値"), new OPanelOrderBuilder.DerivWSasiPriceStep(vm, order));
        }
        /// <summary>
        /// Currency regular order: the price is checked only when Sasi is chosen.
        /// </summary>
        public static Check<Order> fxTuujouOrder(FxRegularViewModel vm, Order order)
        {
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            // fxTuujouOrder reads _ptSub and _nBox, the same member names DerivTuujouVM uses, but
            // here the choice has two cases, Sasi and Nari.
            FSharpChoice<Sasi, Nari> arg = vm._ptSub.Value;
            FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
            Check<decimal> arg2;
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                // Only an exact Sasi match validates _nBox; Nari skips the box entirely.
                arg2 = OrderUtil.priceChk(vm._nBox.NumOpt, "指値");
            }
            else
            {
                arg2 = OrderUtil.check0m;
            }
            // FxTuujouPriceStep keeps the incoming order's trigger and sets time in force to
            // Tuujou.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.FxTuujouPriceStep(vm, order));
        }
        /// <summary>
        /// Currency stop order; it mirrors derivGyakusasiOrder but finishes with
        /// FxGyakusasiTriggerStep.
        /// </summary>
        public static Check<Order> fxGyakusasiOrder(GyakusasiVM vm, Order order)
        {
            CheckBuilder check = MELSALIN.Common.CommonUtil.check;
            // orderFromSJVM passes an FXGyakusasiVM here as a GyakusasiVM; the price branch is the
            // same as derivGyakusasiOrder's.
            FSharpChoice<Sasi, Nari> arg = vm.PTChoice;
            FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
            Check<decimal> arg2;
            if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
            {
                arg2 = OrderUtil.priceChk(vm.OrdVM.NumBoxVM.NumOpt, "指値");
            }
            else
            {
                arg2 = OrderUtil.check0m;
            }
            // FxGyakusasiPriceStep checks the trigger box through toGyakusasiTrg and then builds
            // the order with Tuujou time in force.
            return check.Bind<decimal, OrderUtil.Order>(arg2, new OPanelOrderBuilder.FxGyakusasiPriceStep(vm, order));
        }
        /// <summary>
        /// Currency two-price order. As in derivWSasiOrder, the limit box is always checked first
        /// and toOCOTrg second, but the last step, FxWSasiTriggerStep, sets time in force to Tuujou
        /// instead of GFD.
        /// </summary>
        public static Check<Order> fxWSasiOrder(OCOVM vm, Order order)
        {
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Order>(OrderUtil.priceChk(vm.OrdNumBoxVM.NumOpt, "指値"), new OPanelOrderBuilder.FxWSasiPriceStep(vm, order));
        }
        /// <summary>
        /// Trailing order: trailChk validates the trail width. TrailPriceStep then builds the order
        /// with price 0m and carries the width in the trigger.
        /// </summary>
        public static Check<Order> trailOrder(FXTrailVM vm, Order order)
        {
            // trailChk gets only the box value and no field label, so any failure message comes
            // from trailChk itself. The width it passes on becomes a TrgTrail trigger in
            // TrailPriceStep.
            return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.Order>(OrderUtil.trailChk(vm._nBox.NumOpt), new OPanelOrderBuilder.TrailPriceStep(order));
        }
        /// <summary>
        /// Dispatches on the runtime type of the settings view model. Tests run top to bottom and
        /// the first match wins, so if one of these types derives from another, the more specific
        /// type must stay earlier.
        /// </summary>
        public static Check<Order> orderFromSJVM(ISettableVM vm, Order order)
        {
            // Each as-cast yields null when vm is not of that type, so control falls through to
            // the next test; the first cast that is not null picks the builder.
            GenTuujouVM genTuujouVM = vm as GenTuujouVM;
            GenTuujouVM vm2;
            if (genTuujouVM != null)
            {
                vm2 = genTuujouVM;
                // Each builder receives the incoming order as is; the builder's steps create a new
                // Order rather than changing this one.
                return OPanelOrderBuilder.genTuujouOrder(vm2, order);
            }
            GenGyakusasiVM genGyakusasiVM = vm as GenGyakusasiVM;
            GenGyakusasiVM vm3;
            if (genGyakusasiVM != null)
            {
                vm3 = genGyakusasiVM;
                // A stock stop panel is matched before any derivative or currency type, so a type
                // deriving from GenGyakusasiVM would be built as a stock stop order.
                return OPanelOrderBuilder.genGyakusasiOrder(vm3, order);
            }
            GenWSasiVM genWSasiVM = vm as GenWSasiVM;
            GenWSasiVM vm4;
            if (genWSasiVM != null)
            {
                vm4 = genWSasiVM;
                // A stock two-price panel goes to genWSasiOrder, which copies the incoming time in
                // force rather than fixing it.
                return OPanelOrderBuilder.genWSasiOrder(vm4, order);
            }
            DerivTuujouVM derivTuujouVM = vm as DerivTuujouVM;
            DerivTuujouVM vm5;
            if (derivTuujouVM != null)
            {
                vm5 = derivTuujouVM;
                // DerivTuujouVM is the only view model here whose price choice has three cases.
                return OPanelOrderBuilder.derivTuujouOrder(vm5, order);
            }
            // A DerivGyakusasiVM is passed where a GyakusasiVM is expected, so it must stay
            // convertible to that type.
            DerivGyakusasiVM derivGyakusasiVM = vm as DerivGyakusasiVM;
            DerivGyakusasiVM vm6;
            if (derivGyakusasiVM != null)
            {
                vm6 = derivGyakusasiVM;
                return OPanelOrderBuilder.derivGyakusasiOrder(vm6, order);
            }
            DerivWSasiVM derivWSasiVM = vm as DerivWSasiVM;
            DerivWSasiVM vm7;
            if (derivWSasiVM != null)
            {
                vm7 = derivWSasiVM;
                // A DerivWSasiVM is passed where an OCOVM is expected, so it must stay convertible
                // to that type.
                return OPanelOrderBuilder.derivWSasiOrder(vm7, order);
            }
            FxRegularViewModel fxRegularViewModel = vm as FxRegularViewModel;
            FxRegularViewModel vm8;
            if (fxRegularViewModel != null)
            {
                vm8 = fxRegularViewModel;
                // FxRegularViewModel is tested before the currency stop and two-price types,
                // following the same regular, stop, two-price order as the other groups.
                return OPanelOrderBuilder.fxTuujouOrder(vm8, order);
            }
            // An FXGyakusasiVM goes to fxGyakusasiOrder, which takes a GyakusasiVM.
            FXGyakusasiVM fXGyakusasiVM = vm as FXGyakusasiVM;
            FXGyakusasiVM vm9;
            if (fXGyakusasiVM != null)
            {
                vm9 = fXGyakusasiVM;
                return OPanelOrderBuilder.fxGyakusasiOrder(vm9, order);
            }
            FXWSasiVM fXWSasiVM = vm as FXWSasiVM;
            FXWSasiVM vm10;
            if (fXWSasiVM != null)
            {
                vm10 = fXWSasiVM;
                // An FXWSasiVM is passed where an OCOVM is expected, like DerivWSasiVM above.
                return OPanelOrderBuilder.fxWSasiOrder(vm10, order);
            }
            FXTrailVM fXTrailVM = vm as FXTrailVM;
            if (fXTrailVM != null)
            {
                FXTrailVM vm11 = fXTrailVM;
                // The trailing order is the last known kind; past this test none of the ten casts
                // has matched.
                return OPanelOrderBuilder.trailOrder(vm11, order);
            }
            // Any other view model, including a new order kind added without a branch here,
            // throws, with the runtime type name in the message. A null vm fails earlier, at
            // GetType.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, Check<OrderUtil.Order>>, Check<OrderUtil.Order>>(new PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, MELSALIN.Common.CommonUtil.Check<OrderUtil.Order>>, Unit, string, Check<OrderUtil.Order>, string>("orderFromSJVM:unexpected vm=%s")).Invoke(vm.GetType().Name);
        }
        /// <summary>
        /// Adds the follow-up (U-turn) exit to an order that is already built. When uTurn is false
        /// the order comes back unchanged and no box is validated. The side argument is not read.
        /// </summary>
        public static Check<Order> uTurnOrder<A>(A side, bool uTurn, UTurnVM vm, Order order)
        {
            // When uTurn is false, nothing on vm is read, so an empty or invalid follow-up box
            // cannot fail the order.
            if (uTurn)
            {
                // This trigger check is built before the branch. The loss-cut and default profit
                // branches bind it; the OCO branch validates its own two boxes instead.
                Check<decimal> arg = OrderUtil.priceChk(vm.NumBoxVM.NumOpt, "トリガ条件値段");
                // The builder is held locally for the final Bind that attaches the U-turn to the
                // order.
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                // UTurnTypeSub.Value is read once. The tests below check its case by type and
                // never look at the payload.
                FSharpChoice<EmptyMarker, Sonkiri, BlankMarker> arg2 = vm.UTurnTypeSub.Value;
                Check<OrderUtil.UTurn> arg3;
                // Choice2Of3 (Sonkiri) means loss-cut, Choice3Of3 means OCO, and Choice1Of3 falls
                // to the profit-taking branch below.
                if (arg2 is FSharpChoice<EmptyMarker, Sonkiri, BlankMarker>.Choice2Of3)
                {
                    // Loss-cut: the trigger box is checked first, then UTurnLosscutPriceStep picks
                    // market or limit from the order's security type and, where needed, the
                    // loss-cut choice.
                    arg3 = MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.UTurn>(arg, new OPanelOrderBuilder.UTurnLosscutPriceStep(vm, order));
                }
                else if (arg2 is FSharpChoice<EmptyMarker, Sonkiri, BlankMarker>.Choice3Of3)
                {
                    // In the OCO case the OCO box ("トリガ指値") is checked first, then
                    // UTurnOcoTriggerStep checks the trigger box. The two values reach NewUTOCO in
                    // that order.
                    arg3 = MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.UTurn>(OrderUtil.priceChk(vm.OCONumBoxVM.NumOpt, "トリガ指値"), new OPanelOrderBuilder.UTurnOcoTriggerStep(vm));
                }
                else
                {
                    // Profit-taking needs only the trigger box, and UTurnProfitStep itself cannot
                    // fail.
                    arg3 = MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.UTurn>(arg, new OPanelOrderBuilder.UTurnProfitStep());
                }
                // The U-turn is attached last, so UTurnOrderStep copies every other field of the
                // incoming order untouched.
                return check.Bind<OrderUtil.UTurn, OrderUtil.Order>(arg3, new OPanelOrderBuilder.UTurnOrderStep(order));
            }
            // Return wraps the order untouched; its uTurnOpt keeps whatever the incoming order
            // already had.
            return MELSALIN.Common.CommonUtil.check.Return<OrderUtil.Order>(order);
        }
        // Field-by-field comparison and equality of the saved panel records, in declaration
        // order, with F# generic comparison (None before Some) and equality.
        static object[] GenDataFields(OPanelOrderBuilder.GenData x) => new object[] { x.tuujouPt, x.tuujouNumOpt, x.tuujouOrdT, x.gyakusasiTrgNumOpt, x.gyakusasiTrgGl, x.gyakusasiOrdPt, x.gyakusasiOrdNumOpt, x.wSasiOrdNumOpt, x.wSasiTrgNumOpt, x.wSasiRepPt };
        /// <summary>
        /// DerivData's list follows its declaration, with tuujouPt2 second. This order sets the
        /// comparison precedence, so moving an entry changes how records sort.
        /// </summary>
        static object[] DerivDataFields(OPanelOrderBuilder.DerivData x) => new object[] { x.tuujouPt, x.tuujouPt2, x.tuujouNumOpt, x.gyakusasiTrgNumOpt, x.gyakusasiTrgGl, x.gyakusasiOrdPt, x.gyakusasiOrdNumOpt, x.wSasiOrdNumOpt, x.wSasiTrgNumOpt, x.wSasiRepPt };
        /// <summary>
        /// All ten save-data fields are listed, including the six that CompareTo tests before
        /// calling the helper. Those six are already equal when the helper runs and give 0, so the
        /// first later field that differs decides.
        /// </summary>
        static object[] OrderPanelSaveDataFields(OPanelOrderBuilder.OrderPanelSaveData x) => new object[] { x.seidoIppan, x.numOpt, x.sj, x.genOpt, x.derivOpt, x.eDayT, x.otherEDay, x.uTurn, x.uTurnNumOpt, x.omitConfirm };
        /// <summary>
        /// Both arrays come from the same Fields method, so they always have equal length. The loop
        /// returns the first non-zero field result. Example: two GenData that differ only in
        /// tuujouNumOpt, None against Some 5m, stop at index 1 with a negative value.
        /// </summary>
        static int CompareFields(IComparer comp, object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                // Each value is boxed, and generic comparison dispatches on its runtime type: ints
                // numerically, options with None first, and nested records through their own
                // structural CompareTo with comp.
                int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<object>(comp, a[i], b[i]);
                if (num != 0)
                {
                    return num;
                }
            }
            // All fields equal gives 0, which agrees with EqualFields returning true for the same
            // pair.
            return 0;
        }
        /// <summary>
        /// A null comp selects ER equality, which the typed Equals overloads use. A given comparer
        /// is used on the IStructuralEquatable path, so both paths walk the same field list.
        /// </summary>
        static bool EqualFields(IEqualityComparer comp, object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                // The first mismatching field ends the walk with false; the fields after it are
                // not compared.
                if (!(comp == null ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(a[i], b[i]) : LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, a[i], b[i])))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// CompareGenData always uses GenericComparer, while the WithComparer variants pass the
        /// caller's comparer down into option and nested-record fields.
        /// </summary>
        internal static int CompareGenData(OPanelOrderBuilder.GenData @this, OPanelOrderBuilder.GenData obj, Unit unitVar) => CompareFields(LanguagePrimitives.GenericComparer, GenDataFields(@this), GenDataFields(obj));
        internal static int CompareGenDataWithComparer(IComparer comp, OPanelOrderBuilder.GenData @this, OPanelOrderBuilder.GenData obj, Unit unitVar) => CompareFields(comp, GenDataFields(@this), GenDataFields(obj));
        /// <summary>
        /// EqualsGenData passes a null comparer and so uses ER equality, matching
        /// GenData.Equals(GenData).
        /// </summary>
        internal static bool EqualsGenData(OPanelOrderBuilder.GenData @this, OPanelOrderBuilder.GenData obj, Unit unitVar) => EqualFields(null, GenDataFields(@this), GenDataFields(obj));
        internal static bool EqualsGenDataWithComparer(OPanelOrderBuilder.GenData @this, OPanelOrderBuilder.GenData obj, IEqualityComparer comp, Unit unitVar) => EqualFields(comp, GenDataFields(@this), GenDataFields(obj));
        internal static int CompareDerivData(OPanelOrderBuilder.DerivData @this, OPanelOrderBuilder.DerivData obj, Unit unitVar) => CompareFields(LanguagePrimitives.GenericComparer, DerivDataFields(@this), DerivDataFields(obj));
        internal static int CompareDerivDataWithComparer(IComparer comp, OPanelOrderBuilder.DerivData @this, OPanelOrderBuilder.DerivData obj, Unit unitVar) => CompareFields(comp, DerivDataFields(@this), DerivDataFields(obj));
        internal static bool EqualsDerivData(OPanelOrderBuilder.DerivData @this, OPanelOrderBuilder.DerivData obj, Unit unitVar) => EqualFields(null, DerivDataFields(@this), DerivDataFields(obj));
        internal static bool EqualsDerivDataWithComparer(OPanelOrderBuilder.DerivData @this, OPanelOrderBuilder.DerivData obj, IEqualityComparer comp, Unit unitVar) => EqualFields(comp, DerivDataFields(@this), DerivDataFields(obj));
        /// <summary>
        /// As with GenData, the plain variant fixes GenericComparer and the WithComparer variant
        /// forwards comp, which reaches genOpt, derivOpt and eDayT.
        /// </summary>
        internal static int CompareOrderPanelSaveData(OPanelOrderBuilder.OrderPanelSaveData @this, OPanelOrderBuilder.OrderPanelSaveData obj, Unit unitVar) => CompareFields(LanguagePrimitives.GenericComparer, OrderPanelSaveDataFields(@this), OrderPanelSaveDataFields(obj));
        internal static int CompareOrderPanelSaveDataWithComparer(IComparer comp, OPanelOrderBuilder.OrderPanelSaveData @this, OPanelOrderBuilder.OrderPanelSaveData obj, Unit unitVar) => CompareFields(comp, OrderPanelSaveDataFields(@this), OrderPanelSaveDataFields(obj));
        /// <summary>
        /// Compares OrderPanelPrm fields after commodity; CompareTo has already ordered by
        /// commodity. Order: ticket, side, cash/margin, repayment parameters, position ids. The
        /// first non-zero result decides.
        /// </summary>
        internal static int CompareOrderPanelPrm(OPanelOrderBuilder.OrderPanelPrm @this, OPanelOrderBuilder.OrderPanelPrm obj, Unit unitVar)
        {
            // The ticket comparison is ordinal, not culture-aware, which matches the ordinal
            // string.Equals used in Equals.
            int num = string.CompareOrdinal(@this.ticket, obj.ticket);
            // Different tickets decide the order outright, before side or any later field.
            // Example: ticket "A" against "B" gives a negative result whatever the other fields
            // hold.
            if (num != 0)
            {
                return num;
            }
            // None sorts before any Some, and two Some values compare by the Side they hold.
            num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<BaseDef.Side>>(LanguagePrimitives.GenericComparer, @this.sideOpt, obj.sideOpt);
            if (num != 0)
            {
                return num;
            }
            // The enum is compared by its underlying int, so reordering the enum's values changes
            // the sort order.
            int cashMrgn = (int)@this.cashMrgn;
            int cashMrgn2 = (int)obj.cashMrgn;
            // Example: cashMrgn values 0 and 2 give -1 here, not -2, because the three-way form
            // returns only -1, 0 or 1.
            num = cashMrgn < cashMrgn2 ? -1 : (cashMrgn > cashMrgn2 ? 1 : 0);
            if (num != 0)
            {
                return num;
            }
            // Once both options are Some, the repayment pair compares account type first, then
            // margin term.
            num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>>(LanguagePrimitives.GenericComparer, @this.hensaiPrmOpt, obj.hensaiPrmOpt);
            if (num != 0)
            {
                return num;
            }
            // F# generic comparison of arrays compares lengths first, so a shorter id list sorts
            // before a longer one. Equal-length lists then compare pair by pair, string first and
            // count second.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<string, int>[]>>(LanguagePrimitives.GenericComparer, @this.hensaiPosIds, obj.hensaiPosIds);
        }
        /// <summary>
        /// Same field order as CompareOrderPanelPrm, but every nested comparison goes through the
        /// caller's comparer. Any change to one must be made in both.
        /// </summary>
        internal static int CompareOrderPanelPrmWithComparer(IComparer comp, OPanelOrderBuilder.OrderPanelPrm @this, OPanelOrderBuilder.OrderPanelPrm objTemp, Unit unitVar)
        {
            // The ticket is compared ordinally here as well; comp is not used for it.
            int num = string.CompareOrdinal(@this.ticket, objTemp.ticket);
            if (num != 0)
            {
                return num;
            }
            // From here on comp replaces GenericComparer for each option field; the cash/margin
            // int comparison does not use it.
            num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<BaseDef.Side>>(comp, @this.sideOpt, objTemp.sideOpt);
            if (num != 0)
            {
                return num;
            }
            int cashMrgn = (int)@this.cashMrgn;
            int cashMrgn2 = (int)objTemp.cashMrgn;
            num = cashMrgn < cashMrgn2 ? -1 : (cashMrgn > cashMrgn2 ? 1 : 0);
            if (num != 0)
            {
                return num;
            }
            num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>>(comp, @this.hensaiPrmOpt, objTemp.hensaiPrmOpt);
            if (num != 0)
            {
                return num;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<string, int>[]>>(comp, @this.hensaiPosIds, objTemp.hensaiPosIds);
        }
        /// <summary>
        /// Hashes GenData fields from the last declared field back to the first. Each step is hash
        /// = -1640531527 + field + (hash &lt;&lt; 6) + (hash &gt;&gt; 2), in unchecked int
        /// arithmetic that wraps on overflow. Example: the first step with wSasiRepPt = 5 and hash
        /// 0 gives 5 - 1640531527 = -1640531522.
        /// </summary>
        internal static int GetGenDataHash(IEqualityComparer comp, OPanelOrderBuilder.GenData @this, Unit unitVar)
        {
            // Starting at 0 and using only fields that Equals also compares keeps equal records
            // hashing alike.
            int hash = 0;
            hash = -1640531527 + (@this.wSasiRepPt + ((hash << 6) + (hash >> 2)));
            // None is null and hashes to 0, so an empty box still moves the running hash through
            // the shift and constant terms.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.wSasiTrgNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.wSasiOrdNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.gyakusasiOrdNumOpt) + ((hash << 6) + (hash >> 2)));
            // Int fields enter the hash as their own value, with no comparer involved.
            hash = -1640531527 + (@this.gyakusasiOrdPt + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.gyakusasiTrgGl + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.gyakusasiTrgNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.tuujouOrdT + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.tuujouNumOpt) + ((hash << 6) + (hash >> 2)));
            // tuujouPt is folded in last and with no later mixing, so two records that differ only
            // there have hashes that differ by exactly the difference of their tuujouPt values.
            // Example: tuujouPt 1 against 3 gives hashes 2 apart.
            hash = -1640531527 + (@this.tuujouPt + ((hash << 6) + (hash >> 2)));
            // comp reaches only the option fields; every int field is added directly.
            return hash;
        }
        /// <summary>
        /// Same mixing as GetGenDataHash, over DerivData's fields, which include tuujouPt2. Field
        /// order matters: swapping two lines changes every hash.
        /// </summary>
        internal static int GetDerivDataHash(IEqualityComparer comp, OPanelOrderBuilder.DerivData @this, Unit unitVar)
        {
            int hash = 0;
            hash = -1640531527 + (@this.wSasiRepPt + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.wSasiTrgNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.wSasiOrdNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.gyakusasiOrdNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.gyakusasiOrdPt + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.gyakusasiTrgGl + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.gyakusasiTrgNumOpt) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, @this.tuujouNumOpt) + ((hash << 6) + (hash >> 2)));
            // tuujouPt2 is folded in just before tuujouPt, the reverse of declaration order, like
            // every other field.
            hash = -1640531527 + (@this.tuujouPt2 + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (@this.tuujouPt + ((hash << 6) + (hash >> 2)));
            return hash;
        }
        /// <summary>
        /// Union of expiry-day kinds. Each case is a shared singleton distinguished only by _tag
        /// 0–4, and equality, ordering and hashing all use the tag alone.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public sealed class EDayType : IEquatable<OPanelOrderBuilder.EDayType>, IStructuralEquatable, IComparable<OPanelOrderBuilder.EDayType>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Tag order is declaration order (None=0, Today=1, ThisWeek=2, Other=3, TimeTrg=4).
            /// Inserting a case in the middle shifts the tags of the cases after it, and with them
            /// their ordering.
            /// </summary>
            internal readonly int _tag;
            /// <summary>
            /// Each case is created once when the class is first used, and the static properties
            /// below hand out these same instances.
            /// </summary>
            internal static readonly OPanelOrderBuilder.EDayType _unique_EDTNone = new OPanelOrderBuilder.EDayType(0);
            internal static readonly OPanelOrderBuilder.EDayType _unique_EDTToday = new OPanelOrderBuilder.EDayType(1);
            internal static readonly OPanelOrderBuilder.EDayType _unique_EDTThisWeek = new OPanelOrderBuilder.EDayType(2);
            internal static readonly OPanelOrderBuilder.EDayType _unique_EDTOther = new OPanelOrderBuilder.EDayType(3);
            internal static readonly OPanelOrderBuilder.EDayType _unique_EDTTimeTrg = new OPanelOrderBuilder.EDayType(4);
            /// <summary>
            /// The constructor is internal, so code outside the assembly gets instances only
            /// through the five properties. Equality looks at the tag alone, so an instance built
            /// here with a used tag equals the shared case.
            /// </summary>
            internal EDayType(int _tag)
            {
                this._tag = _tag;
            }
            public static OPanelOrderBuilder.EDayType EDTNone
            {
                get
                {
                    return OPanelOrderBuilder.EDayType._unique_EDTNone;
                }
            }
            /// <summary>
            /// The Is properties read Tag rather than reference identity, so they agree with Equals
            /// for any instance with that tag.
            /// </summary>
            public bool IsEDTNone
            {
                get
                {
                    return this.Tag == 0;
                }
            }
            public static OPanelOrderBuilder.EDayType EDTToday
            {
                get
                {
                    return OPanelOrderBuilder.EDayType._unique_EDTToday;
                }
            }
            public bool IsEDTToday
            {
                get
                {
                    return this.Tag == 1;
                }
            }
            public static OPanelOrderBuilder.EDayType EDTThisWeek
            {
                get
                {
                    return OPanelOrderBuilder.EDayType._unique_EDTThisWeek;
                }
            }
            public bool IsEDTThisWeek
            {
                get
                {
                    return this.Tag == 2;
                }
            }
            public static OPanelOrderBuilder.EDayType EDTOther
            {
                get
                {
                    return OPanelOrderBuilder.EDayType._unique_EDTOther;
                }
            }
            public bool IsEDTOther
            {
                get
                {
                    return this.Tag == 3;
                }
            }
            public static OPanelOrderBuilder.EDayType EDTTimeTrg
            {
                get
                {
                    return OPanelOrderBuilder.EDayType._unique_EDTTimeTrg;
                }
            }
            public bool IsEDTTimeTrg
            {
                get
                {
                    return this.Tag == 4;
                }
            }
            public int Tag
            {
                get
                {
                    return this._tag;
                }
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.EDayType, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.EDayType, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.EDayType, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.EDayType, string>, Unit, string, string, OPanelOrderBuilder.EDayType>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Returns the tag difference rather than -1/0/1. Example: EDTOther (3) against
            /// EDTToday (1) gives 2. A null sorts before any case.
            /// </summary>
            public int CompareTo(OPanelOrderBuilder.EDayType obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num = this._tag;
                        int tag = obj._tag;
                        if (num == tag)
                        {
                            return 0;
                        }
                        // Tags stay between 0 and 4, so the difference lies between -4 and 4 and
                        // cannot overflow.
                        return num - tag;
                    }
                    else
                    {
                        // A non-null case sorts after a null one.
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// The cast throws InvalidCastException when obj is not an EDayType.
            /// </summary>
            public int CompareTo(object obj)
            {
                // A null obj passes the cast and goes to the typed CompareTo, which returns 1 for
                // it.
                return this.CompareTo((OPanelOrderBuilder.EDayType)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                // comp is not used, since tags are plain ints. The cast throws
                // InvalidCastException for any other type.
                OPanelOrderBuilder.EDayType x = (OPanelOrderBuilder.EDayType)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.EDayType)obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = x._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.EDayType)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// The hash is the tag itself, so EDTNone hashes to 0, the same as a null value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // Example hashes: EDTToday 1, EDTOther 3, EDTTimeTrg 4.
                    return this._tag;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                // This overload passes GenericEqualityComparer, but the comparer overload ignores
                // it, so both overloads give the same hash.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The as-cast gives null for any other type, so a foreign object compares
                    // unequal instead of throwing as CompareTo(object) does.
                    OPanelOrderBuilder.EDayType eDayType = obj as OPanelOrderBuilder.EDayType;
                    if (eDayType != null)
                    {
                        int tag = this._tag;
                        int tag2 = eDayType._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                else
                {
                    return !(obj != null);
                }
            }
            public bool Equals(OPanelOrderBuilder.EDayType obj)
            {
                // Two references to the same shared case, or any two instances with one tag,
                // compare equal.
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Any object that is not an EDayType compares unequal here rather than throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                OPanelOrderBuilder.EDayType eDayType = obj as OPanelOrderBuilder.EDayType;
                if (eDayType != null)
                {
                    // A null obj fails the as-cast and returns false without reaching the typed
                    // Equals.
                    return this.Equals(eDayType);
                }
                return false;
            }
        }
        /// <summary>
        /// Identifies an order panel: commodity, ticket, side, cash/margin, optional repayment
        /// account/term and optional list of position ids with counts. Equality is structural over
        /// all six fields.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class OrderPanelPrm : IEquatable<OPanelOrderBuilder.OrderPanelPrm>, IStructuralEquatable, IComparable<OPanelOrderBuilder.OrderPanelPrm>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Commodity is the first key in ordering, compared as its int value in CompareTo, and
            /// the last value folded into the hash.
            /// </summary>
            internal BaseDef.Commodity commodity;
            /// <summary>
            /// The ticket may be null: Equals, CompareOrdinal and the hash each accept it, and
            /// CompareOrdinal sorts a null ticket before any string.
            /// </summary>
            internal string ticket;
            /// <summary>
            /// sideOpt is compared and hashed through F# generic comparison and equality, with None
            /// before Some.
            /// </summary>
            internal FSharpOption<BaseDef.Side> sideOpt;
            /// <summary>
            /// Compared by its underlying int when ordering and by == in Equals, so two enum values
            /// with the same int are treated alike.
            /// </summary>
            internal BaseDef.CashMrgn cashMrgn;
            internal FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>> hensaiPrmOpt;
            /// <summary>
            /// With the array inside an option, generic equality and comparison walk it element by
            /// element, so two panels with equal id lists count as equal even when the arrays are
            /// different instances.
            /// </summary>
            internal FSharpOption<Tuple<string, int>[]> hensaiPosIds;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public BaseDef.Commodity Commodity
            {
                get
                {
                    return this.commodity;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public string Ticket
            {
                get
                {
                    return this.ticket;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public FSharpOption<BaseDef.Side> SideOpt
            {
                get
                {
                    return this.sideOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public BaseDef.CashMrgn CashMrgn
            {
                get
                {
                    return this.cashMrgn;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>> HensaiPrmOpt
            {
                get
                {
                    return this.hensaiPrmOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public FSharpOption<Tuple<string, int>[]> HensaiPosIds
            {
                get
                {
                    return this.hensaiPosIds;
                }
            }
            /// <summary>
            /// Each argument is stored as given. The hensaiPosIds array is held by reference, so
            /// changing its elements later changes this record's equality and hash.
            /// </summary>
            public OrderPanelPrm(BaseDef.Commodity commodity, string ticket, FSharpOption<BaseDef.Side> sideOpt, BaseDef.CashMrgn cashMrgn, FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>> hensaiPrmOpt, FSharpOption<Tuple<string, int>[]> hensaiPosIds)
            {
                this.commodity = commodity;
                this.ticket = ticket;
                this.sideOpt = sideOpt;
                this.cashMrgn = cashMrgn;
                this.hensaiPrmOpt = hensaiPrmOpt;
                this.hensaiPosIds = hensaiPosIds;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.OrderPanelPrm, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.OrderPanelPrm, string>, Unit, string, string, OPanelOrderBuilder.OrderPanelPrm>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Commodity is compared here as an int first; the remaining fields are compared in
            /// CompareOrderPanelPrm.
            /// </summary>
            public int CompareTo(OPanelOrderBuilder.OrderPanelPrm obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // The enum is compared as an int so that the three-way test below can be
                        // used.
                        int commodity = (int)this.commodity;
                        int commodity2 = (int)obj.commodity;
                        // The three-way form avoids subtraction, so large enum values cannot
                        // overflow the result.
                        int num = commodity < commodity2 ? -1 : (commodity > commodity2 ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // Commodity is equal at this point. CompareOrderPanelPrm compares the
                        // remaining fields and receives null for its Unit argument.
                        return OPanelOrderBuilder.CompareOrderPanelPrm(this, obj, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int CompareTo(object obj)
            {
                // A null obj passes the cast and is handled as null by the typed CompareTo, which
                // returns 1.
                return this.CompareTo((OPanelOrderBuilder.OrderPanelPrm)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast throws InvalidCastException when obj is some other type.
                OPanelOrderBuilder.OrderPanelPrm orderPanelPrm = (OPanelOrderBuilder.OrderPanelPrm)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.OrderPanelPrm)obj != null)
                    {
                        int commodity = (int)this.commodity;
                        int commodity2 = (int)orderPanelPrm.commodity;
                        int num = commodity < commodity2 ? -1 : (commodity > commodity2 ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // The caller's comparer is passed on so that the option fields compare
                        // under it.
                        return OPanelOrderBuilder.CompareOrderPanelPrmWithComparer(comp, this, orderPanelPrm, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.OrderPanelPrm)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// The hash runs from the last field to the first: position ids, repayment parameters,
            /// cash/margin, side, ticket, commodity.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // hensaiPosIds is folded in first, with its array hashed element by element by
                    // the comparer, so equal id lists in different arrays hash alike.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Tuple<string, int>[]>>(comp, this.hensaiPosIds) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>>(comp, this.hensaiPrmOpt) + ((num << 6) + (num >> 2)));
                    // cashMrgn enters as its int value.
                    num = -1640531527 + ((int)this.cashMrgn + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.Side>>(comp, this.sideOpt) + ((num << 6) + (num >> 2)));
                    // hashSeed holds the same constant every step adds; the ticket step is spelled
                    // out to handle a null string.
                    int hashSeed = -1640531527;
                    string text = this.ticket;
                    int ticketHash;
                    if (text != null)
                    {
                        // string.GetHashCode can differ between processes, so this hash must not
                        // be stored or compared across runs.
                        ticketHash = text.GetHashCode();
                    }
                    else
                    {
                        // A null ticket hashes as 0, in step with Equals treating two null tickets
                        // as equal.
                        ticketHash = 0;
                    }
                    num = hashSeed + (ticketHash + ((num << 6) + (num >> 2)));
                    // Commodity enters last as its int value, mirroring its place as the first key
                    // in CompareTo.
                    num = -1640531527 + ((int)this.commodity + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    OPanelOrderBuilder.OrderPanelPrm orderPanelPrm = obj as OPanelOrderBuilder.OrderPanelPrm;
                    if (orderPanelPrm != null)
                    {
                        // Fields are tested in declaration order, commodity first, and the first
                        // mismatch ends the method with false.
                        if (this.commodity == orderPanelPrm.commodity)
                        {
                            // The static string.Equals is ordinal and accepts null on either side;
                            // two null tickets are equal.
                            if (string.Equals(this.ticket, orderPanelPrm.ticket))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<BaseDef.Side>>(comp, this.sideOpt, orderPanelPrm.sideOpt))
                                {
                                    if (this.cashMrgn == orderPanelPrm.cashMrgn)
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>>(comp, this.hensaiPrmOpt, orderPanelPrm.hensaiPrmOpt))
                                        {
                                            // The id arrays inside the options compare element by
                                            // element under comp.
                                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Tuple<string, int>[]>>(comp, this.hensaiPosIds, orderPanelPrm.hensaiPosIds);
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// Fields are compared in declaration order and the first mismatch returns false. The
            /// ER equality form treats NaN as equal to itself; no field here is floating point.
            /// </summary>
            public bool Equals(OPanelOrderBuilder.OrderPanelPrm obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.commodity == obj.commodity)
                        {
                            if (string.Equals(this.ticket, obj.ticket))
                            {
                                // ER equality is used for the options here, while the comparer
                                // overload above uses whatever comparer it receives.
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<BaseDef.Side>>(this.sideOpt, obj.sideOpt))
                                {
                                    if (this.cashMrgn == obj.cashMrgn)
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>>(this.hensaiPrmOpt, obj.hensaiPrmOpt))
                                        {
                                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Tuple<string, int>[]>>(this.hensaiPosIds, obj.hensaiPosIds);
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                // A null obj or a foreign type fails the as-cast and returns false.
                OPanelOrderBuilder.OrderPanelPrm orderPanelPrm = obj as OPanelOrderBuilder.OrderPanelPrm;
                if (orderPanelPrm != null)
                {
                    return this.Equals(orderPanelPrm);
                }
                return false;
            }
        }
        /// <summary>
        /// Saved stock-panel settings: the regular, stop and two-price sections. The int fields
        /// hold choice indexes and the decimal options hold box values, where None means an empty
        /// box.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class GenData : IEquatable<OPanelOrderBuilder.GenData>, IStructuralEquatable, IComparable<OPanelOrderBuilder.GenData>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// tuujouPt is the first key in ordering and is tested before the helpers in both
            /// CompareTo and Equals(object, comp).
            /// </summary>
            internal int tuujouPt;
            internal FSharpOption<decimal> tuujouNumOpt;
            /// <summary>
            /// tuujouOrdT sits between the two regular-order fields and the stop-order fields, so
            /// it is the third field compared.
            /// </summary>
            internal int tuujouOrdT;
            internal FSharpOption<decimal> gyakusasiTrgNumOpt;
            internal int gyakusasiTrgGl;
            internal int gyakusasiOrdPt;
            internal FSharpOption<decimal> gyakusasiOrdNumOpt;
            internal FSharpOption<decimal> wSasiOrdNumOpt;
            internal FSharpOption<decimal> wSasiTrgNumOpt;
            /// <summary>
            /// wSasiRepPt is the last field compared and the first folded into the hash.
            /// </summary>
            internal int wSasiRepPt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int TuujouPT
            {
                get
                {
                    return this.tuujouPt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public FSharpOption<decimal> TuujouNumOpt
            {
                get
                {
                    return this.tuujouNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public int TuujouOrdT
            {
                get
                {
                    return this.tuujouOrdT;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public FSharpOption<decimal> GyakusasiTrgNumOpt
            {
                get
                {
                    return this.gyakusasiTrgNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public int GyakusasiTrgGL
            {
                get
                {
                    return this.gyakusasiTrgGl;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public int GyakusasiOrdPT
            {
                get
                {
                    return this.gyakusasiOrdPt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public FSharpOption<decimal> GyakusasiOrdNumOpt
            {
                get
                {
                    return this.gyakusasiOrdNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public FSharpOption<decimal> WSasiOrdNumOpt
            {
                get
                {
                    return this.wSasiOrdNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public FSharpOption<decimal> WSasiTrgNumOpt
            {
                get
                {
                    return this.wSasiTrgNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public int WSasiRepPT
            {
                get
                {
                    return this.wSasiRepPt;
                }
            }
            /// <summary>
            /// The parameter names use upper-case PT and GL suffixes while the fields use
            /// lower-case; arguments are stored in declaration order, the same order the helpers
            /// compare them.
            /// </summary>
            public GenData(int tuujouPT, FSharpOption<decimal> tuujouNumOpt, int tuujouOrdT, FSharpOption<decimal> gyakusasiTrgNumOpt, int gyakusasiTrgGL, int gyakusasiOrdPT, FSharpOption<decimal> gyakusasiOrdNumOpt, FSharpOption<decimal> wSasiOrdNumOpt, FSharpOption<decimal> wSasiTrgNumOpt, int wSasiRepPT)
            {
                this.tuujouPt = tuujouPT;
                this.tuujouNumOpt = tuujouNumOpt;
                this.tuujouOrdT = tuujouOrdT;
                this.gyakusasiTrgNumOpt = gyakusasiTrgNumOpt;
                this.gyakusasiTrgGl = gyakusasiTrgGL;
                this.gyakusasiOrdPt = gyakusasiOrdPT;
                this.gyakusasiOrdNumOpt = gyakusasiOrdNumOpt;
                this.wSasiOrdNumOpt = wSasiOrdNumOpt;
                this.wSasiTrgNumOpt = wSasiTrgNumOpt;
                this.wSasiRepPt = wSasiRepPT;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.GenData, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.GenData, string>, Unit, string, string, OPanelOrderBuilder.GenData>("%+A")).Invoke(this);
            }
            /// <summary>
            /// tuujouPt is compared here; CompareGenData continues with the rest of the fields.
            /// </summary>
            public int CompareTo(OPanelOrderBuilder.GenData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // The three-way form returns only -1, 0 or 1 for the first field.
                        int num = this.tuujouPt < obj.tuujouPt ? -1 : (this.tuujouPt > obj.tuujouPt ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // tuujouPt is already equal here, so the helper's first field gives 0 and
                        // the next field that differs decides.
                        return OPanelOrderBuilder.CompareGenData(this, obj, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int CompareTo(object obj)
            {
                return this.CompareTo((OPanelOrderBuilder.GenData)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast throws for a foreign type; a null obj is handled below.
                OPanelOrderBuilder.GenData y = (OPanelOrderBuilder.GenData)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.GenData)obj != null)
                    {
                        int num = this.tuujouPt < y.tuujouPt ? -1 : (this.tuujouPt > y.tuujouPt ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // comp is passed on so the option fields compare under the caller's
                        // comparer.
                        return OPanelOrderBuilder.CompareGenDataWithComparer(comp, this, y, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.GenData)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // GetGenDataHash applies comp to the option fields and adds the int fields
                    // directly.
                    return OPanelOrderBuilder.GetGenDataHash(comp, this, null);
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// tuujouPt is tested before EqualsGenDataWithComparer, so records differing there fail
            /// without touching the option fields.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    OPanelOrderBuilder.GenData genData = obj as OPanelOrderBuilder.GenData;
                    if (genData != null)
                    {
                        // A differing tuujouPt returns false at once; otherwise the helper
                        // compares every field, tuujouPt included.
                        if (this.tuujouPt == genData.tuujouPt)
                        {
                            return OPanelOrderBuilder.EqualsGenDataWithComparer(this, genData, comp, null);
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public bool Equals(OPanelOrderBuilder.GenData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // EqualsGenData does not test tuujouPt first, but it compares every field
                        // under ER equality and reaches the same answer.
                        return OPanelOrderBuilder.EqualsGenData(this, obj, null);
                    }
                    return false;
                }
                else
                {
                    return !(obj != null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                // A null obj or a foreign type fails the as-cast and gives false.
                OPanelOrderBuilder.GenData genData = obj as OPanelOrderBuilder.GenData;
                if (genData != null)
                {
                    return this.Equals(genData);
                }
                return false;
            }
        }
        /// <summary>
        /// Saved derivative-panel settings. Like GenData, but it has a second regular-order choice
        /// (tuujouPt2) and no tuujouOrdT.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class DerivData : IEquatable<OPanelOrderBuilder.DerivData>, IStructuralEquatable, IComparable<OPanelOrderBuilder.DerivData>, IComparable, IStructuralComparable
        {
            internal int tuujouPt;
            /// <summary>
            /// tuujouPt2 is the second key in ordering, right after tuujouPt.
            /// </summary>
            internal int tuujouPt2;
            internal FSharpOption<decimal> tuujouNumOpt;
            internal FSharpOption<decimal> gyakusasiTrgNumOpt;
            internal int gyakusasiTrgGl;
            internal int gyakusasiOrdPt;
            internal FSharpOption<decimal> gyakusasiOrdNumOpt;
            internal FSharpOption<decimal> wSasiOrdNumOpt;
            internal FSharpOption<decimal> wSasiTrgNumOpt;
            internal int wSasiRepPt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int TuujouPT
            {
                get
                {
                    return this.tuujouPt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public int TuujouPT2
            {
                get
                {
                    return this.tuujouPt2;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public FSharpOption<decimal> TuujouNumOpt
            {
                get
                {
                    return this.tuujouNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public FSharpOption<decimal> GyakusasiTrgNumOpt
            {
                get
                {
                    return this.gyakusasiTrgNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public int GyakusasiTrgGL
            {
                get
                {
                    return this.gyakusasiTrgGl;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public int GyakusasiOrdPT
            {
                get
                {
                    return this.gyakusasiOrdPt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public FSharpOption<decimal> GyakusasiOrdNumOpt
            {
                get
                {
                    return this.gyakusasiOrdNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public FSharpOption<decimal> WSasiOrdNumOpt
            {
                get
                {
                    return this.wSasiOrdNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public FSharpOption<decimal> WSasiTrgNumOpt
            {
                get
                {
                    return this.wSasiTrgNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public int WSasiRepPT
            {
                get
                {
                    return this.wSasiRepPt;
                }
            }
            /// <summary>
            /// Arguments are stored in declaration order, the same order DerivDataFields lists them
            /// for comparison.
            /// </summary>
            public DerivData(int tuujouPT, int tuujouPT2, FSharpOption<decimal> tuujouNumOpt, FSharpOption<decimal> gyakusasiTrgNumOpt, int gyakusasiTrgGL, int gyakusasiOrdPT, FSharpOption<decimal> gyakusasiOrdNumOpt, FSharpOption<decimal> wSasiOrdNumOpt, FSharpOption<decimal> wSasiTrgNumOpt, int wSasiRepPT)
            {
                this.tuujouPt = tuujouPT;
                this.tuujouPt2 = tuujouPT2;
                this.tuujouNumOpt = tuujouNumOpt;
                this.gyakusasiTrgNumOpt = gyakusasiTrgNumOpt;
                this.gyakusasiTrgGl = gyakusasiTrgGL;
                this.gyakusasiOrdPt = gyakusasiOrdPT;
                this.gyakusasiOrdNumOpt = gyakusasiOrdNumOpt;
                this.wSasiOrdNumOpt = wSasiOrdNumOpt;
                this.wSasiTrgNumOpt = wSasiTrgNumOpt;
                this.wSasiRepPt = wSasiRepPT;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.DerivData, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.DerivData, string>, Unit, string, string, OPanelOrderBuilder.DerivData>("%+A")).Invoke(this);
            }
            public int CompareTo(OPanelOrderBuilder.DerivData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // The first field is compared here; the rest is decided in
                        // CompareDerivData.
                        int num = this.tuujouPt < obj.tuujouPt ? -1 : (this.tuujouPt > obj.tuujouPt ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // tuujouPt is already equal, so the helper's first field gives 0 and
                        // tuujouPt2 is the next to decide.
                        return OPanelOrderBuilder.CompareDerivData(this, obj, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int CompareTo(object obj)
            {
                return this.CompareTo((OPanelOrderBuilder.DerivData)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                OPanelOrderBuilder.DerivData y = (OPanelOrderBuilder.DerivData)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.DerivData)obj != null)
                    {
                        int num = this.tuujouPt < y.tuujouPt ? -1 : (this.tuujouPt > y.tuujouPt ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        return OPanelOrderBuilder.CompareDerivDataWithComparer(comp, this, y, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.DerivData)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    // GetDerivDataHash applies comp to the option fields only.
                    return OPanelOrderBuilder.GetDerivDataHash(comp, this, null);
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    OPanelOrderBuilder.DerivData derivData = obj as OPanelOrderBuilder.DerivData;
                    if (derivData != null)
                    {
                        // A differing tuujouPt returns false before any option field is compared.
                        if (this.tuujouPt == derivData.tuujouPt)
                        {
                            return OPanelOrderBuilder.EqualsDerivDataWithComparer(this, derivData, comp, null);
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public bool Equals(OPanelOrderBuilder.DerivData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // ER equality through the helper, with a null comparer, as in GenData.
                        return OPanelOrderBuilder.EqualsDerivData(this, obj, null);
                    }
                    return false;
                }
                else
                {
                    return !(obj != null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                OPanelOrderBuilder.DerivData derivData = obj as OPanelOrderBuilder.DerivData;
                if (derivData != null)
                {
                    return this.Equals(derivData);
                }
                return false;
            }
        }
        /// <summary>
        /// All of one panel's saved state. genOpt and derivOpt hold the section for the panel's
        /// kind; both are compared, so a record with the wrong one set never equals one with the
        /// right one.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class OrderPanelSaveData : IEquatable<OPanelOrderBuilder.OrderPanelSaveData>, IStructuralEquatable, IComparable<OPanelOrderBuilder.OrderPanelSaveData>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// seidoIppan is the first key in ordering and the last field folded into the hash.
            /// </summary>
            internal int seidoIppan;
            internal FSharpOption<decimal> numOpt;
            internal int sj;
            internal FSharpOption<OPanelOrderBuilder.GenData> genOpt;
            internal FSharpOption<OPanelOrderBuilder.DerivData> derivOpt;
            /// <summary>
            /// eDayT must not be null: CompareTo, GetHashCode and Equals all call its methods
            /// directly.
            /// </summary>
            internal OPanelOrderBuilder.EDayType eDayT;
            internal int otherEDay;
            /// <summary>
            /// Booleans compare with == in Equals and are compared through generic comparison,
            /// false before true, in the helper.
            /// </summary>
            internal bool uTurn;
            internal FSharpOption<decimal> uTurnNumOpt;
            internal bool omitConfirm;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int SeidoIppan
            {
                get
                {
                    return this.seidoIppan;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public FSharpOption<decimal> NumOpt
            {
                get
                {
                    return this.numOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public int SJ
            {
                get
                {
                    return this.sj;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public FSharpOption<OPanelOrderBuilder.GenData> GenOpt
            {
                get
                {
                    return this.genOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public FSharpOption<OPanelOrderBuilder.DerivData> DerivOpt
            {
                get
                {
                    return this.derivOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public OPanelOrderBuilder.EDayType EDayT
            {
                get
                {
                    return this.eDayT;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public int OtherEDay
            {
                get
                {
                    return this.otherEDay;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public bool UTurn
            {
                get
                {
                    return this.uTurn;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public FSharpOption<decimal> UTurnNumOpt
            {
                get
                {
                    return this.uTurnNumOpt;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public bool OmitConfirm
            {
                get
                {
                    return this.omitConfirm;
                }
            }
            /// <summary>
            /// Arguments are stored as given; genOpt and derivOpt are not checked against each
            /// other here.
            /// </summary>
            public OrderPanelSaveData(int seidoIppan, FSharpOption<decimal> numOpt, int sJ, FSharpOption<OPanelOrderBuilder.GenData> genOpt, FSharpOption<OPanelOrderBuilder.DerivData> derivOpt, OPanelOrderBuilder.EDayType eDayT, int otherEDay, bool uTurn, FSharpOption<decimal> uTurnNumOpt, bool omitConfirm)
            {
                this.seidoIppan = seidoIppan;
                this.numOpt = numOpt;
                this.sj = sJ;
                this.genOpt = genOpt;
                this.derivOpt = derivOpt;
                this.eDayT = eDayT;
                this.otherEDay = otherEDay;
                this.uTurn = uTurn;
                this.uTurnNumOpt = uTurnNumOpt;
                this.omitConfirm = omitConfirm;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.OrderPanelSaveData, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.OrderPanelSaveData, string>, Unit, string, string, OPanelOrderBuilder.OrderPanelSaveData>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Order: seidoIppan, numOpt, sj, genOpt, derivOpt, eDayT, then the rest in
            /// CompareOrderPanelSaveData. Option comparison sorts None before Some.
            /// </summary>
            public int CompareTo(OPanelOrderBuilder.OrderPanelSaveData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Ordering starts with seidoIppan; only an equal value moves on to numOpt.
                        int num = this.seidoIppan < obj.seidoIppan ? -1 : (this.seidoIppan > obj.seidoIppan ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // None sorts before Some, so a save with an empty box comes before one
                        // with any value.
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.numOpt, obj.numOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = this.sj < obj.sj ? -1 : (this.sj > obj.sj ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // When both genOpt values are Some, GenData's own comparison decides,
                        // starting with its tuujouPt.
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.GenData>>(LanguagePrimitives.GenericComparer, this.genOpt, obj.genOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.DerivData>>(LanguagePrimitives.GenericComparer, this.derivOpt, obj.derivOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // eDayT must not be null here; the call is made on it directly.
                        num = this.eDayT.CompareTo(obj.eDayT, LanguagePrimitives.GenericComparer);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // The first six fields are equal here; the helper re-walks all ten, so
                        // otherEDay, uTurn, uTurnNumOpt and omitConfirm decide in that order.
                        return OPanelOrderBuilder.CompareOrderPanelSaveData(this, obj, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int CompareTo(object obj)
            {
                return this.CompareTo((OPanelOrderBuilder.OrderPanelSaveData)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast throws for a foreign type; a null obj is handled below.
                OPanelOrderBuilder.OrderPanelSaveData y = (OPanelOrderBuilder.OrderPanelSaveData)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.OrderPanelSaveData)obj != null)
                    {
                        int num = this.seidoIppan < y.seidoIppan ? -1 : (this.seidoIppan > y.seidoIppan ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt, y.numOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = this.sj < y.sj ? -1 : (this.sj > y.sj ? 1 : 0);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.GenData>>(comp, this.genOpt, y.genOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.DerivData>>(comp, this.derivOpt, y.derivOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // eDayT compares by tag, so comp has no effect on this field.
                        num = this.eDayT.CompareTo(y.eDayT, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // comp also reaches the nested GenData and DerivData comparisons.
                        return OPanelOrderBuilder.CompareOrderPanelSaveDataWithComparer(comp, this, y, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.OrderPanelSaveData)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // Booleans enter the hash as 0 or 1. Fields run from omitConfirm back to
                    // seidoIppan.
                    num = -1640531527 + ((this.omitConfirm ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.uTurnNumOpt) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.uTurn ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.otherEDay + ((num << 6) + (num >> 2)));
                    // eDayT's hash is its tag, so this step adds 0 to 4 before mixing.
                    num = -1640531527 + (this.eDayT.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.DerivData>>(comp, this.derivOpt) + ((num << 6) + (num >> 2)));
                    // A None genOpt adds 0; a Some adds GenData's hash under comp.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.GenData>>(comp, this.genOpt) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.sj + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt) + ((num << 6) + (num >> 2)));
                    // seidoIppan is folded in last, with no mixing after it.
                    num = -1640531527 + (this.seidoIppan + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    OPanelOrderBuilder.OrderPanelSaveData orderPanelSaveData = obj as OPanelOrderBuilder.OrderPanelSaveData;
                    if (orderPanelSaveData != null)
                    {
                        // Fields are tested in declaration order, seidoIppan first, and the first
                        // mismatch returns false.
                        if (this.seidoIppan == orderPanelSaveData.seidoIppan)
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt, orderPanelSaveData.numOpt))
                            {
                                if (this.sj == orderPanelSaveData.sj)
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.GenData>>(comp, this.genOpt, orderPanelSaveData.genOpt))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<OPanelOrderBuilder.DerivData>>(comp, this.derivOpt, orderPanelSaveData.derivOpt))
                                        {
                                            OPanelOrderBuilder.EDayType eDayT = this.eDayT;
                                            OPanelOrderBuilder.EDayType eDayT2 = orderPanelSaveData.eDayT;
                                            // eDayT.Equals is called directly, so a null eDayT on
                                            // this record throws here.
                                            if (eDayT.Equals(eDayT2, comp))
                                            {
                                                if (this.otherEDay == orderPanelSaveData.otherEDay)
                                                {
                                                    if (this.uTurn == orderPanelSaveData.uTurn)
                                                    {
                                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.uTurnNumOpt, orderPanelSaveData.uTurnNumOpt))
                                                        {
                                                            return this.omitConfirm == orderPanelSaveData.omitConfirm;
                                                        }
                                                        return false;
                                                    }
                                                    return false;
                                                }
                                                return false;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            /// <summary>
            /// The first mismatch returns false. eDayT is compared by tag only.
            /// </summary>
            public bool Equals(OPanelOrderBuilder.OrderPanelSaveData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.seidoIppan == obj.seidoIppan)
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(this.numOpt, obj.numOpt))
                            {
                                if (this.sj == obj.sj)
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<OPanelOrderBuilder.GenData>>(this.genOpt, obj.genOpt))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<OPanelOrderBuilder.DerivData>>(this.derivOpt, obj.derivOpt))
                                        {
                                            // Tag equality: two records holding the same case are
                                            // equal here even with different EDayType instances.
                                            if (this.eDayT.Equals(obj.eDayT))
                                            {
                                                if (this.otherEDay == obj.otherEDay)
                                                {
                                                    if (this.uTurn == obj.uTurn)
                                                    {
                                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(this.uTurnNumOpt, obj.uTurnNumOpt))
                                                        {
                                                            return this.omitConfirm == obj.omitConfirm;
                                                        }
                                                        return false;
                                                    }
                                                    return false;
                                                }
                                                return false;
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                // A null obj or a foreign type fails the as-cast and gives false.
                OPanelOrderBuilder.OrderPanelSaveData orderPanelSaveData = obj as OPanelOrderBuilder.OrderPanelSaveData;
                if (orderPanelSaveData != null)
                {
                    return this.Equals(orderPanelSaveData);
                }
                return false;
            }
        }
        /// <summary>
        /// Pairs a panel's identity (Prm) with its saved settings (Save). Ordering and equality use
        /// prm first, then save.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class OrderPanelSer : IEquatable<OPanelOrderBuilder.OrderPanelSer>, IStructuralEquatable, IComparable<OPanelOrderBuilder.OrderPanelSer>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// prm is the first key in ordering and equality; it must not be null for CompareTo,
            /// Equals or GetHashCode.
            /// </summary>
            internal OPanelOrderBuilder.OrderPanelPrm prm;
            /// <summary>
            /// save decides ordering only when the two prm values compare equal.
            /// </summary>
            internal OPanelOrderBuilder.OrderPanelSaveData save;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public OPanelOrderBuilder.OrderPanelPrm Prm
            {
                get
                {
                    return this.prm;
                }
            }
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public OPanelOrderBuilder.OrderPanelSaveData Save
            {
                get
                {
                    return this.save;
                }
            }
            /// <summary>
            /// Both records are stored by reference; the constructor makes no copy.
            /// </summary>
            public OrderPanelSer(OPanelOrderBuilder.OrderPanelPrm prm, OPanelOrderBuilder.OrderPanelSaveData save)
            {
                this.prm = prm;
                this.save = save;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelOrderBuilder.OrderPanelSer, string>>(new PrintfFormat<FSharpFunc<OPanelOrderBuilder.OrderPanelSer, string>, Unit, string, string, OPanelOrderBuilder.OrderPanelSer>("%+A")).Invoke(this);
            }
            public int CompareTo(OPanelOrderBuilder.OrderPanelSer obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // prm must not be null; a null field throws here instead of sorting first.
                        int num = this.prm.CompareTo(obj.prm, LanguagePrimitives.GenericComparer);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // With equal prm values, the ordering of the save data decides, under
                        // GenericComparer.
                        return this.save.CompareTo(obj.save, LanguagePrimitives.GenericComparer);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int CompareTo(object obj)
            {
                return this.CompareTo((OPanelOrderBuilder.OrderPanelSer)obj);
            }
            public int CompareTo(object obj, IComparer comp)
            {
                OPanelOrderBuilder.OrderPanelSer y = (OPanelOrderBuilder.OrderPanelSer)obj;
                if (this != null)
                {
                    if ((OPanelOrderBuilder.OrderPanelSer)obj != null)
                    {
                        // The caller's comparer is passed into OrderPanelPrm's option fields.
                        int num = this.prm.CompareTo(y.prm, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // save is compared under the same comparer.
                        return this.save.CompareTo(y.save, comp);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if ((OPanelOrderBuilder.OrderPanelSer)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // save is folded in first and prm last, the reverse of comparison order. Only
                    // consistency with Equals matters, not the order.
                    num = -1640531527 + (this.save.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.prm.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    OPanelOrderBuilder.OrderPanelSer orderPanelSer = obj as OPanelOrderBuilder.OrderPanelSer;
                    if (orderPanelSer != null)
                    {
                        OPanelOrderBuilder.OrderPanelPrm prm = this.prm;
                        OPanelOrderBuilder.OrderPanelPrm prm2 = orderPanelSer.prm;
                        // prm equality runs first, so save is compared only when the identities
                        // match.
                        if (prm.Equals(prm2, comp))
                        {
                            OPanelOrderBuilder.OrderPanelSaveData save = this.save;
                            OPanelOrderBuilder.OrderPanelSaveData save2 = orderPanelSer.save;
                            return save.Equals(save2, comp);
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public bool Equals(OPanelOrderBuilder.OrderPanelSer obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Both typed Equals calls use ER equality, matching the other typed Equals
                        // overloads.
                        if (this.prm.Equals(obj.prm))
                        {
                            return this.save.Equals(obj.save);
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }
            public sealed override bool Equals(object obj)
            {
                OPanelOrderBuilder.OrderPanelSer orderPanelSer = obj as OPanelOrderBuilder.OrderPanelSer;
                if (orderPanelSer != null)
                {
                    return this.Equals(orderPanelSer);
                }
                return false;
            }
        }
        /// <summary>
        /// Predicate for choice: true when a pair's key equals v under F# generic equality, so
        /// structural keys such as unions and tuples match by value.
        /// </summary>
        [Serializable]
        internal sealed class KeyMatcher<T, U> : FSharpFunc<Tuple<T, U>, bool>
        {
            /// <summary>
            /// v is the key being searched for; it is kept for every pair TryFind tests.
            /// </summary>
            public T v;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal KeyMatcher(T v)
            {
                this.v = v;
            }
            public override bool Invoke(Tuple<T, U> x)
            {
                T item = x.Item1;
                // GenericEqualityIntrinsic uses PER semantics, so a NaN key never matches any pair
                // and choice fails for it.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(this.v, item);
            }
        }
        /// <summary>
        /// Second step of genTuujouOrder. It receives the checked price (or check0m's value for
        /// market) and rebuilds the order, changing only order type, price type and price.
        /// </summary>
        [Serializable]
        internal sealed class GenTuujouPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            /// <summary>
            /// The view model is kept so that Invoke can read Choice and OrdTChoice when the check
            /// reaches this step.
            /// </summary>
            public GenTuujouVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal GenTuujouPriceStep(GenTuujouVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            /// <summary>
            /// _arg1 is either the checked box price or check0m's value, and it becomes the order
            /// price unchanged.
            /// </summary>
            public override Check<Order> Invoke(decimal _arg1)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                // The price type is cast from an int: 1 for a Nari choice, 2 for anything else.
                int num = 2;
                FSharpChoice<Sasi, Nari> arg = this.vm.Choice;
                FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance);
                // The same market test as genTuujouOrder; if vm.Choice changed between the two
                // reads, the price check and the price type could follow different choices.
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num = 1;
                }
                // Example: a Nari choice gives BaseDef.PriceT cast from 1, and a Sasi choice gives
                // the cast from 2.
                BaseDef.PriceT priceT = (BaseDef.PriceT)num;
                // The fields from execM to marginTradeType are copied into locals in the order the
                // Order constructor takes them.
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // The order type comes from OrdTChoice's payload; which case holds it does not
                // matter, since each case carries a BaseDef.OrderType.
                FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> ordTChoice = this.vm.OrdTChoice;
                BaseDef.OrderType orderType;
                // Every case of OrdTChoice carries a BaseDef.OrderType; Choice1Of4 is the
                // fallback, so a new case added before it would be read through the wrong cast.
                if (ordTChoice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice2Of4)
                {
                    orderType = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice2Of4)ordTChoice).Item;
                }
                else if (ordTChoice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice3Of4)
                {
                    orderType = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice3Of4)ordTChoice).Item;
                }
                else if (ordTChoice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice4Of4)
                {
                    orderType = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice4Of4)ordTChoice).Item;
                }
                else
                {
                    orderType = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.Choice1Of4)ordTChoice).Item;
                }
                // Every field not set above is copied from the incoming order, so the trigger,
                // U-turn, expiry and repayment settings survive this step.
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, orderType, priceT, _arg1, this.order.quantity, this.order.closePositionOpt, this.order.triggerOpt, this.order.timeTriggerOpt, this.order.uTurnOpt, this.order.timeInForce, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        [Serializable]
        internal sealed partial class NoopTriggerStep : FSharpFunc<decimal, Check<Trigger>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NoopTriggerStep()
            {
            }
            public override Check<Trigger> Invoke(decimal _arg1)
            {
                // The checked trigger price is wrapped as TrgStopPx; this step adds no test of its
                // own.
                return MELSALIN.Common.CommonUtil.check.Return<Trigger>(OrderUtil.Trigger.NewTrgStopPx(_arg1));
            }
        }
        /// <summary>
        /// Last step of genGyakusasiOrder. It holds the checked order price in _arg1, takes the
        /// trigger from toGyakusasiTrg, and always uses order type 1.
        /// </summary>
        [Serializable]
        internal sealed class GenGyakusasiTriggerStep : FSharpFunc<Trigger, Check<Order>>
        {
            /// <summary>
            /// vm is kept for PTChoice, which sets the price type here.
            /// </summary>
            public GenGyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal GenGyakusasiTriggerStep(GenGyakusasiVM vm, Order order, decimal _arg1)
            {
                this.vm = vm;
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // Example: the order type is always the cast of 1, whatever order type the
                // incoming order had.
                int ordT = 1;
                int num;
                FSharpChoice<Sasi, Nari> arg = this.vm.PTChoice;
                FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance);
                // Same price-type mapping as the regular order: Nari gives 1, otherwise 2.
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num = 1;
                }
                else
                {
                    num = 2;
                }
                // The trigger from toGyakusasiTrg replaces any incoming trigger. Time in force is
                // copied from the incoming order.
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, (BaseDef.OrderType)ordT, (BaseDef.PriceT)num, this._arg1, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(_arg2), this.order.timeTriggerOpt, this.order.uTurnOpt, this.order.timeInForce, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// Runs after the order price check, so the trigger price is validated only when the order
        /// price passed.
        /// </summary>
        [Serializable]
        internal sealed class GenGyakusasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public GenGyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal GenGyakusasiPriceStep(GenGyakusasiVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The checked order price rides along in GenGyakusasiTriggerStep, so both prices
                // reach the order together.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toGyakusasiTrg(this.vm), new OPanelOrderBuilder.GenGyakusasiTriggerStep(this.vm, this.order, _arg1));
            }
        }
        /// <summary>
        /// A Nari repeat choice gives a market stop-loss trigger. Any other choice, including
        /// DouneTeisei, gives a limit stop-loss at the same price.
        /// </summary>
        [Serializable]
        internal sealed class OcoTriggerPriceStep : FSharpFunc<decimal, Check<Trigger>>
        {
            public OCOVM vm;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OcoTriggerPriceStep(OCOVM vm)
            {
                this.vm = vm;
            }
            public override Check<Trigger> Invoke(decimal _arg1)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                Trigger arg;
                // The test is by case type only: Choice2Of2 (Nari) gives a market stop-loss, and
                // every other case falls to the limit branch.
                if (this.vm.RepPTSub.Value is FSharpChoice<DouneTeisei, Nari>.Choice2Of2)
                {
                    arg = OrderUtil.Trigger.NewTrgStopLossMarket(_arg1);
                }
                else
                {
                    arg = OrderUtil.Trigger.NewTrgStopLossLimit(_arg1);
                }
                return check.Return<Trigger>(arg);
            }
        }
        /// <summary>
        /// Builds a two-price order: a limit (Sasine) Zaraba order at _arg1 with the given trigger.
        /// The time in force is copied from the incoming order.
        /// </summary>
        [Serializable]
        internal sealed class OcoTriggerOrderStep : FSharpFunc<Trigger, Check<Order>>
        {
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal OcoTriggerOrderStep(Order order, decimal _arg1)
            {
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                // Order type and price type are fixed at Zaraba and Sasine whatever the view
                // model's choices are.
                return MELSALIN.Common.CommonUtil.check.Return<Order>(new Order(this.order.execM, this.order.ordId4, this.order.chkInsider, this.order.symbol2, this.order.exchange, this.order.securityType, this.order.side2, this.order.cashMargin, this.order.marginTradeType, BaseDef.OrderType.Zaraba, BaseDef.PriceT.Sasine, this._arg1, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(_arg2), this.order.timeTriggerOpt, this.order.uTurnOpt, this.order.timeInForce, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        [Serializable]
        internal sealed partial class GenWSasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public GenWSasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal GenWSasiPriceStep(GenWSasiVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The checked limit price is carried in OcoTriggerOrderStep while toOCOTrg checks
                // the trigger box.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toOCOTrg(this.vm), new OPanelOrderBuilder.OcoTriggerOrderStep(this.order, _arg1));
            }
        }
        /// <summary>
        /// Second step of derivTuujouOrder. The price type is 2 for Sasi and 1 otherwise, so Sairyo
        /// is sent with the Nari price type.
        /// </summary>
        [Serializable]
        internal sealed class DerivTuujouPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public DerivTuujouVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DerivTuujouPriceStep(DerivTuujouVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                // The initial 1 is overwritten on both branches below.
                int num = 1;
                FSharpChoice<Sasi, Nari, Sairyo> arg = this.vm._ptSub.Value;
                FSharpChoice<Sasi, Nari, Sairyo> choice = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice1Of3(Sasi.Instance);
                // Example: a Sasi choice gives price type 2, while Nari and Sairyo both give 1.
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num = 2;
                }
                else
                {
                    num = 1;
                }
                BaseDef.PriceT priceT = (BaseDef.PriceT)num;
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // _ptSub is read again. When Sairyo is chosen, order type 5 overrides whatever
                // _ordTSub holds.
                arg = this.vm._ptSub.Value;
                // A fresh Sairyo choice is compared by value, so only the third case matches.
                choice = FSharpChoice<Sasi, Nari, Sairyo>.NewChoice3Of3(Sairyo.Instance);
                int num2;
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    // The Sairyo order type is the cast of 5; _ordTSub is not read at all on this
                    // path.
                    num2 = 5;
                }
                else
                {
                    // The two-way order-type choice carries a BaseDef.OrderType in both cases, so
                    // either payload can be used directly.
                    FSharpChoice<BaseDef.OrderType, BaseDef.OrderType> ordTChoice = this.vm._ordTSub.Value;
                    BaseDef.OrderType ordT;
                    // Choice1Of2 is the fallback, so any value other than Choice2Of2 is read as
                    // Choice1Of2.
                    if (!(ordTChoice is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.Choice2Of2))
                    {
                        ordT = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.Choice1Of2)ordTChoice).Item;
                    }
                    else
                    {
                        ordT = ((FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.Choice2Of2)ordTChoice).Item;
                    }
                    // The chosen order type is converted back to int so both branches end in the
                    // same cast below.
                    num2 = (int)ordT;
                }
                BaseDef.PriceT pt = priceT;
                decimal nums = _arg1;
                decimal quantity = this.order.quantity;
                FSharpOption<BaseDef.ClosePosT> closePositionOpt = this.order.closePositionOpt;
                // Unlike the stop-order steps, the incoming trigger is kept here, not replaced.
                FSharpOption<Trigger> triggerOpt = this.order.triggerOpt;
                FSharpOption<int> timeTriggerOpt = this.order.timeTriggerOpt;
                FSharpOption<UTurn> uTurnOpt = this.order.uTurnOpt;
                // Execution condition to time in force: Fak gives 2, Fok gives 1, and Fas (the
                // fallback) gives 3.
                FSharpChoice<FasCase, FakCase, FokCase> pt2Choice = this.vm._pt2Sub.Value;
                // Example: Fak gives TIForce cast from 2, Fok from 1, and Fas from 3.
                int num3;
                if (pt2Choice is FSharpChoice<FasCase, FakCase, FokCase>.Choice2Of3)
                {
                    num3 = 2;
                }
                else if (pt2Choice is FSharpChoice<FasCase, FakCase, FokCase>.Choice3Of3)
                {
                    num3 = 1;
                }
                else
                {
                    num3 = 3;
                }
                // expireDay, closePositionIdsOpt, accountType and orderRoute are copied from the
                // incoming order.
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, (BaseDef.OrderType)num2, pt, nums, quantity, closePositionOpt, triggerOpt, timeTriggerOpt, uTurnOpt, (BaseDef.TIForce)num3, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// Last step of derivGyakusasiOrder, with order type fixed at 1. Sasi gives price type 2
        /// and time in force 3; anything else gives price type 1 and time in force 2.
        /// </summary>
        [Serializable]
        internal sealed class DerivGyakusasiTriggerStep : FSharpFunc<Trigger, Check<Order>>
        {
            public GyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DerivGyakusasiTriggerStep(GyakusasiVM vm, Order order, decimal _arg1)
            {
                this.vm = vm;
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // The order type is always the cast of 1 here.
                int num = 1;
                FSharpChoice<Sasi, Nari> arg = this.vm.PTChoice;
                FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
                int num2;
                // Example: Sasi gives price type 2; Nari gives 1.
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num2 = 2;
                }
                else
                {
                    num2 = 1;
                }
                decimal nums = this._arg1;
                decimal quantity = this.order.quantity;
                FSharpOption<BaseDef.ClosePosT> closePositionOpt = this.order.closePositionOpt;
                // The trigger from toGyakusasiTrg replaces any incoming trigger.
                FSharpOption<Trigger> trigger = FSharpOption<Trigger>.Some(_arg2);
                FSharpOption<int> timeTriggerOpt = this.order.timeTriggerOpt;
                FSharpOption<UTurn> uTurnOpt = this.order.uTurnOpt;
                // PTChoice is read a second time for the time in force; if the view model changes
                // it between the two reads, price type and time in force can disagree.
                arg = this.vm.PTChoice;
                // Example for the time in force: Sasi gives TIForce cast from 3; Nari gives 2.
                choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
                int num3;
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num3 = 3;
                }
                else
                {
                    num3 = 2;
                }
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, (BaseDef.OrderType)num, (BaseDef.PriceT)num2, nums, quantity, closePositionOpt, trigger, timeTriggerOpt, uTurnOpt, (BaseDef.TIForce)num3, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// First step of derivGyakusasiOrder after the order price check; it binds the trigger
        /// check and keeps the order price for the final step.
        /// </summary>
        [Serializable]
        internal sealed class DerivGyakusasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public GyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DerivGyakusasiPriceStep(GyakusasiVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The checked order price travels in DerivGyakusasiTriggerStep while
                // toGyakusasiTrg checks the trigger box.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toGyakusasiTrg(this.vm), new OPanelOrderBuilder.DerivGyakusasiTriggerStep(this.vm, this.order, _arg1));
            }
        }
        /// <summary>
        /// Like OcoTriggerOrderStep, but it always uses GFD instead of copying the incoming time in
        /// force.
        /// </summary>
        [Serializable]
        internal sealed class WSasiTriggerStep : FSharpFunc<Trigger, Check<Order>>
        {
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal WSasiTriggerStep(Order order, decimal _arg1)
            {
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                // The trigger from toOCOTrg replaces any incoming trigger; every field except
                // order type, price type, price, trigger and time in force comes from the incoming
                // order.
                return MELSALIN.Common.CommonUtil.check.Return<Order>(new Order(this.order.execM, this.order.ordId4, this.order.chkInsider, this.order.symbol2, this.order.exchange, this.order.securityType, this.order.side2, this.order.cashMargin, this.order.marginTradeType, BaseDef.OrderType.Zaraba, BaseDef.PriceT.Sasine, this._arg1, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(_arg2), this.order.timeTriggerOpt, this.order.uTurnOpt, BaseDef.TIForce.GFD, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        [Serializable]
        internal sealed partial class DerivWSasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            /// <summary>
            /// The OCOVM supplies the trigger box and the repeat price choice that toOCOTrg reads.
            /// </summary>
            public OCOVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DerivWSasiPriceStep(OCOVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The derivative two-price chain differs from the stock one only in its last step,
                // WSasiTriggerStep.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toOCOTrg(this.vm), new OPanelOrderBuilder.WSasiTriggerStep(this.order, _arg1));
            }
        }
        /// <summary>
        /// Currency regular order: order type 1, price type 2 for Sasi and 1 otherwise. The time in
        /// force is always Tuujou, whatever the incoming order had.
        /// </summary>
        [Serializable]
        internal sealed class FxTuujouPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public FxRegularViewModel vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FxTuujouPriceStep(FxRegularViewModel vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // The order type is always the cast of 1 for a currency regular order.
                int num = 1;
                FSharpChoice<Sasi, Nari> arg = this.vm._ptSub.Value;
                FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
                int num2;
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num2 = 2;
                }
                else
                {
                    num2 = 1;
                }
                // The incoming trigger is kept here, while time in force is replaced by Tuujou.
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, (BaseDef.OrderType)num, (BaseDef.PriceT)num2, _arg1, this.order.quantity, this.order.closePositionOpt, this.order.triggerOpt, this.order.timeTriggerOpt, this.order.uTurnOpt, BaseDef.TIForce.Tuujou, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// Currency stop order: order type 1, the same Sasi/other price-type mapping, and the
        /// trigger set from toGyakusasiTrg, with time in force fixed at Tuujou.
        /// </summary>
        [Serializable]
        internal sealed class FxGyakusasiTriggerStep : FSharpFunc<Trigger, Check<Order>>
        {
            public GyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FxGyakusasiTriggerStep(GyakusasiVM vm, Order order, decimal _arg1)
            {
                this.vm = vm;
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                BaseDef.ExecM execM = this.order.execM;
                string ordId4 = this.order.ordId4;
                bool chkInsider = this.order.chkInsider;
                string symbol2 = this.order.symbol2;
                BaseDef.ExchangeCode exchange = this.order.exchange;
                BaseDef.SecT securityType = this.order.securityType;
                BaseDef.Side side2 = this.order.side2;
                BaseDef.CashMrgn cashMargin = this.order.cashMargin;
                BaseDef.MarginTerm marginTradeType = this.order.marginTradeType;
                // The order type is fixed at the cast of 1, as in the other stop steps.
                int num = 1;
                FSharpChoice<Sasi, Nari> arg = this.vm.PTChoice;
                FSharpChoice<Sasi, Nari> choice = FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance);
                int num2;
                if (arg.Equals((object)choice, LanguagePrimitives.GenericEqualityComparer))
                {
                    num2 = 2;
                }
                else
                {
                    num2 = 1;
                }
                // The trigger from toGyakusasiTrg replaces any incoming one, and time in force is
                // Tuujou.
                return check.Return<Order>(new Order(execM, ordId4, chkInsider, symbol2, exchange, securityType, side2, cashMargin, marginTradeType, (BaseDef.OrderType)num, (BaseDef.PriceT)num2, this._arg1, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(_arg2), this.order.timeTriggerOpt, this.order.uTurnOpt, BaseDef.TIForce.Tuujou, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// The order price was checked before this step; the trigger price is checked inside
        /// toGyakusasiTrg.
        /// </summary>
        [Serializable]
        internal sealed class FxGyakusasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public GyakusasiVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FxGyakusasiPriceStep(GyakusasiVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The checked order price is carried in FxGyakusasiTriggerStep to the final order.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toGyakusasiTrg(this.vm), new OPanelOrderBuilder.FxGyakusasiTriggerStep(this.vm, this.order, _arg1));
            }
        }
        /// <summary>
        /// Currency two-price order: Zaraba, Sasine at _arg1, with the given trigger and time in
        /// force fixed at Tuujou.
        /// </summary>
        [Serializable]
        internal sealed class FxWSasiTriggerStep : FSharpFunc<Trigger, Check<Order>>
        {
            public Order order;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg1;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FxWSasiTriggerStep(Order order, decimal _arg1)
            {
                this.order = order;
                this._arg1 = _arg1;
            }
            public override Check<Order> Invoke(Trigger _arg2)
            {
                // Every field other than order type, price type, price, trigger and time in force
                // comes from the incoming order.
                return MELSALIN.Common.CommonUtil.check.Return<Order>(new Order(this.order.execM, this.order.ordId4, this.order.chkInsider, this.order.symbol2, this.order.exchange, this.order.securityType, this.order.side2, this.order.cashMargin, this.order.marginTradeType, BaseDef.OrderType.Zaraba, BaseDef.PriceT.Sasine, this._arg1, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(_arg2), this.order.timeTriggerOpt, this.order.uTurnOpt, BaseDef.TIForce.Tuujou, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        [Serializable]
        internal sealed partial class FxWSasiPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            /// <summary>
            /// The OCOVM supplies both the trigger box and the repeat price choice read by
            /// toOCOTrg.
            /// </summary>
            public OCOVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FxWSasiPriceStep(OCOVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // The currency two-price chain differs from the stock one only in its last step,
                // FxWSasiTriggerStep.
                return MELSALIN.Common.CommonUtil.check.Bind<Trigger, OrderUtil.Order>(OPanelOrderBuilder.toOCOTrg(this.vm), new OPanelOrderBuilder.FxWSasiTriggerStep(this.order, _arg1));
            }
        }
        /// <summary>
        /// Trailing order: Nariyuki with price 0m, because the width checked by trailChk travels in
        /// the TrgTrail trigger, not in the price field.
        /// </summary>
        [Serializable]
        internal sealed class TrailPriceStep : FSharpFunc<decimal, Check<Order>>
        {
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal TrailPriceStep(Order order)
            {
                this.order = order;
            }
            public override Check<Order> Invoke(decimal _arg1)
            {
                // Example: a width of 10 checked by trailChk gives price 0m with trigger
                // TrgTrail(10); time in force is copied from the incoming order.
                return MELSALIN.Common.CommonUtil.check.Return<Order>(new Order(this.order.execM, this.order.ordId4, this.order.chkInsider, this.order.symbol2, this.order.exchange, this.order.securityType, this.order.side2, this.order.cashMargin, this.order.marginTradeType, BaseDef.OrderType.Zaraba, BaseDef.PriceT.Nariyuki, 0m, this.order.quantity, this.order.closePositionOpt, FSharpOption<Trigger>.Some(OrderUtil.Trigger.NewTrgTrail(_arg1)), this.order.timeTriggerOpt, this.order.uTurnOpt, this.order.timeInForce, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
        /// <summary>
        /// Default U-turn branch: the checked trigger price becomes a profit-taking exit.
        /// </summary>
        [Serializable]
        internal sealed class UTurnProfitStep : FSharpFunc<decimal, Check<UTurn>>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnProfitStep()
            {
            }
            public override Check<UTurn> Invoke(decimal _arg1)
            {
                // The checked trigger price becomes the profit-taking exit price as is.
                return MELSALIN.Common.CommonUtil.check.Return<UTurn>(UTurn.NewUTProfit(_arg1));
            }
        }
        /// <summary>
        /// A Nari loss-cut type gives a market loss-cut; any other value gives a limit loss-cut at
        /// the same price.
        /// </summary>
        [Serializable]
        internal sealed class UTurnLosscutStep : FSharpFunc<FSharpChoice<Sasi, Nari>, Check<UTurn>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg2;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnLosscutStep(decimal _arg2)
            {
                this._arg2 = _arg2;
            }
            public override Check<UTurn> Invoke(FSharpChoice<Sasi, Nari> _arg3)
            {
                // A type test: any Choice2Of2 value counts as Nari, whatever instance it carries.
                if (_arg3 is FSharpChoice<Sasi, Nari>.Choice2Of2)
                {
                    return MELSALIN.Common.CommonUtil.check.Return<UTurn>(UTurn.NewUTLosscutMarket(this._arg2));
                }
                return MELSALIN.Common.CommonUtil.check.Return<UTurn>(UTurn.NewUTLosscutLimit(this._arg2));
            }
        }
        /// <summary>
        /// Loss-cut U-turn step. For securities that isTFXCFDSecT accepts, a market loss-cut is
        /// used and SonkiriTypeSub is not read. For other securities optChk must produce a loss-cut
        /// type, and "損切り種別を選択してください。" is its message when none is selected.
        /// </summary>
        [Serializable]
        internal sealed class UTurnLosscutPriceStep : FSharpFunc<decimal, Check<UTurn>>
        {
            public UTurnVM vm;
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnLosscutPriceStep(UTurnVM vm, Order order)
            {
                this.vm = vm;
                this.order = order;
            }
            public override Check<UTurn> Invoke(decimal _arg2)
            {
                // For these securities the loss-cut is always market, whatever the loss-cut choice
                // holds.
                if (BaseDefUtil.isTFXCFDSecT(this.order.securityType))
                {
                    return MELSALIN.Common.CommonUtil.check.Return<UTurn>(UTurn.NewUTLosscutMarket(_arg2));
                }
                // optChk receives the current SonkiriTypeSub value, a Sasi choice and the message;
                // the choice it produces goes to UTurnLosscutStep with the checked price.
                return MELSALIN.Common.CommonUtil.check.Bind<FSharpChoice<Sasi, Nari>, OrderUtil.UTurn>(OrderUtil.optChk<FSharpChoice<Sasi, Nari>>(this.vm.SonkiriTypeSub.Value, FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance), "損切り種別を選択してください。"), new OPanelOrderBuilder.UTurnLosscutStep(_arg2));
            }
        }
        /// <summary>
        /// Pairs the OCO box price (_arg4, checked first) with the trigger box price (_arg5) as
        /// NewUTOCO(_arg4, _arg5). Swapping them swaps the two exit prices.
        /// </summary>
        [Serializable]
        internal sealed class UTurnOcoStep : FSharpFunc<decimal, Check<UTurn>>
        {
            [global::System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public decimal _arg4;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnOcoStep(decimal _arg4)
            {
                // _arg4 is the OCO box price, kept until the trigger box has been checked.
                this._arg4 = _arg4;
            }
            public override Check<UTurn> Invoke(decimal _arg5)
            {
                // Example: an OCO box of 1200 and a trigger box of 1000 give NewUTOCO(1200, 1000).
                return MELSALIN.Common.CommonUtil.check.Return<UTurn>(UTurn.NewUTOCO(this._arg4, _arg5));
            }
        }
        /// <summary>
        /// Runs after the OCO box passed; a failed trigger box check stops the U-turn.
        /// </summary>
        [Serializable]
        internal sealed class UTurnOcoTriggerStep : FSharpFunc<decimal, Check<UTurn>>
        {
            public UTurnVM vm;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnOcoTriggerStep(UTurnVM vm)
            {
                this.vm = vm;
            }
            public override Check<UTurn> Invoke(decimal _arg4)
            {
                // The trigger box is checked under the label "トリガ条件値段", the same label the profit
                // and loss-cut branches use.
                return MELSALIN.Common.CommonUtil.check.Bind<decimal, OrderUtil.UTurn>(OrderUtil.priceChk(this.vm.TrgNumBoxVM.NumOpt, "トリガ条件値段"), new OPanelOrderBuilder.UTurnOcoStep(_arg4));
            }
        }
        /// <summary>
        /// Copies the order unchanged except for uTurnOpt, which is replaced by the U-turn just
        /// built; any earlier U-turn is overwritten.
        /// </summary>
        [Serializable]
        internal sealed class UTurnOrderStep : FSharpFunc<UTurn, Check<Order>>
        {
            public Order order;
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal UTurnOrderStep(Order order)
            {
                this.order = order;
            }
            public override Check<Order> Invoke(UTurn _arg6)
            {
                // Order type, price type and price2 are all copied from the incoming order, so the
                // U-turn does not change the main order.
                return MELSALIN.Common.CommonUtil.check.Return<Order>(new Order(this.order.execM, this.order.ordId4, this.order.chkInsider, this.order.symbol2, this.order.exchange, this.order.securityType, this.order.side2, this.order.cashMargin, this.order.marginTradeType, this.order.orderType, this.order.priceType, this.order.price2, this.order.quantity, this.order.closePositionOpt, this.order.triggerOpt, this.order.timeTriggerOpt, FSharpOption<UTurn>.Some(_arg6), this.order.timeInForce, this.order.expireDay, this.order.closePositionIdsOpt, this.order.accountType, this.order.orderRoute));
            }
        }
    }
}
