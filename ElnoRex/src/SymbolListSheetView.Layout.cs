/*
 * Builds the watch-list sheet in code. It first adds the converters and an ask/bid label style
 * based on the app's price style, then the header and the recycling list. The header's right part
 * is a SwitchView over two label pairs, and it starts on the first. The list is bound to
 * ResultList and gets its rows from LoadDataTemplate. Both named parts are registered in the
 * view's name scope, which is reused if one exists or created if not.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;
using ElnoRex.Converters;

namespace ElnoRex.Views
{
    // SymbolListSheetView has its code-behind (header tap, row tap) and its row builder
    // (SymbolListSheetView.SymbolRow.xaml.cs) but no Views/SymbolList/SymbolListSheetView.xaml; the page is built
    // here in code, with the names the code uses and
    // SymbolListSheetViewBase looks up: a header (銘柄名, then 現在値/前日比 or 売気配/買気配 in
    // _switchViewHeader) whose tap flips the header and the rows, and the watch list _list.
    public partial class SymbolListSheetView
    {
        SwitchView _switchViewHeader;
        Grid _header1, _header2;
        CellSwitchListView _list;

        void InitializeComponent()
        {
            // The keys the row builder looks up, made as the other symbol lists make them.
            Resources = new ResourceDictionary
            {
                { "PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter() },
                { "Str2FmtDtConv", new StringToFormattedDateTimeConverter() },
                { "ArrowConv", new ArrowConverter { KVKey = "Price" } },
                { "PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false } },
                { "PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true } },
                { "FlagConv", new SecTFlagConverter { ExceptJp = true } },
                { "SecTUnitConv", new SecTToUnitConverter() },
            };
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Grid_Data_Price", out var price))
                Resources.Add("Grid_Data_AskBid", new Style(typeof(Label)) { BasedOn = (Style)price });
            this.SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var names = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, names);

            var header = new Grid { Padding = new Thickness(15, 4), ColumnSpacing = 0 };
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Grid_Header", out var hs))
                header.Style = (Style)hs;
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            var tap = new TapGestureRecognizer();
            tap.Tapped += HeaderTapped;
            header.GestureRecognizers.Add(tap);
            header.Children.Add(HeaderLabel("銘柄名", TextAlignment.Start), 0, 0);
            _header1 = HeaderPair("現在値", "前日比");
            _header2 = HeaderPair("売気配", "買気配");
            _switchViewHeader = new SwitchView();
            _switchViewHeader.Children.Add(_header1);
            _switchViewHeader.Children.Add(_header2);
            _switchViewHeader.CurrentView = _header1;
            header.Children.Add(_switchViewHeader, 1, 0);

            _list = new CellSwitchListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            _list.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));
            _list.ItemSelected += ItemSelected;
            _list.ItemTemplate = new DataTemplate(LoadDataTemplate);

            names.RegisterName("_switchViewHeader", _switchViewHeader);
            names.RegisterName("_header1", _header1);
            names.RegisterName("_header2", _header2);
            names.RegisterName("_list", _list);

            var root = new StackLayout { Spacing = 0 };
            root.Children.Add(header);
            root.Children.Add(_list);
            Content = root;
        }

        static Label HeaderLabel(string text, TextAlignment align)
        {
            var l = new Label { Text = text, HorizontalTextAlignment = align, VerticalTextAlignment = TextAlignment.Center };
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Grid_Header_Label", out var s))
                l.Style = (Style)s;
            return l;
        }

        /// <summary>
        /// Both labels are end-aligned, so each value heading sits at the right edge of its column.
        /// </summary>
        static Grid HeaderPair(string left, string right)
        {
            var g = new Grid { ColumnSpacing = 0 };
            g.Children.Add(HeaderLabel(left, TextAlignment.End), 0, 0);
            g.Children.Add(HeaderLabel(right, TextAlignment.End), 1, 0);
            return g;
        }
    }
}
