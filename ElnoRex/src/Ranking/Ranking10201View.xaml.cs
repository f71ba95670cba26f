/*
 * Builds the ranking page in code: converters and two row templates go into the page's resources,
 * and a recycling ListView bound to ResultList hosts the rows.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Converters;
using ElnoRex.Converters;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking10201View : RankingViewBase
    {

        /// <summary>
        /// Builds the page in code; recycled rows must take all display state from their bound
        /// item.
        /// </summary>
        // The rows of Ranking10201View.RowTemplate.xaml.cs; the upper rows (ranks 1 to 3) are built like the others.
        private object CreateDefaultCell() => LoadDataTemplate().CreateContent();

        private object CreateUpperCell() => LoadDataTemplate().CreateContent();

        /// <summary>
        /// The fixed 65-unit RowHeight matches the row template's 64-unit data row plus its 1-unit
        /// divider.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("RankingConv", new RankingValueConverter());
            resources.Add("PMColorConv", new AppCommon.Converters.PlusMinusColorConverter());
            resources.Add("PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
            resources.Add("PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
            resources.Add("UpDownConv", new ArrowUpDownConverter { KVKey = "Price" });
            resources.Add("PMColorConvd", new ElnoRex.Converters.PlusMinusColorConverter());

            var defTemplate = new DataTemplate(CreateDefaultCell);
            resources.Add("defTemplate", defTemplate);

            var upperTemplate = new DataTemplate(CreateUpperCell);
            resources.Add("upperTemplate", upperTemplate);

            var templateSelector = new RankingViewTemplateSelector
            {
                DefaultTemplate = defTemplate,
                UpperTemplate = upperTemplate
            };
            resources.Add("templateSelector", templateSelector);

            Resources = resources;

            var listView = new ListView(ListViewCachingStrategy.RecycleElement);
            listView.ItemTemplate = defTemplate;
            listView.SetBinding(ListView.ItemsSourceProperty, "ResultList");
            listView.RowHeight = 65;

            var grid = new Grid();
            grid.Children.Add(listView);

            Content = grid;
        }
    }

}
