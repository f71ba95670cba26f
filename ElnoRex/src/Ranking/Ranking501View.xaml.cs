/*
 * Builds the ranking page in code: InitializeComponent fills a resource dictionary with value
 * converters, two row templates and a template selector, then puts a list view bound to ResultList
 * inside a grid as the page content. Each template runs one of the factory methods whenever a row
 * is created.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;

namespace ElnoRex.Views.Ranking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking501View : RankingViewBase
	{
        public Ranking501View ()
		{
			InitializeComponent ();
        }

		// The rows: that of Ranking501View.DefaultRow.xaml.cs, and for the upper rows (ranks 1 to 3) that of Ranking501View.UpperRow.xaml.cs.
		private object CreateDefaultTemplate () => new ViewCell { View = (View)LoadDataTemplate ().CreateContent () };

		private object CreateUpperTemplate ()
		{
			// DataTemplate is read only after CreateDataTemplate has set it, so this call must
			// come first.
			CreateDataTemplate ();
			return DataTemplate.CreateContent ();
		}

		// The template CreateDataTemplate (Ranking501View.UpperRow.xaml.cs) builds.
		private DataTemplate DataTemplate { get; set; }

		private void InitializeComponent ()
		{
			var resources = new ResourceDictionary ();
			// Resources is assigned before it is filled, so every entry added below lands in the
			// view's own resources.
			Resources = resources;

			resources.Add ("RankingConv", new AppCommon.Converters.RankingValueConverter ());
			resources.Add ("PMColorConv", new AppCommon.Converters.PlusMinusColorConverter ());
			resources.Add ("PriceConv", new AppCommon.Converters.PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
			resources.Add ("PriceConvSigned", new AppCommon.Converters.PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
			resources.Add ("UpDownConv", new ElnoRex.Converters.ArrowUpDownConverter { KVKey = "Price" });
			resources.Add ("PMColorConvd", new ElnoRex.Converters.PlusMinusColorConverter ());

			var defTemplate = new DataTemplate (CreateDefaultTemplate);
			resources.Add ("defTemplate", defTemplate);
			var upperTemplate = new DataTemplate (CreateUpperTemplate);
			resources.Add ("upperTemplate", upperTemplate);

			resources.Add ("templateSelector", new RankingViewTemplateSelector
			{
				DefaultTemplate = defTemplate,
				UpperTemplate = upperTemplate
			});

			// RecycleElement reuses row cells while scrolling, so a reused row is rebound to a new
			// item.
			var listView = new ListView (ListViewCachingStrategy.RecycleElement)
			{
				ItemTemplate = defTemplate,
				RowHeight = 65
			};
			// The path is resolved against the view's binding context, which the list view
			// inherits.
			listView.SetBinding (ListView.ItemsSourceProperty, "ResultList");

			var grid = new Grid ();
			grid.Children.Add (listView);
			Content = grid;
		}
    }
}
