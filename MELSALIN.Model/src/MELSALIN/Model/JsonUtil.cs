/*
 * Re-indents JSON text, optionally gated by a setting: FormatJsonOr passes ("props.json",
 * "FmtJson") to Environment.toPropVal2 and formats only on an exact "true". Every failure path
 * returns the input unchanged.
 */
using Newtonsoft.Json;

namespace MELSALIN.Model
{
    public static class JsonUtil
    {
        public static string ToFormattedJson(string j)
        {
            // Deserializing to an untyped object and reserializing with Formatting.Indented
            // re-emits any parseable JSON with indentation.
            string toFmtS(string s) => JsonConvert.SerializeObject(JsonConvert.DeserializeObject(s), Formatting.Indented);
            try
            {
                return toFmtS(j);
            }
            catch (System.Exception)
            {
                return j;
            }
        }

        public static string FormatJsonOr(string s)
        {
            try
            {
                if (string.Equals("true", Environment.toPropVal2.Invoke(new System.Tuple<string, string>("props.json", "FmtJson"))))
                    return ToFormattedJson(s);
                else
                    return s;
            }
            catch (System.Exception ex)
            {
                // Lookup errors land here, are logged as errors, and the original text is
                // returned.
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, string.Format("fmtJOr raised ex.ex={0}", ex.ToString()));
                return s;
            }
        }
    }
}
