/*
 * Value converters that XAML bindings use to turn trading model values into display text, colors
 * and image file names. Several of them read a security type through SecTConverterUtil, which
 * accepts either the enum itself or any value whose text parses as an integer. The price and arrow
 * converters expect the binding parameter to be a view whose BindingContext is a MELSALIN
 * key-value owner. They read per-symbol entries, such as the number of decimals, from that owner.
 * Every ConvertBack throws NotImplementedException, so none of these converters can convert back.
 */
using System;
using System.Globalization;
using System.Linq;
using MELSALIN;
using MELSALIN.Common;
using Xamarin.Forms;

namespace ElnoRex.Converters
{
    public class MarginTradeTypeConverter : IValueConverter
    {
        /// <summary>
        /// Only string input is read: a boxed integer fails the 'as string' cast and shows "-",
        /// just like null, empty or non-numeric text.
        /// </summary>
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) {
                return "-";
            }

            var s = value as string;
            if (string.IsNullOrEmpty(s)) {
                return "-";
            }
            if (int.TryParse(s, out int i)) {
                // The enum cast does not validate, so any integer other than None reaches
                // mrgnTTToS. Any exception from it is logged together with the input and shown as
                // "-".
                try {
                    var mt = (MELSALIN.Model.BaseDef.MarginTerm)i;
                    if (mt == MELSALIN.Model.BaseDef.MarginTerm.None)
                    {
                        return "-";
                    }
                    return MELSALIN.Model.OrderUtil.mrgnTTToS((MELSALIN.Model.BaseDef.MarginTerm)i);
                } catch( Exception e) {
                    Log.error("想定しないMarginTradeType:" + s +"\r\n"+ e.ToString());
                    return "-";
                }
              
            }
            return "-";
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public static class SecTConverterUtil
    {
        public static bool ObjecToSecT(object value, out MELSALIN.Model.BaseDef.SecT secT)
        {
            // secT is None on every false return. A true return can carry an integer with no named
            // enum member, because the cast is unchecked.
            secT = MELSALIN.Model.BaseDef.SecT.None;

            if (value == null) {
                return false;
            }
            if (value is MELSALIN.Model.BaseDef.SecT s2) {
                secT = s2;
                return true;
            }

            // Handles both numeric strings such as "1" and boxed integers, through ToString.
            if (int.TryParse(value.ToString(), out int j)) {
                secT = (MELSALIN.Model.BaseDef.SecT)j;
                return true;
            }

            return false;
        }
    }

    public class SecTToUnitConverter : IValueConverter
    {
        #region ITEM
        /// <summary>
        /// 日本のSecTを除外する
        /// </summary>
        public bool ExceptJp { get; set; } = true;
        #endregion

