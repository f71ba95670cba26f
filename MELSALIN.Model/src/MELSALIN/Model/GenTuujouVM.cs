/*
 * Builds the regular stock order form from a price-type choice, a price box and an
 * execution-condition choice, each held in a Subject so the view and other code can read and push
 * values. The constructor links the price box to the price type, attaches a board-input button
 * whose row handler holds this instance, and subscribes a selection handler to the price type.
 * ApplyRowPrice turns a board row into form values, while clear, setV and setVM let outside code
 * reset, fill or hand out the price box through the ISettableVM members and the curried SetV.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Common;
using MELSALIN.Model.Core;
namespace MELSALIN.Model
{
    [Serializable()]
    public class GenTuujouVM : ViewModelBase, ISettableVM
    {
        /// <summary>
        /// Read only in ApplyRowPrice, where a false value makes a Nari row leave the form
        /// unchanged.
        /// </summary>
        internal CommonUtil.Subject<bool> notCashSymSub;

        /// <summary>
        /// Holds the Sasi/Nari buttons and the price box; clear, setV, setVM and ApplyRowPrice all
        /// reach the box through its NumBoxVM.
        /// </summary>
        internal TankaCommonVM vm;

        /// <summary>
        /// Current price type, starting at Sasi; the constructor subscribes the selection handler
        /// to it.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ptSub;

        /// <summary>
        /// Current execution condition, starting at Zaraba; _ordTBVMs holds the buttons built
        /// together with it.
        /// </summary>
        internal CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> _ordTSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> _ordTBVMs;

        public Object Owner { get; set; }

        /// <summary>
        /// The stock regular form: 指値/成行 with the price box (captioned by limitSub) and a
        /// board-input button that fills it from a tapped row (toBoardInpCmdF), and the execution
        /// condition (ザラ場, 寄り, 引け, 不成) starting at ザラ場. Which conditions stay enabled
        /// follows the price type; a foreign stock (isKaigaiKabu) allows ザラ場 only.
        /// </summary>
        public GenTuujouVM(CommonUtil.Subject<bool> notCashSymSub, bool isKaigaiKabu, CommonUtil.Subject<string> limitSub, FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBoardInpCmdF, FSharpFunc<ViewMessage, Unit> postVMsg)
        {
            this.notCashSymSub = notCashSymSub;
            FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> sasi = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
            FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> nari = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
            // toChoiceBtnVM2 returns the subject holding the selection, starting at sasi, together
            // with one button view model per entry.
            Tuple<CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, FSharpList<ModelCommonUtil.OPTBtnVM>> pt = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouSasiS), sasi), Tuple.Create(ChoiceSType.NewS(OPanelUtil._derivTuujouNariS), nari) })), sasi);
            ptSub = pt.Item1;
            ModelCommonUtil.NumBoxVM nBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // Links nBox to ptSub, with nari given as the case on which the box is preset.
            OrderUtil.funcPriceVPresetHandler(ptSub, nBox, nari);
            vm = new TankaCommonVM(pt.Item2, nBox, FSharpOption<CommonUtil.Subject<string>>.Some(limitSub), null, TCLayout.DualSplitBoardInput);
            // The row handler holds this instance, so the command built by toBoardInpCmdF acts on
            // this form; the button starts with an empty caption.
            vm.BoardInpBtn = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), toBoardInpCmdF.Invoke(new global::Trading.Orders.OrderPanelHelper.GenTuujouRowPriceHandler { @this = this }));
            FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> zaraba = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            Tuple<CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>>, FSharpList<ModelCommonUtil.OPTBtnVM>> ordT = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("ザラ場"), zaraba),
                Tuple.Create(ChoiceSType.NewS("寄り"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice2Of4(BaseDef.OrderType.Yori)),
                Tuple.Create(ChoiceSType.NewS("引け"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice3Of4(BaseDef.OrderType.Hike)),
                Tuple.Create(ChoiceSType.NewS("不成"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice4Of4(BaseDef.OrderType.Hunari)) })), zaraba);
            _ordTSub = ordT.Item1;
            _ordTBVMs = ordT.Item2;
            // isKaigaiKabu is captured in the handler, so the foreign-stock restriction is applied
            // again on each later price-type change, not only at construction.
            FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit> onPT = new global::Trading.Orders.OrderPanelHelper.GenTuujouSelectionHandler { @this = this, isKaigaiKabu = isKaigaiKabu };
            // Subscribes onPT to ptSub through an event built from the subscriber and unsubscriber
            // wrappers, so values published by ptSub after this point reach onPT.
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(
                    new global::Trading.Orders.OrderPanelHelper.SubjectSubscriber(ptSub), new global::Trading.Orders.OrderPanelHelper.SubjectUnsubscriber(ptSub), new global::Trading.Orders.OrderPanelHelper.EventHandlerFactory()),
                onPT);
            // The starting price type is applied once, so the conditions start enabled as it allows.
            onPT.Invoke(ptSub.Value);
        }

        public FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> Choice { get { return ptSub.Value; } }
        public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> ChoiceSub { get { return ptSub; } }

        public TankaCommonVM OrdVM { get { return vm; } }

        public Microsoft.FSharp.Collections.FSharpList<ModelCommonUtil.OPTBtnVM> OrdTBtnVMs { get { return _ordTBVMs; } }

        public FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> OrdTChoice { get { return _ordTSub.Value; } }
        public CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> OrdTChoiceSub { get { return _ordTSub; } }

        /// <summary>
        /// Curried form of setV taking price type, price and condition in that order;
        /// SetV.Invoke(pt).Invoke(numOpt).Invoke(ordT) runs setV(pt, numOpt, ordT), and the
        /// innermost function returns null as its unit result.
        /// </summary>
        public FSharpFunc<int, FSharpFunc<FSharpOption<decimal>, FSharpFunc<int, Unit>>> SetV
        {
            get
            {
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
        /// A priced row (tag 0) selects Sasi and writes its price, a tag 1 row selects Nari only
        /// when notCashSymSub holds true, and any other tag raises an exception whose message shows
        /// the row.
        /// </summary>
        internal void ApplyRowPrice(RowPrice rowPrice)
            {
                switch (rowPrice.Tag) {
                    case 0:
                {
                    RowPrice.RPSasi sasiPrice = (RowPrice.RPSasi)rowPrice;
                    decimal price = sasiPrice.item;
                    this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
                    this.vm.NumBoxVM.NumOpt = FSharpOption<decimal>.Some(price);
                    this.vm.NumBoxVM.NumOpt = FSharpOption<decimal>.Some(price);
                    break;
                }
                case 1:
                {
                    // With notCashSymSub false the row is ignored and the current price type and
                    // price stay as they are.
                    if (this.notCashSymSub.Value)
                    {
                        this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
                    }
                    break;
                }
                    default:
                    {
                        PrintfModule.PrintFormatToStringThenFail<FSharpFunc<RowPrice, Unit>, Unit>(
                            new PrintfFormat<FSharpFunc<RowPrice, Unit>, Unit, String, Unit, RowPrice>("GenTuujouVM.rpF:unknown v=%A"))
                        .Invoke(rowPrice);
                        break; }
                }
            }
            internal void clear()
            {
                // Restores the same starting state the constructor sets up: Sasi, an empty price
                // box and Zaraba.
                this.ptSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
                // Assigning null empties the box, since None is represented as null for an F#
                // option.
                this.vm.NumBoxVM.NumOpt = null;
                this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            }
            internal void setV(int pt, FSharpOption<decimal> numOpt, int ordT)
            {
                // iToChoice2 and iToChoice4 turn the integer codes into one of the listed cases;
                // the mapping from code to case lives in OrderUtil.
                this.ptSub.Value = OrderUtil.iToChoice2(ModelCommonUtil.Sasi.Instance, ModelCommonUtil.Nari.Instance, pt);
                this.vm.NumBoxVM.NumOpt = numOpt;
                this._ordTSub.Value = OrderUtil.iToChoice4(BaseDef.OrderType.Zaraba, BaseDef.OrderType.Yori, BaseDef.OrderType.Hike, BaseDef.OrderType.Hunari, ordT);
            }

        internal void setVM(SetVMPrm prm)
            {
                // Hands over only the price box through setOrdNBox, since this form has no trigger
                // box.
                prm.setOrdNBox.Invoke(this.vm.NumBoxVM);
            }
    }
}
