/*
 * Holds the view models for the overseas-stock disclaimer, login and per-symbol compliance
 * screens, and the record of four decimal rates that the disclaimer shows.
 * KaigaiKabuDisclaimerInfo is a hand-written F#-style record with value equality, field-by-field
 * ordering and a hash that agrees with that equality. Each view model sets initState to 1 as the
 * last step of its constructor, and every public property and OnActivate calls FailInit before
 * that point. LoginVM fills its inputs from the saved GlobalSetting, builds two optional API
 * pickers from JSON files, and keeps the login button's enabled state in step with the ID, the
 * password and an in-progress flag. ComplianceVM sends a request on each activation and parses the
 * reply into separate warning and error lists.
 */
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Collections;
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using static MELSALIN.Model.ModelCommonUtil;
    using static MELSALIN.Model.Setting;
    using MELSALIN.Common;
    using MELSALIN.Model.Core;
    using static MELSALIN.Model.CommonServices;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using BaseDef;
    using System.Windows;
    using System.Windows.Input;

    #region 海外株式取引用

    // 海外株式取引用
    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class KaigaiKabuDisclaimerInfo : IEquatable<KaigaiKabuDisclaimerInfo>, IStructuralEquatable, IComparable<KaigaiKabuDisclaimerInfo>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The constructor in this class is the only code shown that writes these four backing
        /// fields. CompareTo, Equals and the hash read the fields directly instead of going through
        /// the properties.
        /// </summary>
        internal decimal ttsValue;
        internal decimal ttbValue;
        internal decimal marketOrderMarginValue;
        internal decimal holdPriceMarginValue;

        /// <summary>
        /// The index gives this property's position among the record's fields for F# reflection and
        /// printing. Indexes 0 to 3 follow the constructor's parameter order, so they must move
        /// together if a field is added or reordered.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public decimal TTS { get { return this.ttsValue; } }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public decimal TTB { get { return this.ttbValue; } }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public decimal MarketOrderMarginPer { get { return this.marketOrderMarginValue; } }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public decimal HoldPriceMarginPer { get { return this.holdPriceMarginValue; } }

        /// <summary>
        /// Stores the arguments as given, with no range checks, so zero or negative rates and
        /// margins are accepted unchanged.
        /// </summary>
        public KaigaiKabuDisclaimerInfo(decimal tTS, decimal tTB, decimal marketOrderMarginPer, decimal holdPriceMarginPer)
        {
            this.ttsValue = tTS;
            this.ttbValue = tTB;
            this.marketOrderMarginValue = marketOrderMarginPer;
            this.holdPriceMarginValue = holdPriceMarginPer;
        }

        /// <summary>
        /// Uses F#'s "%+A" structured formatting, so the output lists every field by name.
        /// </summary>
        public override string ToString()
        {
            // The formatter is built again on every call. "%+A" reads the fields through the
            // CompilationMapping properties, so the printed names are TTS, TTB,
            // MarketOrderMarginPer and HoldPriceMarginPer.
            FSharpFunc<KaigaiKabuDisclaimerInfo, string> format =
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<KaigaiKabuDisclaimerInfo, string>>(
                    new PrintfFormat<FSharpFunc<KaigaiKabuDisclaimerInfo, string>, Unit, string, string, KaigaiKabuDisclaimerInfo>("%+A"));
            return format.Invoke(this);
        }

        /// <summary>
        /// Orders by TTS, then TTB, then market-order margin, then hold-price margin. A null
        /// argument sorts before this instance.
        /// </summary>
        public int CompareTo(KaigaiKabuDisclaimerInfo obj)
        {
            // Returning 1 for null places every non-null instance after null in a sort.
            if (obj == null)
            {
                return 1;
            }

            // Each step returns as soon as a field differs. For example, a TTS of 150.2 against
            // 150.1 gives 1 without reading TTB. Two values (150, 149, 0.5, 1) and (150, 149, 0.5,
            // 2) only differ in the last step, which gives -1.
            int result = decimal.Compare(this.ttsValue, obj.ttsValue);
            if (result != 0)
            {
                return result;
            }

            result = decimal.Compare(this.ttbValue, obj.ttbValue);
            if (result != 0)
            {
                return result;
            }

            result = decimal.Compare(this.marketOrderMarginValue, obj.marketOrderMarginValue);
            if (result != 0)
            {
                return result;
            }

            return decimal.Compare(this.holdPriceMarginValue, obj.holdPriceMarginValue);
        }

        /// <summary>
        /// The cast throws if obj is a different type; a null obj falls through to the null rule
        /// above.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((KaigaiKabuDisclaimerInfo)obj);
        }

        /// <summary>
        /// The comparer is ignored, so structural comparison through IStructuralComparable orders
        /// instances exactly as CompareTo does. As with the object overload, an argument of another
        /// type makes the cast throw.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            return this.CompareTo((KaigaiKabuDisclaimerInfo)obj);
        }

        /// <summary>
        /// Combines the four fields in reverse declaration order with the F# record hash step. The
        /// comparer argument is passed to each field hash, but Equals(object, IEqualityComparer)
        /// ignores it, which keeps equal values giving equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            // The fields are mixed from last to first. Each step adds the constant, the field's
            // hash and shifted copies of the running value. Changing the order changes the hash
            // numbers produced but not which instances count as equal.
            int hash = 0;
            // On this first step the running value is 0, so both shift terms are 0 and the result
            // is the constant plus the hash of the hold-price margin.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.holdPriceMarginValue) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.marketOrderMarginValue) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.ttbValue) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.ttsValue) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Passing GenericEqualityComparer gives the same result as calling GetHashCode with that
        /// comparer, so dictionaries and F# structural hashing agree for this type.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A null obj, or an object of any other type, gives false. Otherwise the comparison is the
        /// same field-by-field check as the typed Equals.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            KaigaiKabuDisclaimerInfo other = obj as KaigaiKabuDisclaimerInfo;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Decimal == compares numeric value, so 1.0m and 1.00m count as equal. The hash has to
        /// treat them the same way.
        /// </summary>
        public bool Equals(KaigaiKabuDisclaimerInfo obj)
        {
            return obj != null
                && this.ttsValue == obj.ttsValue
                && this.ttbValue == obj.ttbValue
                && this.marketOrderMarginValue == obj.marketOrderMarginValue
                && this.holdPriceMarginValue == obj.holdPriceMarginValue;
        }

        /// <summary>
        /// Same result as Equals(object, IEqualityComparer): false for null or another type,
        /// otherwise the four-field value comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            KaigaiKabuDisclaimerInfo other = obj as KaigaiKabuDisclaimerInfo;
            if (other != null)
            {
                return this.Equals(other);
            }
            return false;
        }
    }

    // 海外株式取引用
    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class KaigaiKabuDisclaimerVM : ViewModelBase
    {
        /// <summary>
        /// Set once by the constructor and returned as-is by Info. The view model never changes it
        /// afterwards.
        /// </summary>
        internal KaigaiKabuDisclaimerInfo info;
        internal ICommand _closeCmd;
        internal int initState;

        /// <summary>
        /// Shows the rates and margin rates of info; closing posts the overlay's close message.
        /// </summary>
        public KaigaiKabuDisclaimerVM(KaigaiKabuDisclaimerInfo info)
        {
            this.info = info;
            // The poster is created with this view model, so messages reach the view bound to this
            // instance. It is handed to the close handler and is not called directly here.
            FSharpFunc<ViewMessage, Unit> postVMsg = new Trading.Orders.OrderParserCache.DisclaimerMessagePoster(this);
            // The command is built once, and CloseCmd returns this same instance on every read.
            this._closeCmd = VmUtil.toEverCmd(new Trading.Orders.OrderParserCache.CloseOverwrapHandler(postVMsg));
            // Set last. Until this line runs, Info and CloseCmd throw through FailInit.
            this.initState = 1;
        }

        public KaigaiKabuDisclaimerInfo Info
        {
            get
            {
                // FailInit throws, so no value is returned while initState is still 0.
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.info;
            }
        }

        public ICommand CloseCmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._closeCmd;
            }
        }
    }

    #endregion

    #region ログイン

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class LoginVM : ViewModelBase
    {
        /// <summary>
        /// Each bindable value is stored as a pair produced by ToProp. The FSharpRef holds the
        /// current value that the getters and validateCanLogin read. The paired function is what
        /// the public setters and setByAutoLog call to change that value.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setId;
        internal FSharpRef<string> _id;
        internal Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit> _setPass;
        internal FSharpRef<string> _pass;
        internal FSharpFunc<bool, Unit> _setSaveId;
        internal FSharpRef<bool> _saveId;
        internal FSharpFunc<bool, Unit> _setSaveIdEnable;
        internal FSharpRef<bool> _saveIdEnable;
        internal FSharpFunc<bool, Unit> _setSavePass;
        internal FSharpRef<bool> _savePass;
        internal FSharpFunc<bool, Unit> _setSavePassEnable;
        internal FSharpRef<bool> _savePassEnable;
        /// <summary>
        /// Visibility of the two API pickers. Each starts true only when its JSON file yielded at
        /// least one entry, and no other code shown here changes it.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> _seleApiVisSub;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _seleSharedAspApiVisSub;
        internal AppsFlyerVM _AppsFlyerVM;
        internal FSharpFunc<bool, Unit> _setAutoLogin;
        internal FSharpRef<bool> _autoLogin;
        /// <summary>
        /// True while a login is running. validateCanLogin reads its Value, and the close-popup
        /// command's check depends on it. Each change of this value is subscribed to in the
        /// constructor.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> _tryingLoginSub;

        // ビジネスロジックで使うもの
        internal ISettingMgr setMgr;
        /// <summary>
        /// Stored from the constructor arguments along with setMgr. setMgr supplies the saved
        /// GlobalSetting and UserSetting that the constructor and FistTimeLoginAfterVSChange read.
        /// </summary>
        internal ILoginMgr loginMgr;

        // VM
        internal OPTBtnVM _seleApiPickBtn;
        /// <summary>
        /// Like _seleApiPickBtn, this holds either a working picker or a placeholder button with an
        /// empty label, depending on whether its file had entries.
        /// </summary>
        internal OPTBtnVM _seleShareAspApiPickBtn;
        internal OPTBtnVM _loginBtnVM;
        internal ICommand _reminderCmd;
        internal ICommand _page1Cmd;
        internal ICommand _page2Cmd;
        internal ICommand _page3Cmd;
        internal ICommand _page4Cmd;
        internal ICommand _closePopupCmd;

        /// <summary>
        /// Stored from the constructor argument as given.
        /// </summary>
        internal bool asPopup;
        /// <summary>
        /// A mutable self reference. It is created empty and filled on the next line of the
        /// constructor, and transferURL reads it through CheckThis.
        /// </summary>
        internal FSharpRef<LoginVM> _this;
        /// <summary>
        /// Stays 0 until the end of the constructor. Calls that go through the guarded properties
        /// before then throw.
        /// </summary>
        internal int initState;

        /// <summary>
        /// Defaults to an identity function set in the constructor. OnCloseF replaces it.
        /// </summary>
        internal FSharpFunc<Unit, Unit> onCloseF;

        /// <summary>
        /// The login screen's model: fields start from the saved GlobalSetting (ID and password
        /// only when saved), the login button runs doLogin, and the API pickers rewrite their
        /// apiurl files when changed.
        /// </summary>
        public LoginVM(ILoginMgr loginMgr, ISettingMgr setMgr, bool asPopup)
        {
            // The ref is filled at once, so it already points at this instance by the time any
            // later helper or transferURL reads it.
            this._this = new FSharpRef<LoginVM>(null);
            this._this.contents = this;
            this.loginMgr = loginMgr;
            this.setMgr = setMgr;
            this.asPopup = asPopup;
            // Read once, so every initial value below comes from the same settings object.
            GlobalSetting gs = setMgr.GlobalSetting;
            var toPropF = new Trading.Orders.LoginFlowHelpers.ToPropFactory(this);
            // A None option is null, which gives an empty ID. For example, a saved account of
            // "12345" starts Id as "12345" with SaveId true, while no saved account gives "" with
            // SaveId false.
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> id = this.ToProp<string>(gs.accNoOpt != null ? gs.accNoOpt.Value : "").Invoke("Id");
            this._id = id.Item1; this._setId = id.Item2;
            // The password follows the same rule as the ID: the saved value when present,
            // otherwise "".
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> pass = this.ToProp<string>(gs.passOpt != null ? gs.passOpt.Value : "").Invoke("Pass");
            this._pass = pass.Item1; this._setPass = pass.Item2;
            // SaveId starts true exactly when an ID was saved, and SavePass when a password was
            // saved. setByAutoLog may override both just below.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> saveId = this.ToProp<bool>(gs.accNoOpt != null).Invoke("SaveId");
            this._saveId = saveId.Item1; this._setSaveId = saveId.Item2;
            // Both locks start open. setByAutoLog at the end of this block closes them when
            // auto-login is saved as on.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> saveIdEnable = this.ToProp<bool>(true).Invoke("SaveIdEnable");
            this._saveIdEnable = saveIdEnable.Item1; this._setSaveIdEnable = saveIdEnable.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> savePass = this.ToProp<bool>(gs.passOpt != null).Invoke("SavePass");
            this._savePass = savePass.Item1; this._setSavePass = savePass.Item2;
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> savePassEnable = this.ToProp<bool>(true).Invoke("SavePassEnable");
            this._savePassEnable = savePassEnable.Item1; this._setSavePassEnable = savePassEnable.Item2;
            // Unlike the other properties, AutoLogin is built through ToPropFactory with an
            // AutoLogSetter bound to this instance, so its setter follows a separate path from the
            // plain ToProp ones.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> autoLogin = toPropF.Invoke(gs.autoLogin, new Trading.Orders.LoginFlowHelpers.AutoLogSetter { @this = this }).Invoke("AutoLogin");
            this._autoLogin = autoLogin.Item1; this._setAutoLogin = autoLogin.Item2;
            // Called explicitly with the saved value so the save options match it from the start.
            // With autoLogin saved as true, SaveId and SavePass become true and both Enable flags
            // become false, even if no ID or password was saved.
            this.setByAutoLog(gs.autoLogin);
            this._AppsFlyerVM = new AppsFlyerVM();
            // Starts false, which means no login is running. This lets the first validateCanLogin
            // enable the button when the ID and password are filled.
            this._tryingLoginSub = new CommonUtil.Subject<bool>(false);
            this.onCloseF = new Trading.Orders.LoginFlowHelpers.UnitIdentity();

            // API pickers: one entry per key of the file, the one marked "true" picked first.
            Storage.IStorageMgr storageMgr = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
            // readJsonMap2 yields key/value pairs. An empty result hides this picker and puts a
            // placeholder button in its place.
            FSharpList<Tuple<string, string>> apis = ListModule.OfArray(Environment.readJsonMap2.Invoke("apiurl.json"));
            this._seleApiVisSub = new CommonUtil.Subject<bool>(!apis.IsEmpty);
            // The placeholder has an empty label and an identity action, so pressing it does
            // nothing shown here.
            if (apis.IsEmpty)
                this._seleApiPickBtn = new OPTBtnVM(new CommonUtil.Subject<string>(""), new Trading.Orders.LoginFlowHelpers.UnitIdentity());
            else
            {
                // The picker starts on the first pair whose value is exactly "true", compared
                // case-sensitively. A None result is null and falls back to index 0. For example,
                // [("a","false"), ("b","true")] starts on index 1, and a file with no "true"
                // starts on index 0.
                var api = new OptionButtonFactory<string>(apis, new Trading.Orders.LoginFlowHelpers.StringIdentity(), ListModule.TryFindIndex<Tuple<string, string>>(FuncConvert.FromFunc<Tuple<string, string>, bool>(kv => string.Equals(kv.Item2, "true")), apis) is FSharpOption<int> i && i != null ? i.Value : 0, null)
                    .Invoke(new Trading.Orders.LoginFlowHelpers.PickSetToVMSelect(new Trading.Orders.LoginFlowHelpers.PostLoginMessage(this)));
                // Item1 is the button that SeleApiPickBtn returns. Item2 is the stream of picks
                // subscribed on the next line.
                this._seleApiPickBtn = api.Item1;
                // The factory lambda ignores its argument and gives back a SaveApiUrlJson bound to
                // storageMgr, which then handles each pick.
                new Trading.Orders.LoginFlowHelpers.SubscribeApiPick(api.Item2).Invoke(new Trading.Orders.LoginFlowHelpers.CreateTupleHandler().Invoke(
                    FuncConvert.FromFunc<object, FSharpFunc<Tuple<string, string>, Unit>>(_ => new Trading.Orders.LoginFlowHelpers.SaveApiUrlJson(storageMgr))));
            }
            // This repeats the block above for the shared ASP file, but with its own helper types
            // (the Copy and Alt variants), so a change to one picker's handling must be made in
            // both places.
            FSharpList<Tuple<string, string>> aspApis = ListModule.OfArray(Environment.readJsonMap2.Invoke("apiurl_sharedASP.json"));
            this._seleSharedAspApiVisSub = new CommonUtil.Subject<bool>(!aspApis.IsEmpty);
            if (aspApis.IsEmpty)
                this._seleShareAspApiPickBtn = new OPTBtnVM(new CommonUtil.Subject<string>(""), new Trading.Orders.LoginFlowHelpers.UnitIdentity());
            else
            {
                var asp = new OptionButtonFactory<string>(aspApis, new Trading.Orders.LoginFlowHelpers.StringIdentityCopy(), ListModule.TryFindIndex<Tuple<string, string>>(FuncConvert.FromFunc<Tuple<string, string>, bool>(kv => string.Equals(kv.Item2, "true")), aspApis) is FSharpOption<int> j && j != null ? j.Value : 0, null)
                    .Invoke(new Trading.Orders.LoginFlowHelpers.PickSetToVMSelectCopy(new Trading.Orders.LoginFlowHelpers.PostLoginVMessage(this)));
                this._seleShareAspApiPickBtn = asp.Item1;
                new Trading.Orders.LoginFlowHelpers.SubscribeShareAspApiPick(asp.Item2).Invoke(new Trading.Orders.LoginFlowHelpers.CreateTupleHandlerAlt().Invoke(
                    FuncConvert.FromFunc<object, FSharpFunc<Tuple<string, string>, Unit>>(_ => new Trading.Orders.LoginFlowHelpers.SaveSharedAspApiJson(storageMgr))));
            }

            // The button label is fixed. doLogin returns a delayed workflow, so nothing of the
            // login runs here, and the button holds that one workflow value.
            this._loginBtnVM = new OPTBtnVM(new CommonUtil.Subject<string>("ログイン"), this.doLogin());
            // Each change of the login button's enabled state goes to a logging handler and does
            // not affect the login itself.
            new Trading.Orders.LoginFlowHelpers.SubscribeEnableSub(this._loginBtnVM.EnableSub).Invoke(new Trading.Orders.LoginFlowHelpers.CreateBoolHandler().Invoke(
                FuncConvert.FromFunc<object, FSharpFunc<bool, Unit>>(_ => new Trading.Orders.LoginFlowHelpers.LogEnableSubChanged())));
            // toCmd returns a command and a second function. Only the command is kept for the
            // reminder and page links, and each runs one of the doReminder or doPageN methods on
            // this instance.
            this._reminderCmd = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.AlwaysTrue(), new Trading.Orders.LoginFlowHelpers.RunReminder { @this = this }).Item1;
            this._page1Cmd = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.AlwaysTrueObject(), new Trading.Orders.LoginFlowHelpers.RunPage1 { @this = this }).Item1;
            this._page2Cmd = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.AlwaysTrueSecond(), new Trading.Orders.LoginFlowHelpers.RunPage2 { @this = this }).Item1;
            this._page3Cmd = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.AlwaysTrueThird(), new Trading.Orders.LoginFlowHelpers.RunPage3 { @this = this }).Item1;
            this._page4Cmd = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.AlwaysTrueFourth(), new Trading.Orders.LoginFlowHelpers.RunPage4 { @this = this }).Item1;
            // The close command can run only while no login is in progress. Its second function is
            // kept so the check can be run again when that state changes.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> closePopup = VmUtil.toCmd(new Trading.Orders.LoginFlowHelpers.IsNotTryingLogin { @this = this }, new Trading.Orders.LoginFlowHelpers.ClosePopupOnLogin { @this = this });
            this._closePopupCmd = closePopup.Item1;
            // A login starting or ending re-checks the login button and the close command.
            new Trading.Orders.LoginFlowHelpers.SubscribeChanged(this._tryingLoginSub).Invoke(new Trading.Orders.LoginFlowHelpers.CreateBoolHandlerAlt().Invoke(
                FuncConvert.FromFunc<object, FSharpFunc<bool, Unit>>(_ => new Trading.Orders.LoginFlowHelpers.ValidateThenClosePopup { @this = this, _closePopupCmdCanE = closePopup.Item2 })));
            // Every PropertyChanged raised by this instance is passed to
            // ValidateOnPropertyChanged. The handler is attached only after all initial values are
            // set, so it does not see those initial assignments.
            var onChanged = new Trading.Orders.LoginFlowHelpers.ValidateOnPropertyChanged { @this = this };
            ((System.ComponentModel.INotifyPropertyChanged)this).PropertyChanged += (s, e) => onChanged.Invoke(e);
            // Set before the first validation. validateCanLogin reads fields directly, so it does
            // not depend on this order, but the public properties would still throw before this
            // line.
            this.initState = 1;
            // Needed once here because the subscriptions above only react to later changes. A
            // saved ID and password start the button enabled, and an empty ID or password starts
            // it disabled.
            this.validateCanLogin();
        }
        /// <summary>
        /// Write-only. It stores the callback to run when the screen closes and, like every member
        /// here, fails before initialisation.
        /// </summary>
        public FSharpFunc<Unit, Unit> OnCloseF { set { if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit(); this.onCloseF = value; } }

        /// <summary>
        /// Reads come straight from the ref, and writes go through the ToProp setter so the
        /// property-change path runs.
        /// </summary>
        public string Id
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._id.contents;
            }
            set
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                this._setId.Invoke(value);
            }
        }

        public string Pass
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._pass.contents;
            }
            set
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                this._setPass.Invoke(value);
            }
        }

        public bool SaveId
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._saveId.contents;
            }
            set
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                this._setSaveId.Invoke(value);
            }
        }

        public bool SavePass
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._savePass.contents;
            }
            set
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                this._setSavePass.Invoke(value);
            }
        }

        /// <summary>
        /// Has no public setter. The value changes only through setByAutoLog, which locks it while
        /// auto-login is on.
        /// </summary>
        public bool SaveIdEnable
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._saveIdEnable.contents;
            }
        }

        public bool SavePassEnable
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._savePassEnable.contents;
            }
        }

        /// <summary>
        /// Writing goes through the setter built with AutoLogSetter, not a plain ToProp setter.
        /// </summary>
        public bool AutoLogin
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._autoLogin.contents;
            }
            set
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                this._setAutoLogin.Invoke(value);
            }
        }

        public OPTBtnVM LoginBtnVM
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._loginBtnVM;
            }
        }

        public ICommand ReminderCmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._reminderCmd;
            }
        }

        public ICommand Page1Cmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._page1Cmd;
            }
        }

        public ICommand Page2Cmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._page2Cmd;
            }
        }

        public ICommand Page3Cmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._page3Cmd;
            }
        }

        public ICommand Page4Cmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._page4Cmd;
            }
        }

        public ICommand ClosePopupCmd
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._closePopupCmd;
            }
        }

        public string Version
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                // Reads the application-wide version, not per-instance state.
                return Environment.appVersion;
            }
        }

        /// <summary>
        /// Returns the placeholder button when apiurl.json gave no entries. SeleApiVisSub is false
        /// in that case.
        /// </summary>
        public OPTBtnVM SeleApiPickBtn
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._seleApiPickBtn;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> SeleApiVisSub
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._seleApiVisSub;
            }
        }

        public OPTBtnVM SeleSharedAspApiPickBtn
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._seleShareAspApiPickBtn;
            }
        }

        public MELSALIN.Common.CommonUtil.Subject<bool> SeleSharedAspApiVisSub
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._seleSharedAspApiVisSub;
            }
        }

        public AppsFlyerVM AppsFlyerVM
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._AppsFlyerVM;
            }
        }

        /// <summary>
        /// Applies the auto-login state to the save options. Turning auto-login on forces both
        /// "save ID" and "save password" to true and locks them, because auto-login needs both
        /// stored values. Turning it off only unlocks the options and leaves their current values
        /// alone, so the user's earlier choice survives.
        /// </summary>
        internal void setByAutoLog(bool b)
        {
            // b＝trueは ログインIDと暗証番号を保存を、これ以上トリガーさせない
            if (b == true)
            {
                // The values are set before the matching Enable flags are cleared, so each option
                // is already true when it becomes locked.
                this._setSaveId.Invoke(true);
                this._setSaveIdEnable.Invoke(false);
                this._setSavePass.Invoke(true);
                this._setSavePassEnable.Invoke(false);
            }
            else
            {
                // For example, turning auto-login on and then off leaves SaveId and SavePass true,
                // as the on path forced them, until the user changes them.
                this._setSaveIdEnable.Invoke(true);
                this._setSavePassEnable.Invoke(true);
            }
        }

        /// <summary>
        /// Runs once after a version change. The fstTLoginAfterVSChange flag makes a second call
        /// return straight away, so this must stay idempotent. The first update sets the default
        /// margin term. The second update marks the step as done. If that order were reversed and
        /// the first write failed, the default would never be applied again.
        /// </summary>
        internal void FistTimeLoginAfterVSChange()
        {
            // The flag is read from the current UserSetting on each call. When it is true, no
            // setting is written.
            if (this.setMgr.UserSetting.fstTLoginAfterVSChange)
            {
                return; // 通過ずみ
            }

            // デフォルトは一般信用取引とする
            this.setMgr.UpdUserSetting(ListModule.OfArray(new string[] { "DefMarginTradeT" }),
                                    new UserSetting(this.setMgr.UserSetting.pollingInterval,
                                                    this.setMgr.UserSetting.quickMenu,
                                                    this.setMgr.UserSetting.tradePassOpt,
                                                    this.setMgr.UserSetting.passSaveMode,
                                                    this.setMgr.UserSetting.omitConfirm,
                                                    this.setMgr.UserSetting.genAccT,
                                                    this.setMgr.UserSetting.sinyouAccT,
                                                    this.setMgr.UserSetting.seidoIppan,
                                                    this.setMgr.UserSetting.delivTOpt,
                                                    this.setMgr.UserSetting.closePosT,
                                                    this.setMgr.UserSetting.symbolListSyncOpt,
                                                    this.setMgr.UserSetting.closePosTFX,
                                                    this.setMgr.UserSetting.closePosTCFD,
                                                    this.setMgr.UserSetting.slippageFX,
                                                    this.setMgr.UserSetting.slippageCFD,
                                                    BaseDef.MarginTerm.IppanShinyou11,  // 一般信用取引
                                                    this.setMgr.UserSetting.fstTLoginAfterVSChange,
                                                    this.setMgr.UserSetting.aFFirstSendNyukin,
                                                    this.setMgr.UserSetting.aFFirstSendYakujo
                                                   )
                                    );

            // This second UserSetting is built from setMgr.UserSetting after the first update, so
            // it keeps the default margin term written just before. Each update names only the one
            // key it changes in its list.
            this.setMgr.UpdUserSetting(ListModule.OfArray(new string[] { "fstTLoginAfterVSChange" }),
                                        new UserSetting(this.setMgr.UserSetting.pollingInterval,
                                                        this.setMgr.UserSetting.quickMenu,
                                                        this.setMgr.UserSetting.tradePassOpt,
                                                        this.setMgr.UserSetting.passSaveMode,
                                                        this.setMgr.UserSetting.omitConfirm,
                                                        this.setMgr.UserSetting.genAccT,
                                                        this.setMgr.UserSetting.sinyouAccT,
                                                        this.setMgr.UserSetting.seidoIppan,
                                                        this.setMgr.UserSetting.delivTOpt,
                                                        this.setMgr.UserSetting.closePosT,
                                                        this.setMgr.UserSetting.symbolListSyncOpt,
                                                        this.setMgr.UserSetting.closePosTFX,
                                                        this.setMgr.UserSetting.closePosTCFD,
                                                        this.setMgr.UserSetting.slippageFX,
                                                        this.setMgr.UserSetting.slippageCFD,
                                                        this.setMgr.UserSetting.defMarginTradeT,
                                                        true, // 通過済み
                                                        this.setMgr.UserSetting.aFFirstSendNyukin,
                                                        this.setMgr.UserSetting.aFFirstSendYakujo
                                                       )
                                        );
            return;
        }

        /// <summary>
        /// Delay makes the LoginAsyncWorkflow body run each time the returned workflow is started,
        /// not when doLogin is called. This lets the single value built for the login button be run
        /// more than once.
        /// </summary>
        internal FSharpAsync<Unit> doLogin()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Trading.Orders.LoginFlowHelpers.LoginAsyncWorkflow(this));
        }

        /// <summary>
        /// Enables the login button only when no login is in progress and both ID and password are
        /// non-empty. A null ID or password is not equal to "", so it counts as non-empty here.
        /// This method has to be called again after any of those three inputs changes.
        /// </summary>
        internal void validateCanLogin()
        {
            // 存在するが活性化可能かどうか判定
            this._loginBtnVM.Enable = !this._tryingLoginSub.Value &&
                                        !string.Equals(this._id.contents, "") &&
                                        !string.Equals(this._pass.contents, "");

        }

        /// <summary>
        /// Never opens the browser directly. It posts a confirm message to the view, and the page
        /// with the given id is opened only if the user answers yes. Declining, or a failure, is
        /// routed to IgnoreException. CheckThis on _this guards against use before that self
        /// reference is filled in.
        /// </summary>
        internal void transferURL(string id)
        {
            // The two button labels and the question are shown by the view. OpenWebsite is bound
            // to the page id, and IgnoreException is the second handler.
            GlobalDef.postVMsg<LoginVM, ViewMessage>(LanguagePrimitives.IntrinsicFunctions.CheckThis<LoginVM>(this._this.contents),
                                ViewMessage.NewVMConfirm("ブラウザを開きますか？",
                                                "はい",
                                                "いいえ",
                                                new Trading.Orders.LoginFlowHelpers.OpenWebsite(id),
                                                new Trading.Orders.LoginFlowHelpers.IgnoreException()
                 ));
            return;
        }

        /// <summary>
        /// The page ids passed to transferURL here and below are fixed per command; changing one
        /// changes which help page the link opens.
        /// </summary>
        internal void doReminder()
        {
            transferURL("WS0002");
            return;
        }

        /// <summary>
        /// The command number does not follow the id number: Page1 opens WS0001, Page2 opens
        /// WS0004, Page3 opens WS0003 and Page4 opens WS0005.
        /// </summary>
        internal void doPage1()
        {
            transferURL("WS0001");
            return;
        }

        internal void doPage2()
        {
            transferURL("WS0004");
            return;
        }

        internal void doPage3()
        {
            transferURL("WS0003");
            return;
        }

        internal void doPage4()
        {
            transferURL("WS0005");
            return;
        }
    }
    #endregion

    #region コンプライアンス

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ComplianceVM : ViewModelBase
    {        
        /// <summary>
        /// Fixed at construction. Every request from doRequest sends these same two values.
        /// </summary>
        internal String symbol;
        internal MELSALIN.Model.BaseDef.ExchangeCode exchange;

        /// <summary>
        /// These collection instances are kept for the lifetime of the view model, so bindings to
        /// Warnings and Errors keep pointing at the same objects across requests.
        /// </summary>
        internal Items.ObservableItems<KVOwner> _warnings;
        internal Items.ObservableItems<KVOwner> _errors;        
        /// <summary>
        /// Built once in the constructor and reused for every reply.
        /// </summary>
        internal JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[]>> complsParser;
        internal int initState;

        /// <summary>
        /// Compliance rows of one symbol: the warning list first, then "ErrorList"
        /// (ParseErrorListStep), each row flagged by the list it came from.
        /// </summary>
        public ComplianceVM(string symbol, MELSALIN.Model.BaseDef.ExchangeCode exchange)
        {
            this.symbol = symbol;
            this.exchange = exchange;
            _warnings = new Items.ObservableItems<KVOwner>();
            _errors = new Items.ObservableItems<KVOwner>();
            // complParser is called here before initState is set. This works because it reads no
            // guarded member. Warning rows are parsed with the flag false.
            complsParser = JsonParseUtil.jparser.Bind<KVOwner[], Tuple<KVOwner[], KVOwner[]>>(
                JsonParseUtil.parseAt<KVOwner[]>("WarningList", JsonParseUtil.arrayAs<KVOwner>(complParser<bool>(false))),
                new Trading.Orders.ComplianceParsers.ParseErrorListStep { @this = this });
            initState = 1;
        }

        /// <summary>
        /// Throws before initialisation. After that, each activation sends a new request.
        /// </summary>
        public override void OnActivate()
        {
            if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

            this.doRequest();
        }

        public Items.ObservableItems<KVOwner> Warnings
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._warnings;
            }
        }

        public Items.ObservableItems<KVOwner> Errors
        {
            get
            {
                if (this.initState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();

                return this._errors;
            }
        }

        /// <summary>
        /// Builds the parser for one warning or error row. It reads "ExchangeName" as text, then
        /// hands it to the row parser. isError tells the row which list it belongs to.
        /// </summary>
        internal JsonParseUtil.JsonParser<KVOwner> complParser<T>(T isError)
        {
            // The text under "ExchangeName" is read first, and SideRowParser receives it along
            // with isError to build the row.
            return JsonParseUtil.jparser.Bind<string, KVOwner>(JsonParseUtil.atAs<string>("ExchangeName", new Trading.Orders.ComplianceParsers.JTokenText()),
                                                                new Trading.Orders.ComplianceParsers.SideRowParser<T>(isError));
        }

        /// <summary>
        /// Sends a one-shot request for this symbol's compliance rows and fills Warnings and Errors
        /// from the parsed pair. For example, symbol "7203" on an exchange whose code is 1 gives
        /// "Symbol=7203&amp;Exchange=1". The exchange is sent as its numeric enum value, so
        /// renumbering ExchangeCode changes the request.
        /// </summary>
        internal void doRequest()
        {
            // A curried formatter that takes the symbol string first and the exchange number
            // second.
            FSharpFunc<string, FSharpFunc<int, string>> formatFunc = PrintfModule.PrintFormatToStringThen<FSharpFunc<System.String, FSharpFunc<int, System.String>>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, string>>, Microsoft.FSharp.Core.Unit, string, string, Tuple<string, int>>("Symbol=%s&Exchange=%d"));            
            // InvokeFast passes both arguments in one call. The cast sends the enum's numeric
            // value, not its name.
            string content = FSharpFunc<string, int>.InvokeFast<string>(new Trading.Orders.ComplianceParsers.CurriedIntFormatter(formatFunc), this.symbol, (int)this.exchange);

            // On a parsed reply, ApplyComplianceLists receives the warning and error arrays for
            // this instance. The reply is parsed with the complsParser built in the constructor.
            FSharpAsync<Unit> usecase = RestUtil.reqOnceBase<Tuple<KVOwner[], KVOwner[]>>("SymbolCompliance",
                                            content,
                                            complsParser,
                                             new Trading.Orders.ComplianceParsers.ApplyComplianceLists(this),
                                             new Trading.Orders.ComplianceParsers.UnitIdentity(),
                                             false
                                             );
            // Starts the request on the calling thread and does not wait for the reply. OnActivate
            // calls this every time, so each activation sends a new request.
            FSharpAsync.StartImmediate(usecase, null);
        }
    }

    #endregion
}
