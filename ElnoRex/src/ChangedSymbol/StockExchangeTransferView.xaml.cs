/*
 * Shows a list of exchange-transfer records built in code: it sets the view's resources (date
 * converter, label styles), then a recycling list bound to DispList builds each row with
 * CreateItemCell and clears any selection.
 */
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views.ChangedSymbol
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockExchangeTransferView : ContentView
    {
        public StockExchangeTransferView()
        {
            // Must run before any row is built, because each row looks up its styles and date
            // converter in the resources set here.
            InitializeComponent();
        }

        /// <summary>
        /// Setting SelectedItem to null re-raises ItemSelected with a null item; this only clears
        /// again, so rows never stay highlighted.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Application.Current must already hold MLabel and NumFontName, or the indexer throws on
        /// load.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());

            var labelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["MLabel"]
            };
            labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["NumFontName"] });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d) });
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            resources.Add(labelStyle);

            var titleStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["MLabel"]
            };
            titleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            titleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            titleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            titleStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 5d) });
            resources.Add("Title_Label", titleStyle);

            Resources = resources;

            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true
            };
            listView.ItemSelected += ItemSelected;
            listView.SetBinding(ListView.ItemsSourceProperty, "DispList");
            listView.ItemTemplate = new DataTemplate(CreateItemCell);

            Content = listView;
        }
    }
}
