/*
 * Compiled XAML page whose generated carousel and circleStack controls back the base class's
 * abstract layout properties, with base setup run after loading.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewContainerPageView : ViewContainerPageViewBase
    {
        protected override CarouselLayout Carousel => carousel;
        protected override StackLayout CircleStack => circleStack;
        public ViewContainerPageView()
        {
            InitializeComponent();
            // Follows InitializeComponent, which assigns carousel and circleStack; before it those
            // properties return null.
            PostInitializeComponent();
        }
    }
}
