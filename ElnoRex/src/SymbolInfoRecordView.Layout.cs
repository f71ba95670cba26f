using AppCommon.Converters;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The layout of the symbol's results tab (bound to a SymbolInfoRecordViewModel;
    /// its code names Views/SymbolInfoRecordView.xaml): the consolidated (CR_) and the
    /// non-consolidated (SR_) results, each shown while the view model says it has them, one row a
    /// figure the view model requests, and a note while it has neither.
    /// </summary>
    public partial class SymbolInfoRecordView
    {
        static readonly (string Title, string Key, string Format)[] ConsolidatedRows =
        {
            ("決算期", "CR_KessanKi", "yyyyMMdd@yyyy/MM"), ("売上高", "CR_Uriagedaka", "{0:N0}"), ("売上高伸び率", "CR_Uriagedaka_Nobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"),
            ("売上高連単倍率", "CR_Uriagedaka_RentanBairitsu", "{0:#,0.00}"), ("経常利益", "CR_KeijouRieki", "{0:N0}"), ("経常利益伸び率", "CR_Keijou_Nobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"),
            ("純利益", "CR_JunRieki", "{0:N0}"), ("純利益伸び率", "CR_JunRieki_Nobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"), ("純利益連単倍率", "CR_JunRieki_RentanBairitsu", "{0:#,0.00}"),
            ("1株利益", "CR_HitokabuRieki", "{0:#,0.00}"), ("1株純資産", "CR_HitokabuSisanJisseki", "{0:#,0.00}"), ("1株配当金", "CR_HitokabuHaitoukin", "{0:#,0.00}"),
        };

        static readonly (string Title, string Key, string Format)[] SingleRows =
        {
            ("決算期", "SR_KessanKi", "yyyyMMdd@yyyy/MM"), ("売上高", "SR_Uriagedaka", "{0:N0}"), ("売上高伸び率", "SR_Uriagedaka_Nobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"),
            ("経常利益", "SR_KeijouRieki", "{0:N0}"), ("経常利益伸び率", "SR_Keijou_Nobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"), ("純利益", "SR_JunRieki", "{0:N0}"),
            ("純利益伸び率", "SR_JunRiekiNobiritsu", "{0:+#,0.00;-#,0.00;0.00}%"), ("1株利益", "SR_HitokabuRieki", "{0:#,0.00}"), ("1株純資産", "SR_HitokabuSisanJisseki", "{0:#,0.00}"),
            ("1株配当金", "SR_HitokabuHaitoukin", "{0:#,0.00}"),
        };

        private void InitializeComponent()
        {
            var stack = new StackLayout { Spacing = 0 };

            var nothing = new Label { Text = "データがありません", HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 20) };
            nothing.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            nothing.SetBinding(IsVisibleProperty, "NothingVisible");
            stack.Children.Add(nothing);

            stack.Children.Add(Section("連結", "CR_Visible", ConsolidatedRows));
            stack.Children.Add(Section("単独", "SR_Visible", SingleRows));

            Content = new ScrollView { Content = stack };
        }

        static readonly IValueConverter DecConv = new StringToFormattedDecimalConverter(), DtConv = new StringToFormattedDateTimeConverter();

        /// <summary>A titled two-column section of figures, bound to kvPath.[key] (the reply's values) in the row's format (a date's
        /// "in@out", a number's "{0:...}", none for a time as sent), shown while visiblePath (if any) says so.</summary>
        internal static View Section(string title, string visiblePath, (string Title, string Key, string Format)[] rows, string kvPath = "ResultObj.KV")
        {
            var grid = new Grid { Padding = new Thickness(15, 5), RowSpacing = 4 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            if (visiblePath != null) grid.SetBinding(IsVisibleProperty, visiblePath);

            var header = new Label { Text = title, FontAttributes = FontAttributes.Bold };
            header.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            grid.Children.Add(header, 0, 2, 0, 1);

            for (int i = 0; i < rows.Length; i++)
            {
                var name = new Label { Text = rows[i].Title };
                name.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                var value = new Label { HorizontalTextAlignment = TextAlignment.End };
                value.SetDynamicResource(Label.TextColorProperty, "TextColor1");
                value.SetBinding(Label.TextProperty, new Binding(kvPath + ".[" + rows[i].Key + "]",
                    converter: rows[i].Format == null ? null : rows[i].Format.Contains("@") ? DtConv : DecConv, converterParameter: rows[i].Format));
                grid.Children.Add(name, 0, i + 1);
                grid.Children.Add(value, 1, i + 1);
            }
            return grid;
        }
    }
}
