using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The finance tab's layout (bound to a QuarterlyVM): the
    /// business results (BlockF) as two tables that a tap on either header swaps (_br1: sales and
    /// profits, _br2: net profit, EPS, dividend), and the financials (BlockG) as title/value rows,
    /// each table's rows built by the row templates of ShikihoFinanceView.ItemTemplates.xaml.cs and ShikihoFinanceView.FinanceRow.xaml.cs.
    /// </summary>
    public partial class ShikihoFinanceView
    {
        StackLayout _br1;
        StackLayout _br2;

        private void InitializeComponent()
        {
            var stack = new StackLayout { Spacing = 0, Padding = new Thickness(15, 0) };
            stack.Children.Add(SectionHeader("業績"));
            _br1 = Results(new[] { "BlockFSub.Value.SalesTitle", "BlockFSub.Value.OpeProfitTitle", "BlockFSub.Value.OrdProfitTitle" }, CreatePeriodItemTemplate());
            stack.Children.Add(_br1);
            _br2 = Results(new[] { "BlockFSub.Value.NetProfitTitle", "BlockFSub.Value.EpsTitle", "BlockFSub.Value.DpsTitle" }, CreateFinanceRowTemplate());
            _br2.IsVisible = false;
            stack.Children.Add(_br2);

            stack.Children.Add(SectionHeader("財務"));
            var shares = new Label { Margin = new Thickness(5) };
            shares.SetBinding(Label.TextProperty, "BlockGSub.Value.Shares");
            shares.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            stack.Children.Add(shares);
            var financials = new AppCommon.Views.ItemsView { ItemTemplate = CreateKeyValueItemTemplate() };
            financials.SetBinding(AppCommon.Views.ItemsViewBase.SourceProperty, "BlockGSub.Value.Financials");
            stack.Children.Add(financials);

            Content = new ScrollView { Content = stack };
        }

        Grid SectionHeader(string text)
        {
            var grid = new Grid();
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "HeaderBgColor");
            var label = new Label { Text = text, Margin = new Thickness(5) };
            label.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            grid.Children.Add(label);
            return grid;
        }

        /// <summary>A results table: a header row (period column, then the three titles), tapped to swap tables, and the rows.</summary>
        StackLayout Results(string[] titlePaths, DataTemplate rowTemplate)
        {
            var header = new Grid();
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
            for (var i = 0; i < titlePaths.Length; i++)
            {
                var title = new Label { HorizontalOptions = LayoutOptions.End, Margin = new Thickness(5) };
                Grid.SetColumn(title, i + 1);
                title.SetBinding(Label.TextProperty, titlePaths[i]);
                title.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                header.Children.Add(title);
            }
            var tap = new TapGestureRecognizer();
            tap.Tapped += HeaderTapped;
            header.GestureRecognizers.Add(tap);

            var rows = new AppCommon.Views.ItemsView { ItemTemplate = rowTemplate };
            rows.SetBinding(AppCommon.Views.ItemsViewBase.SourceProperty, "BlockFSub.Value.Results");

            var section = new StackLayout { Spacing = 0 };
            section.Children.Add(header);
            section.Children.Add(rows);
            return section;
        }
    }
}
