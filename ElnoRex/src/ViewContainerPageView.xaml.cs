/*
 * Hooks a XAML-defined page into its shared base page by handing the base the named carousel and
 * indicator stack. It also adds two bindable properties, tab visibility (default true) and tab
 * button count (default 3), and mirrors count changes onto a named tab control.
 */
namespace ElnoRex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using AppCommon;
    using AppCommon.Views;
    using MisaNo.UI.Primitive;

    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ViewContainerPageView : ViewContainerPageViewBase
	{
        #region xaml components
        /// <summary>
        /// These return fields that InitializeComponent assigns, so they are null before it runs.
        /// </summary>
        protected override CarouselLayout Carousel => carousel;
        protected override StackLayout CircleStack => circleStack;
        #endregion

        public ViewContainerPageView ()
		{
            IsFooterVisible = false;

            InitializeComponent ();

            // Must follow InitializeComponent, because the base reads Carousel and CircleStack,
            // which are only set once the XAML has loaded.
            PostInitializeComponent ();
        }

        #region Properties
        public bool IsTabVisible {
            get { return (bool)GetValue (IsTabVisibleProperty); }
            set { SetValue (IsTabVisibleProperty, value); }
        }

	    public int TabBtnCount {
	        get { return (int) GetValue (TabBtnCountProperty); }
	        set { SetValue (TabBtnCountProperty, value); }
	    }
#endregion

        #region BindableProperties
        public static readonly BindableProperty IsTabVisibleProperty =
            BindableProperty.Create("IsTabVisible", typeof(bool), typeof(ViewContainerPageView), true, BindingMode.OneWay);
        public static readonly BindableProperty TabBtnCountProperty = 
            BindableProperty.Create(nameof(TabBtnCount), typeof(int), typeof(ViewContainerPageView), 3, BindingMode.OneWay, propertyChanged: TabCountChanged);
        #endregion
        #region event handlers
        /// <summary>
        /// Xamarin.Forms calls this only when the value actually changes, so the default of 3 is
        /// never copied to PaneCount.
        /// </summary>
        static void TabCountChanged (BindableObject bindableObject, object oldValue, object newValue)
        {
            var view = (ViewContainerPageView)bindableObject;
            view._nametab.PaneCount = (int)newValue;
        }
	    #endregion
    }
}
