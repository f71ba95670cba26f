using Xamarin.Forms;
namespace ElnoRex.Views {
	[Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/CfdRateSymbolPageView.xaml")]
	public partial class CfdRateSymbolPageView : AppCommon.Views.PageViewBase {
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
	private void InitializeComponent() {
		if (Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(CfdRateSymbolPageView).Assembly.GetName (), ResourcePath = "Views/CfdRateSymbolPageView.xaml", Instance = this })) {
			__InitComponentRuntime ();
			return;
		}
		if (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider (GetType ()) != null) {
			__InitComponentRuntime ();
			return;
		}
		Resources = new Xamarin.Forms.ResourceDictionary ();
		Resources.Add ("SmallFontSize", new Xamarin.Forms.OnPlatform<double>{
			Android = 20,
			WinPhone = 20,
			iOS = 20,
		});
		Resources.Add ("LargeFontSize", new Xamarin.Forms.OnPlatform<double>{
			Android = 36,
			WinPhone = 36,
			iOS = 36,
		});
		Resources.Add ("PMColorConv", new  ElnoRex.Converters.DoublePlusMinusColorConverter ());
		Resources.Add ("Str2FmtDtConv", new  AppCommon.Converters.StringToFormattedDateTimeConverter ());
		Resources.Add ("CfdConv", new  ElnoRex.Converters.CfdIconConverter ());
		Resources.Add ("AArrowConv", new  AppCommon.Converters.ArrowConverter {
			KVKey = "Ask",
		});
		Resources.Add ("BArrowConv", new  AppCommon.Converters.ArrowConverter {
			KVKey = "Bid",
		});
		Resources.Add ("PriceConvSigned", new  ElnoRex.Converters.DoublePriceWithNumOfDecConverter {
			KVKey = "NumberOfDecimals",
			Signed = true,
		});
		Resources.Add ("PriceConv", new  ElnoRex.Converters.DoublePriceWithNumOfDecConverter {
			KVKey = "NumberOfDecimals",
			Signed = false,
		});
		var style = new Xamarin.Forms.Style (typeof(Xamarin.Forms.Grid)) {BasedOn = (Style)FindStaticResource ("Xamarin.Forms.Grid")};
		style.Setters.Add (new Setter{
			Property = Xamarin.Forms.View.BackgroundColorProperty,
			Value = new Xamarin.Forms.Internals.DynamicResource ("HeaderBgColor"),
		});
		style.Setters.Add (new Setter{
			Property = Xamarin.Forms.Layout.PaddingProperty,
			Value = new Xamarin.Forms.Thickness (0),
		});
		style.Setters.Add (new Setter{
			Property = Xamarin.Forms.View.MarginProperty,
			Value = new Xamarin.Forms.Thickness (0),
		});
		style.Setters.Add (new Setter{
			Property = Grid.RowSpacingProperty,
			Value = 0.0,
		});
		Resources.Add ("FX_Header", style);
		var style1 = new Xamarin.Forms.Style (typeof(Xamarin.Forms.Label)) {BasedOn = (Style)FindStaticResource ("Grid_Data_Price")};
		style1.Setters.Add (new Setter{ Property = Label.VerticalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End") });
		style1.Setters.Add (new Setter{ Property = Label.HorizontalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End") });
		style1.Setters.Add (new Setter{ Property = Xamarin.Forms.View.MarginProperty, Value = new Xamarin.Forms.Thickness (0, 0, 0, 4) });
		style1.Setters.Add (new Setter{ Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style1.Setters.Add (new Setter{ Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		Resources.Add ("FX_Price1", style1);
		var style2 = new Xamarin.Forms.Style (typeof(Xamarin.Forms.Label)) {BasedOn = (Style)FindStaticResource ("Grid_Data_Price")};
		style2.Setters.Add (new Setter{ Property = Label.VerticalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End") });
		style2.Setters.Add (new Setter{ Property = Xamarin.Forms.Label.FontSizeProperty, Value = new Xamarin.Forms.OnPlatform<double>{
			Android = 20,
			WinPhone = 20,
			iOS = 17,
		} });
		style2.Setters.Add (new Setter{ Property = Label.HorizontalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Start") });
		style2.Setters.Add (new Setter{ Property = Xamarin.Forms.View.MarginProperty, Value = new Xamarin.Forms.Thickness (0, 0, 0, 4) });
		style2.Setters.Add (new Setter{ Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style2.Setters.Add (new Setter{ Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		Resources.Add ("FX_Arrow", style2);
		var style3 = new Xamarin.Forms.Style (typeof(Xamarin.Forms.Label));
		style3.Setters.Add (new Setter{ Property = Xamarin.Forms.Label.FontSizeProperty, Value = FindStaticResource ("LFont") });
		style3.Setters.Add (new Setter{ Property = Label.VerticalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End") });
		style3.Setters.Add (new Setter{ Property = Label.HorizontalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("End") });
		style3.Setters.Add (new Setter{ Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style3.Setters.Add (new Setter{ Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style3.Setters.Add (new Setter{ Property = Xamarin.Forms.Label.FontFamilyProperty, Value = FindStaticResource ("NumFontName") });
		style3.Setters.Add (new Setter{ Property = Label.FontAttributesProperty, Value = new Xamarin.Forms.OnPlatform<Xamarin.Forms.FontAttributes>{
			Android = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("Bold"),
			WinPhone = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("Bold"),
			iOS = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("None"),
		} });
		style3.Setters.Add (new Setter{ Property = Xamarin.Forms.View.MarginProperty, Value = new Xamarin.Forms.Thickness (0, 0, 0, 4) });
		Resources.Add ("FX_Diff", style3);
		var style4 = new Xamarin.Forms.Style (typeof(Xamarin.Forms.Label));
		style4.Setters.Add (new Setter{ Property = Xamarin.Forms.Label.FontSizeProperty, Value = FindStaticResource ("MFont") });
		style4.Setters.Add (new Setter{ Property = Label.VerticalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Center") });
		style4.Setters.Add (new Setter{ Property = Label.HorizontalTextAlignmentProperty, Value = new Xamarin.Forms.TextAlignmentConverter ().ConvertFromInvariantString ("Center") });
		style4.Setters.Add (new Setter{ Property = Xamarin.Forms.View.VerticalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style4.Setters.Add (new Setter{ Property = Xamarin.Forms.View.HorizontalOptionsProperty, Value = Xamarin.Forms.LayoutOptions.FillAndExpand });
		style4.Setters.Add (new Setter{ Property = Xamarin.Forms.Label.FontFamilyProperty, Value = FindStaticResource ("NumFontName") });
		style4.Setters.Add (new Setter{ Property = Label.FontAttributesProperty, Value = new Xamarin.Forms.OnPlatform<Xamarin.Forms.FontAttributes>{
			Android = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("Bold"),
			WinPhone = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("Bold"),
			iOS = (Xamarin.Forms.FontAttributes)new FontAttributesConverter ().ConvertFromInvariantString ("None"),
		} });
		style4.Setters.Add (new Setter{ Property = Xamarin.Forms.View.MarginProperty, Value = new Xamarin.Forms.Thickness (0, 0, 0, 4) });
		Resources.Add ("FX_val", style4);
		Resources.Add ("FX_RowHeight", new Xamarin.Forms.OnPlatform<int>{
			Android = 70,
			WinPhone = 70,
			iOS = 64,
		});
		this.SetDynamicResource (Xamarin.Forms.VisualElement.BackgroundColorProperty, "ContentBgColor");
		this.Resources = Resources;
		var stackLayout = new Xamarin.Forms.StackLayout ();
		stackLayout.SetValue (Xamarin.Forms.StackLayout.SpacingProperty, 0.0);
		var stackLayout1 = new Xamarin.Forms.StackLayout ();
		stackLayout1.SetValue (Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness (16, 0));
		stackLayout1.SetValue (Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.End);
		stackLayout1.SetValue (Xamarin.Forms.StackLayout.OrientationProperty, Xamarin.Forms.StackOrientation.Horizontal);
		var label = new Xamarin.Forms.Label ();
		label.SetValue (Grid.RowProperty, 0);
		label.SetValue (Grid.ColumnProperty, 0);
		label.SetValue (Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
		label.Style = (Style)FindStaticResource ("UpdateTime_Label");
		label.SetValue (Label.TextProperty, "更新時間");
		label.SetValue (Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
		stackLayout1.Children.Add (label);
		var blinkLabel = new AppCommon.Controls.BlinkLabel ();
		blinkLabel.SetValue (Grid.RowProperty, 0);
		blinkLabel.SetValue (Grid.ColumnProperty, 1);
		var binding = new Xamarin.Forms.Binding ("ResultObj.KV.[ServerTime]");
		binding.Converter = (Xamarin.Forms.IValueConverter)FindStaticResource ("Str2FmtDtConv");
		binding.ConverterParameter = "yyyyMMddHHmmss@yyyy/MM/dd HH:mm:ss";
		binding.Path = "ResultObj.KV.[ServerTime]";
		blinkLabel.SetBinding (AppCommon.Controls.BlinkLabel.BlinkTextProperty, binding);
		blinkLabel.Style = (Style)FindStaticResource ("UpdateTime_Label");
		stackLayout1.Children.Add (blinkLabel);
		stackLayout.Children.Add (stackLayout1);
		var grid = new Xamarin.Forms.Grid ();
		grid.Style = (Style)FindStaticResource ("Grid_Header");
		grid.ColumnDefinitions.Add (new Xamarin.Forms.ColumnDefinition{ Width = (Xamarin.Forms.GridLength)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*") } );
		grid.ColumnDefinitions.Add (new Xamarin.Forms.ColumnDefinition{ Width = (Xamarin.Forms.GridLength)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*") } );
		grid.ColumnDefinitions.Add (new Xamarin.Forms.ColumnDefinition{ Width = (Xamarin.Forms.GridLength)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*") } );
		grid.RowDefinitions.Add (new Xamarin.Forms.RowDefinition{ Height = (Xamarin.Forms.GridLength)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("auto") } );
		var label1 = new Xamarin.Forms.Label ();
		label1.SetValue (Grid.ColumnProperty, 0);
		label1.SetValue (Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness (0, 5, 0, 0));
		label1.SetValue (Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
		label1.Style = (Style)FindStaticResource ("Grid_Header_Label");
		label1.SetValue (Label.TextProperty, "通貨");
		label1.SetValue (Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
		grid.Children.Add (label1);
		var label2 = new Xamarin.Forms.Label ();
		label2.SetValue (Grid.ColumnProperty, 1);
		label2.SetValue (Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness (0, 5, 15, 0));
		label2.SetValue (Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
		label2.Style = (Style)FindStaticResource ("Grid_Header_Label");
		label2.SetValue (Label.TextProperty, "Bid");
		label2.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Fill);
		label2.SetValue (Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
		grid.Children.Add (label2);
		var label3 = new Xamarin.Forms.Label ();
		label3.SetValue (Grid.ColumnProperty, 2);
		label3.SetValue (Xamarin.Forms.View.MarginProperty, new Xamarin.Forms.Thickness (0, 5, 15, 0));
		label3.SetValue (Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
		label3.Style = (Style)FindStaticResource ("Grid_Header_Label");
		label3.SetValue (Label.TextProperty, "Ask");
		label3.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Fill);
		label3.SetValue (Label.VerticalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
		grid.Children.Add (label3);
		stackLayout.Children.Add (grid);
		var listView = new Xamarin.Forms.ListView (Xamarin.Forms.ListViewCachingStrategy.RecycleElement);
		var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope (this) ?? new Xamarin.Forms.Internals.NameScope ();
		Xamarin.Forms.Internals.NameScope.SetNameScope (this, nameScope);
		nameScope.RegisterName ("list", listView);
		if (listView.StyleId == null)
			listView.StyleId = "list";
		list = listView;
		listView.SetValue (Xamarin.Forms.ListView.IsPullToRefreshEnabledProperty, true);
		var binding1 = new Xamarin.Forms.Binding ("PTRVM.IsReloading");
		listView.SetBinding (Xamarin.Forms.ListView.IsRefreshingProperty, binding1);
		var binding2 = new Xamarin.Forms.Binding ("ResultList");
		listView.SetBinding (Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, binding2);
		var binding3 = new Xamarin.Forms.Binding ("PTRVM.ReloadCmd");
		listView.SetBinding (Xamarin.Forms.ListView.RefreshCommandProperty, binding3);
		var binding4 = new Xamarin.Forms.Binding (".");
		binding4.Source = FindStaticResource ("FX_RowHeight");
		listView.SetBinding (Xamarin.Forms.ListView.RowHeightProperty, binding4);
		listView.SetValue (Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.FillAndExpand);
		listView.Behaviors.Add (new AppCommon.NotSelectableListViewBehavior ());
		var itemTemplate = new Xamarin.Forms.DataTemplate ();
		var templateLoader = new ItemTemplateLoader {
			parentValues = new object[] { itemTemplate, listView, stackLayout, this },
			root = this,
		};
		((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
		listView.ItemTemplate = itemTemplate;
		stackLayout.Children.Add (listView);
		Content = stackLayout;
	}

	private object FindStaticResource (string key) {
		if (Resources != null && Resources.TryGetValue (key, out var value))
			return value;
		var appResources = Application.Current?.Resources;
		if (appResources != null && appResources.TryGetValue (key, out value))
			return value;
		throw new System.Collections.Generic.KeyNotFoundException (key);
	}
	}
}
