/*
 * Contract for navigating to a target given as one string.
 */
using Xamarin.Forms.Internals;

namespace AppCommon
{
    public interface INavigatable
    {
        void NavigateTo(string prmS);
    }
}
