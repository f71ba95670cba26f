/*
 * Collects the helpers used around HTTP service calls: JSON parsers for tokens, error bodies, auth
 * results, account data and key/value settings, functions that send requests and read responses as
 * JSON or text, and functions that turn a failed response or exception into a ReqErrType with a
 * message for the user. The parser and request-sender properties hand back values held in
 * Trading.Orders.ServiceRegistry, and useEncrypt and encryptF read and write registry state, so
 * the registry must be filled before these members are used. toErrType combines the HTTP status,
 * the parsed 400 body and the response headers read by toErrMsg and toApiErrCode. encrypt formats
 * the account and password, passes them to encryptF and hex-encodes the bytes. The AccMaster hash
 * and equality helpers fold or compare record fields in a fixed order.
 */
namespace MELSALIN.Model
{
  [global::Microsoft.FSharp.Core.AutoOpenAttribute]
  [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
  public static partial class Services
  {
    /// <summary>
    /// Like the other parser properties, this getter reads ServiceRegistry on every access and
    /// builds nothing here, so whatever the registry holds at call time is what callers get.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::System.Tuple<string, string>> tokenParser
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.AccessTokenParser;
      }
    }

    /// <summary>
    /// toErrType runs this parser on 400 bodies. It compares Item1 with error names and passes the
    /// optional Item2 to ErrorDef.descOr.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<string>>> errRespParser
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.ErrorParser;
      }
    }

    /// <summary>
    /// Uses the culture-aware, case-insensitive overload of string.Compare, so ("abc", "ABC") gives
    /// true. Two nulls compare equal, and a null against any non-null string gives false.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static bool compareIgnoreCase(string s1, string s2)
    {
      return string.Compare(s1, s2, true) == 0;
    }

    /// <summary>
    /// Folds fields in a fixed order: mailAddress, account, accPrdTypes, divRecTypeText,
    /// courseText, courseType, the seven flags, branch and kaiinCd. Each step sets num = C +
    /// (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)), with the same constant C every time.
    /// Reordering the fields changes every hash produced.
    /// </summary>
    internal static int ComputeAccMasterHash(global::System.Collections.IEqualityComparer comp, global::MELSALIN.Model.Services.AccMaster @this, global::Microsoft.FSharp.Core.Unit unitVar0)
    {
      int __builtinResult;
      // The running value starts at zero. Int arithmetic wraps on overflow in the default
      // unchecked context, so large shifts never throw.
      int num = 0;
      int hash_1 = (int) -1640531527;
      string y = @this.mailAddress;
      int num2;
      if (y != null)
      {
        num2 = ((object) y).GetHashCode();
      }
      else
      {
        num2 = 0;
      }
      // Worked example: with num = 0 and a null mailAddress, the field hash is 0 and the shifts
      // add 0, so num becomes C itself before account is folded in.
      num = hash_1 + (num2 + ((num << 6) + (num >> 2)));
      int hash_2 = (int) -1640531527;
      string y2 = @this.account;
      int num3;
      if (y2 != null)
      {
        num3 = ((object) y2).GetHashCode();
      }
      else
      {
        num3 = 0;
      }
      num = hash_2 + (num3 + ((num << 6) + (num >> 2)));
      // The list step is written in a different order but gives the same mix: it saves the
      // previous num, adds the list hash (computed with comp) to C, then adds (prev << 6) + (prev
      // >> 2).
      int num4 = num;
      int hash = (int) -1640531527;
      global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes> x = @this.accPrdTypes;
      global::System.Collections.IEqualityComparer eqcomparer = comp;
      num = hash + x.GetHashCode(eqcomparer);
      int num5 = ((num4 << 6) + (num4 >> 2));
      int y4 = num5;
      num = num + y4;
      int hash_3 = (int) -1640531527;
      string y5 = @this.divRecTypeText;
      int num6;
      if (y5 != null)
      {
        num6 = ((object) y5).GetHashCode();
      }
      else
      {
        num6 = 0;
      }
      num = hash_3 + (num6 + ((num << 6) + (num >> 2)));
      int hash_4 = (int) -1640531527;
      string y6 = @this.courseText;
      int num7;
      if (y6 != null)
      {
        num7 = ((object) y6).GetHashCode();
      }
      else
      {
        num7 = 0;
      }
      num = hash_4 + (num7 + ((num << 6) + (num >> 2)));
      int hash_5 = (int) -1640531527;
      string y7 = @this.courseType;
      int num8;
      if (y7 != null)
      {
        num8 = ((object) y7).GetHashCode();
      }
      else
      {
        num8 = 0;
      }
      num = hash_5 + (num8 + ((num << 6) + (num >> 2)));
      int hash_6 = (int) -1640531527;
      // Each bool flag contributes 1 when true and 0 when false, so flipping one flag changes the
      // hash even when every string is null.
      bool x2 = @this.corporation;
      int num9;
      if (x2)
      {
        num9 = 1;
      }
      else
      {
        num9 = 0;
      }
      num = hash_6 + (num9 + ((num << 6) + (num >> 2)));
      int hash_7 = (int) -1640531527;
      bool x3 = @this.isJrNisa;
      int num10;
      if (x3)
      {
        num10 = 1;
      }
      else
      {
        num10 = 0;
      }
      num = hash_7 + (num10 + ((num << 6) + (num >> 2)));
      int hash_8 = (int) -1640531527;
      bool x4 = @this.kouzaJrNisa;
      int num11;
      if (x4)
      {
        num11 = 1;
      }
      else
      {
        num11 = 0;
      }
      num = hash_8 + (num11 + ((num << 6) + (num >> 2)));
      int hash_9 = (int) -1640531527;
      bool x5 = @this.kouzaNisa;
      int num12;
      if (x5)
      {
        num12 = 1;
      }
      else
      {
        num12 = 0;
      }
      num = hash_9 + (num12 + ((num << 6) + (num >> 2)));
      int hash_10 = (int) -1640531527;
      bool x6 = @this.kouzaTokutei;
      int num13;
      if (x6)
      {
        num13 = 1;
      }
      else
      {
        num13 = 0;
      }
      num = hash_10 + (num13 + ((num << 6) + (num >> 2)));
      int hash_11 = (int) -1640531527;
      bool x7 = @this.kouzaSakimono;
      int num14;
      if (x7)
      {
        num14 = 1;
      }
      else
      {
        num14 = 0;
      }
      num = hash_11 + (num14 + ((num << 6) + (num >> 2)));
      int hash_12 = (int) -1640531527;
      bool x8 = @this.kouzaMargin;
      int num15;
      if (x8)
      {
        num15 = 1;
      }
      else
      {
        num15 = 0;
      }
      num = hash_12 + (num15 + ((num << 6) + (num >> 2)));
      int hash_13 = (int) -1640531527;
      string y8 = @this.branch;
      int num16;
      if (y8 != null)
      {
        num16 = ((object) y8).GetHashCode();
      }
      else
      {
        num16 = 0;
      }
      num = hash_13 + (num16 + ((num << 6) + (num >> 2)));
      int hash_14 = (int) -1640531527;
      string y9 = @this.kaiinCd;
      int num17;
      if (y9 != null)
      {
        num17 = ((object) y9).GetHashCode();
      }
      else
      {
        num17 = 0;
      }
      num = hash_14 + (num17 + ((num << 6) + (num >> 2)));
      // The value after kaiinCd, the last field, is the hash.
      __builtinResult = num;
      return __builtinResult;
    }

    /// <summary>
    /// Checks kouzaJrNisa, isJrNisa, corporation, courseType, courseText, divRecTypeText,
    /// accPrdTypes, account and mailAddress in that order and returns false at the first mismatch.
    /// Only these fields decide the result. Strings compare ordinally, and two nulls are equal.
    /// </summary>
    internal static bool AccMasterFieldsEqual(global::MELSALIN.Model.Services.AccMaster @this, global::MELSALIN.Model.Services.AccMaster that, global::System.Collections.IEqualityComparer comp, global::Microsoft.FSharp.Core.Unit unitVar0)
    {
      bool __builtinResult;
      if (@this.kouzaJrNisa == that.kouzaJrNisa)
      {
        if (@this.isJrNisa == that.isJrNisa)
        {
          if (@this.corporation == that.corporation)
          {
            if (string.Equals(@this.courseType, that.courseType))
            {
              if (string.Equals(@this.courseText, that.courseText))
              {
                if (string.Equals(@this.divRecTypeText, that.divRecTypeText))
                {
                  global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes> x2 = @this.accPrdTypes;
                  global::System.Collections.IEqualityComparer eqcomparer = comp;
                  global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes> y = that.accPrdTypes;
                  // The list comparison goes through comp, so element equality follows the
                  // comparer the caller supplies rather than a fixed rule.
                  if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes>>(eqcomparer, x2, y))
                  {
                    if (string.Equals(@this.account, that.account))
                    {
                      // Reached only when every earlier field matched, so mailAddress alone
                      // decides the outcome here.
                      __builtinResult = string.Equals(@this.mailAddress, that.mailAddress);
                    }
                    else
                    {
                      __builtinResult = false;
                    }
                  }
                  else
                  {
                    __builtinResult = false;
                  }
                }
                else
                {
                  __builtinResult = false;
                }
              }
              else
              {
                __builtinResult = false;
              }
            }
            else
            {
              __builtinResult = false;
            }
          }
          else
          {
            __builtinResult = false;
          }
        }
        else
        {
          __builtinResult = false;
        }
      }
      else
      {
        __builtinResult = false;
      }
      return __builtinResult;
    }

    /// <summary>
    /// Same chain as AccMasterFieldsEqual with kouzaNisa checked first. It takes no comparer and
    /// compares accPrdTypes with F# generic equality.
    /// </summary>
    internal static bool AccMasterGenericEqual(global::MELSALIN.Model.Services.AccMaster @this, global::MELSALIN.Model.Services.AccMaster obj, global::Microsoft.FSharp.Core.Unit unitVar0)
    {
      bool __builtinResult;
      if (@this.kouzaNisa == obj.kouzaNisa)
      {
        if (@this.kouzaJrNisa == obj.kouzaJrNisa)
        {
          if (@this.isJrNisa == obj.isJrNisa)
          {
            if (@this.corporation == obj.corporation)
            {
              if (string.Equals(@this.courseType, obj.courseType))
              {
                if (string.Equals(@this.courseText, obj.courseText))
                {
                  if (string.Equals(@this.divRecTypeText, obj.divRecTypeText))
                  {
                    // The ER form of generic equality is used for the product-type list, so list
                    // elements are compared structurally.
                    if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::MELSALIN.Model.Services.AccPrdTypes>>(@this.accPrdTypes, obj.accPrdTypes))
                    {
                      if (string.Equals(@this.account, obj.account))
                      {
                        __builtinResult = string.Equals(@this.mailAddress, obj.mailAddress);
                      }
                      else
                      {
                        __builtinResult = false;
                      }
                    }
                    else
                    {
                      __builtinResult = false;
                    }
                  }
                  else
                  {
                    __builtinResult = false;
                  }
                }
                else
                {
                  __builtinResult = false;
                }
              }
              else
              {
                __builtinResult = false;
              }
            }
            else
            {
              __builtinResult = false;
            }
          }
          else
          {
            __builtinResult = false;
          }
        }
        else
        {
          __builtinResult = false;
        }
      }
      else
      {
        __builtinResult = false;
      }
      return __builtinResult;
    }

    /// <summary>
    /// The auth-result, product-type, account-master and settings parsers below also just return
    /// the parser currently stored in ServiceRegistry.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::MELSALIN.Model.Services.AuthResult> authResParser
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.AuthResultParser;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::MELSALIN.Model.Services.AccPrdTypes> accPrdTypeParser
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.AccPrdTypesParser;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::MELSALIN.Model.Services.AccMaster> accMasterParser
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.AccMasterParser;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::System.Tuple<string, string>> clSettingParse
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.KeyValueParser;
      }
    }

    /// <summary>
    /// Builds a parser that first reads the "Result" property as a string through atAs with a
    /// ResultKeyProvider, then binds that string to a LoginResultBinder built with fsa. The fsa
    /// flag therefore reaches only the second stage and decides nothing about where the value is
    /// read.
    /// </summary>
    public static global::MELSALIN.Model.JsonParseUtil.JsonParser<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, string>> logResParser(bool fsa)
    {
      return global::MELSALIN.Model.JsonParseUtil.jparser.Bind<string, global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, string>>(global::MELSALIN.Model.JsonParseUtil.atAs<string>("Result", new global::MELSALIN.Model.Services.ResultKeyProvider()), new global::MELSALIN.Model.Services.LoginResultBinder(fsa));
    }

    /// <summary>
    /// Wraps the reader and limit n in a lazy LineReaderSequence that starts from 0 and null.
    /// Nothing is read from strm until the sequence is enumerated, for example by string.Join.
    /// </summary>
    internal static global::System.Collections.Generic.IEnumerable<string> SplitLines(global::System.IO.StringReader strm, int n)
    {
      return new global::MELSALIN.Model.Services.LineReaderSequence(strm, n, 0, null);
    }

    /// <summary>
    /// Formats a request body for logging according to Environment.dumpReqBodyLen().
    /// </summary>
    public static string dumpBodyS(string s)
    {
      string __builtinResult;
      int num = global::MELSALIN.Model.Environment.dumpReqBodyLen();
      // A setting of zero returns the input unchanged without creating a reader.
      if (num == 0)
      {
        __builtinResult = s;
      }
      else
      {
        global::System.IO.StringReader stringReader = new global::System.IO.StringReader(s);
        global::System.IO.StringReader strm = stringReader;
        // Otherwise the lines yielded by SplitLines for this limit are rejoined with CRLF. The
        // output therefore uses CRLF line breaks whatever breaks the input had.
        __builtinResult = string.Join("\r\n", global::MELSALIN.Model.Services.SplitLines(stringReader, num));
      }
      return __builtinResult;
    }

    /// <summary>
    /// Returns a delayed async. The RequestResponseLogger body with this uri, response and status
    /// runs only when the async is started, and again on each start.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
    public static global::Microsoft.FSharp.Control.FSharpAsync<global::Newtonsoft.Json.Linq.JToken> procRespAsJT(global::System.Uri uri, global::System.Net.Http.HttpResponseMessage resp, global::System.Net.HttpStatusCode hCode)
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Newtonsoft.Json.Linq.JToken>(new global::MELSALIN.Model.Services.RequestResponseLogger(uri, resp, hCode));
    }

    /// <summary>
    /// Delayed like procRespAsJT, but the work is done by a RedirectAwareBodyReader, which is given
    /// only the response and status, not the uri.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1})]
    public static global::Microsoft.FSharp.Control.FSharpAsync<string> procRespAsStr(global::System.Uri uri, global::System.Net.Http.HttpResponseMessage resp, global::System.Net.HttpStatusCode hCode)
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(new global::MELSALIN.Model.Services.RedirectAwareBodyReader(resp, hCode));
    }

    /// <summary>
    /// A curried function taking client, header list, method, uri and optional body, in that order.
    /// It yields an async tuple of the response, its status code and the body as a JToken, and it
    /// is taken from ServiceRegistry on each access.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Core.FSharpFunc<global::System.Net.Http.HttpClient, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, string>>, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Net.Http.HttpMethod, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Uri, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.Http.HttpContent>, global::Microsoft.FSharp.Control.FSharpAsync<global::System.Tuple<global::System.Net.Http.HttpResponseMessage, global::System.Net.HttpStatusCode, global::Newtonsoft.Json.Linq.JToken>>>>>>> RequestAsJsonToken
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.HttpRequestSender;
      }
    }

    /// <summary>
    /// The string counterpart of RequestAsJsonToken. It takes an IEnumerable of headers rather than
    /// an F# list and delegates to httpInvoker with RequestAsStringFunc as the body handler, so the
    /// third tuple item is the body as text.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1, 1, 1, 1})]
    public static global::Microsoft.FSharp.Control.FSharpAsync<global::System.Tuple<global::System.Net.Http.HttpResponseMessage, global::System.Net.HttpStatusCode, string>> reqAsStr(global::System.Net.Http.HttpClient client, global::System.Collections.Generic.IEnumerable<global::System.Tuple<string, string>> headers, global::System.Net.Http.HttpMethod m, global::System.Uri uri, global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.Http.HttpContent> bodyOpt)
    {
      return global::MELSALIN.Model.Services.httpInvoker<string>(new global::MELSALIN.Model.Services.RequestAsStringFunc(), client, headers, m, uri, bodyOpt);
    }

    /// <summary>
    /// Returns None either when no header matches NextTokenHeaderMatcher or when
    /// HeaderValueSelector gives None for the matched header. Option.Bind merges the two cases.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpOption<string> toNextTokenOpt(global::System.Net.Http.HttpResponseMessage resp)
    {
      global::MELSALIN.Model.Services.HeaderValueSelector f = new global::MELSALIN.Model.Services.HeaderValueSelector();
      global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> source = resp.Headers;
      // TryFind stops at the first matching header, so with duplicate matches only the earliest in
      // enumeration order is used.
      return global::Microsoft.FSharp.Core.OptionModule.Bind<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>, string>(f, global::Microsoft.FSharp.Collections.SeqModule.TryFind<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>>(new global::MELSALIN.Model.Services.NextTokenHeaderMatcher(), source));
    }

    /// <summary>
    /// Reads a user-facing error message from the response headers, with three outcomes that
    /// callers must expect.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static string toErrMsg(global::System.Net.Http.HttpResponseMessage resp, string msgIfNotFound)
    {
      global::Microsoft.FSharp.Core.FSharpOption<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> fsharpOption;
      global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> source = resp.Headers;
      fsharpOption = global::Microsoft.FSharp.Collections.SeqModule.TryFind<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>>(new global::MELSALIN.Model.Services.ErrMessageHeaderMatcher(), source);
      if (fsharpOption != null)
      {
        global::Microsoft.FSharp.Core.FSharpOption<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> x = fsharpOption;
        global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>> value = x.Value;
        // A matching header can exist with no values, so the count is checked before taking Head,
        // which would throw on an empty sequence.
        if (global::Microsoft.FSharp.Collections.SeqModule.Length<string>(value.Value) > 0)
        {
          // Only the first value is used, and it is URL-decoded, so a header value such as a%20b
          // comes back as "a b".
          return global::System.Net.WebUtility.UrlDecode(global::Microsoft.FSharp.Collections.SeqModule.Head<string>(value.Value));
        }
        else
        {
          global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, "failed to get X-API-ErrorMessage.kv.Value len is 0");
          // When the header is present but empty, "-" is returned instead of msgIfNotFound, so the
          // caller's fallback is not used in this case.
          return "-";
        }
      }
      else
      {
        global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, "X-API-ErrorMessage isn\'t found");
        // The header is absent: the error is logged and the caller's fallback text is returned.
        return msgIfNotFound;
      }
    }

    /// <summary>
    /// Finds the header matched by ApiErrCodeHeaderMatcher and lets ApiErrCodeSelector turn it into
    /// an int. The result is None when the header is missing or the selector gives None.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpOption<int> toApiErrCode(global::System.Net.Http.HttpResponseMessage resp)
    {
      global::MELSALIN.Model.Services.ApiErrCodeSelector f = new global::MELSALIN.Model.Services.ApiErrCodeSelector();
      global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> source = resp.Headers;
      return global::Microsoft.FSharp.Core.OptionModule.Bind<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>, int>(f, global::Microsoft.FSharp.Collections.SeqModule.TryFind<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>>(new global::MELSALIN.Model.Services.ApiErrCodeHeaderMatcher(), source));
    }

    /// <summary>
    /// True only for Some 3. None and every other code give false.
    /// </summary>
    public static bool isAuthErr(global::Microsoft.FSharp.Core.FSharpOption<int> _arg1)
    {
      bool __builtinResult;
      if (_arg1 != null)
      {
        global::Microsoft.FSharp.Core.FSharpOption<int> option = _arg1;
        // Subtracting 3 and switching on 0 is the same test as Value == 3. For example, Some 3
        // gives 0 and so true, while Some 4 gives 1 and so false.
        switch (option.Value - 3)
        {
          case 0:
          {
            __builtinResult = true;
            break;
          }
          default:
          {
            __builtinResult = false;
            break;
          }
        }
      }
      else
      {
        __builtinResult = false;
      }
      return __builtinResult;
    }

    /// <summary>
    /// Maps a failed response and its raw body j to an error kind and a message. Every path,
    /// including an exception, returns a tuple and never throws.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> toErrType(global::System.Net.Http.HttpResponseMessage resp, string j)
    {
      global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string> __builtinResult;
      try
      {
        global::System.Net.HttpStatusCode statusCode = resp.StatusCode;
        switch (statusCode)
        {
          case global::System.Net.HttpStatusCode.BadRequest:
          {
            // The body is deserialized to a JToken before parsing. Text that is not JSON makes
            // DeserializeObject throw, which falls to the catch block below and gives RETOther.
            global::MELSALIN.Model.JsonParseUtil.JsonParseResult<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<string>>> jsonParseResult = global::MELSALIN.Model.Services.errRespParser.item.Invoke(global::Newtonsoft.Json.JsonConvert.DeserializeObject<global::Newtonsoft.Json.Linq.JToken>(j));
            if (jsonParseResult is global::MELSALIN.Model.JsonParseUtil.JsonParseResult<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<string>>>.JParseSuccess)
            {
              global::MELSALIN.Model.JsonParseUtil.JsonParseResult<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<string>>>.JParseSuccess result = (global::MELSALIN.Model.JsonParseUtil.JsonParseResult<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpOption<string>>>.JParseSuccess)(object)jsonParseResult;
              // "invalid_grant" is still classed as RETOther. Only the message changes, taken from
              // descOr on the optional second value.
              if (string.Equals(result.item1.Item1, "invalid_grant"))
              {
                global::Microsoft.FSharp.Core.FSharpOption<string> item = result.item1.Item2;
                __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.descOr(item));
              }
              else
              {
                // "invalid_account" is the only 400 case that yields RETInvalidAcc.
                if (string.Equals(result.item1.Item1, "invalid_account"))
                {
                  global::Microsoft.FSharp.Core.FSharpOption<string> item = result.item1.Item2;
                  __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETInvalidAcc, global::MELSALIN.Model.ErrorDef.descOr(item));
                }
                else
                {
                  // Any other error name is logged as a warning and replaced by the generic
                  // ErrorDef.errRetryOrOther text, so the server's description is dropped.
                  string item1 = result.item1.Item1;
                  global::Microsoft.FSharp.Core.FSharpOption<string> item = result.item1.Item2;
                  string format = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("unknown 400 err=%s")).Invoke(item1);
                  global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTWARN, format);
                  __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.errRetryOrOther);
                }
              }
            }
            else
            {
              // The body was JSON but did not fit errRespParser. The raw body is logged and the
              // generic retry message is returned.
              string format = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("400 parse err j=%s")).Invoke(j);
              global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTWARN, format);
              __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.errRetryOrOther);
            }
            break;
          }
          // A 401 is always treated as an auth failure. The message comes from the header when
          // present, otherwise from the fixed Japanese text.
          case global::System.Net.HttpStatusCode.Unauthorized:
          {
            __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETUnAuth, global::MELSALIN.Model.Services.toErrMsg(resp, "認証の有効期限が切れました。ログイン画面より再度ログインをおこなってください。"));
            break;
          }
          default:
          {
            // A 403 counts as an auth failure only when the API error code header holds 3. Other
            // 403s fall through to the next branch.
            if (statusCode == global::System.Net.HttpStatusCode.Forbidden && global::MELSALIN.Model.Services.isAuthErr(global::MELSALIN.Model.Services.toApiErrCode(resp)))
            {
              __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETUnAuth, global::MELSALIN.Model.Services.toErrMsg(resp, "認証の有効期限が切れました。ログイン画面より再度ログインをおこなってください。"));
            }
            else if (statusCode == global::System.Net.HttpStatusCode.Forbidden || statusCode == global::System.Net.HttpStatusCode.ServiceUnavailable)
            {
              // Remaining 403s and every 503 still try the header message but fall back to
              // errRetryOrOther.
              __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.Services.toErrMsg(resp, global::MELSALIN.Model.ErrorDef.errRetryOrOther));
            }
            else
            {
              // Every other status, such as 404 or 500, ignores the headers and the body and gets
              // the generic message.
              __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.errRetryOrOther);
            }
            break;
          }
        }
      }
      catch (global::System.Exception exception)
      {
        // Any exception from parsing or header reading is logged together with the body, and the
        // call degrades to the generic RETOther result.
        global::System.Exception _arg1 = exception;
        global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> op_MinusMinusGreater = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, string>>("toErrType:ex=%s\r\nj=%s"));
        string format = global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string>(new global::MELSALIN.Model.Services.CurriedStringFunc(op_MinusMinusGreater), ((object)_arg1).ToString(), j);
        global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, format);
        __builtinResult = new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.errRetryOrOther);
      }
      return __builtinResult;
    }

    /// <summary>
    /// Walks the InnerException chain iteratively and returns the first WebException it meets. For
    /// example, an outer exception wrapping a second exception that wraps a WebException yields
    /// that WebException.
    /// </summary>
    internal static global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.WebException> FindWebException(global::System.Exception ex)
    {
      while (true)
      {
        global::System.Exception _arg1 = ex;
        global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.WebException> __builtinResult;
        if (_arg1 is global::System.Net.WebException)
        {
          global::System.Net.WebException item = (global::System.Net.WebException)_arg1;
          __builtinResult = global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.WebException>.Some(item);
        }
        else
        {
          // When the chain ends without a WebException, the result is None.
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::System.Exception>(ex.InnerException, null))
          {
            __builtinResult = null;
          }
          else
          {
            // The loop reassigns ex and continues instead of recursing, so the depth of the chain
            // does not grow the call stack.
            ex = ex.InnerException;
            continue;
          }
        }
        return __builtinResult;
      }
    }

    /// <summary>
    /// Builds a ("RequestID", value) header pair whose value is a fresh GUID, then "@", then the
    /// account. Every call gives a different value.
    /// </summary>
    public static global::System.Tuple<string, string> CreateRequestIdPair(global::Microsoft.FSharp.Core.FSharpOption<string> accOpt)
    {
      string item = "RequestID";
      global::System.Guid guid = global::System.Guid.NewGuid();
      string text = guid.ToString();
      string item1 = "@";
      string item2;
      // Without an account the suffix is "openUser", so the value looks like "<guid>@openUser".
      if (accOpt != null)
      {
        item2 = accOpt.Value;
      }
      else
      {
        item2 = "openUser";
      }
      return new global::System.Tuple<string, string>(item, text + item1 + item2);
    }

    /// <summary>
    /// Reads and writes ServiceRegistry.IsPolling directly, so setting this property changes that
    /// registry value for every user of it.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static bool useEncrypt
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.IsPolling;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.IsPolling = value;
      }
    }

    /// <summary>
    /// Reads and writes ServiceRegistry.ContentEncoder, the function encrypt uses to turn its
    /// formatted input into bytes.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static global::System.Func<string, byte[]> encryptF
    {
      get
      {
        return global::Trading.Orders.ServiceRegistry.ContentEncoder;
      }
      set
      {
        global::Trading.Orders.ServiceRegistry.ContentEncoder = value;
      }
    }

    /// <summary>
    /// Produces an uppercase hex string from whatever bytes encryptF returns for "acc:accPass". The
    /// output therefore depends entirely on the encoder assigned at call time.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[]{1, 1})]
    public static string encrypt(string acc, string accPass)
    {
      string str;
      // Curried "%s:%s" formatter. For example, acc "A1" and accPass "pw" give "A1:pw".
      global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> f = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>, global::Microsoft.FSharp.Core.Unit, string, string, global::System.Tuple<string, string>>("%s:%s"));
      global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> f2 = f;
      str = global::Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string>(new global::MELSALIN.Model.Services.CurriedStringFunc(f2), acc, accPass);
      // The encoder is looked up through the encryptF property on each call, so a later assignment
      // takes effect at once.
      byte[] array = global::MELSALIN.Model.Services.encryptF.Invoke(str);
      global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
      for (int i = 0; i < array.Length; i++)
      {
        byte b = array[i];
        // "X2" writes each byte as exactly two uppercase hex digits, so bytes 0x0A and 0xFF give
        // "0AFF", and the string is always twice the byte count long.
        global::System.Text.StringBuilder stringBuilder2 = stringBuilder.Append(b.ToString("X2"));
      }
      string text = ((object)stringBuilder).ToString();
      // Only a masked placeholder is logged, so neither the input nor the hex result reaches the
      // debug log.
      global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTDEBUG, "encrypt=[***]");
      return text;
    }

    /// <summary>
    /// Completes at once with a login result fixed when it was built.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LoginResultReturn : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
      /// <summary>
      /// The result handed to every activation. It is set once by the constructor and never changed
      /// here.
      /// </summary>
      public global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>> value;

      internal LoginResultReturn(global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>> value)
      {
        this.value = value;
      }

      /// <summary>
      /// Calls OnSuccess directly, so the async finishes with the stored value without awaiting
      /// anything.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>> ctxt)
      {
        return ctxt.OnSuccess(this.value);
      }
    }

    /// <summary>
    /// Turns an exception from a login attempt into an async that completes at once with an Error
    /// result. The message depends on whether a non-timeout WebException is in the chain.
    /// </summary>
    internal static global::Microsoft.FSharp.Control.FSharpAsync<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>> ToLoginResultAsync(global::System.Exception _arg2)
    {
      global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.WebException> fsharpOption = global::MELSALIN.Model.Services.FindWebException(_arg2);
      if (fsharpOption != null)
      {
        global::Microsoft.FSharp.Core.FSharpOption<global::System.Net.WebException> x = fsharpOption;
        // A timeout is excluded here, so it falls to the generic branch below and gets
        // errRetryOrOther rather than the connection message.
        if (!(x.Value.Status == global::System.Net.WebExceptionStatus.Timeout))
        {
          global::System.Net.WebException value = x.Value;
          string format = ((object)value).ToString();
          global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, format);
          // A non-timeout WebException gives RETOther with a fixed Japanese connectivity message.
          // Only the WebException is logged, not the outer exception.
          global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>> value2 = global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.NewError(new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, "インターネットに接続できません。接続環境をご確認ください。"));
          return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>>(new global::MELSALIN.Model.Services.LoginResultReturn(value2));
        }
      }
      {
        // This path covers both a missing WebException and a timeout. The whole exception is
        // logged and the generic retry message is returned.
        string format = ((object)_arg2).ToString();
        global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTERR, format);
        global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>> value3 = global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>.NewError(new global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>(global::MELSALIN.Model.Services.ReqErrType.RETOther, global::MELSALIN.Model.ErrorDef.errRetryOrOther));
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::MELSALIN.Common.CommonUtil.ResultCommon<global::MELSALIN.Model.Services.LoginData, global::System.Tuple<global::MELSALIN.Model.Services.ReqErrType, string>>>(new global::MELSALIN.Model.Services.LoginResultReturn(value3));
      }
    }
  }
}
