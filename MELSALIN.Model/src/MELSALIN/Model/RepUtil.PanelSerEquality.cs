/*
 * Gives ReplacePanelSer value semantics. Two instances are equal when their Parameters and
 * SaveData match. Ordering compares Parameters first and falls back to SaveData only on a tie, and
 * hashing mixes both fields. The overloads that take a comparer pass it down to each field, while
 * the parameterless GetHashCode supplies the F# generic equality comparer.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
namespace MELSALIN.Model {
  public static partial class RepUtil {
public sealed partial class ReplacePanelSer : global::System.IEquatable<ReplacePanelSer>, global::System.Collections.IStructuralEquatable, global::System.IComparable<ReplacePanelSer>, global::System.IComparable, global::System.Collections.IStructuralComparable {
  public int CompareTo(object obj, global::System.Collections.IComparer comp) {
    // A direct cast, so an argument of another type throws InvalidCastException rather than
    // producing an ordering.
    RepUtil.ReplacePanelSer other = (RepUtil.ReplacePanelSer)obj;
    if (((object)this) == null) {
      if (((object)other) == null) {
        return 0;
      }
      else {
        return -1;
      }
    }
    else {
      if (((object)other) == null) {
        return 1;
      }
      else {
        int num = 0;
        // Parameters decides the order, and SaveData is consulted only when Parameters tie,
        // meaning num is 0.
        num = this.Parameters.CompareTo(((object)other.Parameters), comp);
        if (num < 0) {
          return num;
        }
        else {
          if (num > 0) {
            return num;
          }
          else {
            return this.SaveData.CompareTo(((object)other.SaveData), comp);
          }
        }
      }
    }
  }
  public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
    if (((object)this) == null) {
      return 0;
    }
    else {
      int num = 0;
      // Each step folds one field hash into num as the constant, plus that hash, plus num shifted
      // left 6 and right 2. With num starting at 0, the first step yields -1640531527 plus the
      // SaveData hash. Since SaveData is folded first, swapping these lines changes every hash.
      num = -1640531527 + (this.SaveData.GetHashCode(comp) + (((num << 6) + (num >> 2))));
      num = -1640531527 + (this.Parameters.GetHashCode(comp) + (((num << 6) + (num >> 2))));
      return num;
    }
  }
  public sealed override int GetHashCode() {
    return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
    if (((object)this) == null) {
      return ((object)obj) == null;
    }
    else {
      // The 'as' cast makes an argument of another type return false instead of throwing, unlike
      // CompareTo.
      RepUtil.ReplacePanelSer other = (obj as RepUtil.ReplacePanelSer);
      if (((object)other) == null) {
        return false;
      }
      else {
        if (!this.Parameters.Equals(((object)other.Parameters), comp)) {
          return false;
        }
        else {
          return this.SaveData.Equals(((object)other.SaveData), comp);
        }
      }
    }
  }
  public bool Equals(RepUtil.ReplacePanelSer obj) {
    if (((object)this) == null) {
      return ((object)obj) == null;
    }
    else {
      if (((object)obj) == null) {
        return false;
      }
      else {
        bool result;
        // Uses each field's own Equals without a comparer, so the result can differ from the
        // comparer overload when a custom comparer is passed there.
        if (!this.Parameters.Equals(obj.Parameters)) {
          result = false;
        }
        else {
          result = this.SaveData.Equals(obj.SaveData);
        }
        return result;
      }
    }
  }
  public sealed override bool Equals(object obj) {
    RepUtil.ReplacePanelSer obj2 = (obj as RepUtil.ReplacePanelSer);
    if (((object)obj2) == null) {
      return false;
    }
    else {
      return this.Equals(obj2);
    }
  }
}
  }
}
