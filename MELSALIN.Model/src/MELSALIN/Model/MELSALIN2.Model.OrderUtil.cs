/*
 * Defines the order request types Replace, Cancel and BatchReplace, and the typed and object
 * equality of the partial Order type, all nested in the static class OrderUtil. Each type stores
 * its values in internal fields set by its constructor and exposes them through getter-only
 * properties. Equality and ordering check one or two leading fields inline and pass the rest to
 * static OrderUtil helpers such as ReplaceEquals or CompareBatchReplace. Cancel is the exception
 * for equality and hashing, which it does over all five fields itself. Each Empty property builds
 * a new default instance on every read, and ToString uses the F# "%+A" formatter.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace MELSALIN.Model {
  public static partial class OrderUtil {
    public sealed partial class Order : global::System.IEquatable<global::MELSALIN.Model.OrderUtil.Order>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::MELSALIN.Model.OrderUtil.Order>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// Checks execM first, then ordId4 with ordinal String.Equals, then chkInsider.
      /// OrderUtil.OrderEquals runs only when all three match, and it gets null as its third
      /// argument. Any mismatch returns false at once, and a null obj also returns false.
      /// </summary>
      public bool Equals(global::MELSALIN.Model.OrderUtil.Order obj) {
        if (this == null) {
          return obj == null;
        } else {
          if (obj != null) {
            // Casting to int compares the enum values by their underlying numbers, so two values
            // that share a number are treated as equal.
            if (((int)this.execM) == ((int)obj.execM)) {
              if (global::System.String.Equals(this.ordId4, obj.ordId4)) {
                if (this.chkInsider == obj.chkInsider) {
                  return global::MELSALIN.Model.OrderUtil.OrderEquals(this, obj, null);
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// The "as" cast gives null both for a null argument and for an object of any other type, so
      /// both cases return false. Otherwise the call goes to the typed Equals, so the two overloads
      /// cannot disagree.
      /// </summary>
      public override sealed bool Equals(object obj) {
        global::MELSALIN.Model.OrderUtil.Order that = obj as global::MELSALIN.Model.OrderUtil.Order;
        if (that != null) {
          return this.Equals(that);
        } else {
          return false;
        }
      }
    }
    /// <summary>
    /// Holds the values for changing one order, which OrdId identifies. The FSharpOption fields are
    /// optional: a null option is None, so a null argument leaves that part unset, as Empty does
    /// for all five options.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Replace : global::System.IEquatable<global::MELSALIN.Model.OrderUtil.Replace>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::MELSALIN.Model.OrderUtil.Replace>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// First key for both ordering and Equals(object, IEqualityComparer), where it is compared
      /// ordinally before anything else.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string ordId5;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string pass4;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.SecT secT3;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.ExecM execM;
      /// <summary>
      /// Together with priceOpt, priceTOpt, qtyOpt and triggerOpt, this is one of the optional
      /// parts of the request. ordRoute4, secT3 and execM are always present.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> ordTOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<decimal> priceOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> priceTOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<decimal> qtyOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.OrdRoute ordRoute4;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> triggerOpt;
      /// <summary>
      /// The Field index gives this property's position among the record fields (0 through 9 here).
      /// F# reflection and the "%+A" printer read these indexes to lay out the fields in order.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public string OrdId {
        get {
          return this.ordId5;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public string Pass {
        get {
          return this.pass4;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::MELSALIN.Model.BaseDef.SecT SecT {
        get {
          return this.secT3;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public global::MELSALIN.Model.BaseDef.ExecM ExecM {
        get {
          return this.execM;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> OrdTOpt {
        get {
          return this.ordTOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
      public global::Microsoft.FSharp.Core.FSharpOption<decimal> PriceOpt {
        get {
          return this.priceOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> PriceTOpt {
        get {
          return this.priceTOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
      public global::Microsoft.FSharp.Core.FSharpOption<decimal> QtyOpt {
        get {
          return this.qtyOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
      public global::MELSALIN.Model.BaseDef.OrdRoute OrdRoute {
        get {
          return this.ordRoute4;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> TriggerOpt {
        get {
          return this.triggerOpt;
        }
      }
      /// <summary>
      /// Stores each argument as given, with no checks. Null strings and null (None) options are
      /// accepted. The parameter order follows the Field indexes on the properties.
      /// </summary>
      public Replace(string ordId, string pass, global::MELSALIN.Model.BaseDef.SecT secT, global::MELSALIN.Model.BaseDef.ExecM execM, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> ordTOpt, global::Microsoft.FSharp.Core.FSharpOption<decimal> priceOpt, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> priceTOpt, global::Microsoft.FSharp.Core.FSharpOption<decimal> qtyOpt, global::MELSALIN.Model.BaseDef.OrdRoute ordRoute, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> triggerOpt) {
        this.ordId5 = ordId;
        this.pass4 = pass;
        this.secT3 = secT;
        this.execM = execM;
        this.ordTOpt = ordTOpt;
        this.priceOpt = priceOpt;
        this.priceTOpt = priceTOpt;
        this.qtyOpt = qtyOpt;
        this.ordRoute4 = ordRoute;
        this.triggerOpt = triggerOpt;
      }
      /// <summary>
      /// "%+A" prints the record structurally with field names. A new format object is built on
      /// every call, so it is not meant for tight loops.
      /// </summary>
      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.Replace, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.Replace, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.OrderUtil.Replace>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Compares ordId5 ordinally by UTF-16 code units, not by culture, and returns any nonzero
      /// result unchanged, so the sign matters but not the size. For example, "A1" against "B1"
      /// gives a negative number. When the ids are equal, CompareReplace decides on the remaining
      /// fields. A null obj sorts before this, so the method returns 1. String.CompareOrdinal also
      /// ranks a null ordId5 below any non-null id.
      /// </summary>
      public int CompareTo(global::MELSALIN.Model.OrderUtil.Replace obj) {
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            System.Collections.IComparer comp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            int num = global::System.String.CompareOrdinal(this.ordId5, obj.ordId5);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                return global::MELSALIN.Model.OrderUtil.CompareReplace(this, obj, null);
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// The hard cast throws InvalidCastException for an object of another type. A null argument
      /// casts to null and therefore returns 1.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((global::MELSALIN.Model.OrderUtil.Replace) obj);
      }
      /// <summary>
      /// The cast runs before the null check, so an argument of the wrong type throws even here.
      /// The given comparer goes to CompareReplaceWithComparer, and only ties on ordId5 reach it.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        global::MELSALIN.Model.OrderUtil.Replace that = (global::MELSALIN.Model.OrderUtil.Replace) obj;
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            int num = global::System.String.CompareOrdinal(this.ordId5, that.ordId5);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                return global::MELSALIN.Model.OrderUtil.CompareReplaceWithComparer(comp, this, that, null);
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// The given comparer is passed on to HashReplace, which produces the value.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return 0;
        } else {
          return global::MELSALIN.Model.OrderUtil.HashReplace(comp, this, null);
        }
      }
      /// <summary>
      /// Uses F#'s generic equality comparer, so the plain hash follows the same path as the
      /// comparer-based overload.
      /// </summary>
      public override sealed int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// A non-Replace or null obj gives false. Otherwise ordId5 must match ordinally before
      /// ReplaceEqualsWithComparer receives the comparer for the remaining fields.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return obj == null;
        } else {
          global::MELSALIN.Model.OrderUtil.Replace that = obj as global::MELSALIN.Model.OrderUtil.Replace;
          if (that != null) {
            if (global::System.String.Equals(this.ordId5, that.ordId5)) {
              return global::MELSALIN.Model.OrderUtil.ReplaceEqualsWithComparer(this, that, comp, null);
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Builds a new instance on every read: empty strings for OrdId and Pass, SecT.Kabushiki,
      /// ExecM.Check, OrdRoute.General, and every option None. Two reads therefore never return the
      /// same reference.
      /// </summary>
      public static OrderUtil.Replace Empty {
        get {
          return new global::MELSALIN.Model.OrderUtil.Replace("", "", global::MELSALIN.Model.BaseDef.SecT.Kabushiki, global::MELSALIN.Model.BaseDef.ExecM.Check, null, null, null, null, global::MELSALIN.Model.BaseDef.OrdRoute.General, null);
        }
      }
      /// <summary>
      /// Unlike the comparer overload, no field is checked inline here. A non-null obj goes
      /// straight to ReplaceEquals.
      /// </summary>
      public bool Equals(global::MELSALIN.Model.OrderUtil.Replace obj) {
        if (this == null) {
          return obj == null;
        } else {
          if (obj != null) {
            return global::MELSALIN.Model.OrderUtil.ReplaceEquals(this, obj, null);
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Null, or an object of another type, gives false. Otherwise the call forwards to the typed
      /// Equals.
      /// </summary>
      public override sealed bool Equals(object obj) {
        global::MELSALIN.Model.OrderUtil.Replace that = obj as global::MELSALIN.Model.OrderUtil.Replace;
        if (that != null) {
          return this.Equals(that);
        } else {
          return false;
        }
      }
    }
    /// <summary>
    /// Holds the values for cancelling one order: an id, Pass, and three enum settings. It has no
    /// optional parts, and equality and hashing are written out field by field in this type.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Cancel : global::System.IEquatable<global::MELSALIN.Model.OrderUtil.Cancel>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::MELSALIN.Model.OrderUtil.Cancel>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// First key for ordering. It is also the first field checked by both Equals overloads and
      /// the last one mixed into the hash.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string ordId2;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string pass3;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.SecT secT2;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.ExecM execM;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.OrdRoute ordRoute3;
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public string OrdId {
        get {
          return this.ordId2;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public string Pass {
        get {
          return this.pass3;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::MELSALIN.Model.BaseDef.SecT SecT {
        get {
          return this.secT2;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public global::MELSALIN.Model.BaseDef.ExecM ExecM {
        get {
          return this.execM;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::MELSALIN.Model.BaseDef.OrdRoute OrdRoute {
        get {
          return this.ordRoute3;
        }
      }
      /// <summary>
      /// Stores the five arguments as given. Nothing is validated, and null strings are allowed.
      /// </summary>
      public Cancel(string ordId, string pass, global::MELSALIN.Model.BaseDef.SecT secT, global::MELSALIN.Model.BaseDef.ExecM execM, global::MELSALIN.Model.BaseDef.OrdRoute ordRoute) {
        this.ordId2 = ordId;
        this.pass3 = pass;
        this.secT2 = secT;
        this.execM = execM;
        this.ordRoute3 = ordRoute;
      }
      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.Cancel, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.Cancel, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.OrderUtil.Cancel>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Compares ordId2 ordinally and returns any nonzero result as it is. When the ids are equal,
      /// CompareCancel decides, and a null obj returns 1.
      /// </summary>
      public int CompareTo(global::MELSALIN.Model.OrderUtil.Cancel obj) {
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            System.Collections.IComparer comp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            int num = global::System.String.CompareOrdinal(this.ordId2, obj.ordId2);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                return global::MELSALIN.Model.OrderUtil.CompareCancel(this, obj, null);
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// A non-Cancel argument makes the cast throw InvalidCastException. A null argument returns
      /// 1.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((global::MELSALIN.Model.OrderUtil.Cancel) obj);
      }
      /// <summary>
      /// When the ids tie, CompareCancelWithRoute receives only the two records, so the comp
      /// argument does not affect the result. The cast runs first, so a wrong type throws before
      /// the null check.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        global::MELSALIN.Model.OrderUtil.Cancel that = (global::MELSALIN.Model.OrderUtil.Cancel) obj;
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            int num = global::System.String.CompareOrdinal(this.ordId2, that.ordId2);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                return global::MELSALIN.Model.OrderUtil.CompareCancelWithRoute(this, that, null);
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// Mixes the fields in reverse declaration order: ordRoute3, execM, secT2, pass3, then
      /// ordId2. Each step sets num to -1640531527 + value + (num &lt;&lt; 6) + (num &gt;&gt; 2),
      /// and the arithmetic wraps on overflow. For example, if ordRoute3 and execM are both 0, the
      /// first step gives -1640531527 and the second gives 329500263. The hash covers the same five
      /// fields that Equals compares, so equal records always get equal hashes.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return 0;
        } else {
          int num = 0;
          // An enum contributes its underlying int. The right shift on a negative num is
          // arithmetic, so it keeps the sign bit.
          num = (-1640531527) + ((int) this.ordRoute3 + ((num << 6) + (num >> 2)));
          num = (-1640531527) + ((int) this.execM + ((num << 6) + (num >> 2)));
          num = (-1640531527) + ((int) this.secT2 + ((num << 6) + (num >> 2)));
          // A null string contributes 0 here, so a null Pass and an empty one hash differently
          // unless String.GetHashCode("") happens to be 0.
          num = (-1640531527) + (((int) ((object) this.pass3 != null ? ((object) this.pass3).GetHashCode() : 0)) + ((num << 6) + (num >> 2)));
          num = (-1640531527) + (((int) ((object) this.ordId2 != null ? ((object) this.ordId2).GetHashCode() : 0)) + ((num << 6) + (num >> 2)));
          return num;
        }
      }
      public override sealed int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Compares all five fields in declaration order: strings with ordinal String.Equals and
      /// enums by their int values. The comparer is not consulted, because every field is a string
      /// or an enum.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return obj == null;
        } else {
          global::MELSALIN.Model.OrderUtil.Cancel that = obj as global::MELSALIN.Model.OrderUtil.Cancel;
          if (that != null) {
            if (global::System.String.Equals(this.ordId2, that.ordId2)) {
              if (global::System.String.Equals(this.pass3, that.pass3)) {
                if (((int)this.secT2) == ((int)that.secT2)) {
                  if (((int)this.execM) == ((int)that.execM)) {
                    return ((int)this.ordRoute3) == ((int)that.ordRoute3);
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Returns a new default request on each read: empty OrdId and Pass, SecT.Kabushiki,
      /// ExecM.Check and OrdRoute.General.
      /// </summary>
      public static OrderUtil.Cancel Empty {
        get {
          return new global::MELSALIN.Model.OrderUtil.Cancel("", "", global::MELSALIN.Model.BaseDef.SecT.Kabushiki, global::MELSALIN.Model.BaseDef.ExecM.Check, global::MELSALIN.Model.BaseDef.OrdRoute.General);
        }
      }
      /// <summary>
      /// Performs the same five checks, in the same order, as the comparer overload, so both forms
      /// of equality agree for Cancel.
      /// </summary>
      public bool Equals(global::MELSALIN.Model.OrderUtil.Cancel obj) {
        if (this == null) {
          return obj == null;
        } else {
          if (obj != null) {
            if (global::System.String.Equals(this.ordId2, obj.ordId2)) {
              if (global::System.String.Equals(this.pass3, obj.pass3)) {
                if (((int)this.secT2) == ((int)obj.secT2)) {
                  if (((int)this.execM) == ((int)obj.execM)) {
                    return ((int)this.ordRoute3) == ((int)obj.ordRoute3);
                  } else {
                    return false;
                  }
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// A null obj, or one of another type, returns false. Any other value goes to the typed
      /// Equals.
      /// </summary>
      public override sealed bool Equals(object obj) {
        global::MELSALIN.Model.OrderUtil.Cancel that = obj as global::MELSALIN.Model.OrderUtil.Cancel;
        if (that != null) {
          return this.Equals(that);
        } else {
          return false;
        }
      }
    }
    /// <summary>
    /// Holds one change applied to a list of order ids. Pass and ExecM are shared by the whole
    /// batch, and there is no single OrdId. Ordering and equality check pass2 and then execM before
    /// calling the OrderUtil helpers.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class BatchReplace : global::System.IEquatable<global::MELSALIN.Model.OrderUtil.BatchReplace>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::MELSALIN.Model.OrderUtil.BatchReplace>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string pass2;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.ExecM execM;
      /// <summary>
      /// An F# immutable list of ids. Empty sets it to FSharpList.Empty rather than null, so code
      /// that walks a default batch sees zero ids and no null.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Microsoft.FSharp.Collections.FSharpList<string> ordIds;
      /// <summary>
      /// Required, unlike the optional settings that follow. Empty defaults it to
      /// Commodity.Genbutsu.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.Commodity commodity;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> ordTOpt;
      /// <summary>
      /// An optional setting that Replace does not carry.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.TIForce> tIForceOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<decimal> priceOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> priceTOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<decimal> qtyOpt;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::MELSALIN.Model.BaseDef.OrdRoute ordRoute2;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> triggerOpt;
      /// <summary>
      /// Field index 0 puts Pass first here, because BatchReplace has no single order id to lead
      /// with.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public string Pass {
        get {
          return this.pass2;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::MELSALIN.Model.BaseDef.ExecM ExecM {
        get {
          return this.execM;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public Microsoft.FSharp.Collections.FSharpList<string> OrdIds {
        get {
          return this.ordIds;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public global::MELSALIN.Model.BaseDef.Commodity Commodity {
        get {
          return this.commodity;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> OrdTOpt {
        get {
          return this.ordTOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.TIForce> TIForceOpt {
        get {
          return this.tIForceOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
      public global::Microsoft.FSharp.Core.FSharpOption<decimal> PriceOpt {
        get {
          return this.priceOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> PriceTOpt {
        get {
          return this.priceTOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
      public global::Microsoft.FSharp.Core.FSharpOption<decimal> QtyOpt {
        get {
          return this.qtyOpt;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
      public global::MELSALIN.Model.BaseDef.OrdRoute OrdRoute {
        get {
          return this.ordRoute2;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
      public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> TriggerOpt {
        get {
          return this.triggerOpt;
        }
      }
      /// <summary>
      /// Stores all eleven arguments unchanged. ordIds is kept as the list passed in, and null
      /// options mean None.
      /// </summary>
      public BatchReplace(string pass, global::MELSALIN.Model.BaseDef.ExecM execM, Microsoft.FSharp.Collections.FSharpList<string> ordIds, global::MELSALIN.Model.BaseDef.Commodity commodity, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.OrderType> ordTOpt, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.TIForce> tIForceOpt, global::Microsoft.FSharp.Core.FSharpOption<decimal> priceOpt, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.BaseDef.PriceT> priceTOpt, global::Microsoft.FSharp.Core.FSharpOption<decimal> qtyOpt, global::MELSALIN.Model.BaseDef.OrdRoute ordRoute, global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.OrderUtil.Trigger> triggerOpt) {
        this.pass2 = pass;
        this.execM = execM;
        this.ordIds = ordIds;
        this.commodity = commodity;
        this.ordTOpt = ordTOpt;
        this.tIForceOpt = tIForceOpt;
        this.priceOpt = priceOpt;
        this.priceTOpt = priceTOpt;
        this.qtyOpt = qtyOpt;
        this.ordRoute2 = ordRoute;
        this.triggerOpt = triggerOpt;
      }
      public override string ToString() {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.BatchReplace, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.OrderUtil.BatchReplace, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.OrderUtil.BatchReplace>("%+A")).Invoke(this);
      }
      /// <summary>
      /// Orders by pass2 ordinally first, then by execM, and only after that calls
      /// CompareBatchReplace. For example, equal Pass values with execM values 1 and 2 return -1
      /// from the enum step. A null obj returns 1.
      /// </summary>
      public int CompareTo(global::MELSALIN.Model.OrderUtil.BatchReplace obj) {
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            System.Collections.IComparer comp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            int num = global::System.String.CompareOrdinal(this.pass2, obj.pass2);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                comp1 = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                // This three-way test yields exactly -1, 0 or 1, while the ordinal string step
                // above can return any nonzero number.
                int num1 = ((int) this.execM < (int) obj.execM) ? (-1) : (((int) this.execM > (int) obj.execM) ? 1 : 0);
                if (num1 < 0) {
                  return num1;
                } else {
                  if (num1 > 0) {
                    return num1;
                  } else {
                    return global::MELSALIN.Model.OrderUtil.CompareBatchReplace(this, obj, null);
                  }
                }
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// The cast throws for an argument that is not a BatchReplace. A null argument casts to null
      /// and returns 1.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((global::MELSALIN.Model.OrderUtil.BatchReplace) obj);
      }
      /// <summary>
      /// Applies the same pass2 and execM steps as the typed CompareTo, then passes the given
      /// comparer to CompareBatchReplaceWithComparer. The cast runs before the null check.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) {
        global::MELSALIN.Model.OrderUtil.BatchReplace that = (global::MELSALIN.Model.OrderUtil.BatchReplace) obj;
        if (this == null) {
          return (obj != null) ? (-1) : 0;
        } else {
          if (obj != null) {
            int num = global::System.String.CompareOrdinal(this.pass2, that.pass2);
            if (num < 0) {
              return num;
            } else {
              if (num > 0) {
                return num;
              } else {
                int num1 = ((int) this.execM < (int) that.execM) ? (-1) : (((int) this.execM > (int) that.execM) ? 1 : 0);
                if (num1 < 0) {
                  return num1;
                } else {
                  if (num1 > 0) {
                    return num1;
                  } else {
                    return global::MELSALIN.Model.OrderUtil.CompareBatchReplaceWithComparer(comp, this, that, null);
                  }
                }
              }
            }
          } else {
            return 1;
          }
        }
      }
      /// <summary>
      /// The given comparer goes to HashBatchReplace, which computes the value.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return 0;
        } else {
          return global::MELSALIN.Model.OrderUtil.HashBatchReplace(comp, this, null);
        }
      }
      /// <summary>
      /// Uses F#'s generic equality comparer, so the plain hash goes through the comparer-based
      /// overload.
      /// </summary>
      public override sealed int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Both pass2 (compared ordinally) and execM (compared by int value) must match before
      /// BatchReplaceEqualsWithComparer gets the comparer. Any mismatch, or an obj of another type,
      /// returns false.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
        if (this == null) {
          return obj == null;
        } else {
          global::MELSALIN.Model.OrderUtil.BatchReplace that = obj as global::MELSALIN.Model.OrderUtil.BatchReplace;
          if (that != null) {
            if (global::System.String.Equals(this.pass2, that.pass2)) {
              if (((int)this.execM) == ((int)that.execM)) {
                return global::MELSALIN.Model.OrderUtil.BatchReplaceEqualsWithComparer(this, that, comp, null);
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Builds a fresh instance on every read: an empty Pass, ExecM.Check, an empty id list,
      /// Commodity.Genbutsu, OrdRoute.General and all options None.
      /// </summary>
      public static OrderUtil.BatchReplace Empty {
        get {
          return new global::MELSALIN.Model.OrderUtil.BatchReplace("", global::MELSALIN.Model.BaseDef.ExecM.Check, Microsoft.FSharp.Collections.FSharpList<string>.Empty, global::MELSALIN.Model.BaseDef.Commodity.Genbutsu, null, null, null, null, null, global::MELSALIN.Model.BaseDef.OrdRoute.General, null);
        }
      }
      /// <summary>
      /// Only pass2 is checked inline here. execM and everything else are left to
      /// BatchReplaceEquals, unlike the comparer overload, which also checks execM first.
      /// </summary>
      public bool Equals(global::MELSALIN.Model.OrderUtil.BatchReplace obj) {
        if (this == null) {
          return obj == null;
        } else {
          if (obj != null) {
            if (global::System.String.Equals(this.pass2, obj.pass2)) {
              return global::MELSALIN.Model.OrderUtil.BatchReplaceEquals(this, obj, null);
            } else {
              return false;
            }
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Null, or any non-BatchReplace object, returns false. Otherwise the call forwards to the
      /// typed Equals.
      /// </summary>
      public override sealed bool Equals(object obj) {
        global::MELSALIN.Model.OrderUtil.BatchReplace that = obj as global::MELSALIN.Model.OrderUtil.BatchReplace;
        if (that != null) {
          return this.Equals(that);
        } else {
          return false;
        }
      }
    }
  }
}
