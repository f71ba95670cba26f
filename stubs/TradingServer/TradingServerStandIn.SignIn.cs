// Stand-in for the trading server (see TradingServerStandIn.cs): the sign-in of an account. It keeps
// one made-up account (its id, password and trade PIN below, named in the README; they are this stand-in's, not
// a secret of the product). The app sends the account's id in X-API-Account and "id:password"
// encrypted with the run's key and IV (Rijndael, hex) in X-API-EncryptAuthText; the launcher makes
// a fresh key and IV each run and gives them to the app (its settings) and to this server (UseKeys).
// A right password gets a fresh session id, kept here with its account (AccountOf); a wrong one is
// refused. It answers the requests the app makes after a sign-in (GetPriceRangeGroup, GetAFSendTarget)
// and the menu's 報告書 (GetSSOUrl: the address of the account's report page here).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>An account this server keeps.</summary>
        public sealed class Account
        {
            public string Id, Password, TradePassword, Branch, MailAddress;
        }

        /// <summary>The one made-up account.</summary>
        public static readonly Account[] Accounts =
        {
            new Account { Id = "1234567", Password = "standin-pass", TradePassword = "2468", Branch = "001", MailAddress = "sample@example.invalid" },
        };

        /// <summary>The message a refused sign-in gets (the app shows it).</summary>
        public const string Refused = "口座番号またはパスワードが正しくありません。";

        /// <summary>The tick-size group this server's symbols are in (GetPriceRangeGroup's one group).</summary>
        public const string PriceRangeGroupCode = "1";

        /// <summary>The group's bands (GetPriceRangeGroup's list, and a stock's Tick): a price from From up to To steps by Tick.</summary>
        public static readonly (decimal From, decimal To, decimal Tick)[] PriceRanges = { (0m, 3000m, 1m), (3000m, 30000m, 5m), (30000m, 99999999m, 10m) };

        byte[] authKey, authIV;
        // Account id -> the times of its previous and its present sign-in in this run (LastLoginTime).
        readonly Dictionary<string, (DateTime Previous, DateTime Now)> signIns = new Dictionary<string, (DateTime Previous, DateTime Now)>();
        // Session id -> the account signed in with it (open-user sessions are not here).
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();

        /// <summary>The run's key and IV (Base64) the app encrypts the account's password with.</summary>
        public void UseKeys(string keyBase64, string ivBase64)
        {
            authKey = Convert.FromBase64String(keyBase64);
            authIV = Convert.FromBase64String(ivBase64);
        }

        /// <summary>The account signed in with the request's session (X-SessionID), or null for the open user.</summary>
        public Account AccountOf(HttpListenerRequest req)
        {
            string sid = req.Headers["X-SessionID"];
            lock (sessions) return sid != null && sessions.TryGetValue(sid, out var acc) ? acc : null;
        }

        /// <summary>
        /// The account a request is made for: its session's, else, for the shared API (whose
        /// session stays the open user's), the one its RequestID names ("id@account",
        /// Services.CreateRequestIdPair) while that account is signed in; null for the open user.
        /// </summary>
        public Account AccountFor(HttpListenerRequest req)
        {
            string named = (req.Headers["RequestID"] ?? "").Split('@')[^1];
            lock (sessions) return AccountOf(req) ?? sessions.Values.FirstOrDefault(a => a.Id == named);
        }

        /// <summary>
        /// The Token request's account: null for the open user's sign-in (no X-API-Account), the
        /// account when the decrypted "id:password" is one of Accounts', else a refusal's message.
        /// </summary>
        string SignIn(HttpListenerRequest req, string sessionId, out Account account)
        {
            account = null;
            string id = req.Headers["X-API-Account"];
            if (id == null) return null;
            string text = req.Headers["X-API-EncryptAuthText"];
            string plain = null;
            if (text != null && authKey != null)
            {
                try
                {
                    using (var aes = Aes.Create())
                    {
                        aes.Key = authKey;
                        plain = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromHexString(text), authIV));
                    }
                }
                catch (Exception ex) when (ex is CryptographicException || ex is FormatException) { }
            }
            account = Array.Find(Accounts, a => plain == a.Id + ":" + a.Password && id == a.Id);
            if (account == null) return Refused;
            lock (sessions) sessions[sessionId] = account;
            // The previous sign-in of the run; before the first, a plain earlier time (yesterday 09:00).
            lock (signIns) signIns[id] = (signIns.TryGetValue(id, out var last) ? last.Now : DateTime.Today.AddDays(-1).AddHours(9), DateTime.Now);
            return null;
        }

        /// <summary>What the Token reply carries for a signed-in account (Services.accMasterParser's keys).</summary>
        string AccountMaster(Account a) =>
            "{\"KAIIN_CD\":\"" + a.Id + "\",\"Branch\":\"" + a.Branch + "\",\"Account\":\"" + a.Id + "\","
            + "\"KouzaKaisetsuMargin\":true,\"KouzaKaisetsuSakimono\":false,\"KaisetsuTokutei\":true,\"KaisetsuNISA\":true,"
            + "\"KaisetsuJrNISA\":true,\"IsJrNISAAccount\":" + (IsJrNisa() ? "true" : "false") + ",\"CorporationFlg\":false,"
            + "\"TradeCourseType\":\"1\",\"TradeCourseTypeText\":\"標準コース\",\"DividendReceiveTypeText\":\"株式数比例配分方式\","
            + "\"AccountProductTypes\":[{\"Type\":1,\"Name\":\"先物・オプション\",\"IsAvailable\":false},{\"Type\":2,\"Name\":\"FX\",\"IsAvailable\":false},{\"Type\":3,\"Name\":\"CFD\",\"IsAvailable\":false}],"
            + "\"MailAddress\":\"" + a.MailAddress + "\",\"LastLoginTime\":\"" + LastSignIn(a).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "\"}";

        /// <summary>The time of the account's sign-in before its present one (the sign-in's LastLoginTime).</summary>
        DateTime LastSignIn(Account a)
        {
            lock (signIns) return signIns[a.Id].Previous;
        }

        /// <summary>
        /// The account pages' sign-on (WebViewParam.getBody's form post: Account, SessionID, Redirect,
        /// Theme): a plain HTML page made from what was posted, in the posted theme; a session this
        /// server did not issue to the account gets a plain page saying it is refused.
        /// </summary>
        string SignOnPage(string body)
        {
            var form = System.Web.HttpUtility.ParseQueryString(body ?? "");
            Account account;
            lock (sessions) sessions.TryGetValue(form["SessionID"] ?? "", out account);
            if (account == null || account.Id != form["Account"])
                return "<html><head><title>ログインできません</title></head><body><p>セッションが無効です。もう一度ログインしてください。</p></body></html>";
            var enc = (Func<string, string>)WebUtility.HtmlEncode;
            string colour = form["Theme"] == "white" ? "#ffffff" : "#000000";
            return "<html><head><title>お客様ページ " + enc(account.Id) + " (" + enc(form["Theme"]) + ")</title></head><body style=\"background:" + colour + "\">"
                + "<p>口座番号: " + enc(account.Id) + "</p><p>テーマ: " + enc(form["Theme"]) + "</p><p>画面: " + enc(form["Redirect"]) + "</p></body></html>";
        }

        /// <summary>
        /// The sign-on's base address (GET /SSO/, the SSOUrl the browser opens for クイック入金, with
        /// no session of the app's): a plain HTML page titled お客様ページ that asks for a sign-in.
        /// </summary>
        const string SsoPage = "<html><head><title>お客様ページ</title></head><body><p>口座番号とパスワードでログインしてください。</p></body></html>";

        // Ticket -> the account a report page's address (GetSSOUrl) was given to.
        readonly Dictionary<string, Account> reportTickets = new Dictionary<string, Account>();

        /// <summary>
        /// The account's report page (GET /SSO/Report?Ticket=..., the address GetSSOUrl gave): a
        /// plain HTML page titled 報告書 with the account and its executed orders; a ticket this
        /// server did not give gets the refusal page.
        /// </summary>
        string ReportPage(string ticket)
        {
            Account account;
            lock (reportTickets) reportTickets.TryGetValue(ticket ?? "", out account);
            if (account == null)
                return "<html><head><title>ログインできません</title></head><body><p>セッションが無効です。もう一度ログインしてください。</p></body></html>";
            string id = WebUtility.HtmlEncode(account.Id);
            int executed;
            lock (orders) executed = orders.Count(o => o.State == 2);
            return "<html><head><title>報告書 " + id + "</title></head><body><p>口座番号: " + id + "</p><p>約定件数: " + executed + "</p></body></html>";
        }

        /// <summary>The reply to a request the sign-in makes next, or null when it is not one.</summary>
        string SignInReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            switch (name)
            {
                case "GetPriceRangeGroup":
                    // The tick-size tables (Login.pRangeGrpParser, priceQValParser): one group, its
                    // bands From-To with their Tick.
                    return "[{\"PriceRangeGroup\":\"" + PriceRangeGroupCode + "\",\"PriceRangeGroupList\":["
                        + string.Join(",", PriceRanges.Select(r => "{\"From\":" + r.From.ToString(Inv) + ",\"To\":" + r.To.ToString(Inv) + ",\"Tick\":" + r.Tick.ToString(Inv) + "}")) + "]}]";
                case "GetAFSendTarget":
                    // Whether the deposit and contract events go to the attribution service
                    // (AppsFlyerVM.convF: ResultList {NyukinFlg, YakujoFlg}), asked after each
                    // sign-in: the flags for an account (this server tracks no such events: false),
                    // none for the open user.
                    return "{\"ResultList\":{" + (AccountOf(req) == null ? "" : "\"NyukinFlg\":false,\"YakujoFlg\":false") + "}}";
                case "GetSSOUrl":
                {
                    // The menu's 報告書 (webViewUtil.getODKSSOUrl, ScreenID 1): the address of the
                    // signed-in account's report page on this server, under a fresh ticket.
                    var account = AccountOf(req);
                    if (account == null) return null;
                    string ticket = Guid.NewGuid().ToString("N");
                    lock (reportTickets) reportTickets[ticket] = account;
                    return "{\"Url\":\"" + root + ReportPath.TrimStart('/') + "?ScreenID=" + WebUtility.UrlEncode(q["ScreenID"]) + "&Ticket=" + ticket + "\"}";
                }
                default:
                    return null;
            }
        }
    }
}
