using Xamarin.Forms;

namespace AppCommon.Views
{
    /// <summary>
    /// An image button whose enabled state can be bound through IsEnable (ElnoRex binds a view
    /// model's availability to it); IsEnable sets IsEnabled.
    /// </summary>
    public class ImageButton : Xamarin.Forms.ImageButton
    {
        public static readonly BindableProperty IsEnableProperty = BindableProperty.Create(
            nameof(IsEnable), typeof(bool), typeof(ImageButton), true,
            propertyChanged: (bindable, oldValue, newValue) => ((ImageButton)bindable).IsEnabled = (bool)newValue);

        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }
    }
}
