/*
 * Edits one symbol list sheet: its name and an ordered, indexed working list of its items. The
 * constructor loads the sheet by code from the symbol list manager, fills _symbolList and wires
 * each command to a handler object that holds this instance. Renaming is gated on the current
 * login user, and the add button is gated on the item count against the sheet's MaxCount.
 * registerF appends items, renumbers the list and raises RegistEvt. Every public member other than
 * the constructor fails through FailInit until initStage reaches 1.
 */
namespace MELSALIN.Model {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using AccUser = User.AccUser;
    using ILoginMgr = CommonServices.ILoginMgr;
    using OPTBtnVM = ModelCommonUtil.OPTBtnVM;
    using SymbolListItem = SymbolList.SymbolListItem;
    using SymbolListSheet = SymbolList.SymbolListSheet;
    using ViewModelBase = MELSALIN.Model.Core.ViewModelBase;
    using Unit = Microsoft.FSharp.Core.Unit;
    
    
    [Serializable]
    public class SymbolListSheetEditVM : ViewModelBase {
        
        /// <summary>
        /// Sheet number used to load the sheet, and handed back to the completion callback together
        /// with the edited name.
        /// </summary>
        internal int sheetCode;
        
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        
        /// <summary>
        /// Raised by registerF once new items are appended and renumbered; exposed as RegistEvt.
        /// </summary>
        internal FSharpEvent<Unit> evtRegist;
        
        internal FSharpEvent<Unit> evtShowAddView;
        
        /// <summary>
        /// Starts false; this class only creates it and exposes it as UpdatingSub.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> _updatingSub;
        
        internal ILoginMgr _loginMgr;
        
        /// <summary>
        /// Sheet as loaded at construction; its MaxCount is the cap that canAdd checks.
        /// </summary>
        internal SymbolListSheet _sheet;
        
        /// <summary>
        /// Working list bound to the view; canAdd compares its Count with _sheet.MaxCount.
        /// </summary>
        internal ObservableCollection<SymbolListItem> _symbolList;
        
        internal ICommand cancelCmd;
        
        internal ICommand updateCmd;
        
        internal ICommand moveCmd;
        
        internal ICommand deleteCmd;
        
        internal MELSALIN.Common.CommonUtil.Subject<bool> _canEditNameSub;
        
        internal OPTBtnVM _showAddViewVM;
        
        /// <summary>
        /// Subscription to the login manager's current-user stream; in this class only
        /// avoidOptimizeF disposes it.
        /// </summary>
        internal IDisposable subscription;
        
