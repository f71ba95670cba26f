/*
 * Code-behind for a ContentView whose layout is defined in XAML and compiled at build time.
 */
namespace ElnoRex.Views {
  [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class HamburgerMenuItemBadgeView : global::Xamarin.Forms.ContentView {
    public HamburgerMenuItemBadgeView() {
      // Builds the elements declared in XAML.
      this.InitializeComponent();
    }
  }
}
