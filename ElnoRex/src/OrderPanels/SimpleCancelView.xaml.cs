/*
 * Content view whose compiled XAML layout is loaded by its constructor.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleCancelView : ContentView
    {
        public SimpleCancelView()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }

        void DummyCmd(object sender, EventArgs e)
        {
        }
    }
}