        public SymbolListSheetEditVM(int sheetCode, FSharpFunc<Tuple<int, string>, Unit> compF) {
            // Reference cell that receives this right after sheetCode is stored and is handed to
            // SheetNameValidator, so the validator can reach the instance through it.
            FSharpRef<SymbolListSheetEditVM> selfRef = new FSharpRef<SymbolListSheetEditVM>(null);
            this.sheetCode = sheetCode;
            selfRef.contents = this;
            postVMsg = new Trading.Orders.SymbolListSheetHandlers.SheetEditMessagePoster(this);
            evtRegist = new FSharpEvent<Unit>();
            evtShowAddView = new FSharpEvent<Unit>();
            _updatingSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            _loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            SymbolList.ISymbolListMgr slMgr = MELSALIN.Services.resolve<SymbolList.ISymbolListMgr>();
            _sheet = slMgr.GetSymbolListSheet(sheetCode);
            // The edited name starts as the stored sheet name; the Name setter changes only
            // editedName.
            editedName = _sheet.Name;
            _symbolList = new ObservableCollection<SymbolListItem>();
            // Each symbol of the sheet is passed to AddItemHandler with this instance, then every
            // entry of _symbolList is passed with its zero-based position to SetItemIndexHandler.
            ListModule.Iterate(new Trading.Orders.SymbolListSheetHandlers.AddItemHandler { viewModel = this }, _sheet.symbols);
            SeqModule.IterateIndexed(new Trading.Orders.SymbolListSheetHandlers.SetItemIndexHandler(), _symbolList);
            // On a valid name the sheet is saved, then the caller gets the sheet number and the new name.
            FSharpFunc<Unit, Unit> onSaved = FuncConvert.FromFunc((Func<Unit, Unit>)(_ => compF.Invoke(new Tuple<int, string>(this.sheetCode, editedName))));
            // The cancel, update, move and delete commands are all built with toEverCmd around a
            // handler object that holds this view model.
            cancelCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolListSheetHandlers.ClosePopupHandler { viewModel = this });
            updateCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolListSheetHandlers.SheetNameValidator { viewModel = this, compF = onSaved, selfRef = selfRef, _slMgr = slMgr });
            moveCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolListSheetHandlers.MoveItemHandler { viewModel = this });
            deleteCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new Trading.Orders.SymbolListSheetHandlers.RemoveItemHandler { viewModel = this });
            // Seeded with the rename permission at construction time; later values come from
            // CanEditNameUpdater through the login subscription below.
            _canEditNameSub = new MELSALIN.Common.CommonUtil.Subject<bool>(canEditName());
            // The add button gets an empty caption subject, and its enabled flag comes from
            // canAdd. For example, MaxCount 20 with 20 items loaded gives false.
            _showAddViewVM = new OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(""), new Trading.Orders.SymbolListSheetHandlers.ShowAddPopupHandler { viewModel = this });
            _showAddViewVM.EnableSub.Value = canAdd();
            // CanAddUpdater is attached to CollectionChanged of the collection held in _symbolList
            // at this point, through subscriber and unsubscriber objects built on that same
            // collection.
            ObservableModule.Add(new Trading.Orders.SymbolListSheetHandlers.CanAddUpdater { viewModel = this },
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                    new Trading.Orders.SymbolListSheetHandlers.CollectionChangedSubscriber(_symbolList),
                    new Trading.Orders.SymbolListSheetHandlers.CollectionChangedUnsubscriber(_symbolList),
                    new Trading.Orders.SymbolListSheetHandlers.CollectionChangedHandlerFactory()));
            // The login user can change while the editor is open, so the rename flag is refreshed on
            // the main thread.
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new Trading.Orders.SymbolListSheetHandlers.MainThreadDispatcher();
            FSharpFunc<User, Unit> updCanEdit = new Trading.Orders.SymbolListSheetHandlers.CanEditNameUpdater { viewModel = this };
            // Each user pushed by CurrentUserOb is wrapped in a thunk and handed to the
            // main-thread dispatcher, which then runs CanEditNameUpdater with that user.
            subscription = ObservableModule.Subscribe(FuncConvert.FromFunc((Func<User, Unit>)(u => onMain.Invoke(FuncConvert.FromFunc((Func<Unit, Unit>)(_ => updCanEdit.Invoke(u)))))), _loginMgr.CurrentUserOb);
            // Set last, so the FailInit guards pass only after every field above is assigned.
            initStage = 1;
        }
        
        public ICommand CancelCmd {
            get {
                // Reading a command before construction has finished fails through FailInit; every
                // public member repeats the same guard.
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return cancelCmd;
            }
        }
        
        public ICommand UpdateCmd {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return updateCmd;
            }
        }
        
        public MELSALIN.Common.CommonUtil.Subject<bool> UpdatingSub {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _updatingSub;
            }
        }
        
        public ICommand Move {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return moveCmd;
            }
        }
        
        public ICommand DeleteCmd {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return deleteCmd;
            }
        }
        
        /// <summary>
        /// Computed on each read from the current user, while CanEditNameSub holds the last value
        /// pushed by the subscription.
        /// </summary>
        public bool CanEditName {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.canEditName();
            }
        }
        
        public MELSALIN.Common.CommonUtil.Subject<bool> CanEditNameSub {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _canEditNameSub;
            }
        }
        
        public OPTBtnVM ShowAddViewVM {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _showAddViewVM;
            }
        }
        
        public ICommand ShowAddViewCmd {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                // A new command object is built on every read of this property. Each one fires
                // evtShowAddView (the view keeps its edits), then opens the add popup.
                return MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromFunc((Func<Unit, Unit>)(_ => {
                                    evtShowAddView.Trigger(null);
                                    return new Trading.Orders.SymbolListSheetHandlers.ShowAddPopupHandler { viewModel = this }.Invoke(null);
                                })));
            }
        }
        
        internal string editedName;

        internal int initStage;

        public string Name {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return editedName;
            }
            set {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                editedName = value;
            }
        }
        
        public ObservableCollection<SymbolListItem> SymbolList {
            get {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _symbolList;
            }
        }
        
        /// <summary>
        /// Swaps the list reference only; it neither renumbers the items nor raises any event.
        /// </summary>
        public void SetEditedList(ObservableCollection<SymbolListItem> list) {
            if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            _symbolList = list;
        }
        
        /// <summary>
        /// Handlers run when registerF has finished adding and renumbering items.
        /// </summary>
        public event FSharpHandler<Unit> RegistEvt {
            add {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                evtRegist.Publish.AddHandler(value);
            }
            remove {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                evtRegist.Publish.RemoveHandler(value);
            }
        }
        
        /// <summary>
        /// Raised by each command obtained from ShowAddViewCmd.
        /// </summary>
        public event FSharpHandler<Unit> ShowAddViewEvt {
            add {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                evtShowAddView.Publish.AddHandler(value);
            }
            remove {
                if (initStage < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                evtShowAddView.Publish.RemoveHandler(value);
            }
        }
        
        /// <summary>
        /// Appends the ToClone result of each item in input order, not the item itself. It then
        /// renumbers the whole list from zero so that each Index equals its position, and then
        /// raises evtRegist. For example, with 3 items at indexes 0 to 2, registering 2 more gives
        /// them Index 3 and 4.
        /// </summary>
        internal void registerF(IEnumerable<SymbolListItem> lst) {
            SeqModule.Iterate(FuncConvert.FromFunc((Func<SymbolListItem, Unit>)(item => {
                        _symbolList.Add(item.ToClone());
                        return null;
                    })), lst);
            ObservableCollection<SymbolListItem> items = _symbolList;
            SeqModule.IterateIndexed(FuncConvert.FromFunc((Func<int, SymbolListItem, Unit>)((i, item) => {
                        item.Index = i;
                        return null;
                    })), items);
            evtRegist.Trigger(null);
        }
        
        /// <summary>
        /// Only an AccUser may rename the sheet; any other User type, or a null current user, gives
        /// false.
        /// </summary>
        internal bool canEditName() {
            return _loginMgr.CurrentUser is AccUser;
        }
        
        /// <summary>
        /// True while the count is below the sheet's cap. With MaxCount 10, 9 items gives true and
        /// 10 gives false.
        /// </summary>
        internal bool canAdd() {
            return _symbolList.Count < _sheet.MaxCount;
        }
        
        /// <summary>
        /// Ends the login-user subscription, after which CanEditNameUpdater no longer runs on user
        /// changes.
        /// </summary>
        internal void avoidOptimizeF() {
            subscription.Dispose();
        }
    }
}
