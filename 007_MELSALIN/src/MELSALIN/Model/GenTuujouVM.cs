using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.Core;
namespace MELSALIN.Model
{
    /// <summary>
    /// View model for a normal order panel: price type (limit or market), price box and execution
    /// condition, each held in a subject so the view can observe changes.
    /// </summary>
    [Serializable()]
    public class GenTuujouVM : ViewModelBase, ISettableVM
    {
        internal CommonUtil.Subject<bool> notCashSymSub;

        internal TankaCommonVM vm;

        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ptSub;

        internal CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> _ordTSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> _ordTBVMs;

        public Object Owner { get; set; }

        public FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> Choice { get { return ptSub.Value; } }
        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ChoiceSub { get { return ptSub; } }

        public TankaCommonVM OrdVM { get { return vm; } }

        public Microsoft.FSharp.Collections.FSharpList<ModelCommonUtil.OPTBtnVM> OrdTBtnVMs { get { return _ordTBVMs; } }

        public FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> OrdTChoice { get { return _ordTSub.Value; } }
        public CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> OrdTChoiceSub { get { return _ordTSub; } }

        public FSharpFunc<int, FSharpFunc<FSharpOption<decimal>, FSharpFunc<int, Unit>>> SetV
        {
            get
            {
                // Curried form of setV so F# callers can apply it one argument at a time; nothing
                // runs until the last argument, the execution condition, is supplied.
                return FSharpFunc<int, FSharpFunc<FSharpOption<decimal>, FSharpFunc<int, Unit>>>.FromConverter(
                    new Converter<int, FSharpFunc<FSharpOption<decimal>, FSharpFunc<int, Unit>>>(pt => {
                    return FSharpFunc<FSharpOption<decimal>, FSharpFunc<int, Unit>>.FromConverter(
                        new Converter<FSharpOption<decimal>, FSharpFunc<int, Unit>>(numOpt => {
                        return FSharpFunc<int, Unit>.FromConverter(new Converter<int, Unit>(ordT => { this.setV(pt,numOpt,ordT); return null; }));
                        }));
                }));
            }
        }

        void ISettableVM.Clear() { this.clear(); }

        void ISettableVM.SetVM(SetVMPrm prm) {
            this.setVM(prm);
        }

        /// <summary>
        /// Applies a price picked from a row: a limit price switches to limit and fills the box, a
        /// market row switches to market only when notCashSymSub is true.
        /// </summary>
        internal void ApplyRowPrice(RowPrice rowPrice)
            {
                switch (rowPrice.Tag) {
                    case 0:
                {
                    RowPrice.RPSasi sasiPrice = (RowPrice.RPSasi)rowPrice;
                    decimal price = sasiPrice.item;
                    // The price type is set before the number so the box already reflects limit
                    // mode when it receives the price.
                    this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
                    this.vm.NumBoxVM.NumOpt = FSharpOption<decimal>.Some(price);
                    this.vm.NumBoxVM.NumOpt = FSharpOption<decimal>.Some(price);
                    break;
                }
                case 1:
                {
                    // When notCashSymSub is false a market row leaves the current price type and
                    // price unchanged.
                    if (this.notCashSymSub.Value)
                    {
                        this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
                    }
                    break;
                }
                    default:
                    {
                        // Any other case fails with the row printed via %A, so a new RowPrice case
                        // must be handled here explicitly.
                        PrintfModule.PrintFormatToStringThenFail<FSharpFunc<RowPrice, Unit>, Unit>(
                            new PrintfFormat<FSharpFunc<RowPrice, Unit>, Unit, String, Unit, RowPrice>("GenTuujouVM.rpF:unknown v=%A"))
                        .Invoke(rowPrice);
                        break; }
                }
            }
            /// <summary>
            /// Resets to limit, empty price and the first execution condition, Zaraba.
            /// </summary>
            internal void clear()
            {
                this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
                this.vm.NumBoxVM.NumOpt = null;
                this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            }
            /// <summary>
            /// pt selects limit or market, ordT selects one of four conditions in the order Zaraba,
            /// Yori, Hike, Hunari; the index ranges accepted are those of OrderUtil.iToChoice2 and
            /// iToChoice4.
            /// </summary>
            internal void setV(int pt, FSharpOption<decimal> numOpt, int ordT)
            {
                this.ptSub.Value = OrderUtil.iToChoice2(ModelCommonUtil.Sasi.Instance, ModelCommonUtil.Nari.Instance, pt);
                this.vm.NumBoxVM.NumOpt = numOpt;
                this._ordTSub.Value = OrderUtil.iToChoice4(BaseDef.OrderType.Zaraba, BaseDef.OrderType.Yori, BaseDef.OrderType.Hike, BaseDef.OrderType.Hunari, ordT);
            }

        /// <summary>
        /// Only the order price box is handed to the caller's setter; the price type and condition
        /// are not touched.
        /// </summary>
        internal void setVM(SetVMPrm prm)
            {
                prm.setOrdNBox.Invoke(this.vm.NumBoxVM);
            }
    }
}
