/*
 * Code-behind for a compiled-XAML page whose constructor builds the declared layout, then sets the
 * page title through the base class's title value.
 */
using System.Reactive.Subjects;
using System.Reactive.Disposables;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    //銘柄検索　ランキング　とかのメニュー表示
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderSymbolSelectPageView : AppCommon.Views.PageViewBase
    {
        public OrderSymbolSelectPageView() : base()
        {
            InitializeComponent();

            // The title is assigned after InitializeComponent, once the XAML-declared elements
            // exist.
            _titleSub.Value = "注文銘柄選択";
        }
    }
}
