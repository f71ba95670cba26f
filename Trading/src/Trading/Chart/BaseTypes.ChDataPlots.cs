/*
 * Defines the chart plot kinds as nested subclasses of ChDataPlot, plus debugger views for them
 * and the XYTransform record. Each plot class passes its own integer tag (1 to 4) to the base
 * constructor and keeps its constructor arguments in readonly fields, so an instance cannot change
 * after it is built. Public properties expose those fields, and CompilationMapping attributes give
 * each property's case number and field position to F# reflection. For each case, the debugger
 * hides the raw fields and shows a proxy class whose properties read the same fields. XYTransform
 * bundles four double-to-double functions with a MinMax and a rectangle.
 */
namespace Trading.Chart {
  using Microsoft.FSharp.Core;
  using System.Diagnostics;
  using MisaNo.UI.Primitive;

  public static partial class BaseTypes {
    public abstract partial class ChDataPlot {
      /// <summary>
      /// The debugger shows the text returned by __DebugDisplay() without quotes (nq), and expands
      /// the object through ChLineDebugView instead of its raw members.
      /// </summary>
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ChLineDebugView))]
      public class ChLine : BaseTypes.ChDataPlot {
        /// <summary>
        /// Hidden from the debugger so the proxy's colorF and Item2 are not shown twice; readonly,
        /// so the color function is fixed for the life of the plot.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double item2;

        /// <summary>
        /// Tag 1 goes to the base class and must equal the case number 1 in this class's
        /// CompilationMapping attributes; code that reads either one then agrees on which case this
        /// is.
        /// </summary>
        [DebuggerNonUserCode]
        internal ChLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF,
                        double item2) : base(1) {
          this._colorF = _colorF;
          this.item2 = item2;
        }

        /// <summary>
        /// Case 1, field 0: F# reflection lists fields in this index order, so it must follow the
        /// constructor's parameter order (_colorF first, item2 second).
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> colorF {
          [DebuggerNonUserCode]
          get {
            // The stored function is returned, not a color; each call of it with the unit value
            // runs it again, and the class does not cache its result.
            return this._colorF;
          }
        }

        /// <summary>
        /// Case 1, field 1: the plain double passed as the constructor's second argument.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Holds the same two fields as ChLine, so data alone cannot tell the two apart; only the
      /// class and its tag (2) mark a step line.
      /// </summary>
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ChStepLineDebugView))]
      public class ChStepLine : BaseTypes.ChDataPlot {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double item2;

        /// <summary>
        /// Tag 2, matching the 2 in every CompilationMapping on this class's properties.
        /// </summary>
        [DebuggerNonUserCode]
        internal ChStepLine(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF,
                            double item2) : base(2) {
          this._colorF = _colorF;
          this.item2 = item2;
        }

        /// <summary>
        /// Field indexes 0 and 1 under case 2 follow the constructor's parameter order, as in
        /// ChLine.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> colorF {
          [DebuggerNonUserCode]
          get {
            return this._colorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Case 3 holds a line color function, a double and two fill color functions, each color
      /// function taking unit; the debugger expands it through ChLineFillDebugView.
      /// </summary>
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ChLineFillDebugView))]
      public class ChLineFill : BaseTypes.ChDataPlot {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineColorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double item2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _fillTopColorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _fillBottomColorF;

        /// <summary>
        /// Parameter order fixes the field indexes 0 to 3 used by the properties below; reordering
        /// the parameters means renumbering those attributes.
        /// </summary>
        [DebuggerNonUserCode]
        internal ChLineFill(FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _lineColorF,
                            double item2,
                            FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _fillTopColorF,
                            FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _fillBottomColorF) : base(3) {
          // The four assignments store the arguments unchanged; a null function is accepted here
          // and fails only when something invokes it.
          this._lineColorF = _lineColorF;
          this.item2 = item2;
          this._fillTopColorF = _fillTopColorF;
          this._fillBottomColorF = _fillBottomColorF;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineColorF {
          [DebuggerNonUserCode]
          get {
            return this._lineColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this.item2;
          }
        }

        /// <summary>
        /// Field 2, the function for the upper fill color; like the others it is returned
        /// unevaluated.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> fillTopColorF {
          [DebuggerNonUserCode]
          get {
            return this._fillTopColorF;
          }
        }

        /// <summary>
        /// Field 3, the function for the lower fill color.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 3)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> fillBottomColorF {
          [DebuggerNonUserCode]
          get {
            return this._fillBottomColorF;
          }
        }
      }

      /// <summary>
      /// Case 4 differs from ChLineFill in two ways: its width is a named field, and its three
      /// color functions take a double rather than unit, so the color they return can vary with the
      /// number the caller passes in.
      /// </summary>
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof(ChLineFillByPrevCloseDebugView))]
      public class ChLineFillByPrevClose : BaseTypes.ChDataPlot {
        /// <summary>
        /// Returns a double on each call with unit; the class keeps no copy of that value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, double> _prevCloseF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<double, MisaNo.UI.Primitive.Color> _lineColorF;
        /// <summary>
        /// Stored as given; nothing here checks its sign or range.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double _width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<double, MisaNo.UI.Primitive.Color> _fillTopColorF;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<double, MisaNo.UI.Primitive.Color> _fillBottomColorF;

        /// <summary>
        /// Tag 4; the five parameters map in order to field indexes 0 to 4 of case 4.
        /// </summary>
        [DebuggerNonUserCode]
        internal ChLineFillByPrevClose(FSharpFunc<Unit, double> _prevCloseF,
                                       FSharpFunc<double, MisaNo.UI.Primitive.Color> _lineColorF,
                                       double _width,
                                       FSharpFunc<double, MisaNo.UI.Primitive.Color> _fillTopColorF,
                                       FSharpFunc<double, MisaNo.UI.Primitive.Color> _fillBottomColorF) : base(4) {
          this._prevCloseF = _prevCloseF;
          this._lineColorF = _lineColorF;
          this._width = _width;
          this._fillTopColorF = _fillTopColorF;
          this._fillBottomColorF = _fillBottomColorF;
        }

        /// <summary>
        /// Case 4 field indexes follow the constructor's parameter order: prevCloseF 0, lineColorF
        /// 1, width 2, fillTopColorF 3, fillBottomColorF 4.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        public FSharpFunc<Unit, double> prevCloseF {
          [DebuggerNonUserCode]
          get {
            return this._prevCloseF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> lineColorF {
          [DebuggerNonUserCode]
          get {
            return this._lineColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
        public double width {
          [DebuggerNonUserCode]
          get {
            return this._width;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 3)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> fillTopColorF {
          [DebuggerNonUserCode]
          get {
            return this._fillTopColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 4)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> fillBottomColorF {
          [DebuggerNonUserCode]
          get {
            return this._fillBottomColorF;
          }
        }
      }

      /// <summary>
      /// Debugger view for ChCandle (case 0), showing its one field through the Item property.
      /// </summary>
      internal class ChCandleDebugProxy {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.ChDataPlot.ChCandle _obj;

        [DebuggerNonUserCode]
        public ChCandleDebugProxy(BaseTypes.ChDataPlot.ChCandle obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public BaseTypes.CandleColor Item {
          [DebuggerNonUserCode]
          get {
            // Reads the internal item field directly, which the proxy can do because it is in the
            // same assembly.
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Takes the place of ChLine's own members in the debugger; each property reads the internal
      /// field and does not go through ChLine's public property, so both give the same value.
      /// </summary>
      internal class ChLineDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.ChDataPlot.ChLine _obj;

        [DebuggerNonUserCode]
        public ChLineDebugView(BaseTypes.ChDataPlot.ChLine obj) {
          this._obj = obj;
        }

        /// <summary>
        /// These attributes repeat ChLine's case and field numbers, so the proxy lists its fields
        /// in the same order as the case itself.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> colorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._colorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
      }

      /// <summary>
      /// Same layout as ChLineDebugView, but with case number 2 and a ChStepLine target.
      /// </summary>
      internal class ChStepLineDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.ChDataPlot.ChStepLine _obj;

        [DebuggerNonUserCode]
        public ChStepLineDebugView(BaseTypes.ChDataPlot.ChStepLine obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> colorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._colorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }
      }

      /// <summary>
      /// Shows all four ChLineFill fields in their case 3 order.
      /// </summary>
      internal class ChLineFillDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.ChDataPlot.ChLineFill _obj;

        [DebuggerNonUserCode]
        public ChLineFillDebugView(BaseTypes.ChDataPlot.ChLineFill obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> lineColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._lineColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        public double Item2 {
          [DebuggerNonUserCode]
          get {
            return this._obj.item2;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 2)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> fillTopColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._fillTopColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 3)]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> fillBottomColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._fillBottomColorF;
          }
        }
      }

      /// <summary>
      /// Shows all five ChLineFillByPrevClose fields; the width property returns the raw _width
      /// double.
      /// </summary>
      internal class ChLineFillByPrevCloseDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseTypes.ChDataPlot.ChLineFillByPrevClose _obj;

        [DebuggerNonUserCode]
        public ChLineFillByPrevCloseDebugView(BaseTypes.ChDataPlot.ChLineFillByPrevClose obj) {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        public FSharpFunc<Unit, double> prevCloseF {
          [DebuggerNonUserCode]
          get {
            // Returns the function itself, so the debugger does not run it when showing the proxy.
            return this._obj._prevCloseF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> lineColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._lineColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
        public double width {
          [DebuggerNonUserCode]
          get {
            return this._obj._width;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 3)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> fillTopColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._fillTopColorF;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 4)]
        public FSharpFunc<double, MisaNo.UI.Primitive.Color> fillBottomColorF {
          [DebuggerNonUserCode]
          get {
            return this._obj._fillBottomColorF;
          }
        }
      }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class XYTransform {
      /// <summary>
      /// These fields are not readonly, so code in this assembly can reassign them after
      /// construction even though the public properties only read; they hold the constructor's six
      /// arguments in order.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpFunc<double, double> ctm;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpFunc<double, double> ctn;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpFunc<double, double> cto;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpFunc<double, double> ctp;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal BaseTypes.MinMax ctq;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal MisaNo.UI.Primitive.RectangleF ctr;

      /// <summary>
      /// Field indexes 0 to 5 on these properties follow the constructor's parameter order, from
      /// xInterToUI to rect.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpFunc<double, double> XInterToUI {
        get {
          return this.ctm;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpFunc<double, double> XInterRangeToUIRange {
        get {
          return this.ctn;
        }
      }

      /// <summary>
      /// Like the other three functions, stored as given; the record never calls any of them
      /// itself.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpFunc<double, double> ValToInter {
        get {
          return this.cto;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public FSharpFunc<double, double> YInterToUI {
        get {
          return this.ctp;
        }
      }

      /// <summary>
      /// MinMax is a copy of the constructor's minMax argument if that type is a struct, and the
      /// same shared instance if it is a class.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public BaseTypes.MinMax MinMax {
        get {
          return this.ctq;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public MisaNo.UI.Primitive.RectangleF Rect {
        get {
          return this.ctr;
        }
      }

      /// <summary>
      /// Stores each argument without checking it; a null function is kept and fails only when a
      /// caller invokes it.
      /// </summary>
      public XYTransform(FSharpFunc<double, double> xInterToUI,
                         FSharpFunc<double, double> xInterRangeToUIRange,
                         FSharpFunc<double, double> valToInter,
                         FSharpFunc<double, double> yInterToUI,
                         BaseTypes.MinMax minMax,
                         MisaNo.UI.Primitive.RectangleF rect) {
        ctm = xInterToUI;
        ctn = xInterRangeToUIRange;
        cto = valToInter;
        ctp = yInterToUI;
        ctq = minMax;
        ctr = rect;
      }
    }
  }
}
