/*
 * Gives each list row its own new HamburgerMenuItemView as the cell content.
 */
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public class HamburgerMenuItemCell : ViewCell
    {
        public HamburgerMenuItemCell()
        {
            View = new HamburgerMenuItemView();
        }
    }
}
