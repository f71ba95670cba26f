/*
 * Defines the rows a confirm screen is built from and the small function objects that turn key and
 * value data into those rows. ConfirmRowVM is a four-case union: each nested case class passes a
 * fixed integer tag to the base constructor, and that tag alone drives the Is* properties, Tag and
 * the first step of equality. The nested case classes hold read-only fields, and the proxy classes
 * show those same fields in the debugger. OptionalRowMapper looks a key up in kvMap and, only when
 * the key is found, passes the value to a ConfirmRowFactory made for that key, which builds a side
 * row or a normal row titled from crkMap. The other closures filter keys against a removed set,
 * rewrite break markup in values, format key and value pairs, pick a CashMrgn formatter per
 * commodity and discard a bool.
 */
using System;
using System.Collections.Generic;
using Trading.Chart.Proto;
using MisaNo.UI.Primitive;
using MELSALIN.Common;

namespace MELSALIN.Model {
  public static partial class OrderUtil {
    /// <summary>
    /// Tagged union of confirm-screen rows: 0 symbol, 1 normal, 2 side, 3 tail. The tag is fixed by
    /// each case's constructor and drives Is* checks, Tag and equality, so case numbers must stay
    /// aligned with the constructors and the CompilationMapping indices.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class ConfirmRowVM : IEquatable<ConfirmRowVM>, System.Collections.IStructuralEquatable {
      /// <summary>
      /// Takes the case number and stores it once. Each nested case class calls it with its own
      /// constant: CRSymbol 0, CRNormal 1, CRSide 2, CRTail 3. Passing a wrong number here would
      /// make the Is* properties and equality treat the value as a different case from its actual
      /// class.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConfirmRowVM(int _tag) {
        this._tag = _tag;
      }
      
