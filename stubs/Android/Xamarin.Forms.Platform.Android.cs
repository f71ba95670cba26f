// Stand-in for Xamarin.Forms.Platform.Android (the Android half of Xamarin.Forms 5), which cannot be
// had here: only the members that ElnoRex.Droid and AppCommon.Droid use. Forms.Init puts a stand-in
// Device.PlatformServices in place that reports the Android platform and runs main-thread work on the
// main Looper; LoadApplication sets the app going. Renderers keep their element and native control;
// nothing is drawn on a screen.
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
	}

	public static class Forms
	{
		[Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
		public static Context Context { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			Looper.Prepare();
			Device.PlatformServices = new AndroidPlatformServices(activity);
			Device.Info = new AndroidDeviceInfo(activity);
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}

		sealed class ResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		sealed class AndroidDeviceInfo : DeviceInfo
		{
			readonly Android.Content.Res.DisplayMetrics _metrics;

			public AndroidDeviceInfo(Context context) { _metrics = context.Resources.DisplayMetrics; }

			public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);
			public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);
			public override double ScalingFactor => _metrics.Density;
		}

		sealed class AndroidTicker : Ticker
		{
			Timer _timer;

			protected override void EnableTimer()
			{
				_timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
			}

			protected override void DisableTimer()
			{
				_timer?.Dispose();
				_timer = null;
			}
		}

		sealed class AndroidPlatformServices : IPlatformServices
		{
			static readonly HttpClient Http = new HttpClient();
			readonly Context _context;

			public AndroidPlatformServices(Context context) { _context = context; }

			public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
			public string RuntimePlatform => Device.Android;
			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

			public Ticker CreateTicker() => new AndroidTicker();

			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

			public string GetHash(string input) => GetMD5Hash(input);

			public string GetMD5Hash(string input)
			{
				using (var md5 = System.Security.Cryptography.MD5.Create())
				{
					return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
				}
			}

			public Color GetNamedColor(string name) => Color.Default;

			/// <summary>The sizes Android gives Forms' named font sizes.</summary>
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 14;
					case NamedSize.Medium: return 17;
					case NamedSize.Large: return 22;
					case NamedSize.Body: return 16;
					case NamedSize.Caption: return 12;
					case NamedSize.Header: return 96;
					case NamedSize.Title: return 24;
					case NamedSize.Subtitle: return 16;
					default: return 14;
				}
			}

			/// <summary>No native view measures anything here.</summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri);

			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The Android stand-in has no isolated storage.");

			/// <summary>As Forms on Android: the address goes to the browser in a view intent.</summary>
			public void OpenUriAction(Uri uri) => _context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));

			public void QuitApplication() => (_context as Android.App.Activity)?.Finish();

			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Timer timer = null;
				timer = new Timer(_ => Looper.MainLooper.Post(() =>
				{
					if (!callback()) timer.Dispose();
				}), null, interval, interval);
			}
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>
	/// The activity that shows the app: LoadApplication puts the app's MainPage on the screen (the
	/// platform enables it and it appears; a later MainPage or modal page takes its place), the
	/// app's alerts and action sheets are shown as the platform's dialogs, and the back button goes
	/// to the page shown.
	/// </summary>
	public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
	{
		Xamarin.Forms.Application _application;

		public static int ToolbarResource { get; set; }
		public static int TabLayoutResource { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlertRequested);
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheetRequested);
		}

		/// <summary>Makes the app current; its MainPage is what the activity shows.</summary>
		protected void LoadApplication(Xamarin.Forms.Application application)
		{
			_application = application ?? throw new ArgumentNullException(nameof(application));
			Xamarin.Forms.Application.Current = application;
			application.PropertyChanging += (s, e) =>
			{
				if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage)) application.MainPage?.SendDisappearing();
			};
			application.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage)) Show(application.MainPage);
			};
			application.ModalPushed += (s, e) => Show(e.Modal);
			Show(application.MainPage);
		}

		/// <summary>
		/// A page put on the screen gets its platform, it and each element in it (as each gets its
		/// renderer, also those added later), so the page can raise alerts and layouts lay out their
		/// children; it is laid out over the whole screen (in dp, as the page's renderer lays it out)
		/// and appears.
		/// </summary>
		void Show(Page page)
		{
			if (page == null) return;
			page.IsPlatformEnabled = true;
			foreach (var element in page.Descendants()) Enable(element);
			page.DescendantAdded -= OnDescendantAdded;
			page.DescendantAdded += OnDescendantAdded;
			var metrics = Resources.DisplayMetrics;
			page.Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
			page.SendAppearing();
		}

		void OnDescendantAdded(object sender, ElementEventArgs e) => Enable(e.Element);

		void Enable(Element element)
		{
			if (!(element is VisualElement visual)) return;
			visual.IsPlatformEnabled = true;
			visual.FocusChangeRequested -= OnFocusChangeRequested;
			visual.FocusChangeRequested += OnFocusChangeRequested;
		}

		/// <summary>
		/// Focus and unfocus as the renderers do them: the element is focused (an entry takes the
		/// keyboard); a picker's renderer shows its items as a dialog, a click on one selects it,
		/// and the dialog's end takes the focus away.
		/// </summary>
		void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
		{
			var visual = (VisualElement)sender;
			((IElementController)visual).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, args.Focus);
			args.Result = true;
			if (!args.Focus || !(visual is Picker picker)) return;
			var builder = new global::Android.App.AlertDialog.Builder(this);
			builder.SetTitle(picker.Title);
			builder.SetItems(System.Linq.Enumerable.ToArray(picker.Items), (o, e) => ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, e.Which));
			builder.SetNegativeButton(global::Android.Resource.String.Cancel, (o, e) => { });
			var dialog = builder.Create();
			dialog.DismissEvent += (o, e) => ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
			dialog.Show();
		}

		/// <summary>The first start of the activity starts the app (Application.OnStart).</summary>
		protected override void OnStart()
		{
			base.OnStart();
			_application?.SendStart();
		}

		/// <summary>
		/// The page in front (the top modal page, else MainPage) has the back button first; a modal
		/// page that does not take it is closed, else the activity does what it does by default.
		/// </summary>
		public override void OnBackPressed()
		{
			var modals = _application?.MainPage?.Navigation.ModalStack;
			var page = modals != null && modals.Count > 0 ? modals[modals.Count - 1] : _application?.MainPage;
			if (page != null && page.SendBackButtonPressed()) return;
			if (modals != null && modals.Count > 0)
			{
				_application.MainPage.Navigation.PopModalAsync();
				return;
			}
			base.OnBackPressed();
		}

		/// <summary>An alert: a title, a message, the accept button (true) and the cancel button (false).</summary>
		void OnAlertRequested(Page sender, AlertArguments arguments)
		{
			var builder = new global::Android.App.AlertDialog.Builder(this);
			builder.SetTitle(arguments.Title);
			builder.SetMessage(arguments.Message);
			if (arguments.Accept != null) builder.SetPositiveButton(arguments.Accept, (o, args) => arguments.SetResult(true));
			builder.SetNegativeButton(arguments.Cancel, (o, args) => arguments.SetResult(false));
			var dialog = builder.Create();
			dialog.CancelEvent += (o, args) => arguments.SetResult(false);
			dialog.Show();
		}

		/// <summary>An action sheet: its buttons as the dialog's items, cancel and destruction as its buttons.</summary>
		void OnActionSheetRequested(Page sender, ActionSheetArguments arguments)
		{
			var builder = new global::Android.App.AlertDialog.Builder(this);
			builder.SetTitle(arguments.Title);
			var items = System.Linq.Enumerable.ToArray(arguments.Buttons);
			builder.SetItems(items, (o, args) => arguments.Result.TrySetResult(items[args.Which]));
			if (arguments.Cancel != null) builder.SetPositiveButton(arguments.Cancel, (o, args) => arguments.Result.TrySetResult(arguments.Cancel));
			if (arguments.Destruction != null) builder.SetNegativeButton(arguments.Destruction, (o, args) => arguments.Result.TrySetResult(arguments.Destruction));
			var dialog = builder.Create();
			dialog.SetCanceledOnTouchOutside(true);
			dialog.CancelEvent += (o, args) => arguments.SetResult(null);
			dialog.Show();
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }
		public TElement NewElement { get; }
	}

	public interface IVisualElementRenderer : IRegisterable, IDisposable
	{
		VisualElement Element { get; }
		VisualElementTracker Tracker { get; }
		ViewGroup ViewGroup { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	/// <summary>Keeps the native view placed where the element's bounds put it, in pixels.</summary>
	public class VisualElementTracker : IDisposable
	{
		readonly IVisualElementRenderer _renderer;

		public VisualElementTracker(IVisualElementRenderer renderer) { _renderer = renderer; }

		public void UpdateLayout()
		{
			var b = _renderer.Element.Bounds;
			var d = _renderer.View.Context.Resources.DisplayMetrics.Density;
			_renderer.View.Layout((int)(b.X * d), (int)(b.Y * d), (int)((b.X + b.Width) * d), (int)((b.Y + b.Height) * d));
		}

		public void Dispose() { }
	}

	/// <summary>
	/// Binds an element: follows its property changes and attaches its platform effects to this view
	/// (container) and its native control.
	/// </summary>
	public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
	{
		public VisualElementRenderer(Context context) : base(context) { }

		public TElement Element { get; private set; }
		public VisualElementTracker Tracker { get; private set; }
		public ViewGroup ViewGroup => this;
		public global::Android.Views.View View => this;
		VisualElement IVisualElementRenderer.Element => Element;

		void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

		public void SetElement(TElement element)
		{
			var oldElement = Element;
			if (oldElement != null) oldElement.PropertyChanged -= OnElementPropertyChanged;
			Element = element;
			if (element != null)
			{
				element.PropertyChanged += OnElementPropertyChanged;
				if (Tracker == null) Tracker = new VisualElementTracker(this);
			}
			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
			if (element != null) element.EffectControlProvider = this;
		}

		void IEffectControlProvider.RegisterEffect(Effect effect)
		{
			if (effect is PlatformEffect platformEffect) OnRegisterEffect(platformEffect);
		}

		protected virtual void OnRegisterEffect(PlatformEffect effect)
		{
			effect.SetContainer(this);
			effect.SetControl(this);
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && Element != null) Element.PropertyChanged -= OnElementPropertyChanged;
			base.Dispose(disposing);
		}
	}

	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
		where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
	{
		public ViewRenderer(Context context) : base(context) { }

		public TNativeView Control { get; private set; }

		protected virtual TNativeView CreateNativeControl() => null;

		protected void SetNativeControl(TNativeView control) { Control = control; }

		protected override void OnRegisterEffect(PlatformEffect effect)
		{
			base.OnRegisterEffect(effect);
			effect.SetControl(Control);
		}

		/// <summary>The first element gets the native control.</summary>
		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (e.NewElement != null && Control == null) SetNativeControl(CreateNativeControl());
			base.OnElementChanged(e);
		}
	}

	public class ViewRenderer : ViewRenderer<Xamarin.Forms.View, global::Android.Views.View>
	{
		public ViewRenderer(Context context) : base(context) { }
	}

	public class DefaultRenderer : VisualElementRenderer<Xamarin.Forms.View>
	{
		public DefaultRenderer(Context context) : base(context) { }
	}

	public class BoxRenderer : VisualElementRenderer<BoxView>
	{
		public BoxRenderer(Context context) : base(context) { }
	}

	public class FrameRenderer : VisualElementRenderer<Frame>
	{
		public FrameRenderer(Context context) : base(context) { }
	}

	public class LabelRenderer : ViewRenderer<Label, TextView>
	{
		public LabelRenderer(Context context) : base(context) { }

		[Obsolete("This constructor is obsolete as of version 2.5. Please use LabelRenderer(Context) instead.")]
		public LabelRenderer() : base(Forms.Context) { }

		protected override TextView CreateNativeControl() => new TextView(Context);
	}

	public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
	{
		public DatePickerRenderer(Context context) : base(context) { }

		protected override EditText CreateNativeControl() => new EditText(Context);
	}

	public class WebViewRenderer : ViewRenderer<Xamarin.Forms.WebView, global::Android.Webkit.WebView>
	{
		public WebViewRenderer(Context context) : base(context) { }

		protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
	}

	public class SliderRenderer : ViewRenderer<Slider, SeekBar>
	{
		public SliderRenderer(Context context) : base(context) { }

		protected override SeekBar CreateNativeControl() => new SeekBar(Context);
	}

	public class SwitchRenderer : ViewRenderer<Xamarin.Forms.Switch, global::Android.Widget.Switch>
	{
		public SwitchRenderer(Context context) : base(context) { }

		protected override global::Android.Widget.Switch CreateNativeControl() => new global::Android.Widget.Switch(Context);
	}

	public abstract class PlatformEffect : PlatformEffect<ViewGroup, global::Android.Views.View>
	{
	}

	public static class RendererFactory
	{
		/// <summary>Creates the renderer registered for the element's type (or a plain one) and binds it.</summary>
		[Obsolete("GetRenderer is obsolete as of version 2.5. Please use Platform.CreateRendererWithContext instead.")]
		public static IVisualElementRenderer GetRenderer(VisualElement element)
		{
			var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, Forms.Context)
				?? new DefaultRenderer(Forms.Context);
			renderer.SetElement(element);
			return renderer;
		}
	}

	public static class ColorExtensions
	{
		public static AColor ToAndroid(this Color self) =>
			AColor.Argb((byte)(byte.MaxValue * self.A), (byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B));
	}

	public static class ContextExtensions
	{
		public static float ToPixels(this Context self, double dp) => (float)(dp * self.Resources.DisplayMetrics.Density);
	}

	public static class FormattedStringExtensions
	{
		/// <summary>The spans' text, one after another; styles are not kept here.</summary>
		public static global::Android.Text.SpannableString ToAttributed(this FormattedString formattedString, Font defaultFont, Color defaultForegroundColor, TextView view)
		{
			var text = new System.Text.StringBuilder();
			foreach (var span in formattedString.Spans) text.Append(span.Text);
			return new global::Android.Text.SpannableString(text.ToString());
		}
	}
}

namespace FFImageLoading.Forms.Platform
{
	/// <summary>Stand-in for the Android part of FFImageLoading: Init registers nothing here.</summary>
	public class CachedImageRenderer
	{
		public static void Init(bool? enableFastRenderer) { }
	}
}
