// Stand-in for Android.Graphics (and its Drawables) of Mono.Android, which cannot be had here: only
// the members that AdGraphics and the renderers of ElnoRex.Droid and AppCommon.Droid draw with. Nothing reaches a
// screen: a Canvas keeps its size, clip state and the texts drawn on it, a Paint its settings, and
// text is measured with fixed proportions of the text size.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int _argb;

		public Color(int argb) { _argb = argb; }

		public byte A => (byte)((_argb >> 24) & 0xff);
		public byte R => (byte)((_argb >> 16) & 0xff);
		public byte G => (byte)((_argb >> 8) & 0xff);
		public byte B => (byte)(_argb & 0xff);

		public static Color Argb(int alpha, int red, int green, int blue) =>
			new Color(((alpha & 0xff) << 24) | ((red & 0xff) << 16) | ((green & 0xff) << 8) | (blue & 0xff));

		public static Color Transparent => new Color(0);
		public static Color White => Argb(255, 255, 255, 255);
		public static Color Gray => Argb(255, 136, 136, 136);

		public int ToArgb() => _argb;

		public static implicit operator int(Color color) => color._argb;
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public class Typeface : Java.Lang.Object
	{
		public string FamilyName { get; private set; }
		public TypefaceStyle Style { get; private set; }

		public static Typeface Default { get; } = new Typeface { FamilyName = "sans-serif" };

		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface { FamilyName = familyName, Style = style };
		public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface { FamilyName = family?.FamilyName, Style = style };
	}

	public class Shader : Java.Lang.Object
	{
		public enum TileMode
		{
			Clamp = 0,
			Repeat = 1,
			Mirror = 2,
		}
	}

	public class LinearGradient : Shader
	{
		public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
			: this(x0, y0, x1, y1, new int[] { color0, color1 }, null, tile) { }

		/// <summary>
		/// The coordinates and positions are dropped here, while Android uses them to place the
		/// gradient's colors.
		/// </summary>
		public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
		{
			Colors = colors;
			Tile = tile;
		}

		public int[] Colors { get; }
		public TileMode Tile { get; }
	}

	public class PorterDuff : Java.Lang.Object
	{
		public enum Mode
		{
			SrcIn = 5,
			SrcAtop = 9,
		}
	}

	public class Paint : Java.Lang.Object
	{
		public enum Style
		{
			Fill = 0,
			Stroke = 1,
			FillAndStroke = 2,
		}

		public class FontMetrics : Java.Lang.Object
		{
			public float Ascent;
			public float Descent;
		}

		public Color Color { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; } = 12f;
		public bool AntiAlias { get; set; }
		public bool Dither { get; set; }
		public Style PaintStyle { get; private set; }
		public Typeface Typeface { get; private set; } = Typeface.Default;
		public Shader Shader { get; private set; }

		public void SetStyle(Style style) { PaintStyle = style; }
		public Typeface SetTypeface(Typeface typeface) { Typeface = typeface; return typeface; }
		public Shader SetShader(Shader shader) { Shader = shader; return shader; }

		/// <summary>Each character advances half the text size.</summary>
		public float MeasureText(string text) => text.Length * TextSize * 0.5f;

		/// <summary>
		/// The bounds here depend only on the text size and the character count, not on the glyphs
		/// or the Typeface as on Android; for TextSize 12 and "abc", Top is -9, Bottom is 3 (2.4
		/// rounded up) and Right is 18.
		/// </summary>
		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Left = 0;
			bounds.Top = -(int)Math.Ceiling(TextSize * 0.75f);
			bounds.Right = (int)Math.Ceiling(MeasureText(text.Substring(start, end - start)));
			bounds.Bottom = (int)Math.Ceiling(TextSize * 0.2f);
		}

		/// <summary>
		/// These are fixed fractions of the text size, whatever the Typeface, where Android reads
		/// them from the font; TextSize 12 gives Ascent -11.16 and Descent 2.88.
		/// </summary>
		public FontMetrics GetFontMetrics() => new FontMetrics { Ascent = -TextSize * 0.93f, Descent = TextSize * 0.24f };
	}

	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;

		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
	}

	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;

		public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

		public void Inset(float dx, float dy)
		{
			Left += dx; Top += dy; Right -= dx; Bottom -= dy;
		}
	}

	public class PointF : Java.Lang.Object
	{
		public float X;
		public float Y;

		public PointF(float x, float y) { X = x; Y = y; }
	}

	public class Bitmap : Java.Lang.Object
	{
	}

	/// <summary>Keeps the segments and shapes added, as drawing calls hand them on.</summary>
	public class Path : Java.Lang.Object
	{
		public enum Direction
		{
			Cw = 0,
			Ccw = 1,
		}

		public int Count { get; private set; }

		public void MoveTo(float x, float y) { Count++; }
		public void LineTo(float x, float y) { Count++; }
		public void AddCircle(float x, float y, float radius, Direction dir) { Count++; }
		public void AddRoundRect(float left, float top, float right, float bottom, float rx, float ry, Direction dir) { Count++; }
		public void AddPath(Path src) { Count += src.Count; }
	}

	/// <summary>A drawing surface of a given size; draw calls leave no pixels here, only the texts drawn.</summary>
	public class Canvas : Java.Lang.Object
	{
		readonly Stack<int> _saves = new Stack<int>();

		public Canvas() { }
		public Canvas(int width, int height) { Width = width; Height = height; }

		public int Width { get; }
		public int Height { get; }
		public int SaveCount => _saves.Count;
		public List<string> Texts { get; } = new List<string>();

		/// <summary>
		/// SaveCount starts at 0 in this stub, while Android's save count starts at 1.
		/// </summary>
		public int Save() { _saves.Push(_saves.Count); return _saves.Count; }
		public void Restore() { _saves.Pop(); }
		public void Scale(float sx, float sy) { }

		/// <summary>
		/// Every clip returns true in this stub, while Android returns false when the resulting
		/// clip is empty.
		/// </summary>
		public bool ClipRect(Rect rect) => true;
		public bool ClipRect(float left, float top, float right, float bottom) => true;
		public bool ClipPath(Path path) => true;

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
		public void DrawLines(float[] pts, Paint paint) { }
		public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
		public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public void DrawText(string text, float x, float y, Paint paint) { Texts.Add(text); }
		public void DrawPath(Path path, Paint paint) { }
		public void DrawPaint(Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public Color? ColorFilter { get; private set; }

		/// <summary>
		/// The mode is ignored here; only the color is kept.
		/// </summary>
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
	}

	public class ShapeDrawable : Drawable
	{
		public ShapeDrawable(Shapes.Shape shape) { Shape = shape; }

		public Shapes.Shape Shape { get; }
		public Paint Paint { get; } = new Paint();
	}

	public enum ShapeType
	{
		Rectangle = 0,
		Oval = 1,
		Line = 2,
		Ring = 3,
	}

	public class GradientDrawable : Drawable
	{
		public ShapeType Shape { get; private set; }
		public int Color { get; private set; }
		public float CornerRadius { get; private set; }
		public int StrokeWidth { get; private set; }
		public Color StrokeColor { get; private set; }

		public void SetShape(ShapeType shape) { Shape = shape; }
		public void SetColor(int argb) { Color = argb; }
		public void SetCornerRadius(float radius) { CornerRadius = radius; }
		public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
	}

	public class StateListDrawable : Drawable
	{
		public List<KeyValuePair<int[], Drawable>> States { get; } = new List<KeyValuePair<int[], Drawable>>();

		public void AddState(int[] stateSet, Drawable drawable) { States.Add(new KeyValuePair<int[], Drawable>(stateSet, drawable)); }
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public class Shape : Java.Lang.Object
	{
	}

	public class RectShape : Shape
	{
	}
}
