/*
 * Builds the view models for an order replace panel and turns what the user enters back into a
 * checked replace request. sjToVM reads the panel's DiagnosticCode pattern from RepPanelInfo,
 * creates the matching view model and fills its price, trigger and number-box state from the
 * order's current values. The view models share the subjects carried on RepVMCrePrm, such as
 * limitSubject, trgCondSubject and postVMessage. Later, the xxxxrep function for the same pattern
 * reads that view model back and chains validation steps through CommonUtil.check into an
 * OrderUtil.Replace. The small FSharpFunc subclasses let C# objects be passed to F# helpers that
 * expect function values, and toSJ plus the JToken readers decode the panel's JSON.
 */
using System;
using System.Globalization;

using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.ModelCommonUtil;

using OrderPrice = System.Decimal;

namespace MELSALIN.Model
{
    public static partial class RepUtil
    {

        // Builders handed to vmForKaigaiKabuRefPrice: the view model from the limit subject, then
        // its general price part.
        [Serializable]
        internal sealed class E0002VmFactory : FSharpFunc<Subject<string>, GenPriceRepHostVM>
        {
            public RepVMCrePrm prm;
            internal E0002VmFactory(RepVMCrePrm prm) { this.prm = prm; }
            /// <summary>
            /// The subject passed in is either prm.limitSubject or the private subject that
            /// vmForKaigaiKabuRefPrice creates for US_Kabushiki orders; only postVMessage is taken
            /// from prm.
            /// </summary>
            public override GenPriceRepHostVM Invoke(Subject<string> limitSub) => new GenPriceRepHostVM(limitSub, this.prm.postVMessage);
        }
        [Serializable]
        internal sealed class E0002GenPriceFactory : FSharpFunc<GenPriceRepHostVM, GenPriceRepVM>
        {
            /// <summary>
            /// Lets vmForKaigaiKabuRefPrice reach the general price part inside the host view
            /// model, so it can wire reference prices into it.
            /// </summary>
            public override GenPriceRepVM Invoke(GenPriceRepHostVM vm) => vm.GenPriceRepViewModel;
        }
        [Serializable]
        internal sealed class E0009VmFactory : FSharpFunc<Subject<string>, PriceConditionAltVM>
        {
            public RepVMCrePrm prm;
            internal E0009VmFactory(RepVMCrePrm prm) { this.prm = prm; }
            /// <summary>
            /// Same pattern as E0002VmFactory, but builds the PriceConditionAltVM used for the
            /// E0009 pattern.
            /// </summary>
            public override PriceConditionAltVM Invoke(Subject<string> limitSub) => new PriceConditionAltVM(limitSub, this.prm.postVMessage);
        }
        [Serializable]
        internal sealed class E0009GenPriceFactory : FSharpFunc<PriceConditionAltVM, GenPriceRepVM>
        {
            public override GenPriceRepVM Invoke(PriceConditionAltVM vm) => vm.GenPriceRepViewModel;
        }
        [Serializable]
        internal sealed class E0102VmFactory : FSharpFunc<Subject<string>, OrderTypeVM>
        {
            public RepPanelInfo rInfo;
            public RepVMCrePrm prm;
            internal E0102VmFactory(RepPanelInfo rInfo, RepVMCrePrm prm) { this.rInfo = rInfo; this.prm = prm; }
            /// <summary>
            /// The OrderTypeVM wraps a new GenPriceRepVM built on the given subject, and it is also
            /// given the order's security kind, account kind and side from the panel info.
            /// </summary>
            public override OrderTypeVM Invoke(Subject<string> limitSub) => new OrderTypeVM(new GenPriceRepVM(limitSub, this.prm.postVMessage), this.rInfo.SecurityKind, this.rInfo.AccountKind, this.rInfo.SideValue);
        }
        [Serializable]
        internal sealed class E0102GenPriceFactory : FSharpFunc<OrderTypeVM, GenPriceRepVM>
        {
            /// <summary>
            /// The wrapped general price view model is exposed as the field vm, so sjToVM and
            /// vmForKaigaiKabuRefPrice reach it through this function.
            /// </summary>
            public override GenPriceRepVM Invoke(OrderTypeVM vm) => vm.vm;
        }

