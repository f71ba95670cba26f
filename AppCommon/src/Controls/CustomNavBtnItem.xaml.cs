/*
 * A Xamarin.Forms navigation button that shows either an image or text and runs a bound command
 * when tapped. A capturing TouchEffect sends press, release, enter and exit events to
 * Effect_TouchAction, which uses GetImage to switch between the highlighted, normal and disabled
 * images, and runs the command on a release that ends an uninterrupted press. The change callbacks
 * of the image and text properties call SetIsVisible to recompute IsTextVisible and
 * IsImageVisible. ImageSourceOb lets an observable push images onto the main thread, and Dispose
 * ends that subscription.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Windows.Input;
using AppCommon.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AppCommon.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavBtnItem : ContentView, IDisposable
    {
        /// <summary>
        /// Set on press and cleared on release or when the finger slides off the button, so only
        /// a Released that ends an uninterrupted press runs the command.
        /// </summary>
        private bool fPress = false;

        public CustomNavBtnItem()
        {
            InitializeComponent();
            // An application-level "CustomNavBtn" template takes precedence over the one in this
            // view's own Resources, which exist only after InitializeComponent has run; if neither
            // is a ControlTemplate, the `as` cast leaves the template null.
            ControlTemplate = Application.Current.Resources.ContainsKey("CustomNavBtn") ? Application.Current.Resources["CustomNavBtn"] as ControlTemplate : Resources["CustomNavBtn"] as ControlTemplate;
            var effect = new TouchEffect() {Capture = true};
            effect.TouchAction += Effect_TouchAction;
            Effects.Add(effect);
        }

        void Effect_TouchAction(object sender, TouchActionEventArgs args)
        {
            // Entered highlights without setting fPress, so a finger that slides off and back on
            // shows the highlight, but its Released will not run the command.
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    ImageSource = GetImage(true);
                    fPress = true;
                    break;
                case TouchActionType.Released:
                    if(fPress)
                    {
                        fPress = false;
                        // The command runs before the image is reset, and both arguments are null
                        // because the handler ignores them.
                        TapGestureRecognizer_OnTapped(null, null);
                    }
                    ImageSource = GetImage(false);
                    break;

                case TouchActionType.Entered:
                    ImageSource = GetImage(true);
                    break;

                case TouchActionType.Exited:
                    fPress = false;
                    ImageSource = GetImage(false);
                    break;
            }
        }

        public static readonly BindableProperty BackColorProperty = BindableProperty.Create("BackColor", typeof(Color), typeof(CustomNavBtnItem), Color.Transparent, BindingMode.OneWay, null, null);

        public Color BackColor
        {
            get { return (Color)GetValue(BackColorProperty); } set { SetValue(BackColorProperty, value); }
        }

        /// <summary>
        /// The new NormalImage is displayed only when nothing is shown yet, so a later change does
        /// not replace the current image until the next touch event calls GetImage.
        /// </summary>
        public static readonly BindableProperty NormalImageProperty = BindableProperty.Create("NormalImage", typeof(ImageSource), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) =>
        {
            if (((CustomNavBtnItem)bindableObject).ImageSource == null)
            {
                ((CustomNavBtnItem)bindableObject).ImageSource = newValue as ImageSource;
            }
            ((CustomNavBtnItem)bindableObject).SetIsVisible();
        });
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); } set { SetValue(NormalImageProperty, value); }
        }

        public static readonly BindableProperty DisableImageProperty = BindableProperty.Create("DisableImage", typeof(ImageSource), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) =>
        {
            ((CustomNavBtnItem)bindableObject).DisableImage = newValue as ImageSource;
            ((CustomNavBtnItem)bindableObject).SetIsVisible();
        });
        public ImageSource DisableImage
        {
            get { return (ImageSource)GetValue(DisableImageProperty); } set { SetValue(DisableImageProperty, value); }
        }

        public static readonly BindableProperty HilightImageProperty = BindableProperty.Create("HilightImage", typeof(ImageSource), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) =>
        {
            ((CustomNavBtnItem)bindableObject).HilightImage = newValue as ImageSource;
            ((CustomNavBtnItem)bindableObject).SetIsVisible();
        });
        public ImageSource HilightImage
        {
            get { return (ImageSource)GetValue(HilightImageProperty); } set { SetValue(HilightImageProperty, value); }
        }

        /// <summary>
        /// SetIsVisible reads only NormalImage and Text, so changing the displayed image leaves
        /// both visibility flags as they were.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) =>
        {
            ((CustomNavBtnItem)bindableObject).SetIsVisible();
        });
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); } set { SetValue(ImageSourceProperty, value); }
        }
        void ImageSourcePropertyChanged(ImageSource newValue)
        {
            SetIsVisible();
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) =>
        {
            ((CustomNavBtnItem)bindableObject).TextPropertyChanged((string)newValue);
        });
        public string Text
        {
            get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); }
        }
        void TextPropertyChanged(string newValue)
        {
            SetIsVisible();
        }

        /// <summary>
        /// Holds the subscription to the current ImageSourceOb, so that it can be ended when the
        /// observable is replaced or the view is disposed.
        /// </summary>
        private IDisposable? _imageDisp;
		private IObservable<FileImageSource>? _imageSourceOb;
		public IObservable<FileImageSource>? ImageSourceOb
		{
			get => _imageSourceOb;
			// The old subscription is disposed before the new one starts, so only one observable
			// drives the image at a time, and assigning null stops the updates. Each value is
			// applied on the main thread because the observable may emit on another thread, and a
			// later touch event still overwrites it through GetImage.
			set
			{
       			_imageSourceOb = value;
				_imageDisp?.Dispose();
				_imageDisp = _imageSourceOb?.Subscribe(x => Device.BeginInvokeOnMainThread(() => ImageSource = x));
			}
		}
		
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(CustomNavBtnItem), default(Color), BindingMode.OneWay, null,
                (bindableObject, oldValue, newValue) =>
                {
                    ((CustomNavBtnItem)bindableObject).TextColorPropertyChanged((Color)newValue);
                });
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); }
        }
        void TextColorPropertyChanged(Color newValue)
        {
        }

        public static readonly BindableProperty IsTextVisibleProperty = BindableProperty.Create("IsTextVisible", typeof(bool), typeof(CustomNavBtnItem), false, BindingMode.OneWay, null, null);
        public bool IsTextVisible
        {
            get { return (bool)GetValue(IsTextVisibleProperty); } set { SetValue(IsTextVisibleProperty, value); }
        }

        public static readonly BindableProperty IsImageVisibleProperty = BindableProperty.Create("IsImageVisible", typeof(bool), typeof(CustomNavBtnItem), false, BindingMode.OneWay, null, null);
        public bool IsImageVisible
        {
            get { return (bool)GetValue(IsImageVisibleProperty); } set { SetValue(IsImageVisibleProperty, value); }
        }
        /// <summary>
        /// Text appears only as a fallback for a missing image. For example, with NormalImage null
        /// and Text "Home", the text shows and the image is hidden. Once NormalImage is set, only
        /// the image shows, whatever the text. With no image and empty text, neither shows.
        /// </summary>
        private void SetIsVisible()
        {
            var normalImage = NormalImage;
            var text = Text;
            IsTextVisible = normalImage == null && !string.IsNullOrEmpty(text);
            IsImageVisible = normalImage != null;
        }
        /// <summary>
        /// The command receives a null parameter and is skipped when it is unset or
        /// CanExecute(null) returns false.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object? sender, EventArgs e)
        {
            if (Command != null && Command.CanExecute(null)) Command.Execute(null);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(CustomNavBtnItem), null, BindingMode.OneWay, null, (bindableObject, oldValue, newValue) => {
            // On iOS the handler below is skipped, so IsCommandEnabled stays at its default of
            // true and CanExecuteChanged is never observed. In that case GetImage chooses the
            // disabled image from IsEnabled alone.
            if(Device.RuntimePlatform!="iOS"){
                ((CustomNavBtnItem)bindableObject).OnCommandPropertyChanged(bindableObject, oldValue, newValue);
            }
        });
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); }
        }
        private void OnCommandPropertyChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            // Detaching from the old command stops it from updating this button after it has been
            // replaced.
            var oldCommand = oldValue as ICommand;
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= OnCanExecuteChanged;
            }

            var newCommand = newValue as ICommand;
            if (newCommand != null)
            {
                // Command already holds the new value when this callback runs. If the new command
                // is null, IsCommandEnabled keeps its last value.
                IsCommandEnabled = Command.CanExecute(null);
                newCommand.CanExecuteChanged += OnCanExecuteChanged;
            }
        }
        private void OnCanExecuteChanged(object? sender, EventArgs args)
        {
            IsCommandEnabled = Command.CanExecute(null);
        }
        /// <summary>
        /// Defaults to true, so a button without a command is not shown as disabled.
        /// </summary>
        public static readonly BindableProperty IsCommandEnabledProperty = BindableProperty.Create("IsCommandEnabled", typeof(bool), typeof(CustomNavBtnItem), true, BindingMode.OneWay, null, null);
        public bool IsCommandEnabled
        {
            get { return (bool)GetValue(IsCommandEnabledProperty); } set { SetValue(IsCommandEnabledProperty, value); }
        }
        /// <summary>
        /// A highlight falls back to NormalImage when no HilightImage is set. With no DisableImage,
        /// the normal image is always used. Otherwise the disabled image appears when either the
        /// view or the command is disabled: for example, IsEnabled true and IsCommandEnabled false
        /// yield DisableImage.
        /// </summary>
        private ImageSource GetImage(bool isHilighted)
        {
            if (isHilighted)
                return HilightImage != null ? HilightImage : NormalImage;
            if (DisableImage == null)
                return NormalImage;

            return IsEnabled && IsCommandEnabled ? NormalImage : DisableImage;
        }

        /// <summary>
        /// Only the observable subscription is ended, and the touch handler stays attached to the
        /// effect.
        /// </summary>
        public void Dispose()
        {
            _imageDisp?.Dispose();
        }
    }
}
