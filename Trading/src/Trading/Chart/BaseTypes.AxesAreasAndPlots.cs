using System;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
  public static partial class BaseTypes
  {
    public abstract partial class AxisValType : global::System.IEquatable<Trading.Chart.BaseTypes.AxisValType>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Trading.Chart.BaseTypes.AxisValType>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        var objTyped = (Trading.Chart.BaseTypes.AxisValType)obj;
        return (this == null) ? ((objTyped == null) ? 0 : -1) : ((objTyped == null) ? 1 : HandleNullAndCompare((obj as Trading.Chart.BaseTypes.AxisValType), comp));
      }
      private int HandleNullAndCompare(global::Trading.Chart.BaseTypes.AxisValType objTyped, global::System.Collections.IComparer comp)
      {
        var tag1 = ((object)this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual) ? (1) : (0);
        var tag2 = (objTyped is global::Trading.Chart.BaseTypes.AxisValType.AVTManual) ? (1) : (0);
        return tag1 == tag2 ? ((object)this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? CompareItems(((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item, ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)objTyped).item, comp) : 0) : (tag1 - tag2);
      }
      private static int CompareItems(double item1, double item2, global::System.Collections.IComparer comp)
      {
        return item1 < item2 ? -1 : (item1 > item2 ? 1 : (item1 == item2 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, item1, item2)));
      }
      
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        return this == null ? 0 : (((object)this is global::Trading.Chart.BaseTypes.AxisValType._AVTAuto) ? (0) : (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item) + ((1 << 6) + (1 >> 2)))));
      }
      
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        return this == null ? obj == null : ((this as object) == (obj as object) ? true : HandleNullAndEquals(obj as global::Trading.Chart.BaseTypes.AxisValType, comp));
      }
      private bool HandleNullAndEquals(global::Trading.Chart.BaseTypes.AxisValType obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj != null) {
          var tag1 = this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? (1) : (0);
          var tag2 = obj is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? (1) : (0);
          return tag1 == tag2 ? (this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item == ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)obj).item : true) : false;
        }
        else
        return false;
      }
      
      public bool Equals(global::Trading.Chart.BaseTypes.AxisValType obj)
      {
        return this == null ? obj == null : ((this as object) == (obj as object) ? true : HandleNullAndEquals(obj));
      }
      private bool HandleNullAndEquals(global::Trading.Chart.BaseTypes.AxisValType obj)
      {
        if (obj != null) {
          var tag1 = this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? (1) : (0);
          var tag2 = obj is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? (1) : (0);
          return tag1 == tag2 ? (this is global::Trading.Chart.BaseTypes.AxisValType.AVTManual ? (((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item != ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item && ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)obj).item != ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)obj).item ? true : ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)this).item == ((global::Trading.Chart.BaseTypes.AxisValType.AVTManual)(object)obj).item) : true) : false;
        }
        else
        return false;
      }
      
      public sealed override bool Equals(object obj)
      {
        return Equals(obj as global::Trading.Chart.BaseTypes.AxisValType);
      }
      
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.AxisValType.AVTAutoDebugView))]
      internal class _AVTAuto : global::Trading.Chart.BaseTypes.AxisValType
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal _AVTAuto()
          : base()
        {
        }
      }
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.AxisValType.AVTManualDebugView))]
      public class AVTManual : global::Trading.Chart.BaseTypes.AxisValType
      {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly double item;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal AVTManual(double item) : base()
        {
          this.item = item;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Item
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this.item;
          }
        }
      }
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class AVTAutoDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Trading.Chart.BaseTypes.AxisValType._AVTAuto _obj;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public AVTAutoDebugView(global::Trading.Chart.BaseTypes.AxisValType._AVTAuto obj)
        {
          this._obj = obj;
        }
      }
      [global::System.Runtime.CompilerServices.SpecialName()]
      internal class AVTManualDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Trading.Chart.BaseTypes.AxisValType.AVTManual _obj;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public AVTManualDebugView(global::Trading.Chart.BaseTypes.AxisValType.AVTManual obj)
        {
          this._obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Item
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this._obj.item;
          }
        }
      }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class AxisPolicy
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Trading.Chart.BaseTypes.AxisValType minValue;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Trading.Chart.BaseTypes.AxisValType maxValue;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, double>> centerFunc;
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::Trading.Chart.BaseTypes.AxisValType Min
      {
        get
        {
          return this.minValue;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::Trading.Chart.BaseTypes.AxisValType Max
      {
        get
        {
          return this.maxValue;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, double>> Center
      {
        get
        {
          return this.centerFunc;
        }
      }
      public AxisPolicy(global::Trading.Chart.BaseTypes.AxisValType min, global::Trading.Chart.BaseTypes.AxisValType max, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, double>> center)
      {
        this.minValue = min;
        this.maxValue = max;
        this.centerFunc = center;
      }
      public static Trading.Chart.BaseTypes.AxisPolicy Default
      {
        get
        {
          return new global::Trading.Chart.BaseTypes.AxisPolicy(global::Trading.Chart.BaseTypes.AxisValType.AVTAuto, global::Trading.Chart.BaseTypes.AxisValType.AVTAuto, null);
        }
      }
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public class IndicatorArea : global::System.IEquatable<Trading.Chart.BaseTypes.IndicatorArea>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Trading.Chart.BaseTypes.IndicatorArea>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public static Trading.Chart.BaseTypes.IndicatorArea SameArea
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return global::Trading.Chart.BaseTypes.IndicatorArea._unique_SameArea;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsSameArea
      {
        get
        {
          return this.Tag == 0;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public static Trading.Chart.BaseTypes.IndicatorArea DiffArea
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return global::Trading.Chart.BaseTypes.IndicatorArea._unique_DiffArea;
        }
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsDiffArea
      {
        get
        {
          return this.Tag == 1;
        }
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._tag;
        }
      }
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<global::Trading.Chart.BaseTypes.IndicatorArea,string>, Unit, string, string, string>("%+0.8A") { }).Invoke(this);
      }
      public int CompareTo(global::Trading.Chart.BaseTypes.IndicatorArea obj)
      {
        return (this == null) ? ((obj == null) ? 0 : -1) : ((obj == null) ? 1 : (this._tag == obj._tag ? 0 : (this._tag < obj._tag ? -1 : 1)));
      }
      public int CompareTo(object obj)
      {
        return this.CompareTo((global::Trading.Chart.BaseTypes.IndicatorArea)obj);
      }
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        var objTyped = (Trading.Chart.BaseTypes.IndicatorArea)obj;
        return (this == null) ? ((objTyped == null) ? 0 : -1) : ((objTyped == null) ? 1 : (this._tag == objTyped._tag ? 0 : (this._tag < objTyped._tag ? -1 : 1)));
      }
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        return this == null ? 0 : (this.Tag == 0 ? (0) : (1));
      }
      
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        return this == null ? obj == null : ((this as object) == (obj as object) ? true : HandleNullAndEquals(obj as global::Trading.Chart.BaseTypes.IndicatorArea, comp));
      }
      private bool HandleNullAndEquals(global::Trading.Chart.BaseTypes.IndicatorArea obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj != null) {
          int thisTag = this.Tag;
          int objTag = obj.Tag;
          return thisTag == objTag;
        }
        else
        return false;
      }
      
      public bool Equals(global::Trading.Chart.BaseTypes.IndicatorArea obj)
      {
        return this == null ? obj == null : ((this as object) == (obj as object) ? true : HandleNullAndEquals(obj));
      }
      private bool HandleNullAndEquals(global::Trading.Chart.BaseTypes.IndicatorArea obj)
      {
        if (obj != null) {
          int thisTag = this.Tag;
          int objTag = obj.Tag;
          return thisTag == objTag;
        }
        else
        return false;
      }
      
      public sealed override bool Equals(object obj)
      {
        return Equals(obj as global::Trading.Chart.BaseTypes.IndicatorArea);
      }
      
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal IndicatorArea(int _tag) : base()
      {
        this._tag = _tag;
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly IndicatorArea _unique_SameArea = new global::Trading.Chart.BaseTypes.IndicatorArea(0);
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly IndicatorArea _unique_DiffArea = new global::Trading.Chart.BaseTypes.IndicatorArea(1);
    }
    
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public abstract partial class SeriesPlot
    {
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static Trading.Chart.BaseTypes.SeriesPlot NewLinePlot(MisaNo.SeriesData.Series<double> item1, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF, double item3)
      {
        return new Trading.Chart.BaseTypes.SeriesPlot.LinePlot(item1, _colorF, item3);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsLinePlot
      {
        get
        {
          return this.Tag == 0;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static Trading.Chart.BaseTypes.SeriesPlot NewBarPlot(MisaNo.SeriesData.Series<double> item1, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF, double item3)
      {
        return new Trading.Chart.BaseTypes.SeriesPlot.BarPlot(item1, _colorF, item3);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsBarPlot
      {
        get
        {
          return this.Tag == 1;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static Trading.Chart.BaseTypes.SeriesPlot NewCloudPlot(MisaNo.SeriesData.Series<double> item1, MisaNo.SeriesData.Series<double> item2, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _aboveCF, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _belowCF)
      {
        return new Trading.Chart.BaseTypes.SeriesPlot.CloudPlot(item1, item2, _aboveCF, _belowCF);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsCloudPlot
      {
        get
        {
          return this.Tag == 2;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      public static Trading.Chart.BaseTypes.SeriesPlot NewCirclePlot(MisaNo.SeriesData.Series<double> item1, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF, double item3)
      {
        return new Trading.Chart.BaseTypes.SeriesPlot.CirclePlot(item1, _colorF, item3);
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public bool IsCirclePlot
      {
        get
        {
          return this.Tag == 3;
        }
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        get
        {
          return this._tag;
        }
      }
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<global::Trading.Chart.BaseTypes.SeriesPlot,string>, Unit, string, string, string>("%+0.8A") { }).Invoke(this);
      }
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.SeriesPlot.LinePlotDebugView))]
      public class LinePlot : global::Trading.Chart.BaseTypes.SeriesPlot
      {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly MisaNo.SeriesData.Series<double> item1;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly double item3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal LinePlot(MisaNo.SeriesData.Series<double> item1, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF, double item3) : base(0)
        {
          this.item1 = item1;
          this._colorF = _colorF;
          this.item3 = item3;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MisaNo.SeriesData.Series<double> Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this.item1;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public FSharpFunc<Unit, MisaNo.UI.Primitive.Color> colorF
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this._colorF;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double Item3
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this.item3;
          }
        }
      }
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Runtime.CompilerServices.SpecialName()]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.BaseTypes.SeriesPlot.BarPlotDebugView))]
      public partial class BarPlot : global::Trading.Chart.BaseTypes.SeriesPlot
      {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly MisaNo.SeriesData.Series<double> item1;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly double item3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal BarPlot(MisaNo.SeriesData.Series<double> item1, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colorF, double item3) : base(1)
        {
          this.item1 = item1;
          this._colorF = _colorF;
          this.item3 = item3;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MisaNo.SeriesData.Series<double> Item1
        {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get
          {
            return this.item1;
          }
        }
      }
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal SeriesPlot(int _tag) : base()
      {
        this._tag = _tag;
      }
    }
  }
}
