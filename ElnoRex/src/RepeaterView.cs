using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    /// <summary>
    /// A stack that shows one view per item of ItemsSource, built from ItemTemplate (a ViewCell's
    /// View, or the View the template creates), with the item as its BindingContext. The children are
    /// built again whenever the source or the template changes, or the source's collection changes.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
            propertyChanged: (b, o, n) => ((RepeaterView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
            propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newSource is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            Populate();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Populate();

        void Populate()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;
            foreach (object item in ItemsSource)
            {
                DataTemplate template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                object content = template.CreateContent();
                View view = content is ViewCell cell ? cell.View : content as View;
                if (view == null) continue;
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
