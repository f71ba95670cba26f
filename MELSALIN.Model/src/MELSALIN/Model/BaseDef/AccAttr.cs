/*
 * Holds an account-attribute record read-only from outside the assembly: codes, eleven boolean
 * flags, course text, contact and login data, and two arrays of available types. It also holds
 * SeidoIppan, a two-case union with one shared instance per case. Both types implement generic and
 * structural equality and ordering. AccAttr decides on member code, and partly on branch code,
 * itself and hands the remaining fields to ComparisonHelpers. SeidoIppan decides everything from
 * its integer tag. ToString on each uses F# %+A printing, which lists record fields in the order
 * set by the CompilationMapping indices.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Trading.Orders;

namespace MELSALIN.Model.BaseDef {
  /// <summary>
  /// The backing fields are internal and not readonly, so code in this assembly can change them
  /// after construction. Equality, ordering and hashing read the fields at call time, so a change
  /// made while the record is a dictionary key or in a sorted set leaves it misfiled.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class AccAttr : IEquatable<AccAttr>, IStructuralEquatable, IComparable<AccAttr>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string memberCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string branchCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool optionOKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool shinyouKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool nisaKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool jrNisaKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool shisuuSakimonoKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool isJrNisaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool tfxKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool cfdKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool tokuteiKouzaFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string courseKind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string courseDescription;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string sidCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string accountNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string mailAddressText;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AccountType[] accountTypeList;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal DelivT[] deliveryTypeList;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpOption<string> lastLoginTimeOption;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string divRecTypeLabel;

    /// <summary>
    /// The indices 0 to 19 fix the field order seen by F# reflection and %+A printing. Keep them
    /// matching the constructor's parameter order when adding or moving a field.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public string MemberCd => this.memberCode;
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Branch => this.branchCode;
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public bool OptionOKouzaKaisetsu => this.optionOKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public bool ShinyouKouzaKaisetsu => this.shinyouKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public bool NISAKouzaKaisetsu => this.nisaKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public bool JrNISAKouzaKaisetsu => this.jrNisaKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public bool ShisuuSakimonoKouzaKaisetsu => this.shisuuSakimonoKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public bool IsJrNISA => this.isJrNisaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public bool TFXKouzaKaisetsu => this.tfxKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 9)]
    public bool CFDKouzaKaisetsu => this.cfdKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 10)]
    public bool TokuteiKouzaKaisetsu => this.tokuteiKouzaFlag;
    [CompilationMapping(SourceConstructFlags.Field, 11)]
    public string CourseType => this.courseKind;
    [CompilationMapping(SourceConstructFlags.Field, 12)]
    public string CourseText => this.courseDescription;
    [CompilationMapping(SourceConstructFlags.Field, 13)]
    public string SID => this.sidCode;
    [CompilationMapping(SourceConstructFlags.Field, 14)]
    public string Account => this.accountNumber;
    [CompilationMapping(SourceConstructFlags.Field, 15)]
    public string MailAddress => this.mailAddressText;
    [CompilationMapping(SourceConstructFlags.Field, 16)]
    public AccountType[] AccTAvList => this.accountTypeList;
    [CompilationMapping(SourceConstructFlags.Field, 17)]
    public DelivT[] DelivTAvList => this.deliveryTypeList;
    [CompilationMapping(SourceConstructFlags.Field, 18)]
    public FSharpOption<string> LastLoginTimeOpt => this.lastLoginTimeOption;
    [CompilationMapping(SourceConstructFlags.Field, 19)]
    public string DivRecTypeText => this.divRecTypeLabel;

    /// <summary>
    /// Arguments are stored positionally with no checks, so nulls, empty strings and empty arrays
    /// are all accepted as given.
    /// </summary>
    public AccAttr(string memberCd, string branch, bool optionOKouzaKaisetsu, bool shinyouKouzaKaisetsu, bool nISAKouzaKaisetsu, bool jrNISAKouzaKaisetsu, bool shisuuSakimonoKouzaKaisetsu, bool isJrNISA, bool tFXKouzaKaisetsu, bool cFDKouzaKaisetsu, bool tokuteiKouzaKaisetsu, string courseType, string courseText, string sID, string account, string mailAddress, AccountType[] accTAvList, DelivT[] delivTAvList, FSharpOption<string> lastLoginTimeOpt, string divRecTypeText) {
      this.memberCode = memberCd;
      this.branchCode = branch;
      this.optionOKouzaFlag = optionOKouzaKaisetsu;
      this.shinyouKouzaFlag = shinyouKouzaKaisetsu;
      this.nisaKouzaFlag = nISAKouzaKaisetsu;
      this.jrNisaKouzaFlag = jrNISAKouzaKaisetsu;
      this.shisuuSakimonoKouzaFlag = shisuuSakimonoKouzaKaisetsu;
      this.isJrNisaFlag = isJrNISA;
      this.tfxKouzaFlag = tFXKouzaKaisetsu;
      this.cfdKouzaFlag = cFDKouzaKaisetsu;
      this.tokuteiKouzaFlag = tokuteiKouzaKaisetsu;
      this.courseKind = courseType;
      this.courseDescription = courseText;
      this.sidCode = sID;
      this.accountNumber = account;
      this.mailAddressText = mailAddress;
      this.accountTypeList = accTAvList;
      this.deliveryTypeList = delivTAvList;
      this.lastLoginTimeOption = lastLoginTimeOpt;
      this.divRecTypeLabel = divRecTypeText;
    }
    public override string ToString() {
      // %+A prints the record with field names, and with nested option and array values expanded,
      // so the output grows with the two arrays.
      return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AccAttr, string>, Unit, string, string, AccAttr>("%+A")).Invoke(this);
    }
    /// <summary>
    /// A null argument sorts before this instance and yields 1. Member codes are compared first
    /// with ordinal (char-code) ordering, under which a null string sorts before any non-null one.
    /// For example, "A10" versus "A9" gives a negative result because '1' is below '9'.
    /// </summary>
    public int CompareTo(AccAttr obj) {
      if (this == null) return !((object) obj == null) ? -1 : 0;
      if ((object) obj == null) return 1;
      int num1 = string.CompareOrdinal(this.memberCode, obj.memberCode);
      if (num1 != 0) return num1;
      int num2 = string.CompareOrdinal(this.branchCode, obj.branchCode);
      // A negative branch comparison is returned at once. A zero or positive result is passed,
      // together with both records, to CompareAccAttrFlagsLow, which produces the final answer.
      if (num2 < 0) return num2;
      return ComparisonHelpers.CompareAccAttrFlagsLow(this, obj, num2, null);
    }
    /// <summary>
    /// The cast throws InvalidCastException for an object that is not an AccAttr. A null object
    /// casts fine and yields 1.
    /// </summary>
    public int CompareTo(object obj)
      => this.CompareTo((AccAttr) obj);
    /// <summary>
    /// Delegates the whole comparison after the null cases to CompareAccAttrWith, with the supplied
    /// comparer.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      if (this == null) return !((object) (AccAttr) obj == null) ? -1 : 0;
      if ((object) (AccAttr) obj == null) return 1;
      return ComparisonHelpers.CompareAccAttrWith(comp, this, (AccAttr) obj, null);
    }
    /// <summary>
    /// The hash comes entirely from HashAccAttr with the supplied comparer. The parameterless
    /// override below routes through here with F#'s generic equality comparer, so both paths agree.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
      => this == null ? 0 : ComparisonHelpers.HashAccAttr(comp, this, null);
    public sealed override int GetHashCode()
      => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Both member code and branch code must match by ordinal, case-sensitive string.Equals before
    /// EqualAccAttrFlagsWith is asked about the rest. An object of any other type, or null, gives
    /// false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this != null) {
        if (!(obj is AccAttr accAttr)) return false;
        if (string.Equals(this.memberCode, accAttr.memberCode) && string.Equals(this.branchCode, accAttr.branchCode))
          return ComparisonHelpers.EqualAccAttrFlagsWith(this, accAttr, comp, null);
        return false;
      }
      return obj == null;
    }
    /// <summary>
    /// Only the member code is checked here before EqualAccAttr decides. A null argument gives
    /// false.
    /// </summary>
    public bool Equals(AccAttr obj) {
      if (this != null) {
        if ((object) obj == null) return false;
        if (string.Equals(this.memberCode, obj.memberCode))
          return ComparisonHelpers.EqualAccAttr(this, obj, null);
        return false;
      }
      return (object) obj == null;
    }
    /// <summary>
    /// Routes through the typed Equals, so a non-AccAttr or null argument gives false without any
    /// field being read.
    /// </summary>
    public sealed override bool Equals(object obj)
      => obj is AccAttr accAttr && this.Equals(accAttr);
  }

  /// <summary>
  /// Each case is a shared instance built once, so IsSeido, IsIppan and Tag are the ways to branch
  /// on it. Equality, ordering and hashing all reduce to the integer tag: 0 for Seido, 1 for Ippan.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class SeidoIppan : IEquatable<SeidoIppan>, IStructuralEquatable, IComparable<SeidoIppan>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly SeidoIppan _unique_Seido = new SeidoIppan(0);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly SeidoIppan _unique_Ippan = new SeidoIppan(1);
    [DebuggerNonUserCode]
    internal SeidoIppan(int _tag) {
      this._tag = _tag;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static SeidoIppan Seido {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get { return _unique_Seido; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsSeido {
      [DebuggerNonUserCode]
      get { return _tag == 0; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static SeidoIppan Ippan {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get { return _unique_Ippan; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsIppan {
      [DebuggerNonUserCode]
      get { return _tag == 1; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public int Tag {
      [DebuggerNonUserCode]
      get { return _tag; }
    }
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() {
      return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SeidoIppan, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SeidoIppan, string>, Unit, string, string, SeidoIppan>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Ordering is the tag difference. Seido compared with Ippan gives 0 - 1 = -1, so Seido sorts
    /// first, and a case compared with itself gives 0.
    /// </summary>
    public int CompareTo(SeidoIppan obj) {
      if (this == null) return !((object) obj == null) ? -1 : 0;
      if ((object) obj == null) return 1;
      var num1 = this._tag;
      var num2 = obj._tag;
      return num1 != num2 ? num1 - num2 : 0;
    }
    public int CompareTo(object obj)
      => this.CompareTo((SeidoIppan) obj);
    /// <summary>
    /// The cast throws for a non-SeidoIppan argument. The supplied comparer is not consulted, since
    /// the tags alone decide.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      if (this == null) return !((object) (SeidoIppan) obj == null) ? -1 : 0;
      if ((object) (SeidoIppan) obj == null) return 1;
      SeidoIppan obj1 = (SeidoIppan) obj;
      var tag1 = this._tag;
      var tag2 = obj1._tag;
      return tag1 != tag2 ? tag1 - tag2 : 0;
    }
    /// <summary>
    /// The hash is the tag itself, so Seido hashes to 0 and Ippan to 1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
      => this == null ? 0 : this._tag;
    public sealed override int GetHashCode()
      => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Two values are equal exactly when their tags match. An argument of another type gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this != null) {
        if (!(obj is SeidoIppan seidoIppan)) return false;
        var tag1 = this._tag;
        var tag2 = seidoIppan._tag;
        return tag1 == tag2;
      }
      return (SeidoIppan) obj == null;
    }
    public bool Equals(SeidoIppan obj) {
      if (this != null) {
        if ((object) obj == null) return false;
        var tag1 = this._tag;
        var tag2 = obj._tag;
        return tag1 == tag2;
      }
      return (object) obj == null;
    }
    public sealed override bool Equals(object obj)
      => obj is SeidoIppan seidoIppan && this.Equals(seidoIppan);
  }
}
