using System;
using static System.Console;
using static System.Math;
using static System.Diagnostics.Debug;
using static System.Diagnostics.Trace;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;

using AppCommon;
using AppCommon.Controls;


namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThemeRefineCondView : ContentView
	{
		/// <summary>
		/// Builds a new CheckBtnView for each item, with that item as its BindingContext, so every
		/// button binds to its own data object.
		/// </summary>
		Func<object,View> _btnFactory;
        
		public ThemeRefineCondView()
		{
            _btnFactory =( item )=>( new CheckBtnView { BindingContext = item });
            
			// Loads the compiled XAML layout for this view.
			InitializeComponent();
		}
	}

}
