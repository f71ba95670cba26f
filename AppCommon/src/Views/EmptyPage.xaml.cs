//内　容: <ContentPage>.xaml のコードビハインド

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views {

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class EmptyPage : ContentPage {

    /// <summary>
    /// Builds the page from its compiled XAML. The page has nothing but its background colour.
    /// </summary>
    public EmptyPage() {
      InitializeComponent();
    }
  }

}        // namespace AppCommon.Views
