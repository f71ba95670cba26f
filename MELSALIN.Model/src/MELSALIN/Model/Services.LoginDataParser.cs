/*
 * Reads login and account data from JSON by chaining small parser steps, each an FSharpFunc whose
 * Invoke reads one property and passes its value, with everything read earlier, to the next step
 * through JsonParseUtil.jparser.Bind. Account data flows from BranchBinder to AccountMarginBinder,
 * then AccountSakimonoBinder, then KaisetsuTokuteiStep. Login data flows from ClientSettingStep to
 * AccountMasterStep, TassoStep and LoginDataBuilder, which builds a LoginData, stores the client
 * settings and returns a success result. Values read so far travel in each step's public fields,
 * copied by its constructor. The text readers here all delegate to TokenToInvariantText.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
namespace MELSALIN.Model
{
  public static partial class Services
  {
    /// <summary>
    /// Converts a JSON token to text without depending on the current thread culture, so a numeric
    /// or date token renders the same on every machine. A missing token gives an empty string
    /// rather than null.
    /// </summary>
    /// <summary>
    /// Stores the client settings sent with a login. The main login replaces them; the shared-API
    /// login (fsa) adds its entries to those already held.
    /// </summary>
    internal static void setClSetting(Tuple<string, string>[] settings, bool fsa)
    {
      // Starting from the held map keeps earlier entries only for the fsa login. For example, with
      // {X:1} held and settings [(A,2)], fsa true gives {X:1, A:2} and fsa false gives {A:2}.
      FSharpMap<string, string> map = fsa ? Environment.ClientSetting : MapModule.Empty<string, string>();
      foreach (Tuple<string, string> kv in settings)
      {
        // FSharpMap.Add replaces an existing key, so when a key repeats, in the input or against a
        // held entry, the later value wins.
        map = map.Add(kv.Item1, kv.Item2);
      }
      // The map is written back once, after the loop, so Environment.ClientSetting never holds a
      // half-built map.
      Environment.ClientSetting = map;
    }

    /// <summary>
    /// Returns "" for a null token. A JValue implements IFormattable, so a string value comes back
    /// without quotes and a number such as 1.5 reads "1.5" under any culture.
    /// </summary>
    private static string TokenToInvariantText(JToken value)
    {
      if (value == null)
        return "";
      IFormattable formattable = value as IFormattable;
      if (formattable != null)
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      // Only non-value tokens such as JObject or JArray reach this line; they come back as their
      // JSON text.
      return value.ToString();
    }

    /// <summary>
    /// Third account step: it receives the margin flag and reads the futures-account flag before
    /// handing all four values to KaisetsuTokuteiStep.
    /// </summary>
    [Serializable]
    internal sealed class AccountSakimonoBinder : FSharpFunc<bool, JsonParseUtil.JsonParser<Services.AccMaster>>
    {
      /// <summary>
      /// Value captured before the Branch step, passed unchanged to KaisetsuTokuteiStep.
      /// </summary>
      public string precedingValue;
      public string branch;

      internal AccountSakimonoBinder(string precedingValue, string branch)
      {
        this.precedingValue = precedingValue;
        this.branch = branch;
      }

      /// <summary>
      /// Reads KouzaKaisetsuSakimono as a bool through BoolTokenConverter6, with false supplied as
      /// the fallback value through the &lt;|&gt; operator. KaisetsuTokuteiStep gets that flag as
      /// its Invoke argument.
      /// </summary>
      public override JsonParseUtil.JsonParser<Services.AccMaster> Invoke(bool margin)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        JsonParseUtil.JsonParser<bool> parser = JsonParseUtil.atAs<bool>("KouzaKaisetsuSakimono", new Services.BoolTokenConverter6());
        JsonParseUtil.JsonParser<bool> withDefault = FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), parser, false);
        return builder.Bind<bool, Services.AccMaster>(withDefault, new Services.KaisetsuTokuteiStep(precedingValue, branch, margin));
      }
    }

    /// <summary>
    /// Second account step: it receives the branch and reads the margin-account flag.
    /// </summary>
    [Serializable]
    internal sealed class AccountMarginBinder : FSharpFunc<string, JsonParseUtil.JsonParser<Services.AccMaster>>
    {
      public string precedingValue;

      internal AccountMarginBinder(string precedingValue)
      {
        this.precedingValue = precedingValue;
      }

      /// <summary>
      /// Reads KouzaKaisetsuMargin through BoolTokenConverter5, with false as the fallback, then
      /// passes precedingValue and branch on to AccountSakimonoBinder.
      /// </summary>
      public override JsonParseUtil.JsonParser<Services.AccMaster> Invoke(string branch)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        JsonParseUtil.JsonParser<bool> parser = JsonParseUtil.atAs<bool>("KouzaKaisetsuMargin", new Services.BoolTokenConverter5());
        JsonParseUtil.JsonParser<bool> withDefault = FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), parser, false);
        return builder.Bind<bool, Services.AccMaster>(withDefault, new Services.AccountSakimonoBinder(precedingValue, branch));
      }
    }

    /// <summary>
    /// Entry of the account chain. It holds no state, because precedingValue comes in as its Invoke
    /// argument from an earlier parser.
    /// </summary>
    [Serializable]
    internal sealed class BranchBinder : FSharpFunc<string, JsonParseUtil.JsonParser<Services.AccMaster>>
    {
      internal BranchBinder()
      {
      }

      public override JsonParseUtil.JsonParser<Services.AccMaster> Invoke(string precedingValue)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        // Reads Branch as text through InvariantTextConverter2, with "" as the fallback, before
        // binding AccountMarginBinder.
        JsonParseUtil.JsonParser<string> parser = JsonParseUtil.atAs<string>("Branch", new Services.InvariantTextConverter2());
        JsonParseUtil.JsonParser<string> withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), parser, "");
        return builder.Bind<string, Services.AccMaster>(withDefault, new Services.AccountMarginBinder(precedingValue));
      }
    }

    [Serializable]
    internal sealed class TokenStringConverter1 : FSharpFunc<JToken, string>
    {
      internal TokenStringConverter1()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class ValueStringConverter : FSharpFunc<JToken, string>
    {
      internal ValueStringConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    /// <summary>
    /// Last step of a key/value pair parse. It does no reading and returns the pair built from the
    /// captured key and the incoming value.
    /// </summary>
    [Serializable]
    internal sealed class ValueTupleBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
    {
      public string key;

      internal ValueTupleBuilder(string key)
      {
        this.key = key;
      }

      public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string value)
      {
        return JsonParseUtil.jparser.Return<Tuple<string, string>>(new Tuple<string, string>(key, value));
      }
    }

    [Serializable]
    internal sealed class ValueTupleStep : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, string>>>
    {
      internal ValueTupleStep()
      {
      }

      /// <summary>
      /// Given the key from an earlier step, reads the Value property and pairs the two. A key "k"
      /// with Value "v" yields ("k", "v").
      /// </summary>
      public override JsonParseUtil.JsonParser<Tuple<string, string>> Invoke(string key)
      {
        JsonParseUtil.JsonParser<string> valueParser = JsonParseUtil.atAs<string>("Value", new Services.ValueStringConverter());
        return JsonParseUtil.jparser.Bind<string, Tuple<string, string>>(valueParser, new Services.ValueTupleBuilder(key));
      }
    }

    [Serializable]
    internal sealed class ResultKeyProvider : FSharpFunc<JToken, string>
    {
      internal ResultKeyProvider()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class MessageReader : FSharpFunc<JToken, string>
    {
      internal MessageReader()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class StartupDecisionIntReader : FSharpFunc<JToken, int>
    {
      internal StartupDecisionIntReader()
      {
      }

      /// <summary>
      /// Unlike the text readers, this has no null branch. The explicit JToken-to-int conversion
      /// throws when the token cannot be converted to an int.
      /// </summary>
      public override int Invoke(JToken value)
      {
        return (int) value;
      }
    }

    [Serializable]
    internal sealed class StartupMessageReader : FSharpFunc<JToken, string>
    {
      internal StartupMessageReader()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class SessionIdReader : FSharpFunc<JToken, string>
    {
      internal SessionIdReader()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class KeyStringReader : FSharpFunc<JToken, string>
    {
      internal KeyStringReader()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class IvReader : FSharpFunc<JToken, string>
    {
      internal IvReader()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class LastLoginTimeConverter : FSharpFunc<JToken, string>
    {
      internal LastLoginTimeConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    [Serializable]
    internal sealed class TassoConverter : FSharpFunc<JToken, string>
    {
      internal TassoConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        return Services.TokenToInvariantText(value);
      }
    }

    /// <summary>
    /// Used with Option.bind so a nested option collapses to one level.
    /// </summary>
    [Serializable]
    internal sealed class OptionIdentity : FSharpFunc<FSharpOption<string>, FSharpOption<string>>
    {
      internal OptionIdentity()
      {
      }

      public override FSharpOption<string> Invoke(FSharpOption<string> x)
      {
        return x;
      }
    }

    /// <summary>
    /// Final login step. It receives the Tasso text, builds the LoginData from every value gathered
    /// along the chain and records the client settings.
    /// </summary>
    [Serializable]
    internal sealed class LoginDataBuilder : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>>>
    {
      public bool IsFsaEnabled;
      public string message;
      public int startupDecision;
      public string startupMessage;
      public string sessionId;
      public string key;
      public string iv;
      public FSharpOption<Services.AuthResult> authResult;
      public Services.AccMaster accMaster;
      public Tuple<string, string>[] clientSettings;
      /// <summary>
      /// The outer option comes from the AccountMaster lookup and the inner one from nullOrP around
      /// LastLoginTime.
      /// </summary>
      public FSharpOption<FSharpOption<string>> lastLoginTime;

      internal LoginDataBuilder(bool isFsaEnabled, string message, int startupDecision, string startupMessage, string sessionId, string key, string iv, FSharpOption<Services.AuthResult> authResult, Services.AccMaster accMaster, Tuple<string, string>[] clientSettings, FSharpOption<FSharpOption<string>> lastLoginTime)
      {
        this.IsFsaEnabled = isFsaEnabled;
        this.message = message;
        this.startupDecision = startupDecision;
        this.startupMessage = startupMessage;
        this.sessionId = sessionId;
        this.key = key;
        this.iv = iv;
        this.authResult = authResult;
        this.accMaster = accMaster;
        this.clientSettings = clientSettings;
        this.lastLoginTime = lastLoginTime;
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>> Invoke(string tasso)
      {
        // Option.bind with identity flattens the nesting. Some(Some "t") gives Some "t", while
        // Some(None) and None both give None.
        FSharpOption<string> flattenedLastLogin = OptionModule.Bind<FSharpOption<string>, string>(new Services.OptionIdentity(), lastLoginTime);
        Services.LoginData loginData = new Services.LoginData(startupDecision, startupMessage, message, sessionId, key, iv, authResult, accMaster, flattenedLastLogin, tasso);
        // This side effect runs only when Bind hands this step the Tasso value, so it happens
        // after every property before it has been read.
        Services.setClSetting(clientSettings, IsFsaEnabled);
        // Wraps the LoginData in the success case of ResultCommon. No failure case is produced
        // here.
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<Services.LoginData, string>>(CommonUtil.ResultCommon<Services.LoginData, string>.NewSuccess(loginData));
      }
    }

    /// <summary>
    /// Third login step: it receives the last-login option and reads Tasso.
    /// </summary>
    [Serializable]
    internal sealed class TassoStep : FSharpFunc<FSharpOption<FSharpOption<string>>, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>>>
    {
      public bool IsFsaEnabled;
      public string message;
      public int startupDecision;
      public string startupMessage;
      public string sessionId;
      public string key;
      public string iv;
      public FSharpOption<Services.AuthResult> authResult;
      public Services.AccMaster accMaster;
      public Tuple<string, string>[] clientSettings;

      internal TassoStep(bool isFsaEnabled, string message, int startupDecision, string startupMessage, string sessionId, string key, string iv, FSharpOption<Services.AuthResult> authResult, Services.AccMaster accMaster, Tuple<string, string>[] clientSettings)
      {
        this.IsFsaEnabled = isFsaEnabled;
        this.message = message;
        this.startupDecision = startupDecision;
        this.startupMessage = startupMessage;
        this.sessionId = sessionId;
        this.key = key;
        this.iv = iv;
        this.authResult = authResult;
        this.accMaster = accMaster;
        this.clientSettings = clientSettings;
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>> Invoke(FSharpOption<FSharpOption<string>> lastLoginTime)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        // Tasso is read as text, with "" supplied as the fallback through <|>, before
        // LoginDataBuilder is bound with all captured values.
        JsonParseUtil.JsonParser<string> parser = JsonParseUtil.atAs<string>("Tasso", new Services.TassoConverter());
        JsonParseUtil.JsonParser<string> withDefault = FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(JsonParseUtil.op_LessBarGreater<string>(), parser, "");
        return builder.Bind<string, CommonUtil.ResultCommon<Services.LoginData, string>>(withDefault, new Services.LoginDataBuilder(IsFsaEnabled, message, startupDecision, startupMessage, sessionId, key, iv, authResult, accMaster, clientSettings, lastLoginTime));
      }
    }

    /// <summary>
    /// Second login step: it receives the parsed client settings and reads the last login time
    /// nested under AccountMaster.
    /// </summary>
    [Serializable]
    internal sealed class AccountMasterStep : FSharpFunc<Tuple<string, string>[], JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>>>
    {
      public bool IsFsaEnabled;
      public string message;
      public int startupDecision;
      public string startupMessage;
      public string sessionId;
      public string key;
      public string iv;
      public FSharpOption<Services.AuthResult> authResult;
      public Services.AccMaster accMaster;

      internal AccountMasterStep(bool isFsaEnabled, string message, int startupDecision, string startupMessage, string sessionId, string key, string iv, FSharpOption<Services.AuthResult> authResult, Services.AccMaster accMaster)
      {
        this.IsFsaEnabled = isFsaEnabled;
        this.message = message;
        this.startupDecision = startupDecision;
        this.startupMessage = startupMessage;
        this.sessionId = sessionId;
        this.key = key;
        this.iv = iv;
        this.authResult = authResult;
        this.accMaster = accMaster;
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>> Invoke(Tuple<string, string>[] clientSettings)
      {
        JsonParseUtil.JsonParser<string> lastLoginParser = JsonParseUtil.atAs<string>("LastLoginTime", new Services.LastLoginTimeConverter());
        // parseAtOpt places the LastLoginTime parser under the AccountMaster property. nullOrP
        // lets a null there become an inner None rather than a string.
        JsonParseUtil.JsonParser<FSharpOption<FSharpOption<string>>> accountMasterParser = JsonParseUtil.parseAtOpt<FSharpOption<string>>("AccountMaster", JsonParseUtil.nullOrP<string>(lastLoginParser));
        return JsonParseUtil.jparser.Bind<FSharpOption<FSharpOption<string>>, CommonUtil.ResultCommon<Services.LoginData, string>>(accountMasterParser, new Services.TassoStep(IsFsaEnabled, message, startupDecision, startupMessage, sessionId, key, iv, authResult, accMaster, clientSettings));
      }
    }

    /// <summary>
    /// First login step: it receives the AccMaster from the account chain and reads the
    /// ClientSetting array.
    /// </summary>
    [Serializable]
    internal sealed class ClientSettingStep : FSharpFunc<Services.AccMaster, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>>>
    {
      public bool IsFsaEnabled;
      public string message;
      public int startupDecision;
      public string startupMessage;
      public string sessionId;
      public string key;
      public string iv;
      public FSharpOption<Services.AuthResult> authResult;

      internal ClientSettingStep(bool isFsaEnabled, string message, int startupDecision, string startupMessage, string sessionId, string key, string iv, FSharpOption<Services.AuthResult> authResult)
      {
        this.IsFsaEnabled = isFsaEnabled;
        this.message = message;
        this.startupDecision = startupDecision;
        this.startupMessage = startupMessage;
        this.sessionId = sessionId;
        this.key = key;
        this.iv = iv;
        this.authResult = authResult;
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<Services.LoginData, string>> Invoke(Services.AccMaster accMaster)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        // Each array element is turned into a key/value pair by Services.clSettingParse.
        JsonParseUtil.JsonParser<Tuple<string, string>[]> parser = JsonParseUtil.parseAt<Tuple<string, string>[]>("ClientSetting", JsonParseUtil.arrayAs<Tuple<string, string>>(Services.clSettingParse));
        // When the empty fallback is used, setClSetting later receives no entries. The main login
        // then stores an empty map, while the fsa login leaves the held map as it was.
        Tuple<string, string>[] noSettings = new Tuple<string, string>[0];
        JsonParseUtil.JsonParser<Tuple<string, string>[]> withDefault = FSharpFunc<JsonParseUtil.JsonParser<Tuple<string, string>[]>, Tuple<string, string>[]>.InvokeFast<JsonParseUtil.JsonParser<Tuple<string, string>[]>>(JsonParseUtil.op_LessBarGreater<Tuple<string, string>[]>(), parser, noSettings);
        // Bind passes the settings array to AccountMasterStep together with every value captured
        // so far.
        return builder.Bind<Tuple<string, string>[], CommonUtil.ResultCommon<Services.LoginData, string>>(withDefault, new Services.AccountMasterStep(IsFsaEnabled, message, startupDecision, startupMessage, sessionId, key, iv, authResult, accMaster));
      }
    }
  }
}
