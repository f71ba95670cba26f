/*
 * Builds the ranking list in code. The constructor fills a resource dictionary with value
 * converters and two data templates, then places a ListView bound to ResultList inside a grid.
 * Each template gets its content through a small loader object that holds the template, the
 * dictionary and this view, so a row's controls are only created when the list asks the template
 * for a cell.
 */
using System.Reactive.Disposables;

using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using StyleKey = AppCommon.Styles.StyleResourceKeys.Base;

using AppCommon;
using AppCommon.Converters;

namespace ElnoRex.Views.Ranking
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Ranking601View : RankingViewBase
  {
    public Ranking601View()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Defines a private InitializeComponent, so the class must not also have a generated one. The
    /// template selector is registered, yet the list view always uses defTemplate.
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
      ((IDataTemplate)defTemplate).LoadTemplate = new DefaultTemplateLoader
      {
        parentValues = new object[] { defTemplate, resources, this },
        root = this,
      }.LoadDataTemplate;
      resources.Add("defTemplate", defTemplate);

      var upperTemplate = new DataTemplate();
      ((IDataTemplate)upperTemplate).LoadTemplate = new UpperTemplateLoader
      {
        parentValues = new object[] { upperTemplate, resources, this },
        root = this,
      }.LoadDataTemplate;
      resources.Add("upperTemplate", upperTemplate);

      resources.Add("templateSelector", new RankingViewTemplateSelector
      {
        DefaultTemplate = defTemplate,
        UpperTemplate = upperTemplate,
      });

      var listView = new ListView(ListViewCachingStrategy.RecycleElement)
      {
        ItemTemplate = defTemplate,
        RowHeight = 65,
      };
      listView.SetBinding(ListView.ItemsSourceProperty, "ResultList");

      var grid = new Grid();
      grid.Children.Add(listView);
      Content = grid;
    }

    private sealed partial class DefaultTemplateLoader
    {
      /// <summary>
      /// Holds the template, the resource dictionary and this view, in that order, and passes them
      /// on unchanged to the row builder.
      /// </summary>
      internal object[] parentValues;
      internal Ranking601View root;
      // The row of RankingRowTemplate (Ranking601View.RowTemplate.xaml.cs).
      internal object LoadDataTemplate() => new RankingRowTemplate { parentValues = parentValues, root = root }.LoadDataTemplate();
    }

    // The upper rows (ranks 1 to 3): the taller row of Ranking601View.UpperRow.xaml.cs.
    private sealed class UpperTemplateLoader
    {
      internal object[] parentValues;
      internal Ranking601View root;
      internal object LoadDataTemplate() => root.LoadDataTemplate();
    }

    private sealed partial class RankingRowTemplate
    {
      internal object[] parentValues;
      internal Ranking601View root;
    }
  }
}
