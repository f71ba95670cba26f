/*
 * Builds twenty sample items named item-0 through item-19 and binds them, wrapped in a
 * ListEditorVM, to the editView control once the XAML is loaded.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{

	class Hoge
	{
		public string Name { get; set; }
	}

	public partial class MvxVCont2View : ContentView
	{
		public MvxVCont2View()
		{
			InitializeComponent();

			var vm = Enumerable.Range(0, 20).Select(i => new Hoge { Name = "item-" + i }).ToArray();
			this.editView.BindingContext = new ListEditorVM(vm);
		}
	}
}
