/*
 * Builds the view model for an order panel from an OrderKind and one shared VMCreateParams bundle.
 * sjToVM picks a concrete view model by the kind's tag, passes it the subjects and callbacks from
 * the bundle that its constructor takes, and sets its owner. For the TuujouGen and GyakusasiGen
 * kinds with isKaigaiKabu set, the view model gets a limit subject of its own. BindRefPrice then
 * wires that subject through OrderUtil.setRefPrice to the bundle's rate, last price and quantity
 * streams, and to the view model's own choice and quantity streams.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{

    public static class OrderPanelUtil2
    {
        /// <summary>
        /// Turns the choice stream into a bool stream with NotSasiFilter, so each Sasi value
        /// becomes false and each T value becomes true. It then hands that stream, pOptSub and
        /// three streams from the bundle to OrderUtil.setRefPrice, with sSub last.
        /// </summary>
        internal static void BindRefPrice<T>(OrderPanelUtil2.VMCreateParams vmCreateParams, Subject<FSharpChoice<ModelCommonUtil.Sasi, T>> sasiNariSub, Subject<FSharpOption<decimal>> pOptSub, Subject<string> sSub)
        {
            // The first five arguments are passed as observables, while sSub goes in as the
            // subject itself. The argument order is the order setRefPrice takes, so swapping two
            // of the decimal option streams would still compile.
            OrderUtil.setRefPrice(
                ObservableModule.Map<FSharpChoice<ModelCommonUtil.Sasi, T>, bool>(new OrderPanelUtil2.NotSasiFilter<T>(), sasiNariSub.AsObservable()),
                pOptSub.AsObservable(),
                vmCreateParams.tTRateOptSub.AsObservable(),
                vmCreateParams.lastPriceOptSub.AsObservable(),
                vmCreateParams.numOptSub.AsObservable(),
                sSub);
        }

        /// <summary>
        /// Returns a new view model on each call, so two calls with the same bundle give two view
        /// models that share the bundle's subjects.
        /// </summary>
        public static ISettableVM sjToVM(OrderKind sj, OrderPanelUtil2.VMCreateParams vmCreateParams)
        {
            // Any tag not matched below, TuujouGen included, falls through to the default branch
            // and yields a GenTuujouVM.
            switch (sj.Tag)
            {
                case OrderKind.Tags.GyakusasiGen:
                {
                    // With isKaigaiKabu the view model gets a fresh subject instead of the shared
                    // limitSub, so setRefPrice output written to it stays with this view model.
                    // Without isKaigaiKabu the view model uses the same limitSub instance as every
                    // other view model built from this bundle.
                    Subject<string> lmt = vmCreateParams.isKaigaiKabu ? new Subject<string>("") : vmCreateParams.limitSub;
                    GenGyakusasiVM vm = new GenGyakusasiVM(vmCreateParams.notCashSymSub, vmCreateParams.sideOptSub, lmt, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    // The binding must come after construction, because PTChoiceSub and
                    // OrdVM.NumBoxVM.NumOptSub are read from the built view model.
                    if (vmCreateParams.isKaigaiKabu)
                        OrderPanelUtil2.BindRefPrice<ModelCommonUtil.Nari>(vmCreateParams, vm.PTChoiceSub, vm.OrdVM.NumBoxVM.NumOptSub, lmt);
                    return vm;
                }
                case OrderKind.Tags.WSasiGen:
                {
                    GenWSasiVM vm = new GenWSasiVM(vmCreateParams.sideOptSub, vmCreateParams.limitSub, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.TuujouDeriv:
                {
                    DerivTuujouVM vm = new DerivTuujouVM(vmCreateParams.limitSub, vmCreateParams.toBoardInpCmdF, vmCreateParams.postVMsg);
                    // This type and FxRegularViewModel take the owner through ownerObject, where
                    // the other view models use Owner.
                    vm.ownerObject = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.GyakusasiDeriv:
                {
                    DerivGyakusasiVM vm = new DerivGyakusasiVM(vmCreateParams.sideOptSub, vmCreateParams.limitSub, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.WSasiDeriv:
                {
                    DerivWSasiVM vm = new DerivWSasiVM(vmCreateParams.sideOptSub, vmCreateParams.limitSub, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.TuujouFX:
                {
                    // Gets neither a side nor a limit stream, only the board input command and the
                    // message callback.
                    FxRegularViewModel vm = new FxRegularViewModel(vmCreateParams.toBoardInpCmdF, vmCreateParams.postVMsg);
                    vm.ownerObject = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.GyakusasiFX:
                {
                    FXGyakusasiVM vm = new FXGyakusasiVM(vmCreateParams.sideOptSub, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.WSasiFX:
                {
                    FXWSasiVM vm = new FXWSasiVM(vmCreateParams.sideOptSub, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    return vm;
                }
                case OrderKind.Tags.TrailFX:
                    // The only branch that sets no owner: FXTrailVM receives just postVMsg.
                    return new FXTrailVM(vmCreateParams.postVMsg);
                case OrderKind.Tags.TuujouGen:
                default:
                {
                    Subject<string> lmt = vmCreateParams.isKaigaiKabu ? new Subject<string>("") : vmCreateParams.limitSub;
                    // Unlike GyakusasiGen, this view model also receives isKaigaiKabu itself, next
                    // to the limit subject picked above.
                    GenTuujouVM vm = new GenTuujouVM(vmCreateParams.notCashSymSub, vmCreateParams.isKaigaiKabu, lmt, vmCreateParams.toBoardInpCmdF, vmCreateParams.postVMsg);
                    vm.Owner = vmCreateParams.owner;
                    // Same binding as the GyakusasiGen branch, but it reads ChoiceSub rather than
                    // PTChoiceSub.
                    if (vmCreateParams.isKaigaiKabu)
                        OrderPanelUtil2.BindRefPrice<ModelCommonUtil.Nari>(vmCreateParams, vm.ChoiceSub, vm.OrdVM.NumBoxVM.NumOptSub, lmt);
                    return vm;
                }
            }
        }

        /// <summary>
        /// A function object of the F# function type, so ObservableModule.Map can take it as the
        /// mapping in BindRefPrice.
        /// </summary>
        [Serializable]
        internal sealed class NotSasiFilter<T> : FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, T>, bool>
        {
            [DebuggerNonUserCode]
            internal NotSasiFilter()
            {
            }

            /// <summary>
            /// Example: Choice1Of2 holding a Sasi gives IsChoice1Of2 true and returns false, while
            /// Choice2Of2 holding a Nari returns true.
            /// </summary>
            public override bool Invoke(FSharpChoice<ModelCommonUtil.Sasi, T> _arg1)
            {
              return !_arg1.IsChoice1Of2;
            }
        }

        /// <summary>
        /// Holds the inputs that sjToVM and BindRefPrice draw from. Fields are set only by the
        /// constructor and exposed through getters without setters, so a bundle stays fixed after
        /// creation. The subjects it holds are shared objects, however, and they can still be
        /// pushed to.
        /// </summary>
        [Serializable]
        public sealed class VMCreateParams
        {
            /// <summary>
            /// Hiding each field from the debugger leaves only the matching property in debugger
            /// views, so each value is not shown twice.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<bool> notCashSymSub;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<string> limitSub;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isKaigaiKabu;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<FSharpOption<decimal>> tTRateOptSub;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<FSharpOption<decimal>> lastPriceOptSub;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<FSharpOption<decimal>> numOptSub;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Subject<FSharpOption<Side>> sideOptSub;
            /// <summary>
            /// A curried function: it takes a RowPrice callback and returns a function of unit.
            /// Only the Tuujou view models for Gen, Deriv and FX receive it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBoardInpCmdF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string trgSrcS;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal object owner;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<ViewMessage, Unit> postVMsg;

            public Subject<bool> NotCashSymSub
            {
              get
              {
                return this.notCashSymSub;
              }
            }

            public Subject<string> LimitSub
            {
              get
              {
                return this.limitSub;
              }
            }

            public bool IsKaigaiKabu
            {
              get
              {
                return this.isKaigaiKabu;
              }
            }

            public Subject<FSharpOption<decimal>> TTRateOptSub
            {
              get
              {
                return this.tTRateOptSub;
              }
            }

            public Subject<FSharpOption<decimal>> LastPriceOptSub
            {
              get
              {
                return this.lastPriceOptSub;
              }
            }

            public Subject<FSharpOption<decimal>> NumOptSub
            {
              get
              {
                return this.numOptSub;
              }
            }

            public Subject<FSharpOption<Side>> SideOptSub
            {
              get
              {
                return this.sideOptSub;
              }
            }

            public FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> ToBoardInpCmdF
            {
              get
              {
                return this.toBoardInpCmdF;
              }
            }

            public string TrgSrcS
            {
              get
              {
                return this.trgSrcS;
              }
            }

            public object Owner
            {
              get
              {
                return this.owner;
              }
            }

            public FSharpFunc<ViewMessage, Unit> PostVMsg
            {
              get
              {
                return this.postVMsg;
              }
            }

            /// <summary>
            /// Stores every argument as given, with no null checks. A null subject would surface
            /// only when sjToVM or BindRefPrice uses it.
            /// </summary>
            public VMCreateParams(Subject<bool> notCashSymSub, Subject<string> limitSub, bool isKaigaiKabu, Subject<FSharpOption<decimal>> tTRateOptSub, Subject<FSharpOption<decimal>> lastPriceOptSub, Subject<FSharpOption<decimal>> numOptSub, Subject<FSharpOption<Side>> sideOptSub, FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBoardInpCmdF, string trgSrcS, object owner, FSharpFunc<ViewMessage, Unit> postVMsg)
            {
              this.notCashSymSub = notCashSymSub;
              this.limitSub = limitSub;
              this.isKaigaiKabu = isKaigaiKabu;
              this.tTRateOptSub = tTRateOptSub;
              this.lastPriceOptSub = lastPriceOptSub;
              this.numOptSub = numOptSub;
              this.sideOptSub = sideOptSub;
              this.toBoardInpCmdF = toBoardInpCmdF;
              this.trgSrcS = trgSrcS;
              this.owner = owner;
              this.postVMsg = postVMsg;
            }

            public override string ToString()
            {
              // Formats the whole bundle with F# structured printing ("%+A"), which lists its
              // fields and values.
              return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderPanelUtil2.VMCreateParams, string>>((PrintfFormat<FSharpFunc<OrderPanelUtil2.VMCreateParams, string>, Unit, string, string>) new PrintfFormat<FSharpFunc<OrderPanelUtil2.VMCreateParams, string>, Unit, string, string, OrderPanelUtil2.VMCreateParams>("%+A")).Invoke(this);
            }
        }
    }

}