        /// <summary>True for any price choice other than a limit (Sasi).</summary>
        [Serializable]
        internal sealed class NonSasiChoiceFilter<TChoice> : FSharpFunc<FSharpChoice<Sasi, TChoice>, bool>
        {
            /// <summary>
            /// In setRefPrice this turns the price-type stream into a bool stream, so that Sasi
            /// maps to false and the second choice maps to true.
            /// </summary>
            public override bool Invoke(FSharpChoice<Sasi, TChoice> choice) => !choice.IsChoice1Of2;
        }

        /// <summary>The order's current price from the panel info.</summary>
        [Serializable]
        internal sealed class PanelPriceGetter : FSharpFunc<Microsoft.FSharp.Core.Unit, decimal>
        {
            /// <summary>
            /// Holds the panel info by reference; Invoke reads PriceValue at each call rather than
            /// once at construction.
            /// </summary>
            public RepPanelInfo rInfo;

            internal PanelPriceGetter(RepPanelInfo rInfo)
            {
                this.rInfo = rInfo;
            }

            /// <summary>
            /// The unit argument is ignored; the number box calls this to get the order's existing
            /// price whenever it needs it.
            /// </summary>
            public override decimal Invoke(Microsoft.FSharp.Core.Unit unitVar) => this.rInfo.PriceValue;
        }

