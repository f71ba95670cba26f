/*
 * Builds the account profit-and-loss page in code. An info section is bound to PLInfo, and two
 * yearly sections use the T0 and T1 binding prefixes; each yearly section has capital-gain,
 * dividend and total lists that share one row template. Everything sits in a scroll view behind a
 * login cover.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;
using ElnoRex;

namespace ElnoRex.Views
{
    public partial class AccountPLPageView : AppCommon.Views.AccountPLPageViewBase
    {

        /// <summary>
        /// Reads the application-wide dictionary, so "MLabel" and "NumFontName" must exist there or
        /// construction fails.
        /// </summary>
        private static object GetStaticResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds the page in code; Resources must be assigned before the sections are built,
        /// because styles read through GetStaticResource and DynamicResource.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("Str2FmtDecConv", new StringToFormattedDecimalConverter());
            resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
            resources.Add("SideColorConv", new SideColorConverter());
            resources.Add("CodeConv", new CodeConverter());

            var numberLabelStyle = new Style(typeof(Label)) { BasedOn = (Style)GetStaticResource("MLabel") };
            numberLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("NumFontName") });
            numberLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            numberLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
            resources.Add(numberLabelStyle);

            var adjustLabelStyle = new Style(typeof(AdjustLabel)) { BasedOn = (Style)GetStaticResource("MLabel") };
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("NumFontName") });
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            adjustLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
            resources.Add(adjustLabelStyle);

            var titleLabelStyle = new Style(typeof(Label)) { BasedOn = (Style)GetStaticResource("MLabel") };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            titleLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
            resources.Add("Title_Label", titleLabelStyle);

            var headerGridStyle = new Style(typeof(Grid));
            headerGridStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            headerGridStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("HeaderBgColor") });
            resources.Add("BGrid", headerGridStyle);

            var rowTemplate = new DataTemplate(CreateItemTemplateContent);
            resources.Add("rowTemplate", rowTemplate);

            SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
            Resources = resources;

            StackLayout CreateSection()
            {
                var section = new StackLayout { Padding = new Thickness(15, 10), Spacing = 0 };
                section.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
                return section;
            }

            Grid CreateTitleGrid(Thickness margin)
            {
                return new Grid
                {
                    Margin = margin,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = headerGridStyle
                };
            }

            Grid CreateSubHeader(string text)
            {
                var grid = new Grid();
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
                grid.Children.Add(new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = titleLabelStyle,
                    Text = text,
                    VerticalOptions = LayoutOptions.Center
                });
                return grid;
            }

            SeparaterView CreateSeparator()
            {
                var separator = new SeparaterView();
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                separator.HeightRequest = 1;
                return separator;
            }

            AppCommon.Views.ItemsView CreateItemsView(string path)
            {
                var itemsView = new AppCommon.Views.ItemsView();
                itemsView.ItemTemplate = rowTemplate;
                itemsView.SetBinding(ItemsViewBase.SourceProperty, path);
                return itemsView;
            }

            StackLayout CreateYearSection(string prefix)
            {
                var section = CreateSection();
                var header = CreateTitleGrid(new Thickness(0, 0, 0, 4));
                var yearLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = titleLabelStyle,
                    VerticalOptions = LayoutOptions.Center
                };
                yearLabel.SetBinding(Label.TextProperty, new Binding(prefix + "Sub.Value", stringFormat: "{0}年の特定口座でのお取引"));
                header.Children.Add(yearLabel);
                section.Children.Add(header);

                section.Children.Add(CreateSubHeader("譲渡損益の情報"));
                section.Children.Add(CreateSeparator());
                section.Children.Add(CreateItemsView(prefix + "CapGain"));

                section.Children.Add(CreateSubHeader("上場株式配当の情報"));
                section.Children.Add(CreateSeparator());
                section.Children.Add(CreateItemsView(prefix + "Div"));

                section.Children.Add(CreateSubHeader("損益通算の情報"));
                section.Children.Add(CreateSeparator());
                section.Children.Add(CreateItemsView(prefix + "Total"));
                return section;
            }

            var infoSection = CreateSection();
            var infoHeader = CreateTitleGrid(new Thickness(0, 0, 0, 3));
            var infoTitle = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = titleLabelStyle,
                Text = "特定口座損益情報",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(infoTitle, 0);
            infoHeader.Children.Add(infoTitle);
            var baseDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "前営業日時点",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(baseDateLabel, 1);
            infoHeader.Children.Add(baseDateLabel);
            infoSection.Children.Add(infoHeader);
            infoSection.Children.Add(CreateSeparator());
            infoSection.Children.Add(CreateItemsView("PLInfo"));

            var body = new StackLayout
            {
                Margin = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Spacing = 2,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            body.Children.Add(infoSection);
            body.Children.Add(CreateYearSection("T0"));
            body.Children.Add(CreateYearSection("T1"));

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = body
            };

            var container = new NeedLoginContView
            {
                MainContent = scrollView,
                Cover = new ElnoRex.Controls.NeedLoginView()
            };
            Content = container;
        }
    }
}
