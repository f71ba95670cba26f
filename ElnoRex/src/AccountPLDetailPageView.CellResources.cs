using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class AccountPLDetailPageView
    {
        private sealed partial class DetailCellTemplate
        {
            // Set by InitializeComponent: the template, list, grid, login cover and page, nearest first.
            internal object[] parentValues;

            internal object root;

            /// <summary>
            /// Resolves a key as a XAML StaticResource in the cell would: the page's own resources
            /// (Title_Label, FlagConv, CodeConv, SideColorConv, PMColorConv) first, then the
            /// application resources (SI_Name, SLabel, Str2FmtDecConv).
            /// </summary>
            object StaticResource(string key)
            {
                object value;
                foreach (var element in this.parentValues.OfType<VisualElement>())
                {
                    if (element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException(key);
            }
        }
    }
}
