/*
 * Defines the view model for a web page screen, the view models for chart indicator settings, and
 * the immutable request record the web screen publishes. On each activation WebViewVM first
 * updates its account visibility subject. It then raises OnRequest with a WebReqParam whose URL
 * and content are empty and whose cookies are null. After that it builds an HttpClient from the
 * resolved handler factory and starts a delayed async computation carrying the URL, body, client
 * and captured synchronization context. ChartIndSettingVM builds one ChPrmVM array per indicator
 * up front and reacts to its selection subject; each ChPrmVM snaps values to its step and range
 * and brackets internal updates with a setting flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using System.Net;
using System.Net.Http;
using Trading.Chart.Proto;
using Trading.Orders;
using MELSALIN.Model.Core;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using IWebViewParam = MELSALIN.Common.CommonUtil.IWebViewParam;
using IHttpClientHandlerFactory = MELSALIN.Model.Services.IHttpClientHandlerFactory;
using ILoginMgr = MELSALIN.Model.CommonServices.ILoginMgr;

namespace MELSALIN.Model
{
    /// <summary>
    /// Immutable value carried by WebViewVM.OnRequest; all seven fields are set once in the
    /// constructor and only read afterwards.
    /// </summary>
    [Serializable]
    public sealed class WebReqParam : IEquatable<WebReqParam>, IStructuralEquatable
    {
        internal bool authentedFlag;
        internal bool redirectFlag;
        internal string urlValue;
        internal string contentValue;
        internal string userAgentValue;
        /// <summary>
        /// Passed from the web parameter object in req, so subscribers get the same subject
        /// WebViewVM.TitleSub returns.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<string> titleSubject;
        /// <summary>
        /// Null in the request param that req raises; the HTTP call itself uses a separate
        /// container created in req.
        /// </summary>
        internal CookieContainer cookieContainer;
        public bool Authented
        {
            get
            {
                return this.authentedFlag;
            }
        }
        public bool IsRedirect
        {
            get
            {
                return this.redirectFlag;
            }
        }
        public string URL
        {
            get
            {
                return this.urlValue;
            }
        }
        public string Content
        {
            get
            {
                return this.contentValue;
            }
        }
        public string UserAgent
        {
            get
            {
                return this.userAgentValue;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<string> TitleSub
        {
            get
            {
                return this.titleSubject;
            }
        }
        public CookieContainer Cookies
        {
            get
            {
                return this.cookieContainer;
            }
        }
        public WebReqParam(bool authented, bool isRedirect, string uRL, string content, string userAgent, MELSALIN.Common.CommonUtil.Subject<string> titleSub, CookieContainer cookies)
        {
            this.authentedFlag = authented;
            this.redirectFlag = isRedirect;
            this.urlValue = uRL;
            this.contentValue = content;
            this.userAgentValue = userAgent;
            this.titleSubject = titleSub;
            this.cookieContainer = cookies;
        }
        /// <summary>
        /// Formats with the F# "%+A" structured printer, so every field, including the subject and
        /// cookies, appears in the text.
        /// </summary>
        public override string ToString()
        {
            PrintfFormat<FSharpFunc<WebReqParam, string>, Unit, string, string> format = new PrintfFormat<FSharpFunc<WebReqParam, string>, Unit, string, string, WebReqParam>("%+A");
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WebReqParam, string>>(format).Invoke(this);
        }
        /// <summary>
        /// Equal instances must hash alike, so the helper has to combine only fields that Equals
        /// compares.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return WebViewHelpers.GetRequestHashCode(comp, this, null);
        }
        /// <summary>
        /// Uses F#'s generic comparer, the same default the comparer-less Equals path relies on.
        /// </summary>
        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false for null or for any object that is not a WebReqParam.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            WebReqParam other = obj as WebReqParam;
            if (other == null)
                return false;
            // Strings compare ordinally and null-safely through static string.Equals; the subject
            // and cookie container go through F# generic equality, which for types without
            // structural equality falls back to their own Equals.
            return this.authentedFlag == other.authentedFlag
                && this.redirectFlag == other.redirectFlag
                && string.Equals(this.urlValue, other.urlValue)
                && string.Equals(this.contentValue, other.contentValue)
                && string.Equals(this.userAgentValue, other.userAgentValue)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MELSALIN.Common.CommonUtil.Subject<string>>(comp, this.titleSubject, other.titleSubject)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<CookieContainer>(comp, this.cookieContainer, other.cookieContainer);
        }
        /// <summary>
        /// Same field-by-field test as the comparer overload, but uses F#'s ER generic equality
        /// instead of a supplied comparer.
        /// </summary>
        public bool Equals(WebReqParam obj)
        {
            if (obj == null)
                return false;
            return this.authentedFlag == obj.authentedFlag
                && this.redirectFlag == obj.redirectFlag
                && string.Equals(this.urlValue, obj.urlValue)
                && string.Equals(this.contentValue, obj.contentValue)
                && string.Equals(this.userAgentValue, obj.userAgentValue)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MELSALIN.Common.CommonUtil.Subject<string>>(this.titleSubject, obj.titleSubject)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<CookieContainer>(this.cookieContainer, obj.cookieContainer);
        }
        /// <summary>
        /// Routes through the typed Equals, so the two overloads cannot drift apart.
        /// </summary>
        public override bool Equals(object obj)
        {
            WebReqParam other = obj as WebReqParam;
            if (other != null)
                return this.Equals(other);
            return false;
        }
    }
    /// <summary>
    /// Login-required screen that builds and starts a web request each time it is activated.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class WebViewVM : ViewModelBase, IDisposable
    {
        internal IWebViewParam wvParam;
        internal FSharpFunc<Unit, Unit> disposeAction;
        internal ILoginMgr _loginMgr;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpEvent<WebReqParam> _onRequest;
        internal bool _isLoaded;
        /// <summary>
        /// Starts false and changes only when setOpenAcVis runs with Environment.useAcPrdType set.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> _openAcVis;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _arrowOpenUrl;
        /// <summary>
        /// Subscription to the login manager's current-user stream, created in the constructor.
        /// </summary>
        internal IDisposable disposable;
        /// <summary>
        /// Resolves the login manager from the service locator, so that service must be registered
        /// before this view model is built.
        /// </summary>
        public WebViewVM(IWebViewParam wvParam, FSharpOption<FSharpFunc<Unit, Unit>> disposeAction)
        {
            this.wvParam = wvParam;
            // Without a dispose action, disposing does nothing.
            this.disposeAction = disposeAction != null ? disposeAction.Value : new WebViewHelpers.NoOpFunc();
            _loginMgr = (ILoginMgr)MELSALIN.Services.resolveByType(typeof(ILoginMgr));
            postVMsg = new WebViewHelpers.PostMessageHandler(this);
            _onRequest = new FSharpEvent<WebReqParam>();
            _isLoaded = false;
            _openAcVis = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            // Seeded once from the parameter object; later changes to wvParam.ArrowOpenUrl are not
            // read again.
            _arrowOpenUrl = new MELSALIN.Common.CommonUtil.Subject<bool>(wvParam.ArrowOpenUrl);
            FSharpFunc<User, Unit> onUser = new WebViewHelpers.ResetLoadedHandler { @this = this };
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new WebViewHelpers.MainThreadInvoker();
            // Each user change is wrapped in a thunk and handed to MainThreadInvoker, which
            // decides when the ResetLoadedHandler call for that user runs.
            disposable = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<User>(_loginMgr.CurrentUserOb, FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction<Unit>(_ => onUser.Invoke(u)))));
        }
        /// <summary>
        /// Reads wvParam every time instead of caching the subject.
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> TitleSub
        {
            get
            {
                return this.wvParam.TitleSub;
            }
        }
        /// <summary>
        /// Handlers attach to the FSharpEvent's published event; Trigger calls them synchronously,
        /// so they see each request param before the HTTP client exists.
        /// </summary>
        public event FSharpHandler<WebReqParam> OnRequest
        {
            add
            {
                this._onRequest.Publish.AddHandler(value);
            }
            remove
            {
                this._onRequest.Publish.RemoveHandler(value);
            }
        }
        /// <summary>
        /// Order matters: the visibility subject is refreshed before the request starts, and every
        /// activation issues a new request.
        /// </summary>
        public override void OnActivate()
        {
            WebViewVM WebViewVM = this;
            WebViewVM.setOpenAcVis();
            this.req();
        }
        /// <summary>
        /// Always true, whatever the current user state.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }
        public MELSALIN.Common.CommonUtil.Subject<bool> OpenAcVisSub
        {
            get
            {
                return this._openAcVis;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<bool> ArrowOpenUrl
        {
            get
            {
                return this._arrowOpenUrl;
            }
        }
        /// <summary>
        /// Unit is null in F# interop, hence the null argument; only the supplied or no-op action
        /// runs here.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.disposeAction.Invoke(null);
        }
        internal void setOpenAcVis()
        {
            // When useAcPrdType is false the subject keeps its previous value, false on a fresh
            // instance.
            if (Environment.useAcPrdType)
                this._openAcVis.Value = this.wvParam.OpenSakimonoAcVis(!ModelCommonUtil.isShisuuSakimonoKouza(this._loginMgr.CurrentUser));
        }
        internal void req()
        {
            // Not yet authenticated, not a redirect, empty URL and content, no cookies; only the
            // user agent and title subject are real.
            WebReqParam param = new WebReqParam(false, false, "", "", Environment.userAgent, this.wvParam.TitleSub, null);
            // Raised before the request is built, so handlers cannot affect the client configured
            // below.
            this._onRequest.Trigger(param);
            // A fresh container per call, so cookies from an earlier activation are not carried
            // over.
            CookieContainer cookies = new CookieContainer();
            HttpClientHandler hdlr = ((IHttpClientHandlerFactory)MELSALIN.Services.resolveByType(typeof(IHttpClientHandlerFactory))).GetHttpClientHandler();
            hdlr.CookieContainer = cookies;
            // Redirect responses come back as-is rather than being followed by the handler.
            hdlr.AllowAutoRedirect = false;
            HttpClient cli = new HttpClient(hdlr);
            // Adds each (name, value) pair from GetHeaders to the client, in sequence order.
            SeqModule.Iterate<Tuple<string, string>>(new WebViewHelpers.HeaderAdder(cli), this.wvParam.GetHeaders);
            // Environment._requestTimeout is read as milliseconds; for example 30000 gives a 30
            // second timeout.
            cli.Timeout = TimeSpan.FromMilliseconds((double)Environment._requestTimeout);
            // Item1 is the URL and Item2 the request content.
            Tuple<string, string> url = this.wvParam.GetURL;
            string content = url.Item2;
            string url_ = url.Item1;
            // Captured on the calling thread before the async work starts, because Current can
            // differ once the work runs elsewhere.
            SynchronizationContext currentContext = SynchronizationContext.Current;
            FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WebViewHelpers.DelayedRequestAsync(this, param, cli, content, url_, currentContext));
            // FSharpAsync.Start queues the computation on the thread pool with the default
            // cancellation token and returns at once.
            FSharpAsync.Start(computation, null);
        }
        internal void avoidOptimize()
        {
            this.disposable.Dispose();
        }
    }
    /// <summary>
    /// Offers main and sub commands that open a settings popup produced by the factory; the sub
    /// command is meant to be shown only when UseSubInd is true.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ChartSeleIndSettingVM : ViewModelBase
    {
        internal FSharpFunc<bool, ViewModelBase> settingVmFactory;
        internal bool useSubInd;
        internal MELSALIN.Common.CommonUtil.Subject<string> subSSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> mainSSub;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal ICommand _mainCmd;
        internal ICommand _subCmd;
        internal ICommand _closeCmd;
        public ChartSeleIndSettingVM(MELSALIN.Common.CommonUtil.Subject<string> mainSSub, MELSALIN.Common.CommonUtil.Subject<string> subSSub, bool useSubInd, FSharpFunc<bool, ViewModelBase> settingVmFactory)
        {
            this.settingVmFactory = settingVmFactory;
            this.useSubInd = useSubInd;
            this.subSSub = subSSub;
            this.mainSSub = mainSSub;
            this.postVMsg = new global::Trading.Orders.IndicatorDefaults.SeleIndPostMessageHandler(this);
            this._mainCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new global::Trading.Orders.IndicatorDefaults.ShowSettingTrueHandler { @this = this });
            this._subCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new global::Trading.Orders.IndicatorDefaults.ShowSettingFalseHandler { @this = this });
            this._closeCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(new global::Trading.Orders.IndicatorDefaults.CloseOverwrapHandler { @this = this });
        }
        public MELSALIN.Common.CommonUtil.Subject<string> MainSSub
        {
            get
            {
                return this.mainSSub;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<string> SubSSub
        {
            get
            {
                return this.subSSub;
            }
        }
        public ICommand MainCmd
        {
            get
            {
                return this._mainCmd;
            }
        }
        public ICommand SubCmd
        {
            get
            {
                return this._subCmd;
            }
        }
        public bool UseSubInd
        {
            get
            {
                return this.useSubInd;
            }
        }
        public ICommand CloseCmd
        {
            get
            {
                return this._closeCmd;
            }
        }
        /// <summary>
        /// The factory receives asMain, so one factory serves both main and sub settings.
        /// </summary>
        internal void showSetting(bool asMain)
        {
            // The popup message is nested inside the close-overlay message, so the overlay closes
            // from the content before the new popup is shown.
            this.postVMsg.Invoke(ViewMessage.NewVMCloseOverwrapFromContentThen(ViewMessage.NewVMShowAsPopup(this.settingVmFactory.Invoke(asMain))));
        }
    }
    /// <summary>
    /// Editable chart parameter with two subjects: _valSub holds the entered value and _adjustVSub
    /// the value shown and adjusted by the plus and minus commands.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ChPrmVM : ViewModelBase
    {
        internal string prmKey;
        internal ChartUtil.ChPrmInfo pInfo;
        internal string name;
        internal bool _canVToAdjust;
        /// <summary>
        /// True only while doAsSetting runs, letting subscribers tell internal updates from user
        /// edits.
        /// </summary>
        internal bool _settingAdjustV;
        internal MELSALIN.Common.CommonUtil.Subject<double> _adjustVSub;
        internal MELSALIN.Common.CommonUtil.Subject<double> _valSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _valSSub;
        internal ICommand _plusCmd;
        internal ICommand _minusCmd;
        /// <summary>
        /// Starts at the value in use; adjusting the slider's value is off until SetPrmVToVal
        /// turns it on. The shown text follows the adjusted value.
        /// </summary>
        public ChPrmVM(string prmKey, string name, ChartUtil.ChPrmInfo pInfo)
        {
            this.prmKey = prmKey;
            this.name = name;
            this.pInfo = pInfo;
            this._canVToAdjust = false;
            this._settingAdjustV = false;
            this._adjustVSub = new MELSALIN.Common.CommonUtil.Subject<double>(pInfo.currentValue);
            this._valSub = new MELSALIN.Common.CommonUtil.Subject<double>(pInfo.currentValue);
            FSharpFunc<double, string> toS = new IndicatorDefaults.DoubleToStringConverter();
            this._valSSub = new MELSALIN.Common.CommonUtil.Subject<string>(toS.Invoke(pInfo.currentValue));
            // toCmd returns a pair; only the command is kept, and it can always execute.
            this._plusCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new IndicatorDefaults.IncreaseAdjustVCommand { @this = this }).Item1;
            this._minusCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new IndicatorDefaults.DecreaseAdjustVCommand { @this = this }).Item1;
            // Subscriptions on _adjustVSub run in the order they are added, so
            // SettingValChangedHandler sees a new value before the text is refreshed.
            CommonExtensions.AddToObservable(this._valSub.AsObservable(), new IndicatorDefaults.AdjustVChangedHandler { @this = this });
            CommonExtensions.AddToObservable(this._adjustVSub.AsObservable(), new IndicatorDefaults.SettingValChangedHandler { @this = this });
            CommonExtensions.AddToObservable(this._adjustVSub.AsObservable(), FuncConvert.FromAction<double>(v => this._valSSub.Value = toS.Invoke(v)));
        }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<string> ValSSub
        {
            get
            {
                return this._valSSub;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<double> ValSub
        {
            get
            {
                return this._valSub;
            }
        }
        public double AdjustV
        {
            get
            {
                return this._adjustVSub.Value;
            }
        }
        public ChartUtil.ChPrmInfo PrmInfo
        {
            get
            {
                return this.pInfo;
            }
        }
        public string PrmKey
        {
            get
            {
                return this.prmKey;
            }
        }
        public ICommand PlusCmd
        {
            get
            {
                return this._plusCmd;
            }
        }
        public ICommand MinusCmd
        {
            get
            {
                return this._minusCmd;
            }
        }
        public void SetPrmVToVal()
        {
            ChPrmVM ChPrmVM = this;
            ChPrmVM.setPrmVToVal();
        }
        public void SetInitV()
        {
            ChPrmVM ChPrmVM = this;
            ChPrmVM.setInitV();
        }
        /// <summary>
        /// Rounds to the nearest multiple of stepValue, then clamps into [minValue, maxValue];
        /// stepValue must be nonzero.
        /// </summary>
        internal double adjust(double v)
        {
            // Example with step 0.5: v = 3.3 gives 3.3/0.5 = 6.6, rounded to 7, times 0.5 = 3.5.
            // Math.Round rounds midpoints to even, so with step 1, v = 2.5 gives 2, not 3.
            double v_ = this.pInfo.stepValue * Math.Round(v / this.pInfo.stepValue);
            // Raises the result to minValue if it is below it; with min 1, max 10 and step 0.5, v
            // = 12 stays 12 here and is cut to 10 on the next line.
            double v_1 = Trading.Chart.Proto.Common.max<double>().Invoke(this.pInfo.minValue).Invoke(v_);
            return Trading.Chart.Proto.Common.min<double>().Invoke(this.pInfo.maxValue).Invoke(v_1);
        }
        /// <summary>
        /// Runs f with the setting flag raised and returns f's result.
        /// </summary>
        internal T doAsSetting<T>(FSharpFunc<Unit, T> f)
        {
            T Switch_;
            try
            {
                this._settingAdjustV = true;
                Switch_ = f.Invoke(null);
            }
            finally
            {
                // Reset in finally so a throwing f still leaves the flag false.
                this._settingAdjustV = false;
            }
            return Switch_;
        }
        /// <summary>
        /// Wraps the reset action in doAsSetting, so any change it makes is seen as internal.
        /// </summary>
        internal void setPrmVToVal()
        {
            ChPrmVM ChPrmVM = this;
            ChPrmVM.doAsSetting<Unit>(new IndicatorDefaults.ResetAdjustVAction { @this = this });
        }
        /// <summary>
        /// Like setPrmVToVal, but runs the action that restores the default value.
        /// </summary>
        internal void setInitV()
        {
            ChPrmVM ChPrmVM = this;
            ChPrmVM.doAsSetting<Unit>(new IndicatorDefaults.SetAdjustVToDefaultAction { @this = this });
        }
    }
    /// <summary>
    /// Main or sub indicator settings popup: pick an indicator, edit its parameters, save through
    /// setF or reset them.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ChartIndSettingVM : ViewModelBase
    {
        internal bool isMain;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal MELSALIN.Common.CommonUtil.Subject<FSharpOption<string>> _seleIndOptSub;
        /// <summary>
        /// Built once from indPrmsList, so each ChPrmVM lives for the whole popup instead of being
        /// rebuilt per selection.
        /// </summary>
        internal FSharpList<Tuple<string, ChPrmVM[]>> _indPrmVMsList;
        /// <summary>
        /// The parameters currently shown; resetPrmV works on exactly this set.
        /// </summary>
        internal Items.ObservableItems<ChPrmVM> _prms;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _initPrmsVisSub;
        internal ModelCommonUtil.OPTBtnVM _indBtnVM;
        internal ICommand _saveCmd;
        internal ICommand _initPrmsCmd;
        internal ICommand _closeCmd;
        /// <summary>
        /// indPrmsList holds, per indicator key, its parameters; setF receives the selection and
        /// every indicator's parameters when saved.
        /// </summary>
        public ChartIndSettingVM(bool isMain, FSharpOption<string> indKeyOpt, FSharpList<Tuple<string, FSharpList<Tuple<string, ChartUtil.ChPrmInfo>>>> indPrmsList, FSharpFunc<bool, FSharpFunc<FSharpOption<string>, FSharpFunc<FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>>, Unit>>> setF)
        {
            this.isMain = isMain;
            this.postVMsg = new IndicatorDefaults.ChartIndPostHandler(this);
            this._seleIndOptSub = new MELSALIN.Common.CommonUtil.Subject<FSharpOption<string>>(indKeyOpt);
            // Converts each (indicator key, [(parameter key, info)]) entry into a ChPrmVM array,
            // keeping list order.
            this._indPrmVMsList = ListModule.Map(new IndicatorDefaults.PrmVMGroupMapper(), indPrmsList);
            this._prms = new Items.ObservableItems<ChPrmVM>();
            this._initPrmsVisSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            FSharpFunc<FSharpOption<string>, string> nameF = new IndicatorDefaults.IndNameConverter { @this = this };
            // Seeded with the label for the initial key so the picker shows a name before any
            // selection change.
            var nameSub = new MELSALIN.Common.CommonUtil.Subject<string>(nameF.Invoke(indKeyOpt));
            this._indBtnVM = new ModelCommonUtil.OPTBtnVM(nameSub, new IndicatorDefaults.PickIndAction { @this = this });
            // setF is stored in the invoker and called only when Save executes, not on every edit.
            this._saveCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new IndicatorDefaults.IndSetFunctionInvoker { @this = this, setF = setF }).Item1;
            this._initPrmsCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new IndicatorDefaults.SeleIndIterateAction { @this = this }).Item1;
            this._closeCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new IndicatorDefaults.ClosePopupHandler { @this = this }).Item1;
            // The selection drives the listed parameters and the picker's name.
            FSharpFunc<FSharpOption<string>, Unit> onSele = new IndicatorDefaults.SeleIndOptSubHandler { @this = this };
            // Called by hand once because subscribing does not replay the subject's current value
            // to the new handler.
            onSele.Invoke(indKeyOpt);
            CommonExtensions.AddToObservable(this._seleIndOptSub.AsObservable(), onSele);
            CommonExtensions.AddToObservable(this._seleIndOptSub.AsObservable(), FuncConvert.FromAction<FSharpOption<string>>(v => nameSub.Value = nameF.Invoke(v)));
        }
        /// <summary>
        /// Picks the title by isMain alone; the selected indicator has no effect on it.
        /// </summary>
        public string Title
        {
            get
            {
                if (this.isMain)
                    return "メイン";
                return "サブ";
            }
        }
        public ICommand CloseCmd
        {
            get
            {
                return this._closeCmd;
            }
        }
        public ModelCommonUtil.OPTBtnVM IndBtnVM
        {
            get
            {
                return this._indBtnVM;
            }
        }
        public ICommand SaveCmd
        {
            get
            {
                return this._saveCmd;
            }
        }
        public ICommand InitPrmsCmd
        {
            get
            {
                return this._initPrmsCmd;
            }
        }
        public Items.ObservableItems<ChPrmVM> Prms
        {
            get
            {
                return this._prms;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<bool> InitPrmsVisSub
        {
            get
            {
                return this._initPrmsVisSub;
            }
        }
        public void ResetPrmV()
        {
            ChartIndSettingVM ChartIndSettingVM = this;
            ChartIndSettingVM.resetPrmV();
        }
        /// <summary>
        /// None, or a key the finder cannot match, yields an empty array, so callers never get
        /// null.
        /// </summary>
        internal ChPrmVM[] toPrms(FSharpOption<string> iKeyOpt)
        {
            FSharpOption<ChPrmVM[]> prmsOpt = OptionModule.Bind<string, ChPrmVM[]>(new IndicatorDefaults.PrmArrayFinder { @this = this }, iKeyOpt);
            if (prmsOpt != null)
            {
                FSharpOption<ChPrmVM[]> r1 = prmsOpt;
                return r1.Value;
            }
            else
                return new ChPrmVM[0];
        }
        /// <summary>
        /// None gives the fixed "なし" label; a key is turned into a display name by
        /// ChartUtil.toIndName.
        /// </summary>
        internal string toName(FSharpOption<string> indNameOpt)
        {
            if (indNameOpt != null)
            {
                FSharpOption<string> r4 = indNameOpt;
                return ChartUtil.toIndName(r4.Value);
            }
            else
                return "なし";
        }
        internal void resetPrmV()
        {
            // Reads the backing array directly; an empty list makes this a no-op.
            ChPrmVM[] r2 = this._prms._items;
            int i = 0;
            for (; i < r2.Length;)
            {
                // Each call runs inside that parameter's doAsSetting, so its subscribers see the
                // internal-update flag.
                r2[i].SetPrmVToVal();
                i += 1;
            }
        }
        /// <summary>
        /// Offers a fixed "なし" choice paired with None first, followed by one entry per indicator
        /// in construction order.
        /// </summary>
        internal void pickInd()
        {
            FSharpList<Tuple<string, FSharpOption<string>>> tupleList = FSharpList<Tuple<string, FSharpOption<string>>>.Cons(new Tuple<string, FSharpOption<string>>("なし", null), ListModule.Map<Tuple<string, ChPrmVM[]>, Tuple<string, FSharpOption<string>>>(new IndicatorDefaults.IndNameOptionMapper(), this._indPrmVMsList));
            FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new IndicatorDefaults.IndPickAsyncComputation { @this = this, indPairs = tupleList });
            // StartImmediate runs the computation on the calling thread until its first
            // asynchronous wait.
            FSharpAsync.StartImmediate(computation, null);
        }
    }
}
