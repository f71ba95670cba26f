using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// The summary tab's layout (bound to a QuarterlyVM): a
    /// scroll view holding the three lists the code binds as they scroll into view (holders, other
    /// holders, executives), each row built by LoadKeyValueRow.
    /// </summary>
    public partial class ShikihoSummaryView
    {
        ScrollView _scroll;
        AppCommon.Views.ItemsView _holdersView;
        AppCommon.Views.ItemsView _otherHoldersView;
        AppCommon.Views.ItemsView _exectivesView;

        private void InitializeComponent()
        {
            var stack = new StackLayout { Spacing = 0 };
            _holdersView = Section(stack, "大株主");
            _otherHoldersView = Section(stack, "その他株主");
            _exectivesView = Section(stack, "役員");
            _scroll = new ScrollView { Content = stack };
            Content = _scroll;
        }

        AppCommon.Views.ItemsView Section(StackLayout stack, string title)
        {
            var header = new Label { Text = title, FontAttributes = FontAttributes.Bold, Margin = new Thickness(15, 10, 15, 5) };
            header.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            stack.Children.Add(header);
            var items = new AppCommon.Views.ItemsView { ItemTemplate = new DataTemplate(LoadKeyValueRow) };
            stack.Children.Add(items);
            return items;
        }
    }
}
