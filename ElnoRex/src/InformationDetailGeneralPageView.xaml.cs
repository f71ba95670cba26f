/*
 * Code-behind for a page whose layout is declared in XAML and compiled at build time; the
 * constructor builds that layout.
 */
namespace ElnoRex.Views
{
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;
  using AppCommon.Converters;
  using AppCommon.Views;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  /// <summary>
  /// 全体お知らせ詳細画面
  /// </summary>
  public partial class InformationDetailGeneralPageView : InformationDetailGeneralPageViewBase
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public InformationDetailGeneralPageView()
    {
      // Creates the XAML-declared elements, so any code added here that uses them must follow this
      // call.
      InitializeComponent();
    }
  }
}
