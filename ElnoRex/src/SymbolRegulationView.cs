/*
 * Builds the page's visual tree in code: it fills a page-level resource dictionary with
 * converters, a default label style, a title style and four data templates. It then binds four
 * lists to the binding-context properties ResultList, SameDayPaymentList, MarginRateForSymbolList
 * and PublishedDailyList, and stacks them in one scroll view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : SymbolRegulationViewBase
    {

        /// <summary>
        /// Resources is assigned first so that the style lookups below can read this page's
        /// entries.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("boolConv", new BoolStrToBoolConverter());
            resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
            resources.Add("Str2FmtDecConv", new StringToFormattedDecimalConverter());

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("MFont") });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            resources.Add(labelStyle);

            var titleStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindStaticResource("PriceInfoStyle_Label")
            };
            titleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("CMPL_Title", titleStyle);

            var reguTemplate = new DataTemplate(LoadReguTemplate);
            resources.Add("reguTemplate", reguTemplate);
            var sameDayPaymentTemplate = new DataTemplate(LoadSameDayPaymentTemplate);
            resources.Add("sameDayPaymentTemplate", sameDayPaymentTemplate);
            var marginRateTemplate = new DataTemplate(LoadMarginRateTemplate);
            resources.Add("marginRateTemplate", marginRateTemplate);
            var publishedDailyTemplate = new DataTemplate(LoadPublishedDailyTemplate);
            resources.Add("publishedDailyTemplate", publishedDailyTemplate);

            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var reguList = new RepeaterView();
            reguList.ItemTemplate = reguTemplate;
            reguList.SetBinding(RepeaterView.ItemsSourceProperty, "ResultList");

            var sameDayPaymentList = new AppCommon.Views.ItemsView();
            sameDayPaymentList.ItemTemplate = sameDayPaymentTemplate;
            sameDayPaymentList.SetBinding(ItemsViewBase.SourceProperty, "SameDayPaymentList");

            var marginRateList = new AppCommon.Views.ItemsView();
            marginRateList.ItemTemplate = marginRateTemplate;
            marginRateList.SetBinding(ItemsViewBase.SourceProperty, "MarginRateForSymbolList");

            var publishedDailyList = new AppCommon.Views.ItemsView();
            publishedDailyList.ItemTemplate = publishedDailyTemplate;
            publishedDailyList.SetBinding(ItemsViewBase.SourceProperty, "PublishedDailyList");

            var stack = new StackLayout();
            stack.Children.Add(reguList);
            stack.Children.Add(sameDayPaymentList);
            stack.Children.Add(marginRateList);
            stack.Children.Add(publishedDailyList);

            Content = new ScrollView { Content = stack };
        }

        // The four card templates: the regulation cell (SymbolRegulationView.RegulationCell.xaml.cs), the same-day cash
        // deposit card (SameDayPaymentCardTemplate, SymbolRegulationView.SameDayPaymentCard.xaml.cs), the margin-rate card (SymbolRegulationView.MarginRateCard.xaml.cs) and the published-daily card (SymbolRegulationView.PublishedDailyCard.xaml.cs).
        private object LoadReguTemplate() => CreateRegulationCell();

        /// <summary>
        /// The DataTemplate runs this factory each time it creates content, so every call builds a
        /// fresh template object that carries this page in parentValues.
        /// </summary>
        private object LoadSameDayPaymentTemplate() => new SameDayPaymentCardTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private object LoadPublishedDailyTemplate() => new RegulationItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

        private sealed partial class SameDayPaymentCardTemplate
        {
            /// <summary>
            /// Set only by the load methods above, to a one-element array holding the enclosing
            /// page.
            /// </summary>
            internal object[] parentValues;
        }

        private sealed partial class RegulationItemTemplate
        {
            internal object[] parentValues;
        }

        /// <summary>
        /// Looks in this page's resources first, then the application's; a key found in neither
        /// throws.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // Application.Current must already be set when InitializeComponent runs.
            return Application.Current.Resources[key];
        }
    }
}
