using System;
using System.Linq;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Common;
using MELSALIN.Model;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>
    /// The app's resources (AppResources with a colour of the colour patterns, as the app loads at
    /// start) in the shared Application for one test, and the helpers the screen tests share.
    /// </summary>
    sealed class ViewTestScope : IDisposable {
        readonly AppResources _res;
        public ViewTestScope() {
            FormsTestPlatform.Init();
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            _res = new AppResources();
            _res["SeparateLineColor"] = Color.Gray;
            Application.Current.Resources.MergedDictionaries.Add(_res);
        }
        /// <summary>
        /// Screens whose view model asks the server when bound: the app's requester stands in the
        /// registry; where no test put one there, one that never replies (the screen stays as built).
        /// </summary>
        public static void NoReplyServer() {
            try { MELSALIN.Services.resolve<Services.IRestRequester>(); }
            catch (InvalidOperationException) { MELSALIN.Services.regist<Services.IRestRequester>(new NoReply()); }
        }

        sealed class NoReply : Services.IRestRequester {
            static FSharpAsync<T> Never<T>() => FSharpAsync.AwaitTask(new TaskCompletionSource<T>().Task);
            public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> Request(HttpMethod p0, string req, string qParam, bool asPoll, FSharpOption<bool> fromSharedASP) => Never<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>>();
            public FSharpAsync<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> Request(HttpMethod p0, string req, string qParam, string body, bool asPoll, FSharpOption<bool> fromSharedASP) => Never<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>>();
            public FSharpAsync<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> SetToken(FSharpOption<Tuple<string, string>> userPassOpt) => Never<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>();
            public IEvent<FSharpHandler<Unit>, Unit> UnAuthEvt => new FSharpEvent<Unit>().Publish;
            public FSharpAsync<FSharpOption<string>> GetToken() => Never<FSharpOption<string>>();
            public string BaseUri => "https://trade.example/Api/";
        }

        public void Dispose() => Application.Current.Resources.MergedDictionaries.Remove(_res);

        /// <summary>A row of the list's template bound to one reply row (its KV values).</summary>
        public static View Row(ListView list, params (string key, string value)[] kv) {
            var content = list.ItemTemplate is DataTemplateSelector sel
                ? sel.SelectTemplate(Kv(kv), list).CreateContent() : list.ItemTemplate.CreateContent();
            var cell = (ViewCell)content;
            cell.Parent = list;
            cell.BindingContext = Kv(kv);
            return cell.View;
        }

        public static KVOwner Kv(params (string key, string value)[] kv) {
            var o = new KVOwner();
            ((IKVOwner)o).SetKV(kv.Select(p => Tuple.Create(p.key, p.value)).ToArray());
            return o;
        }

        /// <summary>Every element under e (itself first), in layout order.</summary>
        public static System.Collections.Generic.IEnumerable<Element> All(Element e) {
            yield return e;
            var children = e is IElementController ec ? ec.LogicalChildren : Enumerable.Empty<Element>();
            foreach (var c in children.ToArray())
                foreach (var d in All(c)) yield return d;
        }
    }
}
