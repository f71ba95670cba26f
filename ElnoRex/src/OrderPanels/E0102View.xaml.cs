/*
 * Content view whose layout comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace ElnoRex.Views.OrderPanels
{
    public partial class E0102View : ContentView
    {

        public E0102View()
        {
			// Controls named in the XAML stay null until this call returns.
			this.InitializeComponent();
            
        }

    }

}
