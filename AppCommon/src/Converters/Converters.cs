/*
 * Turns raw binding values into what XAML views show: text, theme colors, formatted spans,
 * booleans, opacities and image paths. Each converter here is one-way, and its ConvertBack throws
 * NotSupportedException. Several of them treat the binding parameter as a view and read extra
 * fields from its BindingContext, such as the previous value, a count of decimals or a unit.
 * ArrowConverter and ArrowColorConverter share per-cell state: the first records the arrow it
 * picked with SetStoredKV, and both read it back from StoredKV when a value has not changed. Theme
 * colors are looked up by resource key through UIUtil.ToColor.
 */
using System;
using System.Linq;
using System.IO;
using System.Globalization;
using Xamarin.Forms;
using System.Reactive.Subjects;
using Xamarin.Forms.Xaml;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Common;
using AppCommon.Util;

namespace AppCommon.Converters
{
    /// <summary>
    /// Shows "↑" or "↓" for a field by comparing its bound value with the previous value kept in
    /// the cell's PrevKV under KVKey. The parameter must be a View whose BindingContext is a
    /// KVOwner.
    /// </summary>
    public class ArrowConverter : IValueConverter
    {
        public string KVKey { get; set; }

        /// <summary>
        /// Example: PrevKV holds "100" and the value is "101", so the result is "↑". An equal value
        /// such as "100" keeps whatever arrow was stored before, so the cell goes on showing the
        /// last direction.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var cell = ((View)parameter).BindingContext as KVOwner;
                var arrow = string.Empty;
                if (cell != null && value != null)
                {
                    if (cell.KV.Map.ContainsKey(KVKey) && cell.PrevKV.ContainsKey(KVKey))
                    {
                        decimal cur, prev;
                        if (decimal.TryParse(value.ToString(), out cur) &&
                            decimal.TryParse(cell.PrevKV[KVKey], out prev))
                        {
                            if (prev < cur)
                            {
                                arrow = "↑";
                            }
                            else if (cur < prev)
                            {
                                arrow = "↓";
                            }
                            else if (cell.StoredKV.ContainsKey(KVKey))
                            {
                                arrow = cell.StoredKV[KVKey];
                            }
                        }
                    }
                    // Runs whenever the cell and value are present, even if a key is missing or a
                    // parse fails. In those cases it stores the empty string, which clears the
                    // kept arrow.
                    cell.SetStoredKV(KVKey, arrow);
                }
                return arrow;
            }
            catch (Exception e)
            {
                // Any failure, such as a parameter that is not a View, is logged and gives an
                // empty arrow.
                Log.error(e.ToString());
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Colors the same comparison that ArrowConverter makes, using UpColor or DownColor, with
    /// TextColor1 as the fallback. When the value is unchanged it reads the arrow ArrowConverter
    /// last stored, so both need the same KVKey.
    /// </summary>
    public class ArrowColorConverter : IValueConverter
    {
        public string KVKey { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cell = ((View)parameter).BindingContext as KVOwner;
            var color = UIUtil.ToColor("TextColor1");
            if (cell != null)
            {
                // Unlike ArrowConverter, this has no try/catch and does not check value for null,
                // so the bound value must be present.
                if (cell.KV.Map.ContainsKey(KVKey) && cell.PrevKV.ContainsKey(KVKey))
                {
                    decimal cur, prev;
                    if (decimal.TryParse(value.ToString(), out cur) &&
                        decimal.TryParse(cell.PrevKV[KVKey], out prev))
                    {
                        if (prev < cur)
                        {
                            color = UIUtil.ToColor("UpColor");
                        }
                        else if (cur < prev)
                        {
                            color = UIUtil.ToColor("DownColor");
                        }
                        else if (cell.StoredKV.ContainsKey(KVKey))
                        {
                            // Only the two arrow characters written by ArrowConverter pick a
                            // color. An empty stored arrow leaves TextColor1.
                            var arrow = cell.StoredKV[KVKey];
                            if (arrow == "↑")
                            {
                                color = UIUtil.ToColor("UpColor");
                            }
                            else if (arrow == "↓")
                            {
                                color = UIUtil.ToColor("DownColor");
                            }
                        }
                    }
                }
            }
            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class OrderStateBgColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares the value's string form against the two codes listed. Any other value,
            // including a numeric value of a different type that prints the same digits, takes the
            // default color.
            switch (value.ToString())
            {
                case "141":
                case "124":
                    return UIUtil.ToColor("AccentColor");
                default:
                    return UIUtil.ToColor("ContentSubColor");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class OrdPriceConverter : IValueConverter
    {
        /// <summary>
        /// The parameter is a composite format string applied to the parsed price, for example
        /// "{0:N1}" turns "1234.56" into "1,234.6". Zero and the value -888888888888888 are
        /// replaced by fixed texts, and a non-numeric value is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal d;
            d = default(decimal);
            if (decimal.TryParse(value.ToString(), out d))
            {
                if (d == 0)
                    return "成行";
                else if (d == -888888888888888)
                    return "-";
                else
                    return string.Format((string)parameter, d);
            }
            else
                return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class CodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter names which code table to use and the value is the code looked up in
            // it. The word returned comes straight from CodeMapMgr.getWord.
            var key = parameter.ToString();
            var code = value.ToString();
            return CodeMapMgr.getWord(key, code);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RankingNumColorConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a string. Ranks 1 to 3 get white text, which sits on the rank
        /// backgrounds chosen by RankingBackColorConverter. Other numbers get TextColor3, and text
        /// that does not parse as an integer, including null, gives gray.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val;
            if (int.TryParse((string)value, out val))
            {
                switch (val)
                {
                    case 1:
                    case 2:
                    case 3:
                        return Color.White;
                    default:
                        return UIUtil.ToColor("TextColor3");
                }
            }
            return Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RankingBackColorConverter : IValueConverter
    {
        /// <summary>
        /// Pairs with RankingNumColorConverter: ranks 1, 2 and 3 get their own background keys and
        /// other ranks get ContentBgColor. A value that is not an integer gives gray.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val;
            if (int.TryParse((string)value, out val))
            {
                switch (val)
                {
                    case 1:
                        return UIUtil.ToColor("Rank1BgColor");
                    case 2:
                        return UIUtil.ToColor("Rank2BgColor");
                    case 3:
                        return UIUtil.ToColor("Rank3BgColor");
                    default:
                        return UIUtil.ToColor("ContentBgColor");
                }
            }
            return Color.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Splits a price into spans so the last digits can be drawn larger. Use two instances: one
    /// with IsUpper set, for the leading part, and one without it, for the trailing digits. The
    /// decimal count comes from the NumberOfDecimals entry of the parameter's BindingContext.
    /// </summary>
    public class ForexPriceStrConverter2 : IValueConverter
    {
        public string FontFamily { get; set; }
        public double SmallFontSize { get; set; }
        public double LargeFontSize { get; set; }
        public Color ForegroundColor { get; set; }
        public FontAttributes SmallFontAttributes { get; set; }
        public FontAttributes LargeFontAttributes { get; set; }
        public bool IsUpper { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FormattedString f = new FormattedString();
            try
            {
                var v = ((IKVOwner)(parameter as BindableObject).BindingContext).KeyValues;
                int dNum = int.Parse(v["NumberOfDecimals"]);
                // Fewer than two decimals would leave nothing to split, so this throws. The catch
                // below logs it and returns an empty FormattedString.
                if (dNum < 2) throw new Exception($"invalid dNum={dNum}");
                decimal val;
                if (decimal.TryParse((string)value, out val))
                {
                    // The "N" format adds culture group separators. Only the end of the string is
                    // sliced, so the split does not depend on them.
                    var s = val.ToString("N" + dNum.ToString());
                    var sLen = s.Length;
                    // Example: with 3 decimals, 110.123 becomes "110.123", sLen is 7 and spanIdx
                    // is 4. The upper part is "110.", the large span is "12" and the small one is
                    // "3". With 2 decimals, 110.12 becomes "110.12" and spanIdx is again 4, giving
                    // "110." and "12".
                    var spanIdx = dNum == 2 ? sLen - 2 : sLen - 3;
                    if (IsUpper)
                    {
                        f.Spans.Add(ToSpan(s.Substring(0, spanIdx), SmallFontSize, SmallFontAttributes));
                    }
                    else
                    {
                        f.Spans.Add(ToSpan(s.Substring(spanIdx, 2), LargeFontSize, LargeFontAttributes));
                        if (dNum > 2) f.Spans.Add(ToSpan(s.Substring(spanIdx + 2, 1), SmallFontSize, SmallFontAttributes));
                    }
                    return f;
                }
                else if (!IsUpper)
                {
                    // A value that does not parse shows a dash only in the lower instance, so the
                    // dash is not drawn twice.
                    f.Spans.Add(ToSpan("-", SmallFontSize, SmallFontAttributes));
                }
                return f;
            }
            catch (Exception e)
            {
                Log.error(string.Format($"v={value},prm={parameter},ex={e.ToString()}"));
                return f;
            }
        }

        /// <summary>
        /// Every span shares this instance's FontFamily and ForegroundColor. Only the size and
        /// attributes differ between the small and large parts.
        /// </summary>
        Span ToSpan(string s, double fontSize, FontAttributes fAttr)
        {
            return new Span
            {
                Text = s,
                FontFamily = FontFamily,
                FontSize = fontSize,
                ForegroundColor = ForegroundColor,
                FontAttributes = fAttr,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ATMConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = false;
            // Accepts any value whose string form parses as a boolean, for example "True" or a
            // bool. Everything else, null included, gives an empty string.
            if (value != null && bool.TryParse(value.ToString(), out flag))
            {
                return flag ? "ATM" : string.Empty;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DecimalRoundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter has the form "format@divisor". Example: the parameter "{0:N1}@1000"
            // with the value "12345" gives 12.345, formatted as "12.3". The value must be a
            // string, and a value or divisor that does not parse gives "-".
            var param = ((string)parameter).Split('@');
            var fromat = param[0];
            var unit = param[1];

            decimal val;
            int roundUnit;
            if (decimal.TryParse((string)value, out val) && int.TryParse(unit, out roundUnit))
            {
                return string.Format(fromat, val / roundUnit);
            }
            return "-";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class FontSizeConverter : IValueConverter
    {
        /// <summary>
        /// Chooses a font size from the length of the Text of the Label passed as the parameter;
        /// the bound value itself is ignored.
        /// </summary>
        public int Default { get; set; }
        public int Small { get; set; }
        public int Limit { get; set; }

        public FontSizeConverter()
        {
            // Both sizes start at 18, and the limit starts at Int32.MaxValue, so no text is long
            // enough to switch sizes until Limit and Small are set.
            this.Small = this.Default = 18;
            this.Limit = Int32.MaxValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var label = parameter as Label;
            if (label != null)
            {
                var len = label.Text;
                // The switch happens only when the length is strictly greater than Limit. With
                // Limit 10, a text of 10 characters keeps Default and one of 11 gets Small.
                if (len != null && len.Length > Limit)
                {
                    return this.Small;
                }
            }
            return this.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class BoolStrToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that parses as true inverts the result. If the parameter is missing or
            // not a boolean, TryParse leaves false and the result is not inverted.
            bool rvs = false;
            if (parameter != null)
            {
                bool.TryParse(parameter.ToString(), out rvs);
            }
            var val = false;
            if (value != null)
            {
                // A value that does not parse leaves val false, so the result is true only when
                // the converter is inverting.
                bool.TryParse(value.ToString(), out val);
            }
            return rvs ? !val : val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Formats a price with the number of decimals stored in the cell's KV under KVKey. The
    /// parameter must be a View whose BindingContext is a KVOwner, and anything missing gives "-".
    /// </summary>
    public class PriceWithNumOfDecConverter : IValueConverter
    {
        public string KVKey { get; set; }
        public bool Signed { get; set; }

        bool zeroToNariyuki = false;
        public bool ZeroToNariyuki { get => zeroToNariyuki; set => zeroToNariyuki = value; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return "-";
            }
            else
            {
                decimal prc;
                prc = default(decimal);
                if (decimal.TryParse(value.ToString(), out prc))
                {
                    // Only when ZeroToNariyuki is set does a zero price become the fixed text
                    // instead of being formatted.
                    if (zeroToNariyuki && prc == 0m)
                    {
                        return "成行";
                    }
                    var cell = ((View)parameter).BindingContext as KVOwner;
                    if (cell != null)
                    {
                        if (cell.KV.Map.ContainsKey(KVKey))
                        {
                            var nums = cell.KV[KVKey];
                            // Example: a stored count of "2" gives "N2", so 1234.5 becomes
                            // "1,234.50".
                            var format = "N" + nums;
                            if (Signed)
                            {
                                var decs = string.Empty;
                                // Builds one "0" per decimal. Example: "2" gives "00" and the
                                // format "+#,#0.00;-#,#0.00;0.00", which turns 1234.5 into
                                // "+1,234.50", -3 into "-3.00" and 0 into "0.00".
                                for (int i = 0; i < int.Parse(nums); i++)
                                    decs += "0";
                                if (string.IsNullOrEmpty(decs))
                                {
                                    // With zero decimals the signed format has no decimal part.
                                    // For example, 1234 becomes "+1,234" and zero uses the third
                                    // section, "0".
                                    format = "+#,#;-#,#;0";
                                }
                                else
                                {
                                    format = string.Format("+#,#0.{0};-#,#0.{0};0.{0}", decs);
                                }
                            }
                            return prc.ToString(format);
                        }
                    }
                }
                return "-";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class POptToSVConverter : IValueConverter
    {
        public string NoneS { get; set; }
        public int DecNum { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an F# option of decimal. A Some value is formatted with DecNum
            // decimals through ModelCommonUtil.priceStr, and None shows NoneS.
            var v = (FSharpOption<decimal>)value;
            return Util.FSharpUtil.IsSome(v) ? ModelCommonUtil.priceStr(DecNum, v.Value) : NoneS;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DecStringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a string that parses as a nonzero decimal gives true. Null, empty, non-numeric
            // text and zero values such as "0.00" give false, as does a non-string value.
            var s = value as string;
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            else
            {
                decimal d = 0;
                if (!decimal.TryParse(s, out d))
                {
                    return false;
                }
                return d != 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class RelateDegreeConverter : IValueConverter
    {
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public int MaxCount { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Draws a rating as v filled stars followed by MaxCount minus v hollow stars, in
            // Color1 and Color2. Example: with MaxCount 5, "3" gives "★★★☆☆".
            int v = 0;
            var fString = new FormattedString();
            if (value == null || !int.TryParse(value.ToString(), out v))
            {
                // When the value is null or not an integer, v stays 0, so this single span holds
                // an empty string.
                fString.Spans.Add(new Span()
                {
                    Text = new string('☆', v),
                    ForegroundColor = Color2,
                    FontSize = FontSize,
                    FontFamily = FontFamily,
                });

                return fString;
            }
            fString.Spans.Add(new Span()
            {
                Text = new string('★', v),
                ForegroundColor = Color1,
                FontSize =FontSize,
                FontFamily = FontFamily,
            });
            fString.Spans.Add(new Span()
            {
                Text = new string('☆', MaxCount - v),
                FontSize = FontSize,
                ForegroundColor = Color2,
                FontFamily = FontFamily,
            });

            return fString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class FlagConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Turns one part of a slash-separated code into a flag image path. The parameter picks
            // the part, and a missing or non-numeric parameter selects index 0. Example: "USD/JPY"
            // with the parameter "1" gives "Flags/_JPY.png".
            string sbjCode = value as string;
            if (!string.IsNullOrEmpty(sbjCode))
            {
                string param = parameter as string;
                int rIndex = 0;
                int.TryParse(param, out rIndex);

                var slashIdx = sbjCode.Split('/');
                // A negative index, or one past the last part, gives null, so no image is shown.
                if (rIndex < 0 || slashIdx.Count() <= rIndex) return null;

                string path = string.Format("Flags/_{0}.png", slashIdx[rIndex].ToUpper());
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Android takes the bare file name without the Flags folder.
                    path = string.Format("_{0}.png", slashIdx[rIndex].ToUpper());
                }
                return path;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class KeywordHighlightConverter : IValueConverter
    {
        public Color HighlightColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reads the BindingContext of the parameter, not the bound value, and expects
            // SearchResultKeyword to hold at least three pieces. The middle piece is drawn in
            // HighlightColor between the text before and after it.
            var item = (parameter as BindableObject).BindingContext as SymbolSearchCellVM;
            if (item == null)
            {
                return "-";
            }
            var fString = new FormattedString();
            fString.Spans.Add(new Span() { Text = item.SearchResultKeyword[0] });
            fString.Spans.Add(new Span() { Text = item.SearchResultKeyword[1], ForegroundColor = HighlightColor });
            fString.Spans.Add(new Span() { Text = item.SearchResultKeyword[2] });
            return fString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    public class AcAssetSumConverter : IValueConverter
    {
        /// <summary>
        /// Both branches return d. TryParse sets it to 0 on failure, so text that does not parse
        /// becomes 0.
        /// </summary>
        private decimal ToDec(object obj)
        {
            decimal d;
            d = default(decimal);
            if (decimal.TryParse(obj.ToString(), out d))
            {
                return d;
            }
            else
                return d;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                // The number format follows the Unit entry of the parameter's KVOwner. "円" gives
                // whole numbers with separators, for example "12345.6" becomes "12,346". "％" gives
                // two decimals, and any other unit shows the value as it is.
                var content = ((View)parameter).BindingContext as KVOwner;
                if (content != null && content.KV.Map.ContainsKey("Unit"))
                {
                    var unit = content.KV["Unit"];
                    switch (unit)
                    {
                        case "円":
                            var d = ToDec(value);
                            return d.ToString("N0");
                        case "％":
                            var d2 = ToDec(value);
                            return d2.ToString("N2");
                        default:
                            return value.ToString();
                    }
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
    public class IsFxLargeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are neither a string nor a SecT stay None and give false.
            var secT = SecT.None;
            if ((value is string))
            {
                // Enum.TryParse matches enum member names, case-sensitively, and also accepts
                // numeric strings. Text it cannot parse returns false straight away.
                if (Enum.TryParse((string)value, out secT) == false) return false;
            }
            else if (value is SecT)
            {
                secT = (SecT)value;
            }
            switch (secT)
            {
                // The large (L) contracts.
                case SecT.TFX_USL_JPY:
                case SecT.TFX_EUL_JPY:
                case SecT.TFX_GBL_JPY:
                case SecT.TFX_AUL_JPY:
                case SecT.TFX_EUL_USL:
                    return true;
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class CommandToOpaqueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isExecutable = false;
            var command = value as System.Windows.Input.ICommand;
            // CanExecute is called with a null parameter, and the result only sets the opacity:
            // 1.0 when the command can run and 0.4 when it cannot or is missing.
            isExecutable = command != null && command.CanExecute(null);
            return isExecutable ? 1.0 : 0.4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class IsSellToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that parses as true inverts the result, in the same way as
            // BoolStrToBoolConverter.
            var rvs = false;
            if (parameter != null)
            {
                bool.TryParse(parameter.ToString(), out rvs);
            }

            // Accepts either the Side enum or its integer value, compared against Side.Sell. Any
            // other type gives false, whatever the parameter says.
            if (value is Side)
            {
                var isSell = (Side)value == Side.Sell;
                return rvs ? !isSell : isSell;
            }
            else if (value is int)
            {
                var isSell = (int)value == (int)Side.Sell;
                return rvs ? !isSell : isSell;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DecToHexColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            uint rgb = 0xe0bdff;
            // A decimal value is cast to uint. Any other value is read as a string, and a missing,
            // empty or non-string value gives white.
            if(value is decimal)
            {
                rgb = (uint)(decimal)value;
            }
            else
            {
                var s = value as string;
                if(string.IsNullOrEmpty(s))
                {
                    return Color.White;
                }
                // When parsing fails, TryParse sets rgb to 0, so that case falls through to
                // VoidColor below.
                uint.TryParse(s, out rgb);
            }
            if(rgb == 0)
            {
                return UIUtil.ToColor("VoidColor");
            }
            // Prints rgb as at least six hex digits. Example: 16711680 becomes "#FF0000".
            var hcolor = $"#{rgb:X6}";
            return Color.FromHex(hcolor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Pairs a plain string Key with a bindable Color that defaults to Transparent, so a color can
    /// be declared and bound in XAML. Only Color is bindable; Key is an ordinary property.
    /// </summary>
    public class KeyToColor : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("Color", typeof(Color), typeof(KeyToColor), Color.Transparent, BindingMode.OneWay);
        public string Key { get; set; }

        public Color Color
        {
            set { SetValue(ColorProperty, value); }
            get { return (Color)GetValue(ColorProperty); }
        }
    }
}
