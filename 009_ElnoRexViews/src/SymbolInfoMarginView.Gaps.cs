using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The layout of the symbol's margin tab (bound to a SymbolInfoMarginViewModel), which the part
    /// names but did not ship: the margin balances (信用残) and the securities-finance balances
    /// (日証金), each shown while the view model says it has them, one row a figure the view model
    /// requests (its SymbolDetailListAll _select list), and a note while it has neither.
    /// </summary>
    public partial class SymbolInfoMarginView
    {
        static readonly (string Title, string Key)[] MarginRows =
        {
            ("信用日付", "ShinyouHiduke"),
            ("売残", "GoukeiUriZan"), ("売残前週比", "GoukeiUriZanZenhi"),
            ("一般売残", "IppanUriZan"), ("一般売残前週比", "IppanUriZanZenhi"),
            ("制度売残", "SeidoUriZan"), ("制度売残前週比", "SeidoUriZanZenhi"),
            ("買残", "GoukeiKaiZan"), ("買残前週比", "GoukeiKaiZanZenhi"),
            ("一般買残", "IppanKaiZan"), ("一般買残前週比", "IppanKaiZanZenhi"),
            ("制度買残", "SeidoKaiZan"), ("制度買残前週比", "SeidoKaiZanZenhi"),
            ("信用倍率", "GoukeiShinyouBairitsu"), ("一般信用倍率", "IppanShinyouBairitsu"), ("制度信用倍率", "SeidoShinyouBairitsu"),
        };

        static readonly (string Title, string Key)[] NissyoukinRows =
        {
            ("日証金日付", "SyoukinHiduke"),
            ("貸株新規", "KashikabuShinki"), ("貸株返済", "KashikabuHensai"), ("貸株残", "KashikabuZan"), ("貸株残前日比", "KashikabuZanZenhi"),
            ("融資新規", "YuushiShinki"), ("融資返済", "YuushiHensai"), ("融資残", "YuushiZan"), ("融資残前日比", "YuushiZanZenhi"),
            ("差引新規", "SashihikiShinki"), ("差引返済", "SashihikiHensai"), ("差引残", "SashihikiZan"), ("差引残前日比", "SashihikiZanZenhi"),
            ("貸借倍率", "TaishakuBairitsu"), ("回転日数", "KaitenNissuu"), ("逆日歩", "GyakuHibu"), ("日歩日数", "HibuNissuu"),
        };

        private void InitializeComponent()
        {
            var stack = new StackLayout { Spacing = 0 };

            var nothing = new Label { Text = "データがありません", HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 20) };
            nothing.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            nothing.SetBinding(IsVisibleProperty, "NothingVisible");
            stack.Children.Add(nothing);

            stack.Children.Add(SymbolInfoRecordView.Section("信用残", "MarginVisible", MarginRows));
            stack.Children.Add(SymbolInfoRecordView.Section("日証金", "NissyoukinVisible", NissyoukinRows));

            Content = new ScrollView { Content = stack };
        }
    }
}
