/*
 * Builds in code the visual tree for one circular position card and returns it as the root Grid.
 * An outer 3x3 star grid spreads an UpDownCircle over every cell and puts a three-row content grid
 * in the centre cell, so the text sits inside the circle. Every data value arrives through
 * TemplateBinding paths on BindingContext.KV, indexed by field name, so the tree only shows data
 * when it is hosted inside a templated control whose BindingContext exposes that indexer. Styles
 * and converters are looked up while the tree is built, and a missing key in this.Resources throws
 * before the tree is returned.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Views;

namespace ElnoRex.Views
{
  public partial class CirclePositionListView : PageViewBase
  {
    /// <summary>
    /// Private Methods
    /// </summary>
    private object LoadDataTemplate()
    {
      // Rows split 1:20:1 and columns 1:6:1. For a 220x220 cell, the 5.0 padding leaves 210,
      // giving columns of about 26.25, 157.5 and 26.25, and rows of about 9.5, 191 and 9.5.
      // InputTransparent lets taps pass through to the host.
      var grid = new Grid
      {
        Padding = new Thickness(5.0),
        HorizontalOptions = LayoutOptions.FillAndExpand,
        InputTransparent = true,
        VerticalOptions = LayoutOptions.FillAndExpand,
        RowDefinitions =
        {
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("1*")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("20*")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("1*")},
        },
        ColumnDefinitions =
        {
          new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("1*") },
          new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("6*") },
          new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("1*") },
        },
      };

      // Circle image
      var circle = new Controls.UpDownCircle();
      // Spanning all rows and columns makes the circle fill the padded area behind everything
      // added later, because grid children are drawn in the order they are added.
      Grid.SetRowSpan(circle, 3);
      Grid.SetColumnSpan(circle, 3);
      // The circle's up/down state reads the raw ProfitOrLoss value, which is the same key that
      // drives the price text and colour below.
      circle.SetBinding(Controls.UpDownCircle.UpDownProperty, new TemplateBinding("BindingContext.KV.[ProfitOrLoss]"));
      grid.Children.Add(circle);

      // The fixed middle row of 4 units holds the separator. The 4* and 5* rows share what remains
      // between the symbol block and the evaluation block.
      var content = new Grid
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        InputTransparent = true,
        VerticalOptions = LayoutOptions.FillAndExpand,
        RowDefinitions =
        {
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("4*")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("4")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("5*")},
        },
      };
      // Centre cell of the outer grid, so the content keeps clear of the circle's edge margins.
      Grid.SetRow(content, 1);
      Grid.SetColumn(content, 1);

      // Symbol Code/Name rows
      var symbolGrid = new Grid
      {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        RowSpacing = 2.0,
        VerticalOptions = LayoutOptions.End,
        RowDefinitions =
        {
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("Auto")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("Auto")},
          new RowDefinition{ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("Auto")},
        },
      };
      // The symbol block goes in the 4* row, and VerticalOptions End pushes it down against the
      // separator.
      Grid.SetRow(symbolGrid, 0);

      // Symbol Code Row
      var symbolCode = new AppCommon.Controls.MyLabel
      {
        Margin = new Thickness(0.0),
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        HorizontalTextAlignment = TextAlignment.Center,
        LineBreakMode = LineBreakMode.TailTruncation,
        Style = (Xamarin.Forms.Style)FindStaticResource("Grid_Data_SymbolCode"),
      };
      // The code text comes straight from SymbolCode. The colour is a dynamic resource, so a theme
      // change recolours it without rebuilding the template.
      symbolCode.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.KV.[SymbolCode]"));
      symbolCode.SetDynamicResource(Label.TextColorProperty, "TextColor2");
      symbolGrid.Children.Add(symbolCode);

      // Symbol Name Row
      var nameGrid = new Grid
      {
        ColumnSpacing = 2.0,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        ColumnDefinitions =
        {
          new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString ("*")},
          new ColumnDefinition{ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")},
        },
      };
      // The star column gives the name whatever width the auto-sized flag does not take, and the
      // name truncates at its tail when that width runs short.
      Grid.SetRow(nameGrid, 1);

      var symbolName = new AppCommon.Controls.MyLabel
      {
        Margin = new Thickness(0.0),
        LineBreakMode = LineBreakMode.TailTruncation,
        Style = (Xamarin.Forms.Style)FindStaticResource("Grid_Data_SymbolName"),
      };
      symbolName.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.KV.[SymbolName]"));
      nameGrid.Children.Add(symbolName);

      // Security Flag Image
      var securityFlag = new Image
      {
        HeightRequest = 15.0
      };
      Grid.SetColumn(securityFlag, 1);
      // FlagConv turns SecurityType into the image source. This.Resources is indexed directly, so
      // the key must be on this page.
      securityFlag.SetBinding(Image.SourceProperty, new TemplateBinding("BindingContext.KV.[SecurityType]", converter: (IValueConverter)this.Resources["FlagConv"]));
      nameGrid.Children.Add(securityFlag);

      symbolGrid.Children.Add(nameGrid);

      var easySell = new Image
      {
        HeightRequest = 12.0,
        HorizontalOptions = LayoutOptions.Center,
        Source = "easysell.png",
      };
      // EasySell and easyBuy both sit in row 2 and overlap. Each one's visibility comes from
      // strComp comparing Side with its own parameter, "1" here and "2" for easyBuy.
      Grid.SetRow(easySell, 2);
      easySell.SetBinding(IsVisibleProperty, new TemplateBinding("BindingContext.KV.[Side]", converter: (IValueConverter)FindStaticResource("strComp"), converterParameter: "1"));
      symbolGrid.Children.Add(easySell);

      var easyBuy = new Image
      {
        HeightRequest = 12.0,
        HorizontalOptions = LayoutOptions.Center,
        Source = "easybuy.png",
      };
      Grid.SetRow(easyBuy, 2);
      easyBuy.SetBinding(IsVisibleProperty, new TemplateBinding("BindingContext.KV.[Side]", converter: (IValueConverter)FindStaticResource("strComp"), converterParameter: "2"));
      symbolGrid.Children.Add(easyBuy);

      content.Children.Add(symbolGrid);

      // Seperator
      var separator = new AppCommon.Controls.SeparaterView
      {
        HeightRequest = 1.0,
        Margin = new Thickness(0.0, 1.0, 0.0, 2.0)
      };
      // The 1.0 height plus the top margin of 1 and bottom margin of 2 adds up to 4, which exactly
      // fills the fixed 4-unit row.
      Grid.SetRow(separator, 1);
      // A dynamic resource lets the line colour follow theme changes.
      separator.SetDynamicResource(BackgroundColorProperty, "SeparateLineColor");
      content.Children.Add(separator);

      // Evaluation Price/ Yen rows
      var evaluationGrid = new Grid
      {
        RowSpacing = 2.0,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        ColumnSpacing = 0,
        RowDefinitions =
        {
          new RowDefinition{Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("auto")},
          new RowDefinition{Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("4*")},
          new RowDefinition{Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("3*")},
          new RowDefinition{Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString("2*")},
        },
      };
      // The evaluation rows are an auto row for the caption, then 4:3:2 stars. Price goes in row 1
      // and percent in row 2. Nothing is placed in row 3, so its 2* share stays blank below the
      // percentage.
      Grid.SetRow(evaluationGrid, 2);

      // label 評価損益
      var evaluationLabel = new AppCommon.Controls.MyLabel
      {
        HorizontalTextAlignment = TextAlignment.Center,
        FontSize = (Double)FindStaticResource("SFont"),
        Text = "評価損益",
        VerticalOptions = LayoutOptions.Center
      };
      evaluationLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
      // No row is set, so the caption stays in row 0.
      evaluationGrid.Children.Add(evaluationLabel);

      // Price columns
      var priceStack = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 0.0,
        HorizontalOptions = LayoutOptions.Center,
      };
      Grid.SetRow(priceStack, 1);

      var priceLabel = new Controls.FixAdjustLabel
      {
        HorizontalOptions = LayoutOptions.EndAndExpand,
        HorizontalTextAlignment = TextAlignment.End,
        Style = (Xamarin.Forms.Style)this.Resources["CP_Data_Price"],
        VerticalOptions = LayoutOptions.End,
        VerticalTextAlignment = TextAlignment.End
      };
      // Str2FmtDecConv receives "{0:N0}". Applied as a standard .NET format, 12345.6 becomes
      // "12,346", with group separators and no decimals. The colour binding feeds the same value
      // through PMColorConv.
      priceLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.KV.[ProfitOrLoss]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}"));
      priceLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("BindingContext.KV.[ProfitOrLoss]", converter: (IValueConverter)this.Resources["PMColorConv"]));
      priceStack.Children.Add(priceLabel);

      var yenLabel = new AppCommon.Controls.MyLabel
      {
        HorizontalOptions = LayoutOptions.End,
        HorizontalTextAlignment = TextAlignment.End,
        Style = (Xamarin.Forms.Style)FindStaticResource("SLabel"),
        Text = "円",
        VerticalOptions = LayoutOptions.End,
        VerticalTextAlignment = TextAlignment.End
      };
      // The yen suffix uses the same colour binding as the number, so the unit always matches the
      // amount's colour.
      yenLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("BindingContext.KV.[ProfitOrLoss]", converter: (IValueConverter)this.Resources["PMColorConv"]));
      priceStack.Children.Add(yenLabel);

      evaluationGrid.Children.Add(priceStack);

      // %
      var percentStack = new StackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 0.0,
        HorizontalOptions = LayoutOptions.Center,
      };
      Grid.SetRow(percentStack, 2);

      var percentLabel = new Controls.FixAdjustLabel
      {
        HorizontalOptions = LayoutOptions.Start,
        HorizontalTextAlignment = TextAlignment.Center,
        Style = (Xamarin.Forms.Style)this.Resources["CP_Data_ChangePar"],
        VerticalOptions = LayoutOptions.End,
        VerticalTextAlignment = TextAlignment.End
      };
      // The key ProfifOrLossPercent is used exactly as written. The three-section format gives
      // positives a "+" and negatives a "-", and zero renders as "0.00". For example, 3.456
      // becomes "+3.46" and -1234.5 becomes "-1,234.50".
      percentLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.KV.[ProfifOrLossPercent]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:+#,0.00;-#,0.00;0.00}"));
      percentLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("BindingContext.KV.[ProfifOrLossPercent]", converter: (IValueConverter)this.Resources["PMColorConv"]));
      percentStack.Children.Add(percentLabel);

      var percentSign = new AppCommon.Controls.MyLabel
      {
        HorizontalOptions = LayoutOptions.Start,
        HorizontalTextAlignment = TextAlignment.Start,
        Style = (Xamarin.Forms.Style)FindStaticResource("SLabel"),
        Text = "%",
        VerticalOptions = LayoutOptions.End,
        VerticalTextAlignment = TextAlignment.End
      };
      // The percent sign is coloured from the percentage value, not from ProfitOrLoss, so it
      // matches the number beside it.
      percentSign.SetBinding(Label.TextColorProperty, new TemplateBinding("BindingContext.KV.[ProfifOrLossPercent]", converter: (IValueConverter)this.Resources["PMColorConv"]));
      percentStack.Children.Add(percentSign);

      evaluationGrid.Children.Add(percentStack);

      content.Children.Add(evaluationGrid);

      // The content is added after the circle, so it draws on top of the circle image.
      grid.Children.Add(content);

      // The method's return type is object, so callers receive this root grid as object.
      return grid; // Grid End
    } // LoadDataTemplate() Func End

  }
}
