/*
 * Declares the chart's shared contracts: part of the LoupeType union (its X-pair case, its empty
 * case and their debugger views), a record of host UI callbacks, the interfaces for styling, data
 * events, drawing items, series nodes, node rendering and the view, and three settings records.
 * ChartUIInteraction carries five F# function values that chart code invokes to measure text, open
 * the indicator property editor, capture and release the mouse and set the cursor. Its Empty
 * property fills these with function objects that report 0 by 0 for every string and otherwise do
 * nothing. IView is the widest contract: callers give it symbol data, indicators, a ViewProperty,
 * a chart style, a ViewOperation and a ChartSetting, and read back area layouts, the render
 * function and the values under an X position. ViewProperty, SideAreaDef and ChartSetting expose
 * read-only properties over internal fields that their constructors fill.
 */
namespace Trading.Chart
{
  public static partial class BaseTypes
  {
    public abstract partial class LoupeType : System.IEquatable<BaseTypes.LoupeType>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.LoupeType>, System.IComparable, System.Collections.IStructuralComparable
    {
      public partial class LoupeX : BaseTypes.LoupeType
      {
        /// <summary>
        /// Hidden from the debugger's field list, so the pair shows once, through Item or
        /// LoupeXDebugView, rather than twice.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly System.Tuple<double, double> item;

        /// <summary>
        /// Returns the held tuple reference itself, not a copy. The mapping attribute marks this as
        /// field 0 of union case 1, which F# reflection reads to list the case's fields in order.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public System.Tuple<double, double> Item
        {
          // Non-user code, so a debugger using Just My Code steps over this getter rather than
          // into it.
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// The data-less case of the union. The debugger shows the result of its __DebugDisplay()
      /// method without quotes (the nq flag), and expands it through LoupeNoneProxy instead of its
      /// own members.
      /// </summary>
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(BaseTypes.LoupeType.LoupeNoneProxy))]
      [System.Runtime.CompilerServices.SpecialName]
      internal class _LoupeNone : BaseTypes.LoupeType
      {
        /// <summary>
        /// Holds no data, so building one only runs the base constructor; being internal, it cannot
        /// be created from outside the assembly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal _LoupeNone()
          : base()
        {
        }
      }

