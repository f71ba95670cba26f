/*
 * Hosts three child tabs for one stock (detail, record and margin) and switches which one is live.
 * The constructor builds the children on the shared ticket, symbolInfoVM and enable2WaySub, and
 * gives each child its own setter onto one NeedLoginDelay. It also creates a CurrentVM property
 * that starts on the detail child, plus three choice buttons that start on the first choice.
 * infoTypeChanged maps the InfoType choice to an index, deactivates the old child, activates the
 * new one and publishes it as CurrentVM. Activation of this view reaches only the current child,
 * and disposing releases the NeedLoginDelay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using static MELSALIN.Model.CoachMark;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolDetailViewModel : ViewModelBase, IDisposable, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        //公開

        readonly ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        /// <summary>
        /// A single shared instance; each child reports into it through its own setter.
        /// </summary>
        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay => _needLoginDelay;

        /// <summary>
        /// The detail tab of a stock: the detail, history and margin tabs share ticket,
        /// symbolInfoVM and enable2WaySub and report delayed prices to NeedLoginDelay; it opens on
        /// the detail tab. The tab buttons are named after the tabs.
        /// </summary>
        public SymbolDetailViewModel(FSharpRef<Ticket> ticket, string symbolName, SymbolInfoExVM symbolInfoVM, CommonUtil.Subject<bool> enable2WaySub)
        {
            this.ticket = ticket;
            this.enable2WaySub = enable2WaySub;
            this.postVMsg = new Trading.Orders.SymbolDetailClosures.DetailMessagePoster(this);
            this._needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            // Setters One, Two and Three each wrap the same NeedLoginDelay, so all three tabs
            // report delayed prices to one place.
            this._symbolInfoDetailVM = new SymbolInfoDetailViewModel(ticket, symbolInfoVM, new Trading.Orders.SymbolDetailClosures.LoginDelaySetterOne(this._needLoginDelay), enable2WaySub);
            this._symbolInfoRecordVM = new SymbolInfoRecordViewModel(ticket, symbolInfoVM, new Trading.Orders.SymbolDetailClosures.LoginDelaySetterTwo(this._needLoginDelay), enable2WaySub);
            this._symbolInfoMarginVM = new SymbolInfoMarginViewModel(ticket, symbolInfoVM, new Trading.Orders.SymbolDetailClosures.LoginDelaySetterThree(this._needLoginDelay), enable2WaySub);
            // The index keys 0 to 2 must match both the indexes infoTypeChanged computes and the
            // choice values below. Find in infoTypeChanged relies on every index having an entry
            // here.
            this.vmList = new[] {
                new Tuple<int, ViewModelBase>(0, this._symbolInfoDetailVM),
                new Tuple<int, ViewModelBase>(1, this._symbolInfoRecordVM),
                new Tuple<int, ViewModelBase>(2, this._symbolInfoMarginVM) };
            // ToProp returns the backing ref and its setter for a property named "CurrentVM". It
            // starts at the detail child, which matches currentIndex 0.
            Tuple<FSharpRef<ViewModelBase>, FSharpFunc<ViewModelBase, Unit>> current = this.ToProp<ViewModelBase>(this._symbolInfoDetailVM).Invoke("CurrentVM");
            this._currentVM = current.Item1;
            this.setCurrentVM = current.Item2;
            // Button order is detail, record, margin. Each choice carries its own position as its
            // value, and the first choice is selected at start.
            var choice = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, FSharpChoice<int, int, int>>(ChoiceSType.NewS("詳細"), FSharpChoice<int, int, int>.NewChoice1Of3(0)),
                new Tuple<ChoiceSType, FSharpChoice<int, int, int>>(ChoiceSType.NewS("業績"), FSharpChoice<int, int, int>.NewChoice2Of3(1)),
                new Tuple<ChoiceSType, FSharpChoice<int, int, int>>(ChoiceSType.NewS("信用残"), FSharpChoice<int, int, int>.NewChoice3Of3(2)) })), FSharpChoice<int, int, int>.NewChoice1Of3(0));
            this._infoType = choice.Item1;
            this._bvms = choice.Item2;
            // The event is built over changes of _infoType, and the handler added next is built
            // with this view.
            var changed = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<FSharpChoice<int, int, int>>, FSharpChoice<int, int, int>>(new Trading.Orders.SymbolDetailClosures.SubjectChangedSubscriber(this._infoType), new Trading.Orders.SymbolDetailClosures.SubjectChangedUnsubscriber(this._infoType), new Trading.Orders.SymbolDetailClosures.HandlerFactory());
            CommonExtensions.AddToObservable(changed, new Trading.Orders.SymbolDetailClosures.InfoTypeChangedHandler { @this = this });
            // Set once here from the ticket's security type when the view is built.
            this._isUsStockSub.Value = ticket.contents.securityType == SecT.US_Kabushiki;
            this.coachMarkNavi = new CoachMarkNavigater(CoachMarkPageType.SymbolDetail);
        }

        public override void OnActivate()
        {
            // Only the current child is activated, so hidden tabs stay inactive until they are
            // chosen.
            _currentVM.contents.OnActivate();
            coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            // Mirrors OnActivate by deactivating only the current child and closing the coach
            // mark.
            _currentVM.contents.OnDeactivate();
            coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

        //非公開

        readonly FSharpRef<Ticket> ticket;
        readonly CommonUtil.Subject<bool> enable2WaySub;
        readonly FSharpFunc<ViewMessage, Unit> postVMsg;

        //外部公開データソース

        readonly SymbolInfoDetailViewModel _symbolInfoDetailVM;
        public SymbolInfoDetailViewModel SymbolInfoDetailViewModel => _symbolInfoDetailVM;

        readonly SymbolInfoRecordViewModel _symbolInfoRecordVM;
        public SymbolInfoRecordViewModel SymbolInfoRecordViewModel => _symbolInfoRecordVM;

        readonly SymbolInfoMarginViewModel _symbolInfoMarginVM;
        public SymbolInfoMarginViewModel SymbolInfoMarginViewModel => _symbolInfoMarginVM;

        readonly CommonUtil.Subject<bool> _isUsStockSub = new CommonUtil.Subject<bool>();
        public CommonUtil.Subject<bool> IsUsStockSub => _isUsStockSub;

        //画面切り替えデータソース

        internal int currentIndex = 0;

        readonly FSharpFunc<ViewModelBase, Unit> setCurrentVM;

        readonly FSharpRef<ViewModelBase> _currentVM;
        readonly IEnumerable<Tuple<int, ViewModelBase>> vmList;

        readonly CommonUtil.Subject<FSharpChoice<int, int, int>> _infoType;
        public CommonUtil.Subject<FSharpChoice<int, int, int>> InfoType { get => _infoType; }
        internal void infoTypeChanged()
        {
            int newIndex;

            // A case is taken only when the choice holds its own position. For example, Choice2Of3
            // holding 1 gives 1, while Choice2Of3 holding 5, or any other unmatched value, falls
            // back to 0.
            switch (_infoType.Value)
            {
                case FSharpChoice<int, int, int>.Choice1Of3 x when x.Item == 0:
                    newIndex = 0;
                    break;
                case FSharpChoice<int, int, int>.Choice2Of3 x when x.Item == 1:
                    newIndex = 1;
                    break;
                case FSharpChoice<int, int, int>.Choice3Of3 x when x.Item == 2:
                    newIndex = 2;
                    break;
                default:
                    newIndex = 0;
                    break;
            }

            // Choosing the tab that is already current does nothing, so its child is not activated
            // again.
            if (newIndex != currentIndex)
            {
                // The old child is looked up by currentIndex, so this lookup must come before
                // currentIndex is updated.
                var oldVM = SeqModule.Find(FSharpFunc<Tuple<int, ViewModelBase>, bool>.FromConverter(x => x.Item1 == currentIndex), vmList).Item2;
                oldVM.OnDeactivate();

                currentIndex = newIndex;

                var newVM = SeqModule.Find(FSharpFunc<Tuple<int, ViewModelBase>, bool>.FromConverter(x => x.Item1 == newIndex), vmList).Item2;
                newVM.OnActivate();

                // CurrentVM is published last, after the new child is already active.
                setCurrentVM.Invoke(newVM);
            }
        }

        //表示画面データソース

        readonly FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;
        /// <summary>
        /// The buttons are read by their position in the choice list: 0 is detail, 1 is record and
        /// 2 is margin.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM DVM { get => _bvms[0]; }
        public ModelCommonUtil.OPTBtnVM RVM { get => _bvms[1]; }
        public ModelCommonUtil.OPTBtnVM MVM { get => _bvms[2]; }

        public ViewModelBase CurrentVM { get => _currentVM.contents; }

        //IDisplayRegisterAndOrderActionインターフェース実装
        void IDisplayRegisterAndOrderAction.Show() => postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(ticket.contents, enable2WaySub.Value, null), new BottomOverwrapVM()));

        //ISymbolInfoAcceptableインターフェース実装
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType { get => SymbolInfoLayout.SILB; }

        //IDisposableインターフェース
        void IDisposable.Dispose() => ((IDisposable)_needLoginDelay).Dispose();

        /// <summary>
        /// Created with the symbol-detail page type. It is shown on activation and closed on
        /// deactivation.
        /// </summary>
        readonly CoachMarkNavigater coachMarkNavi;
    }
}
