/*
 * Content view that lays out one child per item of an IItems source inside a StackLayout named
 * _stack. Each child comes from ItemTemplate or, when that is a DataTemplateSelector, from the
 * template it picks for that item. Source and ItemTemplate trigger a full rebuild, while
 * Orientation and StackHorizontalOption are copied straight onto the stack. The view also rebuilds
 * on every NoTypedItemsChanged event from the source, so nothing is updated item by item. Items
 * appear only once both Source and ItemTemplate are set, in either order.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

using MELSALIN.Common;
using static MELSALIN.Model.Items;

namespace AppCommon.Views {

  public abstract class ItemsViewBase : ContentView {

    /// <summary>
    /// Its change callback swaps the items subscription; Xamarin.Forms runs such callbacks only
    /// when the value actually changes.
    /// </summary>
    public static readonly BindableProperty SourceProperty
      = BindableProperty.Create("Source",
                                typeof(IItems),
                                typeof(ItemsViewBase),
                                null,
                                BindingMode.OneWay,
                                null,
                                (bindableObject, oldValue, newValue) => {
                                  if (bindableObject != null) ((ItemsViewBase)bindableObject).SourcePropertyChanged((IItems)newValue);
                                },
                                null,
                                null,
                                null);
    public IItems Source {
      get { return (IItems)GetValue(SourceProperty); }
      set { SetValue(SourceProperty, value); }
    }

    /// <summary>
    /// The source currently subscribed to, kept so its handler can be removed when Source changes.
    /// </summary>
    private IItems _items;

    /// <summary>
    /// Defaults to Vertical; since the callback runs only on a change, the stack keeps its own
    /// orientation until a different value is set.
    /// </summary>
    public static readonly BindableProperty OrientationProperty
      = BindableProperty.Create("Orientation",
                                typeof(StackOrientation),
                                typeof(ItemsViewBase),
                                StackOrientation.Vertical,
                                BindingMode.OneWay,
                                null,
                                (bindableObject, oldValue, newValue) => {
                                  if (bindableObject != null) ((ItemsViewBase)bindableObject).OrientationPropertyChanged((StackOrientation)newValue);
                                },
                                null,
                                null,
                                null);
    public StackOrientation Orientation {
      get { return (StackOrientation)GetValue(OrientationProperty); }
      set { SetValue(OrientationProperty, value); }
    }

    /// <summary>
    /// As with Orientation, the StartAndExpand default is not pushed to the stack until a different
    /// value is bound.
    /// </summary>
    public static readonly BindableProperty StackHorizontalOptionProperty
      = BindableProperty.Create("StackHorizontalOption",
                                typeof(LayoutOptions),
                                typeof(ItemsViewBase),
                                LayoutOptions.StartAndExpand,
                                BindingMode.OneWay,
                                null,
                                (bindableObject, oldValue, newValue) => {
                                  if (bindableObject != null) ((ItemsViewBase)bindableObject).StackHorizontalOptionPropertyChanged((LayoutOptions)newValue);
                                },
                                null,
                                null,
                                null);
    public LayoutOptions StackHorizontalOption {
      get { return (LayoutOptions)GetValue(StackHorizontalOptionProperty); }
      set { SetValue(StackHorizontalOptionProperty, value); }
    }

    public static readonly BindableProperty ItemTemplateProperty
      = BindableProperty.Create("ItemTemplate",
                                typeof(DataTemplate),
                                typeof(ItemsViewBase),
                                null,
                                BindingMode.OneWay,
                                null,
                                (bindableObject, oldValue, newValue) => {
                                  if (bindableObject != null) ((ItemsViewBase)bindableObject).ItemTemplatePropertyChanged((DataTemplate)newValue);
                                },
                                null,
                                null,
                                null);
    public DataTemplate ItemTemplate {
      get { return (DataTemplate)GetValue(ItemTemplateProperty); }
      set { SetValue(ItemTemplateProperty, value); }
    }

    /// <summary>
    /// Virtual so a subclass can supply its stack by some means other than the _stack name.
    /// </summary>
    public virtual StackLayout Stack => this.FindByName<StackLayout>("_stack");

    public ItemsViewBase() {
    }

    private void SourcePropertyChanged(IItems items) {
      // A new delegate over the same target and method compares equal, so this removes the handler
      // added earlier.
      if (_items != null) _items.NoTypedItemsChanged -= new FSharpHandler<Unit>(_items_ItemsChanged);
      _items = items;
      if (items != null) {
        _items.NoTypedItemsChanged += new FSharpHandler<Unit>(_items_ItemsChanged);
      }
      // Rebuilds even when the new source is null, which leaves the stack empty.
      SetItems();
    }

    private void OrientationPropertyChanged(StackOrientation newValue) {
      Stack.Orientation = newValue;
    }

    private void StackHorizontalOptionPropertyChanged(LayoutOptions newValue) {
      Stack.HorizontalOptions = newValue;
    }

    private void ItemTemplatePropertyChanged(DataTemplate newValue) {
      SetItems();
    }

    private void SetItems() {
      // Old children are dropped first; for example, a source going from 3 to 4 items recreates
      // all 4 views.
      Stack.Children.Clear();
      if (_items != null && ItemTemplate != null) {
        foreach (object o in _items.NoTypedItems) {
          var dts = ItemTemplate as DataTemplateSelector;
          // The selector receives a null container, so it can only choose by the item.
          DataTemplate dt = dts != null ? dts.SelectTemplate(o, null) : ItemTemplate;
          object v = dt.CreateContent();
          var view = v as View;
          if (view != null) {
            view.BindingContext = o;
            Stack.Children.Add(view);
          } else {
            // Content that is not a View is logged and skipped, so the stack may hold fewer
            // children than there are items.
            Log.error(string.Format("o isn't View but {0}", v));
          }
        }
      }
    }

    private void _items_ItemsChanged(object sender, Unit args) {
      SetItems();
    }
  }

}
