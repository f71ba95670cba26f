/*
 * Code-behind for a Xamarin.Forms order page, whose behaviour comes from Order2WayPageViewBase and
 * its XAML layout.
 */
using System.Reactive.Disposables;
using FFImageLoading;

using MisaNo.UI.Primitive;

using Trading.Chart;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using AppCommon.Views.OrderPanels;

namespace ElnoRex.Views.OrderPanels
{
    public partial class Order2WayPageView : Order2WayPageViewBase
    {
        public Order2WayPageView ()
        {
           // Builds the XAML-declared controls, so named elements exist only after this call.
           InitializeComponent ();
        }
    }
}
