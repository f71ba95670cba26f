namespace ElnoRex.Views.OrderPanels {
    using Xamarin.Forms;
    
    
    public partial class AssetView : ContentView {
        
        /// <summary>
        /// Changing ItemTemplate, whether from code or through a binding, runs this callback, which
        /// casts the sender back to AssetView and passes the new template to SetItemTemplate.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(AssetView), default(DataTemplate), propertyChanged: (bindableObject, oldValue, newValue) => ((AssetView)bindableObject).SetItemTemplate((DataTemplate)newValue));
        
        public AssetView() {
            this.InitializeComponent();
        }
        
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
        
        public void SetItemTemplate(DataTemplate template) {
            // A null template, such as when the property is cleared, is ignored, so _itemView
            // keeps the template it already had.
            if (!(template is null)) {
                _itemView.ItemTemplate = template;
            }
        }
    }
}
