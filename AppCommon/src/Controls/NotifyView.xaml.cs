/*
 * Shows a notification message in a view whose label text and spacer row height come from bindable
 * properties, and maps a notification type to a title background colour. Setting Message or
 * SpaceRowHeight pushes the new value straight into elements named in the XAML, so these setters
 * only take effect after InitializeComponent has created those elements.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using MELSALIN.Model;

namespace AppCommon.Controls
{
    public partial class NotifyView : ContentView
    {
        /// <summary>
        /// Float, default 0; each change is passed by the callback to the spacer row's Height.
        /// </summary>
        public static readonly BindableProperty SpaceRowHeightProperty =
            BindableProperty.Create(nameof(SpaceRowHeight), typeof(float), typeof(NotifyView), default(float),
                propertyChanged: (bindableObject, oldValue, newValue) => ((NotifyView)bindableObject).SpaceRowHeightPropertyChanged((float)newValue));

        /// <summary>スペース行の高さ</summary>
        public float SpaceRowHeight
        {
            get { return (float)GetValue(SpaceRowHeightProperty); }
            set { SetValue(SpaceRowHeightProperty, value); }
        }

        // Message BindableProperty
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(NotifyView), null,
                propertyChanged: (bindableObject, oldValue, newValue) => ((NotifyView)bindableObject).MessagePropertyChanged((string)newValue));

        /// <summary>通知メッセージ</summary>
        public string Message
        {
            get
            { return (string)GetValue(MessageProperty); }
            set
            { SetValue(MessageProperty, value); }
        }
        private void MessagePropertyChanged(string newValue)
        {
            msgLbl.Text = newValue;
            // Arranges the children again within the current bounds, so the label's new text is
            // laid out without waiting for the next layout pass.
            Layout(Bounds);
        }

        private void SpaceRowHeightPropertyChanged(float newValue)
        {
            spaceRow.Height = newValue;
        }
        
        /// <summary>コンストラクタ</summary>
        public NotifyView()
        {
            InitializeComponent();
        }

    }

    public static class NotifyUtil
    {
        /// <summary>
        /// Only side-bearing types are split by side: Buy gets the buy colour and any other side
        /// gets the sell colour. Every other notification type gets the unknown colour.
        /// </summary>
        public static Color NotifyTypeToBkColor(this NotifyType nType)
        {
            if (nType.IsNTSide)
            {
                var c = (NotifyType.NTSide)nType;
                if (c.side == MELSALIN.Model.BaseDef.Side.Buy)
                    return "NotifyBuyTitleColor".ToColor();
                else
                    return "NotifySellTitleColor".ToColor();
            }
            else
                return "OrdUnknownTitleColor".ToColor();
        }
    }


}
