/*
 * Builds the ranking layout in code. Converters and two data templates go into a resource
 * dictionary first, then a ListView is placed in a grid, bound to ResultList, with recycled cells
 * and 65-unit rows. Both template loaders produce their rows by calling the view's own
 * LoadDataTemplate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Converters;
using AppCommon.Controls;
using ElnoRex.Converters;

namespace ElnoRex.Views.Ranking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking701View : RankingViewBase
	{
		public Ranking701View()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds all converters and templates before the list, so each row loader gets this
		/// dictionary and view as parents.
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

			var defTemplate = new DataTemplate();
			var defLoader = new DefaultTemplateLoader
			{
				parentValues = new object[] { defTemplate, resources, this },
				root = this
			};
			((IDataTemplate)defTemplate).LoadTemplate = defLoader.LoadDataTemplate;
			resources.Add("defTemplate", defTemplate);

			var upperTemplate = new DataTemplate();
			var upperLoader = new UpperTemplateLoader
			{
				parentValues = new object[] { upperTemplate, resources, this },
				root = this
			};
			((IDataTemplate)upperTemplate).LoadTemplate = upperLoader.LoadDataTemplate;
			resources.Add("upperTemplate", upperTemplate);

			var templateSelector = new RankingViewTemplateSelector
			{
				DefaultTemplate = defTemplate,
				UpperTemplate = upperTemplate
			};
			resources.Add("templateSelector", templateSelector);

			var listView = new ListView(ListViewCachingStrategy.RecycleElement);
			listView.ItemTemplate = defTemplate;
			listView.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));
			listView.RowHeight = 65;

			var grid = new Grid();
			grid.Children.Add(listView);

			Content = grid;
		}

		private sealed partial class DefaultTemplateLoader
		{
			internal object[] parentValues;
			internal Ranking701View root;
			// The row of Ranking701View.RowTemplate.xaml.cs.
			internal object LoadDataTemplate() => root.LoadDataTemplate();
		}

		// The upper rows (ranks 1 to 3) are built like the other rows.
		private sealed class UpperTemplateLoader
		{
			internal object[] parentValues;
			internal Ranking701View root;
			internal object LoadDataTemplate() => root.LoadDataTemplate();
		}
	}
}
