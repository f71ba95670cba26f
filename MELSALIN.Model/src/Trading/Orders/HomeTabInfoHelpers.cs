/*
 * Provides structural hashing and equality for the four HomeTabInfo cases, plus the small function
 * objects that HomeViewModel uses as command handlers, change listeners and message senders. The
 * hash and the two equality methods switch on the case tag, read the same fields per case, and
 * must stay consistent with each other. The account flows chain together: a Delayed* object defers
 * a Show*Confirm, which builds an async that binds a confirm dialog's bool result to an Open*
 * object, and that object opens a browser page only when the result is true.
 */
using System;
using System.Collections;
using System.Windows.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using MELSALIN.Model;
using MELSALIN.Model.Core;


namespace Trading.Orders
{

internal static partial class HomeTabInfoHelpers
{
    /// <summary>
    /// Mixes the case's four fields into one int, starting from a per-case seed (0 to 3). Each step
    /// is C + (fieldHash + (h &lt;&lt; 6) + (h &gt;&gt; 2)), where C is the constant used
    /// throughout, so field order matters. A null string adds 0. Arithmetic wraps on overflow
    /// because C# is unchecked by default.
    /// </summary>
    internal static int TabInfoHashCode(IEqualityComparer comp, HomeTabInfo @this, Unit unitVar)
    {
        var hashCode = 0;

        switch (@this.Tag)
        {
            // With seed 0 the first step adds nothing from h, so hashCode becomes C plus the
            // name's hash.
            case HomeTabInfo.Tags.Popup :
            {
                var @this_ = (HomeTabInfo.Popup) @this;
                hashCode = 0;
                hashCode = -1640531527 + ((@this_._name == null ? 0 : @this_._name.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_._iconPath == null ? 0 : @this_._iconPath.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_._vmKey == null ? 0 : @this_._vmKey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_._tabkey == null ? 0 : @this_._tabkey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }
            case HomeTabInfo.Tags.Global :
            {
                var @this_1 = (HomeTabInfo.Global) @this;
                // The distinct seeds keep cases with equal field values from hashing alike. For
                // example, with seed 1 the first step adds (1 << 6) + (1 >> 2) = 64 + 0 = 64
                // beyond C plus the name's hash.
                hashCode = 1;
                hashCode = -1640531527 + ((@this_1._name == null ? 0 : @this_1._name.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_1._iconPath == null ? 0 : @this_1._iconPath.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_1._vmKey == null ? 0 : @this_1._vmKey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_1._tabkey == null ? 0 : @this_1._tabkey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }

            case HomeTabInfo.Tags.OpenBrowser :
            {
                var @this_2 = (HomeTabInfo.OpenBrowser) @this;
                hashCode = 2;
                // OpenBrowser hashes _url in the third position, where Popup and Global hash
                // _vmKey.
                hashCode = -1640531527 + ((@this_2._name == null ? 0 : @this_2._name.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_2._iconPath == null ? 0 : @this_2._iconPath.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_2._url == null ? 0 : @this_2._url.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_2._tabkey == null ? 0 : @this_2._tabkey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }
            // Every tag not matched above is cast to Action, so this branch assumes only four
            // cases exist.
            default:
            {
                var @this_3 = (HomeTabInfo.Action) @this;
                hashCode = 3;
                hashCode = -1640531527 + ((@this_3._name == null ? 0 : @this_3._name.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_3._iconPath == null ? 0 : @this_3._iconPath.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                // The callback is hashed through the supplied comparer, matching how
                // TabInfoEqualsWithComparer compares it, so equal values still get equal hashes.
                hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this_3.callback) + ((hashCode << 6) + (hashCode >> 2)));
                hashCode = -1640531527 + ((@this_3._tabkey == null ? 0 : @this_3._tabkey.GetHashCode()) + ((hashCode << 6) + (hashCode >> 2)));
                return hashCode;
            }
        }
    }

    /// <summary>
    /// Compares the same fields that TabInfoHashCode hashes. It casts that to this instance's case
    /// without checking its tag, so the caller must first ensure both values share a case.
    /// </summary>
    internal static bool TabInfoEqualsWithComparer(HomeTabInfo @this, HomeTabInfo that, IEqualityComparer comp, Unit unitVar)
    {
        switch (@this.Tag)
        {
            case HomeTabInfo.Tags.Popup :
            {
                var @this_ = (HomeTabInfo.Popup) @this;
                var that_ = (HomeTabInfo.Popup) that;
                // Comparison starts with _tabkey and short-circuits, so a differing tab key
                // decides the result before any other field is read. string.Equals is ordinal and
                // treats two nulls as equal.
                return string.Equals(@this_._tabkey, that_._tabkey) && (string.Equals(@this_._vmKey, that_._vmKey) && (string.Equals(@this_._iconPath, that_._iconPath) && string.Equals(@this_._name, that_._name)));
            }
            case HomeTabInfo.Tags.Global :
            {
                var @this_1 = (HomeTabInfo.Global) @this;
                var that_1 = (HomeTabInfo.Global) that;
                return string.Equals(@this_1._tabkey, that_1._tabkey) && (string.Equals(@this_1._vmKey, that_1._vmKey) && (string.Equals(@this_1._iconPath, that_1._iconPath) && string.Equals(@this_1._name, that_1._name)));
            }

            case HomeTabInfo.Tags.OpenBrowser :
            {
                var @this_2 = (HomeTabInfo.OpenBrowser) @this;
                var that_2 = (HomeTabInfo.OpenBrowser) that;
                return string.Equals(@this_2._tabkey, that_2._tabkey) && (string.Equals(@this_2._url, that_2._url) && (string.Equals(@this_2._iconPath, that_2._iconPath) && string.Equals(@this_2._name, that_2._name)));
            }
            default:
            {
                var @this_3 = (HomeTabInfo.Action) @this;
                var that_3 = (HomeTabInfo.Action) that;
                // Only the Action callback goes through the comparer; the string fields always use
                // ordinal string.Equals.
                return string.Equals(@this_3._tabkey, that_3._tabkey) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this_3.callback, that_3.callback) && (string.Equals(@this_3._iconPath, that_3._iconPath) && string.Equals(@this_3._name, that_3._name)));
            }
        }
    }

    /// <summary>
    /// Same field checks and same-case precondition as TabInfoEqualsWithComparer, but with no
    /// comparer argument.
    /// </summary>
    internal static bool TabInfoEquals(HomeTabInfo @this, HomeTabInfo obj, Unit unitVar)
    {
        switch (@this.Tag)
        {
            case HomeTabInfo.Tags.Popup :
            {
                var @this_ = (HomeTabInfo.Popup) @this;
                var that = (HomeTabInfo.Popup) obj;
                return string.Equals(@this_._tabkey, that._tabkey) && (string.Equals(@this_._vmKey, that._vmKey) && (string.Equals(@this_._iconPath, that._iconPath) && string.Equals(@this_._name, that._name)));
            }
            case HomeTabInfo.Tags.Global :
            {
                var @this_1 = (HomeTabInfo.Global) @this;
                var that_1 = (HomeTabInfo.Global) obj;
                return string.Equals(@this_1._tabkey, that_1._tabkey) && (string.Equals(@this_1._vmKey, that_1._vmKey) && (string.Equals(@this_1._iconPath, that_1._iconPath) && string.Equals(@this_1._name, that_1._name)));
            }

            case HomeTabInfo.Tags.OpenBrowser :
            {
                var @this_2 = (HomeTabInfo.OpenBrowser) @this;
                var that_2 = (HomeTabInfo.OpenBrowser) obj;
                return string.Equals(@this_2._tabkey, that_2._tabkey) && (string.Equals(@this_2._url, that_2._url) && (string.Equals(@this_2._iconPath, that_2._iconPath) && string.Equals(@this_2._name, that_2._name)));
            }
            default:
            {
                var @this_3 = (HomeTabInfo.Action) @this;
                var that_3 = (HomeTabInfo.Action) obj;
                // Uses F#'s ER-mode generic equality for the callback instead of a supplied
                // comparer.
                return string.Equals(@this_3._tabkey, that_3._tabkey) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this_3.callback, that_3.callback) && (string.Equals(@this_3._iconPath, that_3._iconPath) && string.Equals(@this_3._name, that_3._name)));
            }
        }
    }

    /// <summary>
    /// Builds a HomeTabVM from the command part of commandInfo and pairs it with its tab key.
    /// </summary>
    internal static Tuple<string, HomeTabVM> CreateHomeTabTuple(string tabkey, string name, string iconPath, Tuple<ICommand, FSharpFunc<Unit, Unit>> commandInfo)
    {
        var icomm = commandInfo.Item1;
        // Only Item1, the ICommand, is passed to the view model.
        return new Tuple<string, HomeTabVM>(tabkey, new HomeTabVM(tabkey, name, iconPath, icomm));
    }

    /// <summary>
    /// Function object that forwards each ViewMessage to GlobalDef.postVMsg with the captured
    /// HomeViewModel as the sender.
    /// </summary>
    internal sealed class PostMessageHandler : FSharpFunc<ViewMessage, Unit>
    {
        public HomeViewModel sender;

        internal PostMessageHandler(HomeViewModel sender)
        {
            this.sender = sender;
        }

        public override Unit Invoke(ViewMessage vMsg)
        {
            var sender = this.sender;
            GlobalDef.postVMsg<HomeViewModel, ViewMessage>(sender, vMsg);
            // Null is F#'s unit value; every Unit-returning Invoke in this file returns it.
            return null;
        }
    }

    internal sealed class ToHomeTabParams : FSharpFunc<HomeTabInfo, Tuple<string, string, string, Tuple<ICommand, FSharpFunc<Unit, Unit>>>>
    {
        public HomeViewModel @this;

        public override Tuple<string, string, string, Tuple<ICommand, FSharpFunc<Unit, Unit>>> Invoke(HomeTabInfo tabInfo)
        {
            // Delegates the mapping from HomeTabInfo to (tabkey, name, iconPath, command info) to
            // the view model.
            return @this.toHomeTabPrm(tabInfo);
        }
    }

    internal sealed partial class OpenAccountRegistration : FSharpFunc<bool, FSharpAsync<Unit>>
    {
        public HomeViewModel @this;

        internal OpenAccountRegistration(HomeViewModel @this)
        {
            this.@this = @this;
        }

        /// <summary>
        /// Runs as the continuation after the confirm dialog. On false it returns an empty async;
        /// on true it logs, picks a URL by platform and opens it.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(bool confirmed)
        {
            if (confirmed)
            {
                // The event fires before the OS check, so it is raised even when the platform
                // turns out to be unknown and the method then throws.
                @this.evtAppsFlyerLog.Trigger(new EvtAppsFlyerAccountOpening(true));
                string url;
                var osStr = MELSALIN.Model.Environment.osStr;
                // Only the exact, case-sensitive strings "Android" and "iOS" are recognised.
                if (string.Equals(osStr, "Android"))
                {
                    url = "https://trade.example/register/?type=stock&app=1&utm_campaign=admg_8639_12011_580740_580839&utm_content=kabu&utm_source=ios&utm_medium=display";
                }
                else if (string.Equals(osStr, "iOS"))
                {
                    url = "https://trade.example/register/?type=stock&app=1&utm_campaign=admg_8640_12012_580741_580840&utm_content=kabu&utm_source=ios&utm_medium=display";
                } else
                {
                    // Any other platform string throws here, so no browser is opened.
                    var e = "unknown osStr. " + MELSALIN.Model.Environment.osStr;
                    throw new Exception(e);
                }
                navUtil.openURLByBrowser.Invoke(url);
                // Zero gives a completed async with no further work, because the page has already
                // been opened synchronously above.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            } else
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }

    /// <summary>
    /// Async body that runs the confirm computation and passes its bool result to the binder in the
    /// same activation context.
    /// </summary>
    internal sealed class AsyncConfirmBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<bool> computation;

        public FSharpFunc<bool, FSharpAsync<Unit>> binder;

        internal AsyncConfirmBind(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Bind starts computation and continues with binder(result). The Unit type argument is
            // the final result and bool is the intermediate result.
            return AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
        }
    }

    internal sealed partial class ShowAccountOpenConfirm : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public HomeViewModel @this;

        internal ShowAccountOpenConfirm(HomeViewModel @this)
        {
            this.@this = @this;
        }

        /// <summary>
        /// Called once each time the delayed async runs, so every run requests a new confirm
        /// dialog.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The dialog takes a message plus OK and cancel labels; the async it returns yields
            // true or false depending on the button chosen.
            var confirm = ViewInteraction.showConfirm("サンプル証券の口座開設ページを開きます。よろしければOKボタンをタップしてください。", "OK", "キャンセル");
            FSharpFunc<bool, FSharpAsync<Unit>> binder = new OpenAccountRegistration(@this);
            // MakeAsync wraps the bind body into an FSharpAsync<Unit> without starting it.
            return AsyncPrimitives.MakeAsync<Unit>(new AsyncConfirmBind(confirm, binder));
        }
    }

    internal sealed class DelayedAccountOpen : FSharpFunc<object, FSharpAsync<Unit>>
    {
        public HomeViewModel @this;

        public override FSharpAsync<Unit> Invoke(object parameter)
        {
            // Delay postpones building the confirm until the returned async is started, so
            // creating the handler shows nothing by itself.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowAccountOpenConfirm(@this));
        }
    }

    /// <summary>
    /// Opens a fixed existing-account page only when confirmed; both branches complete with an
    /// empty async.
    /// </summary>
    internal sealed class OpenExistingAccountPage : FSharpFunc<bool, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(bool confirmed)
        {
            if (confirmed)
            {
                navUtil.openURLByBrowser.Invoke("https://trade.example/register/existing/");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            } else
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }

    /// <summary>
    /// Works the same way as AsyncConfirmBind; this copy serves the other-service flow.
    /// </summary>
    internal sealed class AsyncConfirmBindOther : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<bool> computation;

        public FSharpFunc<bool, FSharpAsync<Unit>> binder;

        internal AsyncConfirmBindOther(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
        }
    }

