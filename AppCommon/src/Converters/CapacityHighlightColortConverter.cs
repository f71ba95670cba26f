/*
 * Chooses a text color for a capacity row. The bound value is the row's label text, and the
 * converter parameter is a view whose binding context is a CapacityViewModel. Two labels turn red
 * only when their matching shortage flag on that view model is set, and two labels are always red.
 * Any other label, a null input, a missing view model or an exception gets TextColor1.
 */
using System;
using System.Globalization;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class CapacityHighlightColortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var defColor = UIUtil.ToColor("TextColor1");
            try{
            var color = Color.Red;
            if(value == null || parameter == null){
                return defColor;
            }

            var s = value.ToString();
            var v = ((View)parameter).BindingContext as CapacityViewModel;
            if(v == null)return defColor;
 
            // Labels are matched by exact string equality, so any change to the label text in the
            // view must be made here too.
            if(s == "保証金過不足額"){
                return v.IsShortageHosyokin.Value ? color : defColor;
            }else if(s == "証拠金過不足額(当社基準)"){
                return v.IsShortageSyokokin.Value ? color : defColor;
            }else if(s == "入金必要額" || s == "取引所基準証拠金過不足額"){
                return color;
            }
            }catch(Exception ex){
                // The error is logged and swallowed, so a failed cast or lookup leaves the row in
                // the default color.
                Log.error(ex.ToString());
                return defColor;
            }

            return defColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
