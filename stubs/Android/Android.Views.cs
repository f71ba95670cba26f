// Stand-in for Android.Views, Android.Widget, Android.Text, Android.Util, Android.Webkit and
// Android.Animation of Mono.Android, which cannot be had here: only the members that ElnoRex.Droid and
// AppCommon.Droid use. Views keep the state set on them; nothing is laid out on a screen or drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Animation
{
	public class StateListAnimator : Java.Lang.Object
	{
	}
}

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
	}
}

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
	}

	public enum TextAlignment
	{
		Inherit = 0,
		Gravity = 1,
		TextStart = 2,
		TextEnd = 3,
		Center = 4,
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
	}

	/// <summary>A touch: the action and one position per pointer.</summary>
	public sealed class MotionEvent : Java.Lang.Object
	{
		readonly float[] _xs, _ys;

		public MotionEvent(MotionEventActions action, float[] xs, float[] ys)
		{
			Action = action;
			_xs = xs;
			_ys = ys;
		}

		public MotionEventActions Action { get; }
		public int PointerCount => _xs.Length;

		/// <summary>
		/// Ids always equal indices in this stub, while on Android an id can differ from its index
		/// once other pointers have lifted.
		/// </summary>
		public int GetPointerId(int pointerIndex) => pointerIndex;
		public float GetX() => _xs[0];
		public float GetY() => _ys[0];
		public float GetX(int pointerIndex) => _xs[pointerIndex];
		public float GetY(int pointerIndex) => _ys[pointerIndex];
	}

	public interface IViewParent
	{
		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
	}

	public class View : Java.Lang.Object
	{
		public View(Context context) { Context = context; }

		public Context Context { get; }
		public IViewParent Parent { get; internal set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int PaddingStart { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingEnd { get; private set; }
		public int PaddingBottom { get; private set; }
		public Drawable Background { get; set; }
		public Color? BackgroundColor { get; private set; }
		public int BackgroundResource { get; private set; }
		public TextAlignment TextAlignment { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Android.Animation.StateListAnimator StateListAnimator { get; set; }
		public bool WillNotDraw { get; private set; }

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
		}

		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;

		public void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingStart = left; PaddingTop = top; PaddingEnd = right; PaddingBottom = bottom;
		}

		public void SetBackgroundColor(Color color) { BackgroundColor = color; }
		public void SetBackgroundResource(int resid) { BackgroundResource = resid; }
		public void SetWillNotDraw(bool willNotDraw) { WillNotDraw = willNotDraw; }
		public void SetWillNotCacheDrawing(bool willNotCacheDrawing) { }
		public void Invalidate() { }

		/// <summary>Places the view; a change of size reaches OnSizeChanged and LayoutChange.</summary>
		public void Layout(int l, int t, int r, int b)
		{
			int oldw = Width, oldh = Height;
			Width = r - l;
			Height = b - t;
			if (oldw != Width || oldh != Height) OnSizeChanged(Width, Height, oldw, oldh);
			LayoutChange?.Invoke(this, new LayoutChangeEventArgs());
		}

		public virtual void Draw(Canvas canvas) { }
		public virtual bool OnTouchEvent(MotionEvent e) => false;

		/// <summary>A touch as Android delivers it: to the Touch listener first (handled unless it says not), else to OnTouchEvent; true when the view takes it.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled) return true;
			}
			return OnTouchEvent(e);
		}
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnDetachedFromWindow() { }
	}

	public class ViewGroup : View, IViewParent
	{
		public ViewGroup(Context context) : base(context) { }

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; }
			public int Height { get; }
		}

		public bool DisallowIntercept { get; private set; }

		public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

		/// <summary>Puts a child view in this group, which becomes its parent.</summary>
		public void AddView(View child) { child.Parent = this; }

		/// <summary>
		/// A touch on the group where no child view takes it (the stand-in lays out none): a down
		/// clears the disallow flag and is offered to OnInterceptTouchEvent, then the group itself
		/// takes each event as a view does.
		/// </summary>
		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			if (ev.Action == MotionEventActions.Down)
			{
				DisallowIntercept = false;
				// Its result is ignored here, as there is no child to send the event to instead.
				OnInterceptTouchEvent(ev);
			}
			return base.DispatchTouchEvent(ev);
		}

		public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
			DisallowIntercept = disallowIntercept;
			Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
		}
	}
}

namespace Android.Text
{
	public static class TextUtils
	{
		public enum TruncateAt
		{
			Start = 0,
			Middle = 1,
			End = 2,
			Marquee = 3,
		}
	}

	/// <summary>Styled text; the stand-in keeps the plain characters.</summary>
	public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
	{
		readonly string _text;

		public SpannableString(string text) { _text = text; }

		public override string ToString() => _text;
	}
}

