using Xamarin.Forms;

namespace ElnoRex.Views
{
}