    /// <summary>
    /// Pairs the other-service confirm message with OpenExistingAccountPage, mirroring
    /// ShowAccountOpenConfirm but capturing no view model.
    /// </summary>
    internal sealed class ShowOtherServiceConfirm : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            var confirm = ViewInteraction.showConfirm("他サービス簡単申込ページを開きます。よろしければOKボタンをタップしてください。", "OK", "キャンセル");
            FSharpFunc<bool, FSharpAsync<Unit>> binder = new OpenExistingAccountPage();
            return AsyncPrimitives.MakeAsync<Unit>(new AsyncConfirmBindOther(confirm, binder));
        }
    }

    /// <summary>
    /// Ignores the command parameter and defers ShowOtherServiceConfirm until the async is started.
    /// </summary>
    internal sealed class DelayedOtherServiceConfirm : FSharpFunc<object, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(object parameter)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowOtherServiceConfirm());
        }
    }

    internal sealed partial class UpdateTabCanNavigate : OptimizedClosures.FSharpFunc<string, HomeTabVM, Unit>
    {
        public HomeViewModel @this;

        internal UpdateTabCanNavigate(HomeViewModel @this)
        {
            this.@this = @this;
        }

        /// <summary>
        /// Recomputes whether the tab can be navigated to and pushes the result into the tab view
        /// model's subject, so command availability follows the new value.
        /// </summary>
        public override Unit Invoke(string tabKey, HomeTabVM vm)
        {
            vm._canNavCmdSub.Value = @this.toCmdCanE(tabKey);
            return null;
        }
    }

    internal sealed class OnUserChanged : FSharpFunc<User, Unit>
    {
        public HomeViewModel @this;

        public override Unit Invoke(User user)
        {
            // Refreshes the can-navigate state of every tab in _tabMap before updating the account
            // flag.
            MapModule.Iterate<string, HomeTabVM>(new UpdateTabCanNavigate(@this), @this._tabMap);
            // The flag comes from _loginMgr.CurrentUser and is true only for the AccUser case.
            @this._isAccUser.Value = @this._loginMgr.CurrentUser is User.AccUser;
            return null;
        }
    }

    /// <summary>
    /// Passes the given unit function to GlobalDef.beginInvokeOnMainThread and returns unit at
    /// once.
    /// </summary>
    internal sealed class InvokeOnMainThread : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
        public override Unit Invoke(FSharpFunc<Unit, Unit> f)
        {
            GlobalDef.beginInvokeOnMainThread(f);
            return null;
        }
    }

    internal sealed class TabKeyMatcher : FSharpFunc<string, bool>
    {
        public string tabKey;

        internal TabKeyMatcher(string tabKey)
        {
            this.tabKey = tabKey;
        }

        public override bool Invoke(string y)
        {
            // Predicate for the captured key: an ordinal, case-sensitive match in which null
            // matches only null.
            return string.Equals(tabKey, y);
        }
    }

    /// <summary>
    /// Command handler that ignores its parameter.
    /// </summary>
    internal sealed class ShowPopupForVm : FSharpFunc<object, Unit>
    {
        public HomeViewModel @this;

        public string vmKey;

        internal ShowPopupForVm(HomeViewModel @this, string vmKey)
        {
            this.@this = @this;
            this.vmKey = vmKey;
        }

        public override Unit Invoke(object parameter)
        {
            // Creates a new view model from vmKey on every invocation and posts it to be shown as
            // a popup.
            return @this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(@this.createVm(vmKey)));
        }
    }

    internal sealed class SwitchToTabPage : FSharpFunc<object, Unit>
    {
        public HomeViewModel @this;

        public string tabkey;

        internal SwitchToTabPage(HomeViewModel @this, string tabkey)
        {
            this.@this = @this;
            this.tabkey = tabkey;
        }

        public override Unit Invoke(object parameter)
        {
            // Posts a request to switch to the "tabPage" page and then navigate to this tab; false
            // and the one-element key array are passed through unchanged.
            return @this.postVMsg.Invoke(ViewMessage.NewVMSwitchPageThenNavigateTo("tabPage", false, new string[] { tabkey }));
        }
    }

    /// <summary>
    /// Command handler that opens the captured URL in a browser and ignores the command parameter.
    /// </summary>
    internal sealed class OpenUrlHandler : FSharpFunc<object, Unit>
    {
        public string url;

        internal OpenUrlHandler(string url)
        {
            this.url = url;
        }

        public override Unit Invoke(object parameter)
        {
            navUtil.openURLByBrowser.Invoke(url);
            return null;
        }
    }

    internal sealed class InvokeContentsAction : FSharpFunc<object, Unit>
    {
        public HomeViewModel @this;

        public Action<ViewModelBase> Callback;

        internal InvokeContentsAction(HomeViewModel @this, Action<ViewModelBase> Callback)
        {
            this.@this = @this;
            this.Callback = Callback;
        }

        public override Unit Invoke(object parameter)
        {
            // Reads the contents of the inner @this, passes it through CheckThis, and casts it to
            // ViewModelBase before handing it to the callback; an object that is not a
            // ViewModelBase makes the cast throw.
            Callback.Invoke((ViewModelBase) LanguagePrimitives.IntrinsicFunctions.CheckThis(@this.@this.contents));
            return null;
        }
    }

    /// <summary>
    /// CanExecute-style predicate for one tab key.
    /// </summary>
    internal sealed class CanNavigateToTab : FSharpFunc<object, bool>
    {
        public HomeViewModel @this;

        public string tabkey;

        internal CanNavigateToTab(HomeViewModel @this, string tabkey)
        {
            this.@this = @this;
            this.tabkey = tabkey;
        }

        public override bool Invoke(object parameter)
        {
            // Recomputed on every call, so the answer reflects the view model's current state
            // rather than a cached value.
            return @this.toCmdCanE(tabkey);
        }
    }
}
}
