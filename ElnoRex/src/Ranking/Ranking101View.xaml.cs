/*
 * Builds a ranking list page entirely in code: it registers value converters, two data templates
 * whose loaders create row layouts through RankingRowTemplate, a template selector, and a
 * recycling ListView bound to ResultList inside a grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using AppCommon.Converters;

namespace ElnoRex.Views.Ranking
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Ranking101View : RankingViewBase
  {
    public Ranking101View()
    {
      // Resources and Content are set only here, so the view is empty without this call.
      InitializeComponent();
    }

    /// <summary>
    /// Builds resources, both templates and the list in code; the list binds ItemsSource to
    /// "ResultList" and always uses defTemplate.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new ResourceDictionary();
      Resources = resources;

      resources.Add("RankingConv", new RankingValueConverter());
      resources.Add("PMColorConv", new PlusMinusColorConverter());
      resources.Add("PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
      resources.Add("PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
      resources.Add("UpDownConv", new ElnoRex.Converters.ArrowUpDownConverter { KVKey = "Price" });
      resources.Add("PMColorConvd", new ElnoRex.Converters.PlusMinusColorConverter());

      var defTemplate = new DataTemplate();
      var defLoader = new RankingRowTemplate { parentValues = new object[] { defTemplate, resources, this }, root = this };
      ((IDataTemplate)defTemplate).LoadTemplate = defLoader.LoadDataTemplate;
      resources.Add("defTemplate", defTemplate);

      var upperTemplate = new DataTemplate();
      var upperLoader = new UpperTemplateLoader { parentValues = new object[] { upperTemplate, resources, this }, root = this };
      ((IDataTemplate)upperTemplate).LoadTemplate = upperLoader.LoadDataTemplate;
      resources.Add("upperTemplate", upperTemplate);

      var templateSelector = new RankingViewTemplateSelector
      {
        DefaultTemplate = defTemplate,
        UpperTemplate = upperTemplate
      };
      resources.Add("templateSelector", templateSelector);

      var list = new ListView(ListViewCachingStrategy.RecycleElement)
      {
        ItemTemplate = defTemplate,
        RowHeight = 65
      };
      list.SetBinding(ListView.ItemsSourceProperty, "ResultList");

      var grid = new Grid();
      grid.Children.Add(list);

      Content = grid;
    }

    // The upper rows (ranks 1 to 3) are built like the other rows.
    private sealed class UpperTemplateLoader
    {
      /// <summary>
      /// Handed unchanged to every row loader this class creates.
      /// </summary>
      internal object[] parentValues;
      internal Ranking101View root;
      /// <summary>
      /// Builds a fresh row loader on each call, sharing the same values and view.
      /// </summary>
      internal object LoadDataTemplate() => new RankingRowTemplate { parentValues = parentValues, root = root }.LoadDataTemplate();
    }

    private sealed partial class RankingRowTemplate
    {
      /// <summary>
      /// Holds the template, resource dictionary and view the template loader works with.
      /// </summary>
      internal object[] parentValues;
      internal Ranking101View root;
    }
  }
}