      /// <summary>
      /// Debugger view for the LoupeXY case: wraps the inspected instance and shows its item, a
      /// tuple of two doubles and a MinMax, as one Item property.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class LoupeXYDebugView
      {
        /// <summary>
        /// Hidden so the expanded view lists only Item and not the wrapped case a second time.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal BaseTypes.LoupeType.LoupeXY _obj;

        /// <summary>
        /// The debugger passes in the instance being inspected. obj is stored without a null check,
        /// so with null, reading Item throws NullReferenceException.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoupeXYDebugView(BaseTypes.LoupeType.LoupeXY obj)
          : base()
        {
          this._obj = obj;
        }

        /// <summary>
        /// Per the mapping attribute, field 0 of union case 0; it reads the case's internal item
        /// field directly and returns that same tuple reference.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public System.Tuple<double, double, BaseTypes.MinMax> Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Same pattern as LoupeXYDebugView, for the LoupeX case and its pair of doubles.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class LoupeXDebugView
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal BaseTypes.LoupeType.LoupeX _obj;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoupeXDebugView(BaseTypes.LoupeType.LoupeX obj)
          : base()
        {
          this._obj = obj;
        }

        /// <summary>
        /// Returns the tuple the wrapped LoupeX holds, with the same case 1, field 0 mapping as
        /// LoupeX.Item.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public System.Tuple<double, double> Item
        {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Named by _LoupeNone's DebuggerTypeProxy. It has no public members and its one field is
      /// hidden, so expanding a _LoupeNone in the debugger shows nothing inside it.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class LoupeNoneProxy
      {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal BaseTypes.LoupeType._LoupeNone _obj;

        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoupeNoneProxy(BaseTypes.LoupeType._LoupeNone obj)
          : base()
        {
          this._obj = obj;
        }
      }
    }

    /// <summary>
    /// Field and property names differ: showEditorFn backs ShowIndiPropEditor, captureFn backs
    /// CaptureF, releaseCaptureFn backs ReleaseCaptureF and setCursorFn backs SetCursorF. Each
    /// field is filled in the constructor.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ChartUIInteraction
    {
      /// <summary>
      /// Maps a (string, font) tuple to a size; the instance built by Empty returns 0 by 0 for
      /// every input.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MisaNo.UI.Primitive.Font>, MisaNo.UI.Primitive.SizeF> strToSizeFn;

      /// <summary>
      /// Takes a CalcNode and a rectangle as one tuple and returns Unit.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Core.FSharpFunc<System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF>, Microsoft.FSharp.Core.Unit> showEditorFn;

      /// <summary>
      /// Unit to Unit; the Empty instance's version does nothing.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> captureFn;

      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> releaseCaptureFn;

      /// <summary>
      /// Takes a Cursor and returns Unit; the Empty instance's version ignores it.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Cursor, Microsoft.FSharp.Core.Unit> setCursorFn;

      /// <summary>
      /// The F# function takes its inputs tupled, so a C# caller writes
      /// StrToSize.Invoke(Tuple.Create(text, font)) and gets back a SizeF.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MisaNo.UI.Primitive.Font>, MisaNo.UI.Primitive.SizeF> StrToSize
      {
        get
        {
          return this.strToSizeFn;
        }
      }

      /// <summary>
      /// Invoked as ShowIndiPropEditor.Invoke(Tuple.Create(node, rect)); the returned Unit carries
      /// no information.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public Microsoft.FSharp.Core.FSharpFunc<System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF>, Microsoft.FSharp.Core.Unit> ShowIndiPropEditor
      {
        get
        {
          return this.showEditorFn;
        }
      }

      /// <summary>
      /// F# Unit is represented as null on the .NET side, so callers invoke this with null and get
      /// null back.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> CaptureF
      {
        get
        {
          return this.captureFn;
        }
      }

      /// <summary>
      /// Invoked like CaptureF, with null as the Unit argument.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> ReleaseCaptureF
      {
        get
        {
          return this.releaseCaptureFn;
        }
      }

      /// <summary>
      /// Takes the cursor to show; the result is Unit, null on the .NET side.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Cursor, Microsoft.FSharp.Core.Unit> SetCursorF
      {
        get
        {
          return this.setCursorFn;
        }
      }

      /// <summary>
      /// Stores each function as given, in parameter order, without null checks; a null argument
      /// shows up only when the matching property's value is invoked.
      /// </summary>
      public ChartUIInteraction(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MisaNo.UI.Primitive.Font>, MisaNo.UI.Primitive.SizeF> strToSize, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF>, Microsoft.FSharp.Core.Unit> showIndiPropEditor, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> captureF, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> releaseCaptureF, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Cursor, Microsoft.FSharp.Core.Unit> setCursorF)
        : base()
      {
        this.strToSizeFn = strToSize;
        this.showEditorFn = showIndiPropEditor;
        this.captureFn = captureF;
        this.releaseCaptureFn = releaseCaptureF;
        this.setCursorFn = setCursorF;
      }

      /// <summary>
      /// Builds a new instance with new function objects on every read, so two reads never return
      /// the same reference.
      /// </summary>
      public static BaseTypes.ChartUIInteraction Empty
      {
        get
        {
          // Every string, whatever the font, measures as 0 by 0 with this function.
          Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MisaNo.UI.Primitive.Font>, MisaNo.UI.Primitive.SizeF> strToSize = new BaseTypes.ZeroSizeStrToSize();
          Microsoft.FSharp.Core.FSharpFunc<System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF>, Microsoft.FSharp.Core.Unit> showIndiPropEditor = new BaseTypes.NoOpShowIndiPropEditor();
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> captureF = new BaseTypes.NoOpCaptureF();
          Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> releaseCaptureF = new BaseTypes.NoOpReleaseCaptureF();
          Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Cursor, Microsoft.FSharp.Core.Unit> setCursorF = new BaseTypes.NoOpSetCursorF();
          return new BaseTypes.ChartUIInteraction(strToSize, showIndiPropEditor, captureF, releaseCaptureF, setCursorF);
        }
      }
    }

    /// <summary>
    /// The text measurer used by ChartUIInteraction.Empty.
    /// </summary>
    internal class ZeroSizeStrToSize : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, MisaNo.UI.Primitive.Font>, MisaNo.UI.Primitive.SizeF>
    {
      internal ZeroSizeStrToSize()
        : base()
      {
      }

      /// <summary>
      /// Ignores the tuple, null included, and returns a new SizeF(0, 0) on every call.
      /// </summary>
      public override MisaNo.UI.Primitive.SizeF Invoke(System.Tuple<string, MisaNo.UI.Primitive.Font> _arg1)
      {
        return new MisaNo.UI.Primitive.SizeF(0d, 0d);
      }
    }

    /// <summary>
    /// The indicator property editor callback used by ChartUIInteraction.Empty.
    /// </summary>
    internal class NoOpShowIndiPropEditor : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF>, Microsoft.FSharp.Core.Unit>
    {
      internal NoOpShowIndiPropEditor()
        : base()
      {
      }

      /// <summary>
      /// Returns null, the .NET form of F# Unit, without reading its argument.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<BaseTypes.CalcNode, MisaNo.UI.Primitive.RectangleF> _arg2)
      {
        return null;
      }
    }

    /// <summary>
    /// The capture callback used by ChartUIInteraction.Empty.
    /// </summary>
    internal class NoOpCaptureF : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      internal NoOpCaptureF()
        : base()
      {
      }

      /// <summary>
      /// Does nothing and returns null as the Unit value.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit _arg3)
      {
        return null;
      }
    }

