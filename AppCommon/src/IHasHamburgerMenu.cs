/*
 * Contract for a view with a hamburger menu that can be shown, closed, and copied from another
 * view.
 */
using System.Reactive.Linq;
using Xamarin.Forms;

namespace AppCommon
{
    public interface IHasHamburgerMenu
    {

        bool UseHMenu { get; }

        void ShowHMenu(bool animate = true);

        void CloseHMenu(bool animate = true);

        void CloneHMenuContent(View otherMenu);

        View HMenuContent { get; }
    }

}
