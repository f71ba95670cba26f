/*
 * Base view for price info. Subclasses supply three child views, and three bindable booleans, each
 * defaulting to true with two-way binding, show or hide them. Each property-changed callback casts
 * the bindable object to this type and sets IsVisible on the matching view, so setting the
 * property from code or a binding hides or shows that element.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PriceInfoViewBase : ContentView
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so the default of true never
        /// calls it. Child views keep their own initial visibility until a different value is set.
        /// </summary>
        public static readonly BindableProperty TradValueVisibleProperty =
            BindableProperty.Create(propertyName: "TradValueVisible",
                                        returnType: typeof(bool),
                                        declaringType: typeof(PriceInfoViewBase),
                                        defaultValue: true,
                                        defaultBindingMode: BindingMode.TwoWay,
                                        propertyChanged: (bindableObject, oldValue, newValue) =>
                                        {
                                            var view = (PriceInfoViewBase)bindableObject;
                                            view.TradValue.IsVisible = (bool)newValue;
                                        });

        public static readonly BindableProperty AskVolumeVisibleProperty =
            BindableProperty.Create(propertyName: "AskVolumeVisible",
                                        returnType: typeof(bool),
                                        declaringType: typeof(PriceInfoViewBase),
                                        defaultValue: true,
                                        defaultBindingMode: BindingMode.TwoWay,
                                        propertyChanged: (bindableObject, oldValue, newValue) =>
                                        {
                                            var view = (PriceInfoViewBase)bindableObject;
                                            view.AskVolume.IsVisible = (bool)newValue;
                                        });

        public static readonly BindableProperty BidVolumeVisibleProperty =
            BindableProperty.Create(propertyName: "BidVolumeVisible",
                                        returnType: typeof(bool),
                                        declaringType: typeof(PriceInfoViewBase),
                                        defaultValue: true,
                                        defaultBindingMode: BindingMode.TwoWay,
                                        propertyChanged: (bindableObject, oldValue, newValue) =>
                                        {
                                            var view = (PriceInfoViewBase)bindableObject;
                                            view.BidVolume.IsVisible = (bool)newValue;
                                        });

        /// <summary>
        /// Goes through SetValue, so assigning false in code triggers the same callback a binding
        /// would.
        /// </summary>
        public bool TradValueVisible
        {
            get { return (bool)GetValue(TradValueVisibleProperty); }
            set { SetValue(TradValueVisibleProperty, value); }
        }

        public bool AskVolumeVisible
        {
            get { return (bool)GetValue(AskVolumeVisibleProperty); }
            set { SetValue(AskVolumeVisibleProperty, value); }
        }

        public bool BidVolumeVisible
        {
            get { return (bool)GetValue(BidVolumeVisibleProperty); }
            set { SetValue(BidVolumeVisibleProperty, value); }
        }

        /// <summary>
        /// Must return a non-null view by the time a visibility property changes, because the
        /// callbacks use it without a null check.
        /// </summary>
        protected abstract View TradValue { get; }
        protected abstract View AskVolume { get; }
        protected abstract View BidVolume { get; }

        protected PriceInfoViewBase()
        {
        }
    }
}
