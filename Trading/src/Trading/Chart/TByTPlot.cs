/*
 * Describes how a chart series is drawn as one of three shapes: dots only, dots joined by a line,
 * or a line only. It is modelled as a closed sum type whose cases are nested subclasses. Callers
 * build a value through the static New factories, then branch on Tag or the Is properties and read
 * that case's fields. Colors are held as functions taking unit, so a color is produced each time
 * the function is invoked rather than stored. Every field is readonly and set once in a case
 * constructor, and the debug views and __DebugDisplay only read them.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
  [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [global::Microsoft.FSharp.Core.ReflectedDefinition]
  public abstract  class TByTPlot
  {
    /// <summary>
    /// The internal constructor keeps the set of cases closed outside this assembly, which is what
    /// lets Tag's three-way test treat every remaining instance as TByTDot.
    /// </summary>
    internal TByTPlot()
    {
    }

    /// <summary>
    /// The case index 0 in this attribute must agree with the value Tag returns for TByTDot, and
    /// likewise 1 and 2 below, so reordering cases has to change both together.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static TByTPlot NewTByTDot(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF)
    {
      return new TByTPlot.TByTDot(_dotCF);
    }

    public bool IsTByTDot
    {
      get
      {
        return this is TByTPlot.TByTDot;
      }
    }

    /// <summary>
    /// Width is stored exactly as given, with no range check, so zero or negative widths are kept
    /// and handed on to whatever draws the line.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static TByTPlot NewTByTDotLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF, double _width)
    {
      return new TByTPlot.TByTDotLine(_dotCF, _lineCF, _width);
    }

    public bool IsTByTDotLine
    {
      get
      {
        return this is TByTPlot.TByTDotLine;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static TByTPlot NewTByTLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF, double _width)
    {
      return new TByTPlot.TByTLine(_lineCF, _width);
    }

    public bool IsTByTLine
    {
      get
      {
        return this is TByTPlot.TByTLine;
      }
    }

    /// <summary>
    /// Tag maps each case to its union index by type tests in a fixed order. TByTLine gives 2,
    /// TByTDotLine gives 1, and anything else falls through to 0. A TByTDotLine value, for example,
    /// fails the first test and gets 1 at the second, while TByTDot is only recognised by
    /// elimination.
    /// </summary>
    public int Tag
    {
      get
      {
        TByTPlot a = this;
        int b;
        if (a is TByTPlot.TByTLine)
        {
          b = 2;
        }
        else
        {
          if (a is TByTPlot.TByTDotLine)
          {
            b = 1;
          }
          else
          {
            b = 0;
          }
        }
        return b;
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(TByTPlot.TByTDotDebugView))]
    public  class TByTDot : TByTPlot
    {
      /// <summary>
      /// Hidden from the debugger so that the TByTDotDebugView proxy shows this value once, under
      /// the public property name.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF;

      /// <summary>
      /// In the mapping (0, 0) the first number is the union case and the second is this field's
      /// position among that case's constructor arguments.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> dotCF
      {
        get
        {
          return _dotCF;
        }
      }

      /// <summary>
      /// No argument is checked, so a null color function is stored as is.
      /// </summary>
      internal TByTDot(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF)
      {
        this._dotCF = _dotCF;
      }
    }

    [DebuggerTypeProxy(typeof(TByTPlot.TByTDotLineDebugView))]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public  class TByTDotLine : TByTPlot
    {
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF;
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF;
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double _width;

      /// <summary>
      /// The mappings (1, 0), (1, 1) and (1, 2) give dotCF, lineCF and width positions 0 to 2 in
      /// case 1, matching the constructor's argument order.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> dotCF
      {
        get
        {
          return _dotCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineCF
      {
        get
        {
          return _lineCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
      public double width
      {
        get
        {
          return _width;
        }
      }

      /// <summary>
      /// The three arguments are copied straight into readonly fields, so the value cannot change
      /// after construction. Nulls are not rejected here.
      /// </summary>
      internal TByTDotLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _dotCF, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF, double _width)
      {
        this._dotCF = _dotCF;
        this._lineCF = _lineCF;
        this._width = _width;
      }
    }

    [DebuggerTypeProxy(typeof(TByTPlot.TByTLineDebugView))]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.CompilerServices.SpecialName]
    public  class TByTLine : TByTPlot
    {
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF;
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double _width;

      /// <summary>
      /// The mappings (2, 0) and (2, 1) follow the argument order of the TByTLine constructor,
      /// which takes lineCF before width.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineCF
      {
        get
        {
          return _lineCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
      public double width
      {
        get
        {
          return _width;
        }
      }

      /// <summary>
      /// Like TByTDotLine, this constructor performs no validation and only stores its two
      /// arguments.
      /// </summary>
      internal TByTLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineCF, double _width)
      {
        this._lineCF = _lineCF;
        this._width = _width;
      }
    }

    /// <summary>
    /// A debugger proxy that reads the case's internal field through _obj. This lets the debugger
    /// list dotCF while the backing field itself stays hidden.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class TByTDotDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TByTPlot.TByTDot _obj;

      public TByTDotDebugView(TByTPlot.TByTDot obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> dotCF
      {
        get
        {
          return _obj._dotCF;
        }
      }
    }

    /// <summary>
    /// This proxy exposes all three TByTDotLine fields in constructor order, reading each from the
    /// wrapped instance on every access rather than caching them.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class TByTDotLineDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TByTPlot.TByTDotLine _obj;

      public TByTDotLineDebugView(TByTPlot.TByTDotLine obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> dotCF
      {
        get
        {
          return _obj._dotCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineCF
      {
        get
        {
          return _obj._lineCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
      public double width
      {
        get
        {
          return _obj._width;
        }
      }
    }

    /// <summary>
    /// This proxy mirrors TByTLine's two fields, reading them live from the wrapped instance.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class TByTLineDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TByTPlot.TByTLine _obj;

      public TByTLineDebugView(TByTPlot.TByTLine obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineCF
      {
        get
        {
          return _obj._lineCF;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
      public double width
      {
        get
        {
          return _obj._width;
        }
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay()
    {
      // Builds the debugger display text by formatting this value with the %A structured-print
      // specifier, using the + flag and .8 precision from the format string. The result is
      // returned as object so the DebuggerDisplay attribute with nq can show it without quotes.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TByTPlot, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<TByTPlot, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
  }
}
