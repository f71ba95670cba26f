/*
 * Defines a content view whose layout comes from build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
  [XamlCompilation (XamlCompilationOptions.Compile)]
  public partial class Order2wayBtnView : ContentView
  {
    public Order2wayBtnView()
    {
      // Builds the XAML-declared children; named elements are unset before this runs.
      InitializeComponent();
    }
  }
}
