/*
 * Code-behind for a content view whose XAML layout is compiled at build time and loaded on
 * construction.
 */
namespace ElnoRex.Views
{
    using AppCommon.Controls;
    using AppCommon.Effects;
    using AppCommon.Views;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPasswordTradeView : ContentView
    {
        public SetPasswordTradeView()
        {
            // Builds the child elements declared in the XAML; without this call the view renders
            // empty.
            this.InitializeComponent();
        }
    }
}