        /// <summary>
        /// A non-null parameter is used as a composite format string around the unit, so "({0})"
        /// with a US security gives "(USD)".
        /// </summary>
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null) {
                return Convert(value, parameter);
            }
            return string.Format(parameter.ToString(), Convert(value, parameter));
        }

        /// <summary>
        /// Only the US and domestic stock types have units. With the default ExceptJp of true, the
        /// domestic type also yields an empty string.
        /// </summary>
        private string Convert(Object value, object parameter)
        {
            if (SecTConverterUtil.ObjecToSecT(value, out var secT)) {
                switch (secT) {
                    case MELSALIN.Model.BaseDef.SecT.US_Kabushiki: return "USD";
                    case MELSALIN.Model.BaseDef.SecT.Kabushiki:
                        return ExceptJp? "" : "円";
                }
            }
            return "";
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SimpleSecTToUnitConverter : SecTToUnitConverter
    {
         /// <summary>
         /// Turns ExceptJp off so that the domestic stock type shows "円" instead of an empty
         /// string.
         /// </summary>
         public SimpleSecTToUnitConverter()
        {
            ExceptJp = false;
        }
    }

    public class SecTFlagConverter : IValueConverter
    {
        #region ITEM
        /// <summary>
        /// 日本のSecTを除外する
        /// </summary>
        public bool ExceptJp { get; set; }

        /// <summary>
        /// Only assigning true has an effect. It stores the flag and reads DispMode from the
        /// settings service once, choosing the simple flag images when DispMode equals 1; assigning
        /// false changes nothing.
        /// </summary>
        public bool AutoSimpleChange
        {
            get => _autoSimpleChange;
            set
            {
                if (value)
                {
                    _autoSimpleChange = value;
                    var isSimple = MELSALIN.Services.resolve<MELSALIN.Model.Setting.ISettingMgr>().GlobalSetting.DispMode == 1;
                    SetSimpleName(isSimple);
                }
            }
        }
        #endregion

        private bool _autoSimpleChange = false;
        private string _simpleName = "";

        /// <summary>
        /// Chooses the image variant up front instead of consulting the settings service.
        /// </summary>
        public SecTFlagConverter(bool isSimple)
        {
            SetSimpleName(isSimple);
        }

        public SecTFlagConverter()
        {
        }

        private void SetSimpleName(bool isSimple)
        {
            // The suffix goes before the extension, giving for example "US_Simple.png" instead of
            // "US.png".
            _simpleName = isSimple ? "_Simple" : "";
        }

        private string ToFlagPath(string file)
        {
            // Android gets the bare file name, while other platforms look under a "Flags/" folder.
            return Device.RuntimePlatform == Device.Android
                ? file
                : $"Flags/{file}";
        }

        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Security types other than US and domestic stock, values that cannot be read, and the
            // domestic type when ExceptJp is set all return null.
            if (SecTConverterUtil.ObjecToSecT(value, out var secT)) {
                switch (secT) {
                    case MELSALIN.Model.BaseDef.SecT.US_Kabushiki: return ToFlagPath($"US{_simpleName}.png");
                    case MELSALIN.Model.BaseDef.SecT.Kabushiki: return ExceptJp? null: ToFlagPath($"JPN{_simpleName}.png");
                }
            }
            return null;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SimpleSecTFlagConverter : SecTFlagConverter
    {
        public SimpleSecTFlagConverter()
            :base(true)
        {
        }
    }

    public class SecTImageConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the flag converter, this returns the same names on every platform and adds no
            // folder prefix.
            if (SecTConverterUtil.ObjecToSecT(value, out var secT)) {
                switch (secT) {
                    case MELSALIN.Model.BaseDef.SecT.US_Kabushiki: return $"US_img.jpeg";
                    case MELSALIN.Model.BaseDef.SecT.Kabushiki: return $"JP_img.jpeg";
                }
            }
            return null;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SLTOUStateBgColorConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value whose text is exactly "12" gets AccentColor; every other value,
            // including "012", gets ContentSubColor.
            switch (value.ToString()) {
                case "12":
                    return AppCommon.UIUtil.ToColor("AccentColor");
                default:
                    return AppCommon.UIUtil.ToColor("ContentSubColor");
            }
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SLTOUStateTxtColorConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Pairs with SLTOUStateBgColorConverter through the same "12" test: that case uses
            // ContentBgColor and every other value uses white.
            switch (value.ToString()) {
                case "12":
                    return AppCommon.UIUtil.ToColor("ContentBgColor");
                default:
                    return AppCommon.UIUtil.ToColor("#ffffff");
            }
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ContryFlagConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is a '/'-separated list and parameter picks a zero-based segment. A
            // missing or unparseable parameter leaves prm at 0.
            var lang = value as string;
            if (!string.IsNullOrEmpty(lang)) {
                var prmStr = parameter as string;
                var prm = 0;
                int.TryParse(prmStr, out prm);
                var s = lang.Split('/');

                // The first two letters of the chosen segment are upper-cased, so "ja/en" with
                // parameter "1" gives "Flags/EN_.png", or "EN_.png" on Android. A negative or
                // out-of-range parameter returns null.
                if (prm >= 0 && s.Count() > prm) {
                    var name = string.Format("Flags/{0}_.png", s[prm].Substring(0, 2).ToUpper());
                    if (Device.RuntimePlatform == Device.Android) {
                        name = string.Format("{0}_.png", s[prm].Substring(0, 2).ToUpper());
                    }

                    return name;
                }
            }

            return null;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DoublePriceWithNumOfDecConverter : IValueConverter
    {
        //BindingContextがTAC.Model.KVOwner
        //symbolから取得できるNumberOfDecimalでフォーマット
        public string KVKey { get; set; }

        public bool Signed { get; set; }

        private bool zeroToNariyuki = false;

        public bool ZeroToNariyuki
        {
            get => zeroToNariyuki;
            set => zeroToNariyuki = value;
        }

        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            // parameter must be the bound View, whose BindingContext holds the key-value map. A
            // null value or parameter, unparseable text, a different context type or a missing
            // KVKey entry all give "-".
            if (value == null || parameter == null) {
                return "-";
            }

            if (double.TryParse(value.ToString(), out var a)) {
                // With ZeroToNariyuki set, zero returns "成行" at once, before the decimal count is
                // looked up.
                if (zeroToNariyuki && a == 0) {
                    return "成行";
                } else {

                    if (((View)parameter).BindingContext is MELSALIN.Model.KVOwner ko && ko.KV.Map.ContainsKey(KVKey)) {
                        var sdecNum = ko.KV[KVKey];
                        // The stored count builds a standard format such as "N2". ToString here
                        // uses the thread's current culture, not the culture argument.
                        var fmt = "N" + sdecNum;
                        if (Signed) {
                            var _zeroStr = string.Empty;
                            // Adds one '0' per decimal. A count of 2 gives
                            // "+#,#0.00;-#,#0.00;0.00", so in an English culture 1234.5 shows
                            // "+1,234.50", -3 shows "-3.00" and 0 shows "0.00".
                            for (int i = 0; i < int.Parse(sdecNum); i++)
                                _zeroStr += "0";
                            if (string.IsNullOrEmpty(_zeroStr))
                            {
                                // With zero decimals there is no '0' placeholder before the point,
                                // so 1234 shows "+1,234" and zero uses the third section, "0".
                                fmt = "+#,#;-#,#;0";
                            }
                            else
                            {
                                fmt = $"+#,#0.{_zeroStr};-#,#0.{_zeroStr};0.{_zeroStr}";
                            }
                        }

                        return a.ToString(fmt);
                    }
                }
            }

            return "-";
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DoubleForexPriceStrConverter2 : IValueConverter
    {
        public string FontFamily { get; set; }

        public double SmallFontSize { get; set; }

        public double LargeFontSize { get; set; }

        public string ForegroundColor { get; set; }

        public FontAttributes SmallFontAttributes { get; set; }

        public FontAttributes LargeFontAttributes { get; set; }

        public bool IsUpper { get; set; }

        /// <summary>
        /// Splits a price into spans. The IsUpper instance renders the leading part; the other
        /// instance renders two large digits, plus one small trailing digit when there are more
        /// than two decimals. For dNum 5, 1.23456 formats to "1.23456" (length 7) and upperLength
        /// is 4, giving "1.23", "45" and "6". For dNum 2, "1.23" splits into "1." and "23".
        /// </summary>
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            FormattedString fs = new FormattedString();

            try {
                MELSALIN.Model.KVMapWrapper kvm = ((MELSALIN.Model.IKVOwner)((BindableObject)parameter).BindingContext).KeyValues;
                var dNum = int.Parse(kvm["NumberOfDecimals"]);
                // Counts below two are rejected by throwing; the catch below logs this and returns
                // an empty FormattedString.
                if (dNum < 2) throw new Exception($"invalid dNum={dNum}");

                if (double.TryParse((string)value, out double ret)) {
                    var str = ret.ToString("N" + dNum.ToString());
                    int totalLength = str.Length;
                    int upperLength = dNum == 2 ? totalLength - 2 : totalLength - 3;

                    if (IsUpper)
                    {
                        fs.Spans.Add(ToSpan(str.Substring(0, upperLength), SmallFontSize, SmallFontAttributes));
                    }
                    else {
                        fs.Spans.Add(ToSpan(str.Substring(upperLength, 2), LargeFontSize, LargeFontAttributes));
                        if (dNum > 2) fs.Spans.Add(ToSpan(str.Substring(upperLength + 2, 1), SmallFontSize, SmallFontAttributes));
                    }
                    return fs;
                } else {
                    // An unparseable value shows "-" only in the lower instance; the upper
                    // instance stays empty.
                    if (!IsUpper) {
                        fs.Spans.Add(ToSpan("-", SmallFontSize, SmallFontAttributes));
                    }
                }
                return fs;
            } catch (Exception e) {
                // Any failure, including a non-string value, is logged with the value and
                // parameter, and the spans added so far are returned.
                Log.error(string.Format("v={0},prm={1},ex={2}", value, parameter, e.ToString()));
            }
            return fs;
        }

        private Span ToSpan(string s, double fontSize, FontAttributes fAttr)
        {
            // Each span shares FontFamily and resolves ForegroundColor again through
            // UIUtil.ToColor; only the size and attributes differ between the parts.
            return new Span() {
                Text = s,
                FontFamily = FontFamily,
                FontSize = fontSize,
                ForegroundColor = AppCommon.UIUtil.ToColor(ForegroundColor),
                FontAttributes = fAttr
            };
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)

        {
            throw new NotImplementedException();
        }
    }

    public class DoublePlusMinusColorConverter : IValueConverter
    {
        public Xamarin.Forms.Color MinusColor { get; set; }
        public Xamarin.Forms.Color PlusColor { get; set; }
        public Xamarin.Forms.Color DefColor { get; set; }

        /// <summary>
        /// マイナスならMinusColor,プラスならPlusColor、0ならDefColor
        /// </summary>
        public DoublePlusMinusColorConverter()
        {
            // The defaults come from named theme colors at construction, and XAML can overwrite
            // any of them afterwards through the setters.
            MinusColor = AppCommon.UIUtil.ToColor("DownColor");
            PlusColor = AppCommon.UIUtil.ToColor("UpColor");
            DefColor = AppCommon.UIUtil.ToColor("TextColor1");
        }

        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            double r;
            // A boxed double is used as it is; any other value is cast to string, and text that
            // does not parse gives DefColor.
            if (value is double) {
                r = (double)value;
            } else if (!double.TryParse((string)value, out r)) {
                return DefColor;
            }

            if (r < 0) {
                return MinusColor;
            } else if (0 < r) {
                return PlusColor;
            }

            return DefColor;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DoubleArrowColorConverter : IValueConverter
    {
        //BindingContextがTAC.Model.KVOwner,_dmmstockPriceLabel
        //OwnのKVに_dmmstockPriceLabelのKVKeyが存在如何
        //itemKVからKVKeyに割り当てた文字列を取得して、現在の値と比較
        public string KVKey { get; set; }

        /// <summary>
        /// Compares the new value with the previous one stored in PrevKV under KVKey: 100 then 101
        /// gives UpColor, and 101 then 100 gives DownColor. When they are equal, the last arrow
        /// saved in StoredKV decides, "↑" or "↓". Any other case, such as a missing key or a
        /// context that is not a KVOwner, keeps TextColor1.
        /// </summary>
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            var xf = parameter as View;
            var kv = xf.BindingContext as MELSALIN.Model.KVOwner;
            var retColor = AppCommon.UIUtil.ToColor("TextColor1");
            if (kv != null) {
                if (kv.KV.Map.ContainsKey(KVKey) && kv.PrevKV.ContainsKey(KVKey)) {
                    if (double.TryParse(value.ToString(), out double newValue) && double.TryParse(kv.PrevKV[KVKey], out double oldValue)) {
                        if (oldValue < newValue) {
                            retColor = AppCommon.UIUtil.ToColor("UpColor");
                        }
                        else if (newValue < oldValue) {
                            retColor = AppCommon.UIUtil.ToColor("DownColor");
                        }
                        else if (kv.StoredKV.ContainsKey(KVKey)) {
                            var lastArrowStr = kv.StoredKV[KVKey];
                            if (lastArrowStr == "↑") {
                                retColor = AppCommon.UIUtil.ToColor("UpColor");
                            }
                            else if (lastArrowStr == "↓") {
                                retColor = AppCommon.UIUtil.ToColor("DownColor");
                            }
                        }
                    }
                }
            }
            return retColor;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class CfdIconConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isin = value as string;
            if (!string.IsNullOrEmpty(isin)) {
                // Each slash becomes an underscore, so "A/B" gives "A_B.png".
                var isin2 = isin.Replace("/", "_");
                var path = string.Format("{0}.png", isin2);
                return path;
            }

            return null;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MaskAddressConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            if (!string.IsNullOrEmpty(s)) {
                // Keeps the first character and everything from the character just before '@'
                // onward. With '@' at position 6, positions 1 to 4 become '*', and the length
                // never changes. Without '@', index is -1 and the text comes back unmasked.
                var index = s.IndexOf("@");

                var maskLi = new System.Collections.Generic.List<char>();
                for (int i = 0; i < s.Length; i++) {
                    if (i > 0 && i < index - 1) {
                        maskLi.Add('*');
                    } else {
                        maskLi.Add(s[i]);
                    }
                }

                var retStr = string.Join("", maskLi);
                return retStr;
            }

            return null;
        }

        public object ConvertBack(Object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
