using System;
using Xamarin.Forms;
using AppCommon.Views;

namespace ElnoRex.Views
{
    /// <summary>
    /// The navigation bar's reload button: the "更新" text
    /// and refresh icon the other pages give their reload buttons; the caller sets the command.
    /// </summary>
    public class ReloadNavigateButton : NavigateBarButton
    {
        public ReloadNavigateButton()
        {
            Text = "更新";
            Icon = new FileImageSource { File = "refresh.png" };
        }
    }

    public static class ViewObjectExtensions
    {
        /// <summary>Runs f on x and returns x, to set up an object inside an expression.</summary>
        public static T Do<T>(this T x, Action<T> f)
        {
            f(x);
            return x;
        }
    }
}
