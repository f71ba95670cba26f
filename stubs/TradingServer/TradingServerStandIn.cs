// Stand-in for the trading server the app talks to: the trading API (App.ToPreInitParam's base
// address, https://trade.example/Api/) and the shared market API (its SharedASPUri,
// https://market-api.example/Api/). Neither can be reached from here, so the launcher starts this
// plain HTTP server on loopback (127.0.0.1, a free port) and points the app at it through the
// settings ELNOREX_BASE_URI and ELNOREX_SHARED_ASP_URI. It answers the requests the app makes at
// its start (HttpRestRequester: POST Token, then <path>/Message/<name>?<query>) with the keys the
// app's parsers read and plain values: a fresh session id a sign-in (an account's, with its password
// checked: TradingServerStandIn.SignIn.cs), empty lists, no data of a real product. A request it
// has no answer for gets 404 and a line on the error stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn : IDisposable
    {
        const string TradePath = "/Api/";
        const string SharedPath = "/MarketApi/";
        const string SignOnPath = "/SSO/SignOn";
        const string ReportPath = "/SSO/Report";
        const string SsoPath = "/SSO/";

        readonly HttpListener listener = new HttpListener();
        readonly string root;

        /// <summary>Address the app takes as its trading API base (BaseURI).</summary>
        public string BaseUri => root + TradePath.TrimStart('/');
        /// <summary>Address the app takes as its shared market API base (SharedASPUri).</summary>
        public string SharedAspUri => root + SharedPath.TrimStart('/');

        /// <summary>Every request seen, as "METHOD path?query", in order.</summary>
        public readonly List<string> Seen = new List<string>();

        TradingServerStandIn(int port)
        {
            root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(root);
        }

        /// <summary>Starts the server on 127.0.0.1 on a port the system gives free.</summary>
        public static TradingServerStandIn Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TradingServerStandIn(port);
            server.listener.Start();
            new Thread(server.Serve) { IsBackground = true, Name = "trading server stand-in" }.Start();
            return server;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(ctx); }
                catch (Exception ex) { Console.Error.WriteLine("trading server stand-in: " + ex.Message); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string path = req.Url.AbsolutePath;
            lock (Seen) Seen.Add(req.HttpMethod + " " + req.Url.PathAndQuery);
            string body = null;
            if (req.HasEntityBody)
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();

            string api = path.StartsWith(TradePath) ? path.Substring(TradePath.Length)
                : path.StartsWith(SharedPath) ? path.Substring(SharedPath.Length) : null;
            // The account pages' sign-on (webViewUtil's WebViewParam: SSOUrl + SSOApi), the report
            // page GetSSOUrl gives the address of (TradingServerStandIn.SignIn.cs) and the sign-on's
            // base address itself (SSOUrl, which クイック入金 hands to the browser) get HTML.
            bool signOn = req.HttpMethod == "POST" && path == SignOnPath, report = req.HttpMethod == "GET" && path == ReportPath;
            bool sso = req.HttpMethod == "GET" && path == SsoPath;
            string reply = signOn ? SignOnPage(body) : report ? ReportPage(req.QueryString["Ticket"]) : sso ? SsoPage
                : api == null ? null : Reply(api, req, req.QueryString, body);
            if (reply == null)
                Console.Error.WriteLine("trading server stand-in: no answer for " + req.HttpMethod + " " + req.Url.PathAndQuery);
            var bytes = Encoding.UTF8.GetBytes(reply ?? "{}");
            ctx.Response.StatusCode = reply == null ? 404 : 200;
            ctx.Response.ContentType = signOn || report || sso ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// The reply to one request ("Token", or "[path/]Message/Name"), or null when it has none.
        /// </summary>
        string Reply(string api, HttpListenerRequest req, System.Collections.Specialized.NameValueCollection q, string body)
        {
            if (api == "Token")
            {
                // Sign-in (Services.logResParser): Result "0" is success; StartupDecision 0 lets the
                // start go on; the session id is sent back by the app as X-SessionID. An account's
                // sign-in (TradingServerStandIn.SignIn.cs) with a wrong password gets Result "1" and
                // the message the app shows; a right one its AccountMaster. ClientSetting: the
                // sign-on page's base address on this server (SSOUrl) and the resource posted to
                // there (SSOApi), as the menu's 投資情報 (webViewUtil's GetURL, WebViewVM) reads them.
                string sid = Guid.NewGuid().ToString("N");
                string refused = SignIn(req, sid, out var account);
                if (refused != null)
                    return "{\"Result\":\"1\",\"Message\":\"" + refused + "\"}";
                return "{\"Result\":\"0\",\"Message\":\"\",\"StartupDecision\":0,\"StartupDecisionMessage\":\"\","
                    + "\"SessionID\":\"" + sid + "\",\"AuthenticationResult\":" + (account == null ? "null" : AuthenticationResult()) + ","
                    + (account == null ? "" : "\"AccountMaster\":" + AccountMaster(account) + ",")
                    + "\"ClientSetting\":[{\"Key\":\"SSOUrl\",\"Value\":\"" + root + "SSO/\"},{\"Key\":\"SSOApi\",\"Value\":\"SignOn\"}]}";
            }
            int m = api.IndexOf("Message/", StringComparison.Ordinal);
            if (m < 0) return null;
            string name = api.Substring(m + "Message/".Length);
            switch (name)
            {
                case "EventLog":
                    // A usage event the simple mode posts (HomeKantanHandlers.PostEventLogAsync); the
                    // app drops the reply. The events are kept with the requests seen.
                    return "{}";
                case "GetChartSession":
                    // The trading-session table the session manager polls for until it gets one
                    // (SessionUtil.keyToSessionTplParser): an entry for each security type and
                    // exchange of the table, whose charts wait for it. The sessions are made up: one
                    // from 00:00 to 00:00 (the whole day, HHmm), applying from 1970-01-01
                    // (yyyyMMdd), as this server's bars run round the clock.
                    return new JArray(Symbols.Concat(SectorIndices).Select(s => (s.SecT, s.Exchange)).Distinct().Select(k => new JObject
                    {
                        ["SecurityType"] = k.SecT, ["Exchange"] = k.Exchange,
                        ["Times"] = new JArray(new JObject
                        {
                            ["ApplyFrom"] = 19700101,
                            ["ChartTimes"] = new JArray(new JObject { ["ChartStartTime"] = 0, ["ChartEndTime"] = 0 }),
                        }),
                    })).ToString(Newtonsoft.Json.Formatting.None);
                default:
                    // The requests after an account's sign-in (TradingServerStandIn.SignIn.cs), the
                    // market requests (TradingServerStandIn.Market.cs), the watch-list sheets
                    // (TradingServerStandIn.Sheets.cs), then the account's (TradingServerStandIn.Account.cs).
                    return SignInReply(name, req, q, body) ?? MarketReply(name, req, q, body) ?? SheetReply(name, req, q, body) ?? AccountReply(name, req, q, body);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
