/*
 * Builds a tappable control from two layers: a base layer that shows the button and a tap layer
 * that flashes and fades on each tap. The BackLayer and FrontLayer templates go to the base and
 * tap layers through their change callbacks. Text, TextColor and FontSize are copied into both
 * layers from OnPropertyChanged. The constructor first runs InitializeComponent, which creates the
 * layers, and then adds a tap recognizer. That recognizer checks the bound command, plays the fade
 * and then executes the command with a null parameter.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace AppCommon.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TapFadeButton : ContentView
	{
		#region BindablePropertyStuff

		/// <summary>
		/// The default color is looked up by name through UIUtil.ToColor once, when this static
		/// field is created, and shared by all instances. The value reaches the layers through
		/// OnPropertyChanged, not through this callback.
		/// </summary>
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
			"TextColor",
			typeof(Color),
            typeof(TapFadeButton),
			UIUtil.ToColor("ContentMainColor"),
			BindingMode.OneWay,
			propertyChanged: (bindable, oldValue, newValue) => 
			{
			}
		);

        public static readonly BindableProperty BackLayerProperty = BindableProperty.Create(
            "BackLayer",
            typeof(ControlTemplate),
            typeof(TapFadeButton),
            null,
            BindingMode.OneWay,
            propertyChanged: (bindableObject, oldValue, newValue) =>
            {
                ((TapFadeButton)bindableObject).BackLayerChanged(newValue as ControlTemplate);
            });

        public static readonly BindableProperty FrontLayerProperty = BindableProperty.Create(
            "FrontLayer",
            typeof(ControlTemplate),
            typeof(TapFadeButton),
            null,
            BindingMode.OneWay,
            propertyChanged: (bindableObject, oldValue, newValue) =>
            {
                ((TapFadeButton)bindableObject).FrontLayerChanged(newValue as ControlTemplate);
            });

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
			"Command",
			typeof(ICommand),
			typeof(TapFadeButton)
		);

		public static readonly BindableProperty TextProperty = BindableProperty.Create(
			"Text",
			typeof(string),
			typeof(TapFadeButton),
			""
		);

		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
			"FontSize",
			typeof(double),
			typeof(TapFadeButton),
			16.0
		);

        public static readonly BindableProperty IsImageVisibleProperty = BindableProperty.Create(
            "IsImageVisible",
            typeof(bool),
            typeof(TapFadeButton),
            false
        );

        public Color TextColor 
		{
			get { return (Color)GetValue (TextColorProperty); }
			set { SetValue (TextColorProperty, value); }
		}

        public ControlTemplate BackLayer
        {
            get { return (ControlTemplate)GetValue(BackLayerProperty); }
            set { SetValue(BackLayerProperty, value); }
        }

        /// <summary>
        /// A null template is ignored, so setting BackLayer back to null leaves the base layer's
        /// previous template in place.
        /// </summary>
        public void BackLayerChanged(ControlTemplate template)
        {
            if (template == null)
                return;
            _baseLayer.ControlTemplate = template;
        }

        public ControlTemplate FrontLayer
        {
            get { return (ControlTemplate)GetValue(FrontLayerProperty); }
            set { SetValue(FrontLayerProperty, value); }
        }

        /// <summary>
        /// As with BackLayer, a null template is ignored and the tap layer keeps its last template.
        /// </summary>
        public void FrontLayerChanged(ControlTemplate template)
        {
            if (template == null)
                return;
            _tapLayer.ControlTemplate = template;
        }

        public ICommand Command 
		{ 
			get { return (ICommand)GetValue (CommandProperty); }
			set { SetValue (CommandProperty, value); }
		}

		public string Text 
		{ 
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public double FontSize
		{ 
			get { return (double)GetValue (FontSizeProperty); }
			set { SetValue (FontSizeProperty, value); }
		}

        public bool IsImageVisible
        {
            get { return (bool)GetValue(IsImageVisibleProperty); }
            set { SetValue(IsImageVisibleProperty, value); }
        }

        public TapFadeButton()
		{
			// This has to run before the recognizer is added and before any layer is touched,
			// because it creates _baseLayer and _tapLayer from the XAML.
			InitializeComponent ();

			this.GestureRecognizers.Add (new TapGestureRecognizer 
				{
					Command = new Command (() =>
						{
							// With no command bound, the fade still plays. With a command whose
							// CanExecute(null) is false, the tap does nothing at all, not even the
							// fade.
							if (Command != null && !Command.CanExecute (null))
								return;
							
                            // The layer is reset to visible at full opacity and then faded to 0
                            // over 200 ms. FadeTo is not awaited, so the command runs as the fade
                            // starts. Afterwards the layer stays IsVisible and is hidden only by
                            // its zero opacity.
                            _tapLayer.IsVisible = true;
                            _tapLayer.Opacity = 1.0;
                            _tapLayer.FadeTo(0.0, 200, Easing.Linear);

							Command?.Execute(null);
						})
				});
		}

		protected override void OnBindingContextChanged ()
		{
            base.OnBindingContextChanged();
        }

		protected override void OnPropertyChanged ([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged (propertyName);

			// Values are copied to both layers only when a change is raised, so a property left at
			// its default (empty text, size 16) is never pushed into the layers.
			if (propertyName == TextProperty.PropertyName)
			{
                _baseLayer.Text = Text;
                _tapLayer.Text = Text;
			}
			else if (propertyName == TextColorProperty.PropertyName)
			{
                _baseLayer.TextColor = TextColor;
                _tapLayer.TextColor = TextColor;
			}
			else if (propertyName == FontSizeProperty.PropertyName)
			{
                _baseLayer.FontSize = FontSize;
                _tapLayer.FontSize = FontSize;
			}
        }
		#endregion
	}
}
