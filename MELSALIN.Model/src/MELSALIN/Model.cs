/*
 * Holds three serializable model types: an exception that carries one string, a holder that pairs
 * a key and a name with a function that builds a ViewModelBase from an optional JSON token, and a
 * record of four strings. Equality, hashing and ordering are written out by hand, so
 * ServicesNotFound and TabItem compare by their string contents. VMInfo overrides none of these
 * and keeps reference equality. Both VMInfo and TabItem expose their fields only through read-only
 * properties.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.Core;

namespace MELSALIN {
  [Serializable]
  public class ServicesNotFound : Exception, IStructuralEquatable {
    internal string payload;

    public ServicesNotFound(string data0) {
      payload = data0;
    }

    public ServicesNotFound() {
    }

    protected ServicesNotFound(SerializationInfo info, StreamingContext context) : base(info, context) {
    }

    public string Data0 {
      get { return payload; }
    }

    public int GetHashCode(IEqualityComparer comp) {
      // Adds a fixed constant to the string's hash, with null counting as 0, so the hash follows
      // the same single field that Equals compares.
      return -1640531527 + (Data0 != null ? Data0.GetHashCode() : 0);
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      // The comparer argument is ignored, and the result is the same as Equals(Exception).
      return Equals(obj as Exception);
    }

    public bool Equals(Exception obj) {
      var other = obj as ServicesNotFound;
      return other != null && string.Equals(Data0, other.Data0);
    }

    public override bool Equals(object obj) {
      // An argument that is not an Exception gives false. Any other exception goes on to the typed
      // overload, which returns false unless it is a ServicesNotFound.
      var other = obj as Exception;
      return other != null && Equals(other);
    }
  }
}

namespace MELSALIN.Model {
  [Serializable]
  public sealed class VMInfo {
    internal string key;
    internal string name;
    /// <summary>
    /// Takes None or Some token and returns a view model. VMInfo only stores this function and
    /// never calls it.
    /// </summary>
    internal FSharpFunc<FSharpOption<JToken>, ViewModelBase> vmFactory;

    public VMInfo(string key, string name, FSharpFunc<FSharpOption<JToken>, ViewModelBase> vMF) {
      this.key = key;
      this.name = name;
      vmFactory = vMF;
    }

    public string Key {
      get { return key; }
    }

    public string Name {
      get { return name; }
    }

    public FSharpFunc<FSharpOption<JToken>, ViewModelBase> VMF {
      get { return vmFactory; }
    }

    public override string ToString() {
      // Formats the instance with F# structured printing ("%+A"), which includes the field names.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<VMInfo, string>>(
        new PrintfFormat<FSharpFunc<VMInfo, string>, Unit, string, string, VMInfo>("%+A")).Invoke(this);
    }
  }

  [Serializable]
  public sealed class TabItem : IEquatable<TabItem>, IStructuralEquatable, IComparable<TabItem>, IComparable, IStructuralComparable {
    internal string key;
    internal string name;
    internal string iconKey;
    internal string vmKey;

    public TabItem(string key, string name, string iconKey, string vMKey) {
      this.key = key;
      this.name = name;
      this.iconKey = iconKey;
      vmKey = vMKey;
    }

    public string Key {
      get { return key; }
    }

    public string Name {
      get { return name; }
    }

    public string IconKey {
      get { return iconKey; }
    }

    public string VMKey {
      get { return vmKey; }
    }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TabItem, string>>(
        new PrintfFormat<FSharpFunc<TabItem, string>, Unit, string, string, TabItem>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Compares ordinally by key, then name, then iconKey, then vmKey, and the first difference
    /// decides. For example, keys "a" and "b" give a negative result whatever the names are. A null
    /// argument makes this instance the greater one, and null fields sort before non-null ones.
    /// </summary>
    public int CompareTo(TabItem obj) {
      if (obj == null) {
        return 1;
      }
      int result = string.CompareOrdinal(key, obj.key);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(name, obj.name);
      if (result != 0) {
        return result;
      }
      result = string.CompareOrdinal(iconKey, obj.iconKey);
      if (result != 0) {
        return result;
      }
      return string.CompareOrdinal(vmKey, obj.vmKey);
    }

    public int CompareTo(object obj) {
      // An argument that is not a TabItem makes the cast throw InvalidCastException. A null
      // argument passes through and gives 1.
      return CompareTo((TabItem)obj);
    }

    public int CompareTo(object obj, IComparer comp) {
      // The comparer argument is ignored.
      return CompareTo((TabItem)obj);
    }

    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      // Folds the fields in reverse declaration order. Each step adds the constant, the field's
      // hash (0 for null) and a shifted mix of the running value. With a null vmKey, the first
      // step yields -1640531527. Overflow wraps around without an exception.
      foreach (var part in new[] { vmKey, iconKey, name, key }) {
        hash = -1640531527 + ((part != null ? part.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
      }
      return hash;
    }

    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      return Equals(obj as TabItem);
    }

    public bool Equals(TabItem obj) {
      if (obj == null) {
        return false;
      }
      // Uses ordinal string equality on all four fields, so Equals returns true exactly when
      // CompareTo returns 0.
      return string.Equals(key, obj.key)
        && string.Equals(name, obj.name)
        && string.Equals(iconKey, obj.iconKey)
        && string.Equals(vmKey, obj.vmKey);
    }

    public override bool Equals(object obj) {
      var other = obj as TabItem;
      return other != null && Equals(other);
    }
  }
}
