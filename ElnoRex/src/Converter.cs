/*
 * Two Xamarin.Forms value converters for bindings: one turns a bound value's text into a color,
 * and the other picks one of two application resources for a bound string. Both work one way only,
 * since each ConvertBack throws NotSupportedException. The color converter keeps fixed lists and
 * color strings that every call reads and none changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AppCommon;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    // 項目IDプロパティが文字列か、かえす文字列 をもとに、文字色を得るコンバータ
    public class IDtoColorConverter : IValueConverter
    {
        /// <summary>
        /// Fallback for null values or text in neither list; unlike the two hex strings, it is
        /// passed to UIUtil.ToColor as a name.
        /// </summary>
        string defColor = "TextColor2";

        string greenStr = "#00FF00";
        string blueStr = "#00A0FB";

        /// <summary>
        /// Checked before the blue list, so an ID in both lists would come out green.
        /// </summary>
        List<string> greens = new List<string>()
        { "SubTitleSubstituteValueFXCalcFX"
        , "SubstituteValueFXCalcFX"
        , "WaitSubstituteValueFXCalcFX"
        , "EstimatedSubstituteValueFXCalcFX"

        , "SubTitleSellSubstituteValueFXCalcFX"
        , "SellSubstituteValueFXT2CalcFX"
        , "SellSubstituteValueFXT1CalcFX"
        , "SellSubstituteValueFXT0CalcFX"

        , "SubTitleTitleAssetStatusCalcFX"
        , "AssetStatusCalcFX"
        };
        List<string> blues = new List<string>()
        { "SubTitleTitleAssetStatusCalcMargin"
        , "AssetStatusCalcMargin"

        , "SubTitleSubstituteValueMarginCalcMargin"
        , "SubstituteValueMarginCalcMargin"
        , "WaitSubstituteValueMarginCalcMargin"
        , "EstimatedSubstituteValueMarginCalcMargin"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!ReferenceEquals(value, null))
            {
                // Matching is exact and case-sensitive on ToString(), so a non-string value whose
                // text equals a list entry also gets colored.
                var str = value.ToString();
                if (greens.Contains(str))
                {
                    return UIUtil.ToColor(greenStr);
                }
                else if (blues.Contains(str))
                {
                    return UIUtil.ToColor(blueStr);
                }
                else
                {
                    return UIUtil.ToColor(defColor);
                }
            }
            else return UIUtil.ToColor(defColor);

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    // プロパティ値から、文字サイズのスタイルを返す
    public class NameToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            // The 'as' cast gives null for non-strings, so null, non-string and empty values all
            // get AAS_Title, while "abc" gets AAS_Value.
            if (string.IsNullOrEmpty(str))
                return Application.Current.Resources["AAS_Title"];
            else
                return Application.Current.Resources["AAS_Value"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
