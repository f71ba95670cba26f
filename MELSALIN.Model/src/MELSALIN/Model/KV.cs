/*
 * Turns raw string values into display strings through two IKVValueConverter classes. NumFormat
 * parses the value as a number and formats it with a pattern built from its format field. That
 * field holds one section, or three sections split by ';' for positive, negative and zero. Each
 * section is rewritten from a short spec such as "N2" into a .NET custom numeric format, and any
 * text around the spec is kept as prefix and suffix. DateTimeFormat parses a date with one exact
 * pattern and writes it out with another. Both converters turn every underscore in the result into
 * a space.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MELSALIN.Model
{
    [Serializable]
    public class NumFormat : IKVValueConverter
    {
        internal string format;
        internal bool _noneConvert;

        object IKVValueConverter.Convert(IKVOwner kvOwner, string key, string value)
        {
            // The format is applied to a string here, and a format spec has no effect on strings.
            // So a one-section format gives prefix + "-" (or "") + suffix, and a three-section
            // format gives just "-" or "".
            if (string.Equals(value, ""))
            {
                string fm = this.getFormats(kvOwner);
                string zero = this._noneConvert ? "-" : "";
                return String.Format(fm, zero).Replace("_", " ");
            }

            decimal d;
            // Decimal is tried first, and double is the fallback for inputs decimal parsing
            // rejects, e.g. "1.5e3", which has an exponent. Both parse with the current culture.
            if (Decimal.TryParse(value, out d))
            {
                return String.Format(this.getFormats(kvOwner), d).Replace("_", " ");
            }

            double dbl;
            if (Double.TryParse(value, out dbl))
            {
                return String.Format(this.getFormats(kvOwner), dbl).Replace("_", " ");
            }

            throw new Exception(String.Format("コンバート対象([{0}])が数値ではありません。(Value=[{1}])", key, value));
        }

        internal Tuple<string, string, string> getFormat(string format, IKVOwner kvOwner)
        {
            // The greedy pre group makes the match use the last N or F that is followed by a digit
            // or x.
            Match m = Regex.Match(format, "^(?<pre>.*)(?<sign>[+|-]{0,1})(?<sep>[N|F])(?<cnt>[x|\\d])(?<post>.*)$");
            if (m.Success)
            {
                string sep = m.Groups["sep"].Value.Equals("N") ? "," : "";
                string cntStr;
                // An x count takes its digit count from the owner's OUT_DECIMAL_POINT key. If that
                // key is missing the count is "0", and a non-numeric value also becomes 0 below.
                if (m.Groups["cnt"].Value.Equals("x"))
                {
                    cntStr = "0";
                    foreach (var kv in kvOwner.KeyValues.map)
                    {
                        if (kv.Key.Equals("OUT_DECIMAL_POINT"))
                        {
                            cntStr = kv.Value;
                            break;
                        }
                    }
                }
                else
                {
                    cntStr = m.Groups["cnt"].Value;
                }
                int cnt;
                if (!Int32.TryParse(cntStr, out cnt)) cnt = 0;
                // Worked example: "(N2)" gives pre "(", post ")" and format "#,0.00", so 1234.5
                // shows as (1,234.50); F keeps the same shape without the group separator.
                return Tuple.Create(m.Groups["pre"].Value, m.Groups["post"].Value, String.Format("{0}#{1}0.{2}", m.Groups["sign"].Value, sep, new String('0', cnt)));
            }
            // A section that does not fit the pattern is used unchanged as the format, with no
            // prefix or suffix.
            return Tuple.Create("", "", format);
        }

        internal string getFormats(IKVOwner kvOwner)
        {
            string[] formats = this.format.Split(';');
            // Only one or three sections are accepted; two sections, as in "N2;N0", reach the
            // exception.
            switch (formats.Length)
            {
                case 1:
                {
                    var f = this.getFormat(formats[0], kvOwner);
                    // Doubled braces emit a literal placeholder, e.g. "{0:#,0.00}". The prefix and
                    // suffix stay outside the braces as plain text.
                    return String.Format("{0}{{0:{1}}}{2}", f.Item1, f.Item3, f.Item2);
                }
                case 3:
                {
                    var p = this.getFormat(formats[0], kvOwner);
                    var m = this.getFormat(formats[1], kvOwner);
                    var z = this.getFormat(formats[2], kvOwner);
                    // In the three-section form, the prefix and suffix go inside the placeholder
                    // as literal parts of each section.
                    return String.Format("{{0:{0}{1}{2};{3}{4}{5};{6}{7}{8}}}",
                        p.Item1, p.Item3, p.Item2,
                        m.Item1, m.Item3, m.Item2,
                        z.Item1, z.Item3, z.Item2);
                }
                default:
                    throw new Exception(String.Format("フォーマットが間違っています。({0})", this.format));
            }
        }
    }

    [Serializable]
    public partial class DateTimeFormat : IKVValueConverter
    {
        internal string @out;
        internal string inp;

        /// <summary>
        /// An empty value shows as "-". Any other value must match inp exactly in the current
        /// culture. The out pattern is spliced into the placeholder, so braces in it would break
        /// the composite format.
        /// </summary>
        internal string conv(string key, string value)
        {
            if (string.Equals(value, ""))
            {
                return "-";
            }

            DateTime d;
            if (DateTime.TryParseExact(value, this.inp, null, DateTimeStyles.None, out d))
            {
                return String.Format("{0:" + this.@out + "}", d).Replace("_", " ");
            }

            throw new Exception(String.Format("コンバート対象([{0}])が日時ではありません。(Value=[{1}])", key, value));
        }
    }
}
