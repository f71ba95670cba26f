/*
 * Code-behind for the symbol list edit sheet: both constructors build the XAML-declared layout,
 * and one also forwards a title to the shared base view.
 */
using ElnoRex.Converters;
using AppCommon.Views;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
  /// <summary>
  /// 銘柄リスト編集シート.
  /// </summary>
  public partial class SymbolListSheetEditPageView : AppCommon.Views.SymbolListSheetEditPageViewBase
  {
    public SymbolListSheetEditPageView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The base constructor receives the title before InitializeComponent runs.
    /// </summary>
    public SymbolListSheetEditPageView(string title) : base(title)
    {
      InitializeComponent();
    }
  }
}
