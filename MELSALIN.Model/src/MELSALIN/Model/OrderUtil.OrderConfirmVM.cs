/*
 * Models the confirmation step of an order: a tagged kind of confirmation (OCType) and a view
 * model that shows confirmation rows, holds the password with its two save options, and delivers a
 * single execute-or-cancel result to a continuation. The constructor wires the password cells,
 * builds the execute and settings commands, and subscribes to tail-height changes. It then starts
 * loading rows asynchronously. Loaded rows are appended to the observable collection, and each
 * row's tail height is re-synced after loading and on every later height change. Complete is the
 * only route to the continuation, and it lets the first result through and drops every later one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// What a confirmation is for: a new order (with its source), a replace, a replace opened
        /// from a list (with its source), a cancel, a cancel of selected orders (with its source),
        /// an IPO application or its replace.
        /// </summary>
        public abstract partial class OCType
        {
            /// <summary>
            /// Integer tags of the seven cases; Tag, and each IsXxx check, compares against these
            /// values.
            /// </summary>
            public static class Tags
            {
                public const int OCTOrder = 0;
                public const int OCTReplace = 1;
                public const int OCTReplaceNav = 2;
                public const int OCTCancel = 3;
                public const int OCTSelectCancel = 4;
                public const int ORIPO = 5;
                public const int ORIPORep = 6;
            }

            /// <summary>
            /// Fixed at construction; it is the only thing the IsXxx properties look at, so the
            /// subclass a value has does not matter to them.
            /// </summary>
            internal readonly int _tag;
            internal OCType(int tag) { _tag = tag; }
            public int Tag { get { return _tag; } }

            /// <summary>
            /// Carrier for the four cases with no data, each built once in the fields below and
            /// handed out by the matching static property.
            /// </summary>
            internal sealed class OCTCase : OCType { internal OCTCase(int tag) : base(tag) { } }

            internal static readonly OCType _unique_OCTReplace = new OCTCase(Tags.OCTReplace);
            internal static readonly OCType _unique_OCTCancel = new OCTCase(Tags.OCTCancel);
            internal static readonly OCType _unique_ORIPO = new OCTCase(Tags.ORIPO);
            internal static readonly OCType _unique_ORIPORep = new OCTCase(Tags.ORIPORep);

            /// <summary>
            /// Cases that carry an OrderSrc get a new object per call; the other four return the
            /// same shared instance every time.
            /// </summary>
            public static OCType NewOCTOrder(OrderSrc ordSrc) { return new OCTOrder(ordSrc); }
            public static OCType OCTReplace { get { return _unique_OCTReplace; } }
            public static OCType NewOCTReplaceNav(OrderSrc ordSrc) { return new OCTReplaceNav(ordSrc); }
            public static OCType OCTCancel { get { return _unique_OCTCancel; } }
            public static OCType NewOCTSelectCancel(OrderSrc ordSrc) { return new OCTSelectCancel(ordSrc); }
            public static OCType ORIPO { get { return _unique_ORIPO; } }
            public static OCType ORIPORep { get { return _unique_ORIPORep; } }

            public bool IsOCTOrder { get { return Tag == Tags.OCTOrder; } }
            public bool IsOCTReplace { get { return Tag == Tags.OCTReplace; } }
            public bool IsOCTReplaceNav { get { return Tag == Tags.OCTReplaceNav; } }
            public bool IsOCTCancel { get { return Tag == Tags.OCTCancel; } }
            public bool IsOCTSelectCancel { get { return Tag == Tags.OCTSelectCancel; } }
            public bool IsORIPO { get { return Tag == Tags.ORIPO; } }
            public bool IsORIPORep { get { return Tag == Tags.ORIPORep; } }

            /// <summary>
            /// Case with tag 0, holding the source of a new order.
            /// </summary>
            public class OCTOrder : OCType
            {
                internal readonly OrderSrc _ordSrc;

                internal OCTOrder(OrderSrc ordSrc) : base(Tags.OCTOrder)
                {
                    _ordSrc = ordSrc;
                }

                public OrderSrc ordSrc
                {
                    get { return _ordSrc; }
                }
            }

            public partial class OCTReplaceNav : OCType
            {
                internal readonly OrderSrc _ordSrc;

                internal OCTReplaceNav(OrderSrc ordSrc) : base(Tags.OCTReplaceNav)
                {
                    _ordSrc = ordSrc;
                }

                public OrderSrc ordSrc
                {
                    get { return _ordSrc; }
                }
            }

            public class OCTSelectCancel : OCType
            {
                internal readonly OrderSrc _ordSrc;

                /// <summary>
                /// The literal 4 passed here equals Tags.OCTSelectCancel, so IsOCTSelectCancel
                /// holds for this case.
                /// </summary>
                internal OCTSelectCancel(OrderSrc ordSrc) : base(4)
                {
                    _ordSrc = ordSrc;
                }

                public OrderSrc ordSrc
                {
                    get { return _ordSrc; }
                }
            }
        }

        /// <summary>
        /// Every public member checks initState first, so any read before the constructor's last
        /// steps throws rather than returning a half-built value.
        /// </summary>
        public class OrderConfirmVM : Core.ViewModelBase, IDisposable
        {
            internal CommonUtil.Subject<string> titleSub;
            internal CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub;
            /// <summary>
            /// Curried: applied to the entered password string, then to a BaseDef.ExecM, giving an
            /// async that yields either result rows or an ORErrorValue.
            /// </summary>
            internal FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF;
            internal FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, Unit> cont;
            internal FSharpOption<CommonUtil.Subject<bool>> chkInsiderSubOpt;
            internal string btnS;
            internal bool asPopup;
            internal string alertStr;
            /// <summary>
            /// Cell pointing back to this instance, filled in the constructor; postVMsg reads the
            /// instance through it.
            /// </summary>
            internal FSharpRef<OrderConfirmVM> self;
            internal FSharpOption<Tuple<string, string>> serializedPair;
            /// <summary>
            /// Set by the first Complete call; while true, further results never reach cont.
            /// </summary>
            internal bool _didCont;
            internal CommonUtil.Subject<bool> _overWrapSub;
            internal CommonUtil.Subject<double> _tailHeightSub;
            internal CommonUtil.Subject<bool> _chkInsiderSub;
            internal FSharpFunc<Unit, Unit> updPassSaveSetting;
            internal FSharpFunc<bool, Unit> _setSaveToSetting;
            internal FSharpFunc<bool, Unit> _setSaveToMem;
            internal FSharpFunc<string, Unit> _setPass;
            internal FSharpRef<bool> _saveToSetting;
            internal FSharpRef<bool> _saveToMem;
            internal FSharpRef<string> _pass;
            /// <summary>
            /// ExecuteCmd's predicate reads this field, and the command counts as executable only
            /// while it is false.
            /// </summary>
            internal bool _executing;
            internal FSharpFunc<Unit, Unit> execPassAction;
            internal ICommand _execCmd;
            internal ObservableCollection<ConfirmRowVM> _vmCol;
            internal ICommand _settingCmd;
            internal IDisposable logD;
            /// <summary>
            /// Zero until the constructor sets it to 1, just before row loading starts; the member
            /// guards compare against it.
            /// </summary>
            internal int initState;

            /// <summary>
            /// Shows the rows rowVMsF gives, with the password and its two save options set from
            /// the user setting; execF runs the order with the entered password and cont gets the
            /// one result (execute or cancel). serialized, when given, is what Serialize returns.
            /// </summary>
            public OrderConfirmVM(
                FSharpAsync<FSharpList<ConfirmRowVM>> rowVMsF,
                CommonUtil.Subject<FSharpOption<BaseDef.Side>> sideOptSub,
                FSharpOption<CommonUtil.Subject<bool>> chkInsiderSubOpt,
                FSharpFunc<string, FSharpFunc<BaseDef.ExecM, FSharpAsync<ExecResult<FSharpList<ConfirmRowVM>, ORErrorValue>>>> execF,
                FSharpFunc<Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>, Unit> cont,
                CommonUtil.Subject<string> titleSub,
                string btnS,
                string alertStr,
                bool asPopup,
                FSharpOption<FSharpOption<Tuple<string, string>>> serialized)
            {
                // The cell is created empty and then pointed at this, so helpers holding the cell
                // see this instance.
                self = new FSharpRef<OrderConfirmVM>(null);
                self.contents = this;
                this.titleSub = titleSub;
                this.sideOptSub = sideOptSub;
                this.execF = execF;
                this.cont = cont;
                this.chkInsiderSubOpt = chkInsiderSubOpt;
                this.btnS = btnS;
                this.asPopup = asPopup;
                this.alertStr = alertStr;
                // An outer None (null) gives None. Otherwise the inner option is kept as-is and
                // may itself be None, so Serialize can return None either way.
                serializedPair = serialized == null ? null : serialized.Value;
                _didCont = false;
                _overWrapSub = new CommonUtil.Subject<bool>(false);
                _tailHeightSub = new CommonUtil.Subject<double>(0.0);
                // With no subject from the caller, a private subject starting at false is used,
                // and ShowChkInsider reports false.
                _chkInsiderSub = chkInsiderSubOpt != null ? chkInsiderSubOpt.Value : new CommonUtil.Subject<bool>(false);
                // (saved password, kept until the app closes, kept in the settings)
                Tuple<FSharpOption<string>, bool, bool> passSet = passSaveSetting();
                // Turning one save option on turns the other off; the handler of the first is
                // read through a cell because the second's setter does not exist yet.
                var onSaveToMem = new FSharpRef<FSharpFunc<bool, Unit>>(new ForwardBoolAction(FuncConvert.FromFunc<bool, Unit>(b => null)));
                // SaveToSetting starts from the settings flag (Item3). Its change handler is the
                // indirection through onSaveToMem, and the call yields a cell and a setter.
                var toSetting = FSharpFunc<bool, FSharpFunc<bool, Unit>>.InvokeFast(new ToPropFBinder(this), passSet.Item3, new SaveToMemInvoker(onSaveToMem)).Invoke("SaveToSetting");
                _saveToSetting = toSetting.Item1;
                _setSaveToSetting = toSetting.Item2;
                // SaveToMem starts from the keep-until-close flag (Item2). Its change handler
                // wraps the SaveToSetting setter built just above.
                var toMem = FSharpFunc<bool, FSharpFunc<bool, Unit>>.InvokeFast(new ToPropFWrapper(this), passSet.Item2, new ResetSaveToSetting(_setSaveToSetting)).Invoke("SaveToMem");
                _saveToMem = toMem.Item1;
                _setSaveToMem = toMem.Item2;
                // Until this line the cell holds a do-nothing handler. Any SaveToSetting change
                // made before here would not reach the SaveToMem setter.
                onSaveToMem.contents = new ResetSaveToMem(_setSaveToMem);
                // With no saved password, the field starts as an empty string.
                var pass = ToProp<string>(passSet.Item1 == null ? "" : passSet.Item1.Value).Invoke("Pass");
                _pass = pass.Item1;
                _setPass = pass.Item2;
                // Receives the three cells themselves, not their current values, so it reads
                // whatever they hold when it is invoked.
                updPassSaveSetting = new ApplySaveModeSettings(_pass, _saveToMem, _saveToSetting);
                _executing = false;
                // The command can run only while _executing is false, and running it starts
                // RunExecution. The second item of the returned pair is kept as execPassAction.
                var cmd = Core.VmUtil.toCmd(new NotExecutingPredicate { vm = this }, new ExecuteTrigger { vm = this });
                _execCmd = cmd.Item1;
                execPassAction = cmd.Item2;
                // Each run of the settings command posts a push-navigation message with a fresh
                // SettingVM.
                _settingCmd = Core.VmUtil.toEverCmd(new ShowSettingNavFunc { vm = this });
                _vmCol = new ObservableCollection<ConfirmRowVM>();
                // Builds an event over _tailHeightSub.Changed from add, remove and handler-making
                // functions, so the subscription below can later be removed.
                IEvent<FSharpHandler<double>, double> tailHeightChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<double>, double>(
                    new SubscribeChangedFunc(_tailHeightSub), new UnsubscribeChangedFunc(_tailHeightSub), new HandlerFactory());
                // Every tail-height change re-runs setTailHeight over the current rows. Disposing
                // logD in Dispose ends this.
                logD = ObservableModule.Subscribe(new TailHeightChangedHandler { vm = this }, tailHeightChanged);
                // Set before the rows start loading, because StartImmediate below may run the row
                // callback, and any member access it makes, before the constructor returns.
                initState = 1;
                // StartImmediate runs on the calling thread until the first real asynchronous
                // wait. If rowVMsF finishes at once, the rows are already in Collection when the
                // constructor returns.
                FSharpAsync.StartImmediate(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new MakeRowsAsync { vm = this, rowVMsF = rowVMsF }), null);
            }

            public ICommand SettingCmd
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _settingCmd;
                }
            }

            public CommonUtil.Subject<bool> OverWrapSub
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _overWrapSub;
                }
            }

            public CommonUtil.Subject<string> TitleSub
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return titleSub;
                }
            }

            public string BtnTitle
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return btnS;
                }
            }

            /// <summary>
            /// Posts no result itself. It completes with CRCancel and gives the continuation a
            /// function that forwards view messages through postVMsg, and it does nothing if a
            /// result was already delivered.
            /// </summary>
            public void Cancel()
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                Complete(ConfirmResult.CRCancel, new PostViewMessageFunc(this));
            }

            public ICommand ExecuteCmd
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _execCmd;
                }
            }

            public CommonUtil.Subject<FSharpOption<BaseDef.Side>> SideOptSub
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return sideOptSub;
                }
            }

            public ObservableCollection<ConfirmRowVM> Collection
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _vmCol;
                }
            }

            /// <summary>
            /// The getter reads the cell, and the setter goes through the setter built in the
            /// constructor, not straight into the cell.
            /// </summary>
            public string Pass
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _pass.contents;
                }
                set
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    _setPass.Invoke(value);
                }
            }

            /// <summary>
            /// Writes go through _setSaveToMem, whose handler in the constructor also drives the
            /// SaveToSetting setter.
            /// </summary>
            public bool SaveToMem
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _saveToMem.contents;
                }
                set
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    _setSaveToMem.Invoke(value);
                }
            }

            /// <summary>
            /// Writes go through _setSaveToSetting, whose handler reaches SaveToMem only through
            /// the onSaveToMem cell.
            /// </summary>
            public bool SaveToSetting
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _saveToSetting.contents;
                }
                set
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    _setSaveToSetting.Invoke(value);
                }
            }

            public bool AsPopup
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return asPopup;
                }
            }

            public string AlertStr
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return alertStr;
                }
            }

            /// <summary>
            /// Returns the pair fixed at construction; nothing in the view model's later state
            /// changes it.
            /// </summary>
            public FSharpOption<Tuple<string, string>> Serialize()
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return serializedPair;
            }

            /// <summary>
            /// True only when the caller supplied its own insider-check subject; ChkInsiderSub is
            /// available either way.
            /// </summary>
            public bool ShowChkInsider
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return chkInsiderSubOpt != null;
                }
            }

            public CommonUtil.Subject<bool> ChkInsiderSub
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _chkInsiderSub;
                }
            }

            public CommonUtil.Subject<double> TailHeightSub
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return _tailHeightSub;
                }
            }

            public string ExecPassStr
            {
                get
                {
                    if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                    return Environment.ExecPassStr;
                }
            }

            /// <summary>
            /// Only ends the tail-height subscription. It does not call the continuation, so
            /// disposing before Cancel or execution delivers no result.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                logD.Dispose();
            }

            internal void postVMsg<TMsg>(TMsg vMsg)
            {
                // CheckThis throws if the self cell is still empty; the constructor fills it
                // before anything else.
                GlobalDef.postVMsg<OrderConfirmVM, TMsg>(LanguagePrimitives.IntrinsicFunctions.CheckThis(self.contents), vMsg);
            }

            /// <summary>
            /// The pair is built on every call, but only the first call hands it to cont. For
            /// example, Cancel pressed twice invokes cont once, with CRCancel.
            /// </summary>
            internal void Complete(ConfirmResult result, FSharpFunc<ViewMessage, Unit> post)
            {
                var pair = new Tuple<ConfirmResult, FSharpFunc<ViewMessage, Unit>>(result, post);
                if (!_didCont)
                {
                    _didCont = true;
                    cont.Invoke(pair);
                }
            }

            /// <summary>
            /// Starts the confirm computation on the caller's thread, so its code runs
            /// synchronously up to its first asynchronous wait.
            /// </summary>
            internal void RunExecution()
            {
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ConfirmOrderAsync(this));
                FSharpAsync.StartImmediate(computation, null);
            }

            /// <summary>
            /// Applies SyncTailHeight to each row currently in the collection. Called after rows
            /// are loaded and on every height change, and an empty collection does nothing.
            /// </summary>
            internal void setTailHeight()
            {
                SeqModule.Iterate<ConfirmRowVM>(new SyncTailHeight(this), _vmCol);
            }
        }

        /// <summary>
        /// Function that ignores its unit argument and returns unit.
        /// </summary>
        internal sealed class EmptyUnitFunc : FSharpFunc<Unit, Unit>
        {
            internal EmptyUnitFunc()
            {
            }

            public override Unit Invoke(Unit unitVar)
            {
                return null;
            }
        }

        /// <summary>
        /// Ignores the command parameter; the answer depends only on the view model's _executing
        /// flag.
        /// </summary>
        internal sealed class NotExecutingPredicate : FSharpFunc<object, bool>
        {
            public OrderConfirmVM vm;

            public override bool Invoke(object parameter)
            {
                return !vm._executing;
            }
        }

        /// <summary>
        /// Ignores the command parameter and starts execution of the order confirmation.
        /// </summary>
        internal sealed class ExecuteTrigger : FSharpFunc<object, Unit>
        {
            public OrderConfirmVM vm;

            public override Unit Invoke(object parameter)
            {
                vm.RunExecution();
                return null;
            }
        }

        /// <summary>
        /// Appends each row it is given to the end of the wrapped collection, keeping the order in
        /// which rows arrive.
        /// </summary>
        internal sealed class AddToCollectionFunc : FSharpFunc<ConfirmRowVM, Unit>
        {
            public ObservableCollection<ConfirmRowVM> collection;

            internal AddToCollectionFunc(ObservableCollection<ConfirmRowVM> collection)
            {
                this.collection = collection;
            }

            public override Unit Invoke(ConfirmRowVM row)
            {
                collection.Add(row);
                return null;
            }
        }

        internal sealed partial class RefreshRowsFunc : FSharpFunc<FSharpList<ConfirmRowVM>, FSharpAsync<Unit>>
        {
            public OrderConfirmVM vm;

            internal RefreshRowsFunc(OrderConfirmVM vm)
            {
                this.vm = vm;
            }

            /// <summary>
            /// Appends the loaded rows without clearing the collection, then re-syncs tail heights
            /// so the new rows match the current height. It finishes with an empty async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpList<ConfirmRowVM> rows)
            {
                SeqModule.Iterate<ConfirmRowVM>(new AddToCollectionFunc(vm._vmCol), rows);
                vm.setTailHeight();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Awaits rowVMsF and passes its list to binder; a failure in rowVMsF never reaches binder.
        /// </summary>
        internal sealed class BindRowsAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpList<ConfirmRowVM>> rowVMsF;
            public FSharpFunc<FSharpList<ConfirmRowVM>, FSharpAsync<Unit>> binder;

            internal BindRowsAsync(FSharpAsync<FSharpList<ConfirmRowVM>> rowVMsF, FSharpFunc<FSharpList<ConfirmRowVM>, FSharpAsync<Unit>> binder)
            {
                this.rowVMsF = rowVMsF;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, FSharpList<ConfirmRowVM>>(ctxt, rowVMsF, binder);
            }
        }

        /// <summary>
        /// Runs when the delayed computation starts, building the bind of row loading to
        /// RefreshRowsFunc for this view model.
        /// </summary>
        internal sealed class MakeRowsAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OrderConfirmVM vm;
            public FSharpAsync<FSharpList<ConfirmRowVM>> rowVMsF;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpFunc<FSharpList<ConfirmRowVM>, FSharpAsync<Unit>> binder = new RefreshRowsFunc(vm);
                return AsyncPrimitives.MakeAsync<Unit>(new BindRowsAsync(rowVMsF, binder));
            }
        }

        /// <summary>
        /// Ignores the new height value itself and re-syncs every row from the view model's state.
        /// </summary>
        internal sealed class TailHeightChangedHandler : FSharpFunc<double, Unit>
        {
            public OrderConfirmVM vm;

            public override Unit Invoke(double height)
            {
                vm.setTailHeight();
                return null;
            }
        }

        /// <summary>
        /// Attaches a handler to the subject's Changed event; used as the add half of the
        /// tail-height event.
        /// </summary>
        internal sealed class SubscribeChangedFunc : FSharpFunc<FSharpHandler<double>, Unit>
        {
            public CommonUtil.Subject<double> eventTarget;

            internal SubscribeChangedFunc(CommonUtil.Subject<double> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<double> eventDelegate)
            {
                eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a handler from Changed; it runs when the subscription kept in logD is disposed.
        /// </summary>
        internal sealed class UnsubscribeChangedFunc : FSharpFunc<FSharpHandler<double>, Unit>
        {
            public CommonUtil.Subject<double> eventTarget;

            internal UnsubscribeChangedFunc(CommonUtil.Subject<double> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<double> eventDelegate)
            {
                eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Turns a (sender, value) event call into a call of the curried callback with the same two
        /// arguments.
        /// </summary>
        internal sealed class ChangedEventAdapter
        {
            public FSharpFunc<object, FSharpFunc<double, Unit>> callback;

            public ChangedEventAdapter(FSharpFunc<object, FSharpFunc<double, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, double value)
            {
                FSharpFunc<object, double>.InvokeFast<Unit>(callback, sender, value);
            }
        }

        /// <summary>
        /// Wraps a curried callback in an FSharpHandler so it can be attached to Changed.
        /// </summary>
        internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<double, Unit>>, FSharpHandler<double>>
        {
            internal HandlerFactory()
            {
            }

            public override FSharpHandler<double> Invoke(FSharpFunc<object, FSharpFunc<double, Unit>> callback)
            {
                return new FSharpHandler<double>(new ChangedEventAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Ignores the command parameter and posts a navigation push of a newly created SettingVM
        /// each time it runs.
        /// </summary>
        internal sealed class ShowSettingNavFunc : FSharpFunc<object, Unit>
        {
            public OrderConfirmVM vm;

            public override Unit Invoke(object parameter)
            {
                vm.postVMsg<ViewMessage>(ViewMessage.NewVMShowAsNavPush(new SettingUtil.SettingVM()));
                return null;
            }
        }

        /// <summary>
        /// Forwards each view message unchanged through the view model's postVMsg.
        /// </summary>
        internal sealed class ForwardMessageFunc : FSharpFunc<ViewMessage, Unit>
        {
            public OrderConfirmVM vm;

            public override Unit Invoke(ViewMessage vMsg)
            {
                vm.postVMsg<ViewMessage>(vMsg);
                return null;
            }
        }

        internal sealed partial class PostViewMessageFunc : FSharpFunc<ViewMessage, Unit>
        {
            public OrderConfirmVM vm;

            internal PostViewMessageFunc(OrderConfirmVM vm)
            {
                this.vm = vm;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                vm.postVMsg<ViewMessage>(vMsg);
                return null;
            }
        }
    }
}
