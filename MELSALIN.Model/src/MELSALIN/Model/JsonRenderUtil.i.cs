/*
 * Builds compact JSON text by hand from a tree of JRVal values. JRVal is a closed set of ten cases
 * told apart by an integer tag (0–9): plain strings, raw JSON fragments, ints, decimals, objects
 * as ordered key/value lists, booleans, arrays, two optional wrappers and one shared null.
 * renderJson walks the tree. It escapes plain strings, copies raw fragments unchanged and drops
 * absent JROpt entries from objects and arrays, while an absent JROptNull renders as null.
 * Equality, ordering and hashing on JRVal compare tags first and then defer to the static
 * CompareValues, EqualValues and HashValues helpers, which switch on the same tag numbers.
 */
namespace MELSALIN.Model
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  /// <summary> 手動作成のjson文字列作成ユーティリティ </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class JsonRenderUtil
  {
    /// <summary> 手動作成json構造データ </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class JRVal : IEquatable<JRVal>, IStructuralEquatable, IComparable<JRVal>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The case number, 0–9, fixed by each case's constructor. Every Is* property, every
      /// comparison helper and renderJson switch on this value, so a case's constructor argument
      /// and its switch label must always agree.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Internal, so only the nested case classes and the JRNull singleton create instances;
      /// outside code goes through the New* factories.
      /// </summary>
      [DebuggerNonUserCode]
      internal JRVal(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Plain text case; renderJson wraps it in quotes and escapes it.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static JRVal NewJRStr(string item) => new JRStr(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRStr
      {
        [DebuggerNonUserCode]
        get => this._tag == 0;
      }

      /// <summary>
      /// Raw fragment case; renderJson returns the string verbatim with no quotes or escaping, so
      /// the caller must pass text that is already valid JSON, such as a pre-rendered object.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static JRVal NewJRJStr(string item) => new JRJStr(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRJStr
      {
        [DebuggerNonUserCode]
        get => this._tag == 1;
      }

      /// <summary>
      /// Integer case, rendered with the invariant culture, so it never gets group separators.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static JRVal NewJRInt(int item) => new JRInt(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRInt
      {
        [DebuggerNonUserCode]
        get => this._tag == 2;
      }

      /// <summary>
      /// Decimal case, rendered with the invariant culture, so the separator is '.' and the scale
      /// is kept: 1.50m renders as 1.50.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static JRVal NewJRDec(decimal item) => new JRDec(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRDec
      {
        [DebuggerNonUserCode]
        get => this._tag == 3;
      }

      /// <summary>
      /// Object case; pairs render in list order, duplicate keys are not merged, and a pair whose
      /// value is JROpt None is left out.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
      public static JRVal NewJRObj(FSharpList<Tuple<string, JRVal>> item) => new JRObj(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRObj
      {
        [DebuggerNonUserCode]
        get => this._tag == 4;
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
      public static JRVal NewJRBool(bool item) => new JRBool(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRBool
      {
        [DebuggerNonUserCode]
        get => this._tag == 5;
      }

      /// <summary>
      /// Array case; JROpt None elements are removed, so the output may have fewer elements than
      /// the list.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
      public static JRVal NewJRArr(FSharpList<JRVal> item) => new JRArr(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRArr
      {
        [DebuggerNonUserCode]
        get => this._tag == 6;
      }

      /// <summary>
      /// Optional that means "omit when absent". Only objects and arrays filter it out, so an
      /// absent JROpt rendered directly or behind another wrapper throws in renderJson.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
      public static JRVal NewJROpt(FSharpOption<JRVal> item) => new JROpt(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJROpt
      {
        [DebuggerNonUserCode]
        get => this._tag == 7;
      }

      /// <summary>
      /// Optional that means "null when absent"; Some renders the inner value, None renders the
      /// literal null.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
      public static JRVal NewJROptNull(FSharpOption<JRVal> item) => new JROptNull(item);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJROptNull
      {
        [DebuggerNonUserCode]
        get => this._tag == 8;
      }

      /// <summary>
      /// Payload-free null case, shared as one instance, so all JRNull values are equal and hash
      /// alike.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static JRVal JRNull
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        get => JRVal._unique_JRNull;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly JRVal _unique_JRNull = new JRVal(9);
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsJRNull
      {
        [DebuggerNonUserCode]
        get => this._tag == 9;
      }

      /// <summary>
      /// Same case number the switches use; JRStr is 0 and JRNull is 9.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get => this._tag;
      }

      /// <summary>
      /// Backs the DebuggerDisplay attribute with the F# %A structural printer; the text is a
      /// debugging view, not JSON.
      /// </summary>
      [DebuggerNonUserCode]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<JRVal, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Gives the structural %A form of the value, not JSON; use renderJson for JSON output.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<JRVal, string>, Unit, string, string, JRVal>("%+A")).Invoke(this);

      /// <summary>
      /// Orders by tag first, then by payload. A JRStr (tag 0) against a JRInt (tag 2) gives 0 - 2
      /// = -2 without looking at the payloads. Subtracting tags cannot overflow because tags stay
      /// within 0–9.
      /// </summary>
      public int CompareTo(JRVal obj) => this is null
        ? (obj is null ? 0 : -1)
        : obj is null
          ? 1
          : ((this._tag == obj._tag) ? JsonRenderUtil.CompareValues(this, obj, null) : (this._tag - obj._tag));

      /// <summary>
      /// The explicit cast throws InvalidCastException when obj is not a JRVal.
      /// </summary>
      public int CompareTo(object obj) => this.CompareTo((JRVal)obj);

      /// <summary>
      /// Same ordering as CompareTo(JRVal), but the supplied comparer is passed down to nested
      /// lists and options.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) => this is null
          ? ((JRVal)obj is null ? 0 : -1)
          : (JRVal)obj is null
            ? 1
            : this._tag == ((JRVal)obj)._tag ? JsonRenderUtil.CompareValuesWithComparer(comp, this, (JRVal)obj, null) : this._tag - ((JRVal)obj)._tag;

      /// <summary>
      /// Combines the tag and the payload hash through HashValues, so equal values hash alike as
      /// Equals requires.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) => this is null ? 0 : JsonRenderUtil.HashValues(comp, this, null);

      /// <summary>
      /// Uses the F# generic equality comparer, so nested object and array lists hash by their
      /// contents.
      /// </summary>
      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// False when obj is not a JRVal or the tags differ; otherwise the payloads are compared with
      /// comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) => this is null
          ? obj is null
          : obj is JRVal && this._tag == ((JRVal)obj)._tag && JsonRenderUtil.EqualValuesWithComparer(this, (JRVal)obj, comp, null);

      public bool Equals(JRVal obj) => this is null
          ? obj is null
          : (!(obj is null) && this._tag == obj._tag) && JsonRenderUtil.EqualValues(this, obj, null);

      /// <summary>
      /// The 'as' cast yields null for non-JRVal objects, and the typed Equals then returns false.
      /// </summary>
      public sealed override bool Equals(object obj) => this.Equals(obj as JRVal);

      /// <summary>
      /// Tag 0; holds the text that is escaped and quoted when rendered.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRStrView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRStr : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;

        [DebuggerNonUserCode]
        internal JRStr(string item)
              : base(0)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public string Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      /// <summary>
      /// Tag 1; holds text that is emitted as-is.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRJStrView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRJStr : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string item;

        [DebuggerNonUserCode]
        internal JRJStr(string item)
              : base(1)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRIntView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRInt : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item;

        [DebuggerNonUserCode]
        internal JRInt(int item)
              : base(2)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRDecView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRDec : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal item;

        [DebuggerNonUserCode]
        internal JRDec(decimal item)
              : base(3)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public decimal Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      /// <summary>
      /// Tag 4; holds key/value tuples in output order.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRObjView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRObj : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<Tuple<string, JRVal>> item;

        [DebuggerNonUserCode]
        internal JRObj(FSharpList<Tuple<string, JRVal>> item)
              : base(4)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpList<Tuple<string, JRVal>> Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRBoolView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRBool : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly bool item;

        [DebuggerNonUserCode]
        internal JRBool(bool item)
              : base(5)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public bool Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JRArrView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JRArr : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<JRVal> item;

        [DebuggerNonUserCode]
        internal JRArr(FSharpList<JRVal> item)
              : base(6)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public FSharpList<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      /// <summary>
      /// Tag 7; a null item is the F# None value and means the entry is omitted.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JROptView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JROpt : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<JRVal> item;

        [DebuggerNonUserCode]
        internal JROpt(FSharpOption<JRVal> item)
              : base(7)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      /// <summary>
      /// Tag 8; a null item is None and renders as the literal null.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(JRVal.JROptNullView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class JROptNull : JRVal
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<JRVal> item;

        [DebuggerNonUserCode]
        internal JROptNull(FSharpOption<JRVal> item)
              : base(8)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this.item;
        }
      }

      /// <summary>
      /// Debugger proxy classes: each shows only the payload of its case as Item when the value is
      /// inspected.
      /// </summary>
      internal class JRStrView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRStr _obj;

        [DebuggerNonUserCode]
        public JRStrView(JRStr obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public string Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRJStrView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRJStr _obj;

        [DebuggerNonUserCode]
        public JRJStrView(JRJStr obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public string Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRIntView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRInt _obj;

        [DebuggerNonUserCode]
        public JRIntView(JRInt obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRDecView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRDec _obj;

        [DebuggerNonUserCode]
        public JRDecView(JRDec obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public decimal Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRObjView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRObj _obj;

        [DebuggerNonUserCode]
        public JRObjView(JRObj obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
        [DebuggerNonUserCode]
        public FSharpList<Tuple<string, JRVal>> Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRBoolView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRBool _obj;

        [DebuggerNonUserCode]
        public JRBoolView(JRBool obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
        [DebuggerNonUserCode]
        public bool Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JRArrView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JRArr _obj;

        [DebuggerNonUserCode]
        public JRArrView(JRArr obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
        [DebuggerNonUserCode]
        public FSharpList<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JROptView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JROpt _obj;

        [DebuggerNonUserCode]
        public JROptView(JROpt obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }

      internal class JROptNullView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal JROptNull _obj;

        [DebuggerNonUserCode]
        public JROptNullView(JROptNull obj) => this._obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
        [DebuggerNonUserCode]
        public FSharpOption<JRVal> Item
        {
          [DebuggerNonUserCode]
          get => this._obj.Item;
        }
      }
    }

    /// <summary>
    /// Callers check first that both values share a tag, and each case casts obj to the same case
    /// type. Strings compare ordinally, booleans order false before true, and tag 9 has no payload
    /// so two JRNull values compare as 0.
    /// </summary>
    internal static int CompareValues(JRVal @this, JRVal obj, Unit unitVar)
    {
      switch (@this.Tag)
      {
        case 0:
          // Ordinal comparison by UTF-16 code unit, not culture: "Z" (0x5A) sorts before "a"
          // (0x61).
          return string.CompareOrdinal(((JRVal.JRStr)@this).item, ((JRVal.JRStr)obj).item);
        case 1:
          return string.CompareOrdinal(((JRVal.JRJStr)@this).item, ((JRVal.JRJStr)obj).item);
        case 2:
          {
            int left = ((JRVal.JRInt)@this).item;
            int right = ((JRVal.JRInt)obj).item;
            // Explicit comparisons instead of subtraction: left - right would wrap for values such
            // as int.MinValue - 1 and give the wrong sign.
            if (left < right)
            {
              return -1;
            }
            return left > right ? 1 : 0;
          }
        case 3:
          return decimal.Compare(((JRVal.JRDec)@this).item, ((JRVal.JRDec)obj).item);
        case 4:
          // Compares the pair lists element by element; each tuple compares its key first, then
          // its value through JRVal's own CompareTo.
          return ((JRVal.JRObj)@this).item.CompareTo(((JRVal.JRObj)obj).item, LanguagePrimitives.GenericComparer);
        case 5:
          {
            int left = ((JRVal.JRBool)@this).item ? 1 : 0;
            int right = ((JRVal.JRBool)obj).item ? 1 : 0;
            if (left < right)
            {
              return -1;
            }
            return left > right ? 1 : 0;
          }
        case 6:
          return ((JRVal.JRArr)@this).item.CompareTo(((JRVal.JRArr)obj).item, LanguagePrimitives.GenericComparer);
        case 7:
          // F# generic comparison of the options, where None (null) sorts before any Some.
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((JRVal.JROpt)@this).item, ((JRVal.JROpt)obj).item);
        case 8:
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((JRVal.JROptNull)@this).item, ((JRVal.JROptNull)obj).item);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Same rules as CompareValues, except that the caller's comparer reaches nested lists and
    /// options; the string, int, decimal and bool cases ignore it.
    /// </summary>
    internal static int CompareValuesWithComparer(IComparer comp, JRVal @this, JRVal objTemp, Unit unitVar)
    {
      switch (@this.Tag)
      {
        case 0:
          return string.CompareOrdinal(((JRVal.JRStr)@this).item, ((JRVal.JRStr)objTemp).item);
        case 1:
          return string.CompareOrdinal(((JRVal.JRJStr)@this).item, ((JRVal.JRJStr)objTemp).item);
        case 2:
          {
            int left = ((JRVal.JRInt)@this).item;
            int right = ((JRVal.JRInt)objTemp).item;
            if (left < right)
            {
              return -1;
            }
            return left > right ? 1 : 0;
          }
        case 3:
          return decimal.Compare(((JRVal.JRDec)@this).item, ((JRVal.JRDec)objTemp).item);
        case 4:
          return ((JRVal.JRObj)@this).item.CompareTo(((JRVal.JRObj)objTemp).item, comp);
        case 5:
          {
            int left = ((JRVal.JRBool)@this).item ? 1 : 0;
            int right = ((JRVal.JRBool)objTemp).item ? 1 : 0;
            if (left < right)
            {
              return -1;
            }
            return left > right ? 1 : 0;
          }
        case 6:
          return ((JRVal.JRArr)@this).item.CompareTo(((JRVal.JRArr)objTemp).item, comp);
        case 7:
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((JRVal.JROpt)@this).item, ((JRVal.JROpt)objTemp).item);
        case 8:
          return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((JRVal.JROptNull)@this).item, ((JRVal.JROptNull)objTemp).item);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Hashes the payload by case, then mixes in the tag. Unchecked arithmetic lets the sum wrap
    /// silently. JRNull has no payload and returns its tag, 9.
    /// </summary>
    internal static int HashValues(IEqualityComparer comp, JRVal @this, Unit unitVar)
    {
      int itemHash;
      switch (@this.Tag)
      {
        case 0:
          {
            string text = ((JRVal.JRStr)@this).item;
            // A null string hashes to 0, matching string.Equals, which treats two nulls as equal.
            itemHash = text != null ? text.GetHashCode() : 0;
            break;
          }
        case 1:
          {
            string text = ((JRVal.JRJStr)@this).item;
            itemHash = text != null ? text.GetHashCode() : 0;
            break;
          }
        case 2:
          itemHash = ((JRVal.JRInt)@this).item;
          break;
        case 3:
          itemHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((JRVal.JRDec)@this).item);
          break;
        case 4:
          itemHash = ((JRVal.JRObj)@this).item.GetHashCode(comp);
          break;
        case 5:
          // false hashes to 0 and true to 1, so the tag mixing below is what keeps these apart
          // from JRInt 0 and 1.
          itemHash = ((JRVal.JRBool)@this).item ? 1 : 0;
          break;
        case 6:
          itemHash = ((JRVal.JRArr)@this).item.GetHashCode(comp);
          break;
        case 7:
          itemHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((JRVal.JROpt)@this).item);
          break;
        case 8:
          itemHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((JRVal.JROptNull)@this).item);
          break;
        default:
          return @this._tag;
      }

      int tag = @this._tag;
      // Example, JRInt 5: itemHash is 5 and tag is 2, so (2 << 6) + (2 >> 2) = 128 + 0. The result
      // is -1640531527 + 133 = -1640531394.
      return -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));
    }

    /// <summary>
    /// Precondition: both values have the same tag, which Equals checks before calling. Decimals
    /// compare by value, so 1.0m equals 1.00m even though they render differently as 1.0 and 1.00.
    /// </summary>
    internal static bool EqualValuesWithComparer(JRVal @this, JRVal that, IEqualityComparer comp, Unit unitVar)
    {
      switch (@this.Tag)
      {
        case 0:
          // Ordinal, case-sensitive comparison; two null strings are equal.
          return string.Equals(((JRVal.JRStr)@this).item, ((JRVal.JRStr)that).item);
        case 1:
          return string.Equals(((JRVal.JRJStr)@this).item, ((JRVal.JRJStr)that).item);
        case 2:
          return ((JRVal.JRInt)@this).item == ((JRVal.JRInt)that).item;
        case 3:
          return ((JRVal.JRDec)@this).item == ((JRVal.JRDec)that).item;
        case 4:
          return ((JRVal.JRObj)@this).item.Equals(((JRVal.JRObj)that).item, comp);
        case 5:
          return ((JRVal.JRBool)@this).item == ((JRVal.JRBool)that).item;
        case 6:
          return ((JRVal.JRArr)@this).item.Equals(((JRVal.JRArr)that).item, comp);
        case 7:
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((JRVal.JROpt)@this).item, ((JRVal.JROpt)that).item);
        case 8:
          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((JRVal.JROptNull)@this).item, ((JRVal.JROptNull)that).item);
        default:
          return true;
      }
    }

    /// <summary>
    /// Same case rules as EqualValuesWithComparer, but nested lists and options use F# generic
    /// equality with no caller-supplied comparer.
    /// </summary>
    internal static bool EqualValues(JRVal @this, JRVal obj, Unit unitVar)
    {
      switch (@this.Tag)
      {
        case 0:
          return string.Equals(((JRVal.JRStr)@this).item, ((JRVal.JRStr)obj).item);
        case 1:
          return string.Equals(((JRVal.JRJStr)@this).item, ((JRVal.JRJStr)obj).item);
        case 2:
          return ((JRVal.JRInt)@this).item == ((JRVal.JRInt)obj).item;
        case 3:
          return ((JRVal.JRDec)@this).item == ((JRVal.JRDec)obj).item;
        case 4:
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((JRVal.JRObj)@this).item, ((JRVal.JRObj)obj).item);
        case 5:
          return ((JRVal.JRBool)@this).item == ((JRVal.JRBool)obj).item;
        case 6:
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((JRVal.JRArr)@this).item, ((JRVal.JRArr)obj).item);
        case 7:
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((JRVal.JROpt)@this).item, ((JRVal.JROpt)obj).item);
        case 8:
          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((JRVal.JROptNull)@this).item, ((JRVal.JROptNull)obj).item);
        default:
          return true;
      }
    }

    /// <summary>
    /// False only for a JROpt holding None; F# None is represented as null, hence the null check.
    /// JROptNull None and every other case count as present. Used by renderJson to filter object
    /// pairs and array elements, and value itself must not be null.
    /// </summary>
    internal static bool IsNotNone(JRVal value)
    {
      if (value.Tag == 7)
      {
        JRVal.JROpt opt = (JRVal.JROpt)value;
        return opt.item != null;
      }
      return true;
    }

    private static string EscapeJsonString(string text)
    {
      if (text == null)
      {
        return "";
      }
      // The extra 8 characters leave room for a few escapes before the builder has to grow.
      var sb = new System.Text.StringBuilder(text.Length + 8);
      foreach (char c in text)
      {
        switch (c)
        {
          case '"': sb.Append("\\\""); break;
          case '\\': sb.Append("\\\\"); break;
          case '\b': sb.Append("\\b"); break;
          case '\f': sb.Append("\\f"); break;
          case '\n': sb.Append("\\n"); break;
          case '\r': sb.Append("\\r"); break;
          case '\t': sb.Append("\\t"); break;
          default:
            if (c < 0x20 || c == '\u2028' || c == '\u2029')
            {
              sb.Append("\\u").Append(((int)c).ToString("x4", System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
              sb.Append(c);
            }
            break;
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Renders each value, joins the results with commas and no spaces, and wraps them in start and
    /// stop. An empty sequence gives "{}" or "[]". The map is lazy, so rendering happens inside
    /// String.Join.
    /// </summary>
    internal static string RenderDelimited<T>(char start, char stop, FSharpFunc<T, string> render, IEnumerable<T> values)
    {
      string body = String.Join(",", SeqModule.Map(render, values));
      return start.ToString() + body + stop.ToString();
    }

    /// <summary>
    /// Recurses into objects and arrays. The loop exists only to unwrap JROpt/JROptNull Some values
    /// in place of a recursive call. Example: an object [("a", JRInt 1); ("b", JROpt None); ("c",
    /// JROptNull None)] renders as {"a":1,"c":null}.
    /// </summary>
    public static string renderJson(JRVal jObject)
    {
      // Holds the boxed int or decimal so both can be formatted through IFormattable.
      object v;
      // Renders one object member as "key":value, escaping the key the same way as plain strings
      // and rendering the value recursively.
      FSharpFunc<Tuple<string, JRVal>, string> renderPair = FSharpFunc<Tuple<string, JRVal>, string>.FromConverter(pair =>
        "\"" + JsonRenderUtil.EscapeJsonString(pair.Item1) + "\"" + ":" + JsonRenderUtil.renderJson(pair.Item2));
      // Array filter: drops JROpt None elements before they are rendered.
      FSharpFunc<JRVal, bool> notNone = FSharpFunc<JRVal, bool>.FromConverter(JsonRenderUtil.IsNotNone);

      while (true)
      {
        switch (jObject.Tag)
        {
          case 0:
            {
              string item = ((JRVal.JRStr)jObject).item;
              return "\"" + JsonRenderUtil.EscapeJsonString(item) + "\"";
            }
          case 1:
            {
              JRVal.JRJStr jstr = (JRVal.JRJStr)jObject;
              string item = jstr.item;
              // Returned unchanged; no quoting or escaping is applied.
              return item;
            }
          case 2:
            {
              int item = ((JRVal.JRInt)jObject).item;
              // A boxed int is never null, so this always formats with the invariant culture:
              // -1234 gives -1234.
              if ((v = item) != null)
              {
                if (v is IFormattable formattable)
                {
                  return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                  return (v.ToString());
                }
              }
              return "";
            }
          case 3:
            {
              // Invariant formatting keeps the decimal's scale and uses '.', so 2.500m gives
              // 2.500.
              decimal item = ((JRVal.JRDec)jObject).item;
              if ((v = item) != null)
              {
                if (v is IFormattable formattable)
                {
                  return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                  return (v.ToString());
                }
              }
              return "";
            }
          case 4:
            {
              FSharpList<Tuple<string, JRVal>> item = ((JRVal.JRObj)jObject).item;
              // Pairs whose value is JROpt None are removed first; the remaining pairs keep their
              // list order.
              return JsonRenderUtil.RenderDelimited('{', '}', renderPair, SeqModule.Filter(FSharpFunc<Tuple<string, JRVal>, bool>.FromConverter(x => JsonRenderUtil.IsNotNone(x.Item2)), item));
            }
          case 5:
            {
              JRVal.JRBool jbool = (JRVal.JRBool)jObject;
              bool item = jbool.item;
              // JSON booleans are lowercase, unlike bool.ToString's True/False.
              if (item)
              {
                return "true";
              }
              else
              {
                return "false";
              }
            }
          case 6:
            {
              FSharpList<JRVal> items = ((JRVal.JRArr)jObject).item;
              // Elements are rendered through renderJson after the notNone filter.
              return JsonRenderUtil.RenderDelimited('[', ']', FSharpFunc<JRVal, string>.FromConverter(JsonRenderUtil.renderJson), SeqModule.Filter(notNone, items));
            }
          case 7:
            {
              // Some: render the inner value by looping; nested wrappers such as Some(Some x)
              // unwrap one layer per pass.
              JRVal.JROpt opt = (JRVal.JROpt)jObject;
              if (opt.item != null)
              {
                JRVal inner = opt.item.Value;
                jObject = inner;
                continue;
              }
              else
              {
                // Reached when a JROpt None is rendered directly or sits behind another wrapper.
                // For example, JROptNull(Some(JROpt None)) passes the IsNotNone filter, unwraps,
                // and then lands here.
                throw new Exception("JROpt None shouldn't come here.");
              }
            }
          case 8:
            {
              JRVal.JROptNull optNull = (JRVal.JROptNull)jObject;
              if (optNull.item != null)
              {
                JRVal inner = optNull.item.Value;
                jObject = inner;
                continue;
              }
              else
              {
                // JROptNull None renders as the literal null, so the key stays in the output.
                return "null";
              }
            }
          case 9:
            {
              return "null";
            }
        }
      }
    }

    /// <summary> 某なにかをNumOptNullへ </summary>
    public static JRVal asDecOptNull(FSharpOption<decimal> vOpt) => JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(FSharpFunc<decimal, JRVal>.FromConverter(JsonRenderUtil.JRVal.NewJRDec), vOpt));
    /// <summary>
    /// Maps Some 3 to JROptNull(Some(JRInt 3)), which renders as 3, and None to JROptNull None,
    /// which renders as null; asDecOptNull does the same with JRDec.
    /// </summary>
    public static JRVal asIntOptNull(FSharpOption<int> vOpt) => JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map(FSharpFunc<int, JRVal>.FromConverter(JsonRenderUtil.JRVal.NewJRInt), vOpt));
  }
}
