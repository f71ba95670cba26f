/*
 * A tappable ContentView that forwards its colors and control template to the inner _face element
 * and turns taps into a Clicked event or a Command call. The bound command's CanExecute and
 * IsEnabled set the opacity: 1.0 when enabled and 0.4 when dimmed. The subscription to the
 * command's CanExecuteChanged is managed across OnPropertyChanging, OnPropertyChanged and Dispose,
 * so each command holds the handler only while it is bound.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RButton : ContentView , IDisposable
    {
        /// <summary>
        /// The default is read once, through UIUtil.ToColor, when the type is initialized; later
        /// changes are copied onto _face.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RButton), UIUtil.ToColor("ContentMainColor"),
            propertyChanged: (bindableObject, oldValue, newValue) => {
                var btn = (RButton)bindableObject;
                btn._face.TextColor = (Color)newValue;
            });
        /// <summary>
        /// Mirrors TextColorProperty, but copies the value to _face.BackColor.
        /// </summary>
        public static readonly BindableProperty BackColorProperty = BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(RButton), UIUtil.ToColor("AccentOffColor"),
            propertyChanged: (bindableObject, oldValue, newValue) => {
                var btn = (RButton)bindableObject;
                btn._face.BackColor = (Color)newValue;
            });
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RButton), null);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RButton), "");

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RButton), UIUtil.ToDouble("BtnCorderRadius", 17));

        /// <summary>
        /// Only a non-null source turns IsImageVisible on; setting the source back to null leaves
        /// IsImageVisible as it was.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(RButton), null,
            propertyChanged: (bindableObject, oldValue, newValue) => {
                if (newValue != null){
                    var btn = (RButton)bindableObject;
                    btn.IsImageVisible = true;
                }
            });

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(RButton), 16.0);

        public static readonly BindableProperty IsImageVisibleProperty = BindableProperty.Create(nameof(IsImageVisible), typeof(bool), typeof(RButton), false);

        /// <summary>
        /// A null template is ignored, so clearing Template keeps whatever template _face already
        /// has.
        /// </summary>
        public static readonly BindableProperty TemplateProperty = BindableProperty.Create(nameof(Template), typeof(ControlTemplate), typeof(RButton), null,
            propertyChanged: (bindableObject, oldValue, newValue) => { 
            if (newValue != null) {
                var btn = (RButton)bindableObject;
                btn.SetTemplate(newValue as ControlTemplate);
            }
        });

        public static readonly BindableProperty AdjustFontSizeProperty = BindableProperty.Create(nameof(AdjustFontSize), typeof(bool), typeof(RButton), false);


        public Color TextColor { set => SetValue(TextColorProperty, value); get => (Color)GetValue(TextColorProperty); }
        public Color BackColor { set => SetValue(BackColorProperty, value); get => (Color)GetValue(BackColorProperty); }
        public ICommand Command { set => SetValue(CommandProperty, value); get => (ICommand)GetValue(CommandProperty); }
        public string Text { set => SetValue(TextProperty, value); get => (string)GetValue(TextProperty); }
        public double CornerRadius { set => SetValue(CornerRadiusProperty, value); get => (double)GetValue(CornerRadiusProperty); }
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ImageSource { set => SetValue(ImageSourceProperty, value); get => (ImageSource)GetValue(ImageSourceProperty); }
        public double FontSize { set => SetValue(FontSizeProperty, value); get => (double)GetValue(FontSizeProperty); }
        public bool IsImageVisible { set => SetValue(IsImageVisibleProperty, value); get => (bool)GetValue(IsImageVisibleProperty); }
        public ControlTemplate Template { set => SetValue(TemplateProperty, value); get => (ControlTemplate)GetValue(TemplateProperty); }
        public bool AdjustFontSize { set => SetValue(AdjustFontSizeProperty, value); get => (bool)GetValue(AdjustFontSizeProperty); }


        /// <summary>
        /// The property callbacks above dereference _face, so they depend on InitializeComponent
        /// having run first.
        /// </summary>
        public RButton()
        {
            InitializeComponent();

        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == IsEnabledProperty.PropertyName)
            {
                // Full opacity needs IsEnabled and, when a command is bound, its CanExecute(null)
                // being true; otherwise the button dims to 0.4.
                base.Opacity = (base.IsEnabled && (Command == null || IsCommanEnable)) ? 1.0 : 0.4;
            }
            else if (propertyName == CommandProperty.PropertyName)
            {
                // The new command gets the handler here; OnPropertyChanging has already removed it
                // from the previous command.
                if (Command != null) {
                    Command.CanExecuteChanged += Command_CanExecuteChanged;
                }
                // Unlike the IsEnabled branch, this always asks IsCommanEnable, so assigning a
                // null command gives 0.4.
                base.Opacity = (base.IsEnabled && IsCommanEnable) ? 1.0 : 0.4;
            }
        }

        /// <summary>
        /// This runs before the new value is stored, so Command is still the old command when the
        /// handler is removed.
        /// </summary>
        protected override void OnPropertyChanging([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanging(propertyName);

            if (propertyName == CommandProperty.PropertyName && Command != null)
            {
                Command.CanExecuteChanged -= Command_CanExecuteChanged;
            }
        }

        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Only CanExecute decides the opacity here; IsEnabled is not consulted.
            base.Opacity = IsCommanEnable ? 1.0 : 0.4;
        }

        public event EventHandler Clicked;
        /// <summary>
        /// Any Clicked subscriber takes precedence, and then the command is not run at all. The
        /// command runs only when Clicked has no subscribers and CanExecute(null) returns true. The
        /// sender passed on is the tap's sender, not necessarily this control.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            if (Clicked != null)
            {
                Clicked(sender, e);
            }
            else if (Command?.CanExecute(null) ?? false)
            {
                Command?.Execute(null);
            }
        }

        /// <summary>
        /// Detaches the handler from the current command without clearing Command, so the binding
        /// itself stays in place.
        /// </summary>
        public void Dispose()
        {
            if(Command != null){ 
                Command.CanExecuteChanged -= Command_CanExecuteChanged;
            }
        }

        public bool IsCommanEnable
        {
            get
            {
                // With no command bound this is false, so the IsEnabled check above reads it only
                // when a command is bound.
                return (this.Command == null) ? false : this.Command.CanExecute(null);
            }
        }

        /// <summary>
        /// Also called from the Template property callback; calling it directly bypasses the
        /// Template property's stored value.
        /// </summary>
        public void SetTemplate(ControlTemplate template){
            _face.ControlTemplate = template;
        }
    }
}