namespace Android.Widget
{
	public class TextView : Android.Views.View
	{
		public TextView(Context context) : base(context) { }

		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
			Editable = 2,
		}

		public string Text { get; private set; }
		/// <summary>
		/// Setting this leaves Text unchanged in this stub, while on Android both read the same
		/// text.
		/// </summary>
		public Java.Lang.ICharSequence TextFormatted { get; set; }
		public float TextSize { get; set; } = 14f;
		public Android.Views.GravityFlags Gravity { get; set; }
		public Android.Text.TextUtils.TruncateAt? Ellipsize { get; set; }
		public int MaxLines { get; private set; } = int.MaxValue;
		public bool SingleLine { get; private set; }
		public bool IncludeFontPadding { get; private set; } = true;
		public float LineSpacingExtra { get; private set; }
		public float LineSpacingMultiplier { get; private set; } = 1f;
		public Typeface Typeface { get; private set; }

		public void SetText(string text, BufferType type) { Text = text; }
		/// <summary>
		/// Dip is scaled by ScaledDensity here, as Sp is, while Android scales Dip by Density; with
		/// ScaledDensity 2, a size of 10 becomes 20 for either unit.
		/// </summary>
		public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { TextSize = size * (unit == Android.Util.ComplexUnitType.Px ? 1f : Context.Resources.DisplayMetrics.ScaledDensity); }
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = Typeface.Create(tf, style); }
		public void SetSingleLine() => SetSingleLine(true);
		/// <summary>
		/// SetSingleLine(false) leaves MaxLines as it was in this stub, while Android resets it to
		/// unlimited.
		/// </summary>
		public void SetSingleLine(bool singleLine) { SingleLine = singleLine; if (singleLine) MaxLines = 1; }
		public void SetIncludeFontPadding(bool includepad) { IncludeFontPadding = includepad; }
		/// <summary>
		/// Only MaxLines is set here, while Android's SetLines sets both the minimum and the
		/// maximum line count.
		/// </summary>
		public void SetLines(int lines) { MaxLines = lines; }
		public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
		public void SetLineSpacing(float add, float mult) { LineSpacingExtra = add; LineSpacingMultiplier = mult; }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class CompoundButton : Button
	{
		public CompoundButton(Context context) : base(context) { }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}

		bool _checked;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value) return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }

		public Drawable TrackDrawable { get; } = new Drawable();
		public Drawable ThumbDrawable { get; } = new Drawable();
	}

	public class SeekBar : Android.Views.View
	{
		public SeekBar(Context context) : base(context) { }

		public ColorStateList ProgressBackgroundTintList { get; set; }
		public PorterDuff.Mode? ProgressBackgroundTintMode { get; set; }
	}
}

namespace Android.Webkit
{
	public interface IWebResourceRequest
	{
		Android.Net.Uri Url { get; }
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool UseWideViewPort { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool DisplayZoomControls { get; set; }
		public bool SupportMultipleWindows { get; private set; }
		public bool SupportZoom { get; private set; }

		public void SetSupportMultipleWindows(bool support) { SupportMultipleWindows = support; }
		public void SetSupportZoom(bool support) { SupportZoom = support; }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Android.OS.Message resultMsg) => false;
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
	}

	/// <summary>Loads nothing here: LoadUrl keeps the url asked for.</summary>
	public class WebView : Android.Views.View
	{
		public WebView(Context context) : base(context) { }

		public class WebViewTransport : Java.Lang.Object
		{
			public WebView WebView { get; set; }
		}

		public WebSettings Settings { get; } = new WebSettings();
		public WebChromeClient WebChromeClient { get; private set; }
		public WebViewClient WebViewClient { get; private set; }
		public string Url { get; private set; }

		public void SetWebChromeClient(WebChromeClient client) { WebChromeClient = client; }
		public void SetWebViewClient(WebViewClient client) { WebViewClient = client; }
		public void LoadUrl(string url) { Url = url; }
	}

	/// <summary>The web views' cookie store: cookie strings by domain.</summary>
	public class CookieManager : Java.Lang.Object
	{
		readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> _cookies =
			new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

		public static CookieManager Instance { get; } = new CookieManager();

		public bool AcceptCookie { get; private set; }

		public void SetAcceptCookie(bool accept) { AcceptCookie = accept; }
		public void RemoveAllCookie() { _cookies.Clear(); }

		/// <summary>
		/// Cookies are keyed by the url string exactly as passed, and each value is appended even
		/// when it repeats a cookie name, where Android replaces the cookie of that name.
		/// </summary>
		public void SetCookie(string url, string value)
		{
			if (!_cookies.TryGetValue(url, out var list)) _cookies[url] = list = new System.Collections.Generic.List<string>();
			list.Add(value);
		}

	}
}
