/*
 * Base page for a list of symbol-list sheets, driven by a SymbolListSheetListVM. When that view
 * model becomes the binding context, the page title follows the selected sheet name, unless the
 * constructor was given a fixed title. The same step adds an edit button and a reload button on
 * the right of the navigation bar. A subscription to CanSelectorMenuSub adds or clears a left
 * button that opens the selector menu. Dispose ends that subscription.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views
{
	public abstract class SymbolListSheetListPageViewBase : PageViewBase, IContainerView, IDisposable
	{

		/// <summary>
		/// Handle for the CanSelectorMenuSub subscription, kept so Dispose can end it.
		/// </summary>
		IDisposable _canSelectorMenuSub;

		/// <summary>
		/// Subclasses supply the container, and CurrentView reads through it, so it must be
		/// non-null whenever CurrentView is read.
		/// </summary>
		protected virtual IContainerView ViewContainer { get; }
		public View CurrentView => ViewContainer.CurrentView;

		/// <summary>
		/// The titled constructor clears this flag, so its fixed title is never replaced by sheet
		/// names.
		/// </summary>
		private bool sheetNameToTitle = true;
		public SymbolListSheetListPageViewBase() { }
		public SymbolListSheetListPageViewBase(String title)
		{
			this._titleSub.Value = title;
			this.sheetNameToTitle = false;
		}


		SymbolListSheetListVM vm;
		protected override void OnBindingContextChanged()
		{
			
			// base.OnBindingContextChanged runs only for a SymbolListSheetListVM context; any
			// other context skips the whole setup and leaves vm null.
			if((vm = this.BindingContext as SymbolListSheetListVM) != null)
			{
				base.OnBindingContextChanged();
				if (sheetNameToTitle)
				{
					this._titleSub.Value = vm.SelectedSheetName;
					vm.OnSheetNameChanged += this.UpdateTitleFromSheetName;
				}
				


				this._navBtnSub.Value = 
					new NavigateBarButton[]
					{ new NavigateBarButton
						{
							Text = "|編|" ,
							Command = new Command(this.ToEditView),
							Icon = new FileImageSource { File = "edit.png" }
						},
						 new NavigateBarButton{
							Text = "|更|" ,
							Command = new Command(vm.Reload),
							Icon = new FileImageSource { File = "refresh.png" }
						},
					};

				this._canSelectorMenuSub = vm.CanSelectorMenuSub.AsObservable().WeakSubscribe(this.OnCanSelectorMenuChanged);

				
			}

		}

		public void Dispose()
		{
			this._canSelectorMenuSub?.Dispose();
		}
		/// <summary>
		/// Handler for the view model's sheet-name event; it reads vm when the event fires, so the
		/// title takes the current sheet name.
		/// </summary>
		private void UpdateTitleFromSheetName(object s, Microsoft.FSharp.Core.Unit e)
		{
			this._titleSub.Value = vm.SelectedSheetName;
		}

		private void ToEditView()
		{
			vm.ToEditView();
		}

		/// <summary>
		/// True installs one left button that calls ToShowSelectorMenu; false assigns an empty
		/// array, which removes every left button.
		/// </summary>
		private void OnCanSelectorMenuChanged(bool enabled)
		{
			if (enabled)
			{
				this._navLBtnSub.Value =
					new NavigateBarButton[]
					{ new NavigateBarButton
						{
							Text = "|一覧|" ,
							Command = new Command( ()=> vm.ToShowSelectorMenu()),
							Icon = new FileImageSource { File = "sheets.png" }
						},
					};
			}
			else
			{
				this._navLBtnSub.Value =new NavigateBarButton[]{ };
			}
		}

		
	}
}
