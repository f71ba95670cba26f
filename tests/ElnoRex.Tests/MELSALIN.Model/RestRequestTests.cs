/*
 * Runs HttpRestRequester against an HttpListener on a loopback port. A background thread records
 * each request's path, query and X-SessionID header in seen and answers from replies keyed by
 * path, with a 404 and "{}" when no reply is set. The constructor registers the handler factory,
 * network indicator and requester, then signs in through SetToken against the /Token reply, so
 * each test starts with session S1. Tests add their own replies before calling. Dispose disposes
 * the requester and closes the listener, which ends the serving loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using Xunit;
using R = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

namespace ElnoRex.Tests.MELSALINModel {
    // The app's own REST path (HttpRestRequester: sign-in, request, reply or error) against a
    // loopback server, and a screen (the USD rate popup) parsing the reply into its figures.
    [Collection("Forms")]   // it registers its own requester, which the account jobs' tests use too
    public class RestRequestTests : IDisposable {
        sealed class Handlers : Services.IHttpClientHandlerFactory {
            public HttpClientHandler GetHttpClientHandler() => new HttpClientHandler();
        }

        readonly HttpListener server = new HttpListener();
        /// <summary>
        /// Keyed by path to a status code and body. It is concurrent because Serve reads it on its
        /// own thread while tests write it.
        /// </summary>
        readonly ConcurrentDictionary<string, Tuple<int, string>> replies = new ConcurrentDictionary<string, Tuple<int, string>>();
        /// <summary>
        /// Each entry is "path?query sessionId", the form the tests look for.
        /// </summary>
        readonly ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
        readonly Services.IRestRequester req;

        public RestRequestTests() {
            // Port 0 lets the OS pick a free port, and the probe is stopped so the listener can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string baseUri = "http://127.0.0.1:" + port + "/";
            server.Prefixes.Add(baseUri);
            server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // The sign-in reply's SessionID S1 is what later requests must send back.
            replies["/Token"] = Tuple.Create(200, "{\"Result\":\"0\",\"StartupDecision\":0,\"StartupDecisionMessage\":\"\",\"SessionID\":\"S1\",\"AuthenticationResult\":null}");
            MELSALIN.Model.Environment.userAgent = "ElnoRex-test";
            MELSALIN.Model.Environment._readAsStringF = _ => "{}";
            MELSALIN.Services.regist<Services.IHttpClientHandlerFactory>(new Handlers());
            MELSALIN.Services.regist<Services.INetIndiMgr>(new Services.NetIndiMgr());
            req = new Services.HttpRestRequester(baseUri, baseUri);
            MELSALIN.Services.regist(req);
            // Sign-in runs synchronously with a 10-second limit and must succeed, or every test in
            // the class fails at construction.
            Assert.IsType<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>.Success>(
                FSharpAsync.RunSynchronously(req.SetToken(null), 10000, null));
        }

        void Serve() {
            while (server.IsListening) {
                HttpListenerContext ctx;
                // GetContext throws once the listener is closed, and returning ends the thread.
                try { ctx = server.GetContext(); } catch (Exception) { return; }
                seen.Enqueue(ctx.Request.Url.PathAndQuery + " " + ctx.Request.Headers["X-SessionID"]);
                // Matching uses AbsolutePath, so a query string such as ?Currency=USD does not
                // change which reply is picked, while seen keeps it.
                var r = replies.TryGetValue(ctx.Request.Url.AbsolutePath, out var x) ? x : Tuple.Create(404, "{}");
                var body = Encoding.UTF8.GetBytes(r.Item2);
                ctx.Response.StatusCode = r.Item1;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose() {
            ((IDisposable)req).Dispose();
            // Closing the listener ends Serve by making GetContext throw.
            server.Close();
        }

        [Fact]
        public void TheRatePopupAsksForTheUsdRateAndShowsTheParsedFigures() {
            replies["/Message/GetCurrencyConversionRate"] = Tuple.Create(200, "{\"TTS\":151.25,\"TTB\":149.25}");
            var vm = new ModelCommonUtil.ExRateVM();
            vm.OnActivate();
            // OnActivate fetches in the background, so this polls up to 100 × 50 ms (5 s) until
            // TTB leaves 0.
            for (int i = 0; i < 100 && vm.TTBSub.Value == 0m; i++) Thread.Sleep(50);
            // sent with the session id the sign-in gave
            Assert.Contains("/Message/GetCurrencyConversionRate?Currency=USD S1", seen);
            // Both figures come from the JSON reply: TTS 151.25 and TTB 149.25.
            Assert.Equal(151.25m, vm.TTSSub.Value);
            Assert.Equal(149.25m, vm.TTBSub.Value);
        }

        [Fact]
        public void TheStubbingRequesterSendsASharedApiRequestToTheSharedAddress() {
            string baseUri = System.Linq.Enumerable.Single(server.Prefixes);
            // The shared address signs in on its own path, so it needs its own copy of the token
            // reply.
            replies["/shared/Token"] = replies["/Token"];
            replies["/shared/Message/GetCacheTime"] = Tuple.Create(200, "{\"Result\":0}");
            // The second address is the base plus "shared/", so shared calls land under /shared.
            Services.IRestRequester mock = new Services.MockRestRequester(baseUri, baseUri + "shared/");
            try {
                FSharpAsync.RunSynchronously(mock.SetToken(null), 10000, null);
                // no stored reply for it: the request goes on to the shared API
                Assert.IsType<R.Success>(FSharpAsync.RunSynchronously(mock.Request(HttpMethod.Get, "GetCacheTime", "", false, Microsoft.FSharp.Core.FSharpOption<bool>.Some(true)), 10000, null));
                Assert.Contains("/shared/Message/GetCacheTime S1", seen);
            } finally {
                ((IDisposable)mock).Dispose();
            }
        }

        [Fact]
        public void AnHttpErrorComesBackAsTheErrorKindWithTheServerText() {
            // A 400 with error "invalid_account" maps to RETInvalidAcc, and its error_description
            // becomes the message.
            replies["/Message/GetAccountCommission"] = Tuple.Create(400, "{\"error\":\"invalid_account\",\"error_description\":\"口座が無効です\"}");
            var err = Assert.IsType<R.Error>(FSharpAsync.RunSynchronously(req.Request(HttpMethod.Get, "GetAccountCommission", "", false, null), 10000, null));
            Assert.Equal(Services.ReqErrType.RETInvalidAcc, err.Item.Item1);
            Assert.Equal("口座が無効です", err.Item.Item2);

            // A 500 with no error fields falls back to RETOther and the generic errRetryOrOther
            // text.
            replies["/Message/GetAccountCommission"] = Tuple.Create(500, "{}");
            err = Assert.IsType<R.Error>(FSharpAsync.RunSynchronously(req.Request(HttpMethod.Get, "GetAccountCommission", "", false, null), 10000, null));
            Assert.Equal(Services.ReqErrType.RETOther, err.Item.Item1);
            Assert.Equal(ErrorDef.errRetryOrOther, err.Item.Item2);
        }
    }
}
