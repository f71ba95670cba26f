/*
 * A sample container page that holds a label, an inner view model, an empty set of option buttons
 * and a fixed stock ticket, and turns its commands into ViewMessage values for the view. Messages
 * go out through postVMsg, which the constructor binds to GlobalDef.postVMsg with this instance,
 * so no command works before construction ends. Most commands open a popup (order panel, full
 * board, two-way order, order-type selector, another page of this type), using either fixed sample
 * values or the caller's arguments. The private helpers close the current overlay before opening a
 * panel for the stored ticket. The lifecycle hooks and Dispose only write log lines tagged with a
 * hash code, while Serialize and New save a timestamp and rebuild a page whose label is the saved
 * text.
 */
using System;
using System.Runtime.CompilerServices;


using MELSALIN.Common;

using Newtonsoft.Json.Linq;

using MELSALIN.Model;
using MELSALIN.Model.BaseDef;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;


namespace MELSALIN.Model.Core
{
    // Mutable for ViewModel, because SerializableAttribute
    [Serializable]
    public partial class MvxVCont1VM : ViewModelBase, IDisposable
    {
        #region serialize用ユーティリティ
        /// <summary>
        /// Text the page was built from, which is the saved JSON or "-" when built through New; it
        /// is exposed read-only through Label.
        /// </summary>
        string label;
        #endregion

        /// <summary>
        /// Reference cell holding this instance; Dispose reads its contents, so the constructor
        /// must fill it.
        /// </summary>
        internal FSharpRef<MvxVCont1VM> @this;
        /// <summary>
        /// Posts a ViewMessage to the view on behalf of this page; the commands below send their
        /// popups, dialogs and overlay changes through it.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        #region VM郡
        InnerVM _inner;
        /// <summary>
        /// Option-button view models exposed as BtnVMs; the constructor leaves the array empty, so
        /// a view bound to it shows no buttons.
        /// </summary>
        ModelCommonUtil.OPTBtnVM[] _toCashOrderVMs;

        #endregion


        #region このVMに与える銘柄
        /// <summary>
        /// Ticket that _toOrderPanel and _toOrderBoard open panels for; the public sample commands
        /// build their own ticket instead.
        /// </summary>
        Ticket ticket;
        #endregion

        /// <summary>
        /// A sample container page: label is the state it was built from; its messages go to the
        /// view through GlobalDef.postVMsg, for the sample ticket 8703 (Tse).
        /// </summary>
        public MvxVCont1VM(string label)
        {
            // The cell is created empty and filled on the next line, so after construction it
            // points at this instance.
            this.@this = new FSharpRef<MvxVCont1VM>(null);
            this.@this.contents = this;
            this.label = label;
            // The lambda captures this, so every message is posted as coming from this page,
            // whoever invokes the delegate.
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<MvxVCont1VM, ViewMessage>(this, vMsg));
            this._inner = new InnerVM();
            this._toCashOrderVMs = new ModelCommonUtil.OPTBtnVM[0];
            this.ticket = new Ticket(SecT.Kabushiki, "8703", ExchangeCode.Tse);
        }


