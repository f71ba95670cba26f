/*
 * Turns a rating or valuation keyword into a fixed display label for one-way bindings. Null shows
 * a dash, and any keyword not listed falls to the default label.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElnoRex.Converters
{
	public class AnalysisValuationRatingConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return "-";
			}

			string element = value as string;
			// Lowercasing first makes matching case-insensitive, so "Buy", "BUY" and "buy" all
			// reach the same case.
			switch (element.ToLower())
			{
				case "overvalue":
					return "割高";
				case "undervalue":
					return "割安";
				case "buy":
					return "強気";
				case "outperform":
					return "やや強気";
				case "hold":
					return "中立";
				case "underperform":
				// Both spellings map to the same label.
				case "underperforme":
					return "やや弱気";
				case "sell":
					return "弱気";
				case "low":
					return "低";
				case "high":
					return "高";
				default: 
					return "計算対象外";
			}

		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
