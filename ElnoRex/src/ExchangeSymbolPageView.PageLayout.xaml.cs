/*
 * Builds a foreign exchange price list page in code and binds it to its context. The constructor
 * runs InitializeComponent, which fills the page's own ResourceDictionary with font sizes,
 * converters and styles. InitializeComponent then lays out an update-time row, a three-column
 * currency/Bid/Ask header and a pull-to-refresh list bound to ResultList and PTRVM. Below it come
 * two button strips: a download footer inside the list and an account opening row under it, each
 * assembled from CreateButtonBackground and CreateButtonPanel. Styles and converters read keys
 * through FindStaticResource, which searches the page dictionary before the application's, so
 * Resources is assigned before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;

using AppCommon;
using MELSALIN;
using ElnoRex.Converters;

namespace ElnoRex.Views
{
    //--------------------------------------------------------------------------------
    // ExchangeSymbolPageView:
    //--------------------------------------------------------------------------------
    public partial class ExchangeSymbolPageView : AppCommon.Views.PageViewBase, IDisposable
    {
        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        INameScope _nms = new NameScope();

        /// <summary>
        /// Assigned once in InitializeComponent, registered there under the name list, and used
        /// again by the constructor.
        /// </summary>
        ListView list;

        public ExchangeSymbolPageView()
        {
            // This must run first, because it assigns the list field that the next lines
            // dereference.
            this.InitializeComponent();
            this._titleSub.Value = "為替";

            // This replaces the name scope set up in InitializeComponent with the field's own
            // scope, which holds no registered names.
            NameScope.SetNameScope(this, _nms);

            // Setting StyleId again here makes it "list" whatever InitializeComponent left it as.
            this.list.StyleId = "list";
        }

        //--------------------------------------------------------------------------------
        // layout
        //--------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            // name scope
            INameScope nameScope = NameScope.GetNameScope(this);
            if (nameScope == null)
            {
                nameScope = new NameScope();
            }
            NameScope.SetNameScope(this, nameScope);

            // resources
            var resources = new ResourceDictionary();
            this.Resources = resources;

            var smallFontSize = new OnPlatform<double> { Android = 20d, WinPhone = 20d, iOS = 20d };
            resources.Add("SmallFontSize", smallFontSize);
            var largeFontSize = new OnPlatform<double> { Android = 36d, WinPhone = 36d, iOS = 36d };
            resources.Add("LargeFontSize", largeFontSize);

            var dateTimeConverter = new AppCommon.Converters.StringToFormattedDateTimeConverter();
            resources.Add("PMColorConv", new DoublePlusMinusColorConverter());
            resources.Add("Str2FmtDtConv", dateTimeConverter);
            resources.Add("FlagConv", new ContryFlagConverter());
            resources.Add("AArrowConv", new AppCommon.Converters.ArrowConverter { KVKey = "Ask" });
            resources.Add("BArrowConv", new AppCommon.Converters.ArrowConverter { KVKey = "Bid" });
            resources.Add("forexPriceConv1", this.CreateForexPriceConverter(true, largeFontSize, smallFontSize));
            resources.Add("forexPriceConv2", this.CreateForexPriceConverter(false, largeFontSize, smallFontSize));
            resources.Add("PriceConvSigned", new DoublePriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });
            resources.Add("PriceConv", new DoublePriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });

            // header style
            var headerStyle = new Style(typeof(Grid)) { BasedOn = (Style)this.FindStaticResource("Xamarin.Forms.Grid") };
            headerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("HeaderBgColor") });
            headerStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0d) });
            headerStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
            headerStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            resources.Add("FX_Header", headerStyle);

            // price styles
            var price1Style = new Style(typeof(Label)) { BasedOn = (Style)this.FindStaticResource("Grid_Data_Price") };
            price1Style.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            price1Style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            price1Style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
            price1Style.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            price1Style.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add("FX_Price1", price1Style);

            var price2Style = new Style(typeof(Label)) { BasedOn = (Style)this.FindStaticResource("Grid_Data_Price") };
            price2Style.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            price2Style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            price2Style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 0d) });
            price2Style.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            price2Style.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add("FX_Price2", price2Style);

            var arrowStyle = new Style(typeof(Label)) { BasedOn = (Style)this.FindStaticResource("Grid_Data_Price") };
            arrowStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            arrowStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new OnPlatform<double> { Android = 20d, WinPhone = 20d, iOS = 17d } });
            arrowStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            arrowStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
            arrowStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            arrowStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add("FX_Arrow", arrowStyle);

            var diffStyle = new Style(typeof(Label));
            diffStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this.FindStaticResource("LFont") });
            diffStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            diffStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            diffStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            diffStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            diffStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this.FindStaticResource("NumFontName") });
            diffStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = this.CreateBoldExceptIOS() });
            diffStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
            resources.Add("FX_Diff", diffStyle);

            var valueStyle = new Style(typeof(Label));
            valueStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this.FindStaticResource("MFont") });
            valueStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            valueStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            valueStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            valueStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            valueStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this.FindStaticResource("NumFontName") });
            valueStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = this.CreateBoldExceptIOS() });
            valueStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
            resources.Add("FX_val", valueStyle);

            var rowHeight = new OnPlatform<int> { Android = 70, WinPhone = 70, iOS = 64 };
            resources.Add("FX_RowHeight", rowHeight);

            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

            // update time
            var updateTimeCaption = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)this.FindStaticResource("UpdateTime_Label"),
                Text = "更新時間",
                VerticalTextAlignment = TextAlignment.End,
            };
            Grid.SetRow(updateTimeCaption, 0);
            Grid.SetColumn(updateTimeCaption, 0);

            var updateTimeLabel = new AppCommon.Controls.BlinkLabel();
            Grid.SetRow(updateTimeLabel, 0);
            Grid.SetColumn(updateTimeLabel, 1);
            updateTimeLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty,
                new Binding("ResultObj.KV.[ServerTime]", converter: dateTimeConverter, converterParameter: "yyyyMMddHHmmss@yyyy/MM/dd HH:mm:ss"));
            updateTimeLabel.Style = (Style)this.FindStaticResource("UpdateTime_Label");

            var updateTimeRow = new StackLayout
            {
                Margin = new Thickness(16d, 0d),
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
            };
            updateTimeRow.Children.Add(updateTimeCaption);
            updateTimeRow.Children.Add(updateTimeLabel);

            // column header
            var headerGrid = new Grid { Style = (Style)this.FindStaticResource("Grid_Header") };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var currencyHeader = new Label
            {
                Margin = new Thickness(0d, 5d, 0d, 0d),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)this.FindStaticResource("Grid_Header_Label"),
                Text = "通貨",
                VerticalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(currencyHeader, 0);
            headerGrid.Children.Add(currencyHeader);

            var bidHeader = new Label
            {
                Margin = new Thickness(0d, 5d, 15d, 0d),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)this.FindStaticResource("Grid_Header_Label"),
                Text = "Bid",
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(bidHeader, 1);
            headerGrid.Children.Add(bidHeader);

            var askHeader = new Label
            {
                Margin = new Thickness(0d, 5d, 15d, 0d),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)this.FindStaticResource("Grid_Header_Label"),
                Text = "Ask",
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(askHeader, 2);
            headerGrid.Children.Add(askHeader);

            // list footer (app download)
            var downloadFooter = new Grid();
            Grid.SetRow(downloadFooter, 2);
            downloadFooter.SetBinding(VisualElement.IsVisibleProperty, "FxAppDownloadInductionBtnDispFlg.Value");

            var shownTrigger = new Trigger(typeof(Grid)) { Property = VisualElement.IsVisibleProperty, Value = true };
            shownTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 55d });
            downloadFooter.Triggers.Add(shownTrigger);

            var hiddenTrigger = new Trigger(typeof(Grid)) { Property = VisualElement.IsVisibleProperty, Value = false };
            hiddenTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0.01 });
            downloadFooter.Triggers.Add(hiddenTrigger);

            downloadFooter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            downloadFooter.Children.Add(this.CreateButtonBackground());
            downloadFooter.Children.Add(this.CreateButtonPanel("TORVATRA FXアプリのダウンロードはこちら", this.FxAppDownloadInductionBtn_Clicked));

            // list
            this.list = new ListView(ListViewCachingStrategy.RecycleElement);
            nameScope.RegisterName("list", this.list);
            if (this.list.StyleId == null) this.list.StyleId = "list";
            this.list.IsPullToRefreshEnabled = true;
            this.list.SetBinding(ListView.IsRefreshingProperty, "PTRVM.IsReloading");
            this.list.SetBinding(ListView.ItemsSourceProperty, "ResultList");
            this.list.SetBinding(ListView.RefreshCommandProperty, "PTRVM.ReloadCmd");
            this.list.SetBinding(ListView.RowHeightProperty, new Binding(".", source: rowHeight));
            this.list.VerticalOptions = LayoutOptions.FillAndExpand;
            this.list.Behaviors.Add(new NotSelectableListViewBehavior());
            this.list.ItemTemplate = new DataTemplate(this.CreateSymbolCell);
            this.list.Footer = downloadFooter;

            var listGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            listGrid.Children.Add(this.list);

            var mainStack = new StackLayout { Spacing = 0d };
            mainStack.Children.Add(updateTimeRow);
            mainStack.Children.Add(headerGrid);
            mainStack.Children.Add(listGrid);

            var mainGrid = new Grid();
            Grid.SetRow(mainGrid, 0);
            mainGrid.Children.Add(mainStack);

            // account opening
            var accountOpeningGrid = new Grid();
            Grid.SetRow(accountOpeningGrid, 1);
            accountOpeningGrid.SetBinding(VisualElement.IsVisibleProperty, "FxAccountOpeningBtnDispFlg.Value");
            accountOpeningGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60d) });
            accountOpeningGrid.Children.Add(this.CreateButtonBackground());
            accountOpeningGrid.Children.Add(this.CreateButtonPanel("TORVATRA FX口座開設はこちら", this.FxAccountOpeningBtn_Clicked));

            // root
            var rootGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(mainGrid);
            rootGrid.Children.Add(accountOpeningGrid);

            this.Content = rootGrid;
        }

        //--------------------------------------------------------------------------------
        // price converter with font settings
        //--------------------------------------------------------------------------------
        DoubleForexPriceStrConverter2 CreateForexPriceConverter(bool isUpper, double largeFontSize, double smallFontSize)
        {
            // The font family is cast to string, so a non-string NumFontName resource throws
            // InvalidCastException. Both font sizes arrive as plain doubles, already resolved for
            // the running platform.
            return new DoubleForexPriceStrConverter2
            {
                FontFamily = (string)this.FindStaticResource("NumFontName"),
                ForegroundColor = "ForexPriceColor",
                IsUpper = isUpper,
                LargeFontSize = largeFontSize,
                SmallFontSize = smallFontSize,
                SmallFontAttributes = this.CreateBoldExceptIOS(),
                LargeFontAttributes = this.CreateBoldExceptIOS(),
            };
        }

        //--------------------------------------------------------------------------------
        // bold on Android / WinPhone, normal on iOS
        //--------------------------------------------------------------------------------
        OnPlatform<FontAttributes> CreateBoldExceptIOS()
        {
            // Each call returns a new instance, so styles and converters never share one object.
            return new OnPlatform<FontAttributes>
            {
                Android = FontAttributes.Bold,
                WinPhone = FontAttributes.Bold,
                iOS = FontAttributes.None,
            };
        }

        //--------------------------------------------------------------------------------
        // translucent background behind a button
        //--------------------------------------------------------------------------------
        BoxView CreateButtonBackground()
        {
            // An opacity of 0.6 lets the content behind show through the button's strip.
            var background = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0.6,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // This is a dynamic resource, so the colour follows later changes to ContentBgColor.
            background.SetDynamicResource(BoxView.ColorProperty, "ContentBgColor");
            return background;
        }

        //--------------------------------------------------------------------------------
        // panel holding a rounded button
        //--------------------------------------------------------------------------------
        StackLayout CreateButtonPanel(string text, EventHandler clicked)
        {
            // Each call creates its own RButton, so the download footer and the account opening
            // row never share a button or a handler.
            var button = new AppCommon.Controls.RButton();
            Grid.SetColumn(button, 0);
            // The background and text colours are dynamic resources, so they follow later changes
            // to AccentOffColor and BtnTxtColor.
            button.SetDynamicResource(AppCommon.Controls.RButton.BackColorProperty, "AccentOffColor");
            // The caller's handler is attached once per created button.
            button.Clicked += clicked;
            button.SetValue(AppCommon.Controls.RButton.CornerRadiusProperty, -1d);
            button.SetValue(AppCommon.Controls.RButton.TextProperty, text);
            button.SetDynamicResource(AppCommon.Controls.RButton.TextColorProperty, "BtnTxtColor");

            // VerticalOptions End keeps the button at the bottom of its row when the row is taller
            // than the button.
            var panel = new StackLayout
            {
                Margin = new Thickness(16d, 4d, 16d, 4d),
                Padding = new Thickness(0d),
                Spacing = 4d,
                VerticalOptions = LayoutOptions.End,
            };
            panel.Children.Add(button);
            // The caller adds this panel after the background BoxView in the same grid cell, so
            // the button draws over the translucent strip.
            return panel;
        }

        //--------------------------------------------------------------------------------
        // resource lookup: own resources first, then the application's
        //--------------------------------------------------------------------------------
        object FindStaticResource(string key)
        {
            // Page resources are searched before application resources, so a page key shadows an
            // application key with the same name.
            object value;
            // The first match is returned as object, so callers cast it, and a value of the wrong
            // type throws InvalidCastException there.
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;
            // The null tests let a missing application or application dictionary fall through to
            // the KeyNotFoundException instead of a NullReferenceException.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A key found in neither dictionary ends page construction, because every lookup in
            // InitializeComponent runs from the constructor.
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

    }

}