      /// <summary>
      /// Readonly, so a value never changes case after construction. Every Is* check, Tag and the
      /// tag comparison in both Equals overloads read this single field rather than testing the
      /// runtime type.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      public static ConfirmRowVM NewCRSymbol(string _name, string _code, MELSALIN.Model.BaseDef.SecT _secT, string _symbolCode) {
        return new ConfirmRowVM.CRSymbol(_name, _code, _secT, _symbolCode);
      }

      /// <summary>
      /// A plain integer comparison against tag 0. It agrees with a type test only while CRSymbol
      /// keeps passing 0 to the base constructor.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsCRSymbol {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return 0 == this._tag; }
      }
      
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      public static ConfirmRowVM NewCRNormal(string _title, string _value) {
        return new ConfirmRowVM.CRNormal(_title, _value);
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsCRNormal {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return 1 == this._tag; }
      }
      
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      public static ConfirmRowVM NewCRSide(bool _isBuy, string _value) {
        return new ConfirmRowVM.CRSide(_isBuy, _value);
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsCRSide {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return 2 == this._tag; }
      }
      
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      public static ConfirmRowVM NewCRTail(MELSALIN.Common.CommonUtil.Subject<double> _heightSub) {
        return new ConfirmRowVM.CRTail(_heightSub);
      }

      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsCRTail {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get { return 3 == this._tag; }
      }
      
      /// <summary>
      /// Exposes the same number the Is* properties test, 0 to 3, so callers can switch on one
      /// integer instead of checking four properties.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        get {
          return _tag;
        }
      }
      
      /// <summary>
      /// Called by the DebuggerDisplay attribute on this class and on each case class; the nq
      /// specifier shows the returned text without surrounding quotes.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal object __DebugDisplay() {
        // "%+0.8A" prints the structured value for the debugger view with limited depth.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ConfirmRowVM, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ConfirmRowVM, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      }
      
      public override string ToString() {
        // "%+A" prints the full F# structured form, fields included.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ConfirmRowVM, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ConfirmRowVM, string>, Microsoft.FSharp.Core.Unit, string, string, OrderUtil.ConfirmRowVM>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Forwards comp to ConfirmRowHash together with a null third argument, so hashing of the
      /// fields follows whichever comparer the caller supplies.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        // this is never null for an instance call, so this branch is only reached when the method
        // is invoked in an unusual way. Real hashing is delegated to ConfirmRowHash.
        if (this == null) {
          return 0;
        }
        else {
          return OrderUtil.ConfirmRowHash(comp, this, null);
        }
      }
      
      /// <summary>
      /// Sealed, so no case class can replace it; every case hashes through the same path using the
      /// F# generic equality comparer.
      /// </summary>
      public override sealed int GetHashCode() {
        // Uses the F# generic comparer so the default hash agrees with structural Equals.
        return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      
      /// <summary>
      /// Implements IStructuralEquatable. The supplied comparer is forwarded to the field
      /// comparison, so two rows are compared with the same rules the caller uses for the
      /// surrounding structure.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        // Same null guard pattern as GetHashCode. Reference equality short-circuits before any
        // per-field comparison.
        if (this == null) {
          return obj == null;
        }
        else if (object.ReferenceEquals(this, obj)) {
          return true;
        }
        else {
          // The as cast yields null both for a null obj and for an object of another type, so both
          // end in the final false branch.
          ConfirmRowVM obj2 = obj as ConfirmRowVM;
          if (obj2 != null) {
            // A tag mismatch means a different case, so it is unequal without comparing fields;
            // the helper is only given two values of the same case.
            if (this._tag == obj2._tag) {
              // Reached only when both values carry the same tag. comp and a null fourth argument
              // go to ConfirmRowEqualsComparer unchanged.
              return OrderUtil.ConfirmRowEqualsComparer(this, obj2, comp, null);
            }
            else {
              return false;
            }
          }
          else {
            return false;
          }
        }
      }
      
      /// <summary>
      /// The checks run in order: reference identity, then null, then tag, then fields. For example
      /// NewCRNormal("A", "1") against NewCRSide(true, "1") has tags 1 and 2, so the result is
      /// false at the tag step and the equal "1" values are never compared.
      /// </summary>
      public bool Equals(ConfirmRowVM obj) {
        if (this == null) {
          return obj == null;
        }
        else if (object.ReferenceEquals(this, obj)) {
          return true;
        }
        else if (obj == null) {
          return false;
        }
        else if (this._tag == obj._tag) {
          // Same flow as the comparer overload, but uses default field equality instead of a
          // supplied comparer.
          return OrderUtil.ConfirmRowEqualsDefault(this, obj, null);
        }
        else {
          return false;
        }
      }
      
      /// <summary>
      /// Sealed so every case shares this behaviour; it narrows obj to ConfirmRowVM and hands the
      /// rest to the typed Equals, which keeps the object and typed overloads consistent.
      /// </summary>
      public override sealed bool Equals(object obj) {
        // Any non-ConfirmRowVM, including null, is unequal.
        ConfirmRowVM obj2 = obj as ConfirmRowVM;
        if (obj2 != null) {
          return this.Equals(obj2);
        }
        else {
          return false;
        }
      }
      
      /// <summary>
      /// Case 0. Its four fields carry field indices 0 to 3 in the order of the constructor
      /// parameters, and SymbolRowProxy repeats those indices, so adding or reordering a field
      /// means changing the constructor, the property and the proxy together.
      /// </summary>
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ConfirmRowVM.SymbolRowProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [Serializable]
      [System.Runtime.CompilerServices.SpecialName]
      public class CRSymbol : ConfirmRowVM {
        /// <summary>
        /// Passes tag 0 and copies the four arguments into readonly fields, so the row is fixed
        /// once built.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CRSymbol(string _name, string _code, MELSALIN.Model.BaseDef.SecT _secT, string _symbolCode) : base(0) {
          this._name = _name;
          this._code = _code;
          this._secT = _secT;
          this._symbolCode = _symbolCode;
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _name;
        
        /// <summary>
        /// The mapping pair reads as case 0, field 0; the remaining properties of this class
        /// continue with fields 1, 2 and 3.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string name {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._name;
          }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _code;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string code {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._code;
          }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly MELSALIN.Model.BaseDef.SecT _secT;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MELSALIN.Model.BaseDef.SecT secT {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._secT;
          }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _symbolCode;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string symbolCode {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._symbolCode;
          }
        }
      }
      
      /// <summary>
      /// Case 1, a titled row with two text fields, title then value. Both are stored as given, so
      /// a null title from a caller is kept as null.
      /// </summary>
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ConfirmRowVM.NormalRowProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [Serializable]
      [System.Runtime.CompilerServices.SpecialName]
      public class CRNormal : ConfirmRowVM {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CRNormal(string _title, string _value) : base(1) {
          this._title = _title;
          this._value = _value;
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _title;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string title {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._title;
          }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _value;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string value {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._value;
          }
        }
      }
      
      /// <summary>
      /// Case 2. It keeps the derived isBuy flag alongside the value text, so the flag and the
      /// shown text can be used separately.
      /// </summary>
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ConfirmRowVM.SideRowProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [Serializable]
      [System.Runtime.CompilerServices.SpecialName]
      public class CRSide : ConfirmRowVM {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CRSide(bool _isBuy, string _value) : base(2) {
          this._isBuy = _isBuy;
          this._value = _value;
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly bool _isBuy;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool isBuy {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._isBuy;
          }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string _value;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string value {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._value;
          }
        }
      }
      
      /// <summary>
      /// Case 3, the only case with a single field, the subject passed to NewCRTail.
      /// </summary>
      [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ConfirmRowVM.TailRowProxy))]
      [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [Serializable]
      [System.Runtime.CompilerServices.SpecialName]
      public class CRTail : ConfirmRowVM {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CRTail(MELSALIN.Common.CommonUtil.Subject<double> _heightSub) : base(3) {
          this._heightSub = _heightSub;
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly MELSALIN.Common.CommonUtil.Subject<double> _heightSub;
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MELSALIN.Common.CommonUtil.Subject<double> heightSub {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._heightSub;
          }
        }
      }
      
      /// <summary>
      /// Named by the DebuggerTypeProxy attribute on CRSymbol, so the debugger shows these
      /// properties instead of the hidden fields. It reads the internal fields directly rather than
      /// the public properties, and its field indices must match CRSymbol's.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class SymbolRowProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ConfirmRowVM.CRSymbol _obj;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SymbolRowProxy(ConfirmRowVM.CRSymbol obj) {
          this._obj = obj;
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string name {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._name;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string code {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._code;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MELSALIN.Model.BaseDef.SecT secT {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._secT;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 3)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string symbolCode {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._symbolCode;
          }
        }
      }
      
      /// <summary>
      /// Debugger view of CRNormal, named by that class's DebuggerTypeProxy attribute. It exposes
      /// title and value with case 1 indices.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class NormalRowProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ConfirmRowVM.CRNormal _obj;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public NormalRowProxy(ConfirmRowVM.CRNormal obj) {
          this._obj = obj;
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string title {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._title;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string value {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._value;
          }
        }
      }
      
      /// <summary>
      /// Debugger view of CRSide, showing isBuy and value with case 2 indices.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class SideRowProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ConfirmRowVM.CRSide _obj;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SideRowProxy(ConfirmRowVM.CRSide obj) {
          this._obj = obj;
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool isBuy {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._isBuy;
          }
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string value {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._value;
          }
        }
      }
      
      /// <summary>
      /// Debugger view of CRTail, showing only heightSub with index 3, 0.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal class TailRowProxy {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ConfirmRowVM.CRTail _obj;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TailRowProxy(ConfirmRowVM.CRTail obj) {
          this._obj = obj;
        }
        
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public MELSALIN.Common.CommonUtil.Subject<double> heightSub {
          [System.Diagnostics.DebuggerNonUserCodeAttribute]
          get {
            return this._obj._heightSub;
          }
        }
      }
    }
    
    /// <summary>
    /// A one-argument function object that keeps the removed-key set it was built with. Each call
    /// answers for one key, so it can serve as a predicate over a sequence of keys.
    /// </summary>
    [Serializable]
    internal sealed class RemovedKeyFilter : Microsoft.FSharp.Core.FSharpFunc<string, bool> {
      /// <summary>
      /// Invoke reads this field on every call, so each call uses whatever set is stored here at
      /// that moment.
      /// </summary>
      public Microsoft.FSharp.Collections.FSharpSet<string> rmvKeysSet;
      
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemovedKeyFilter(Microsoft.FSharp.Collections.FSharpSet<string> rmvKeysSet) {
        this.rmvKeysSet = rmvKeysSet;
      }
      public override bool Invoke(string x) {
        // Keeps a key only when it is not in the removed set; an empty set keeps every key. Set
        // membership is ordinal and case-sensitive, so "side" does not remove "Side".
        return !this.rmvKeysSet.Contains(x);
      }
    }

    /// <summary>
    /// Holds no state, so one instance gives the same result for the same pair every time. Invoke
    /// passes Item1 then Item2 to Environment.toPropVal in that order; a null tuple throws before
    /// the call.
    /// </summary>
    [Serializable]
    internal sealed class PairToTextFunc : Microsoft.FSharp.Core.FSharpFunc<Tuple<string, string>, string> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PairToTextFunc() {
      }
      public override string Invoke(Tuple<string, string> tupledArg) {
        return Environment.toPropVal(tupledArg.Item1, tupledArg.Item2);
      }
    }
    
    /// <summary>
    /// Wraps an existing CashMrgn formatter so it can be returned as a separate function object.
    /// </summary>
    [Serializable]
    internal sealed class CashMarginFormatter : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string> formatter;
      
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CashMarginFormatter(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string> formatter) {
        this.formatter = formatter;
      }
      public override string Invoke(MELSALIN.Model.BaseDef.CashMrgn arg20) {
        // Forwards to the captured formatter unchanged.
        return this.formatter.Invoke(arg20);
      }
    }

    [Serializable]
    internal sealed class CommodityToFormatter : Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.Commodity, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.Commodity, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>> formatterFactory;
      
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CommodityToFormatter(Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.Commodity, Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>> formatterFactory) {
        this.formatterFactory = formatterFactory;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string> Invoke(MELSALIN.Model.BaseDef.Commodity arg10) {
        // The inner formatter is chosen once per commodity and then wrapped, so each CashMrgn call
        // made through the wrapper reuses that same formatter.
        Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string> arg20 = this.formatterFactory.Invoke(arg10);
        // The chosen formatter is only wrapped here, not called, so no CashMrgn is formatted until
        // the returned function is invoked.
        return new OrderUtil.CashMarginFormatter(arg20);
      }
    }

    /// <summary>
    /// Stateless, so one instance can be shared. Keys go through untouched, and only the value text
    /// is rewritten.
    /// </summary>
    [Serializable]
    internal sealed class LineBreakNormalizer : Microsoft.FSharp.Core.FSharpFunc<Tuple<string, string>, Tuple<string, string>> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal LineBreakNormalizer() {
      }
      public override Tuple<string, string> Invoke(Tuple<string, string> tupledArg) {
        // tupledArg must not be null, since Item2 is read before any replacement runs.
        string item2 = tupledArg.Item2;
        // The replacements run in this order on the value only; the key is passed through
        // unchanged. "\\r\\n" is the literal four-character escape text, backslash r backslash n,
        // and not a real CR LF pair, so real CR LF pairs are left as they are. For example
        // "A<br/>B\\r\\nC" becomes "A\nB\nC". A null value throws at the first Replace.
        return new Tuple<string, string>(tupledArg.Item1, item2.Replace("<br/>", "\n").Replace("<br />", "\n").Replace("\\r\\n", "\n"));
      }
    }
    
    /// <summary>
    /// A new instance is made for each key that OptionalRowMapper finds, so rKey is fixed for the
    /// lifetime of the instance and v is always the kvMap value for that key.
    /// </summary>
    [Serializable]
    internal sealed class ConfirmRowFactory : Microsoft.FSharp.Core.FSharpFunc<string, ConfirmRowVM> {
      public Microsoft.FSharp.Collections.FSharpMap<string, string> crkMap;
      public string rKey;
      
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ConfirmRowFactory(Microsoft.FSharp.Collections.FSharpMap<string, string> crkMap, string rKey) {
        this.crkMap = crkMap;
        this.rKey = rKey;
      }
      public override ConfirmRowVM Invoke(string v) {
        // Only the exact key "Side" becomes a side row; every other key becomes a normal row
        // titled from crkMap. isBuy is true only when the value equals "買" exactly, so any other
        // text, including a padded or differently encoded form of it, yields a sell row that still
        // shows the raw value.
        if (string.Equals(this.rKey, "Side")) {
          // The original value text is kept for display next to the derived flag.
          return ConfirmRowVM.NewCRSide(string.Equals(v, "買"), v);
        }
        else {
          // The indexer throws KeyNotFoundException when rKey has a value in kvMap but no title in
          // crkMap, so every key that can appear in the data needs a title entry before rows are
          // built.
          return ConfirmRowVM.NewCRNormal(this.crkMap[this.rKey], v);
        }
      }
    }

    /// <summary>
    /// Holds both maps. Invoke turns one key into an optional row. For example, with kvMap holding
    /// Qty to 100 and Side to Sell, and crkMap holding Qty to Quantity: "Qty" gives a normal row
    /// titled Quantity with value 100, "Side" gives a side row with isBuy false and value Sell, and
    /// "Price" gives None.
    /// </summary>
    [Serializable]
    internal sealed class OptionalRowMapper : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpOption<ConfirmRowVM>> {
      public Microsoft.FSharp.Collections.FSharpMap<string, string> kvMap;
      public Microsoft.FSharp.Collections.FSharpMap<string, string> crkMap;
      
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal OptionalRowMapper(Microsoft.FSharp.Collections.FSharpMap<string, string> kvMap, Microsoft.FSharp.Collections.FSharpMap<string, string> crkMap) {
        this.kvMap = kvMap;
        this.crkMap = crkMap;
      }
      /// <summary>
      /// Lookup comes first and the factory is built for this key only afterwards, so each call
      /// allocates one factory even when the key is missing.
      /// </summary>
      public override Microsoft.FSharp.Core.FSharpOption<ConfirmRowVM> Invoke(string rKey) {
        // A key absent from kvMap yields None and produces no row instead of failing. The factory
        // runs only for keys that are present, so the crkMap lookup above is reached only then.
        return Microsoft.FSharp.Core.OptionModule.Map<string, ConfirmRowVM>(new OrderUtil.ConfirmRowFactory(this.crkMap, rKey), Microsoft.FSharp.Collections.MapModule.TryFind<string, string>(rKey, this.kvMap));
      }
    }
    
    /// <summary>
    /// Stateless adapter from bool to unit. Every call returns the same unit value whatever the
    /// argument, so the bool passed in has no effect on the result.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreBoolFunc : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IgnoreBoolFunc() {
      }
      public override Microsoft.FSharp.Core.Unit Invoke(bool _arg1) {
        // Discards the bool and returns unit, which is null in F#.
        return null;
      }
    }
  }
}
