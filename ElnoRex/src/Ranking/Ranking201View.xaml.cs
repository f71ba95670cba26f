/*
 * Builds the ranking page in code: converters and two row templates go into the page's resources,
 * and a recycling ListView bound to ResultList shows its rows with the default template, whose
 * loader calls back into this view to build each row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


using AppCommon.Converters;

using static MELSALIN.Common.Helper;

namespace ElnoRex.Views.Ranking {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking201View : RankingViewBase {
        public Ranking201View() {
            InitializeComponent();
        }

        /// <summary>
        /// Resources are registered before the templates because each template loader receives this
        /// dictionary; rows use the default template at a fixed height of 65.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("RankingConv", new RankingValueConverter());
            resources.Add("PMColorConv", new PlusMinusColorConverter());
            resources.Add("PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
            resources.Add("PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
            resources.Add("UpDownConv", new ElnoRex.Converters.ArrowUpDownConverter { KVKey = "Price" });
            resources.Add("PMColorConvd", new ElnoRex.Converters.PlusMinusColorConverter());

            var defaultTemplate = new DataTemplate();
            var defaultLoader = new DefaultTemplateLoader {
                parentValues = new object[] { defaultTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)defaultTemplate).LoadTemplate = defaultLoader.LoadDataTemplate;
            resources.Add("defTemplate", defaultTemplate);

            var upperTemplate = new DataTemplate();
            var upperLoader = new UpperTemplateLoader {
                parentValues = new object[] { upperTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)upperTemplate).LoadTemplate = upperLoader.LoadDataTemplate;
            resources.Add("upperTemplate", upperTemplate);

            var templateSelector = new RankingViewTemplateSelector {
                DefaultTemplate = defaultTemplate,
                UpperTemplate = upperTemplate
            };
            resources.Add("templateSelector", templateSelector);

            var listView = new ListView(ListViewCachingStrategy.RecycleElement) {
                ItemTemplate = defaultTemplate,
                RowHeight = 65
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "ResultList");

            var grid = new Grid();
            grid.Children.Add(listView);

            Content = grid;
        }

        private sealed partial class DefaultTemplateLoader {
            internal object[] parentValues;
            /// <summary>
            /// This must be set before the template creates content, since LoadDataTemplate calls
            /// CreateRowTemplate on it for every row.
            /// </summary>
            internal Ranking201View root;
            // The row of Ranking201View.RowTemplate.xaml.cs.
            internal object LoadDataTemplate() => root.CreateRowTemplate().CreateContent();
        }

        // The upper rows (ranks 1 to 3) are built like the other rows.
        private sealed class UpperTemplateLoader {
            internal object[] parentValues;
            internal Ranking201View root;
            internal object LoadDataTemplate() => root.CreateRowTemplate().CreateContent();
        }
    }
}
