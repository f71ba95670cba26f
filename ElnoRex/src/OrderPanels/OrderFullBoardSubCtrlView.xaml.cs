/*
 * Hands two named elements from the XAML layout to its base class through overridden View
 * properties.
 */
using AppCommon.Views.OrderPanels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderFullBoardSubCtrlView : OrderFullBoardSubCtrlViewBase
    {
        protected override View SinyouCtrls => sinyouCtrls;

        protected override View HaseiCtrls    => haseiCtrls;
    
        public OrderFullBoardSubCtrlView()
        {
            // The overridden properties return null until this call loads the XAML and assigns the
            // named fields.
            InitializeComponent();
        }
    }
}
