using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views.Ranking
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Ranking802View : RankingViewBase
  {
    public Ranking802View()
    {
      InitializeComponent ();
    }

    /// <summary>
    /// Resources are registered before the templates so template loaders receive the populated
    /// dictionary through parentValues.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ResourceDictionary();
      Resources = resources;

      resources.Add("RankingConv", new AppCommon.Converters.RankingValueConverter());
      resources.Add("PMColorConv", new AppCommon.Converters.PlusMinusColorConverter());
      resources.Add("PriceConv", new AppCommon.Converters.PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
      resources.Add("PriceConvSigned", new AppCommon.Converters.PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
      resources.Add("UpDownConv", new ElnoRex.Converters.ArrowUpDownConverter { KVKey = "Price" });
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
      listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ResultList"));
      listView.RowHeight = 65;

      var grid = new Grid();
      grid.Children.Add(listView);

      Content = grid;
    }

    private sealed partial class DefaultTemplateLoader
    {
      /// <summary>
      /// Holds the template, resource dictionary and view, passed when the default row template
      /// loads.
      /// </summary>
      internal object[] parentValues;
      internal Ranking802View root;
    }
  }
}
