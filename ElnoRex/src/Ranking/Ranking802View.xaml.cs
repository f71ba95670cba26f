/*
 * Builds the ranking view in code. Converters and two row templates go into one resource
 * dictionary, which becomes the view's Resources. A recycling ListView bound to ResultList then
 * shows every item with the default template, at 65 units per row. Each template loader receives
 * parentValues (template, dictionary, view) and the view as root, and its Find searches those
 * before the application resources. The selector holds both templates, and taps on any row go to
 * the view's TapGestureRecognizer_Tapped handler.
 */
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
      /// <summary>
      /// This must be set before LoadDataTemplate runs, because each built row subscribes its tap
      /// to this view's handler; a null root throws at that subscription.
      /// </summary>
      internal Ranking802View root;

      // The row that Ranking802View.xaml describes: rank, a vertical line, symbol, current price,
      // then the ranked value and its unit in the plus/minus colour, over a 1-unit line.
      internal object LoadDataTemplate()
      {
        var grid = new Grid { Margin = 0, Padding = 0, RowSpacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };
        // The 64-unit data row plus the 1-unit separator row gives the ListView's fixed RowHeight
        // of 65.
        grid.RowDefinitions.Add(new RowDefinition { Height = 64 });
        grid.RowDefinitions.Add(new RowDefinition { Height = 1 });
        var tap = new TapGestureRecognizer();
        tap.Tapped += root.TapGestureRecognizer_Tapped;
        grid.GestureRecognizers.Add(tap);

        var row = new Grid { Style = (Style)Find("Ranking_DataRowGrid") };
        var rankColumn = new ColumnDefinition();
        // Binding "." with the looked-up resource as source makes the column width that resource
        // value itself.
        rankColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: Find("RankingNumberWidth")));
        row.ColumnDefinitions.Add(rankColumn);
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = 1 });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var rank = new Label { FontFamily = (string)Find("NumFontName"), HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, Style = (Style)Find("LLabel"), VerticalTextAlignment = TextAlignment.Center };
        rank.SetBinding(Label.TextProperty, "KV.[Rank]");
        rank.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
        row.Children.Add(rank, 0, 0);
        var vline = new AppCommon.Controls.SeparaterView { Direction = AppCommon.Controls.SeparaterView.LineDirection.Vertical, Margin = new Thickness(0, 4), VerticalOptions = LayoutOptions.Fill };
        vline.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
        row.Children.Add(vline, 1, 0);
        row.Children.Add(new RankingSymbolCellView(), 2, 0);
        row.Children.Add(new RankingCellCurPriceView(), 3, 0);

        var valueGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var value = new AppCommon.Controls.AdjustLabel { HorizontalTextAlignment = TextAlignment.End, Style = (Style)Find("Grid_Data_Value"), VerticalTextAlignment = TextAlignment.Center };
        // The row grid is passed as the converter parameter. Both this label and the unit label
        // take their colour from v1 through the same converter, so the two always match.
        value.SetBinding(Label.TextProperty, new Binding("KV.[v1]", converter: (IValueConverter)Find("RankingConv"), converterParameter: grid));
        value.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]", converter: (IValueConverter)Find("PMColorConv")));
        valueGrid.Children.Add(value, 0, 0);
        var unit = new Label { HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
        unit.SetBinding(Label.FontSizeProperty, new Binding(".", source: Find("SFont")));
        unit.SetBinding(Label.TextProperty, "KV.[Unit]");
        unit.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]", converter: (IValueConverter)Find("PMColorConv")));
        valueGrid.Children.Add(unit, 1, 0);
        row.Children.Add(valueGrid, 4, 0);
        grid.Children.Add(row, 0, 0);

        // The colour is read once through Find, unlike the vertical line's dynamic resource, so
        // this line keeps the colour it had when the row was built.
        var hline = new AppCommon.Controls.SeparaterView { BackgroundColor = (Color)Find("SeparateLineColor"), HeightRequest = 1 };
        grid.Children.Add(hline, 0, 1);
        return new ViewCell { View = grid };
      }

      // A StaticResource lookup: the template's scopes (parentValues) first, then the application.
      object Find(string key)
      {
        foreach (var parent in parentValues)
        {
          // The DataTemplate entry is neither a dictionary nor a VisualElement, so it is skipped.
          // The view's Resources is the same dictionary as the second entry, so that dictionary is
          // searched twice before falling through.
          var dict = parent as ResourceDictionary ?? (parent as VisualElement)?.Resources;
          if (dict != null && dict.TryGetValue(key, out var value)) return value;
        }
        // When no scope has the key, the application dictionary's indexer is the last resort, and
        // a key missing there too ends the lookup with an exception.
        return Application.Current.Resources[key];
      }
    }

    // The upper rows (ranks 1 to 3) are built like the other rows.
    private sealed class UpperTemplateLoader
    {
      internal object[] parentValues;
      internal Ranking802View root;
      /// <summary>
      /// Each load makes a fresh default loader with these same two values, so every upper row has
      /// the same controls, bindings and tap handler as a default row.
      /// </summary>
      internal object LoadDataTemplate() => new DefaultTemplateLoader { parentValues = parentValues, root = root }.LoadDataTemplate();
    }
  }
}
