/*
 * Holds several one-way converters for quote screens. ForexPriceStrConverter2 splits a formatted
 * price into styled spans, using a decimal count read from the bound model's key-value map. The
 * BBA converters pick one of three configured colors from best bid/ask flags. ArrowUpDownConverter
 * compares the current value with the previous one and returns "1", "-1" or "0".
 * AttrStrToJoinedTextConverter flattens an attributed string to plain text. Every ConvertBack here
 * throws, so these converters only work in one-way bindings.
 */
using System;
using System.Globalization;
using System.Linq;
using AppCommon;
using AppCommon.Utils;
using Xamarin.Forms;
using MELSALIN.Model;

namespace ElnoRex.Converters
{
    /// <summary>
    /// The converter parameter must be a BindableObject whose BindingContext implements IKVOwner
    /// with a "NumberOfDecimals" entry. IsUpper chooses which part of the price this instance
    /// renders, so two instances with opposite IsUpper values show the leading part and the
    /// trailing digits of one price.
    /// </summary>
    public class ForexPriceStrConverter2 : IValueConverter
    {
        public String FontFamily { get; set; }
        public double SmallFontSize { get; set; }
        public double LargeFontSize { get; set; }
        public string ForegroundColor { get; set; }
        public FontAttributes SmallFontAttributes { get; set; }
        public FontAttributes LargeFontAttributes { get; set; }
        public bool IsUpper { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fs = new FormattedString();

            try
            {
                var m = (parameter as BindableObject).BindingContext as IKVOwner;
                var kv = m.KeyValues;
                var nd = int.Parse(kv["NumberOfDecimals"]);
                // A decimal count below 2 throws. The catch below logs it and the method returns
                // an empty FormattedString.
                if(nd<2)throw new Exception(string.Format("invalid dNum={0}",nd));

                decimal v;
                // A value that is not a string makes the cast throw, which also ends in the catch
                // with empty spans.
                if (decimal.TryParse((string)value, out v))
                {
                    // The "N" format adds group separators and uses the current thread culture,
                    // not the culture argument.
                    var pstr = v.ToString($"N{nd}");
                    var len = pstr.Length;
                    // ps is where the large digits start. Example with nd=3 and 1234.567: the text
                    // is "1,234.567", len is 9 and ps is 6. The upper part is "1,234.", the large
                    // part is "56" and the small part is "7". With nd=2 and 1.23: the text is
                    // "1.23", ps is 2, the upper part is "1." and the large part is "23".
                    var ps = nd==2 ? len-2 : len-3;
                    if (this.IsUpper)
                    {
                        fs.Spans.Add(this.ToSpan(pstr.Substring(0, ps), this.SmallFontSize, this.SmallFontAttributes));
                    }
                    else
                    {
                        fs.Spans.Add(this.ToSpan(pstr.Substring(ps, 2), this.LargeFontSize, this.LargeFontAttributes));
                        if(nd>2)fs.Spans.Add(this.ToSpan(pstr.Substring(ps+2, 1), this.SmallFontSize, this.SmallFontAttributes));
                    }

                    return fs;
                }
                else
                {
                    // For an unparseable value, only the lower instance shows a dash; the upper
                    // one stays blank.
                    if (!this.IsUpper)
                    {
                        fs.Spans.Add(this.ToSpan("-", this.SmallFontSize, this.SmallFontAttributes));
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the value, the parameter and the exception, then falls through to return
                // the spans built so far.
                MELSALIN.Common.Log.error($"v={value},prm={parameter},ex={e.ToString()}");
            }

            return fs;
        }

        /// <summary>
        /// Every span shares FontFamily and ForegroundColor; only the size and the attributes
        /// differ between the small and large parts.
        /// </summary>
        Span ToSpan(string s, double fontSize, Xamarin.Forms.FontAttributes fAttr) => new Span { Text = s, FontFamily = FontFamily, FontSize = fontSize, ForegroundColor=UIUtil.ToColor(ForegroundColor), FontAttributes=fAttr };


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class BBAToColorConverter : IValueConverter
    {
        public string NoneColor { get; set; }
        public string BidColor { get; set; }
        public string AskColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a BestBidOrAsk. The bid flag is checked first, so the bid color
            // wins if both flags are set; with neither flag set, NoneColor is used.
            var bba = (BestBidOrAsk)value;
            return bba.IsBBABid ? UIUtil.ToColor(BidColor) : bba.IsBBAAsk ? UIUtil.ToColor(AskColor) : UIUtil.ToColor(NoneColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BBAWithCurToColorConverter : IValueConverter
    {
        public string NoneColor { get; set; }
        public string BidColor { get; set; }
        public string AskColor { get; set; }
        public bool IfIsCur { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a Tuple of bool and BestBidOrAsk. The bid/ask colors apply only
            // when Item1 equals IfIsCur; otherwise NoneColor is used. For example, IfIsCur=true
            // with (false, bid) gives NoneColor.
            var data = (Tuple<bool, BestBidOrAsk>)value;
            var bba = data.Item2;
            return IfIsCur == data.Item1 ? bba.IsBBABid ? UIUtil.ToColor(BidColor) : bba.IsBBAAsk ? UIUtil.ToColor(AskColor) : UIUtil.ToColor(NoneColor) : UIUtil.ToColor(NoneColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ArrowUpDownConverter : IValueConverter
    {
        public string KVKey { get; set; }

        /// <summary>
        /// The result is an icon code string: "1" for up, "-1" for down, "0" for unchanged or
        /// unknown. A parameter whose BindingContext is not a KVOwner gives "0".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string iconText = "0";

            var m = ((View)parameter).BindingContext as KVOwner;
            if(m!=null)
            {
                // KVKey must be present in both the current map and the previous map before any
                // comparison is made.
                if (m.KV.Map.ContainsKey(KVKey) && m.PrevKV.ContainsKey(KVKey))
                {
                    decimal v, p; p = default(decimal);
                    // Compares the bound value with the previous entry. For example, a previous
                    // value of "1.10" and a value of "1.12" give "1".
                    if (decimal.TryParse(value.ToString(), out v) && decimal.TryParse(m.PrevKV[KVKey], out p))
                    {
                        if (p < v)
                        {
                            iconText = "1";
                        }
                        else if (v < p)
                        {
                            iconText = "-1";
                        }
                        else if(m.StoredKV.ContainsKey(KVKey))
                        {
                            var s = m.StoredKV[KVKey];
                            if(s=="↑")
                            {
                                iconText= "1";
                            }
                            else if(s=="↓")
                            {
                                iconText = "-1";
                            }
                        }
                    }
                }
            }

            return iconText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class AttrStrToJoinedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var astr = (ModelCommonUtil.AttrStr)value;
            // AttrStrUtil builds a FormattedString from the attributed string; the span texts are
            // joined with no separator, and a null result gives an empty string.
            var fs = AttrStrUtil.ToFmtStr(astr);
            var ss = fs==null ? "" : String.Join("", fs.Spans.Select(spn => spn.Text).ToArray());
            return ss;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
