/*
 * Builds a scrolling stack: the no-data note, then two sections. Each section is made by
 * SymbolInfoRecordView.Section from a title, the name of a visibility property and a row table.
 */
using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The layout of the symbol's margin tab (bound to a SymbolInfoMarginViewModel):
    /// the margin balances (信用残) and the securities-finance balances
    /// (日証金), each shown while the view model says it has them, one row a figure the view model
    /// requests (its SymbolDetailListAll _select list), and a note while it has neither.
    /// </summary>
    public partial class SymbolInfoMarginView
    {
        /// <summary>
        /// Each entry is a display title, the view-model key and a format string. In the signed 前週比
        /// pattern, .NET formatting shows 1234.5 as +1,234.5, -0.25 as -0.25 and 0 as 0.
        /// </summary>
        static readonly (string Title, string Key, string Format)[] MarginRows =
        {
            ("信用日付", "ShinyouHiduke", "yyyyMMdd@yyyy/MM/dd"),
            ("売残", "GoukeiUriZan", "{0:N0}"), ("売残前週比", "GoukeiUriZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("一般売残", "IppanUriZan", "{0:N0}"), ("一般売残前週比", "IppanUriZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("制度売残", "SeidoUriZan", "{0:N0}"), ("制度売残前週比", "SeidoUriZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("買残", "GoukeiKaiZan", "{0:N0}"), ("買残前週比", "GoukeiKaiZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("一般買残", "IppanKaiZan", "{0:N0}"), ("一般買残前週比", "IppanKaiZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("制度買残", "SeidoKaiZan", "{0:N0}"), ("制度買残前週比", "SeidoKaiZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("信用倍率", "GoukeiShinyouBairitsu", "{0:#,0.00}"), ("一般信用倍率", "IppanShinyouBairitsu", "{0:#,0.00}"), ("制度信用倍率", "SeidoShinyouBairitsu", "{0:#,0.00}"),
        };

        /// <summary>
        /// Has the same shape as MarginRows. The 前日比 rows reuse the signed pattern, and the ratio
        /// rows use {0:#,0.00}, so 2.5 reads 2.50.
        /// </summary>
        static readonly (string Title, string Key, string Format)[] NissyoukinRows =
        {
            ("日証金日付", "SyoukinHiduke", "yyyyMMdd@yyyy/MM/dd"),
            ("貸株新規", "KashikabuShinki", "{0:N0}"), ("貸株返済", "KashikabuHensai", "{0:N0}"), ("貸株残", "KashikabuZan", "{0:N0}"), ("貸株残前日比", "KashikabuZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("融資新規", "YuushiShinki", "{0:N0}"), ("融資返済", "YuushiHensai", "{0:N0}"), ("融資残", "YuushiZan", "{0:N0}"), ("融資残前日比", "YuushiZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("差引新規", "SashihikiShinki", "{0:N0}"), ("差引返済", "SashihikiHensai", "{0:N0}"), ("差引残", "SashihikiZan", "{0:N0}"), ("差引残前日比", "SashihikiZanZenhi", "{0:+#,0.##;-#,0.##;0.##}"),
            ("貸借倍率", "TaishakuBairitsu", "{0:#,0.00}"), ("回転日数", "KaitenNissuu", "{0:#,0.##}"), ("逆日歩", "GyakuHibu", "{0:#,0.00}"), ("日歩日数", "HibuNissuu", "{0:N0}"),
        };

        /// <summary>
        /// The note is added first so it sits at the top. Its visibility and each section's
        /// visibility come from separate view-model flags, so nothing in this method keeps them
        /// mutually exclusive.
        /// </summary>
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
