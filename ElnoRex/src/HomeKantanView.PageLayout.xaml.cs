/*
 * Builds the home page's view tree in code. InitializeComponent first fills the page's
 * ResourceDictionary with a converter, label styles and templates. It then lays out a three-row
 * grid: an account summary bound to PosWalletVm, a scrolling area of position, featured-theme and
 * popular-theme carousels with a ranking list, and a login overlay spanning all rows. Templates
 * are lazy: each one's LoadTemplate delegate points at a small loader that calls back into the
 * page's builder methods whenever the template is instantiated.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppCommon.Views;
using AppCommon.Controls;
using ElnoRex.Views;
using ElnoRex.Converters;
using AppCommon;

namespace ElnoRex.Views
{
    public partial class HomeKantanView : PageViewBase, ICompositeView
    {
        /// <summary>
        /// The three carousels are stored by InitializeComponent at its very end, so each is null
        /// until it has run.
        /// </summary>
        InertiaCarouselLayout _posCellList;
        InertiaCarouselLayout _allTheme;
        InertiaCarouselLayout _popTheme;

        /// <summary>
        /// Resources are registered before any view reads them through GetStaticResource, so this
        /// order must hold.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("secTFlagConv", new SecTFlagConverter());

            var oshiraseBtnTmpl = new ControlTemplate();
            var oshiraseBtnLoader = new OshiraseBtnTmplLoader { root = this, parentValues = new object[] { oshiraseBtnTmpl, resources, this } };
            ((IDataTemplate)oshiraseBtnTmpl).LoadTemplate = oshiraseBtnLoader.LoadDataTemplate;
            resources.Add("OshiraseBtnTmpl", oshiraseBtnTmpl);

            var mottomiruBtnTmpl = new ControlTemplate();
            var mottomiruBtnLoader = new MottomiruBtnTmplLoader { root = this, parentValues = new object[] { mottomiruBtnTmpl, resources, this } };
            ((IDataTemplate)mottomiruBtnTmpl).LoadTemplate = mottomiruBtnLoader.LoadDataTemplate;
            resources.Add("mottomiruBtnTmpl", mottomiruBtnTmpl);

            var secTChangeBtnFace = new ControlTemplate();
            var secTChangeBtnFaceLoader = new SecTChangeBtnFaceLoader { root = this, parentValues = new object[] { secTChangeBtnFace, resources, this } };
            ((IDataTemplate)secTChangeBtnFace).LoadTemplate = secTChangeBtnFaceLoader.LoadDataTemplate;
            resources.Add("secTChangeBtnFace", secTChangeBtnFace);

            var totalTitleStyle = new Style(typeof(Label));
            totalTitleStyle.BasedOn = (Style)GetStaticResource("SLabel");
            totalTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColor2") });
            totalTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            totalTitleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            totalTitleStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 2, 0) });
            resources.Add("Total_Title", totalTitleStyle);

            var totalValueStyle = new Style(typeof(Label));
            totalValueStyle.BasedOn = (Style)GetStaticResource("LLabel");
            totalValueStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("NumFontName") });
            totalValueStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            totalValueStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            totalValueStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            var totalValueFontSize = new OnPlatform<double> { Android = 17d, WinPhone = 17d, iOS = 17d };
            totalValueStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = totalValueFontSize });
            resources.Add("Total_Value", totalValueStyle);

            var totalTemplate = new DataTemplate();
            var totalTemplateLoader = new TotalTemplateLoader { root = this, parentValues = new object[] { totalTemplate, resources, this } };
            ((IDataTemplate)totalTemplate).LoadTemplate = totalTemplateLoader.LoadDataTemplate;
            resources.Add("totalTemplate", totalTemplate);

            var upDownTemplate = new DataTemplate();
            var upDownTemplateLoader = new UpDownTemplateLoader { root = this, parentValues = new object[] { upDownTemplate, resources, this } };
            ((IDataTemplate)upDownTemplate).LoadTemplate = upDownTemplateLoader.LoadDataTemplate;
            resources.Add("UpDownTemplate", upDownTemplate);

            var templateSelector = new TotalValListTemplateSelector();
            templateSelector.DefaultTemplate = totalTemplate;
            templateSelector.UpDownColorTemplate = upDownTemplate;
            resources.Add("templateSelector", templateSelector);

            var rankingItem = new DataTemplate();
            var rankingItemLoader = new RankingItemLoader { root = this, parentValues = new object[] { rankingItem, resources, this } };
            ((IDataTemplate)rankingItem).LoadTemplate = rankingItemLoader.LoadDataTemplate;
            resources.Add("rankingItem", rankingItem);

            var themeTemplate = new ControlTemplate();
            var themeTemplateLoader = new ThemeTemplateLoader { root = this, parentValues = new object[] { themeTemplate, resources, this } };
            ((IDataTemplate)themeTemplate).LoadTemplate = themeTemplateLoader.LoadDataTemplate;
            resources.Add("theme_template", themeTemplate);

            var posTemplate = new ControlTemplate();
            var posTemplateLoader = new PosTemplateLoader { root = this, parentValues = new object[] { posTemplate, resources, this } };
            ((IDataTemplate)posTemplate).LoadTemplate = posTemplateLoader.LoadDataTemplate;
            resources.Add("pos_template", posTemplate);

            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var rootGrid = new Grid();
            rootGrid.RowSpacing = 4d;
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Account summary
            var accountGrid = new Grid();
            Grid.SetRow(accountGrid, 1);
            accountGrid.Margin = new Thickness(5d, 10d);
            accountGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("AccUserVisible"));
            accountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            accountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            accountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            accountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });

            var holdingGrid = new Grid();
            holdingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            holdingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var holdingLabel = new Label();
            holdingLabel.Style = (Style)GetStaticResource("SLabel");
            holdingLabel.Text = "保有";
            holdingLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            holdingGrid.Children.Add(holdingLabel);

            var posCountLabel = new Label();
            Grid.SetColumn(posCountLabel, 1);
            posCountLabel.Style = (Style)GetStaticResource("MLabel");
            posCountLabel.SetBinding(Label.TextProperty, new Binding("PosWalletVm.PosListCount"));
            posCountLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            holdingGrid.Children.Add(posCountLabel);

            var issueLabel = new Label();
            Grid.SetColumn(issueLabel, 2);
            issueLabel.Style = (Style)GetStaticResource("SLabel");
            issueLabel.Text = "銘柄";
            issueLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            holdingGrid.Children.Add(issueLabel);

            var informationButton = new RButton();
            Grid.SetRow(informationButton, 1);
            Grid.SetColumnSpan(informationButton, 3);
            informationButton.SetDynamicResource(RButton.BackColorProperty, "ContentBgColor");
            informationButton.SetBinding(RButton.CommandProperty, new Binding("ToInformationCmd"));
            informationButton.SetValue(RButton.CornerRadiusProperty, -1d);
            informationButton.FontSize = (double)GetStaticResource("MFont");
            informationButton.HeightRequest = 36d;
            informationButton.Template = oshiraseBtnTmpl;
            informationButton.SetValue(RButton.TextProperty, "お知らせ");
            informationButton.SetDynamicResource(RButton.TextColorProperty, "ContentMainColor");
            informationButton.VerticalOptions = LayoutOptions.Center;
            holdingGrid.Children.Add(informationButton);

            accountGrid.Children.Add(holdingGrid);

            var totalValList = new AppCommon.Views.ItemsView();
            Grid.SetColumn(totalValList, 1);
            totalValList.ItemTemplate = templateSelector;
            totalValList.SetBinding(ItemsViewBase.SourceProperty, new Binding("PosWalletVm.TotalValList"));
            totalValList.VerticalOptions = LayoutOptions.StartAndExpand;
            accountGrid.Children.Add(totalValList);

            var depositButton = new RButton();
            Grid.SetColumn(depositButton, 2);
            depositButton.SetDynamicResource(RButton.BackColorProperty, "AccentColor");
            depositButton.SetBinding(RButton.CommandProperty, new Binding("ToOnlineNyukinCmd"));
            depositButton.SetValue(RButton.CornerRadiusProperty, -1d);
            depositButton.HeightRequest = 70d;
            depositButton.HorizontalOptions = LayoutOptions.Center;
            depositButton.SetValue(RButton.TextProperty, "入金");
            depositButton.SetDynamicResource(RButton.TextColorProperty, "OrdRegBtnColor");
            depositButton.VerticalOptions = LayoutOptions.Center;
            depositButton.WidthRequest = 70d;
            accountGrid.Children.Add(depositButton);

            rootGrid.Children.Add(accountGrid);

            // Scrollable content
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 2);

            var contentGrid = new Grid();
            contentGrid.RowSpacing = 4d;
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Positions
            var posGrid = new Grid();
            posGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("PosCellListVisible"));
            posGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            posGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var posTitleLabel = new Label();
            posTitleLabel.Margin = new Thickness(10d);
            posTitleLabel.HorizontalOptions = LayoutOptions.Center;
            posTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            posTitleLabel.Style = (Style)GetStaticResource("MLabel");
            posTitleLabel.Text = "残高照会";
            posTitleLabel.TextColor = (Color)GetStaticResource("TextColor2");
            posGrid.Children.Add(posTitleLabel);

            var posMoreButton = new RButton();
            posMoreButton.Margin = new Thickness(10d, 0d);
            posMoreButton.SetBinding(RButton.CommandProperty, new Binding("ToPositionListCmd"));
            posMoreButton.FontSize = (double)GetStaticResource("SFont");
            posMoreButton.HorizontalOptions = LayoutOptions.End;
            posMoreButton.Template = mottomiruBtnTmpl;
            posMoreButton.SetValue(RButton.TextProperty, "もっとみる");
            posGrid.Children.Add(posMoreButton);

            var posCellList = new InertiaCarouselLayout();
            Grid.SetRow(posCellList, 1);
            posCellList.HeightRequest = 180d;
            posCellList.ItemTemplate = posTemplate;
            posCellList.SetBinding(InertiaCarouselLayout.ItemsSourceProperty, new Binding("PosCellListSub.Value"));
            posCellList.ViewWidth = 180d;
            posGrid.Children.Add(posCellList);

            contentGrid.Children.Add(posGrid);

            // Featured themes
            var allThemeGrid = new Grid();
            Grid.SetRow(allThemeGrid, 1);
            allThemeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            allThemeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var allThemeTitleLabel = new Label();
            allThemeTitleLabel.Margin = new Thickness(10d);
            allThemeTitleLabel.HorizontalOptions = LayoutOptions.Center;
            allThemeTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            allThemeTitleLabel.Style = (Style)GetStaticResource("MLabel");
            allThemeTitleLabel.Text = "注目テーマ";
            allThemeTitleLabel.TextColor = (Color)GetStaticResource("TextColor2");
            allThemeGrid.Children.Add(allThemeTitleLabel);

            var themeMoreButton = new RButton();
            themeMoreButton.Margin = new Thickness(10d, 0d);
            themeMoreButton.SetBinding(RButton.CommandProperty, new Binding("ToThemeSearchCmd"));
            themeMoreButton.FontSize = (double)GetStaticResource("SFont");
            themeMoreButton.HorizontalOptions = LayoutOptions.End;
            themeMoreButton.Template = mottomiruBtnTmpl;
            themeMoreButton.SetValue(RButton.TextProperty, "もっとみる");
            allThemeGrid.Children.Add(themeMoreButton);

            var allTheme = new InertiaCarouselLayout();
            Grid.SetRow(allTheme, 1);
            allTheme.HeightRequest = 180d;
            allTheme.ItemTemplate = themeTemplate;
            allTheme.SetBinding(InertiaCarouselLayout.ItemsSourceProperty, new Binding("AllThemeVm.ThemesSub.Value"));
            allTheme.ViewWidth = 180d;
            allThemeGrid.Children.Add(allTheme);

            var allThemeLoading = new LoadingDataView();
            Grid.SetRow(allThemeLoading, 1);
            allThemeLoading.SetBinding(BindableObject.BindingContextProperty, new Binding("AllThemeVm.LoadingVM"));
            allThemeGrid.Children.Add(allThemeLoading);

            contentGrid.Children.Add(allThemeGrid);

            // Popular themes
            var popThemeGrid = new Grid();
            Grid.SetRow(popThemeGrid, 2);
            popThemeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("PopThemeVisible"));
            popThemeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            popThemeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var popThemeTitleLabel = new Label();
            popThemeTitleLabel.Margin = new Thickness(10d);
            popThemeTitleLabel.HorizontalOptions = LayoutOptions.Center;
            popThemeTitleLabel.HorizontalTextAlignment = TextAlignment.Center;
            popThemeTitleLabel.Style = (Style)GetStaticResource("MLabel");
            popThemeTitleLabel.Text = "人気テーマ";
            popThemeTitleLabel.TextColor = (Color)GetStaticResource("TextColor2");
            popThemeGrid.Children.Add(popThemeTitleLabel);

            var popTheme = new InertiaCarouselLayout();
            Grid.SetRow(popTheme, 1);
            popTheme.HeightRequest = 180d;
            popTheme.ItemTemplate = themeTemplate;
            popTheme.SetBinding(InertiaCarouselLayout.ItemsSourceProperty, new Binding("PopThemeVm.ThemesSub.Value"));
            popTheme.ViewWidth = 180d;
            popThemeGrid.Children.Add(popTheme);

            var popThemeLoading = new LoadingDataView();
            Grid.SetRow(popThemeLoading, 1);
            popThemeLoading.SetBinding(BindableObject.BindingContextProperty, new Binding("PopThemeVm.LoadingVM"));
            popThemeGrid.Children.Add(popThemeLoading);

            contentGrid.Children.Add(popThemeGrid);

            // Ranking
            var rankingList = new AppCommon.Views.ItemsView();
            Grid.SetRow(rankingList, 3);
            rankingList.SetBinding(VisualElement.IsVisibleProperty, new Binding("RankingVisible"));
            rankingList.ItemTemplate = rankingItem;
            rankingList.SetBinding(ItemsViewBase.SourceProperty, new Binding("RankingVmContainers"));
            contentGrid.Children.Add(rankingList);

            scrollView.Content = contentGrid;
            rootGrid.Children.Add(scrollView);

            var needLoginView = new NeedLoginDelayView();
            Grid.SetRow(needLoginView, 0);
            Grid.SetRowSpan(needLoginView, 3);
            needLoginView.BackgroundColor = Color.Transparent;
            needLoginView.VerticalOptions = LayoutOptions.End;
            rootGrid.Children.Add(needLoginView);

            _posCellList = posCellList;
            _allTheme = allTheme;
            _popTheme = popTheme;

            Content = rootGrid;
        }

        /// <summary>
        /// Looks up the page's own resources first, then the application's, so a page-level key
        /// shadows an app-wide one. A key in neither throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        // The loaders of the page's templates: each builds one template's content with the page's
        // own builders (button faces in HomeKantanView.PillButtons.xaml.cs, total rows in HomeKantanView.TotalTemplate.xaml.cs and HomeKantanView.MarketTableUpDown.xaml.cs, cells in HomeKantanView.RankingTemplates.xaml.cs).
        private abstract class TemplateLoader
        {
            /// <summary>
            /// The page whose builder methods the loader calls back into.
            /// </summary>
            internal HomeKantanView root;
            /// <summary>
            /// InitializeComponent fills this with the template, the page's ResourceDictionary and
            /// the page, in that order.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Runs whenever the wired template is instantiated, and builds fresh content on every
            /// call instead of reusing a view.
            /// </summary>
            internal abstract object LoadDataTemplate();
        }

        private sealed class OshiraseBtnTmplLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.CreateOutlinedPillContent();
        }

        private sealed class MottomiruBtnTmplLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.CreateFilledPillContent();
        }

        private sealed class SecTChangeBtnFaceLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.CreateIconPillContent();
        }

        private sealed class TotalTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// Builds a DataTemplate and instantiates it at once, so the loader returns a view
            /// rather than a template.
            /// </summary>
            internal override object LoadDataTemplate() => root.CreateTotalItemTemplate().CreateContent();
        }

        private sealed class UpDownTemplateLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.CreateUpDownItemTemplate().CreateContent();
        }

        private sealed class RankingItemLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.LoadRankingTemplate();
        }

        private sealed class ThemeTemplateLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.LoadThemeTemplate();
        }

        private sealed class PosTemplateLoader : TemplateLoader
        {
            internal override object LoadDataTemplate() => root.LoadPositionCellTemplate();
        }
    }
}
