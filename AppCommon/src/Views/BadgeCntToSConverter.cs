/*
 * Binding converter that turns a badge count into display text by handing it to
 * ModelCommonUtil.badgeCntToS; it is one-way, so ConvertBack throws.
 */
using System;
using System.Globalization;

using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views {

  /// <summary>バッジ件数を表示文字列に変換します。</summary>
  public class BadgeCntToSConverter : IValueConverter {

    public BadgeCntToSConverter() {
    }

    /// 値変換インターフェース Convert メソッド
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // The unboxing cast needs a boxed int, so null or a value of another type throws here.
      return ModelCommonUtil.badgeCntToS((int)value);
    }

    /// 値変換インターフェース ConvertBack メソッド
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotSupportedException();
    }
  }

}
