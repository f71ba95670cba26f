/*
 * Registers converters in a local resource dictionary, wires a default and an upper template to
 * loaders that build rows on this view, and keeps both in a selector. The recycling ListView binds
 * ItemsSource to ResultList and shows 65-unit rows with the default template.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Converters;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking401View : RankingViewBase
    {
        public Ranking401View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Converters are registered first because each row template's loader receives this
        /// resource dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("RankingConv", new RankingValueConverter());
            resources.Add("PMColorConv", new AppCommon.Converters.PlusMinusColorConverter());
            resources.Add("PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
            resources.Add("PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
            resources.Add("UpDownConv", new global::ElnoRex.Converters.ArrowUpDownConverter { KVKey = "Price" });
            resources.Add("PMColorConvd", new global::ElnoRex.Converters.PlusMinusColorConverter());

            var defTemplate = new DataTemplate();
            var defLoader = new DefaultTemplateLoader
            {
                parentValues = new object[] { defTemplate, resources, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)defTemplate).LoadTemplate = defLoader.LoadDataTemplate;
            resources.Add("defTemplate", defTemplate);

            var upperTemplate = new DataTemplate();
            var upperLoader = new UpperTemplateLoader
            {
                parentValues = new object[] { upperTemplate, resources, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)upperTemplate).LoadTemplate = upperLoader.LoadDataTemplate;
            resources.Add("upperTemplate", upperTemplate);

            var templateSelector = new RankingViewTemplateSelector
            {
                DefaultTemplate = defTemplate,
                UpperTemplate = upperTemplate
            };
            resources.Add("templateSelector", templateSelector);

            var listView = new ListView(ListViewCachingStrategy.RecycleElement);
            listView.ItemTemplate = defTemplate;
            listView.SetBinding(ListView.ItemsSourceProperty, "ResultList");
            listView.RowHeight = 65;

            var grid = new Grid();
            grid.Children.Add(listView);

            Content = grid;
        }

        private sealed partial class DefaultTemplateLoader
        {
            /// <summary>
            /// Order: template, resource dictionary, owning view.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Must be set before the first row is built, since LoadDataTemplate calls through it.
            /// </summary>
            internal Ranking401View root;
            // The row of Ranking401View.DefaultRow.xaml.cs.
            internal object LoadDataTemplate() => root.CreateRankingCell();
        }

        // The upper rows (ranks 1 to 3): the taller row with a chart of Ranking401View.UpperRow.xaml.cs.
        private sealed partial class UpperTemplateLoader
        {
            internal object[] parentValues;
            internal Ranking401View root;
        }
    }
}