        // Readers of the replace panel's JSON values.
        [Serializable]
        internal sealed class JTokenToRepSJ : FSharpFunc<JToken, DiagnosticCode>
        {
            /// <summary>
            /// Newtonsoft's explicit string conversion returns null for a null token, so toSJ then
            /// logs a warning and yields CodeC0001.
            /// </summary>
            public override DiagnosticCode Invoke(JToken value) => RepUtil.toSJ((string)value);
        }
        [Serializable]
        internal sealed class JTokenToDecimalFirst : FSharpFunc<JToken, decimal>
        {
            /// <summary>
            /// The four decimal readers do the same conversion. A token that is neither numeric nor
            /// convertible text makes the cast throw, and no default value is used.
            /// </summary>
            public override decimal Invoke(JToken value) => (decimal)value;
        }
        [Serializable]
        internal sealed class JTokenToDecimalSecond : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }
        [Serializable]
        internal sealed class JTokenToDecimalThird : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }
        [Serializable]
        internal sealed class JTokenToDecimalFourth : FSharpFunc<JToken, decimal>
        {
            public override decimal Invoke(JToken value) => (decimal)value;
        }
        [Serializable]
        internal sealed class JTokenToCashMargin : FSharpFunc<JToken, BaseDef.CashMrgn>
        {
            /// <summary>
            /// The token is first read as an int and then cast to the enum; the enum cast does not
            /// check that the int is a defined member.
            /// </summary>
            public override BaseDef.CashMrgn Invoke(JToken value) => (BaseDef.CashMrgn)(int)value;
        }
        [Serializable]
        internal sealed class JTokenToOrdType : FSharpFunc<JToken, BaseDef.OrderType>
        {
            public override BaseDef.OrderType Invoke(JToken value) => (BaseDef.OrderType)(int)value;
        }
        [Serializable]
        internal sealed class JTokenToPriceType2 : FSharpFunc<JToken, BaseDef.PriceT>
        {
            public override BaseDef.PriceT Invoke(JToken value) => (BaseDef.PriceT)(int)value;
        }
        [Serializable]
        internal sealed class JTokenToSecurityType : FSharpFunc<JToken, BaseDef.SecT>
        {
            public override BaseDef.SecT Invoke(JToken value) => (BaseDef.SecT)(int)value;
        }

        /// <summary>
        /// Each read forwards to ReplaceOrderHelpers, and nothing is cached in this class.
        /// </summary>
        public static FSharpSet<DiagnosticCode> cantChangeSJSet
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.LusSjSet;
            }
        }

        /// <summary>
        /// An internal list view that sits beside the public set above; it also forwards to
        /// ReplaceOrderHelpers on every read.
        /// </summary>
        internal static FSharpList<DiagnosticCode> CantChangeSJList
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.SjListBase;
            }
        }

        public static FSharpSet<DiagnosticCode> cantChangeNumSet
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.LutSjSet;
            }
        }

        internal static FSharpList<DiagnosticCode> CantChangeNumList
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.SjListExtended;
            }
        }

        //文字列からSJへ変換
        public static DiagnosticCode toSJ(String code) //string -> DiagnosticCode
        {
            // Uses exact, case-sensitive ordinal comparison. A suffixed form such as "E0002A",
            // "E0102A" or "E0106A" maps to the same code as its base form.
            if (String.Equals(code, "E0001"))
                return DiagnosticCode.CodeE0001;
            if (String.Equals(code, "E0002") || String.Equals(code, "E0002A"))
                return DiagnosticCode.CodeE0002;
            if (String.Equals(code, "E0003"))
                return DiagnosticCode.CodeE0003;
            if (String.Equals(code, "E0004"))
                return DiagnosticCode.CodeE0004;
            if (String.Equals(code, "E0005"))
                return DiagnosticCode.CodeE0005;
            if (String.Equals(code, "E0006"))
                return DiagnosticCode.CodeE0006;
            if (String.Equals(code, "E0007"))
                return DiagnosticCode.CodeE0007;
            if (String.Equals(code, "E0009"))
                return DiagnosticCode.CodeE0009;
            if (String.Equals(code, "E0011"))
                return DiagnosticCode.CodeE0011;
            if (String.Equals(code, "E0102"))
                return DiagnosticCode.CodeE0102;
            if (String.Equals(code, "E0102A"))
                return DiagnosticCode.CodeE0102;
            if (String.Equals(code, "E0106"))
                return DiagnosticCode.CodeE0106;
            if (String.Equals(code, "E0106A"))
                return DiagnosticCode.CodeE0106;
            if (String.Equals(code, "D0001"))
                return DiagnosticCode.CodeD0001;
            if (String.Equals(code, "D0003"))
                return DiagnosticCode.CodeD0003;
            if (String.Equals(code, "D0004"))
                return DiagnosticCode.CodeD0004;
            if (String.Equals(code, "D0005"))
                return DiagnosticCode.CodeD0005;
            if (String.Equals(code, "D0007"))
                return DiagnosticCode.CodeD0007;
            if (String.Equals(code, "T0001"))
                return DiagnosticCode.CodeT0001;
            if (String.Equals(code, "T0004"))
                return DiagnosticCode.CodeT0004;
            if (String.Equals(code, "T0005"))
                return DiagnosticCode.CodeT0005;
            if (String.Equals(code, "C0000"))
                return DiagnosticCode.CodeC0000;
            if (String.Equals(code, "C0001"))
                return DiagnosticCode.CodeC0001;

            // Reached for unmatched text, including null. For example, "X9" logs the warning
            // "unknown SJ=X9" and returns CodeC0001, the same result as the literal "C0001".
            var msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<String, String>>(new PrintfFormat<FSharpFunc<String, String>, Microsoft.FSharp.Core.Unit, String, String, String>("unknown SJ=%s")).Invoke(code);
            Log.logF.Invoke(Log.LogType.LTWARN, msg);
            return DiagnosticCode.CodeC0001;
        }

        public static void setTrgNBox(RepPanelInfo rInfo, NumBoxVM nBox)
        {
            // Gives the box a function that reads the order's current price when asked, instead of
            // a fixed snapshot.
            FSharpFunc<Microsoft.FSharp.Core.Unit, OrderPrice> oldPF = new PanelPriceGetter(rInfo);

            String tsGrp = rInfo.SymbolInfo.TickSizeGroup;
            String unit = rInfo.TriggerOrdCond.trgPriceUnit;
            int maxDigits = rInfo.SymbolInfo.SymbolInfo.OrdDecsNum;

            // Configures the trigger number box with the symbol's tick-size group, the trigger
            // price unit and the symbol's order decimal count, which is passed for both digit
            // parameters.
            OrderUtil.setPriceNBoxF(oldPF, tsGrp, "価格入力", 0xA, maxDigits, unit, maxDigits, nBox);

            OrderPrice out2;
            // Runs after the box is configured, so the parsed trigger price is the value left in
            // the box. decimal.TryParse uses the current culture; text that does not parse, such
            // as an empty string, leaves NumOpt as None (null).
            nBox.NumOpt = decimal.TryParse(rInfo.TriggerOrdCond.trgPrice, out out2) ?
                FSharpOption<OrderPrice>.Some(out2) : null;
        }

        public static void setRefPrice<TChoice>(RepVMCrePrm prm, Subject<FSharpChoice<Sasi, TChoice>> ptSub, Subject<FSharpOption<OrderPrice>> pOptSub, Subject<string> sSub)
        {
            // The price-type stream is reduced to "not a limit" flags, then combined with the
            // entered price, the rate, last price and quantity subjects from prm.
            // OrderUtil.setRefPrice publishes its reference-price output to sSub.
            OrderUtil.setRefPrice(ObservableModule.Map<FSharpChoice<Sasi, TChoice>, bool>(new NonSasiChoiceFilter<TChoice>(), ptSub.AsObservable()),
                pOptSub.AsObservable(),
                prm.ttRateOptSubject.AsObservable(),
                prm.lastPriceOptSubject.AsObservable(),
                prm.numOptSubject.AsObservable(),
                sSub);
        }

        public static void setGenPricePrm(RepPanelInfo rInfo, Subject<FSharpOption<CommonType.SymbolInfoPrice>> pInfoOptSub, GenPriceRepVM vm)
        {
            // Nariyuki selects the second choice (Nari) and Sasine selects the first (Sasi). Any
            // other PriceKind raises an exception through the F# format-and-fail helper, so the
            // number box below is never set up.
            vm.ptSub.Value = rInfo.PriceKind switch
            {
                BaseDef.PriceT.Nariyuki => FSharpChoice<Sasi, Nari>.NewChoice2Of2(Nari.Instance),
                BaseDef.PriceT.Sasine => FSharpChoice<Sasi, Nari>.NewChoice1Of2(Sasi.Instance),
                _ => PrintfModule.PrintFormatToStringThenFail<FSharpFunc<BaseDef.PriceT, FSharpChoice<Sasi, Nari>>, FSharpChoice<Sasi, Nari>>(
                    new PrintfFormat<FSharpFunc<BaseDef.PriceT, FSharpChoice<Sasi, Nari>>, Microsoft.FSharp.Core.Unit, string, FSharpChoice<Sasi, Nari>, BaseDef.PriceT>("unknown priceT=%A")).Invoke(rInfo.PriceKind)
            };
            // Runs after ptSub is assigned, so the box is configured with the price type already
            // in place.
            setOrdNBox(rInfo, pInfoOptSub, vm.nBox);
        }

        public static TVM vmForKaigaiKabuRefPrice<TVM>(BaseDef.SecT secT,
            RepVMCrePrm prm,
            FSharpFunc<Subject<string>, TVM> vmF,
            FSharpFunc<TVM, GenPriceRepVM> genPVMF)
        {
            // A private subject starting at "", used only for US_Kabushiki orders, so the view
            // model's limit messages are not sent to the shared prm.limitSubject.
            var dummyMsgOFS = new Subject<string>("");
            var msgOFS = secT == BaseDef.SecT.US_Kabushiki
                ? dummyMsgOFS
                : prm.limitSubject;
            // vmF builds the view model on the chosen subject, and genPVMF pulls out the
            // GenPriceRepVM inside it; the two must agree on the view model type TVM.
            var vm = vmF.Invoke(msgOFS);
            var genPVM = genPVMF.Invoke(vm);
            // Only US_Kabushiki orders get reference-price wiring, and it writes its output to the
            // private subject. For other security kinds the view model uses prm.limitSubject and
            // no reference price is wired here.
            if (secT == BaseDef.SecT.US_Kabushiki)
                setRefPrice<Nari>(prm, genPVM.ptSub, genPVM.nBox.NumOptSub, dummyMsgOFS);
            return vm;
        }

        public static ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit> sjToVM(RepPanelInfo rInfo, Subject<FSharpOption<CommonType.SymbolInfoPrice>> pInfoOptSub, RepVMCrePrm prm)
        {
            // Tag is the case index of the F# union, and the comments on each case name the code
            // it stands for. A new DiagnosticCode case must be added here, or it falls to the
            // Error branch.
            DiagnosticCode lhsSJ = rInfo.PatternValue;

            switch (lhsSJ.Tag)
            {
                case 0:  //E0001
                case 11: //D0001
                    {
                        // Built on the shared limit subject; its inner price box is then seeded
                        // from the order through setOrdNBox.
                        var vm = new ExecutionPriceRepVM(prm.limitSubject, prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.priceRep.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 1: //E0002
                    {
                        // Example: with PatternValue E0002 (tag 1) and SecurityKind US_Kabushiki,
                        // the host view model is built on a private subject with reference prices
                        // wired. Then ptSub and the number box are seeded from the order below.
                        var vm = vmForKaigaiKabuRefPrice<GenPriceRepHostVM>(rInfo.SecurityKind, prm, new E0002VmFactory(prm), new E0002GenPriceFactory());
                        setGenPricePrm(rInfo, pInfoOptSub, vm.GenPriceRepViewModel);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 2:  //E0003
                case 12: //D0003
                    {
                        // These patterns have no editable view model: Success carries None, which
                        // is an F# option represented as null. This is different from the Error
                        // result at the end.
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(null);
                    }
                case 3: //E0004
                    {
                        var vm = new ElementSignConditionVM(prm.trgCondSubject, prm.limitSubject, prm.postVMessage);
                        setGenPricePrm(rInfo, pInfoOptSub, vm.GenPriceRepViewModel);
                        // Trigger element and sign are copied straight from the order's trigger
                        // condition, then the trigger box is configured and filled with the parsed
                        // trigger price.
                        vm._trgElemSub.Value = rInfo.TriggerOrdCond.trgElem;
                        vm._trgSignSub.Value = rInfo.TriggerOrdCond.trgSign;
                        setTrgNBox(rInfo, vm._trgNumBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 4:  //E0005
                case 14: //D0005
                    {
                        var vm = new ExecutionPriceRepAltVM(prm.limitSubject, prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.priceRep.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 5: //E0006
                    {
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(null);
                    }
                case 6: //E0007
                    {
                        var vm = new PriceConditionVM(prm.trgCondSubject, prm.limitSubject, prm.postVMessage);
                        setGenPricePrm(rInfo, pInfoOptSub, vm.GenPriceRepViewModel);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 7: //E0009
                    {
                        var vm = vmForKaigaiKabuRefPrice<PriceConditionAltVM>(rInfo.SecurityKind, prm,
                            new E0009VmFactory(prm),
                            new E0009GenPriceFactory());
                        setGenPricePrm(rInfo, pInfoOptSub, vm.GenPriceRepViewModel);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 8: //E0011
                    {
                        var vm = new TriggerCondVM(prm.trgCondSubject, prm.postVMessage);
                        // Unlike setGenPricePrm, Nari is the first choice here and every other
                        // price kind maps to DouneTeisei instead of throwing.
                        vm.ptSub.Value = rInfo.PriceKind switch
                        {
                            BaseDef.PriceT.Nariyuki => FSharpChoice<Nari, DouneTeisei>.NewChoice1Of2(Nari.Instance),
                            _ => FSharpChoice<Nari, DouneTeisei>.NewChoice2Of2(DouneTeisei.Instance)
                        };
                        vm._trgElemSub.Value = rInfo.TriggerOrdCond.trgElem;
                        setTrgNBox(rInfo, vm._trgNumBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 9: //E0102
                    {
                        var vm = vmForKaigaiKabuRefPrice<OrderTypeVM>(rInfo.SecurityKind, prm,
                            new E0102VmFactory(rInfo, prm),
                            new E0102GenPriceFactory());
                        setGenPricePrm(rInfo, pInfoOptSub, vm.vm);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 10: //E0106
                    {
                        var vm = new TriggerOrderCondVM(prm.trgCondSubject, prm.limitSubject, prm.postVMessage);
                        // The general price part is seeded from the order's main price kind. The
                        // trigger box is then seeded, and ptSub is set last from the after-trigger
                        // price type.
                        setGenPricePrm(rInfo, pInfoOptSub, vm.vm);
                        vm._trgElemSub.Value = rInfo.TriggerOrdCond.trgElem;
                        vm._trgSignSub.Value = rInfo.TriggerOrdCond.trgSign;
                        vm._ordCondS.Value = rInfo.TriggerOrdCond.ordCondS;
                        vm._aCondS.Value = rInfo.TriggerOrdCond.afterOrdCondS;
                        setTrgNBox(rInfo, vm._trgNumBox);
                        // Nariyuki gives the second choice (Nari); any other after-trigger price
                        // type gives DouneTeisei.
                        vm.ptSub.Value = (rInfo.TriggerOrdCond.afterPriceT) switch
                        {
                            BaseDef.PriceT.Nariyuki => FSharpChoice<DouneTeisei, Nari>.NewChoice2Of2(Nari.Instance),
                            _ => FSharpChoice<DouneTeisei, Nari>.NewChoice1Of2(DouneTeisei.Instance)
                        };
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 13: //D0004
                    {
                        var vm = new PriceTriggerConditionVM(prm.trgCondSubject, prm.limitSubject, prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.PriceRepViewModel.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 15: //D0007
                    {
                        var vm = new PriceTriggerEntryVM(prm.trgCondSubject, prm.limitSubject, prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.PriceRepViewModel.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 16: //T0001
                    {
                        // The T-patterns build view models that take no limit subject; their price
                        // box is seeded the same way as in the E0001/D0001 case.
                        var vm = new PriceRepContainerVM(prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.priceRep.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 17: //T0004
                    {
                        var vm = new TriggerConditionRepVM(prm.trgCondSubject, prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.priceRep.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                case 18: //T0005
                    {
                        var vm = new PriceRepHostVM(prm.postVMessage);
                        setOrdNBox(rInfo, pInfoOptSub, vm.priceRep.nBox);
                        object vmObj = vm;
                        return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewSuccess(FSharpOption<object>.Some(vmObj));
                    }
                default:
                    // Unknown tags give Error with the F# unit value, which is represented as
                    // null.
                    return ResultCommon<FSharpOption<object>, Microsoft.FSharp.Core.Unit>.NewError(null);
            }
        }

        public static JsonParseUtil.JsonParser<RepTrgOrdCond> trgOrdCondParser
        {
            get
            {
                // Forwards to ReplaceOrderHelpers on every read, as do the two parser properties
                // below.
                return Trading.Orders.ReplaceOrderHelpers.OrdConditionParser;
            }
        }

        public static JsonParseUtil.JsonParser<ResultCommon<RepPanelInfo, string>> repInfoParser
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.ResultPanelInfoParser;
            }
        }

        internal static JsonParseUtil.JsonParser<RepPanelInfo> PlainRepPanelInfoParser
        {
            get
            {
                return Trading.Orders.ReplaceOrderHelpers.PanelInfoParser;
            }
        }

        internal static string JTokenToString(JToken value)
        {
            object obj = (object) value;
            // A null token returns an empty string. Formattable tokens, such as Newtonsoft JValue,
            // are formatted with the invariant culture so decimal points do not depend on the
            // machine's locale; any other token uses its plain ToString.
            if (obj != null)
            {
                IFormattable formattable = obj as IFormattable;
                if (formattable != null)
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                return obj.ToString();
            }
            else
                return "";
        }

        public static Check<OrderUtil.Replace> repNariSasiPrice(BaseDef.PriceT orgPT, OrderPrice orgP, BaseDef.PriceT newPT, FSharpOption<OrderPrice> pOpt, BaseDef.OrderType ordT, OrderUtil.Replace rep)
        {
            // Market to limit: the new price must pass priceChk under the label "指値" before
            // LimitPriceReplaceCheck receives it.
            if (orgPT == BaseDef.PriceT.Nariyuki && newPT == BaseDef.PriceT.Sasine)
                return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(pOpt, "指値"),
                    new LimitPriceReplaceCheck(ordT, rep));
            if (orgPT == BaseDef.PriceT.Sasine)
            {
                // Limit to market needs no price, so the replace is built directly with repNari.
                if (newPT == BaseDef.PriceT.Nariyuki)
                    return CommonUtil.check.Return<OrderUtil.Replace>(OrderUtil.repNari(ordT, rep));
                // A limit-to-limit change is checked only when a price is entered and it differs
                // from the original. Decimal equality ignores scale, so an original 1500 and an
                // entry of 1500.0 count as unchanged, while 1510 goes through
                // LimitPriceChangeCheck.
                if (newPT == BaseDef.PriceT.Sasine && pOpt != null && orgP != pOpt.Value)
                    return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(pOpt, "指値"),
                        new LimitPriceChangeCheck(ordT, rep));
            }
            // Every other combination returns rep unchanged, including market to market, an
            // unchanged limit price and a limit with no entry.
            return CommonUtil.check.Return<OrderUtil.Replace>(rep);
        }

        public static Check<OrderUtil.Replace> priceRep(RepPanelInfo rInfo, PriceRepVM vm, OrderUtil.Replace rep)
        {
            // The entered price must pass priceChk before NeedBePriceReplaceFunc builds the
            // replace from it and the panel info.
            return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(vm.nBox.NumOpt, "指値"),
                new NeedBePriceReplaceFunc(rInfo, rep));
        }

        public static Check<OrderUtil.Replace> genPriceRep(RepPanelInfo rInfo, GenPriceRepVM vm, OrderUtil.Replace rep)
        {
            // ptSub in a general price view model is a Sasi/Nari choice, as set in setGenPricePrm,
            // so the second case means market and anything else means limit.
            BaseDef.PriceT priceT = vm.ptSub.Value.IsChoice2Of2 ? BaseDef.PriceT.Nariyuki : BaseDef.PriceT.Sasine;
            FSharpOption<OrderPrice> numOpt = vm.nBox.NumOpt;
            // The original price kind, price and order kind come from the panel info and are
            // compared with the user's choice. The result then passes through
            // GenPriceReplaceCheck.
            return CommonUtil.check.Bind<OrderUtil.Replace, OrderUtil.Replace>(repNariSasiPrice(rInfo.PriceKind, rInfo.PriceValue, priceT, numOpt, rInfo.OrderKind, rep),
                new GenPriceReplaceCheck());
        }

        public static Check<OrderUtil.Replace> genPriceOrdTRep(RepPanelInfo rInfo, GenPriceRepVM vm, BaseDef.OrderType ordT, OrderUtil.Replace rep)
        {
            // Runs the full general price check first; GenPriceOrdTReplaceCheck then sees its
            // result together with the requested order type.
            return CommonUtil.check.Bind<OrderUtil.Replace, OrderUtil.Replace>(genPriceRep(rInfo, vm, rep),
                new GenPriceOrdTReplaceCheck(rInfo, ordT));
        }

        public static Check<OrderUtil.Replace> gyakusasiPriceRep(RepPanelInfo rInfo, ElementSignConditionVM vm, OrderUtil.Replace rep)
        {
            FSharpOption<OrderPrice> numOpt = vm._trgNumBox.NumOpt;
            // Uses the trigger box, not the order price box, and checks it under the label "逆指値"
            // before the panel info, view model and rep go to GyakusasiPriceReplaceCheck.
            return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(numOpt, "逆指値"),
                new GyakusasiPriceReplaceCheck(rInfo, vm, rep));
        }

        public static Check<OrderUtil.Replace> ocoTrgPriceRep(RepPanelInfo rInfo, TriggerOrderCondVM vm, OrderUtil.Replace rep)
        {
            FSharpOption<OrderPrice> numOpt = vm._trgNumBox.NumOpt;
            // Same trigger-price validation as gyakusasiPriceRep, but for the TriggerOrderCondVM
            // built for the E0106 pattern.
            return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(numOpt, "逆指値"),
                new OcoTrgPriceReplaceCheck(rInfo, vm, rep));
        }

        public static Check<OrderUtil.Replace> x0001rep(RepPanelInfo rInfo, ExecutionPriceRepVM vm, OrderUtil.Replace rep)
        {
            // The x0001 function handles the ExecutionPriceRepVM that sjToVM builds for both E0001
            // and D0001, and it delegates to priceRep on the inner price part.
            return priceRep(rInfo, vm.priceRep, rep);
        }

        public static Check<OrderUtil.Replace> e0002rep(RepPanelInfo rInfo, GenPriceRepHostVM vm, OrderUtil.Replace rep)
        {
            // The pattern functions from here to the end each unwrap their view model's price part
            // and delegate to priceRep or genPriceRep. Each must receive the view model type that
            // sjToVM built for the same pattern.
            return genPriceRep(rInfo, vm.GenPriceRepViewModel, rep);
        }

        public static Check<OrderUtil.Replace> x0005rep(RepPanelInfo rInfo, ExecutionPriceRepAltVM vm, OrderUtil.Replace rep)
        {
            return priceRep(rInfo, vm.priceRep, rep);
        }

        public static Check<OrderUtil.Replace> e0007rep(RepPanelInfo rInfo, PriceConditionVM vm, OrderUtil.Replace rep)
        {
            return genPriceRep(rInfo, vm.GenPriceRepViewModel, rep);
        }

        public static Check<OrderUtil.Replace> e0009rep(RepPanelInfo rInfo, PriceConditionAltVM vm, OrderUtil.Replace rep)
        {
            return genPriceRep(rInfo, vm.GenPriceRepViewModel, rep);
        }

        public static Check<OrderUtil.Replace> e0011rep<TInfo>(TInfo rInfo, TriggerCondVM vm, OrderUtil.Replace rep)
        {
            // Checks the trigger box under the label "トリガ条件値段"; E0011TrgPriceReplaceCheck receives
            // only the view model and rep.
            return CommonUtil.check.Bind<OrderPrice, OrderUtil.Replace>(OrderUtil.priceChk(vm._trgNumBox.NumOpt, "トリガ条件値段"),
                new E0011TrgPriceReplaceCheck(vm, rep));
        }

        public static Check<OrderUtil.Replace> d0004rep(RepPanelInfo rInfo, PriceTriggerConditionVM vm, OrderUtil.Replace rep)
        {
            // D0004 and D0007 keep their price part under PriceRepViewModel rather than priceRep.
            return priceRep(rInfo, vm.PriceRepViewModel, rep);
        }

        public static Check<OrderUtil.Replace> d0007rep(RepPanelInfo rInfo, PriceTriggerEntryVM vm, OrderUtil.Replace rep)
        {
            return priceRep(rInfo, vm.PriceRepViewModel, rep);
        }

        public static Check<OrderUtil.Replace> t0001rep(RepPanelInfo rInfo, PriceRepContainerVM vm, OrderUtil.Replace rep)
        {
            return priceRep(rInfo, vm.priceRep, rep);
        }

        public static Check<OrderUtil.Replace> t0004rep(RepPanelInfo rInfo, TriggerConditionRepVM vm, OrderUtil.Replace rep)
        {
            // T0004's view model was built with the trigger condition subject but no limit
            // subject; only its price box takes part in this check.
            return priceRep(rInfo, vm.priceRep, rep);
        }

        public static Check<OrderUtil.Replace> t0005rep(RepPanelInfo rInfo, PriceRepHostVM vm, OrderUtil.Replace rep)
        {
            return priceRep(rInfo, vm.priceRep, rep);
        }
    }
}
