/*
 * A button built from two XAML children: _face draws it and _tapview detects taps. Bindable
 * properties push their values into those children through change callbacks. A tap runs OnTapped,
 * which flashes the face from a lighter shade back to its resting background and then queues
 * Command on the main thread. _orgBack keeps that resting colour, so each flash fades back to it
 * and not to a colour left mid-fade. Disabling the control dims it to 0.4 opacity.
 */
using System.Windows.Input;
using Xamarin.Forms;
using AppCommon.Utils;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace ElnoRex.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LongTapBtn : ContentView {
        /// <summary>
        /// Forwarded straight to _tapview on change; the control itself never reads it.
        /// </summary>
        public static readonly BindableProperty InterceptTapEventProperty =
            BindableProperty.Create(propertyName: "InterceptTapEvent",
                                    returnType: typeof(bool),
                                    declaringType: typeof(LongTapBtn),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    validateValue: null,
                                    propertyChanged: (bindableObject, oldValue, newValue) => {
                                        var control = bindableObject as LongTapBtn;
                                        if (control != null) {
                                            control._tapview.InterceptTapEvent = (bool)newValue;
                                        }
                                    }
                                    );
        public bool InterceptTapEvent {
            get { return (bool)GetValue(InterceptTapEventProperty); }
            set { SetValue(InterceptTapEventProperty, value); }
        }

        /// <summary>
        /// No change callback, because Command is read at tap time; rebinding it takes effect on
        /// the next tap.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(propertyName: "Command",
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(LongTapBtn),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    validateValue: null
                                    );
        public ICommand Command {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Setting a template resets _orgBack to Default, so the next tap captures the resting
        /// background again from the new face.
        /// </summary>
        public static readonly BindableProperty TemplateProperty =
            BindableProperty.Create(propertyName: "Template",
                                    returnType: typeof(ControlTemplate),
                                    declaringType: typeof(LongTapBtn),
                                    defaultValue: null,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    validateValue: null,
                                    propertyChanged: (bindableObject, oldValue, newValue) => {
                                        var control = bindableObject as LongTapBtn;
                                        if (control != null) {
                                            control._orgBack = Color.Default;
                                            control._face.ControlTemplate = (ControlTemplate)newValue;
                                        }
                                    }
            );
        public ControlTemplate Template {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        /// <summary>
        /// Xamarin runs the callback only when the value changes, so the face keeps its XAML text
        /// colour until ForeColor is assigned.
        /// </summary>
        public static readonly BindableProperty ForeColorProperty =
            BindableProperty.Create(propertyName: "ForeColor",
                                    returnType: typeof(Color),
                                    declaringType: typeof(LongTapBtn),
                                    defaultValue: Color.White,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    validateValue: null,
                                    propertyChanged: (bindableObject, oldValue, newValue) => {
                                        var control = bindableObject as LongTapBtn;
                                        if (control != null) {
                                            control._face.TextColor = (Color)newValue;
                                        }
                                    }
            );
        public Color ForeColor {
            get { return (Color)GetValue(ForeColorProperty); }
            set { SetValue(ForeColorProperty, value); }
        }

        /// <summary>
        /// Updates both the face and _orgBack, so later flashes return to the new colour.
        /// </summary>
        public static readonly BindableProperty BackColorProperty =
            BindableProperty.Create(propertyName: "BackColor",
                                    returnType: typeof(Color),
                                    declaringType: typeof(LongTapBtn),
                                    defaultValue: Color.Gray,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    validateValue: null,
                                    propertyChanged: (bindableObject, oldValue, newValue) => {
                                        var control = bindableObject as LongTapBtn;
                                        if (control != null) {
                                            control._orgBack = (Color)newValue;
                                            control._face.BackColor = (Color)newValue;
                                        }
                                    }
            );
        public Color BackColor {
            get { return (Color)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }
        
        /// <summary>
        /// Default means "not captured yet"; OnTapped fills it in from the face on the first tap.
        /// </summary>
        Color _orgBack = Color.Default;

        public LongTapBtn() {
            InitializeComponent();

            // Routes every detected tap through OnTapped, so the enabled check and the flash apply
            // to it.
            _tapview.Command = new Command(() => OnTapped());
            // A press held steps again at the buttons' intervals (a press with none has no repeat to start).
            _tapview.Intervals = AppCommon.UIUtil.BtnIntervals;
        }

        /// <summary>
        /// Reapplies the bound Template to the face each time the binding context changes, when a
        /// template is set.
        /// </summary>
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            if (Template != null) {
                this._face.ControlTemplate = Template;
            }
        }

        /// <summary>
        /// Public, so it can also be called directly; a disabled control neither flashes nor runs
        /// Command.
        /// </summary>
        public void OnTapped() {
            if (!this.IsEnabled) {
                return;
            }

            // A face with a Default background has no colour to lighten, so the flash is skipped
            // but Command still runs.
            if (this._face.BackColor != Color.Default) {
                // Example: after a new Template, _orgBack is Default, so a face showing gray makes
                // gray the resting colour for this and later taps.
                if (_orgBack == Color.Default) _orgBack = this._face.BackColor;
                // The fade starts 0.2 brighter in luminosity than the resting colour (0.5 becomes
                // 0.7) and ends at it over a duration of 100.
                ElnoRex.Effects.ViewEffects.ColorTo(this._face, _orgBack.AddLuminosity(0.2), _orgBack, (c) => this._face.BackColor = c, 100);
            }

            // Queued, not run inline, so OnTapped returns before the command runs; a null Command
            // is skipped.
            Device.BeginInvokeOnMainThread(() => {
                Command?.Execute(null);
            });
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            // Opacity follows IsEnabled: 1 when enabled, 0.4 when disabled.
            if (propertyName == IsEnabledProperty.PropertyName) this.Opacity = IsEnabled ? 1 : 0.4;
        }
    }
}
