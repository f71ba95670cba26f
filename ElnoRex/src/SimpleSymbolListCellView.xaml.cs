/*
 * Displays a cell that exposes a bindable Command and runs it, with its view model as the
 * parameter, when tapped. Taps do nothing unless the binding context is a SimpleSymbolListCellVM.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using ElnoRex.FS;

namespace ElnoRex.Views
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class SimpleSymbolListCellView : ContentView
        {
                /// <summary>
                /// Being a bindable property lets the command be supplied through data binding, not
                /// only from code.
                /// </summary>
                public static readonly BindableProperty CommandProperty =
                        BindableProperty.Create ("Command",
                                                 typeof (ICommand),
                                                 typeof (SimpleSymbolListCellView));

                public ICommand Command {
                        get { return (ICommand)GetValue (CommandProperty); }
                        set { SetValue (CommandProperty, value); }
                }


                public SimpleSymbolListCellView ()
                {
                        InitializeComponent ();
                }


                private void OnTapped (object sender, EventArgs e)
                {
                        if (this.BindingContext is SimpleSymbolListCellVM vm) {
                                // The view model, not the sender, is passed, so one shared command
                                // can tell which cell was tapped.
                                this.Command.Execute (vm);
                        }
                }
        }
}
