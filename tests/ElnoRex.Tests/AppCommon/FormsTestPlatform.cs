using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Tests.AppCommonTests {
    /// <summary>
    /// Forms.Init is not available on net10: this puts a plain Device.PlatformServices in place
    /// (platform "Android", work runs on the calling thread, timers wait in Timers until run).
    /// </summary>
    public sealed class FormsTestPlatform : IPlatformServices {
        public static readonly FormsTestPlatform Instance = new FormsTestPlatform();
        public readonly List<Func<bool>> Timers = new List<Func<bool>>();
        /// <summary>The addresses Device.OpenUri handed to the platform (a phone's browser), oldest first.</summary>
        public readonly List<Uri> Opened = new List<Uri>();

        static readonly object Gate = new object();

        /// <summary>Also makes one Application current (for all tests) and adds the given resources to it.</summary>
        public static void Init(params (string key, object value)[] resources) {
            lock (Gate) {
                Device.PlatformServices = Instance;
                if (Application.Current == null) {
                    DependencyService.Register<ISystemResourcesProvider, NoSystemResources>();
                    Application.Current = new Application();
                }
                foreach (var (key, value) in resources) Application.Current.Resources[key] = value;
            }
        }

        public sealed class NoSystemResources : ISystemResourcesProvider {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        public void RunTimers() {
            var due = Timers.ToArray();
            Timers.Clear();
            foreach (var t in due) if (t()) Timers.Add(t);
        }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => new StillTicker();
        /// <summary>Animations start and stay at their first frame (no frames tick).</summary>
        /// <remarks>Animations start on any thread here (work runs on its caller's): the ticker's list of
        /// animations is changed and brought to its end one caller at a time.</remarks>
        public sealed class StillTicker : Ticker {
            readonly object _gate = new object();
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
            public override int Insert(Func<long, bool> timeout) { lock (_gate) return base.Insert(timeout); }
            public override void Remove(int handle) { lock (_gate) base.Remove(handle); }
            public override void Remove(int handle, IDispatcher dispatcher) { lock (_gate) base.Remove(handle, dispatcher); }
            /// <summary>Brings the running animations to their end, as the device's ticker would.</summary>
            public void Finish() { lock (_gate) SendFinish(); }
        }
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => input;
        public string GetMD5Hash(string input) => input;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) { lock (Opened) Opened.Add(uri); }
        public void StartTimer(TimeSpan interval, Func<bool> callback) { lock (Timers) Timers.Add(callback); }
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }
}
