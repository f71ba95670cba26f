using System;
using System.Globalization;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Controls;
using MELSALIN.Model;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    // OrderListPage.xaml.cs builds the order list page in code; here are the fields it
    // fills, its row (CreateItemCell) and the two converters its resources name (CmdyComv,
    // OrdPriceTBConv). A row of the list (one order of
    // OrderListViewModel.ResultList, the reply's fields as KV) has the columns of the page's header,
    // column 0 the state, symbol and code over the side, account, trade and market; columns 1-2
    // either the quantities and prices (list index "0", under _header1) or the update time, expiry,
    // margin type and note (index "1", under _header2).
    public partial class OrderListPageView
    {
        Grid _header;
        SwitchView _switchViewHeader;
        Grid _header1;
        Grid _header2;
        CellSwitchListView _list;

        ViewCell CreateItemCell()
        {
            var row = new Grid { Margin = new Thickness(15, 0), RowSpacing = 0 };
            row.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            row.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            row.SetBinding(BackgroundColorProperty, Kv("IsActive", "bToBgColorConv"));

            var content = new Grid { ColumnSpacing = 2, RowSpacing = 0 };
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // state / symbol / code
            var symbol = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 4, VerticalOptions = LayoutOptions.Center };
            var state = new Grid { VerticalOptions = LayoutOptions.Center };
            var stateBack = new RoundRectView { StrokeWidth = 0, CornerRadius = 4 };
            stateBack.SetBinding(BackgroundColorProperty, Kv("State", "StateBgColorConv"));
            state.Children.Add(stateBack);
            var stateText = new Label { Margin = new Thickness(4, 0), Style = Res<Style>("Grid_Data_TypeData") };
            stateText.SetBinding(Label.TextProperty, Kv("StateText"));
            stateText.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToStateTxtColorConv"));
            state.Children.Add(stateText);
            symbol.Children.Add(state);
            var flag = new Image { WidthRequest = 16, HeightRequest = 16 };
            flag.SetBinding(Image.SourceProperty, Kv("SecurityType", "FlagConv"));
            symbol.Children.Add(flag);
            var name = new Label { LineBreakMode = LineBreakMode.TailTruncation, Style = Res<Style>("Grid_Data_SymbolName") };
            name.SetBinding(Label.TextProperty, Kv("SymbolName"));
            name.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToTxtColorConv"));
            symbol.Children.Add(name);
            var code = new Label { Style = Res<Style>("Grid_Data_TypeData") };
            code.SetBinding(Label.TextProperty, Kv("SymbolCode"));
            code.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToTxtColorConv"));
            symbol.Children.Add(code);
            content.Children.Add(symbol, 0, 0);

            // side / account (stock orders only) / trade / market
            var kinds = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 6, VerticalOptions = LayoutOptions.Center };
            var side = new Label { Style = Res<Style>("Grid_Data_TypeData") };
            side.SetBinding(Label.TextProperty, Kv("SideText"));
            side.SetBinding(Label.TextColorProperty, Kv("Side", "SideColorConv"));
            kinds.Children.Add(side);
            var account = TypeLabel(Kv("AccountType", "CodeConv", "AccountType_ForStockMargin"));
            account.SetBinding(IsVisibleProperty, Kv("Commodity", "CmdyComv", "Genbutsu,Sinyou"));
            kinds.Children.Add(account);
            kinds.Children.Add(TypeLabel(Kv("CashMargin", "CodeConv", "CashMargin")));
            kinds.Children.Add(TypeLabel(Kv("ExchangeName")));
            content.Children.Add(kinds, 0, 1);

            // list index "0": order and executed quantity, current and order price
            var prices = SwitchedGrid("0");
            prices.Children.Add(Value(Kv("OrderQty", "Str2FmtDecConv", "{0:N0}")), 0, 0);
            prices.Children.Add(Value(Kv("CumQty", "Str2FmtDecConv", "{0:N0}")), 0, 1);
            prices.Children.Add(Value(Kv("CalculatedPrice", "Str2FmtDecConv", "{0:#,0.####;-#,0.####;0.####}")), 1, 0);
            var orderPrice = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HorizontalOptions = LayoutOptions.End };
            var priceValue = new Label { Style = (Style)Resources["OrderList_Price"], HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            priceValue.SetBinding(Label.TextProperty, Kv("Price", "OrdPriceConv", "{0:#,0.####;-#,0.####;0.####}"));
            priceValue.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToTxtColorConv"));
            orderPrice.Children.Add(priceValue);
            var priceUnit = new Label { Style = Res<Style>("Grid_Data_Unit"), VerticalTextAlignment = TextAlignment.Center };
            priceUnit.SetBinding(Label.TextProperty, Kv("OrderPriceUnit"));
            priceUnit.SetBinding(IsVisibleProperty, Kv("Price", "OrdPriceTBConv"));
            orderPrice.Children.Add(priceUnit);
            prices.Children.Add(orderPrice, 1, 1);
            content.Children.Add(prices, 1, 0);

            // list index "1": update time, expiry, margin type (margin orders only), note
            var dates = SwitchedGrid("1");
            dates.Children.Add(Value(Kv("UpdateDateTime", "Str2FmtDtConv", "yyyyMMddHHmmss@MM/dd HH:mm")), 0, 0);
            dates.Children.Add(Value(Kv("ExpireDay", "ExpireDConv")), 0, 1);
            var marginType = Value(Kv("MarginTradeType", "MarginTTConv"));
            marginType.SetBinding(IsVisibleProperty, Kv("Commodity", "CmdyComv", "Sinyou"));
            dates.Children.Add(marginType, 1, 0);
            dates.Children.Add(Value(Kv("Note")), 1, 1);
            content.Children.Add(dates, 1, 0);

            row.Children.Add(content, 0, 0);
            var separator = new SeparaterView { Style = Res<Style>("HESep") };
            Grid.SetRow(separator, 1);
            row.Children.Add(separator);
            return new ViewCell { View = row };
        }

        /// <summary>Columns 1-2 over both rows, shown while the list's CurrentCellIndex is cellIndex.</summary>
        Grid SwitchedGrid(string cellIndex)
        {
            var grid = new Grid { ColumnSpacing = 2, RowSpacing = 0, InputTransparent = true };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Grid.SetRowSpan(grid, 2);
            Grid.SetColumnSpan(grid, 2);
            grid.SetBinding(IsVisibleProperty, new Binding("CurrentCellIndex", converter: Res<IValueConverter>("strComp"), converterParameter: cellIndex, source: _list));
            return grid;
        }

        Label Value(Binding binding)
        {
            var label = new Label { Style = Res<Style>("Grid_Data_Value"), VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, binding);
            label.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToTxtColorConv"));
            return label;
        }

        Label TypeLabel(Binding binding)
        {
            var label = new Label { Style = Res<Style>("Grid_Data_TypeData") };
            label.SetBinding(Label.TextProperty, binding);
            label.SetBinding(Label.TextColorProperty, Kv("IsActive", "bToTxtColorConv"));
            return label;
        }

        /// <summary>A binding to the row's KV value under key, through the page's (or the app's) converter.</summary>
        Binding Kv(string key, string converterKey = null, object parameter = null)
        {
            return new Binding("KV.[" + key + "]", converter: converterKey == null ? null : Res<IValueConverter>(converterKey), converterParameter: parameter);
        }

        /// <summary>The page's resource under key, else the application's.</summary>
        T Res<T>(string key) where T : class
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as T;
            return Application.Current.Resources[key] as T;
        }
    }

    /// <summary>
    /// An order's commodity (KV.[Commodity], its number) to visibility: true when it is one of the
    /// BaseDef.Commodity cases the parameter names ("Sinyou", or several split by commas).
    /// </summary>
    public class CmdyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null || !int.TryParse(value.ToString(), out var n))
                return false;
            foreach (var name in parameter.ToString().Split(','))
            {
                if (Enum.TryParse<MELSALIN.Model.BaseDef.Commodity>(name.Trim(), out var c) && (int)c == n)
                    return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An order price to visibility of its unit: false where OrdPriceConverter shows a word instead
    /// of a price (0, a market order, and its "-" sentinel) or the text is not a number.
    /// </summary>
    public class OrdPriceToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && decimal.TryParse(value.ToString(), out var d) && d != 0 && d != -888888888888888;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
