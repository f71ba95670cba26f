using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>
    /// The app's resources (App.xaml's dictionaries and the light colour pattern) in the shared
    /// Application for one test, and the helpers the screen tests share.
    /// </summary>
    sealed class ViewTestScope : IDisposable {
        readonly ResourceDictionary[] _res;
        public ViewTestScope() {
            FormsTestPlatform.Init();
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            // the settings files the app ships (props.json, ...), where no test put a reader
            MELSALIN.Model.Environment._readAsStringF ??= f => {
                using var r = new StreamReader(typeof(AppResources).Assembly.GetManifestResourceStream("ElnoRex.settings." + f));
                return r.ReadToEnd();
            };
            var app = AppXamlResources();
            // one level deep, as in the app (the indexer does not look into a merged dictionary's merged ones)
            _res = app.MergedDictionaries.Append(app).ToArray();
            app.MergedDictionaries.Clear();
            foreach (var d in _res) Application.Current.Resources.MergedDictionaries.Add(d);
            // the light colour pattern, read as the app's setupColor reads it and written where
            // ColorPatternUtil.Change writes it (the app's own dictionary; UIUtil.ToColor looks only there)
            var light = AppCommon.Utils.ColorPatternUtil.LoadColorPatternFromXml(typeof(AppResources).Assembly, "ElnoRex.ColorPatterns.xml", "Light");
            foreach (var c in light) Application.Current.Resources[c.Key] = c.Value;
            _colours = light.Keys.ToArray();
        }
        readonly string[] _colours;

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

        /// <summary>A store the start registers (the foreign-market setting, the refine save), over a storage with no files.</summary>
        public static T OverNoFiles<T>() where T : new() {
            MELSALIN.Services.regist<Storage.IStorageMgr>(new NoFiles());
            return new T();
        }

        sealed class NoFiles : Storage.IStorageMgr {
            public IObservable<User> CurrentUserOb => throw new NotSupportedException();
            public string ToUserFilePath(User user, string path) => path;
            public FSharpOption<string> ReadAsStringCurrent(string path) => null;
            public void WriteAsStringCurrent(string path, string s) { }
            public FSharpOption<string> ReadAsStringBy(User user, string path) => null;
            public void WriteAsStringBy(User user, string path, string s) { }
            public FSharpOption<string> ReadAsString(string path) => null;
            public void WriteAsString(string path, string s) { }
        }

        /// <summary>
        /// App.xaml's Application.Resources (AppResources merged, the app's templates) read from the
        /// part's App.xaml at run time.
        /// </summary>
        static ResourceDictionary AppXamlResources() {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            const string path = "ElnoRex/src/ElnoRex/App.xaml";
            while (!File.Exists(Path.Combine(dir.FullName, path))) dir = dir.Parent;
            // its own namespaces (no assembly named) are ElnoRex's
            var xaml = Regex.Replace(File.ReadAllText(Path.Combine(dir.FullName, path)), "\"clr-namespace:([\\w.]+)\"", "\"clr-namespace:$1;assembly=ElnoRex\"");
            var app = XDocument.Parse(xaml);
            var dict = app.Root.Elements().Single(e => e.Name.LocalName == "Application.Resources").Elements().Single();
            return new ResourceDictionary().LoadFromXaml(dict.ToString());
        }

        /// <summary>The user's settings as a screen's view model reads them (no storage).</summary>
        public sealed class Settings : Setting.ISettingMgr {
            public Setting.UserSetting UserSetting { get; } = new ElnoRex.Tests.ElnoRexFS.PassSaveSettings().UserSetting;
            public Setting.GlobalSetting GlobalSetting => throw new NotSupportedException();
            public IObservable<Setting.GlobalSetting> GlobalSettingOb => throw new NotSupportedException();
            public void UpdGlobalSetting(System.Collections.Generic.IEnumerable<string> keys, Setting.GlobalSetting g) => throw new NotSupportedException();
            public IObservable<FSharpOption<Setting.UserSetting>> UserSettingOptOb =>
                new CommonUtil.Subject<FSharpOption<Setting.UserSetting>>(FSharpOption<Setting.UserSetting>.Some(UserSetting)).AsObservable();
            public void UpdUserSetting(System.Collections.Generic.IEnumerable<string> keys, Setting.UserSetting u) => throw new NotSupportedException();
            public event FSharpHandler<Tuple<System.Collections.Generic.IEnumerable<string>, Setting.UserSetting>> UserSettingChanged { add { } remove { } }
            public event FSharpHandler<Tuple<System.Collections.Generic.IEnumerable<string>, Setting.GlobalSetting>> GlobalSettingChanged { add { } remove { } }
            public FSharpOption<User> CurUserOpt => null;
            public IEvent<FSharpHandler<Unit>, Unit> CurUserChanged => new FSharpEvent<Unit>().Publish;
        }

        public void Dispose() {
            foreach (var d in _res) Application.Current.Resources.MergedDictionaries.Remove(d);
            foreach (var k in _colours) Application.Current.Resources.Remove(k);
        }

        /// <summary>A row of the list's template bound to one reply row (its KV values).</summary>
        public static View Row(ListView list, params (string key, string value)[] kv) {
            var cell = (ViewCell)list.ItemTemplate.CreateContent();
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
