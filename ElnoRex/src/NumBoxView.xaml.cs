/*
 * Wraps a compiled-XAML content view and exposes two bindable properties that push their values
 * into child elements. InterceptTapEvent is copied onto both _plus and _minus, and IsShowUnit sets
 * the visibility of _unit. Each push happens inside the property-changed callback.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumBoxView : ContentView
    {
        /// <summary>
        /// One value is mirrored onto both _plus and _minus, so a single binding controls tap
        /// interception on both. The default is false.
        /// </summary>
        public static readonly BindableProperty InterceptTapEventProperty =
         BindableProperty.Create("InterceptTapEvent", typeof(bool), typeof(NumBoxView), false, propertyChanged: (bindable, oldValue, newValue) =>
         {
             var l_View = bindable as NumBoxView;
             l_View._plus.InterceptTapEvent = (bool)newValue;
             l_View._minus.InterceptTapEvent = (bool)newValue;
         });
        public bool InterceptTapEvent
        {
            get { return (bool)GetValue(InterceptTapEventProperty); }
            set { SetValue(InterceptTapEventProperty, value); }
        }

        /// <summary>
        /// Toggles _unit.IsVisible directly. The default is true.
        /// </summary>
        public static readonly BindableProperty IsShowUnitProperty =
            BindableProperty.Create("IsShowUnit", typeof(bool), typeof(NumBoxView), true, propertyChanged: (bindable, oldValue, newValue) =>
            {
                var l_View = bindable as NumBoxView;
                l_View._unit.IsVisible = (bool)newValue;
            });
        public bool IsShowUnit
        {
            get { return (bool)GetValue(IsShowUnitProperty); }
            set { SetValue(IsShowUnitProperty, value); }
        }

        public NumBoxView()
        {
            // Builds the XAML-defined children that the property callbacks above read.
            InitializeComponent();
        }
    }
}
