/*
 * Identifies a tradable item by security type, code and exchange, and provides ordering, equality
 * and hashing over those three fields in that order. ToString writes the two enums as integers
 * joined to the code with '@', and New(string) splits on '@' and parses the three parts back. A
 * code containing '@' therefore cannot round-trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model.BaseDef {
  /// <summary>
  /// Instances built by the two New overloads are the same as those built by calling the
  /// constructor directly. The text form from ToString is the format New(string) reads back.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class Ticket : IEquatable<Ticket>, IStructuralEquatable, IComparable<Ticket>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal SecT securityType;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string ticketCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ExchangeCode exchangeKind;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public SecT SecT => this.securityType;
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string Code => this.ticketCode;
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public ExchangeCode Ex => this.exchangeKind;

    public Ticket(SecT secT, string code, ExchangeCode ex) {
      this.securityType = secT;
      this.ticketCode = code;
      this.exchangeKind = ex;
    }

    /// <summary>
    /// Ordering runs by the numeric value of the security type, then the code in ordinal order,
    /// then the numeric value of the exchange. For example, (1, "B", 5) sorts before (2, "A", 0)
    /// because the security type decides first.
    /// </summary>
    public int CompareTo(Ticket obj) {
      if (this == null) return !((object) obj == null) ? -1 : 0;
      if ((object) obj == null) return 1;
      var _numt1 = this.securityType;
      var _numt2 = obj.securityType;
      int num1 = (int) _numt1 < (int) _numt2 ? -1 : ((int) _numt1 > (int) _numt2 ? 1 : 0);
      if (num1 != 0) return num1;
      int num2 = string.CompareOrdinal(this.ticketCode, obj.ticketCode);
      if (num2 != 0) return num2;
      var _ex1 = this.exchangeKind;
      var _ex2 = obj.exchangeKind;
      return (int) _ex1 < (int) _ex2 ? -1 : ((int) _ex1 > (int) _ex2 ? 1 : 0);
    }

    /// <summary>
    /// Throws InvalidCastException for an object that is not a Ticket.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo((Ticket) obj);

    public int CompareTo(object obj, System.Collections.IComparer comp) {
      if (this == null) return !((object) (Ticket) obj == null) ? -1 : 0;
      if ((object) (Ticket) obj == null) return 1;
      Ticket instance2 = (Ticket) obj;
      var _numt1 = this.securityType;
      var _numt2 = instance2.securityType;
      int num1 = (int) _numt1 < (int) _numt2 ? -1 : ((int) _numt1 > (int) _numt2 ? 1 : 0);
      if (num1 != 0) return num1;
      int num2 = string.CompareOrdinal(this.ticketCode, instance2.ticketCode);
      if (num2 != 0) return num2;
      var _ex1 = this.exchangeKind;
      var _ex2 = instance2.exchangeKind;
      return (int) _ex1 < (int) _ex2 ? -1 : ((int) _ex1 > (int) _ex2 ? 1 : 0);
    }

    /// <summary>
    /// Mixes the three fields in reverse order, exchange first, then code, then security type. Each
    /// step adds the previous value shifted left by 6 and right by 2. For an exchange of 2, num1 is
    /// -1640531527 + 2 = -1640531525, because the zero shift terms add nothing. A null code
    /// contributes 0.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this == null) return 0;
      int num1 = -1640531527 + (int) this.exchangeKind + ((0 << 6) + (0 >> 2));
      int num2 = -1640531527;
      string str = this.ticketCode;
      int hashCode = str != null ? str.GetHashCode() : 0;
      int num3 = (num2 + (hashCode + (num1 << 6) + (num1 >> 2)));
      return (-1640531527 + (int) this.securityType + ((num3 << 6) + (num3 >> 2)));
    }

    public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Equal only when security type, code (ordinal, case-sensitive) and exchange all match, which
    /// agrees with the ordering and the hash.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (this != null) {
        if (!(obj is Ticket instance2)) return false;
        if (this.securityType == instance2.securityType && string.Equals(this.ticketCode, instance2.ticketCode))
          return this.exchangeKind == instance2.exchangeKind;
        return false;
      }
      return (Ticket) obj == null;
    }

    /// <summary>
    /// Formats as "securityType@code@exchange" with both enums as integers. For example, security
    /// type 1, code "ABC" and exchange 2 give "1@ABC@2".
    /// </summary>
    public override string ToString() {
      FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> func = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>, Unit, string, string, Tuple<int, string, int>>("%d@%s@%d"));
      return FSharpFunc<int, string>.InvokeFast<int, string>(func, (int) this.securityType, this.ticketCode, (int) this.exchangeKind);
    }

    public static Ticket New(SecT sType, string code, ExchangeCode ex)
      => new Ticket(sType, code, ex);

    public static Ticket New(string s) {
      // A null s throws here, before the try, so it is not turned into the "invalid ticket"
      // failure.
      string[] source = s.Split('@');
      try {
        // Exactly three parts are required. "1@A@B@2" splits into four, so it throws "invalid
        // length", which the catch below replaces.
        if (source.Length == 3)
          return new Ticket((SecT) LanguagePrimitives.ParseInt32(((IEnumerable<string>) source).First<string>()), ((IEnumerable<string>) source).Skip<string>(1).First<string>(), (ExchangeCode) LanguagePrimitives.ParseInt32(((IEnumerable<string>) source).Skip<string>(2).First<string>()));
        throw new Exception("invalid length");
      } catch (Exception) {
        // Any failure in the try, whether a wrong part count or a non-numeric enum part, becomes
        // one failwithf exception whose message includes the input string. The method never
        // returns a Ticket from this branch.
        return ExtraTopLevelOperators.PrintFormatToStringThenFail<FSharpFunc<string, Ticket>, Ticket>(new PrintfFormat<FSharpFunc<string, Ticket>, Unit, string, Ticket, string>("invalid ticket str=%s")).Invoke(s);
      }
    }

    public bool Equals(Ticket obj) {
      if (this != null) {
        if ((object) obj == null) return false;
        if (this.securityType == obj.securityType && string.Equals(this.ticketCode, obj.ticketCode))
          return this.exchangeKind == obj.exchangeKind;
        return false;
      }
      return (object) obj == null;
    }

    /// <summary>
    /// Any non-Ticket argument, including null, gives false before the typed Equals is reached.
    /// </summary>
    public sealed override bool Equals(object obj) {
      return obj is Ticket && this.Equals((Ticket) obj);
    }
  }
}
