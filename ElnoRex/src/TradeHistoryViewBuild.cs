using System;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    // The row builder of TradeHistoryPageView.TradeCard.xaml.cs reads grid sizes as XAML writes them
    // (GridLength.Parse("1*"), "auto", "1") and sets up a view inside an expression with .Also(...);
    // neither exists in Xamarin.Forms, so both are written here.
    public static class TradeHistoryViewBuild
    {
        /// <summary>Runs the action on the value and hands the same value back.</summary>
        public static T Also<T>(this T self, Action<T> action)
        {
            action(self);
            return self;
        }

        extension(GridLength)
        {
            /// <summary>A grid size as XAML writes it: "auto", "*", "2*" or a number of units.</summary>
            public static GridLength Parse(string value)
                => (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(value);
        }
    }
}
