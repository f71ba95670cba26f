/*
 * Editing page for a symbol list sheet. The bound SymbolListSheetEditVM's list is copied into a
 * ListEditorVM for the "_editList" editor, and edited items flow back through vm.SetEditedList.
 * RegistEvt rebuilds the editor, and opening the add view writes the edits back with all items
 * kept. The right nav button writes them back without disabled items, then runs UpdateCmd.
 */
using System.Linq;
using Xamarin.Forms;

using MELSALIN.Model;
using MELSALIN.Common;
using Microsoft.FSharp.Control;

namespace AppCommon.Views
{
	public abstract class SymbolListSheetEditPageViewBase : PageViewBase
	{
		private ListEditorView _editList => this.FindByName<ListEditorView>("_editList");

		/// <summary>
		/// Set on each binding change and shared by both helpers below.
		/// </summary>
		SymbolListSheetEditVM vm;

		public override bool HasOriginalCloseBtn => true;

		public SymbolListSheetEditPageViewBase() : base()
		{
			_titleSub.Value = "お気に入り編集";
		}

		public SymbolListSheetEditPageViewBase(string title) : base()
		{
			_titleSub.Value = title;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			vm = this.BindingContext as SymbolListSheetEditVM;
			if (null == vm) { return; }

			SetListToEditList();

			vm.RegistEvt += (s, e) =>
			{
				// After registration the editor's context is replaced with a new ListEditorVM
				// built from vm.SymbolList.
				SetListToEditList();
			};

			vm.ShowAddViewEvt += (s, e) =>
			{
				// Writes the edits back with isDelete false, which keeps disabled items and leaves
				// UpdatingSub untouched.
				EditedListToVM(false);
			};

			this._navBtnSub.Value = new[]
			{
				new NavigateBarButton () 
				{ 
					Text="完了", 
					Command=new Command(()=>
					{
						// EditedListToVM(true) sets UpdatingSub to true and drops disabled items
						// before UpdateCmd runs. The button's can-execute check passes only while
						// UpdatingSub is false.
						EditedListToVM(true);
						vm.UpdateCmd.Execute(null);

					},()=>false==vm.UpdatingSub.Value)
				},
			};

			this._navLBtnSub.Value = new[]
			{
				new NavigateBarButton () 
				{ 
					Text="キャンセル", 
					Command=vm.CancelCmd 
				},
			};
		}

		private void SetListToEditList()
		{
			if (null == vm)
			{
				Log.warn("SymbolListSheetEditVM is null.");
				return;
			}
			_editList.BindingContext = new ListEditorVM(vm.SymbolList.ToArray());
		}

		private void EditedListToVM(bool isDelete)
		{
			if (isDelete) vm.UpdatingSub.Value = true;
			var lvm = _editList.BindingContext as ListEditorVM;
			if (null == lvm)
			{
				Log.warn("ListEditorVM is null.");
				return;
			}
			// Builds a new collection on each call instead of changing the editor's list in place.
			var items = new System.Collections.ObjectModel.ObservableCollection<SymbolList.SymbolListItem>();
			foreach (SymbolList.SymbolListItem item in lvm.EditedItemsSub.Value)
			{
				// Example: with A enabled and B disabled, isDelete true gives [A] and false gives
				// [A, B].
				if (isDelete && !item.Enabled)
				{
					continue;
				}
				items.Add(item);
			}

			if (null == vm)
			{
				Log.warn("SymbolListSheetEditVM is null.");
				return;
			}

			vm.SetEditedList(items);
		}
	}
}