    /// <summary>
    /// The release callback used by ChartUIInteraction.Empty.
    /// </summary>
    internal class NoOpReleaseCaptureF : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      internal NoOpReleaseCaptureF()
        : base()
      {
      }

      /// <summary>
      /// Does nothing and returns null as the Unit value.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit _arg4)
      {
        return null;
      }
    }

    /// <summary>
    /// The cursor callback used by ChartUIInteraction.Empty.
    /// </summary>
    internal class NoOpSetCursorF : Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.Cursor, Microsoft.FSharp.Core.Unit>
    {
      internal NoOpSetCursorF()
        : base()
      {
      }

      /// <summary>
      /// Ignores the cursor and returns null as the Unit value.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(MisaNo.UI.Primitive.Cursor _arg5)
      {
        return null;
      }
    }

    /// <summary>
    /// Style contract a view draws through: color lookup, back and area fills, scale lines, the Y
    /// axis, and layout metrics such as margins, fonts, colors, grid switches and axis height.
    /// Where CompilationArgumentCounts lists several 1s, F# callers see a curried method taking one
    /// argument per group.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IChartStyle
    {
      /// <summary>
      /// Turns a string into a Color; what happens to an unknown string depends on the
      /// implementation.
      /// </summary>
      MisaNo.UI.Primitive.Color ToColor(string p0);

      /// <summary>
      /// Curried in F# as two groups: a rectangle, then the graphics target.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1
      })]
      void FillBack(MisaNo.UI.Primitive.RectangleF p0, MisaNo.UI.IGraphics p1);

      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1
      })]
      void FillArea(BaseTypes.AreaInfo p0, MisaNo.UI.IGraphics p1);

      /// <summary>
      /// The double argument is passed as an FSharpRef cell, a mutable box, so an implementation
      /// can write a new value into it and the caller reads that value after the call.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1,
        1,
        1,
        1
      })]
      void DrawScaleLines(Microsoft.FSharp.Collections.FSharpList<BaseTypes.ScaleLine> p0, Microsoft.FSharp.Core.FSharpRef<double> p1, Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.YTransform> p2, BaseTypes.AreaInfo p3, MisaNo.UI.IGraphics p4);

      /// <summary>
      /// Ten curried groups. The MinMax and double arguments arrive as FSharpRef cells, so their
      /// values can change during the call; the option argument is null when it is None; the tuple
      /// argument bundles two double-to-double functions and one that first takes an AreaInfo.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1,
        1
      })]
      void DrawY(bool p0, bool p1, Microsoft.FSharp.Core.FSharpRef<BaseTypes.MinMax> p2, Microsoft.FSharp.Core.FSharpRef<double> p3, Microsoft.FSharp.Core.FSharpOption<int> p4, double p5, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, double> p6, System.Tuple<Microsoft.FSharp.Core.FSharpFunc<double, double>, Microsoft.FSharp.Core.FSharpFunc<double, double>, Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<double, double>>> p7, BaseTypes.AreaInfo p8, MisaNo.UI.IGraphics p9);

      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1
      })]
      void DrawArea(BaseTypes.AreaInfo p0, MisaNo.UI.IGraphics p1);

      /// <summary>
      /// A pair of bools, one per part of the X axis; order and meaning are fixed by the
      /// implementations.
      /// </summary>
      System.Tuple<bool, bool> XAxisEnable
      {
        get;
      }

      bool YAxisEnable
      {
        get;
      }

      double Margin
      {
        get;
      }

      double RMarginPlus
      {
        get;
      }

      double YLabelWidthMin
      {
        get;
      }

      bool ShowScrollBar
      {
        get;
      }

      bool DrawAxisOpeMark
      {
        get;
      }

      MisaNo.UI.Primitive.Font XMainFont
      {
        get;
      }

      MisaNo.UI.Primitive.Font XSubFont
      {
        get;
      }

      MisaNo.UI.Primitive.Color XLabelColor
      {
        get;
      }

      MisaNo.UI.Primitive.Color XGridColor
      {
        get;
      }

      MisaNo.UI.Primitive.Font YLabelFont
      {
        get;
      }

      MisaNo.UI.Primitive.Font YUnitFont
      {
        get;
      }

      double XAxisH
      {
        get;
      }

      bool DrawXGrid
      {
        get;
      }

      bool DrawYGrid
      {
        get;
      }
    }

    /// <summary>
    /// The three On methods return Unit-to-Unit functions instead of running work themselves, so a
    /// caller gets an action back and chooses when to invoke it.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IDataEventProc
    {
      void SetSymbolDataNode(BaseTypes.SymbolDataNode p0);
      Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> OnAll();
      Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> OnAppend();
      Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> OnUpdate();
    }

    /// <summary>
    /// An item drawn onto a chart area through a transform, with a handler lookup at a point.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IDrawingItem
    {
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1,
        1
      })]
      void Render(BaseTypes.AreaInfo p0, BaseTypes.AbXYTransform p1, MisaNo.UI.IGraphics p2);

      /// <summary>
      /// Returns FSharpOption, where None is null on the .NET side, so C# callers check the result
      /// for null before reading Value.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1,
        1,
        1
      })]
      Microsoft.FSharp.Core.FSharpOption<BaseTypes.DItemHandler> ToHandler(BaseTypes.AbXYTransform p0, BaseTypes.AbXYRevTransform p1, bool p2, MisaNo.UI.Primitive.PointF p3);

      /// <summary>
      /// Returns an IDrawingItem rather than mutating this one; the same holds for ShrinkIndex.
      /// </summary>
      BaseTypes.IDrawingItem Clone();

      BaseTypes.IDrawingItem ShrinkIndex(int p0);

      MisaNo.Util.Util.Id Id
      {
        get;
      }
    }

    /// <summary>
    /// Reset, the three append and update calls, and the ISeries property make up the whole
    /// contract; what each call changes in Series is up to the implementation.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IMDNodeSeries
    {
      void Reset();
      void AppendFromSrc();
      void UpdateFromSrc();
      void AppendFromLast();
      MisaNo.SeriesData.ISeries Series
      {
        get;
      }
    }

    /// <summary>
    /// CalcMinMax takes and returns a pair of doubles. ToRender returns a function over the
    /// graphics target, so computing what to draw and drawing it are separate steps.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface INodeRenderer
    {
      System.Tuple<double, double> CalcMinMax(System.Tuple<double, double> p0);

      /// <summary>
      /// The second argument is a Unit-to-pair function, so the renderer reads that pair only when
      /// it calls it, not when ToRender is called.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1
      })]
      Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit> ToRender(BaseTypes.XYTransform p0, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<double, double>> p1);
    }

    /// <summary>
    /// Besides its own members, a view is a mouse handler source and IDisposable, so its owner
    /// disposes it when done.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public interface IView : MisaNo.UI.Primitive.IMouseHandlerSource, System.IDisposable
    {
      /// <summary>
      /// Both SetData and AddSubData return the SymbolDataNode made for the given SymbolInfo;
      /// RemoveSubData takes such a node back.
      /// </summary>
      BaseTypes.SymbolDataNode SetData(BaseTypes.SymbolInfo p0);

      BaseTypes.SymbolDataNode AddSubData(BaseTypes.SymbolInfo p0);

      void RemoveSubData(BaseTypes.SymbolDataNode p0);

      /// <summary>
      /// The first argument is a curried factory: from a list of (name, (value, TypeOfValue))
      /// entries and an ISeries it returns a CalcSetInner plus a function that builds a new
      /// CalcSetInner from another list of the same shape. The call returns the CalcNode that
      /// RemoveIndicator and UpdateIndicatorInfo later take.
      /// </summary>
      [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]
      {
        1,
        1,
        1
      })]
      BaseTypes.CalcNode AddIndicator(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, TypeOfValue>>>, Microsoft.FSharp.Core.FSharpFunc<MisaNo.SeriesData.ISeries, System.Tuple<ProcessorBase.CalcSetInner, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>> p0, string p1, BaseTypes.IndicatorInfo p2);

      void RemoveIndicator(BaseTypes.CalcNode p0);

      void UpdateIndicatorInfo(BaseTypes.CalcNode p0);

      /// <summary>
      /// Takes a whole FSharpList of processors in one call.
      /// </summary>
      void UpdateProcList(Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDataEventProc> p0);

      System.Collections.Generic.IEnumerable<BaseTypes.SymbolDataNode> EnumSymbolTree
      {
        get;
      }

      /// <summary>
      /// Null on the .NET side when no main data is set, since None is null.
      /// </summary>
      Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode> MainData
      {
        get;
      }

      /// <summary>
      /// A tuple of one AreaInfo and two lists of AreaInfo.
      /// </summary>
      System.Tuple<BaseTypes.AreaInfo, Microsoft.FSharp.Collections.FSharpList<BaseTypes.AreaInfo>, Microsoft.FSharp.Collections.FSharpList<BaseTypes.AreaInfo>> AllAreaInfos
      {
        get;
      }

      /// <summary>
      /// Returns an option, null when None, for the given area.
      /// </summary>
      Microsoft.FSharp.Core.FSharpOption<BaseTypes.TransferSet> AreaIntoToTransferSet(BaseTypes.AreaInfo p0);

      Microsoft.FSharp.Collections.FSharpList<BaseTypes.SymbolDataNode> AllDataNodeList
      {
        get;
      }

      /// <summary>
      /// Each entry pairs a double-to-double function, a function that first takes an AreaInfo, and
      /// an optional int that is null when None.
      /// </summary>
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<Microsoft.FSharp.Core.FSharpFunc<double, double>, Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<double, double>>, Microsoft.FSharp.Core.FSharpOption<int>>> CrossCursorVs
      {
        get;
      }

      Microsoft.FSharp.Collections.FSharpList<double> YLabelWidths
      {
        get;
      }

      Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit> Renderer
      {
        get;
      }

      /// <summary>
      /// Write-only; the function receives a bool. Setting None, which is null, is allowed by the
      /// type.
      /// </summary>
      Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> RenderNotify
      {
        set;
      }

      /// <summary>
      /// Readable and writable, unlike CurrentFromTo and LayoutBase, which are read-only.
      /// </summary>
      MisaNo.UI.Primitive.SizeF Size
      {
        get;
        set;
      }

      BaseTypes.LayoutBase LayoutBase
      {
        get;
      }

      BaseTypes.ViewProperty ViewProperty
      {
        get;
        set;
      }

      double Main1SubRatio
      {
        get;
        set;
      }

      BaseTypes.IChartStyle ChartStyle
      {
        get;
        set;
      }

      BaseTypes.ViewOperation ViewOperation
      {
        get;
        set;
      }

      System.Tuple<double, double> CurrentFromTo
      {
        get;
      }

      /// <summary>
      /// Returns two lists for one X value: DNodeValFromX entries and MDNodeValFromX entries.
      /// </summary>
      System.Tuple<Microsoft.FSharp.Collections.FSharpList<BaseTypes.DNodeValFromX>, Microsoft.FSharp.Collections.FSharpList<BaseTypes.MDNodeValFromX>> ValueFromX(double p0);

      /// <summary>
      /// Null when None, as with every FSharpOption here.
      /// </summary>
      Microsoft.FSharp.Core.FSharpOption<MisaNo.UI.Primitive.IPinchHandler> PinchHandlerOpt
      {
        get;
      }

      /// <summary>
      /// Write-only: a view takes a ChartSetting but exposes no getter for it.
      /// </summary>
      BaseTypes.ChartSetting Setting
      {
        set;
      }
    }

    /// <summary>
    /// What a view draws and handles besides its data: the renderers of the main and sub areas,
    /// the renderers run over the whole view, the side areas, extra mouse handler sources, the
    /// log scale switch and whether the X axis labels show T+ days.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ViewProperty
    {
      /// <summary>
      /// Each entry is a tuple of a Renderer, a bool and a RendererPriority; subRenderers uses the
      /// same shape.
      /// </summary>
      internal Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> mainRenderers;
      internal Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> subRenderers;
      /// <summary>
      /// Functions run with the graphics target and return Unit.
      /// </summary>
      internal Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>> viewRenderFns;
      internal Microsoft.FSharp.Collections.FSharpList<BaseTypes.SideAreaDef> sideAreaDefs;
      /// <summary>
      /// Backs MouseHandlerSources; the constructor fills it from its mouseHandlerSources
      /// parameter.
      /// </summary>
      internal Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource> cup;
      internal bool useLog;
      /// <summary>
      /// Backs ShowTPlus; the constructor fills it from its showTPlus parameter.
      /// </summary>
      internal bool cur;
      public Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> MainRenderers { get { return mainRenderers; } }
      public Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> SubRenderers { get { return subRenderers; } }
      public Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>> ViewRenderFns { get { return viewRenderFns; } }
      public Microsoft.FSharp.Collections.FSharpList<BaseTypes.SideAreaDef> SideAreaDefs { get { return sideAreaDefs; } }
      public Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource> MouseHandlerSources { get { return cup; } }
      public bool UseLog { get { return useLog; } }
      public bool ShowTPlus { get { return cur; } }
      /// <summary>
      /// Stores every argument as given; lists may be empty, and nothing is checked or copied.
      /// </summary>
      public ViewProperty(Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> mainRenderers, Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> subRenderers, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>> viewRenderFns, Microsoft.FSharp.Collections.FSharpList<BaseTypes.SideAreaDef> sideAreaDefs, Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource> mouseHandlerSources, bool useLog, bool showTPlus)
      {
        this.mainRenderers = mainRenderers;
        this.subRenderers = subRenderers;
        this.viewRenderFns = viewRenderFns;
        this.sideAreaDefs = sideAreaDefs;
        this.cup = mouseHandlerSources;
        this.useLog = useLog;
        this.cur = showTPlus;
      }
      /// <summary>Nothing to draw or handle, linear scale, no T+ labels.</summary>
      public static ViewProperty Empty
      {
        get
        {
          // Builds a new ViewProperty on each read, with five empty lists and both flags false.
          return new ViewProperty(Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>>.Empty, Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>>.Empty, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>>.Empty, Microsoft.FSharp.Collections.FSharpList<BaseTypes.SideAreaDef>.Empty, Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource>.Empty, false, false);
        }
      }
    }

    /// <summary>A side area: its renderers and its width ratio.</summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class SideAreaDef
    {
      /// <summary>
      /// The same (Renderer, bool, RendererPriority) tuple shape as ViewProperty's renderer lists.
      /// </summary>
      internal Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> rendererEntries;
      internal double ratioValue;
      public Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> Renderers { get { return rendererEntries; } }
      public double Ratio { get { return ratioValue; } }
      /// <summary>
      /// ratio is stored as given with no range check, so zero or negative values pass through
      /// unchanged.
      /// </summary>
      public SideAreaDef(Microsoft.FSharp.Collections.FSharpList<System.Tuple<BaseTypes.Renderer, bool, BaseTypes.RendererPriority>> renderers, double ratio)
      {
        this.rendererEntries = renderers;
        this.ratioValue = ratio;
      }
    }

    /// <summary>Which scroll bar and mouse handlers of a view are on.</summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ChartSetting
    {
      /// <summary>
      /// The four fields back the four Enable properties one to one and are filled in constructor
      /// parameter order.
      /// </summary>
      internal bool enableScrollBar;
      internal bool enableSplitterMH;
      internal bool enableMovePortMaxMH;
      internal bool enableMoveYMinMaxPMH;
      public bool EnableScrollBar { get { return enableScrollBar; } }
      public bool EnableSplitterMH { get { return enableSplitterMH; } }
      public bool EnableMovePortMaxMH { get { return enableMovePortMaxMH; } }
      public bool EnableMoveYMinMaxPMH { get { return enableMoveYMinMaxPMH; } }
      /// <summary>
      /// All four flags are required; no default instance is defined in this type.
      /// </summary>
      public ChartSetting(bool enableScrollBar, bool enableSplitterMH, bool enableMovePortMaxMH, bool enableMoveYMinMaxPMH)
      {
        this.enableScrollBar = enableScrollBar;
        this.enableSplitterMH = enableSplitterMH;
        this.enableMovePortMaxMH = enableMovePortMaxMH;
        this.enableMoveYMinMaxPMH = enableMoveYMinMaxPMH;
      }
    }
  }
}
