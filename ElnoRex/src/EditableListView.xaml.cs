/*
 * Code-behind for a XAML list view whose tap and item-selection handlers do nothing but forward
 * their arguments to the shared base class.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	public partial class EditableListView : AppCommon.Views.EditableListViewBase
	{
		public EditableListView()
		{
			InitializeComponent();
		}

		protected void OnTapped(object sender, EventArgs e)
		{
			base.OnTapped(sender, e);
		}

        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            base.ItemSelected(sender, e);
        }
	}
}
