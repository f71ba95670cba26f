/*
 * Stores and restores a chart's indicator setup and resolves each indicator parameter's value from
 * saved and default tables. saveSetting renders the main overlay, sub oscillator, per-indicator
 * parameter sets, data type, request type and a flag into one JSON object and writes it to
 * chartSaveSetting.json through the resolved storage service. savedSetting reads that file back
 * through a shared parser and falls back to defSetting on any failure. toMixedIndPrms pairs each
 * parameter of an indicator with its saved value and its default. toSavePrm merges edited
 * parameters into what is already on disk so that other indicators and data types keep their
 * values.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using Trading.Chart;


namespace MELSALIN.Model {
  public static partial class ChartUtil {
    /// <summary>
    /// Fallback returned by savedSetting whenever no usable file exists: "Average3" as main,
    /// "Volume" as sub, no stored parameters, 5-minute bars, Normal request type and true. The
    /// generic T only fixes the element type of the empty array.
    /// </summary>
    public static Tuple<FSharpOption<string>, FSharpOption<string>, T[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool> defSetting<T>()
     => new Tuple<FSharpOption<string>, FSharpOption<string>, T[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool>(FSharpOption<string>.Some("Average3"), FSharpOption<string>.Some("Volume"), new T[] { }, Trading.Chart.BaseTypes.DataType.NewBarMin(5), ChartUtil.ReqType.Normal, true);

    /// <summary>
    /// Same parser object that IndicatorDefaults exposes, so the shape read back has to match the
    /// six-field tuple that saveSetting writes.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static JsonParseUtil.JsonParser<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool>> saveSettingParser { get => Trading.Orders.IndicatorDefaults.ChartRequestParser; }

    /// <summary>
    /// Formattable tokens are rendered with the invariant culture, so numbers keep a '.' decimal
    /// point whatever the current culture is; a null token yields an empty string.
    /// </summary>
    internal static string TokenToString(JToken value)
    {
      object token = value;
      if (token == null) return "";
      if (token is IFormattable formattable) return formattable.ToString(null, CultureInfo.InvariantCulture);
      return token.ToString();
    }

    /// <summary>
    /// Writes the whole setting every time, replacing the file rather than patching it. Callers
    /// that change only some indicators should build indPrms with toSavePrm first, or they drop the
    /// entries they left out.
    /// </summary>
    [CompilationArgumentCounts(new int []{1, 1, 1, 1, 1, 1})]
    public static void saveSetting(FSharpOption<string> mainOpt, FSharpOption<string> subOpt, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] indPrms, Trading.Chart.BaseTypes.DataType dType, ChartUtil.ReqType reqT, bool fullAsUni)
    {
      // Main and Sub are optional, so they are wrapped with JROptNull around the mapped option and
      // not rendered as plain strings.
      var mainEntry = new Tuple<string, JsonRenderUtil.JRVal>("Main", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<string, JsonRenderUtil.JRVal>(new ChartUtil.MainOptToJr(), mainOpt)));
      var subEntry = new Tuple<string, JsonRenderUtil.JRVal>("Sub", JsonRenderUtil.JRVal.NewJROptNull(OptionModule.Map<string, JsonRenderUtil.JRVal>(new ChartUtil.KeyToJsonValue(), subOpt)));
      FSharpList<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>> indPrmList = ListModule.OfArray<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>(indPrms);
      // Each indicator entry carries its key plus one parameter array per data type. IndPrmToJr
      // turns that into nested JSON, and the list order matches the input array.
      var indPrmsEntry = new Tuple<string, JsonRenderUtil.JRVal>("IndPrms", JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>, JsonRenderUtil.JRVal>(new ChartUtil.IndPrmToJr(), indPrmList)));
      var entries = new Tuple<string, JsonRenderUtil.JRVal>[]
      {
        mainEntry,
        subEntry,
        indPrmsEntry,
        new Tuple<string, JsonRenderUtil.JRVal>("DType", JsonRenderUtil.JRVal.NewJRStr(dTypeToS(dType))),
        new Tuple<string, JsonRenderUtil.JRVal>("ReqType", JsonRenderUtil.JRVal.NewJRInt((int)reqT)),
        new Tuple<string, JsonRenderUtil.JRVal>("FullAsUni", JsonRenderUtil.JRVal.NewJRBool(fullAsUni))
      };
      string json = JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(ListModule.OfArray<Tuple<string, JsonRenderUtil.JRVal>>(entries)));
      // The pretty-printed copy is only for the log; the compact string from renderJson is what
      // gets written.
      Log.logF.Invoke(Log.LogType.LTINFO, "====saving----===\n" + JsonUtil.ToFormattedJson(json));
      LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Storage.IStorageMgr>(MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr))).WriteAsStringCurrent("chartSaveSetting.json", json);
    }

    /// <summary>
    /// Never throws for storage or parse problems. A missing file logs a warning, a parser error or
    /// any exception logs an error, and all three return defSetting.
    /// </summary>
    public static Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool> savedSetting()
    {
      try
      {
        var storage = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Storage.IStorageMgr>(MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr)));
        // An F# None arrives as null here, which is why the branch below tests for null instead of
        // calling IsSome.
        FSharpOption<string> content = storage.ReadAsStringCurrent("chartSaveSetting.json");
        if (content != null)
        {
          // Text is first parsed to a JToken by Newtonsoft, then checked by the shared parser.
          // Malformed JSON throws and ends up in the catch block, while JSON of the wrong shape
          // comes back as JParseError.
          JsonParseUtil.JsonParseResult<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool>> result = saveSettingParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(content.Value));
          if (result is JsonParseUtil.JsonParseResult<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool>>.JParseError error)
          {
            Log.logF.Invoke(Log.LogType.LTERR, error.item1);
            return defSetting<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>();
          }
          return ((JsonParseUtil.JsonParseResult<Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[], Trading.Chart.BaseTypes.DataType, ChartUtil.ReqType, bool>>.JParseSuccess)result).item1;
        }
        Log.logF.Invoke(Log.LogType.LTWARN, "failed to read chartSaveSetting.json");
        return defSetting<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>();
      }
      catch (Exception ex)
      {
        Log.logF.Invoke(Log.LogType.LTERR, ex.ToString());
        return defSetting<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>();
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> mainInds { get => Trading.Orders.IndicatorDefaults.OverlayIndicatorNames; }
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<string> subInds { get => Trading.Orders.IndicatorDefaults.OscillatorIndicatorNames; }
    [CompilationMapping(SourceConstructFlags.Value)]
    public static Lazy<ChartUtil.ChIndProp[]> indProps { get => Trading.Orders.IndicatorDefaults.IndicatorPropsLazy; }

    public static ChartUtil.ChIndProp toIndProp(string indKey)
    {
      // Reading indProps.Value forces the lazy property table on first use. Matching is done by
      // IndKeyMatch over that array and returns the first hit.
      FSharpOption<ChartUtil.ChIndProp> found = ArrayModule.TryFind<ChartUtil.ChIndProp>(new ChartUtil.IndKeyMatch(indKey), indProps.Value);
      if (found != null) return found.Value;
      // An unknown key makes the formatted call throw with the key in its message, so this method
      // either returns a property or fails. toIndName and toPrmName catch that failure.
      return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, ChartUtil.ChIndProp>, ChartUtil.ChIndProp>(new PrintfFormat<FSharpFunc<string, ChartUtil.ChIndProp>, Unit, string, ChartUtil.ChIndProp, string>("failed to find indProp.indKey=%s")).Invoke(indKey);
    }

    [CompilationArgumentCounts(new int []{1, 1})]
    public static ChartUtil.ChPrmProp toIndPrmProp(string indKey, string pKey)
    {
      ChartUtil.ChIndProp indProp = toIndProp(indKey);
      // Searches only the parameter list of the indicator found above, so an unknown indicator
      // fails before the parameter key is looked at.
      FSharpOption<ChartUtil.ChPrmProp> found = ArrayModule.TryFind<ChartUtil.ChPrmProp>(new ChartUtil.PrmKeyMatch(pKey), indProp.prmProps);
      if (found != null) return found.Value;
      return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, ChartUtil.ChPrmProp>, ChartUtil.ChPrmProp>(new PrintfFormat<FSharpFunc<string, ChartUtil.ChPrmProp>, Unit, string, ChartUtil.ChPrmProp, string>("failed to find prmProp.prmKey=%s")).Invoke(pKey);
    }

    /// <summary>
    /// Returns (property, value to use, default). The default comes from the matching defPrms entry
    /// and is 1.0 when there is none. The value is the saved one for this indicator, data type and
    /// parameter, or else the default. Example: default 14 and saved 20 gives (p, 20, 14); nothing
    /// saved gives (p, 14, 14); no defaults and nothing saved gives (p, 1, 1).
    /// </summary>
    internal static Tuple<ChartUtil.ChPrmProp, double, double> ResolvePrmValues(string indKey, Trading.Chart.BaseTypes.DataType dType, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] savedPrms, FSharpOption<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>> defPrms, ChartUtil.ChPrmProp p)
    {
      FSharpOption<double> defOpt = OptionModule.Bind<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>, double>(new ChartUtil.FindParamValue(p), defPrms);
      double defValue = defOpt != null ? defOpt.Value : 1d;
      FSharpOption<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>> savedInd = ArrayModule.TryFind<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>(new ChartUtil.IndKeyTupleMatcher(indKey), savedPrms);
      FSharpOption<double> savedOpt = OptionModule.Bind<Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>, double>(new ChartUtil.SavedPrmValue(dType, p), savedInd);
      double value = savedOpt != null ? savedOpt.Value : defValue;
      return new Tuple<ChartUtil.ChPrmProp, double, double>(p, value, defValue);
    }

    [CompilationArgumentCounts(new int []{1, 1, 1})]
    public static Tuple<ChartUtil.ChPrmProp, double, double>[] toMixedIndPrms(string indKey, Trading.Chart.BaseTypes.DataType dType, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] savedPrms)
    {
      ChartUtil.ChIndProp indProp = toIndProp(indKey);
      // Defaults are looked up first for the exact data type requested.
      FSharpOption<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>> found = ArrayModule.TryFind<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>>(new ChartUtil.DTypeMatch(dType), indProp.defPrms);
      FSharpOption<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>> defPrms;
      if (found != null)
      {
        defPrms = FSharpOption<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>>.Some(found.Value);
      }
      else
      {
        // With no exact match, the entry whose data type equals BarMin(0) serves as a general
        // default set. If that is absent too, defPrms stays None and every default becomes 1.0.
        FSharpFunc<Trading.Chart.BaseTypes.DataType, bool> isFallback = new ChartUtil.DataTypeEqualityMatcher(Trading.Chart.BaseTypes.DataType.NewBarMin(0));
        defPrms = ArrayModule.TryFind<Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>>(new ChartUtil.DTypeFuncMatch(isFallback), indProp.defPrms);
      }
      ChartUtil.ChPrmProp[] prmProps = indProp.prmProps;
      if (prmProps == null) throw new ArgumentNullException("array");
      // The result keeps the order of prmProps, one element per declared parameter, whether or not
      // anything was saved for it.
      var result = new Tuple<ChartUtil.ChPrmProp, double, double>[prmProps.Length];
      for (int i = 0; i < result.Length; ++i)
        result[i] = ResolvePrmValues(indKey, dType, savedPrms, defPrms, prmProps[i]);
      return result;
    }

    internal static FSharpList<Tuple<string, ChartUtil.ChPrmInfo>> ToPrmInfoList(string indKey, Trading.Chart.BaseTypes.DataType dType, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] savedPrms)
    {
      // Parameters rejected by InvertedParamFilter are dropped before conversion, so this list can
      // be shorter than toIndPrms for the same indicator.
      Tuple<ChartUtil.ChPrmProp, double, double>[] mixed = ArrayModule.Filter<Tuple<ChartUtil.ChPrmProp, double, double>>(new ChartUtil.InvertedParamFilter(), toMixedIndPrms(indKey, dType, savedPrms));
      if (mixed == null) throw new ArgumentNullException("array");
      var result = new Tuple<string, ChartUtil.ChPrmInfo>[mixed.Length];
      for (int i = 0; i < result.Length; ++i)
      {
        var item = mixed[i];
        result[i] = ToPrmInfo(item.Item1, item.Item2, item.Item3);
      }
      return ListModule.OfArray<Tuple<string, ChartUtil.ChPrmInfo>>(result);
    }

    [CompilationArgumentCounts(new int []{1, 1})]
    public static string toPrmName(string indKey, string prmKey)
    { try { return toIndPrmProp(indKey, prmKey).paramName; } catch (Exception x) { var message = x.ToString(); Log.logF.Invoke(Log.LogType.LTERR, message); return "-"; } }

    [CompilationArgumentCounts(new int []{1, 1})]
    public static Tuple<object, Trading.Chart.TypeOfValue> toPrmV(double v, Trading.Chart.TypeOfValue valueType)
    {
      // INT values are cast to int, which truncates toward zero, so 14.7 becomes 14 and -2.5
      // becomes -2. Stored doubles are converted back to the declared type here.
      if (valueType.IsINT) return new Tuple<object, Trading.Chart.TypeOfValue>((object)(int)v, Trading.Chart.TypeOfValue.INT);
      if (valueType.IsDOUBLE) return new Tuple<object, Trading.Chart.TypeOfValue>((object)v, Trading.Chart.TypeOfValue.DOUBLE);
      // Any other TypeOfValue case throws with the value printed through %A.
      return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<Trading.Chart.TypeOfValue, Tuple<object, Trading.Chart.TypeOfValue>>, Tuple<object, Trading.Chart.TypeOfValue>>(new PrintfFormat<FSharpFunc<Trading.Chart.TypeOfValue, Tuple<object, Trading.Chart.TypeOfValue>>, Unit, string, Tuple<object, Trading.Chart.TypeOfValue>, Trading.Chart.TypeOfValue>("unexpected type=%A")).Invoke(valueType);
    }

    public static string toIndName(string indKey)
    { try { return toIndProp(indKey).indName; } catch (Exception x) { var message = x.ToString(); Log.logF.Invoke(Log.LogType.LTERR, message); return "-"; } }

    [CompilationArgumentCounts(new int []{1, 1, 1})]
    public static FSharpList<Tuple<string, Tuple<object, Trading.Chart.TypeOfValue>>> toIndPrms(string indKey, Trading.Chart.BaseTypes.DataType dType, Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] savedPrms)
    {
      // Unlike ToPrmInfoList, no filter is applied, so every declared parameter appears in the
      // list.
      Tuple<ChartUtil.ChPrmProp, double, double>[] mixed = toMixedIndPrms(indKey, dType, savedPrms);
      if (mixed == null) throw new ArgumentNullException("array");
      var result = new Tuple<string, Tuple<object, Trading.Chart.TypeOfValue>>[mixed.Length];
      for (int i = 0; i < result.Length; ++i)
      {
        var item = mixed[i];
        result[i] = ToIndPrmValue(item.Item1, item.Item2, item.Item3);
      }
      return ListModule.OfArray<Tuple<string, Tuple<object, Trading.Chart.TypeOfValue>>>(result);
    }

    [CompilationArgumentCounts(new int []{1, 1})]
    public static Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] toSavePrm(Trading.Chart.BaseTypes.DataType dType, FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>> indPrmsList)
    {
      // Each edited indicator's (key, (double, double)) pairs are reduced to (key, double) by
      // IndPrmToSave before merging.
      FSharpList<Tuple<string, Tuple<string, double>[]>> toSave = ListModule.Map<Tuple<string, Tuple<string, Tuple<double, double>>[]>, Tuple<string, Tuple<string, double>[]>>(new ChartUtil.IndPrmToSave(), indPrmsList);
      // Re-reads the file so the merge starts from what is on disk. If the read fails this starts
      // from the default's empty array, and the result then holds only the edits.
      var setting = savedSetting();
      Tuple<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>[] saved = setting.Item3;
      // Existing entries are keyed by indicator key; if the saved array repeats a key, the later
      // entry wins. SavePrmFold then folds each edited indicator into that map for the given
      // dType.
      FSharpMap<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]> merged = ListModule.Fold<Tuple<string, Tuple<string, double>[]>, FSharpMap<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>>(new ChartUtil.SavePrmFold(dType), MapModule.OfArray<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(saved), toSave);
      // Entries that NonEmptySeriesPredicate rejects are removed. Because F# maps are ordered by
      // key, the returned array is sorted by indicator key and not kept in save order.
      return MapModule.ToArray<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(MapModule.Filter<string, Tuple<Trading.Chart.BaseTypes.DataType, Tuple<string, double>[]>[]>(new ChartUtil.NonEmptySeriesPredicate(), merged));
    }

    /// <summary>
    /// Reads and writes go straight to IndicatorDefaults, so setting this changes the shared value
    /// for every user of that class.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static int testDataCnt { get => Trading.Orders.IndicatorDefaults.DefaultCandleCount; set { Trading.Orders.IndicatorDefaults.DefaultCandleCount = value; } }
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpMap<string, FSharpList<Tuple<string, string, FSharpList<Tuple<string, int>>>>> titleRDefMap { get => Trading.Orders.IndicatorDefaults.IndicatorDefinitionsByName; }
    /// <summary>
    /// The setters on this property and the next one replace the shared maps in IndicatorDefaults,
    /// not a copy kept by ChartUtil.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpMap<string, FSharpList<Tuple<string, string>>> titleRDefFmtReplaceMap { get => Trading.Orders.IndicatorDefaults.IndicatorLabelMap; set { Trading.Orders.IndicatorDefaults.IndicatorLabelMap = value; } }
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpMap<string, FSharpList<Tuple<FSharpList<string>, string>>> serPlotNameReplaceMap { get => Trading.Orders.IndicatorDefaults.IndicatorArgumentMap; set { Trading.Orders.IndicatorDefaults.IndicatorArgumentMap = value; } }
  }

}
