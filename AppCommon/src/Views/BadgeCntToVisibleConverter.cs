/*
 * One-way binding converter that shows a badge only when its count is positive; ConvertBack throws
 * because a visibility flag cannot map back to a count.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace AppCommon.Views {

  /// <summary>バッジ件数を表示有無に変換します。</summary>
  public class BadgeCntToVisibleConverter : IValueConverter {

    public BadgeCntToVisibleConverter() {
    }

    /// 値変換インターフェース Convert メソッド
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // For example, 3 gives true, while 0 or any negative count gives false.
      return (int)value > 0;
    }

    /// 値変換インターフェース ConvertBack メソッド
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotSupportedException();
    }
  }

}
