/*
 * Builds the parameters and view models the app uses to open pages in its web view. WebViewMoveTo
 * is a closed set of sixteen page targets, each identified only by an integer tag. A WebViewParam
 * wraps one target and answers the CommonUtil.IWebViewParam queries: the URL pair from
 * ClientSetting, a User-Agent header, whether to open in an external browser, and a form body
 * built from the logged-in account and a theme string. The theme comes from the swappable
 * getThemeF selector, so replacing it changes the body of every WebViewParam built afterwards.
 * getODKSSOUrl fetches an SSO URL asynchronously and passes it to caller callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Newtonsoft.Json.Linq;

using MELSALIN.Model;

using CommonUtil = MELSALIN.Common.CommonUtil;

namespace ElnoRex_FS
{
    public static class webViewUtil
    {
        /// <summary>
        /// Static and shared: WebViewParam.getBody calls it through getThemeF for every request
        /// body, so one assignment affects all params app-wide. It must stay non-null while a user
        /// is logged in, because getBody invokes it unconditionally.
        /// </summary>
        private static Func<Setting.GlobalSetting, string> SettingLabelSelector = ThemeColorResolver;

        /// <summary>
        /// Seven entries, each holding a single WebViewParam created once at type load, so every
        /// caller that takes the same entry shares that instance's title subject and screen value.
        /// The CapaMoveTo names do not always match the page names, e.g. Syukkin maps to
        /// ShukkinIrai and Furikae to FurikaeNyushukkin.
        /// </summary>
        private static readonly Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>[] WebViewMoveTargets =
            new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>[]
            {
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.Nyukin,
                    new WebViewParam(WebViewMoveTo.OnlineNyukin)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.Syukkin,
                    new WebViewParam(WebViewMoveTo.ShukkinIrai)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.NyuuSyukkinSyoukai,
                    new WebViewParam(WebViewMoveTo.NyuuSyukkinSyoukai)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.Furikae,
                    new WebViewParam(WebViewMoveTo.FurikaeNyushukkin)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.Simulator,
                    new WebViewParam(WebViewMoveTo.Simulator)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.SinaUkeSinaWatasi,
                    new WebViewParam(WebViewMoveTo.SinaUkeSinaWatasi)),
                new Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>(
                    CommonUtil.CapaMoveTo.SinaUkeSinaWatasiSyoukai,
                    new WebViewParam(WebViewMoveTo.SinaUkeSinaWatasiSyoukai))
            };

        public static Func<Setting.GlobalSetting, string> getThemeF
        {
            get { return SettingLabelSelector; }
            set { SettingLabelSelector = value; }
        }

        public static Tuple<CommonUtil.CapaMoveTo, CommonUtil.IWebViewParam>[] CapaToWebDic
        {
            // Returns the array itself, not a copy, so writing to an element changes the shared
            // table for all callers.
            get { return WebViewMoveTargets; }
        }

        /// <summary>
        /// DispMode 1 takes priority over the colour key. For example, DispMode 1 with key "Dark"
        /// gives "white", and DispMode 0 with key "Light" also gives "white". Anything else gives
        /// "dark", including a null key or "light", because string.Equals is ordinal and
        /// case-sensitive.
        /// </summary>
        private static string ThemeColorResolver(Setting.GlobalSetting gSetting)
        {
            if (gSetting.DispMode == 1)
            {
                return "white";
            }
            if (string.Equals(gSetting.ColorPatternKey, "Light"))
            {
                return "white";
            }
            return "dark";
        }

        public static WebViewVM setTradePassVM(TaskCompletionSource<int> tSrc)
        {
            // The close callback completes tSrc with 0, so code awaiting tSrc.Task resumes when
            // the page closes. If the callback ran twice, the second SetResult would throw
            // InvalidOperationException.
            return new WebViewVM(
                new WebViewParam(WebViewMoveTo.SetTradePass),
                FSharpOption<FSharpFunc<Unit, Unit>>.Some(
                    FuncConvert.FromFunc<Unit, Unit>(_ =>
                    {
                        tSrc.SetResult(0);
                        return null;
                    })));
        }

        /// <summary>
        /// The unread-documents page the login shows (ShowNotReadDocMode.SNRDWebView); it has no
        /// close callback.
        /// </summary>
        public static WebViewVM getNotReadDocVM()
        {
            return new WebViewVM(new WebViewParam(WebViewMoveTo.NotReadDoc), FSharpOption<FSharpFunc<Unit, Unit>>.None);
        }

        /// <summary>
        /// The page the position list's 品受/品渡 buttons open (Environment.webShinaShinaParam).
        /// </summary>
        public static FSharpOption<CommonUtil.IWebViewParam> getShinaShinaParam()
        {
            // A new WebViewParam is made on each call, so these instances share no title subject,
            // unlike the entries in CapaToWebDic.
            return FSharpOption<CommonUtil.IWebViewParam>.Some(new WebViewParam(WebViewMoveTo.SinaUkeSinaWatasi));
        }

        /// <summary>
        /// Returns as soon as the request is started, not when it finishes. On success compF opens
        /// the URL first, then calls closeF(true) without awaiting the returned Task. The failure
        /// callback passed below does nothing, so on failure neither openF nor closeF is called.
        /// </summary>
        public static void getODKSSOUrl(Action<string> openF, Func<bool, Task> closeF)
        {
            FSharpFunc<string, Unit> compF = FuncConvert.FromFunc<string, Unit>(url =>
            {
                openF(url);
                closeF(true);
                return null;
            });

            // Reads the "Url" property and turns its token into a string with
            // JTokenToStringConverter.
            JsonParseUtil.JsonParser<string> urlParser =
                JsonParseUtil.atAs<string>("Url", FuncConvert.FromFunc<JToken, string>(JTokenToStringConverter));
            // urlParser is combined with "" through op_LessBarGreater. Binding the result to
            // Return then passes the parsed value through unchanged.
            JsonParseUtil.JsonParser<string> getssoParser =
                JsonParseUtil.jparser.Bind<string, string>(
                    JsonParseUtil.op_LessBarGreater<string>().Invoke(urlParser).Invoke(""),
                    FuncConvert.FromFunc<string, JsonParseUtil.JsonParser<string>>(
                        value => JsonParseUtil.jparser.Return<string>(value)));

            FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            FSharpAsync<Unit> ssoRequest = builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                // The screen ID is fixed at "1"; this method takes no argument to change it.
                string query = string.Format("ScreenID={0}", "1");
                FSharpAsync<Unit> request = RestUtil.reqOnceBase<string>(
                    "GetSSOUrl",
                    query,
                    getssoParser,
                    compF,
                    FuncConvert.FromFunc<Unit, Unit>(__ => null),
                    false);
                // Waits for the request and then ends with unit; the URL reaches the caller only
                // through compF.
                return builder.Bind(request, FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ => builder.Return<Unit>(null)));
            }));
            // StartImmediate runs the workflow on the calling thread up to its first asynchronous
            // point. Passing null uses the default cancellation token.
            FSharpAsync.StartImmediate(ssoRequest, null);
        }

        /// <summary>
        /// Formats IFormattable tokens (JValue implements it) with the invariant culture, so a
        /// numeric value of 1.5 becomes "1.5" whatever the user's locale. Other tokens, such as
        /// objects or arrays, fall back to ToString, and a null token yields "".
        /// </summary>
        private static string JTokenToStringConverter(JToken value)
        {
            object token = value;
            if (token != null)
            {
                IFormattable formattable = token as IFormattable;
                if (formattable != null)
                {
                    return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                }
                return token.ToString();
            }
            return "";
        }

        /// <summary>
        /// An object-based union of sixteen cases. Equality, hashing and ordering all use _tag
        /// alone, and each case is a singleton static property.
        /// </summary>
        public sealed class WebViewMoveTo : IEquatable<WebViewMoveTo>, IStructuralEquatable, IComparable<WebViewMoveTo>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Indexed by tag in ToString, so the order must match the numbers given to the static
            /// properties below.
            /// </summary>
            private static readonly string[] CaseNames =
            {
                "OnlineNyukin",
                "ShukkinIrai",
                "NyuuSyukkinSyoukai",
                "FurikaeNyushukkin",
                "Simulator",
                "SinaUkeSinaWatasi",
                "SinaUkeSinaWatasiSyoukai",
                "Transaction",
                "ChangePoint",
                "AccountInfo",
                "NotReadDoc",
                "SetTradePass",
                "IpoOffer",
                "IpoHistory",
                "InvestInfo",
                "SecTransfer"
            };

            internal readonly int _tag;

            /// <summary>
            /// Only tags 0 to 15 have names; a tag outside that range would make ToString throw
            /// IndexOutOfRangeException.
            /// </summary>
            internal WebViewMoveTo(int tag)
            {
                _tag = tag;
            }

            public static WebViewMoveTo OnlineNyukin { get; } = new WebViewMoveTo(0);
            public static WebViewMoveTo ShukkinIrai { get; } = new WebViewMoveTo(1);
            public static WebViewMoveTo NyuuSyukkinSyoukai { get; } = new WebViewMoveTo(2);
            public static WebViewMoveTo FurikaeNyushukkin { get; } = new WebViewMoveTo(3);
            public static WebViewMoveTo Simulator { get; } = new WebViewMoveTo(4);
            public static WebViewMoveTo SinaUkeSinaWatasi { get; } = new WebViewMoveTo(5);
            public static WebViewMoveTo SinaUkeSinaWatasiSyoukai { get; } = new WebViewMoveTo(6);
            public static WebViewMoveTo Transaction { get; } = new WebViewMoveTo(7);
            public static WebViewMoveTo ChangePoint { get; } = new WebViewMoveTo(8);
            public static WebViewMoveTo AccountInfo { get; } = new WebViewMoveTo(9);
            public static WebViewMoveTo NotReadDoc { get; } = new WebViewMoveTo(10);
            public static WebViewMoveTo SetTradePass { get; } = new WebViewMoveTo(11);
            public static WebViewMoveTo IpoOffer { get; } = new WebViewMoveTo(12);
            public static WebViewMoveTo IpoHistory { get; } = new WebViewMoveTo(13);
            public static WebViewMoveTo InvestInfo { get; } = new WebViewMoveTo(14);
            public static WebViewMoveTo SecTransfer { get; } = new WebViewMoveTo(15);

            public bool IsOnlineNyukin { get { return Tag == 0; } }
            public bool IsShukkinIrai { get { return Tag == 1; } }
            public bool IsNyuuSyukkinSyoukai { get { return Tag == 2; } }
            public bool IsFurikaeNyushukkin { get { return Tag == 3; } }
            public bool IsSimulator { get { return Tag == 4; } }
            public bool IsSinaUkeSinaWatasi { get { return Tag == 5; } }
            public bool IsSinaUkeSinaWatasiSyoukai { get { return Tag == 6; } }
            public bool IsTransaction { get { return Tag == 7; } }
            public bool IsChangePoint { get { return Tag == 8; } }
            public bool IsAccountInfo { get { return Tag == 9; } }
            public bool IsNotReadDoc { get { return Tag == 10; } }
            public bool IsSetTradePass { get { return Tag == 11; } }
            public bool IsIpoOffer { get { return Tag == 12; } }
            public bool IsIpoHistory { get { return Tag == 13; } }
            public bool IsInvestInfo { get { return Tag == 14; } }
            public bool IsSecTransfer { get { return Tag == 15; } }

            public int Tag
            {
                get { return _tag; }
            }

            public override string ToString()
            {
                return CaseNames[_tag];
            }

            public int CompareTo(WebViewMoveTo obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                // Orders by declaration tag, e.g. OnlineNyukin (0) against Simulator (4) gives -4.
                // Any non-null instance sorts after null.
                return _tag - obj._tag;
            }

            public int CompareTo(object obj)
            {
                // Casts directly, so a non-WebViewMoveTo argument throws InvalidCastException,
                // while null casts to null and gives 1.
                return CompareTo((WebViewMoveTo)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((WebViewMoveTo)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // The comparer is ignored; the hash is just the tag, which is consistent with
                // tag-only equality.
                return _tag;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                WebViewMoveTo other = obj as WebViewMoveTo;
                if (other != null)
                {
                    return _tag == other._tag;
                }
                return false;
            }

            public bool Equals(WebViewMoveTo obj)
            {
                if (obj != null)
                {
                    return _tag == obj._tag;
                }
                return false;
            }

            public override bool Equals(object obj)
            {
                WebViewMoveTo other = obj as WebViewMoveTo;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        /// <summary>
        /// Supplies everything the web view needs for one target: the URL pair, headers, an
        /// optional POST body and the browser-opening decision.
        /// </summary>
        public class WebViewParam : CommonUtil.IWebViewParam
        {
            internal WebViewMoveTo moveTo;
            internal CommonUtil.Subject<string> _titleSub;
            /// <summary>
            /// Initialised to "" and sent as the Redirect form field in getBody.
            /// </summary>
            internal string _screen;

            public WebViewParam(WebViewMoveTo moveTo)
            {
                this.moveTo = moveTo;
                _titleSub = new CommonUtil.Subject<string>();
                _screen = "";
            }

            FSharpOption<HttpContent> CommonUtil.IWebViewParam.GetBody
            {
                get { return getBody(); }
            }

            //差し当たって必要なものはここだけ
            IEnumerable<Tuple<string, string>> CommonUtil.IWebViewParam.GetHeaders
            {
                get
                {
                    // A new list is built on each read, with User-Agent as its only header.
                    return new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>("User-Agent", MELSALIN.Model.Environment.userAgent)
                    };
                }
            }

            Tuple<string, string> CommonUtil.IWebViewParam.GetURL
            {
                get
                {
                    // Read from ClientSetting on every access, so changes to those settings apply
                    // to later navigations without rebuilding the param.
                    return new Tuple<string, string>(
                        MELSALIN.Model.Environment.ClientSetting["SSOUrl"],
                        MELSALIN.Model.Environment.ClientSetting["SSOApi"]);
                }
            }

            Tuple<bool, string, CommonUtil.OpenUrlOption> CommonUtil.IWebViewParam.OpenByBrowser
            {
                get { return shouldOpenBrowser(); }
            }

            CommonUtil.Subject<string> CommonUtil.IWebViewParam.TitleSub
            {
                get { return _titleSub; }
            }

            bool CommonUtil.IWebViewParam.OpenSakimonoAcVis(bool b)
            {
                // Returns false whatever the argument.
                return false;
            }

            bool CommonUtil.IWebViewParam.ArrowOpenUrl
            {
                get { return false; }
            }

            /// <summary>
            /// Resolves the login and setting services on each call, so the body reflects the
            /// current user and theme at navigation time. If there is no current user, or it is not
            /// a User.AccUser, the method returns null, which F# treats as None, and no body is
            /// sent.
            /// </summary>
            internal FSharpOption<HttpContent> getBody()
            {
                var loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
                var user = loginMgr.CurrentUser as User.AccUser;
                if (user != null)
                {
                    var attr = user.accAttr;
                    //アプリ上テーマを取得 gSettingを直には渡せないので文字列で渡す方針に
                    var gSetting =
                        ((Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr))).GlobalSetting;
                    // The theme is sent as a string because the global setting object cannot be
                    // sent itself. The result is "white" or "dark" unless getThemeF has been
                    // replaced.
                    string theme = getThemeF(gSetting);

                    var fields = new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>("Account", attr.Account),
                        new Tuple<string, string>("SessionID", attr.SID),
                        new Tuple<string, string>("Redirect", _screen),
                        new Tuple<string, string>("Theme", theme)
                    };
                    // FormUrlEncodedContent takes key/value pairs, so the tuples are converted.
                    // The four fields are then encoded as an application/x-www-form-urlencoded
                    // body.
                    List<KeyValuePair<string, string>> pairs = fields
                        .Select(t => new KeyValuePair<string, string>(t.Item1, t.Item2))
                        .ToList();
                    return FSharpOption<HttpContent>.Some(new FormUrlEncodedContent(pairs));
                }
                return null;
            }

            internal Tuple<bool, string, CommonUtil.OpenUrlOption> shouldOpenBrowser()
            {
                // Only OnlineNyukin opens outside the web view. It returns true, a confirmation
                // message saying the OK button shows quick deposit in a separate window, and an
                // option built with (null, true).
                if (moveTo.IsOnlineNyukin)
                {
                    return new Tuple<bool, string, CommonUtil.OpenUrlOption>(
                        true,
                        "OKボタンをタップすると、別ウィンドウでクイック入金が表示されます。",
                        new CommonUtil.OpenUrlOption(null, true));
                }
                // Every other target stays inside the web view, with an empty message and
                // navUtil.openUrlOptionEmpty.
                return new Tuple<bool, string, CommonUtil.OpenUrlOption>(false, "", navUtil.openUrlOptionEmpty);
            }
        }
    }
}
