/*
 * Picks the row template for each settings menu item from its type case: boolean, select or view.
 * The templates are either the default views built by the parameterless constructor or the three
 * passed in.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static MELSALIN.Model.SettingUtil;
namespace AppCommon.Views.Setting
{
    public class SettingItemTemplateSelector : DataTemplateSelector
    {
        DataTemplate _boolTemplate;
        DataTemplate _selectTemplate;
        DataTemplate _viewTemplate;
        public SettingItemTemplateSelector()
        {
            _boolTemplate = new DataTemplate(typeof(BoolItemView));
            _selectTemplate = new DataTemplate(typeof(SelectItemView));
            _viewTemplate = new DataTemplate(typeof(ViewItemView));
        }
        public SettingItemTemplateSelector(DataTemplate boolT,DataTemplate seleT,DataTemplate viewT)
        {
            _boolTemplate = boolT;
            _selectTemplate = seleT;
            _viewTemplate = viewT;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast throws if an item is anything other than a MenuItem.
            var menu = (MELSALIN.Model.SettingUtil.MenuItem)item;
            if (menu.Type.IsSMBool)
                return _boolTemplate;
            if( menu.Type.IsSMSelect)
                return _selectTemplate;
            // A type case outside these three raises an exception instead of falling back to a
            // template.
            if (menu.Type.IsSMView)
                return _viewTemplate;
            else
                throw new Exception($"unexpected type:{menu.Type}");
        }
    }

}
