/*
 * Picks a cell template per list item: a boolean item gets a switch cell bound to the value
 * itself, and any other item gets a text cell showing it formatted as text={0}.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
	class MyTemplateSelector : DataTemplateSelector
	{
		static readonly DataTemplate boolTemplate = null;
		static readonly DataTemplate lblTemplate = null;

		/// <summary>
		/// Both templates are built once here and shared by every selector instance.
		/// </summary>
		static MyTemplateSelector()
		{
			{
				lblTemplate = new DataTemplate(typeof(TextCell));
				lblTemplate.SetBinding(TextCell.TextProperty, new Binding(".", stringFormat: "text={0}"));
			}
			{
				boolTemplate = new DataTemplate(typeof(SwitchCell));
				boolTemplate.SetBinding(SwitchCell.OnProperty, ".");
			}
		}

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var t = item.GetType();

			// The type must match exactly, so only a boxed bool gets the switch cell.
			if (t == typeof(bool))
			{
				return boolTemplate;
			}
			else
			{
				return lblTemplate;
			}
		}
	}
}
