/*
 * Builds the view in code: it registers converters, two row templates whose loaders both call
 * CreateRankingRowCell on this view, and a selector holding both. A recycling ListView bound to
 * ResultList shows the rows through the default template at 65 units each.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking301View : RankingViewBase
	{
		/// <summary>
		/// Construction only builds the resources and the list; all rows use the default row
		/// template.
		/// </summary>
		public Ranking301View() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each template takes its loader's method before root is set, which works because rows are
		/// built only later, once root is assigned.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;

			resources.Add("RankingConv", new AppCommon.Converters.RankingValueConverter());
			resources.Add("PMColorConv", new AppCommon.Converters.PlusMinusColorConverter());
			resources.Add("PriceConv", new AppCommon.Converters.PriceWithNumOfDecConverter
			{
				KVKey = "NumberOfDecimals",
				Signed = false
			});
			resources.Add("PriceConvSigned", new AppCommon.Converters.PriceWithNumOfDecConverter
			{
				KVKey = "NumberOfDecimals",
				Signed = true
			});
			resources.Add("UpDownConv", new ElnoRex.Converters.ArrowUpDownConverter
			{
				KVKey = "Price"
			});
			resources.Add("PMColorConvd", new ElnoRex.Converters.PlusMinusColorConverter());

			var defaultLoader = new DefaultTemplateLoader();
			var defTemplate = new DataTemplate(defaultLoader.LoadDataTemplate);
			defaultLoader.parentValues = new object[] { defTemplate, resources, this };
			defaultLoader.root = this;
			resources.Add("defTemplate", defTemplate);

			var upperLoader = new UpperTemplateLoader();
			var upperTemplate = new DataTemplate(upperLoader.LoadDataTemplate);
			upperLoader.parentValues = new object[] { upperTemplate, resources, this };
			upperLoader.root = this;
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
			/// Holds the template, resource dictionary and owning view, set right after the loader
			/// is created.
			/// </summary>
			internal object[] parentValues;
			internal Ranking301View root;

			public DefaultTemplateLoader()
			{
			}

			// The row of Ranking301View.RowTemplate.xaml.cs.
			internal object LoadDataTemplate() => root.CreateRankingRowCell();
		}

		// The upper rows (ranks 1 to 3) are built like the other rows.
		private sealed class UpperTemplateLoader
		{
			internal object[] parentValues;
			internal Ranking301View root;
			internal object LoadDataTemplate() => root.CreateRankingRowCell();
		}
	}
}
