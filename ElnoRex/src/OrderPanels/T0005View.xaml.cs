/*
 * A Xamarin.Forms content view whose layout comes entirely from its paired XAML file.
 */
using System.Reactive.Disposables;
using MisaNo.UI.Primitive;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    public partial class T0005View : ContentView
    {
        public T0005View()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