        public ModelCommonUtil.OPTBtnVM[] BtnVMs
        {
            get
            {
                return _toCashOrderVMs;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
        }

        public InnerVM Inner
        {
            get
            {
                return _inner;
            }
        }


        #region コマンド
        /// <summary>
        /// Sample command that opens a cash buy order panel for ticket 8703 with no preset price
        /// (OPNone) and null for the fifth argument.
        /// </summary>
        public void
        ShowOrderPanelAsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
            OrderPanelsUtil.toOrderPanelVM(
                Commodity.Genbutsu,
                new Ticket(SecT.Kabushiki, "8703", ExchangeCode.Tse),
                FSharpOption<Side>.Some(Side.Buy),
                CashMrgn.Genbutsu,
                null,
                OrderUtil.OrdPrice.OPNone)));
        }
        /// <summary>
        /// Opens the same popup as the sample overload, but commodity, ticket, side and cash/margin
        /// come from the caller, and side may be None.
        /// </summary>
        public void
        ShowOrderPanelAsPopup(Commodity c, Ticket t, FSharpOption<Side> side, CashMrgn cMrgn)
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
            OrderPanelsUtil.toOrderPanelVM(
                c,
                t,
                side,
                cMrgn,
                null,
                OrderUtil.OrdPrice.OPNone)));
        }


        /// <summary>
        /// Opens the replace panel for order oId of commodity c, with null for its third argument.
        /// </summary>
        public void
        ShowRepPanelAsPopup(Commodity c, string oId)
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new ReplacePanelVM(c, oId, null)));
        }


        /// <summary>
        /// The account/term argument is Some(None): an option is passed, but it holds no account
        /// and term.
        /// </summary>
        public void
        ShowFullBoardAsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new OrderFullBoardVM(Commodity.Genbutsu, new Ticket(SecT.Kabushiki, "8703", ExchangeCode.Tse), FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null))));
        }

        public void
        ShowFullBoardAsPopup(Commodity c, Ticket t)
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new OrderFullBoardVM(c, t, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null))));
        }


        /// <summary>
        /// Opens the two-way order popup for ticket 8703 as a Sinyou commodity, with the same empty
        /// account/term option as the full board.
        /// </summary>
        public void
        Show2WayAsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new Order2WayVM(Commodity.Sinyou, new Ticket(SecT.Kabushiki, "8703", ExchangeCode.Tse), FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null))));
        }

        public void
        Show2WayAsPopup(Commodity c, Ticket t)
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new Order2WayVM(c, t, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null))));
        }



        /// <summary>
        /// Both selector samples pass a ticket parsed by Ticket.New from its string form, along
        /// with true and null; they differ only in the ticket string.
        /// </summary>
        public void
        ShowOTSele1AsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new OrderTypeSelectViewModel(Ticket.New("E@6758@T"), true, null)));
        }
        public void
        ShowOTSele2AsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new OrderTypeSelectViewModel(Ticket.New("G@160090018@OD"), true, null)));
        }

        /// <summary>
        /// Opens another page of this type with an empty label, so these popups can nest.
        /// </summary>
        public void
        ShowMvx1AsPopup()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMShowAsPopup(
                new MvxVCont1VM("")));
        }


        /// <summary>
        /// Confirm dialog with fixed texts; the bool result callback and the exception callback
        /// both do nothing.
        /// </summary>
        public void
        ShowConfirm()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMConfirm(
                "hoge",
                "OkS",
                "CancelS",
                FuncConvert.FromAction<bool>(_ => { }),
                FuncConvert.FromAction<Exception>(_ => { })));
        }

        /// <summary>
        /// Alert with fixed texts and an OK callback that does nothing.
        /// </summary>
        public void
        ShowAlert()
        {
            postVMsg.Invoke(
            ViewMessage.NewVMAlert(
                "hoge",
                "OkS",
                FuncConvert.FromAction<Unit>(_ => { })));
        }


        /// <summary>
        /// Parameter t is the cash/margin kind, not a ticket; all five values are handed to the
        /// async closure together with this page.
        /// </summary>
        public void
        ShowCancelAsPopup(
            Commodity   c,
            SecT        secT,
            CashMrgn    t,
            string      ordId,
            string      sCode)
        {
            // Starts the cancel flow on the calling thread and returns once it first yields; no
            // cancellation token is passed.
            FSharpAsync.StartImmediate(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    new Trading.Orders.AsyncClosures.CancelOrderPanelAsync(this, c, secT, t, ordId, sCode)),
                null);
        }

        #endregion




        #region ライフサイクルイベント
        public override void OnActivate()
        {
            // The hash code in the log ties this activation to the matching deactivate and dispose
            // lines.
            FSharpFunc<MELSALIN.Common.Log.LogType, string>.InvokeFast(
                MELSALIN.Common.Log.logF, MELSALIN.Common.Log.LogType.LTINFO, "MvxVCont1-OnActivate:" + this.GetHashCode());
        }

        /// <summary>
        /// Deactivation only logs and releases nothing, so the page can be activated again.
        /// </summary>
        public override void OnDeactivate()
        {
            FSharpFunc<MELSALIN.Common.Log.LogType, string>.InvokeFast(
                MELSALIN.Common.Log.logF, MELSALIN.Common.Log.LogType.LTINFO, "MvxVCont1-OnDeactivate:" + this.GetHashCode());
        }
        #endregion


        #region コンテンツ切り替え時のシリアライズ・デシリアライズ

        /// <summary>
        /// Returns the key "MvxVCont1" with JSON holding the local time at the moment of switching;
        /// new hides the base method, so it runs only through a reference of this type.
        /// </summary>
        public new FSharpOption<Tuple<string, string>> Serialize()
        {
            // The %s receives DateTime.Now.ToString(), so the time's format follows the current
            // culture.
            return FSharpOption<Tuple<string, string>>.Some(
                new Tuple<string, string>(
                "MvxVCont1",
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                      new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("{\"now\":\"Cont1-%s\"}"))
                      .Invoke(DateTime.Now.ToString())));
        }
        /// <summary>
        /// Rebuilds from saved contents; with no saved token the label is "-", otherwise the
        /// token's JSON text.
        /// </summary>
        public static ViewModelBase New(FSharpOption<JToken> jtOpt)
        {
            // JToken.ToString writes indented JSON, so a label built from a saved object can span
            // several lines.
            var s = jtOpt != null ? jtOpt.Value.ToString() : "-";
            return new MvxVCont1VM(s);
        }
        #endregion

        #region 内部変更コマンド
        [SpecialName]
        public void get_ShowWebViewCmd() { }

        #endregion

        #region IDisposable
        /// <summary>
        /// As an explicit implementation, this runs only through an IDisposable reference, and it
        /// only writes a log line.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Logs the hash of the reference cell's contents, which must already be set or this
            // throws.
            FSharpFunc<MELSALIN.Common.Log.LogType, string>.InvokeFast(
                MELSALIN.Common.Log.logF, MELSALIN.Common.Log.LogType.LTINFO, "MvxVCont1-Dispose:" + this.@this.contents.GetHashCode());
        }
        #endregion



        #region Private helper functions
        /// <summary>
        /// Commodity, side and cash/margin come from the caller, while the ticket is read from the
        /// field set in the constructor.
        /// </summary>
        internal void
        _toOrderPanel(
            Commodity cmdy,
            FSharpOption<Side> side,
            CashMrgn cMrgn)
        {
            // Closes the current overlay first, then opens the order panel for this VM's ticket.
            postVMsg.Invoke(
                ViewMessage.NewVMCloseOverwrapFromContentThen(
                    ViewMessage.NewVMShowAsPopup(
                        OrderPanelsUtil.toOrderPanelVM(
                            cmdy,
                            ticket,
                            side,
                            cMrgn,
                            null,
                            OrderUtil.OrdPrice.OPNone))));
        }

        /// <summary>
        /// The account/term option is Some(None) here as well, matching the public full-board
        /// commands.
        /// </summary>
        internal void
        _toOrderBoard(Commodity cmdy)
        {
            // Same close-then-show order as the order panel, opening the full board for this VM's
            // ticket.
            postVMsg.Invoke(
                ViewMessage.NewVMCloseOverwrapFromContentThen(
                    ViewMessage.NewVMShowAsPopup(
                        new OrderFullBoardVM(
                            cmdy,
                            ticket,
                            FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(null)))));
        }
        #endregion
    }
}
