/*
 * Three view models drive the symbol list sync choices. The KS question either opens the three-way
 * KS selector or, during first setup, goes on to the KB import question. The shown completion
 * paths store the sync setting and then run the shared compF callback. All of them reach the view
 * only through a ViewMessage event (popup, navigation push, close). A dividend receive type screen
 * loads the current setting on activation and posts the chosen type, while a generic history
 * manager keeps read flags for ReadStatus rows in a per-user SQLite file that initializeDB must
 * open before any other call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using SQLite;
using Trading;
using Trading.Orders;
using MELSALIN.Common;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class SymbolListKBSyncVM : ViewModelBase
    {
        /// <summary>
        /// True when opened during first setup; it decides how the next screen is shown and whether
        /// completing also stores the sync setting.
        /// </summary>
        internal bool fromInit;
        internal FSharpFunc<Unit, Unit> compF;
        internal SymbolList.ISymbolListMgr _slMgr;
        internal FSharpEvent<ViewMessage> _viewEvt;
        internal ModelCommonUtil.OPTBtnVM _doImptBVM;
        internal ModelCommonUtil.OPTBtnVM _dontImptBVM;
        /// <summary>
        /// Stays 0 until the constructor's last line sets it to 1; every public member checks it
        /// and calls FailInit when it is below 1, so use before construction ends fails instead of
        /// returning unassigned fields.
        /// </summary>
        internal int initState;

        /// <summary>
        /// Offers the import from kabu board (KB); compF runs when the choice is done. fromInit
        /// says it was opened by the first setup, where it shows as a popup.
        /// </summary>
        public SymbolListKBSyncVM(FSharpFunc<Unit, Unit> compF, bool fromInit)
        {
            this.compF = compF;
            this.fromInit = fromInit;
            // Blocks the constructor until the service task yields the symbol list manager.
            _slMgr = ((Task<SymbolList.ISymbolListMgr>)MELSALIN.Services.resolveByType(typeof(Task<SymbolList.ISymbolListMgr>))).Result;
            _viewEvt = new FSharpEvent<ViewMessage>();
            // Each button wraps one click action; its label subject starts as an empty string.
            _doImptBVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => _doImptBy()));
            _dontImptBVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => _dontImpt()));
            // Set last so the guards in the public members pass only after every field above is
            // assigned.
            initState = 1;
        }

        public ModelCommonUtil.OPTBtnVM DoImptBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _doImptBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM DontImptBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _dontImptBVM;
            }
        }

        /// <summary>
        /// Only asks the view to close the popup; compF is not invoked, so the caller's completion
        /// step does not run on cancel.
        /// </summary>
        public void DoCancel()
        {
            if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
            FSharpEvent<ViewMessage> viewEvt = _viewEvt;
            ViewMessage vMClosePopup = ViewMessage.VMClosePopup;
            viewEvt.Trigger(vMClosePopup);
        }

        public bool FromInit
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return fromInit;
            }
        }

        public event FSharpHandler<ViewMessage> ViewEvt
        {
            add
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.AddHandler(value);
            }
            remove
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.RemoveHandler(value);
            }
        }

        /// <summary>
        /// During first setup the sync setting is stored as false before compF runs; outside first
        /// setup the setting is left unchanged and only compF runs. The manager is resolved again
        /// here rather than read from _slMgr.
        /// </summary>
        internal void compWithSetF()
        {
            if (fromInit)
            {
                Task<SymbolList.ISymbolListMgr> symbolListMgr = (Task<SymbolList.ISymbolListMgr>)MELSALIN.Services.resolveByType(typeof(Task<SymbolList.ISymbolListMgr>));
                SymbolList.ISymbolListMgr result = symbolListMgr.Result;
                result.UpdateSyncSet(false);
            }
            FSharpFunc<Unit, Unit> onComplete = compF;
            // F# unit is represented as null in C#, so passing null is the normal way to call a
            // Unit-taking function.
            Unit unit = null;
            onComplete.Invoke(unit);
        }

        internal void _doImpt()
        {
            // Imports from the KabuB source; the handler gets this view model so it can finish
            // through its members.
            _slMgr.SyncFrom(BaseDef.SLSyncT.KabuB, new SyncHandlers.KbCompareWithSetFHandler(this));
        }

        internal void SyncKabuBToKabuS()
        {
            // Same import flow as _doImpt but with the KabuBtoKabuS sync type and the alternate
            // handler; no button in this class calls it.
            _slMgr.SyncFrom(BaseDef.SLSyncT.KabuBtoKabuS, new SyncHandlers.KbCompareWithSetFAltHandler(this));
        }

        /// <summary>
        /// First setup imports at once; otherwise, if the manager already reports a sync, a
        /// confirmation runs first as an async, and if it reports none the import starts directly.
        /// </summary>
        internal void _doImptBy()
        {
            if (!fromInit)
            {
                if (!_slMgr.IsSync())
                {
                    _doImpt();
                }
                else
                {
                    FSharpAsync<Unit> x = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SyncHandlers.KbConfirmAsyncStarter(this));
                    // StartImmediate runs the async synchronously on the calling thread up to its
                    // first wait.
                    FSharpAsync.StartImmediate(x, null);
                }
            }
            else
            {
                _doImpt();
            }
        }

        /// <summary>
        /// Skipping the import still completes the flow through compWithSetF.
        /// </summary>
        internal void _dontImpt()
        {
            compWithSetF();
        }
    }

    [Serializable]
    public partial class SymbolListKSSyncSelectorVM : ViewModelBase
    {
        internal bool fromInit;
        internal FSharpFunc<Unit, Unit> compF;
        internal SymbolList.ISymbolListMgr _slMgr;
        internal FSharpEvent<ViewMessage> _viewEvt;
        internal ModelCommonUtil.OPTBtnVM _doFromKSBVM;
        internal ModelCommonUtil.OPTBtnVM _doToKSBVM;
        internal ModelCommonUtil.OPTBtnVM _doFromKBToKSBVM;
        internal int initState;

        /// <summary>
        /// Offers the three ways to sync with kabu station (KS): from KS, to KS, or from kabu
        /// board to KS; compF runs when the sync is done. fromInit says it was opened by the first
        /// setup.
        /// </summary>
        public SymbolListKSSyncSelectorVM(FSharpFunc<Unit, Unit> compF, bool fromInit)
        {
            this.compF = compF;
            this.fromInit = fromInit;
            // Blocks the constructor until the service task yields the symbol list manager.
            _slMgr = ((Task<SymbolList.ISymbolListMgr>)MELSALIN.Services.resolveByType(typeof(Task<SymbolList.ISymbolListMgr>))).Result;
            _viewEvt = new FSharpEvent<ViewMessage>();
            // Each of the three buttons maps to one sync direction; labels start empty.
            _doFromKSBVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => _doFromKS()));
            _doToKSBVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => _doToKS()));
            _doFromKBToKSBVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), FuncConvert.FromAction<Unit>(_ => _doFromKBToKS()));
            // Set last so the guards in the public members pass only after every field above is
            // assigned.
            initState = 1;
        }

        public ModelCommonUtil.OPTBtnVM DoFromKSBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _doFromKSBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM DoToKSBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _doToKSBVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM DoFromKBToKSBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _doFromKBToKSBVM;
            }
        }

        /// <summary>
        /// Only closes the popup; compF does not run on cancel.
        /// </summary>
        public void DoCancel()
        {
            if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
            FSharpEvent<ViewMessage> viewEvt = _viewEvt;
            ViewMessage vMClosePopup = ViewMessage.VMClosePopup;
            viewEvt.Trigger(vMClosePopup);
        }

        public bool FromInit
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return fromInit;
            }
        }

        public event FSharpHandler<ViewMessage> ViewEvt
        {
            add
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.AddHandler(value);
            }
            remove
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.RemoveHandler(value);
            }
        }

        /// <summary>
        /// Unlike the KB version, this stores the sync setting as true whether or not fromInit is
        /// set, then runs compF.
        /// </summary>
        internal void compWithSetF()
        {
            Task<SymbolList.ISymbolListMgr> symbolListMgr = (Task<SymbolList.ISymbolListMgr>)MELSALIN.Services.resolveByType(typeof(Task<SymbolList.ISymbolListMgr>));
            SymbolList.ISymbolListMgr result = symbolListMgr.Result;
            result.UpdateSyncSet(true);
            FSharpFunc<Unit, Unit> onComplete = compF;
            Unit unit = null;
            onComplete.Invoke(unit);
        }

        internal void _doFromKS()
        {
            // Pulls the list from the KabuS source through the first compare handler.
            _slMgr.SyncFrom(BaseDef.SLSyncT.KabuS, new SyncHandlers.KsCompareHandlerA(this));
        }

        internal void _doToKS()
        {
            // Pushes the list to KS; fromInit is passed on so the manager can tell first setup
            // apart.
            _slMgr.SyncTo(new SyncHandlers.KsCompareHandlerB(this), fromInit);
        }

        /// <summary>
        /// Going from KB to KS first runs a confirmation async, started immediately on the calling
        /// thread.
        /// </summary>
        internal void _doFromKBToKS()
        {
            FSharpAsync<Unit> x = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SyncHandlers.KsSyncConfirmStarter(this));
            FSharpAsync.StartImmediate(x, null);
        }

        /// <summary>
        /// No button here calls it; it only completes with the setting stored as true.
        /// </summary>
        internal void _dontImpt()
        {
            compWithSetF();
        }
    }

    /// <summary>
    /// Asks whether to sync with KS; the yes path opens SymbolListKSSyncSelectorVM, the no path
    /// either finishes or, during first setup, chains on to the KB import question.
    /// </summary>
    [Serializable]
    public class SymbolListKSSyncVM : ViewModelBase
    {
        internal bool fromInit;
        internal FSharpFunc<Unit, Unit> compF;
        internal SymbolList.ISymbolListMgr _slMgr;
        internal FSharpEvent<ViewMessage> _viewEvt;
        internal ModelCommonUtil.OPTBtnVM _doSyncBtnVM;
        internal ModelCommonUtil.OPTBtnVM _dontSyncBtnVM;
        internal int initState;

        public ModelCommonUtil.OPTBtnVM DoSyncBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _doSyncBtnVM;
            }
        }

        public ModelCommonUtil.OPTBtnVM DontSyncBVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _dontSyncBtnVM;
            }
        }

        public bool FromInit
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return fromInit;
            }
        }

        public event FSharpHandler<ViewMessage> ViewEvt
        {
            add
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.AddHandler(value);
            }
            remove
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                _viewEvt.Publish.RemoveHandler(value);
            }
        }

        /// <summary>
        /// The selector gets the same compF and fromInit, so its completion ends this flow; first
        /// setup shows it as a popup, otherwise it is pushed onto the navigation stack.
        /// </summary>
        internal void doSync()
        {
            SymbolListKSSyncSelectorVM selectorVM = new SymbolListKSSyncSelectorVM(compF, fromInit);
            FSharpEvent<ViewMessage> viewEvt = _viewEvt;
            ViewMessage message;
            if (fromInit)
            {
                ViewMessage popupMsg = ViewMessage.NewVMShowAsPopup(selectorVM);
                message = popupMsg;
            }
            else
            {
                ViewMessage navPushMsg = ViewMessage.NewVMShowAsNavPush(selectorVM);
                message = navPushMsg;
            }
            viewEvt.Trigger(message);
        }

        /// <summary>
        /// Outside first setup, declining stores the sync setting as false and completes. During
        /// first setup nothing is stored here; a SymbolListKBSyncVM popup opens with the same
        /// compF, so declining KS and then KB ends in the KB compWithSetF storing false and running
        /// compF.
        /// </summary>
        internal void dontSync()
        {
            if (!fromInit)
            {
                _slMgr.UpdateSyncSet(false);
                FSharpFunc<Unit, Unit> onComplete = compF;
                Unit unit = null;
                onComplete.Invoke(unit);
            }
            else
            {
                FSharpEvent<ViewMessage> viewEvt = _viewEvt;
                ViewMessage popupMsg = ViewMessage.NewVMShowAsPopup(new SymbolListKBSyncVM(compF, fromInit));
                viewEvt.Trigger(popupMsg);
            }
        }
    }

    [Serializable]
    public class SymbolListSyncVM : ViewModelBase
    {
        /// <summary>
        /// Holds whichever sync view model is to be shown, typed as object so any of them fits.
        /// </summary>
        internal object _toSyncVM;
        internal int initState;

        public object ToSyncVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _toSyncVM;
            }
        }
    }

    [Serializable]
    public class DividedReceiveSettingVM : ViewModelBase
    {
        /// <summary>
        /// Sends view messages; setF and setReq use it to close the popup.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        /// <summary>
        /// Label and value pairs offered for selection; None is not among them, so None means
        /// nothing has been chosen.
        /// </summary>
        internal FSharpList<Tuple<string, DividedReceiveType>> types;
        /// <summary>
        /// Selected type, starting at None; the selection view model writes it and getBody and
        /// setReq read it.
        /// </summary>
        internal CommonUtil.Subject<DividedReceiveType> _curValSub;
        /// <summary>
        /// Text of the current setting, starting empty and exposed as CurrentValue.
        /// </summary>
        internal CommonUtil.Subject<string> _curValStrSub;
        internal SettingUtil.SettingSelectVM _seleVM;
        /// <summary>
        /// Reads ResultCode as a string first and passes it to ErrorMessageParser, which yields the
        /// four-part result.
        /// </summary>
        internal JsonParseUtil.JsonParser<Tuple<string, string, int, string>> divRecParser;
        internal int initState;

        /// <summary>
        /// The dividend receive type: the current one (GetDividendReceiveType: ResultCode, Message,
        /// DividendReceiveType and its text) shown above the list of types to change to.
        /// </summary>
        public DividedReceiveSettingVM()
        {
            postVMsg = new DividedReceiveClosures.ViewMessagePoster(this);
            types = ListModule.OfArray(new[] {
                Tuple.Create("株式数比例配分方式", DividedReceiveType.KabushikiSuuHirei),
                Tuple.Create("登録配当金受領口座方式", DividedReceiveType.TourokuKouza),
                Tuple.Create("配当金領収証方式", DividedReceiveType.Ryoushuusho) });
            _curValSub = new CommonUtil.Subject<DividedReceiveType>(DividedReceiveType.None);
            _curValStrSub = new CommonUtil.Subject<string>("");
            _seleVM = SettingUtil.toSeleVM("配当金受取方式", types, _curValSub);
            divRecParser = JsonParseUtil.jparser.Bind(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(),
                JsonParseUtil.atAs<string>("ResultCode", new DividedReceiveClosures.InvariantStringConverter()), ""), new DividedReceiveClosures.ErrorMessageParser());
            initState = 1;
        }

        /// <summary>
        /// Every activation requests the current type again, so the screen refreshes each time it
        /// appears.
        /// </summary>
        public override void OnActivate()
        {
            if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
            getReq();
        }

        public SettingUtil.SettingSelectVM SeleVM
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _seleVM;
            }
        }

        public CommonUtil.Subject<string> CurrentValue
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                return _curValStrSub;
            }
        }

        public ICommand SetDibidedReceiveCmd
        {
            get
            {
                if (initState < 1) { LanguagePrimitives.IntrinsicFunctions.FailInit(); }
                // A new command object is built on each read of this property.
                return VmUtil.toEverCmd(new DividedReceiveClosures.SetReqInvoker(this));
            }
        }

        /// <summary>
        /// The result handler is built first and handed to the async request, which calls it with
        /// the parsed tuple; the request starts on the calling thread.
        /// </summary>
        internal void getReq()
        {
            FSharpFunc<Tuple<string, string, int, string>, Unit> failToShowF = new DividedReceiveClosures.ReceiveTypeResultHandler(this);
            FSharpAsync<Unit> x = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DividedReceiveClosures.GetReceiveTypeAsync(this, failToShowF));
            FSharpAsync.StartImmediate(x, null);
        }

        /// <summary>
        /// The body has one field holding the enum's integer value; an enum member whose integer
        /// value is 2 renders as {"DividendReceiveType": 2}.
        /// </summary>
        internal JsonRenderUtil.JRVal getBody()
        {
            Tuple<string, JsonRenderUtil.JRVal> tuple = new Tuple<string, JsonRenderUtil.JRVal>("DividendReceiveType", JsonRenderUtil.JRVal.NewJRInt((int)this._curValSub.Value));
            FSharpList<Tuple<string, JsonRenderUtil.JRVal>> items = FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(tuple, FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty);
            return JsonRenderUtil.JRVal.NewJRObj(items);
        }

        /// <summary>
        /// Parses the reply with resultParser into a code and a message. Code "0" closes the popup
        /// through postVMsg; any other code, the empty string included, shows the message in an
        /// alert with an OK button and leaves the screen open.
        /// </summary>
        internal void setF(JToken jt)
        {
            Tuple<string, string> tuple = JsonParseUtil.parse<Tuple<string, string>>(ModelCommonUtil.resultParser, jt);
            string item = tuple.Item1;
            string item2 = tuple.Item2;
            if (string.Equals(item, "0"))
            {
                ViewMessage vMClosePopup = ViewMessage.VMClosePopup;
                FSharpFunc<ViewMessage, Unit> post = postVMsg;
                post.Invoke(vMClosePopup);
            }
            else
            {
                ViewInteraction.showAlertImmediate(item2, "OK");
            }
        }

        /// <summary>
        /// With nothing selected (None) the popup just closes and no request is sent; otherwise the
        /// set request runs as an async started on the calling thread.
        /// </summary>
        internal void setReq()
        {
            if (this._curValSub.Value == DividedReceiveType.None)
            {
                ViewMessage vMClosePopup = ViewMessage.VMClosePopup;
                FSharpFunc<ViewMessage, Unit> post = postVMsg;
                post.Invoke(vMClosePopup);
            }
            else
            {
                FSharpAsync<Unit> x = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DividedReceiveClosures.SetReceiveTypeAsync(this));
                FSharpAsync.StartImmediate(x, null);
            }
        }
    }

    /// <summary>
    /// Base row for read tracking; sqlite-net maps the public properties to columns with ID as
    /// primary key, so each ID has one row.
    /// </summary>
    [Serializable]
    [AbstractClass]
    public abstract class ReadStatus
    {
        internal string id;
        internal bool readFlag;
        internal DateTime updatedAt;

        /// <summary>
        /// Primary key; HistoryMgr's InsertOrReplace relies on it to overwrite the existing row.
        /// </summary>
        [PrimaryKey]
        public string ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public bool IsRead
        {
            get
            {
                return this.readFlag;
            }
            set
            {
                this.readFlag = value;
            }
        }

        /// <summary>
        /// Time of the last change; Read sets it to the local DateTime.Now.
        /// </summary>
        public DateTime UpdTime
        {
            get
            {
                return this.updatedAt;
            }
            set
            {
                this.updatedAt = value;
            }
        }
    }

    /// <summary>
    /// Keeps T rows in a per-user SQLite file; the new() constraint lets sqlite-net build T
    /// instances when reading rows.
    /// </summary>
    [Serializable]
    public class HistoryMgr<T> where T : ReadStatus, new()
    {
        internal Storage.IStorageMgr _storageMgr;
        /// <summary>
        /// Null until initializeDB runs; every other member uses it.
        /// </summary>
        internal SQLiteConnection _db;
        internal IDisposable disposable;

        /// <summary>
        /// Looks up by primary key; sqlite-net's Get throws when no row matches.
        /// </summary>
        public T Get(string id)
        {
            return this.@get(id);
        }

        public FSharpList<T> GetList()
        {
            return this.getList();
        }

        /// <summary>
        /// Loads the row, marks it read, stamps local time and writes the whole row back with
        /// InsertOrReplace; an unknown id fails in the lookup before any write.
        /// </summary>
        public void Read(string id)
        {
            T t = this.@get(id);
            t.IsRead = true;
            t.UpdTime = DateTime.Now;
            int affected = this._db.InsertOrReplace(t);
        }

        /// <summary>
        /// Keeps only the items NotInListPredicate accepts, then inserts them; the true argument
        /// runs InsertAll in one transaction, so a failure inserts none of them.
        /// </summary>
        public void SetNewList(IEnumerable<T> targets)
        {
            IEnumerable<T> newItems = SeqModule.Filter<T>(new HistoryInternals.NotInListPredicate<T>(this), targets);
            int inserted = this._db.InsertAll(newItems, true);
        }

        /// <summary>
        /// Opens history.db under the user's path, with true storing DateTime values as ticks.
        /// CreateTable creates the table for T if missing and adds missing columns otherwise; this
        /// must run before any other member.
        /// </summary>
        internal void initializeDB(User user)
        {
            string filePath = this._storageMgr.ToUserFilePath(user, "history.db");
            this._db = new SQLiteConnection(filePath, true);
            CreateTableResult createResult = this._db.CreateTable<T>(CreateFlags.None);
        }

        internal void avoidOptimizeF()
        {
            this.disposable.Dispose();
        }

        internal T @get(string id)
        {
            return this._db.Get<T>(id);
        }

        /// <summary>
        /// Reads every row of the table into an F# list; an empty table gives an empty list.
        /// </summary>
        internal FSharpList<T> getList()
        {
            TableQuery<T> table = this._db.Table<T>();
            return SeqModule.ToList<T>(table);
        }
    }
}
