using AppCommon.Views;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    // SimpleSymbolDetailView has its code-behind (the chart binding, the news tap, the
    // theme restyling of the named elements) and its builders (LoadDataTemplate for a news row,
    // CreateBenefitDetailContent for a shareholder benefit) but no markup; the view is built
    // here in code. It shows one symbol of a
    // FS.SimpleSymbolDetailVM: its name and code with the symbol-list toggle, then in _contentView
    // the chart, the stock analysis with its two comparisons, the news, the company info and (domestic
    // stocks only) the shareholder benefits, and the buttons for the visual closing page and the order.
    public partial class SimpleSymbolDetailView
    {
        ChartView2 _chartView;
        StackLayout _contentView;
        Label _cell1, _cell1_1, _cell1_2, _cell1_3, _cell2, _cell3;
        Label _lblTag1, _lblTag2, _lblTag3, _lblTag4, _lblTag5, _lblTag6, _lblTag7, _lblTag8;

        void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            // the news row (LoadDataTemplate) formats its update time with this
            resources.Add("Str2FmtDtConv", new AppCommon.Converters.StringToFormattedDateTimeConverter());
            // the header's stars (StarsSub: a count) as the settlement list draws its Star, filled and empty of five
            resources.Add("RelateDegreeConv", new AppCommon.Converters.RelateDegreeConverter
            {
                Color1 = (Color)FindStaticResource("AccentColor"), Color2 = Color.Gray,
                FontFamily = (string)FindStaticResource("JpFontName"), FontSize = 24d, MaxCount = 5,
            });
            Resources = resources;
            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            // header: the symbol's name and code, its analysis stars, the symbol-list toggle and the close button
            var header = new Grid { Padding = new Thickness(10, 5) };
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var names = new StackLayout { Spacing = 0 };
            names.Children.Add(BoundLabel("KVOwner.KV.[Name]", "LLabel"));
            var codeLine = new StackLayout { Orientation = StackOrientation.Horizontal };
            codeLine.Children.Add(BoundLabel("KVOwner.KV.[SymbolCode]", "SLabel"));
            var stars = new Label { VerticalTextAlignment = TextAlignment.Center };
            stars.SetBinding(Label.FormattedTextProperty, new Binding("StarsSub.Value", converter: (IValueConverter)resources["RelateDegreeConv"]));
            codeLine.Children.Add(stars);
            names.Children.Add(codeLine);
            header.Children.Add(names, 0, 0);
            var toggle = new ElnoRex.Controls.SymbolListToggleButton { VerticalOptions = LayoutOptions.Center };
            toggle.SetBinding(BindingContextProperty, "SymbolListToggleBtnVM");
            header.Children.Add(toggle, 1, 0);
            var close = new Button { Text = "閉じる", VerticalOptions = LayoutOptions.Center };
            close.SetBinding(Button.CommandProperty, "CloseCmd");
            header.Children.Add(close, 2, 0);

            _contentView = new StackLayout { Spacing = 0, Padding = new Thickness(10, 0) };

            _lblTag1 = Tag("チャート");
            _chartView = new ChartView2 { HeightRequest = 200 };
            _cell1 = Separator();
            Add(_lblTag1, _chartView, _cell1);

            _lblTag2 = Tag("株価診断");
            _cell1_1 = Separator();
            Add(_lblTag2, Analysis("StockAKVOwner"), _cell1_1);

            _lblTag3 = Tag("比較銘柄");
            _cell1_2 = Separator();
            Add(_lblTag3, Analysis("Hikaku1KVOwner"), Analysis("Hikaku2KVOwner"), _cell1_2);

            _lblTag4 = Tag("ニュース");
            var news = new ListView { RowHeight = 50, HeightRequest = 150, SeparatorVisibility = SeparatorVisibility.None };
            news.ItemTemplate = new DataTemplate(LoadDataTemplate);
            news.SetBinding(ListView.ItemsSourceProperty, "NewsList");
            news.ItemSelected += NewsItemSelected;
            _cell1_3 = Separator();
            Add(_lblTag4, news, _cell1_3);

            _lblTag5 = Tag("企業概要");
            var description = BoundLabel("CompanyInfoKV.KV.[Description]", "MLabel");
            description.LineBreakMode = LineBreakMode.WordWrap;
            _cell2 = Separator();
            Add(_lblTag5, description, _cell2);

            _lblTag6 = Tag("配当利回り");
            _lblTag7 = Tag("取引可能額");
            _cell3 = Separator();
            Add(_lblTag6, BoundLabel("CompanyInfoKV.KV.[HaitouRimawari]", "MLabel", "{0:#,0.##}%"),
                _lblTag7, BoundLabel("CompanyInfoKV.KV.[EzTradableValue]", "MLabel", "{0:#,0.##}"), _cell3);

            // the benefits show for domestic stocks only (SpBenefitVisibleSub), one CreateBenefitDetailContent each
            _lblTag8 = Tag("株主優待");
            var benefits = new AppCommon.Views.ItemsView { ItemTemplate = new DataTemplate(CreateBenefitDetailContent) };
            benefits.SetBinding(ItemsViewBase.SourceProperty, "SpBenefitItems");
            var benefitSection = new StackLayout { Spacing = 0 };
            benefitSection.Children.Add(_lblTag8);
            benefitSection.Children.Add(benefits);
            benefitSection.SetBinding(IsVisibleProperty, "SpBenefitVisibleSub.Value");
            _contentView.Children.Add(benefitSection);

            var buttons = new Grid { Padding = new Thickness(10, 5) };
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var visualClosing = new Button { Text = "ビジュアル決算" };
            visualClosing.SetBinding(Button.CommandProperty, "ToVisualClosingCmd");
            buttons.Children.Add(visualClosing, 0, 0);
            var order = new Button { Text = "買注文" };
            order.SetBinding(Button.CommandProperty, "ShowOrdVMCmd");
            order.SetDynamicResource(BackgroundColorProperty, "OrdBuyAccentColor");
            buttons.Children.Add(order, 1, 0);

            var root = new Grid { RowSpacing = 0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.Children.Add(header, 0, 0);
            root.Children.Add(new ScrollView { Content = _contentView }, 0, 1);
            root.Children.Add(buttons, 0, 2);
            Content = root;
        }

        void Add(params View[] views)
        {
            foreach (var v in views)
                _contentView.Children.Add(v);
        }

        static Label Tag(string text)
        {
            return new Label { Text = text, Margin = new Thickness(0, 8, 0, 4), FontAttributes = FontAttributes.Bold };
        }

        static Label Separator()
        {
            return new Label { HeightRequest = 1 };
        }

        /// <summary>A label of path in style; with format, the value goes through Str2FmtDecConv (as the lists show it).</summary>
        Label BoundLabel(string path, string style, string format = null)
        {
            var label = new Label { Style = (Style)FindStaticResource(style) };
            label.SetBinding(Label.TextProperty, new Binding(path, converter: format == null ? null : (IValueConverter)FindStaticResource("Str2FmtDecConv"), converterParameter: format));
            label.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            return label;
        }

        /// <summary>One stock analysis (ratings and target prices) of a KVOwner of the view model.</summary>
        static View Analysis(string path)
        {
            var view = new StockPriceAnalysisCompView();
            view.SetBinding(BindingContextProperty, path);
            return view;
        }
    }
}
