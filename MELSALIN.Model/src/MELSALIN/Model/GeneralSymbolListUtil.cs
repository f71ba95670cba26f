/*
 * Builds a JSON parser that turns a response object into an array of symbol records, and defines
 * that record type. The parser reads the "ResultList" array and, for each element, reads "Symbol",
 * "Exchange", "SecurityType" and "SymbolName" in that order through a chain of FSharpFunc classes.
 * Each link captures the values read so far and binds the next field's parser. The last link
 * builds the record, setting its display flag by calling the caller's predicate on the symbol
 * text. The record has structural equality, hashing and ordering over all five fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.JsonParseUtil;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
  public static partial class GeneralSymbolListUtil
  {
    /// <summary>
    /// Immutable record of one symbol entry: security category, symbol, exchange, display name and
    /// a display flag. Equality, hashing and ordering all use these five fields, so two records
    /// built from the same values are interchangeable as dictionary keys or set members.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [SerializableAttribute]
    public sealed class GeneralSymbolResponse : IEquatable<GeneralSymbolListUtil.GeneralSymbolResponse>, IComparable<GeneralSymbolListUtil.GeneralSymbolResponse>, IComparable, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Backing fields are only assigned in the constructor, and the read-only properties below
      /// expose them; the comparison helpers outside the class read them directly.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal SecT securityCategory;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal string symbol;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal ExchangeCode exchange;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal string symbolName;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal bool isDisplay;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public SecT SecT
      {
        get
        {
          return securityCategory;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string Symbol
      {
        get
        {
          return symbol;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public ExchangeCode Exchange
      {
        get
        {
          return exchange;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public string SymbolName
      {
        get
        {
          return symbolName;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public bool IsDisplay
      {
        get
        {
          return isDisplay;
        }
      }

      /// <summary>
      /// Parameters follow the field order (category, symbol, exchange, name, flag);
      /// ResponseBuilder passes its captured values in this order.
      /// </summary>
      public GeneralSymbolResponse(SecT secT, string symbol, ExchangeCode ex, string symbolName, bool isDisplay)
      {
        this.securityCategory = secT;
        this.symbol = symbol;
        this.exchange = ex;
        this.symbolName = symbolName;
        this.isDisplay = isDisplay;
      }

      /// <summary>
      /// Formats the record with FSharp.Core's "%+A" structured printer, which lists each field by
      /// name, so the text changes if fields are added or renamed.
      /// </summary>
      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GeneralSymbolListUtil.GeneralSymbolResponse, string>>(new PrintfFormat<FSharpFunc<GeneralSymbolListUtil.GeneralSymbolResponse, string>, Unit, string, string, GeneralSymbolListUtil.GeneralSymbolResponse>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by security category as an integer. Ties go to CompareRest, which compares
      /// symbol, exchange, symbol name and then the flag. A null argument sorts before any record,
      /// so a non-null record compared with null gives 1.
      /// </summary>
      public int CompareTo(GeneralSymbolListUtil.GeneralSymbolResponse obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            SecT local = this.securityCategory;
            SecT other = obj.securityCategory;
            // Example: categories with integer values 2 and 5 give -1, and the remaining fields
            // are then not looked at.
            int num = (int) local < (int) other ? -1 : ((int) local > (int) other ? 1 : 0);
            return num != 0 ? num : GeneralSymbolListUtil.CompareRest(this, obj, 0, (Unit) null);
          }
          else
            return 1;
        }
        else
          return obj != null ? -1 : 0;
      }

      /// <summary>
      /// The cast throws InvalidCastException for an object of another type; a null argument casts
      /// to null and yields 1 from the typed overload.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((GeneralSymbolListUtil.GeneralSymbolResponse) obj);
      }

      /// <summary>
      /// Produces the same ordering as the typed CompareTo, through CompareRestWithComparer; the
      /// cast happens before the null check, so a wrong type throws here too.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        GeneralSymbolListUtil.GeneralSymbolResponse response = (GeneralSymbolListUtil.GeneralSymbolResponse) obj;
        if (this != null)
        {
          if (obj != null)
          {
            SecT local = this.securityCategory;
            SecT other = response.securityCategory;
            int num = (int) local < (int) other ? -1 : ((int) local > (int) other ? 1 : 0);
            return num != 0 ? num : GeneralSymbolListUtil.CompareRestWithComparer(this, response, 0, (Unit) null);
          }
          else
            return 1;
        }
        else
          return obj != null ? -1 : 0;
      }

      /// <summary>
      /// Folds the fields in reverse declaration order (flag, symbol name, exchange, symbol,
      /// category). Each step adds the fixed constant, the field's hash and the previous
      /// accumulator shifted left 6 and right 2. A null string contributes 0. Records that Equals
      /// treats as equal have identical field values and so the same hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num1 = 0;
          // The accumulator starts at 0, so this step is just the constant plus 1 for a true flag:
          // with isDisplay true it gives -1640531526.
          int num2 = -1640531527 + (!this.isDisplay ? 0 : 1) + (num1 << 6) + (num1 >> 2);
          int num3 = -1640531527;
          string local = this.symbolName;
          int num4;
          if (local != null)
          {
            num4 = local.GetHashCode();
          }
          else
            num4 = 0;
          int num5 = num4;
          int num6 = num3 + num5 + (num2 << 6) + (num2 >> 2);
          // The exchange and category enums contribute their integer values directly rather than a
          // hash.
          int num7 = -1640531527 + (int) this.exchange + (num6 << 6) + (num6 >> 2);
          int num8 = -1640531527;
          local = this.symbol;
          int num9;
          if (local != null)
          {
            num9 = local.GetHashCode();
          }
          else
            num9 = 0;
          int num10 = num9;
          int num11 = num8 + num10 + (num7 << 6) + (num7 >> 2);
          int num12 = -1640531527 + (int) this.securityCategory + (num11 << 6) + (num11 >> 2);
          return num12;
        }
        else
          return 0;
      }

      /// <summary>
      /// Delegates to the comparer overload with FSharp.Core's generic equality comparer; the fold
      /// itself reads the fields directly.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Field-by-field equality in declaration order, stopping at the first mismatch. Strings use
      /// string.Equals, which is ordinal and case-sensitive, and two null strings are equal. An
      /// argument that is not a GeneralSymbolResponse gives false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          GeneralSymbolListUtil.GeneralSymbolResponse response = obj as GeneralSymbolListUtil.GeneralSymbolResponse;
          if (response != null)
          {
            if ((int) this.securityCategory == (int) response.securityCategory)
            {
              string str1 = this.symbol;
              string str2 = response.symbol;
              int num = string.Equals(str1, str2) ? 1 : 0;
              if (num != 0)
              {
                if ((int) this.exchange == (int) response.exchange)
                {
                  string str3 = this.symbolName;
                  string str4 = response.symbolName;
                  int y = string.Equals(str3, str4) ? 1 : 0;
                  // num is always 1 here because the branch is only entered when the symbols
                  // matched, so this test passes only when the symbol names are also equal.
                  if (y == num)
                  {
                    int x = this.isDisplay ? 1 : 0;
                    int num2 = !response.isDisplay ? 0 : 1;
                    if (x == num2)
                      return true;
                    else
                      return false;
                  }
                  else
                    return false;
                }
                else
                  return false;
              }
              else
                return false;
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Same checks as the comparer overload: category, symbol, exchange, symbol name, flag. A
      /// null argument gives false.
      /// </summary>
      public bool Equals(GeneralSymbolListUtil.GeneralSymbolResponse obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if ((int) this.securityCategory == (int) obj.securityCategory)
            {
              string str1 = this.symbol;
              string str2 = obj.symbol;
              int num = string.Equals(str1, str2) ? 1 : 0;
              if (num != 0)
              {
                if ((int) this.exchange == (int) obj.exchange)
                {
                  string str3 = this.symbolName;
                  string str4 = obj.symbolName;
                  int y = string.Equals(str3, str4) ? 1 : 0;
                  // As in the other overload, num is 1 at this point, so this requires equal
                  // symbol names.
                  if (y == num)
                  {
                    int x = this.isDisplay ? 1 : 0;
                    int num2 = !obj.isDisplay ? 0 : 1;
                    if (x == num2)
                      return true;
                    else
                      return false;
                  }
                  else
                    return false;
                }
                else
                  return false;
              }
              else
                return false;
            }
            else
              return false;
          }
          else
            return false;
        }
        else
          return obj == null;
      }

      /// <summary>
      /// Any object of another type, or null, is unequal; otherwise the typed Equals decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        GeneralSymbolListUtil.GeneralSymbolResponse response = obj as GeneralSymbolListUtil.GeneralSymbolResponse;
        if (response != null)
          return this.Equals(response);
        else
          return false;
      }
    }

    /// <summary>
    /// Tie-breaker after the category comparison. It compares symbol and symbol name with
    /// string.CompareOrdinal, so "B" sorts before "a" and the result may be any negative or
    /// positive number, not just -1 or 1. Both callers pass n as 0, so comparison always reaches
    /// the field checks.
    /// </summary>
    internal static int CompareRest(GeneralSymbolListUtil.GeneralSymbolResponse _this, GeneralSymbolListUtil.GeneralSymbolResponse obj, int n, Unit unitVar)
    {
      if (n > 0)
        return n;
      int num1 = string.CompareOrdinal(_this.symbol, obj.symbol);
      if (num1 != 0)
        return num1;
      ExchangeCode exchange1 = _this.exchange;
      ExchangeCode exchange2 = obj.exchange;
      int num2 = (int) exchange1 < (int) exchange2 ? -1 : ((int) exchange1 > (int) exchange2 ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = string.CompareOrdinal(_this.symbolName, obj.symbolName);
      if (num3 != 0)
        return num3;
      bool flag1 = _this.isDisplay;
      bool flag2 = obj.isDisplay;
      // Records that match in every other field order false before true: false versus true gives
      // -1.
      if (flag1 == flag2)
        return 0;
      else
        return flag1 ? 1 : -1;
    }

    /// <summary>
    /// Follows the same steps as CompareRest and gives identical results. It is kept separate for
    /// the IComparer-based CompareTo.
    /// </summary>
    internal static int CompareRestWithComparer(GeneralSymbolListUtil.GeneralSymbolResponse _this, GeneralSymbolListUtil.GeneralSymbolResponse objTemp, int n, Unit unitVar)
    {
      if (n > 0)
        return n;
      int num1 = string.CompareOrdinal(_this.symbol, objTemp.symbol);
      if (num1 != 0)
        return num1;
      ExchangeCode exchange1 = _this.exchange;
      ExchangeCode exchange2 = objTemp.exchange;
      int num2 = (int) exchange1 < (int) exchange2 ? -1 : ((int) exchange1 > (int) exchange2 ? 1 : 0);
      if (num2 != 0)
        return num2;
      int num3 = string.CompareOrdinal(_this.symbolName, objTemp.symbolName);
      if (num3 != 0)
        return num3;
      bool flag1 = _this.isDisplay;
      bool flag2 = objTemp.isDisplay;
      if (flag1 == flag2)
        return 0;
      else
        return flag1 ? 1 : -1;
    }

    /// <summary>
    /// isDisplayF is invoked once per parsed element with that element's "Symbol" text. The element
    /// parser first reads "Symbol" and then hands it to ExchangeBinder. That starts the nested
    /// chain through "Exchange", "SecurityType" and "SymbolName".
    /// </summary>
    public static JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse[]> GeneralSymbolResponsesParser(FSharpFunc<string, bool> isDisplayF)
    {
      FSharpFunc<JToken, string> symbolConverter = new GeneralSymbolListUtil.SymbolConverter();
      JsonParser<string> symbolParser = JsonParseUtil.atAs<string>("Symbol", symbolConverter);
      FSharpFunc<string, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>> exchangeBinder = new GeneralSymbolListUtil.ExchangeBinder(isDisplayF);
      JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse> jsonParser1 = JsonParseUtil.jparser.Bind<string, GeneralSymbolListUtil.GeneralSymbolResponse>(symbolParser, exchangeBinder);
      // The element parser is applied to every item of the "ResultList" array; the result array
      // keeps the JSON order.
      JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse[]> resultListParser = JsonParseUtil.parseAt<GeneralSymbolListUtil.GeneralSymbolResponse[]>("ResultList", JsonParseUtil.arrayAs<GeneralSymbolListUtil.GeneralSymbolResponse>(jsonParser1));
      FSharpFunc<GeneralSymbolListUtil.GeneralSymbolResponse[], JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse[]>> responseListReturner = new GeneralSymbolListUtil.ResponseListReturner();
      // Binding to ResponseListReturner returns the parsed array unchanged inside the parser type,
      // so the result is the same array that resultListParser produced.
      return JsonParseUtil.jparser.Bind<GeneralSymbolListUtil.GeneralSymbolResponse[], GeneralSymbolListUtil.GeneralSymbolResponse[]>(resultListParser, responseListReturner);
    }

    [SerializableAttribute]
    internal sealed class SymbolConverter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCodeAttribute]
      internal SymbolConverter()
      {
      }

      /// <summary>
      /// A scalar JValue implements IFormattable, so numbers and dates are rendered with the
      /// invariant culture, for example 1.5 as "1.5" regardless of the machine locale. Other tokens
      /// fall back to ToString, and a null token gives "".
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = (object) value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
          else
            return obj.ToString();
        }
        else
          return "";
      }
    }

    [SerializableAttribute]
    internal sealed class ExchangeConverter : FSharpFunc<JToken, ExchangeCode>
    {
      [DebuggerNonUserCodeAttribute]
      internal ExchangeConverter()
      {
      }

      /// <summary>
      /// Reads the token as an int and casts it to the enum. The cast does not check that the
      /// number is a defined ExchangeCode member, so unknown codes pass through as raw values.
      /// </summary>
      public override ExchangeCode Invoke(JToken x)
      {
        return (ExchangeCode) (int) x;
      }
    }

    [SerializableAttribute]
    internal sealed class SecurityTypeConverter : FSharpFunc<JToken, SecT>
    {
      [DebuggerNonUserCodeAttribute]
      internal SecurityTypeConverter()
      {
      }

      /// <summary>
      /// Same int-to-enum cast as for the exchange; any integer becomes a SecT value, whether
      /// defined or not.
      /// </summary>
      public override SecT Invoke(JToken x)
      {
        return (SecT) (int) x;
      }
    }

    [SerializableAttribute]
    internal sealed class SymbolNameConverter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCodeAttribute]
      internal SymbolNameConverter()
      {
      }

      /// <summary>
      /// Same formatting rules as SymbolConverter, applied to the "SymbolName" field.
      /// </summary>
      public override string Invoke(JToken value)
      {
        object obj = (object) value;
        if (obj != null)
        {
          IFormattable formattable = obj as IFormattable;
          if (formattable != null)
            return formattable.ToString((string) null, (IFormatProvider) CultureInfo.InvariantCulture);
          else
            return obj.ToString();
        }
        else
          return "";
      }
    }

    /// <summary>
    /// Last link of the element chain, holding the symbol (_arg1), exchange (_arg2) and security
    /// type (_arg3) read by earlier links, plus the display predicate.
    /// </summary>
    [SerializableAttribute]
    internal sealed class ResponseBuilder : FSharpFunc<string, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>>
    {
      public FSharpFunc<string, bool> isDisplayF;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ExchangeCode _arg2;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SecT _arg3;

      [DebuggerNonUserCodeAttribute]
      internal ResponseBuilder(FSharpFunc<string, bool> isDisplayF, string _arg1, ExchangeCode _arg2, SecT _arg3)
      {
        this.isDisplayF = isDisplayF;
        this._arg1 = _arg1;
        this._arg2 = _arg2;
        this._arg3 = _arg3;
      }

      /// <summary>
      /// Receives the parsed symbol name and wraps the finished record in a parser that returns it
      /// without reading more JSON.
      /// </summary>
      public override JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse> Invoke(string _arg4)
      {
        // The display flag depends on the symbol text in _arg1, not on the symbol name just
        // parsed.
        GeneralSymbolListUtil.GeneralSymbolResponse symbolResponse = new GeneralSymbolListUtil.GeneralSymbolResponse(this._arg3, this._arg1, this._arg2, _arg4, this.isDisplayF.Invoke(this._arg1));
        return JsonParseUtil.jparser.Return<GeneralSymbolListUtil.GeneralSymbolResponse>(symbolResponse);
      }
    }

    /// <summary>
    /// Third link: holds the symbol and exchange and, given the security type, reads "SymbolName"
    /// before passing everything on to ResponseBuilder.
    /// </summary>
    [SerializableAttribute]
    internal sealed class SymbolNameBinder : FSharpFunc<SecT, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>>
    {
      public FSharpFunc<string, bool> isDisplayF;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ExchangeCode _arg2;

      [DebuggerNonUserCodeAttribute]
      internal SymbolNameBinder(FSharpFunc<string, bool> isDisplayF, string _arg1, ExchangeCode _arg2)
      {
        this.isDisplayF = isDisplayF;
        this._arg1 = _arg1;
        this._arg2 = _arg2;
      }

      /// <summary>
      /// A new ResponseBuilder is created per element so each one captures only that element's
      /// values.
      /// </summary>
      public override JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse> Invoke(SecT _arg3)
      {
        FSharpFunc<string, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>> responseBuilder = new GeneralSymbolListUtil.ResponseBuilder(this.isDisplayF, this._arg1, this._arg2, _arg3);
        FSharpFunc<JToken, string> symbolNameConverter = new GeneralSymbolListUtil.SymbolNameConverter();
        JsonParser<string> symbolNameParser = JsonParseUtil.atAs<string>("SymbolName", symbolNameConverter);
        return JsonParseUtil.jparser.Bind<string, GeneralSymbolListUtil.GeneralSymbolResponse>(symbolNameParser, responseBuilder);
      }
    }

    /// <summary>
    /// Second link: holds the symbol and, given the exchange, reads "SecurityType" and continues
    /// with a SymbolNameBinder.
    /// </summary>
    [SerializableAttribute]
    internal sealed class SecurityTypeBinder : FSharpFunc<ExchangeCode, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>>
    {
      public FSharpFunc<string, bool> isDisplayF;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public string _arg1;

      [DebuggerNonUserCodeAttribute]
      internal SecurityTypeBinder(FSharpFunc<string, bool> isDisplayF, string _arg1)
      {
        this.isDisplayF = isDisplayF;
        this._arg1 = _arg1;
      }

      /// <summary>
      /// The exchange value passed in is stored in the next binder before the security type is
      /// parsed, keeping the earlier values available at the end of the chain.
      /// </summary>
      public override JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse> Invoke(ExchangeCode _arg2)
      {
        FSharpFunc<SecT, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>> symbolNameBinder = new GeneralSymbolListUtil.SymbolNameBinder(this.isDisplayF, this._arg1, _arg2);
        FSharpFunc<JToken, SecT> securityTypeConverter = new GeneralSymbolListUtil.SecurityTypeConverter();
        JsonParser<SecT> securityTypeParser = JsonParseUtil.atAs<SecT>("SecurityType", securityTypeConverter);
        return JsonParseUtil.jparser.Bind<SecT, GeneralSymbolListUtil.GeneralSymbolResponse>(securityTypeParser, symbolNameBinder);
      }
    }

    /// <summary>
    /// First link, created once per parser: given the symbol, reads "Exchange" and continues with a
    /// SecurityTypeBinder. It holds only the display predicate.
    /// </summary>
    [SerializableAttribute]
    internal sealed class ExchangeBinder : FSharpFunc<string, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>>
    {
      public FSharpFunc<string, bool> isDisplayF;

      [DebuggerNonUserCodeAttribute]
      internal ExchangeBinder(FSharpFunc<string, bool> isDisplayF)
      {
        this.isDisplayF = isDisplayF;
      }

      public override JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse> Invoke(string _arg1)
      {
        FSharpFunc<ExchangeCode, JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse>> securityTypeBinder = new GeneralSymbolListUtil.SecurityTypeBinder(this.isDisplayF, _arg1);
        FSharpFunc<JToken, ExchangeCode> exchangeConverter = new GeneralSymbolListUtil.ExchangeConverter();
        JsonParser<ExchangeCode> exchangeParser = JsonParseUtil.atAs<ExchangeCode>("Exchange", exchangeConverter);
        return JsonParseUtil.jparser.Bind<ExchangeCode, GeneralSymbolListUtil.GeneralSymbolResponse>(exchangeParser, securityTypeBinder);
      }
    }

    /// <summary>
    /// Final step of the list parser: wraps the parsed array with Return so the overall parser
    /// yields it unchanged.
    /// </summary>
    [SerializableAttribute]
    internal sealed class ResponseListReturner : FSharpFunc<GeneralSymbolListUtil.GeneralSymbolResponse[], JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse[]>>
    {
      [DebuggerNonUserCodeAttribute]
      internal ResponseListReturner()
      {
      }

      public override JsonParser<GeneralSymbolListUtil.GeneralSymbolResponse[]> Invoke(GeneralSymbolListUtil.GeneralSymbolResponse[] _arg5)
      {
        return JsonParseUtil.jparser.Return<GeneralSymbolListUtil.GeneralSymbolResponse[]>(_arg5);
      }
    }
  }
}
