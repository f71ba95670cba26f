/*
 * Pairs a settings section view's code-behind with a template selector that gives the shared base
 * selector this app's item views.
 */
using System.Reactive.Linq;
using Xamarin.Forms;


namespace ElnoRex.Views.Setting
{
    public partial class SectionView : ContentView
    {
      public SectionView ()
      {
        InitializeComponent ();
      }
    }


    class SettingItemTemplateSelector : AppCommon.Views.Setting.SettingItemTemplateSelector
    {
      /// <summary>
      /// The base constructor receives the templates by position, so this order must match its
      /// parameters.
      /// </summary>
      public SettingItemTemplateSelector( ) : base(
        new DataTemplate( typeof( AppCommon.Views.Setting.BoolItemView ) ),
        new DataTemplate( typeof( SelectItemView ) ),
        new DataTemplate( typeof( ViewItemView ) )
        )
      {
      }
    }
}
